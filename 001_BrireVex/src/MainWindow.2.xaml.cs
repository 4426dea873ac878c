/*
 * Drives the main window's startup and its stroke relay, plus small helpers for a bridge service
 * and pipe messages. Window_Loaded does its setup on the UI thread in a fixed order: wait for
 * helper processes, find a working pad among the version file's candidates, load and migrate
 * settings, copy user data from a dongle when one is found, run older-install helpers, check the
 * locale, apply device rules, build the tray icon and companion tools, create the managers and
 * bridge, then show the window and start DrawWorker. DrawWorker_DoWork and
 * DrawWorker_ProgressChanged share DrawPtQueue and the IsDoReport flag, which hands points to the
 * UI thread one at a time. Both bridge helpers return at once while bridgeService is null, and
 * ShutdownBridgeOnClose disposes and clears it.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrireVex.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace BrireVex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Asks the bridge for device info without awaiting the call. The returned task is
        /// discarded, so the catch sees only exceptions thrown while starting the call, not a later
        /// failure of the task. A null bridgeService makes this a no-op.
        /// </summary>
        private void RequestBridgeTelemetry()
        {
            if (bridgeService == null)
            {
                return;
            }

            try
            {
                _ = bridgeService.GetDeviceInfoAsync();
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine("Bridge telemetry request failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs the action at once and synchronously when called on the window's dispatcher thread.
        /// From any other thread it is queued with BeginInvoke and the caller returns before it
        /// runs, so callers cannot rely on its effects right after the call.
        /// </summary>
        private void RunOnUiThread(Action action)
        {
            if (Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Looks the key up in message.Data, ignoring case, and returns the token's text. A null
        /// message, null Data, empty key, missing key or null token all give an empty string. For
        /// example, an entry "Name": "pad" found with key "name" yields pad, and a number 42 yields
        /// "42".
        /// </summary>
        private static string GetDataString(PipeMessage message, string key)
        {
            if (message == null || message.Data == null || string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            JToken token;
            if (message.Data.TryGetValue(key, StringComparison.OrdinalIgnoreCase, out token) && token != null)
            {
                return token.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Uses the same case-insensitive lookup as GetDataString, then runs int.TryParse on the
        /// token's text. Example: a value of 42 or "42" returns 42, while 4.5, "abc", a missing key
        /// or a null message return defaultValue.
        /// </summary>
        private static int GetDataInt(PipeMessage message, string key, int defaultValue)
        {
            if (message == null || message.Data == null || string.IsNullOrEmpty(key))
            {
                return defaultValue;
            }

            JToken token;
            int value;
            if (message.Data.TryGetValue(key, StringComparison.OrdinalIgnoreCase, out token)
                && token != null
                && int.TryParse(token.ToString(), out value))
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Asks the bridge to stop with a shutdown notice and blocks for at most 4000 ms. A timeout
        /// just makes Wait return false, and a faulted stop is logged. The finally block always
        /// disposes the service and clears the field, so a second call returns at the null check.
        /// </summary>
        private void ShutdownBridgeOnClose()
        {
            if (bridgeService == null)
            {
                return;
            }

            try
            {
                bridgeService.StopAsync(sendShutdown: true).Wait(4000);
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine("Bridge close failed: " + ex.Message);
            }
            finally
            {
                bridgeService.Dispose();
                bridgeService = null;
            }
        }
        /// <summary>
        /// Startup sequence run once the window has loaded. It runs entirely on the UI thread and
        /// blocks that thread during its waits and child processes. Each fatal failure reports and
        /// returns, which leaves the window hidden, since Show is reached only at the end. The pad
        /// must be initialized before config selection, SID checks and calibration, and settings
        /// must be loaded before the language, migration and device overrides.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A failure flagged before loading stops the method here.
            if (IsInitError)
            {
                MyTracer.WriteLine("IsInitError : " + IsInitError.ToString());
                return;
            }
            else
            {
                MyTracer.WriteLine("Window_Loaded");
            }
            try
            {
                // Adds PPConverter.ConverterMsg to the window's message filter so that message can
                // reach this window. Any exception is swallowed and loading continues.
                Util.ChangeWindowMessageFilter(PPConverter.ConverterMsg, Util.ChangeWindowMessageFilterFlags.Add);
            }
            catch (Exception exp)
            { }

            try
            {
                // IsServiceInstalled fills LHStatus through ref. The wait below happens only when
                // the service is installed and reported as Running.
                ServiceControllerStatus LHStatus = new ServiceControllerStatus();
                bool bLHMonitorExist = Util.IsServiceInstalled("Evritra Handwriting Monitor", ref LHStatus);
                if (bLHMonitorExist)
                {
                    MyTracer.WriteLine("IsServiceInstalled(Evritra Handwriting Monitor) == true");
                    if (LHStatus == ServiceControllerStatus.Running)
                    {
                        MyTracer.WriteLine("ServiceControllerStatus.Running");
                        // This wait runs on the UI thread; if the monitor service is running but
                        // EvritraTSFAP does not appear, Window_Loaded goes on after 30 seconds.
                        int nWait = 0;
                        while (Process.GetProcessesByName("EvritraTSFAP").Length == 0 && nWait++ < 30)
                        {
                            MyTracer.WriteLine("Sleep(1000)");
                            Thread.Sleep(1000);
                        }//Monitor開啟則等待 輸入法才啟動
                    }
                }
            }
            catch (Exception exp)
            {
                MyTracer.WriteLine("Check Evritra Handwriting Monitor ... Exception!!!!");
                MyTracer.WriteLine(exp.Message);
            }

            try
            {
                // Runs the converter at the path from PathManager and waits with no timeout, so
                // loading resumes only after that process exits. A failure to start it is logged
                // and skipped.
                Process.Start(PathManager.GetLearnStrConverterPath()).WaitForExit();
            }
            catch (Exception exp)
            {
                MyTracer.WriteLine(exp.Message);
            }

            Util.GetDpiSetting();

            // Keeps the window hidden during setup; it is shown again near the end of this method.
            this.Hide();

            AllConfig allConfig = (AllConfig)this.FindResource("AllConfig");
            CyvoVio.OnlineUpdateData updateConfig = (CyvoVio.OnlineUpdateData)this.FindResource("UpdateConfig");
            PPMLang mLang = new PPMLang();
            VersionFile verFile = (VersionFile)this.FindResource("VersionFile");
            // Resets the version file to its first rule before the candidate sets and security IDs
            // are read.
            verFile.gotoFirstRule();
            WindowInteropHelper helper = new WindowInteropHelper(this);
            // The three lists are parallel: entry n of pidSet, vidSet and device_typeSet together
            // form one pad candidate.
            List<ushort> pidSet = verFile.pidSet;
            List<ushort> vidSet = verFile.vidSet;
            List<int> tpSet = verFile.device_typeSet;
            HWPad.AioTpIdentify hwid = new HWPad.AioTpIdentify();
            hwid.dwChkMask = (uint)verFile.check_mask;
            int i = 0;
            hwid.usSecurityID = new ushort[50];
            // Copies the security ID of every rule into the 50-slot array, then writes 0xFFFF
            // after the last one as the end marker.
            foreach (var sid in verFile.allRuleNoteSidSet())
            {
                MyTracer.WriteLine("sidSet = " + sid);
                hwid.usSecurityID[i++] = sid;
            }
            hwid.usSecurityID[i] = 0xFFFF;

            int index = 0;
            int maxCycle = 5;
            bool isSuccess = false;
            bool logged = false;
            // Tries up to maxCycle candidates in list order and keeps the first one whose Init
            // returns 1. isSuccess ends false only on that success. It is true when the lists run
            // out or all five tries fail, and that case later shows the pad-not-found warning.
            // Example: with two candidates where the first fails and the second succeeds, index
            // goes from 0 to 1, hwPad keeps the second pad, and the InitOK fields hold its pid,
            // vid and type.
            do
            {
                if (pidSet.Count > index && vidSet.Count > index && tpSet.Count > index)
                {
                    hwid.dwTpType = (uint)tpSet[index];
                    hwid.usPid = pidSet[index];
                    hwid.usVid = vidSet[index];
                }
                else
                {
                    // When the lists have no entry at index, no candidate is left; with empty
                    // lists this happens on the first pass.
                    isSuccess = true;
                    break;
                }
                MyTracer.WriteLine(string.Format("Try {0} : {1}, 0x{2:X4}, 0x{3:X4}", index, hwid.dwTpType, hwid.usPid, hwid.usVid));
                hwPad = new HWPad(hwid);
                if (hwPad.Init(helper.Handle) == 1)
                {
                    this.InitOKPid = hwid.usPid;
                    this.InitOKVid = hwid.usVid;
                    this.InitOKType = hwid.dwTpType;
                    isSuccess = false;
                    break;
                }
                else
                {
                    isSuccess = true;
                    ++index;
                    // A failed pad is uninitialized and cleared, so hwPad stays null unless some
                    // candidate succeeded.
                    if (hwPad != null)
                    {
                        hwPad.Uninit();
                        hwPad = null;
                    }
                }
            } while (index < maxCycle);
            // With a temporary config, the folder depends on hwPad's SID: SID 12 with a cfg file
            // in the alternate subfolder uses that subfolder, and anything else keeps the default
            // one. The version file is then reloaded from the verified cfg there, and PathManager
            // is pointed at that folder. A verification failure reports and stops loading.
            if (g_UseTempCfg)
            {
                string tmpPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Sollano\\AIPPJR_TempCfg";
                string usePath = tmpPath + "\\AIPPJR";
                if (hwPad != null)
                {
                    if (hwPad.GetSID() == 12 && System.IO.File.Exists(tmpPath + "\\JBOAAI\\PPJr.cfg"))
                    {
                        usePath = tmpPath + "\\JBOAAI";
                    }
                    else if (System.IO.File.Exists(tmpPath + "\\AIPPJR\\PPJr.cfg"))
                    {
                        usePath = tmpPath + "\\AIPPJR";
                    }
                }

                verFile = (VersionFile)this.FindResource("VersionFile");
                try
                {
                    verFile.Init(PPSecurity.LoadAndVerifyData(usePath + "\\PPJr.cfg"));
                }
                catch (Exception secExp)
                {
                    ErrorReport(secExp, secExp.Message);
                    return;
                }
                // The reloaded rules start again from the first rule, as after the earlier reset.
                verFile.gotoFirstRule();
                PathManager.SetCfgPath(usePath);
            }

            // A first run loads the language defaults and the saved online-update data, or a new
            // instance when none is saved, into the UpdateConfig resource. Setting logged makes
            // the middle-button assignment below run.
            if (UserDataUtil.IsFirstRun())
            {
                LoadDefaultLangSetting(allConfig);
                CyvoVio.OnlineUpdateData userCfg = UserDataUtil.LoadOnlineUpdateSetting();
                if (userCfg == null)
                {
                    userCfg = new CyvoVio.OnlineUpdateData();
                }
                ObjectCopier.CopyProperties(userCfg, updateConfig);
                bIsFirstRun = true;
                logged = true;
            }
            else
            {
                MyTracer.WriteLine("Load Previous Setting for UI language...");

                try
                {
                    AllConfig cfgFromFile = UserDataUtil.Load();
                    MyTracer.WriteLine("UserDataUtil.Load() end");
                    // A null load triggers recovery of the settings file and one more load, with
                    // no further retry.
                    if (cfgFromFile == null)
                    {
                        // recover the setting file.
                        UserDataUtil.RecoverTheSettingFile();
                        cfgFromFile = UserDataUtil.Load();
                    }
                    ObjectCopier.CopyProperties(cfgFromFile, allConfig);
                    MyTracer.WriteLine("ObjectCopier.CopyProperties<AllConfig>(cfgFromFile, allConfig) end");
                    CyvoVio.OnlineUpdateData userCfg = UserDataUtil.LoadOnlineUpdateSetting();
                    if (userCfg == null)
                    {
                        userCfg = new CyvoVio.OnlineUpdateData();
                    }
                    ObjectCopier.CopyProperties(userCfg, updateConfig);
                    // The saved settings decide the auto-update choice of the copy in use.
                    updateConfig.isAutoUpdate = (cfgFromFile.AutoUpdate > 0);
                }
                catch (SerializationException serExp)
                {
                    // Serialization errors are reported with a load-failure prefix; both catches
                    // stop loading.
                    ErrorReport(serExp, "Load Settings Failed:" + serExp.Message);
                    return;
                }
                catch (Exception exp)
                {
                    ErrorReport(exp, exp.Message);
                    return;
                }
                MyTracer.WriteLine("Load Previous Setting for UI language Done");

                // Migration steps by NowVersion, with a save after each step. Example: a file at
                // 850 runs all three steps in turn and ends at 900 with auto-hide and auto-backup
                // on, AIAssistant removed from the left and right buttons, the ad flag set and
                // logged true. A file at 880 runs only the last step.
                if (allConfig.NowVersion < 867)
                {
                    allConfig.NowVersion = 867;
                    allConfig.AutoHideWindow = true;
                    UserDataUtil.Save(allConfig);
                }
                if (allConfig.NowVersion < 880)
                {
                    allConfig.NowVersion = 880;
                    allConfig.AutoBackUp = true;
                    UserDataUtil.Save(allConfig);
                }
                if (allConfig.NowVersion < 900)
                {
                    allConfig.NowVersion = 900;
                    if (allConfig.LeftBtnCommand == (int)PPCommand.AIAssistant)
                    {
                        allConfig.LeftBtnCommand = (int)PPCommand.CommandNo;
                    }
                    if (allConfig.RightBtnCommand == (int)PPCommand.AIAssistant)
                    {
                        allConfig.RightBtnCommand = (int)PPCommand.CommandNo;
                    }
                    allConfig.NeedShowAIAssistantAd = true;
                    UserDataUtil.Save(allConfig);
                    logged = true;
                }
            }

            // The dongle copy runs on a first run or when auto-backup is on, and only when a
            // dongle flash and its drive letter are both found.
            if (bIsFirstRun || allConfig.AutoBackUp)
            {
                // 檢查是否有不同
                if (ExistAnyDongleFlash())
                {
                    MyTracer.WriteLine("同步dongle的userdata ... ");
                    char driveLetter;
                    bool bExistSetting = TryGetDongleDriveLetter(out driveLetter);
                    if (bExistSetting)
                    {
                        if (Directory.Exists(driveLetter + ":\\UserSetting"))
                        {
                            MyTracer.WriteLine("同步dongle的userdata ... ");
                            string[] files = Directory.GetFiles(driveLetter + ":\\UserSetting");

                            List<Tuple<string, string>> CopyUserDataFiles = new List<Tuple<string, string>>();
                            // A file is queued when the user-data copy is missing or older than
                            // the dongle's copy; local files that are equal or newer are left
                            // alone. Example: a dongle file written at 10:05 over a local one from
                            // 10:00 is copied, while a local file from 10:05 or later is kept.
                            for (int fileIndex = 0; fileIndex < files.Length; fileIndex++)
                            {
                                string destFile = Path.Combine(PathManager.GetUserDataFolder(), Path.GetFileName(files[fileIndex]));
                                if (!File.Exists(destFile) || DateTime.Compare(File.GetLastWriteTime(files[fileIndex]), File.GetLastWriteTime(destFile)) > 0)
                                {
                                    CopyUserDataFiles.Add(new Tuple<string, string>(files[fileIndex], destFile));
                                }
                            }
                            if (CopyUserDataFiles.Count != 0)
                            {
                                MyTracer.WriteLine("CopyUserDataFiles.Count != 0");
                                ProgressWnd wnd = null;
                                // Copies with overwrite while a progress window owned by this one
                                // counts up to the number of queued files. Any error stops the
                                // remaining copies and is only logged.
                                try
                                {
                                    wnd = new ProgressWnd(mLang.GetStringByLang((PPMLang.Lang)allConfig.UILang, PPMLang.StrID.IDS_BACKUPPROGRESS));
                                    wnd.Owner = this;
                                    wnd.InitProgress(0, CopyUserDataFiles.Count);
                                    wnd.Show();

                                    for (int copyIndex = 0; copyIndex < CopyUserDataFiles.Count; copyIndex++)
                                    {
                                        MyTracer.WriteLine("Copy " + CopyUserDataFiles[copyIndex].Item1 + " to " + CopyUserDataFiles[copyIndex].Item2);
                                        File.Copy(CopyUserDataFiles[copyIndex].Item1, CopyUserDataFiles[copyIndex].Item2, true);
                                        System.Threading.Thread.Sleep(10);
                                        wnd.UpdateProgress(copyIndex + 1);
                                    }
                                    System.Threading.Thread.Sleep(10);
                                }
                                catch (Exception exp)
                                {
                                    MyTracer.WriteLine(exp.Message);
                                }


                                // After any dongle copy, clearing bIsFirstRun keeps the first-run
                                // block below from running.
                                bIsFirstRun = false;
                                wnd?.Close();
                            }
                            files = null;
                            CopyUserDataFiles.Clear();
                            CopyUserDataFiles = null;
                            MyTracer.WriteLine("同步dongle的userdata ... finished");
                        }
                    }
                }
            }
            //移植oldver userdata

            bool bIsOldTypeWIN = CheckIsWINPENJR();
            bool bIsVeryOldTypeWIN = CheckIsOldWINPENJR();
            // When either older install marker is found, its run helper is started with
            // -noRunFirstTime and given up to 15 seconds. The newer marker picks the first path
            // and the older one the second.
            if (bIsOldTypeWIN || bIsVeryOldTypeWIN)
            {
                MyTracer.WriteLine("有WINPENJRRun檔案");
                bool bEZGoHWExist = CleanEZGoAndCheckEZGoHW();
                MyTracer.WriteLine("bEZGoHWExist: " + bEZGoHWExist.ToString());
                string WINPENJRRunFilePath = bIsOldTypeWIN ?
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Sollano\\AIPPJRRun\\AIPPJRRun.exe" : System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Sollano\\WINPENJRRun\\WINPENJRRun.exe";
                if (File.Exists(WINPENJRRunFilePath))
                {
                    MyTracer.WriteLine("File.Exists WINPENJRRunFile");
                    try
                    {
                        Process.Start(WINPENJRRunFilePath, "-noRunFirstTime").WaitForExit(15000);
                        MyTracer.WriteLine("File.Exists WINPENJRRunFile ... 2");
                    }
                    catch (Exception exp)
                    {
                        MyTracer.WriteLine("File.Exists WINPENJRRunFile ... failed " + exp.Message);
                        MyTracer.WriteLine("Continue without WINPENJRRunFile...");
                    }
                }
                else
                {
                    MyTracer.WriteLine("WINPENJRRun.exe not found");
                }
                // If CleanEZGoAndCheckEZGoHW reported its hardware, this instance broadcasts the
                // started message, sets the init-error flag and closes instead of going on.
                if (bEZGoHWExist)
                {
                    Util.BroadcastStartedMsg();
                    IsInitError = true;
                    Close();
                    return;
                }
            }


            MyTracer.WriteLine("SetLang UILang=" + ((PPMLang.Lang)allConfig.UILang).ToString());
            // A failure to set the language reports and stops loading.
            try
            {
                mLang.SetLang((PPMLang.Lang)allConfig.UILang);
            }
            catch (Exception exp)
            {
                ErrorReport(exp, exp.Message);
                return;
            }

            // isSuccess being true here means no pad candidate was initialized.
            if (isSuccess)
            {
                ShowWarningMessageAndClose(mLang.GetStringByLang((PPMLang.Lang)allConfig.UILang, PPMLang.StrID.IDS_PAD_NOT_FOUND));
                return;
            }

            MyTracer.WriteLine(InitOKPid.ToString("X4") + ";" + InitOKVid.ToString("X4") + ";" + InitOKType.ToString());

            MyTracer.WriteLine(GeoInfoHelper.GeoInfo);
            MyTracer.WriteLine(Environment.OSVersion.Version.ToString());

            // An OS major version below 10 marks the AI assistant unsupported before the button
            // assignment below reads IsSupported.
            if (Environment.OSVersion.Version.Major < 10)
            {
                MyTracer.WriteLine("OSVersion is not supported for AIAssistant");
                AIAssistant.IsSupported = AIAssistant.SupportedState.NotSupportedByOs;
            }

            // After a first run or the 900 migration, the middle button gets AIAssistant when it
            // is supported. Otherwise a middle button set to AIAssistant is cleared to no command.
            // The result is saved.
            if (logged)
            {
                if (AIAssistant.IsSupported == AIAssistant.SupportedState.Supported)
                {
                    allConfig.MiddleBtnCommand = (int)PPCommand.AIAssistant;
                }
                else if (allConfig.MiddleBtnCommand == (int)PPCommand.AIAssistant)
                {
                    allConfig.MiddleBtnCommand = (int)PPCommand.CommandNo;
                }
                UserDataUtil.Save(allConfig);
            }

            MyTracer.WriteLine("HWPad Init Done");
            // Past the isSuccess check, hwPad holds the initialized pad, so it is non-null from
            // here on.
            MyTracer.WriteLine("sid=" + hwPad.GetSID().ToString());
            // A SID that the version file rejects for this locale shows the locale warning and
            // closes.
            if (!verFile.IsLocaleValid(hwPad.GetSID()))
            {
                ShowWarningMessageAndClose(mLang.GetStringByLang((PPMLang.Lang)allConfig.UILang, PPMLang.StrID.IDS_LOCALE_INVALID));
                return;
            }
            UserDataUtil.CheckNCopyDefaultSettings();

            MyTracer.WriteLine("Load Previous Setting...");
            try
            {
                // Reloads the settings into the same allConfig, now after
                // CheckNCopyDefaultSettings, replacing the values loaded earlier; earlier changes
                // last only if they were saved. If the file is still below 900, the 900 step and
                // the same middle-button rule are applied again in memory only, since nothing here
                // saves them.
                AllConfig cfgFromFile = UserDataUtil.Load();
                MyTracer.WriteLine("UserDataUtil.Load() end");
                ObjectCopier.CopyProperties(cfgFromFile, allConfig);
                if (allConfig.NowVersion < 900)
                {
                    allConfig.NowVersion = 900;
                    if (allConfig.LeftBtnCommand == (int)PPCommand.AIAssistant)
                    {
                        allConfig.LeftBtnCommand = (int)PPCommand.CommandNo;
                    }
                    if (allConfig.RightBtnCommand == (int)PPCommand.AIAssistant)
                    {
                        allConfig.RightBtnCommand = (int)PPCommand.CommandNo;
                    }
                    logged = true;
                    if (logged)
                    {
                        if (AIAssistant.IsSupported == AIAssistant.SupportedState.Supported)
                        {
                            allConfig.MiddleBtnCommand = (int)PPCommand.AIAssistant;
                        }
                        else if (allConfig.MiddleBtnCommand == (int)PPCommand.AIAssistant)
                        {
                            allConfig.MiddleBtnCommand = (int)PPCommand.CommandNo;
                        }
                    }
                }
                MyTracer.WriteLine("ObjectCopier.CopyProperties<AllConfig>(cfgFromFile, allConfig) end");
            }
            catch (SerializationException serExp)
            {
                ErrorReport(serExp, "Load Settings Failed:" + serExp.Message);
                return;
            }
            catch (Exception exp)
            {
                ErrorReport(exp, exp.Message);
                return;
            }
            MyTracer.WriteLine("Load Previous Setting Done");


            // Handle WorkingArea
            if (allConfig.MainWinWidth == 0)
            {
                Resize(420);
            }
            else
            {
                Resize(allConfig.MainWinWidth);
            }

            // SystemEvents.DisplaySettingsChanging is a static event, so it keeps a reference to
            // this window until the handler is removed.
            SystemEvents.DisplaySettingsChanging += SystemEvents_DisplaySettingsChanging;

            // The two OS flags are always set as a pair. UseBubbleToolbar and UseTranslation are
            // then forced off on every OS.
            if (Util.isWindows8())
            {
                allConfig.IsWindows8 = true;
                allConfig.IsNotWindow8 = false;
                allConfig.UseBubbleToolbar = 0;
            }
            else
            {
                allConfig.IsWindows8 = false;
                allConfig.IsNotWindow8 = true;
            }

            allConfig.UseBubbleToolbar = 0;
            allConfig.UseTranslation = false;  //暫時關掉

            // windows 8.1 notification
            lisnter = new MetroModeNotification.Listener(metroModeNotify);
            metroNotifier = new MetroModeNotification();
            metroNotifier.register(lisnter);

            // First-run defaults are applied in order, so later checks win. SID 12 on an IsEZGoPad
            // device switches to English with recognition engine 1. SID 0 and SID 9 turn on the
            // extended virtual button with single and free full-screen writing. An RF device then
            // overrides full-screen writing to RFMode. Example: an RF device with SID 9 ends with
            // RFMode full screen and the extended button on.
            if (bIsFirstRun)
            {
                // Default SettingsM 
                LoadDefaultLangSetting(allConfig);

                if (PathManager.IsEZGoPad() && hwPad.GetSID() == 12)
                {
                    MyTracer.WriteLine("bIsFirstRun == TRUE .. Dordedor Hardware ...");
                    allConfig.UILang = (int)PPMLang.Lang.en;
                    allConfig.RecogEngine = 1;
                    allConfig.TurnOnTCSCMode = 40;
                    allConfig.PronPinyinType = PronRelatedWord.PinyinType.HanYu;
                    mLang.SetLang((PPMLang.Lang)allConfig.UILang);
                }
                if (hwPad.GetSID() == 0)
                {
                    allConfig.UseExtendVirtualButton = 1;
                    allConfig.FullScreenWritingType = AllConfig.WritingType.Single;
                    allConfig.WritingPadWritingType = AllConfig.WritingType.LeftRight;
                }
                if (hwPad.GetSID() == 9)
                {
                    allConfig.UseExtendVirtualButton = 1;
                    allConfig.FullScreenWritingType = AllConfig.WritingType.Free;
                    allConfig.WritingPadWritingType = AllConfig.WritingType.LeftRight;
                }

                if (CheckIsRFType())
                {
                    allConfig.UseRFVirtualButton = 1;
                    allConfig.FullScreenWritingType = AllConfig.WritingType.RFMode;
                    allConfig.WritingPadWritingType = AllConfig.WritingType.LeftRight;
                }

                // Restores the converter data and broadcasts the started message during a first
                // run; the broadcast is sent again after Show.
                PPConverter.RestoreOldData();
                Util.BroadcastStartedMsg();

                //	Ask "Run In Start Menu?"
                string title = mLang.GetStringByLang((PPMLang.Lang)allConfig.UILang, PPMLang.StrID.IDS_AUTORUN);
                string message = mLang.GetStringByLang((PPMLang.Lang)allConfig.UILang, PPMLang.StrID.IDS_PPJR);
                // Auto-run is on only when the dialog returns true; both false and null turn it
                // off.
                if (PPCustomDialog.ShowCustomDialog(this, title, message, 0).GetValueOrDefault())
                {
                    allConfig.AutoRun = true;
                }
                else
                {
                    allConfig.AutoRun = false;
                }
            }

            // Except on IsEZGoPad devices, a pad with no recorded calibration for its hardware ID
            // runs Adjustment now.
            if (!PathManager.IsEZGoPad() && !BrireVex.Utilities.WriteCalibrationInfo.GetHaveCalibration(hwPad.m_hwID))
            {
                hwPad.Adjustment();
            }

            // These overrides run on every start, not just the first. SID 12 forces English except
            // on IsEZGoPad devices, only SIDs 0 and 9 keep the extended virtual button, non-RF
            // devices lose the RF button, and an RF device in Free mode moves to RFMode.
            if (!PathManager.IsEZGoPad() && hwPad.GetSID() == 12)
            {
                allConfig.UILang = (int)PPMLang.Lang.en;
            }

            if (hwPad.GetSID() != 9 && hwPad.GetSID() != 0)
            {
                allConfig.UseExtendVirtualButton = 0;
            }

            if (!CheckIsRFType())
            {
                allConfig.UseRFVirtualButton = 0;
            }
            else
            {
                if (allConfig.FullScreenWritingType == AllConfig.WritingType.Free)
                {
                    allConfig.FullScreenWritingType = AllConfig.WritingType.RFMode;
                }
            }

            // The tray icon is built from the main icon resource and localized texts but stays
            // hidden. A left double-click or a click on its balloon restores the window.
            PPI18N lang = (PPI18N)FindResource("Lang");
            Stream iconStream = Application.GetResourceStream(new Uri("Images/main icon.ico", UriKind.Relative)).Stream;
            ni.Icon = new System.Drawing.Icon(iconStream);
            ni.Text = lang.PPJr;
            ni.Visible = false;

            restoreMenuItem.DefaultItem = true;
            restoreMenuItem.Text = lang.Restore;
            exitMenuItem.Text = lang.Close;
            UpdateTrayIconLang();

            restoreMenuItem.Click += new EventHandler(trayIconMenu_Click);
            exitMenuItem.Click += new EventHandler(trayIconMenu_Click);
            trayIconMenu.MenuItems.Add(restoreMenuItem);
            trayIconMenu.MenuItems.Add(exitMenuItem);
            ni.ContextMenu = trayIconMenu;
            ni.MouseDoubleClick +=
                delegate (object sender2, System.Windows.Forms.MouseEventArgs args)
                {
                    if (args.Button == System.Windows.Forms.MouseButtons.Left)
                        ResumeFromSystemTray();
                };
            ni.BalloonTipClicked += delegate (object sender2, EventArgs args)
            {
                ResumeFromSystemTray();
            };



            if (PathManager.IsEZGoPad())
            {
                MyTracer.WriteLine("after PathManager.IsEZGoPad");
                // IsEZGoPad devices need all four files beside the executable, and any missing one
                // reports and stops loading. Device-info setup and the calibration-file check run
                // before the UID helper, which gets up to 15 seconds.
                string[] requiredFiles = new string[] { "PPEZGoUID.exe", "EZGO_GetDeviceInfo.dll", "2272EUUT.dll", "HidTool.dll" };

                foreach (var requiredFile in requiredFiles)
                {
                    if (!System.IO.File.Exists(Util.ApPath + "\\" + requiredFile))
                    {
                        ErrorReport(null, "EZGo files not found");
                        return;
                    }
                }

                MyTracer.WriteLine("after check requiredFiles");

                hwPad.EZGoGetDeviceInfo_Init();
                MyTracer.WriteLine("after hwPad.EZGoGetDeviceInfo_Init");

                hwPad.EZGoCheckInitFileAndAdjustment();
                MyTracer.WriteLine("after hwPad.EZGoCheckInitFileAndAdjustment");

                string PPEZGoUIDPath = Util.ApPath + "\\PPEZGoUID.exe";
                if (File.Exists(PPEZGoUIDPath))
                {
                    try
                    {
                        Process.Start(PPEZGoUIDPath).WaitForExit(15000);
                    }
                    catch (Exception exp)
                    {
                        MyTracer.WriteLine("PPEZGoUID.exe " + exp.Message);
                    }
                }
                else
                {
                    ErrorReport(null, "PPEZGoUID.exe not found");
                    return;
                }

                MyTracer.WriteLine("after PPEZGoUID");

                // For product IDs containing this marker, a running helper window is closed with
                // WM_CLOSE and given one second, then its installed copy is compared with the app
                // folder.
                if (PathManager.GetProductId().Contains("AIJRPR"))
                {
                    CleanEZGo();
                    string EZGoRunPath = Util.ApPath + "\\AIEZGoRun.exe";
                    if (File.Exists(EZGoRunPath))
                    {
                        // 關掉已啟動的 AIEZGoRun
                        Util.SendMessage(Util.FindWindow("Afx:400000:0", "AIEZGoRun"), WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                        System.Threading.Thread.Sleep(1000);

                        string EZGoRunPathRunFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Sollano\\AIPPEZR\\AIEZGoRun\\";
                        if (Directory.Exists(EZGoRunPathRunFilePath))
                        {
                            // 比對檔案時間
                            string filename = "AIEZGoRun.exe";
                            string filename2 = "HidTool.dll";
                            string filename3 = "AIEZGoRun.ini";

                            // A file counts only when it is present in both folders. Any
                            // difference in write time, older or newer, sets bUpdateEZGoRun, and
                            // errors reading the times are ignored. Example: identical times on
                            // all three files leave it false, so no uninstall runs.
                            bool bUpdateEZGoRun = false;

                            if (File.Exists(EZGoRunPathRunFilePath + filename) && File.Exists(Util.ApPath + "\\" + filename))
                            {
                                try
                                {
                                    DateTime timeEZGoRun = File.GetLastWriteTime(EZGoRunPathRunFilePath + filename);
                                    DateTime timeUSB = File.GetLastWriteTime(Util.ApPath + "\\" + filename);
                                    if (timeUSB != timeEZGoRun)
                                        bUpdateEZGoRun = true;
                                }
                                catch (Exception)
                                {
                                }
                            }

                            if (File.Exists(EZGoRunPathRunFilePath + filename2) && File.Exists(Util.ApPath + "\\" + filename2))
                            {
                                try
                                {
                                    DateTime timeEZGoRun = File.GetLastWriteTime(EZGoRunPathRunFilePath + filename2);
                                    DateTime timeUSB = File.GetLastWriteTime(Util.ApPath + "\\" + filename2);
                                    if (timeUSB != timeEZGoRun)
                                        bUpdateEZGoRun = true;
                                }
                                catch (Exception)
                                {
                                }
                            }
                            if (File.Exists(EZGoRunPathRunFilePath + filename3) && File.Exists(Util.ApPath + "\\" + filename3))
                            {
                                try
                                {
                                    DateTime timeEZGoRun = File.GetLastWriteTime(EZGoRunPathRunFilePath + filename3);
                                    DateTime timeUSB = File.GetLastWriteTime(Util.ApPath + "\\" + filename3);
                                    if (timeUSB != timeEZGoRun)
                                        bUpdateEZGoRun = true;
                                }
                                catch (Exception)
                                {
                                }
                            }

                            if (bUpdateEZGoRun == true)
                            {
                                try
                                {
                                    Process.Start(EZGoRunPath, "-uninstall").WaitForExit(15000);
                                }
                                catch (Exception exp)
                                {
                                    MyTracer.WriteLine("EZGoRunPath -uninstall " + exp.Message);
                                }
                            }
                        }

                        // Install and first-run-skip start one after the other, each waited on for
                        // up to 15 seconds. An exception in the first one skips the second.
                        try
                        {
                            Process.Start(EZGoRunPath, "-install").WaitForExit(15000);
                            Process.Start(EZGoRunPath, "-noRunFirstTime").WaitForExit(15000);
                        }
                        catch (Exception exp)
                        {
                            MyTracer.WriteLine("EZGoRunPath: " + exp.Message);
                        }
                    }
                    else
                    {
                        MyTracer.WriteLine("EZGoRun.exe not found");
                    }
                }
            }

            try
            {
                // Each manager is created only when null, so existing instances are kept.
                // RelatedPhrase starts with the engine chosen in settings, which a first run on an
                // IsEZGoPad device with SID 12 sets to 1.
                if (learnStringManager == null)
                {
                    learnStringManager = new LearnString();
                }

                if (relatedPhrase == null)
                {
                    relatedPhrase = new RelatedPhrase();
                    relatedPhrase.Init((PPRecognizer.RecogEngine)allConfig.RecogEngine);
                }

                if (sendWord == null)
                {
                    sendWord = new PPSendWord();
                }
            }
            catch (Exception exp)
            {
                ErrorReport(exp, exp.Message);
                return;
            }

            // The bridge and the foreground monitor start once settings are final, before the pad
            // processes are created.
            InitializeBridge();
            foregroundMonitor = new ForegroundMonitor();

            WritingPadProcess = new WritePadProcess(this);
            FullScreenProcess = new FullScreenPadProcess(this);

            Util.GetScreenResolution();
            // The ratio comes from the window's current actual size and feeds the full-screen pad
            // rectangle update.
            HeightWidthRatio = this.ActualHeight / this.ActualWidth;
            UpdateFullScreenPadRectNMiddleLine(FullScreenRatio);

            // The writing pad and the related-words bar start closed. The window is then placed
            // from settings, and the settings are applied with the second argument true.
            CloseWritingPad();
            CloseRelatedWordsBar();

            MoveWindowToSetting(allConfig);
            ApplySettings(allConfig, true);

            // Auto update is polled every second, and only for version strings without "Lanrobex"
            // whose setting is AUTO_UPDATE.
            if (!PathManager.GetVersion("").Contains("Lanrobex") && allConfig.AutoUpdate == (int)AutoUpdateType.AUTO_UPDATE)
            {
                AutoUpdateTimer = new DispatcherTimer();
                AutoUpdateTimer.Tick += new EventHandler(AutoUpdateTimer_Tick);
                AutoUpdateTimer.Interval = new TimeSpan(0, 0, 0, 1);
                AutoUpdateTimer.IsEnabled = true;
            }

            // 判斷 Windows 圖型硬體加速功能可不可用
            int renderingTier = (System.Windows.Media.RenderCapability.Tier >> 16);
            MyTracer.WriteLine("Current Machine renderingTier=" + renderingTier);
            UpdateRFUI();

            // When the AI assistant is supported, its button takes the toolbar slot and the input
            // tool moves to the menu item.
            if (AIAssistant.IsSupported == AIAssistant.SupportedState.Supported)
            {
                btnAiAssistant.Visibility = Visibility.Visible;
                btnInputTool.Visibility = Visibility.Collapsed;
                miInputTool.Visibility = Visibility.Visible;
            }

            CharTipWin = new ShowCharTipWindow();
            // As the owner, this window takes the tip window with it when it is minimized or
            // closed.
            CharTipWin.Owner = this;
            this.Show();
            MyTracer.WriteLine("this.Show() end");
            // Only Win32Exception is caught, which covers an executable that cannot be started;
            // the process is not waited on.
            try
            {
                System.Diagnostics.Process.Start(Util.ApPath + "\\PPREGMSG.exe", "2001");
            }
            catch (Win32Exception exp)
            {
                MyTracer.WriteLine(exp.Message);
            }


            Util.SetTopMost(helper.Handle);
            Util.BroadcastStartedMsg();
            MyTracer.WriteLine("Util.BroadcastStartedMsg() end");
            // The original geometry is captured after Show, so it records the size and position
            // the window actually got.
            OriginalWindowLeft = Left;
            OriginalWindowTop = Top;
            OriginalWindowWidth = Width;
            OriginalWindowHeight = Height;

            // The worker is created once and reused. DrawWorkerRun must be true before
            // RunWorkerAsync, because DoWork loops only while it is set.
            if (DrawWorker == null)
            {
                DrawWorker = new BackgroundWorker();
                DrawWorker.DoWork += DrawWorker_DoWork;
                DrawWorker.WorkerReportsProgress = true;
                DrawWorker.ProgressChanged += DrawWorker_ProgressChanged;
            }
            DrawWorkerRun = true;
            DrawWorker.RunWorkerAsync();
        }
        /// <summary>
        /// Runs on the UI thread for each point the worker reports. Down, Move and Up go to
        /// activeWritePad and the cursor then moves; any other type only moves the cursor.
        /// IsDoReport is cleared outside the try, so the worker resumes even when handling throws.
        /// </summary>
        private void DrawWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                PPPoint pt = (PPPoint)e.UserState;
                switch (pt.Type)
                {
                    case PPPointType.Down:
                        activeWritePad.LButtonDown((uint)0, pt.xPos, pt.yPos, 0);

                        break;
                    case PPPointType.Move:
                        activeWritePad.MouseMove((uint)0, pt.xPos, pt.yPos, 0);
                        break;
                    case PPPointType.Up:
                        activeWritePad.LButtonUp((uint)0, pt.xPos, pt.yPos, 0);
                        break;
                }
                writingProcess.SetCursorPos(pt.xPos, pt.yPos);
            }
            catch (Exception exp)
            {
                MyTracer.WriteLine("DrawWorker_ProgressChanged : " + exp.Message);
                MyTracer.WriteLine(exp.StackTrace);
            }
            IsDoReport = false;
        }
        /// <summary>
        /// Background loop that drains DrawPtQueue one point at a time. It sleeps 10 ms while the
        /// queue is empty and skips null entries. After reporting a point it waits in short sleeps
        /// until ProgressChanged clears IsDoReport, so points reach the pad in queue order, one at
        /// a time. Setting DrawWorkerRun false ends the loop after the current point.
        /// </summary>
        private void DrawWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (DrawWorkerRun)
            {
                try
                {
                    if (DrawPtQueue.Count() == 0)
                    {
                        Thread.Sleep(10);
                    }
                    else
                    {
                        PPPoint pt = DrawPtQueue.Dequeue();
                        if (pt == null)
                        {
                            MyTracer.WriteLine("pt is null...");
                            continue;
                        }

                        if (DrawWorker != null)
                        {
                            IsDoReport = true;
                            DrawWorker.ReportProgress(0, pt);
                            if (pt.IsAddedPt == true)
                            {
                                // Added points get an extra 1 ms pause before the wait.
                                Thread.Sleep(1);
                            }
                            while (IsDoReport)
                            {
                                // TimeSpan(2000) is 2000 ticks, which is 0.2 ms per poll.
                                Thread.Sleep(new TimeSpan(2000));
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    // Errors are logged and polling goes on with the next point.
                    MyTracer.WriteLine("DrawWorker_DoWork : " + exp.Message);
                    MyTracer.WriteLine(exp.StackTrace);
                }
            }
            MyTracer.WriteLine("DrawWorker_DoWork leave");
        }

        /// <summary>
        /// Keeps the RF UI in line with the device. A non-RF device cannot stay in RFMode and drops
        /// to Free. The candidate border shows only in RFMode without the writing pad; otherwise it
        /// is Hidden, which keeps its layout space.
        /// </summary>
        private void UpdateRFUI()
        {
            AllConfig allConfig = (AllConfig)this.FindResource("AllConfig");

            if (!CheckIsRFType() && allConfig.FullScreenWritingType == AllConfig.WritingType.RFMode)
            {
                allConfig.FullScreenWritingType = AllConfig.WritingType.Free;
            }

            if (allConfig.FullScreenWritingType == AllConfig.WritingType.RFMode && !allConfig.UseWritingPad)
            {
                CandicateBorder.Visibility = Visibility.Visible;
            }
            else
            {
                CandicateBorder.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The restore item brings the window back from the tray; any other sender, the exit item
        /// included, closes for real.
        /// </summary>
        private void trayIconMenu_Click(object Sender, EventArgs e)
        {
            if (Sender == restoreMenuItem)
            {
                ResumeFromSystemTray();
            }
            else
            {
                DoRealClose();
            }
        }
    }
}
