/*
 * Runs the main handwriting window's behaviour at run time. It applies settings, scales the
 * layout, answers Win32 messages from the recognizer, the pad hardware, helper processes and power
 * events, and shuts everything down. Settings are shared resource objects fetched with
 * FindResource ("AllConfig", "UpdateConfig", "Lang", "VersionFile"), so every change made here
 * lands on the same instances the rest of the window reads. ApplySettings pushes one AllConfig
 * into language, layout, recognizer, pad and auto-run state. The config dialog edits a copy, which
 * is copied back only when the dialog returns true. WndProc is the hub for message-driven work:
 * recognition JSON goes to PostRecogProcess, pad status goes to the control handlers, and a resume
 * from sleep rebuilds the pad, the word sender and the bubble helper before input is shown again.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using System.Windows.Interop;
using System.Windows.Threading;
using Forms = System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Timer = System.Timers.Timer;

namespace BrireVex
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Window Event
        /// <summary>
        /// May be called from any thread. Dispatcher.Invoke runs the body on the UI thread and
        /// blocks the caller until the modal update dialog is closed, because ShowDialog does not
        /// return before that.
        /// </summary>
        public void UpdateHandler(string tmpMessage, string setupFilePath, string version)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
                                   new Action(() => {
                                       // The dash rectangle overlay is hidden first so it does not
                                       // sit above the topmost update dialog.
                                       if (dashRect != null && dashRect.IsVisible)
                                       {
                                           dashRect.Hide();
                                       }
                                       var pud = new CyvoVio.SollaNoUpdateDlg(tmpMessage,
                                                                       setupFilePath,
                                                                       version);
                                       pud.Topmost = true;
                                       var result = pud.ShowDialog();
                                   }));
        }

        /// <summary>
        /// Maps the configured UI language to a numeric code: UILang 1 gives 1028, 2 gives 2052,
        /// and any other value, including 0 or an unknown one, falls through to 1033.
        /// </summary>
        public int GetLang()
        {
            AllConfig AllConfig = (AllConfig)this.FindResource("AllConfig");
            if (AllConfig.UILang == 1)
                return 1028;
            else if (AllConfig.UILang == 2)
                return 2052;
            return 1033;
        }

        /// <summary>
        /// Copies the given update options into the shared "UpdateConfig" instance rather than
        /// replacing it, so anything already holding that instance sees the new values.
        /// </summary>
        public void ApplyUpdateSetting(CyvoVio.OnlineUpdateData data)
        {
            CyvoVio.OnlineUpdateData UpdateConfig = (CyvoVio.OnlineUpdateData)this.FindResource("UpdateConfig");
            // The old flag is captured before the copy, because the copy overwrites it and the
            // change test further down needs the earlier value.
            bool oldAutoUpdate = UpdateConfig.isAutoUpdate;
            ObjectCopier.CopyProperties<CyvoVio.OnlineUpdateData>(data, UpdateConfig);
            UserDataUtil.Save(UpdateConfig);
            AllConfig temp = (AllConfig)this.FindResource("AllConfig");
            // Keeps AllConfig.AutoUpdate in step as 1 or 0. ApplySettings later compares this
            // field against UpdateConfig, so the two must agree.
            temp.AutoUpdate = UpdateConfig.isAutoUpdate ? 1 : 0;

            // The event is raised only when the auto-update flag actually flipped. Saving
            // identical options, or changing other fields, raises nothing.
            if (OnOnlineUpdateOptionModify != null && oldAutoUpdate != UpdateConfig.isAutoUpdate)
            {
                OnOnlineUpdateOptionModify(null, null);
            }
        }

        /// <summary>
        /// Returns the live resource object, not a copy, so a caller that edits it changes the
        /// shared state directly without saving it.
        /// </summary>
        public CyvoVio.OnlineUpdateData GetApplyUpdateSetting()
        {
            return (CyvoVio.OnlineUpdateData)this.FindResource("UpdateConfig");
        }

        /// <summary>
        /// Scales the window and its main parts by the ratio of current to target width. Example:
        /// ActualWidth 600 and target 400 give ratio 1.5, so a 300-wide border becomes 200 and a
        /// 15-point font becomes 10.
        /// </summary>
        private void Resize(double TargetWidth)
        {

            // A target below MinWidth is raised to MinWidth, so the ratio never asks for a smaller
            // window than allowed.
            TargetWidth = Math.Max(TargetWidth, MinWidth);

            double aspectRatio = HeightWidthRatio;
            // Every element below is divided by this one ratio from its present size. Scaling is
            // therefore relative to the current layout, and a call at the current width leaves
            // sizes unchanged.
            double ratio = this.ActualWidth / TargetWidth;
            MyTracer.WriteLine("Resize to " + TargetWidth.ToString());
            this.Width = TargetWidth;

            TitleBorder.Width = TitleBorder.Width / ratio;
            TitleBorder.Height = TitleBorder.Height / ratio;
            imgTitleIcon.Width = imgTitleIcon.Width / ratio;
            imgTitleIcon.Height = imgTitleIcon.Height / ratio;
            tbTitleText.FontSize = tbTitleText.FontSize / ratio;


            VoiceWritterBorder.Width = VoiceWritterBorder.Width / ratio;
            VoiceWritterBorder.Height = VoiceWritterBorder.Height / ratio;
            lbLang.FontSize = lbLang.FontSize / ratio;

            lbSpeak.Width = lbSpeak.Width / ratio;
            lbSpeak.Height = lbSpeak.Height / ratio;
            imgVoiceIcon.Width = imgVoiceIcon.Width / ratio;
            imgVoiceIcon.Height = imgVoiceIcon.Height / ratio;
            tbVoiceLabel.FontSize = tbVoiceLabel.FontSize / ratio;

            btnEnableVoice.Height = btnEnableVoice.Height / ratio;
            btnEnableVoice.FontSize = btnEnableVoice.FontSize / ratio;
            // ApplyTemplate forces the button's template to be built so FindName can return the
            // "btnBorder" element. If it is still not found, the corner radius is simply left
            // alone.
            btnEnableVoice.ApplyTemplate();
            Border border = btnEnableVoice.Template.FindName("btnBorder", btnEnableVoice) as Border;
            if (border != null)
                border.CornerRadius = new CornerRadius(border.CornerRadius.TopLeft / ratio);

            btnMinimize.Width = btnMinimize.Width / ratio;
            btnMinimize.Height = btnMinimize.Height / ratio;
            btnClose.Width = btnClose.Width / ratio;
            btnClose.Height = btnClose.Height / ratio;

            CandicateBorder.Width = CandicateBorder.Width / ratio;
            CandicateBorder.Height = CandicateBorder.Height / ratio;

            MainFuncBorder.Width = MainFuncBorder.Width / ratio;
            MainFuncBorder.Height = MainFuncBorder.Height / ratio;

            RelatedPhraseBorder.Width = RelatedPhraseBorder.Width / ratio;
            RelatedPhraseBorder.Height = RelatedPhraseBorder.Height / ratio;

            WritingPadWidget.Width = WritingPadWidget.Width / ratio;
            WritingPadWidget.Height = WritingPadWidget.Height / ratio;
            // The separate writing window follows the pad's new size and position only when the
            // pad is shown and a writing process exists.
            if (WritingPadWidget.IsVisible && writingProcess != null)
            {
                writingProcess.ResizeWritingWindowToWritingPadPos();
            }

        }

        /// <summary>
        /// Starts PPCloseWindow.exe from the application folder, passing the closing message
        /// wrapped in quotes after "-msg".
        /// </summary>
        private void BackgroundClosingWindow(string closingMessage)
        {
            // A failure to start the helper is only traced, so the shutdown that follows goes
            // ahead without the message window.
            try
            {
                //Show shutdown message & process before close app
                Process.Start(Util.ApPath + "\\PPCloseWindow.exe", "-msg\"" + closingMessage + "\"");
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine("BackgroundClosingWindow " + ex.Message);
            }
        }
        #endregion
        #region Panel Event Handler

        /// <summary>
        /// The close button hides the window to the tray and does not end the application.
        /// DoRealClose performs the real shutdown.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            HideToTray();
        }

        /// <summary>
        /// Performs the real shutdown: an optional user-data backup, then on EZGoPad an external
        /// closing-message process, and finally Close, which runs Window_Closing.
        /// </summary>
        private void DoRealClose()
        {
            PPMLang ppmLang = new PPMLang();
            AllConfig config = (AllConfig)this.FindResource("AllConfig");

            // A backup runs only when startup succeeded, auto-backup is on and a dongle flash is
            // present. The closing-message text doubles as the backup progress caption.
            if (!IsInitError && config.AutoBackUp && ExistAnyDongleFlash())
            {
                BackupUserdata(ppmLang.GetStringByLang((PPMLang.Lang)config.UILang, PPMLang.StrID.IDS_CLOSING_MESSAGE));
            }
            // The close button is disabled before the slower steps, so it cannot start a second
            // shutdown.
            btnClose.IsEnabled = false;

            if (PathManager.IsEZGoPad())
            {
                // On EZGoPad the window is hidden first, so only the external closing-message
                // process stays visible while shutdown finishes.
                Hide();
                string closingMessage = ppmLang.GetStringByLang((PPMLang.Lang)config.UILang, PPMLang.StrID.IDS_CLOSING_MESSAGE);
                BackgroundClosingWindow(closingMessage);
            }

            Close();
        }

        private void chkWritePad_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked counts as unchecked and closes the pad.
            if (chkWritePad.IsChecked.GetValueOrDefault())
            {
                OpenWritingPad();
            }
            else
            {
                CloseWritingPad();
            }
        }

        private void chkRelatedWords_Click(object sender, RoutedEventArgs e)
        {
            // The sender is cast to CheckBox, so this handler must only be wired to a CheckBox; a
            // null IsChecked closes the bar.
            if (((CheckBox)sender).IsChecked.GetValueOrDefault())
            {
                OpenRelatedWordsBar();
            }
            else
            {
                CloseRelatedWordsBar();
            }
        }

        #endregion
        #region Menu Event Handler & Application Setting
        /// <summary>
        /// Saves the Util target window before the modal dialog and restores it afterwards, so
        /// whatever the dialog does to that target is undone when it closes.
        /// </summary>
        private void ShowDialogModelly(Window dialog)
        {
            IntPtr hWnd = Util.GetTargetWindow();
            dialog.ShowDialog();
            Util.SetTargetWindow(hWnd);
        }

        /// <summary>
        /// Opens the settings dialog on a copy of the live configuration. It copies the result back
        /// only when the dialog returns true. Any exception here is only traced.
        /// </summary>
        private void btnConfig_Click(object sender, RoutedEventArgs e)
        {
          
            try
            {
                MyTracer.WriteLine("new ConfigDialog...");
                configDlg = new ConfigDialog();
                MyTracer.WriteLine("new ConfigDialog...done");

                // Outside EZGoPad, hardware whose SID equals 12 hides groupBox5; every other case
                // shows it.
                if (!PathManager.IsEZGoPad() && ((int)hwPad.GetSID()) == 12)
                {
                    configDlg.groupBox5.Visibility = Visibility.Hidden;
                }
                else
                {
                    configDlg.groupBox5.Visibility = Visibility.Visible;
                }

                // The dialog gets the current power amount, the SID and the pad object itself, so
                // it can query or drive the hardware while open.
                configDlg.mPowerAmount = mPowerAmount;
                configDlg.mHardWareSID = hwPad.GetSID();
                configDlg.MainWindowhwPad = hwPad;

                configDlg.Owner = this;
                AllConfig Config = (AllConfig)configDlg.FindResource("DlgConfig");
                AllConfig AllConfig = (AllConfig)this.FindResource("AllConfig");
                // The live AllConfig is copied into the dialog's own "DlgConfig" resource, so
                // edits touch only that copy until confirmed.
                ObjectCopier.CopyProperties<AllConfig>(AllConfig, Config);
                // Pending input is cleared and the pad hidden and disabled, so no strokes are
                // taken while the modal dialog is up.
                this.btnClear_Click(null, null);
                this.HideAndDisableHWPad();
                MyTracer.WriteLine("ShowDialogModelly...");
                ShowDialogModelly(configDlg);
                MyTracer.WriteLine("ShowDialogModelly...done");


                if (configDlg.DialogResult.GetValueOrDefault())
                {
                    MyTracer.WriteLine("Dlg return true");
                    // On OK, the edited copy is copied field by field into the live AllConfig
                    // instance, which keeps existing references valid.
                    ObjectCopier.CopyProperties<AllConfig>((AllConfig)configDlg.FindResource("DlgConfig"), AllConfig);
                    UpdateRFUI(); // 更新關聯結果UI 語言
                    bridgeService?.UpdateUILanguage();

                }
                else
                {
                    // On cancel, the active write pad is only brought back to the top, and no
                    // settings change.
                    activeWritePad.MoveToTopMost();
                }

                // The pad is shown and enabled again on both the OK and the cancel path.
                ShowAndEnableHWPad();
                if (writingProcess != null)
                {
                    writingProcess.ResizeWritingWindowToWritingPadPos();
                }

            }
            catch (Exception ex)
            {
                MyTracer.WriteLine(ex.Message);
                MyTracer.WriteLine(ex.StackTrace);
            }

        }

        /// <summary>
        /// Does nothing without an active write pad. Otherwise it gives the pad this window's
        /// handle as its return handle, and then the recognition config, timeout and pen settings.
        /// WndProc below handles the recognition-complete messages.
        /// </summary>
        private void SetConfigToRecogKernel(AllConfig config)
        {
            if (activeWritePad == null)
                return;
            WindowInteropHelper helper = new WindowInteropHelper(this);
            activeWritePad.SetReturnHandle(helper.Handle);
            activeWritePad.SetRecogConfig(config);
            activeWritePad.SetTimeout(config.RecogTimeout);
            activeWritePad.SetPen(config.PenType, config.penStyle);
        }

        /// <summary>
        /// A UseHalfShape value of 1 picks the half-width symbol list and tooltip. Any other value
        /// picks the full-width ones.
        /// </summary>
        private void SetFullHalfShape(AllConfig config)
        {
            PPMLang languageText = new PPMLang();
            PPI18N lang = (PPI18N)this.FindResource("Lang");
            if (config.UseHalfShape == 1)
            {
                SymbolWords.WordString = SymbolData.HalfShapeSymbol;
                // The tooltip text is set on the shared "Lang" object, so any binding to
                // FullHalfShapeSymbol shows it in the configured UI language.
                lang.FullHalfShapeSymbol = languageText.GetStringByLang((PPMLang.Lang)config.UILang, PPMLang.StrID.IDS_TOOLTIP_HALFWIDTH_SYMBOL);
            }
            else
            {
                SymbolWords.WordString = SymbolData.FullShapeSymbol;
                lang.FullHalfShapeSymbol = languageText.GetStringByLang((PPMLang.Lang)config.UILang, PPMLang.StrID.IDS_TOOLTIP_FULLWIDTH_SYMBOL);
            }
        }
        /// <summary>
        /// The tray icon text and its restore and close menu items take their strings from the
        /// shared "Lang" object, so this must run after the language has been set.
        /// </summary>
        private void UpdateTrayIconLang()
        {
            PPI18N lang = (PPI18N)this.FindResource("Lang");
            ni.Text = lang.PPJr;
            restoreMenuItem.Text = lang.Restore;
            exitMenuItem.Text = lang.Close;
        }

        /// <summary>
        /// Applies a whole configuration in a fixed order. The kernel is reloaded and the language
        /// set before the per-component language refresh, and the layout is resized before the
        /// writing process hears of it. With bIsAtInitial true, only the backup step is skipped.
        /// </summary>
        public void ApplySettings(AllConfig config, bool bIsAtInitial = false)
        {
            if (activeWritePad != null)
            {
                activeWritePad.ReloadRecogKernel();
            }
            PPMLang ppmLang = new PPMLang();
            // The language is set here, before learnStringManager, relatedPhrase, the tray and
            // InputTool refresh their text, so they all pick up the new language.
            ppmLang.SetLang((PPMLang.Lang)config.UILang);
            if (learnStringManager != null)
            {
                learnStringManager.ChangeLang();
            }
            if (relatedPhrase != null)
            {
                relatedPhrase.ChangeLang();
            }
            UpdateTrayIconLang();
            InputTool.UpdateLang();
            Resize(config.MainWinWidth);
            if (writingProcess != null)
            {
                writingProcess.DisplaySettingsChanged();
            }

            SetConfigToRecogKernel(config);
            CreatePinyinMenu();
            SetFullHalfShape(config);
            // The bubble toolbar and translation are switched off on every apply, whatever the
            // configuration holds.
            bubbleNTranslation.UseBubbleToolbar = (int)MouseMode.NONE;
            bubbleNTranslation.UseTranslation = false;
            bubbleNTranslation.setConfigInfo();
            if (config.UseRelatedWords)
            {
                OpenRelatedWordsBar();
            }
            else
            {
                CloseRelatedWordsBar();
            }
            if (config.UseWritingPad)
            {
                OpenWritingPad();
            }
            else
            {
                CloseWritingPad();
            }

            // This runs after the writing pad has been opened or closed, because SetTpReportMode
            // reads the pad widget's current visibility.
            SetTpReportMode(config.IsMouseMode);
            SetAutoRun(config.AutoRun);
            // The backup is skipped at startup and otherwise needs auto-backup on and a dongle
            // flash present.
            if (!bIsAtInitial && config.AutoBackUp && ExistAnyDongleFlash())
            {
                BackupUserdata(ppmLang.GetStringByLang((PPMLang.Lang)config.UILang, PPMLang.StrID.IDS_BACKUPPROGRESS));
            }


            CyvoVio.OnlineUpdateData UpdateConfig = (CyvoVio.OnlineUpdateData)this.FindResource("UpdateConfig");
            // Syncs the auto-update flag from AllConfig into UpdateConfig, treating any AutoUpdate
            // above 0 as on. The event fires only when the flag changes.
            if (UpdateConfig.isAutoUpdate != (config.AutoUpdate > 0))
            {
                UpdateConfig.isAutoUpdate = config.AutoUpdate > 0;
                if (OnOnlineUpdateOptionModify != null)
                {
                    OnOnlineUpdateOptionModify(null, null);
                }
            }
        }
        #endregion
        /// <summary>
        /// Saves the mouse-mode choice into AllConfig and re-registers with the pad hardware.
        /// Nothing happens, not even the save, when mainWin has no hwPad.
        /// </summary>
        public void SetTpReportMode(bool IsMouseMode)
        {
            if (mainWin.hwPad != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(mainWin);
                AllConfig AllConfig = (AllConfig)this.FindResource("AllConfig");
                AllConfig.IsMouseMode = IsMouseMode;
                // Pen control mode is on only when mouse mode is on and MouseModeMiddleBtnCommand
                // is 0. Example: mouse mode with command 1 registers with pen control off.
                bool PenControlMode = AllConfig.IsMouseMode && AllConfig.MouseModeMiddleBtnCommand == 0;
                // Registration passes whether the pad widget is visible right now, so the pad must
                // already be opened or closed before this call.
                mainWin.hwPad.RegUse(helper.Handle, WritingPadWidget.Visibility == Visibility.Visible, AllConfig.UseExtendVirtualButton == 1, AllConfig.PadDirection, PenControlMode);
            }
        }

        /// <summary>
        /// Flips UseHalfShape with (value + 1) % 2, so 1 becomes 0 and 0 becomes 1. It then
        /// refreshes the symbol list and resends the config to the recognizer.
        /// </summary>
        public void ChangeFullHalfShape()
        {
            AllConfig config = (AllConfig)this.FindResource("AllConfig");
            config.UseHalfShape = (config.UseHalfShape + 1) % 2;
            SetFullHalfShape(config);
            SetConfigToRecogKernel(config);
        }

        /// <summary>
        /// Window message hook that dispatches by message id. Most branches set handled so WPF does
        /// no further processing. The pad-control, pad-status and notification branches leave
        /// handled false.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {

            // For both recognition-complete messages, wParam builds the PPRecognizer and lParam is
            // passed to GetJSON to fetch the result text.
            if (msg == NOTIFY_SINGLE_RECOG_COMPLETE || msg == NOTIFY_MULTIPLE_RECOG_COMPLETE)
            {
                MyTracer.WriteLine("Get Recog Result");
                PPRecognizer recognizerReturn = new PPRecognizer((uint)wParam);
                try
                {
                    // A zero lParam returns at once as handled, without setting mEnableHWPad back
                    // to true.
                    if (lParam == IntPtr.Zero)
                    {
                        handled = true;
                        return IntPtr.Zero;
                    }

                    string RecogResultString = recognizerReturn.GetJSON((uint)lParam);
                    // An empty result string is only traced. It still goes on to deserialization,
                    // which is then expected to yield null.
                    if (RecogResultString == "")
                    {
                        MyTracer.WriteLine("recognizerReturn.GetJSON is empty string");
                    }
                    MyTracer.WriteLine("Deserialize JSON string...");
                    rrsEx = JSONHelper.DeserializeFromJson<RecogResultStructEx>(RecogResultString);
                    // A null deserialization result re-enables input and returns without calling
                    // PostRecogProcess.
                    if (rrsEx == null)
                    {
                        MyTracer.WriteLine("rrsEx==null");
                        // No result to process: input is re-enabled and the message handled.
                        mEnableHWPad = true;
                        handled = true;
                        return IntPtr.Zero;
                    }
                    else
                    {
                        MyTracer.WriteLine("Deserialize JSON string Done");
                    }

                    // A single word-mode result whose first code is 13, arriving while the learn,
                    // AI or user-define window is open, only re-enables input and skips
                    // PostRecogProcess.
                    if (rrsEx.counter == 1 && rrsEx.RecogResults[0].taskType == (byte)RecogTaskType.WORD && //單字模式
                       rrsEx.RecogResults[0].word[0] == 13 &&                              //新選項
                       IsOpen_Learn_AI_UserDefine_Window)                                    //學習視窗已開所以不進行後續判斷
                    {
                        mEnableHWPad = true;
                    }
                    else
                    {
                        this.PostRecogProcess(rrsEx);
                        mEnableHWPad = true;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while handling a result is reported and then closes the
                    // window.
                    ErrorReport(ex, ex.Message);
                    Close();
                }
                handled = true;
            }
            else if (msg == NOTIFY_RECOG_ERROR)
            {
                // The string passed here is the fixed text "RecogKernel_DLL_Load_Failed". No
                // exception object is given.
                ErrorReport(null, "RecogKernel_DLL_Load_Failed");
                handled = true;
            }

            else if (msg == _Handle_Aiotp_Msg)
            {
                try
                {
                    // Exceptions from HWPadControl_After are only traced, so the free below still
                    // runs.
                    HWPadControl_After(wParam, lParam);
                }
                catch (Exception Ex)
                {
                    MyTracer.WriteLine("_Handle_Aiotp_Msg : " + Ex.Message);
                }

                // This branch owns the memory at a non-zero lParam and releases it with
                // FreeHGlobal after handling. The sender must allocate it with AllocHGlobal, and
                // no handler may keep the pointer.
                if (((IntPtr)(lParam)).ToInt32() != 0)
                    Marshal.FreeHGlobal(lParam);
            }
            else if (msg == HWPad.RPMSG_TPCtrl)
            {
                HWPadControl(wParam, lParam);
            }
            else if (msg == HWPad.RPMSG_Status)
            {
                // wParam names the status kind and lParam carries its value, such as a button
                // command or a plug state.
                switch ((HWPad.AIOTP_RPSTATUS)(int)(wParam))
                {
                    case HWPad.AIOTP_RPSTATUS.AIO_RPSTATUS_VirtualButton:
                        HWPadVKBtnCommand(((IntPtr)(lParam)).ToInt32());
                        break;
                    case HWPad.AIOTP_RPSTATUS.AIO_RPSTATUS_PlugHW:
                        MyTracer.WriteLine("Get Msg HWPad.AIOTP_RPSTATUS.AIO_RPSTATUS_PlugHW");
                        // An lParam of 0 means the pad was removed. The removal flag is set, the
                        // pad released and the window closed. Any other value is only traced.
                        if (((IntPtr)(lParam)).ToInt32() == 0)
                        {
                            MyTracer.WriteLine("HWPad Remove");
                            _HardWareRemoveTag = true;
                            hwPad.Uninit();

                            Close();
                        }
                        else
                        {
                            MyTracer.WriteLine("HWPad Plug-in");
                        }
                        break;
                    case HWPad.AIOTP_RPSTATUS.AIO_RPSTATUS_IDMATCH:
                        UIntPtr result;
                        // Passes wParam and lParam on as NOTIFY_ID_MATCH to window handle -1,
                        // waiting at most 1000 ms for the send.
                        Util.SendMessageTimeout(new IntPtr(-1), ID_Match.NOTIFY_ID_MATCH, wParam, lParam, Util.SendMessageTimeoutFlags.SMTO_NORMAL, 1000, out result);
                        break;

                    case HWPad.AIOTP_RPSTATUS.AIO_RPSTATUS_HANDWRITINGMODE:
                        // Wireless pen mode switches act only when wireless pen handling is on and
                        // the product id contains "JPRE". In handwriting mode the window comes
                        // back from the tray.
                        if (mProcessWirelessPenMessage && PathManager.GetProductId().Contains("JPRE"))
                        {
                            ResumeFromSystemTray();
                        }
                        break;

                    case HWPad.AIOTP_RPSTATUS.AIO_RPSTATUS_PRESENTERMODE:
                        if (mProcessWirelessPenMessage && PathManager.GetProductId().Contains("JPRE"))
                        {
                            AllConfig AllConfig = (AllConfig)FindResource("AllConfig");
                            // In presenter mode the window slides to the side when AutoHideWindow
                            // is set, and otherwise goes to the tray.
                            if (AllConfig.AutoHideWindow)
                            {
                                HideToSide();
                            }
                            else
                            {
                                HideToTray();
                            }
                        }
                        break;


                    default:
                        break;
                }
            }
            else if (msg == LearnString.UpdateNotify)
            {
                MyTracer.WriteLine("Get LearnString Update Notify...Reload Recog Kernel");
                // A learn-string update reloads the recognition kernel so it uses the new data.
                // This assumes activeWritePad is set.
                activeWritePad.ReloadRecogKernel();
            }
            else if (msg == LearnString.CloseNotify)
            {
                // When the learn window or the user phrase window closes, the More button is
                // enabled again and the flag that suppresses recognition handling is cleared.
                btnMore.IsEnabled = true;
                IsOpen_Learn_AI_UserDefine_Window = false;
            }
            else if (msg == RelatedPhrase.UserPhraseWindowCloseNotify)
            {
                btnMore.IsEnabled = true;
                IsOpen_Learn_AI_UserDefine_Window = false;
            }
            else if (msg == (int)PPConverter.ConverterMsg)
            {
                switch ((PPConverter.ApAction)(int)wParam)
                {
                    case PPConverter.ApAction.Visible:
                        MyTracer.WriteLine("PPConverter.ApAction.Visible");
                        ShowAndEnableHWPad();
                        break;
                    // On UnLockFile the related-phrase data is released and the AI buffer written
                    // out. ReLoad later reopens both.
                    case PPConverter.ApAction.UnLockFile:
                        MyTracer.WriteLine("PPConverter.ApAction.UnLockFile");
                        if (relatedPhrase != null)
                        {

                            relatedPhrase.Uninit();
                        }
                        if (activeWritePad != null)
                        {
                            activeWritePad.WriteAIBuffer();
                        }
                        break;
                    // Reloads the recognition kernel and re-inits relatedPhrase with the
                    // configured engine, then shows the pad again.
                    case PPConverter.ApAction.ReLoad:
                        MyTracer.WriteLine("PPConverter.ApAction.ReLoad");
                        if (activeWritePad != null)
                        {
                            AllConfig AllConfig = (AllConfig)this.FindResource("AllConfig");
                            activeWritePad.ReloadRecogKernel();
                        }
                        if (relatedPhrase != null)
                        {
                            AllConfig AllConfig = (AllConfig)this.FindResource("AllConfig");
                            relatedPhrase.Init((PPRecognizer.RecogEngine)AllConfig.RecogEngine);
                        }
                        ShowAndEnableHWPad();
                        break;
                    default:
                        break;
                }

            }
            else if (msg == SCSign.uMsgnotify)
            {
                // Only the sign-close notification is acted on and marked handled. Other SCSign
                // notifications pass through.
                if (((IntPtr)wParam).ToInt32() == SCSign.NOTIFY_TYPE_SIGN_CLOSE)
                {
                    MyTracer.WriteLine("SCSign Close Notify");

                    ShowAndEnableHWPad();
                    handled = true;
                }
            }
            else if (msg == NOTIFY_SHOW_PPJR)
            {
                ResumeFromSystemTray();
            }
            else if (msg == RWM_SHOWAIWINDOW)
            {
                MyTracer.WriteLine("msg == RWM_SHOWAIWINDOW");
                handled = true;
                // The return value of ShowAIDlg goes back to the sender as the message result.
                return (IntPtr)bubbleNTranslation.ShowAIDlg();
            }

            else if (msg == RWM_UPDATEAI)
            {
                MyTracer.WriteLine("msg == RWM_UPDATEAI");
                handled = true;
                // Uses the update parameters stored earlier by a WM_COPYDATA with
                // CDS_UPDATEAIPARAM, so that message must arrive first. The learning goes to the
                // first write pad's recognizer.
                activeWritePad.GetAt(0).recognizer.AI_Learn(bubbleNTranslation.mUpdateAiParam.wReplaceCode,
                                                            bubbleNTranslation.mUpdateAiParam.nIndexReplaceAI,
                                                            bubbleNTranslation.mUpdateAiParam.nIndexOriginalAI,
                                                            bubbleNTranslation.mPts);
                return IntPtr.Zero;
            }

            else if (msg == WM_MOUSEWHEEL)
            {
                MyTracer.WriteLine("WM_MOUSEWHEEL");
            }

            else if (msg == WM_COPYDATA)
            {
                // For WM_COPYDATA, lParam points to a COPYDATASTRUCT whose dwData picks the
                // payload kind. lpData is valid only while this message is handled, so each branch
                // must use it right away.
                Util.COPYDATASTRUCT ds = (Util.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(Util.COPYDATASTRUCT));
                bool process_cds = false;
                if (((IntPtr)ds.dwData).ToInt32() == CDS_AIPARAM)
                {
                    process_cds = bubbleNTranslation.StoreAiParam(ds.lpData);
                }
                else if (((IntPtr)ds.dwData).ToInt32() == CDS_UPDATEAIPARAM)
                {
                    process_cds = bubbleNTranslation.StoreUpdateAiParam(ds.lpData);
                }
                else if (((IntPtr)ds.dwData).ToInt32() == AIO_RPMSG_TPCTRL)
                {
                    // Pad-control data given through WM_COPYDATA reaches HWPadControl with wParam
                    // set to zero. This path leaves process_cds false, so it is not marked
                    // handled.
                    HWPadControl(IntPtr.Zero, ds.lpData);
                }

                // A return of 1 tells the sender the data was taken. It happens only when storing
                // the AI parameters succeeded.
                if (process_cds)
                {
                    handled = true;
                    return (IntPtr)1;
                }
            }
            else if (msg == WM_MOUSEACTIVATE)
            {
                handled = true;
                // Returning MA_NOACTIVATE stops a mouse click from activating this window, so the
                // window that had focus keeps it.
                return (IntPtr)MA_NOACTIVATE;
            }
            else if (msg == WM_POWERBROADCAST)
            {
                // Suspend is only traced. All rebuilding happens on resume.
                if (((IntPtr)wParam).ToInt32() == PBT_APMSUSPEND)
                {
                    MyTracer.WriteLine("WM_POWERBROADCAST PBT_APMSUSPEND");
                }
                // On resume the pad is hidden and released after a one-second pause. The handler
                // may then wait up to 30 seconds for the input process. All of this blocks the UI
                // thread.
                if (((IntPtr)wParam).ToInt32() == PBT_APMRESUMESUSPEND || ((IntPtr)wParam).ToInt32() == PBT_APMRESUMEAUTOMATIC)
                {
                    MyTracer.WriteLine("WM_POWERBROADCAST PBT_APMRESUMESUSPEND || PBT_APMRESUMEAUTOMATIC");
                    this.HideAndDisableHWPad();

                    System.Threading.Thread.Sleep(1000);
                    if (hwPad != null)
                    {
                        hwPad.Uninit();
                        hwPad = null;
                    }
                    try
                    {
                        //1.確認 Service State 是否為running, 是的話等待 “EvritraTSFAP” IM 啟動
                        ServiceControllerStatus serviceControllerStatus = new ServiceControllerStatus();
                        // If the monitor service is installed and running, the UI thread blocks,
                        // polling once a second, until a EvritraTSFAP process exists, for at most
                        // 30 seconds.
                        if (Util.IsServiceInstalled("Evritra Handwriting Monitor", ref serviceControllerStatus) == true)
                        {
                            // When the service is missing or not running there is no wait, and the
                            // pad is rebuilt at once.
                            MyTracer.WriteLine("IsServiceInstalled(Evritra Handwriting Monitor) == true");
                            if (serviceControllerStatus == ServiceControllerStatus.Running)
                            {
                                MyTracer.WriteLine("ServiceControllerStatus.Running");
                                int nWait = 0;
                                while (System.Diagnostics.Process.GetProcessesByName("EvritraTSFAP").Length == 0 && nWait++ < 30)
                                {
                                    MyTracer.WriteLine("Sleep(1000)");
                                    System.Threading.Thread.Sleep(1000);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MyTracer.WriteLine("Check Evritra Handwriting Monitor ... Exception!!!!");
                        MyTracer.WriteLine(ex.Message);
                    }

                    // The pad identity is rebuilt from VersionFile: check mask, security IDs, and
                    // parallel lists of product IDs, vendor IDs and device types.
                    VersionFile versionFile = (VersionFile)this.FindResource("VersionFile");
                    WindowInteropHelper helper = new WindowInteropHelper(this);
                    List<ushort> pidSet = versionFile.pidSet;
                    List<ushort> vidSet = versionFile.vidSet;
                    List<int> device_typeSet = versionFile.device_typeSet;
                    HWPad.AioTpIdentify TpInfo = new HWPad.AioTpIdentify();
                    TpInfo.dwChkMask = (uint)versionFile.check_mask;
                    int iSidIndex = 0;
                    // The array has 50 slots, and 0xffff is written right after the last copied
                    // ID. At most 49 IDs fit before that entry.
                    TpInfo.usSecurityID = new ushort[50];
                    foreach (ushort sid in versionFile.allRuleNoteSidSet())
                    {
                        MyTracer.WriteLine("sidSet = " + sid);
                        TpInfo.usSecurityID[iSidIndex] = sid;
                        iSidIndex++;
                    }
                    TpInfo.usSecurityID[iSidIndex] = 0xffff;
                    int pidIndex = 0;
                    int maxRetry = 5;
                    bool hasError = false;
                    // Tries the device entries in list order, at most 5 of them. Example: entries
                    // 0 and 1 fail Init and entry 2 succeeds, so the PID, VID and type of entry 2
                    // are recorded. If the lists run out first, hasError stays true.
                    do
                    {
                        if (pidSet.Count > pidIndex && vidSet.Count > pidIndex && device_typeSet.Count > pidIndex)
                        {
                            TpInfo.dwTpType = (uint)device_typeSet[pidIndex];
                            TpInfo.usPid = pidSet[pidIndex];
                            TpInfo.usVid = vidSet[pidIndex];
                        }
                        else
                        {
                            hasError = true;
                            break;
                        }
                        hwPad = new HWPad(TpInfo);
                        // Only a return of 1 from Init counts as success. A failed pad is released
                        // and nulled before the next entry is tried.
                        if (hwPad.Init(helper.Handle) != 1)
                        {
                            hasError = true;
                            pidIndex++;
                            if (hwPad != null)
                            {
                                hwPad.Uninit();
                                hwPad = null;
                            }
                        }
                        else
                        {
                            InitOKPid = TpInfo.usPid;
                            InitOKVid = TpInfo.usVid;
                            InitOKType = TpInfo.dwTpType;
                            hasError = false;
                            break;
                        }

                    } while (pidIndex < maxRetry);

                    // Registration runs only after a successful Init. It passes true for
                    // visibility, because the pad is shown again below.
                    if (hasError == false)
                    {
                        MyTracer.WriteLine("HWPad Init AIOTPDLL_RTN_SUCCESS");
                        if (mainWin.hwPad != null)
                        {
                            AllConfig AllConfig = (AllConfig)this.FindResource("AllConfig");
                            bool PenControlMode = AllConfig.IsMouseMode && AllConfig.MouseModeMiddleBtnCommand == 0;
                            int RegResult = mainWin.hwPad.RegUse(helper.Handle,
                                                                      true,
                                                                      AllConfig.UseExtendVirtualButton == 1,
                                                                      AllConfig.PadDirection,
                                                                      PenControlMode);
                            MyTracer.WriteLine("Reg Result :" + RegResult);
                        }
                    }

                    try
                    {
                        // The old word sender is released and 500 ms pass before a new one is
                        // built. A failure is only traced, and sendWord may then be null.
                        if (sendWord != null)
                        {
                            sendWord.Uninit();
                            sendWord = null;
                            Util.KSleep(500);
                        }
                        sendWord = new PPSendWord();
                    }
                    catch (Exception)
                    {
                        MyTracer.WriteLine("sendWord Reinit Failed....");
                    }

                    try
                    {
                        // The bubble helper is created if missing, and its toolbar and translation
                        // are forced off, as ApplySettings also does.
                        if (this.bubbleNTranslation == null)
                            this.bubbleNTranslation = new PPBubbleNTranslation();

                        if (this.bubbleNTranslation.UseBubbleToolbar > 0)
                            this.bubbleNTranslation.UseBubbleToolbar = 0;

                        if (this.bubbleNTranslation.UseTranslation)
                            this.bubbleNTranslation.UseTranslation = false;
                    }
                    catch (Exception)
                    {
                        MyTracer.WriteLine("bubbleNTranslation Reinit Failed....");
                    }

                    this.ShowAndEnableHWPad();

                }

                if (((IntPtr)wParam).ToInt32() == PBT_APMRESUMEAUTOMATIC)
                {
                    MyTracer.WriteLine("WM_POWERBROADCAST PBT_APMRESUMEAUTOMATIC");
                }
            }
            return IntPtr.Zero;
        }

        #region Main Window Closing Function
        /// <summary>
        /// Stops the update timer, shuts the bridge down and raises OnCloseApp. When startup
        /// succeeded it saves position and width, then releases every window and component, and
        /// ends by broadcasting the started and close messages.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            MyTracer.WriteLine("Window_Closing");
            if (this.AutoUpdateTimer != null)
            {
                this.AutoUpdateTimer.IsEnabled = false;
            }

            ShutdownBridgeOnClose();

            if (OnCloseApp != null)
            {
                OnCloseApp(null, null);
            }

            //当进行设定时保存退出的消息，保存配置数据到userdata，将会异常退出
            if (!IsInitError)
            {
                AllConfig config = (AllConfig)this.FindResource("AllConfig");
                config.MainWinLeft = (int)this.Left;
                config.MainWinTop = (int)this.Top;
                // 這裡是用來避免使用者在退出前手勢放大主視窗的大小,下次再開啟的時候已經變大
                // 使用者如果用手勢放大主視窗後一直按regedit,下次開啟主視窗的時候
                // 由於我們將配置檔的數值 強制指到這兩個值,會導致視窗又變大
                int writedWidth = (int)this.Width;
                // The saved width is snapped to one of two levels. Example: a width of 525 or
                // below, such as 500, saves UISizeLevel1Width, while 600 saves UISizeLevel2Width.
                if (writedWidth <= 525)
                    writedWidth = UISizeLevel1Width;
                else
                    writedWidth = UISizeLevel2Width;

                config.MainWinWidth = writedWidth;
                MyTracer.WriteLine("UserDataUtil.Save Begin");
                // Saving happens only when startup succeeded, so a failed startup leaves the
                // stored settings as they were.
                UserDataUtil.Save(config);
                MyTracer.WriteLine("UserDataUtil.Save End");
            }

            if (CharTipWin != null)
            {
                CharTipWin.Close();
            }

            MyTracer.WriteLine("bubbleNTranslation.ForceUninit() Begin");
            if (bubbleNTranslation != null)
            {
                bubbleNTranslation.ForceUninit();
                bubbleNTranslation = null;
            }

            if (miminizeWindow != null)
            {
                miminizeWindow.Close();
                miminizeWindow = null;
            }

            // The draw flag is cleared first, then the worker is disposed and nulled.
            DrawWorkerRun = false;
            if (DrawWorker != null)
            {
                DrawWorker.Dispose();
                DrawWorker = null;
            }
            MyTracer.WriteLine("activeWritePad.Destroy() Begin");
            if (activeWritePad != null)
            {
                activeWritePad.Destroy();
            }
            MyTracer.WriteLine("relatedPhrase.Uninit() Begin");
            if (relatedPhrase != null)
            {
                relatedPhrase.Uninit();
            }
            MyTracer.WriteLine("dashRect.Close() Begin");
            if (dashRect != null)
            {
                dashRect.Close();
            }
            MyTracer.WriteLine("sendWord.Uninit() Begin");
            if (sendWord != null)
            {
                sendWord.Uninit();
            }
            MyTracer.WriteLine("hwPad.Uninit() Begin");
            // The pad is released after the write pad, the related phrases and the word sender,
            // near the end of the component teardown.
            if (hwPad != null)
            {
                hwPad.Uninit();
            }
            MyTracer.WriteLine("signature.End() Begin");
            if (signature != null)
            {
                signature.End();
            }
            MyTracer.WriteLine("ni.Visible = false Begin");
            if (ni != null)
            {
                ni.Visible = false;
            }
            MyTracer.WriteLine("InputTool.Close() Begin");
            InputTool.Close();
            MyTracer.WriteLine("AIAssistant.Close() Begin");
            AIAssistant.Close();
            MyTracer.WriteLine("Recitation.Close() Begin");
            Recitation.Close();
            MyTracer.WriteLine("AISettingDlg.ReleaseAllInstances() Begin");
            AISettingDlg.ReleaseAllInstances();
            foregroundMonitor?.Dispose();

            MyTracer.WriteLine("Util.BroadcastStartedMsg() Begin");
            // Both broadcasts are sent after all components are released, with the started message
            // going out before the close message.
            Util.BroadcastStartedMsg();
            MyTracer.WriteLine("Util.BroadcastCloseMsg() Begin");
            Util.BroadcastCloseMsg();

            // Tracing is switched off before the final "Window_Closing End" line is written.
            MyTracer.DebugOff();
            MyTracer.WriteLine("Window_Closing End");
        }
        #endregion

        //close 按鈕
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Only a menu item whose Header text is exactly "Close" closes the window. Any other
            // header text does nothing.
            if (((System.Windows.Controls.MenuItem)e.OriginalSource).Header.ToString() == "Close")
            {
                this.Close();
            }
        }
    }
}
