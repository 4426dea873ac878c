/*
 * Handles two window chores and most clicks on the word-choice controls of the handwriting window.
 * The chores are copying user-data files to a dongle drive and turning auto-start on or off. The
 * click handlers cover candidate words, same-sound words, symbols, back-related words and the
 * related-phrase list. Most handlers come in pairs: the plain one hands off to its RF_ twin when
 * CheckIsRFType() is true and CandicateBorder is visible. The RF_ path writes into MultiWordList
 * and calls writingProcess.CandidateClick. The plain path sends text through sendWord, appends it
 * to SendWordBuffer and refreshes the suggestion lists with SyncWords. They share SendWordBuffer,
 * CandidateWords, activeWritePad and the WORD_CLICK_CHANNEL command lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Automation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Threading;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using System.IO;
using System.IO.Pipes;
using System.Collections.ObjectModel;
using System.Windows.Interop;
using System.Windows.Xps.Packaging;
using Microsoft.Win32;
using System.Security.Policy;

namespace BrireVex
{
	/// <summary>
	/// MainWindow.xaml 的互動邏輯
	/// </summary>
	public partial class MainWindow
    {
        /// <summary>
        /// Copies each top-level file of the user-data folder to &lt;drive&gt;:\UserSetting when
        /// the copy there is missing or older, showing a progress window only when at least one
        /// file qualifies. The method runs synchronously and sleeps after every copy, so the
        /// calling thread is blocked for the whole backup.
        /// </summary>
        private void BackupUserdata(String messageshow)
        {
            MyTracer.WriteLine("AutoBackUp ... start");
            char dongleDriveLetter;
            // Declared outside the try so the progress window can still be closed after an
            // exception has been caught and logged.
            ProgressWnd progress = null;

            try
            {
                // get donggle drive letter
                if (TryGetDongleDriveLetter(out dongleDriveLetter))
                {
                    // check donggle exists
                    if (System.IO.Directory.Exists(dongleDriveLetter + ":") && System.IO.Directory.Exists(PathManager.GetUserDataFolder()))
                    {
                        MyTracer.WriteLine("AutoBackUp ... start 2");
                        // Directory.GetFiles without a search option returns only files directly
                        // in the folder, so subfolders are not backed up.
                        string[] fileNames = System.IO.Directory.GetFiles(PathManager.GetUserDataFolder());
                        System.Collections.Generic.List<System.Tuple<string, string>> list = new System.Collections.Generic.List<System.Tuple<string, string>>();

                        for (int i = 0; i < fileNames.Length; i++)
                        {
                            // Example: drive letter 'E' and source "...\\data.cfg" give
                            // "E:\\UserSetting\\data.cfg".
                            string outFileName = System.IO.Path.Combine(dongleDriveLetter + ":\\UserSetting", System.IO.Path.GetFileName(fileNames[i]));
                            // DateTime.Compare returns a positive value only when the source was
                            // written later than the backup, so unchanged files are skipped and
                            // missing ones are always copied.
                            if (!System.IO.File.Exists(outFileName) || DateTime.Compare(System.IO.File.GetLastWriteTime(fileNames[i]), System.IO.File.GetLastWriteTime(outFileName)) > 0)
                            {
                                list.Add(new Tuple<string, string>(fileNames[i], outFileName));
                            }
                        }

                        // With nothing to copy, no progress window is created and progress stays
                        // null, so the close at the end is skipped.
                        if (list.Count > 0)
                        {
                            progress = new ProgressWnd(messageshow);
                            progress.Owner = this;
                            // The range is 0 to the file count; UpdateProgress(i + 1) after each
                            // copy makes the last step reach exactly the count, e.g. 3 files
                            // report 1, 2, 3.
                            progress.InitProgress(0, list.Count);
                            progress.Show();

                            // The target folder is created only here; the check above only
                            // confirmed the drive root and the source folder exist.
                            if (!System.IO.Directory.Exists(dongleDriveLetter + ":\\UserSetting"))
                            {
                                System.IO.Directory.CreateDirectory(dongleDriveLetter + ":\\UserSetting");
                            }

                            for (int i = 0; i < list.Count; i++)
                            {
                                MyTracer.WriteLine("AutoBackUp ... " + i.ToString());
                                MyTracer.WriteLine("Copy " + list[i].Item1 + " to " + list[i].Item2);

                                // Overwrite is true because files selected as newer already have
                                // an older copy at the target.
                                System.IO.File.Copy(list[i].Item1, list[i].Item2, true);
                                // Thread.Sleep takes milliseconds, so this constant sets the pause
                                // after each copy and again once after the loop.
                                System.Threading.Thread.Sleep(PBT_APMPOWERSTATUSCHANGE);

                                progress.UpdateProgress(i + 1);
                            }

                            System.Threading.Thread.Sleep(PBT_APMPOWERSTATUSCHANGE);
                        }
                        list.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                MyTracer.WriteLine(e.Message);
            }

            // Runs after both success and a caught exception, so the window never outlives the
            // backup.
            if (progress != null)
            {
                progress.Close();
            }
            MyTracer.WriteLine("AutoBackUp ... end");
        }

        /// <summary>
        /// Turns start-at-boot on or off. On EZGoPad devices it only asks a launcher program to
        /// change its boot mode and returns. On other systems it writes or removes the "AIPPJr8"
        /// auto-start entry and then also asks the AIPPJRRun launcher under CommonApplicationData
        /// to change mode.
        /// </summary>
        private void SetAutoRun(bool bAutoRun)
        {
            if (PathManager.IsEZGoPad())
            {
                string exeFile = "";

                // Only product ids containing "AIJRPR" get a launcher path; for any other EZGoPad
                // id no launcher is started.
                if (PathManager.GetProductId().Contains("AIJRPR"))
                {
                    exeFile = Util.ApPath + "\\AIEZGoRun.exe";
                }
                
                if (System.IO.File.Exists(exeFile))
                {
                    try
                    {
                        if (bAutoRun)
                        {
                            // Process.Start returns without waiting, so whether the launcher
                            // applied the mode is not checked here.
                            System.Diagnostics.Process.Start(exeFile, "-setBootRunMode1");
                        }
                        else
                        {
                            System.Diagnostics.Process.Start(exeFile, "-setBootRunMode0");

                        }

                    }
                    catch (Exception e)
                    {
                        MyTracer.WriteLine("SetAutoRun " + e.Message);
                    }
                }

                // EZGoPad devices never reach the auto-start entry handling below.
                return;
            }

            String AppClient = System.Windows.Forms.
             Application.ExecutablePath;

            if (bAutoRun)
            {
                // The command line is the quoted executable path plus -autoRun, so paths with
                // spaces survive.
                Util.SetAutoStart("AIPPJr8", "\"" + AppClient + "\" -autoRun");
            }
            else if (Util.IsAutoStartEnabled("AIPPJr8", "\"" + AppClient + "\" -autoRun"))
            {
                Util.UnSetAutoStart("AIPPJr8");
            }

            // A missing launcher is only traced; the auto-start entry change above has already
            // been made either way.
            string exeFileWINPENJRRun = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Sollano\\AIPPJRRun\\AIPPJRRun.exe";
            if (System.IO.File.Exists(exeFileWINPENJRRun))
            {

                try
                {
                    if (bAutoRun)
                    {
                        System.Diagnostics.Process.Start(exeFileWINPENJRRun, "-setBootRunMode1");
                    }
                    else
                    {
                        System.Diagnostics.Process.Start(exeFileWINPENJRRun, "-setBootRunMode0");

                    }

                }
                catch (Exception e)
                {
                    MyTracer.WriteLine("WINPENJRRunFile autorun " + e.Message);
                }
            }
            else
            {
                MyTracer.WriteLine("WINPENJRRun.exe not found");
            }
        }

        //===============================================
        //辨識回傳的結果

        public void TimerWritingPadTimeout(RecogPad pad)
        {
            //因為要讓滑鼠化寫固定上半部有寫入筆跡不收資料
            IgnoreUpperBorder = false;

            // After the upper-border flag has been reset, the timeout itself is handled entirely
            // by writingProcess.
            writingProcess.WritingPadTimeout(pad);
        }

        /// <summary>
        /// RF variant of "send next": it always takes the candidate at position 1 of the sender's
        /// list. It moves that candidate to the front of the stored result and updates the
        /// MultiWordList selection. It has no try/catch of its own; CandidateWords_SendNext calls
        /// it inside one that releases the lock on an exception.
        /// </summary>
        private void RF_CandidateWords_SendNext(object sender, RoutedEventArgs e)
        {
            // Two-step gate: CanRunNextCommand is checked, then the channel lock is taken; every
            // exit after this point must release it.
            if (!Util.CanRunNextCommand(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }
            if (!Util.GetCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }
            MyTracer.WriteLine("CandidateWords_ButtonClick");

            CandidateWordButtonList rccw = (CandidateWordButtonList)sender;
            CandidateWordButtonList.WordButtonEventArgs args = (CandidateWordButtonList.WordButtonEventArgs)e;
            //記錄AI的選取行為

            char wordStr = rccw.WordString[1].ToString()[0];
            // A NUL character in that slot means there is no candidate, so the lock is released
            // before leaving.
            if (wordStr == '\0')
            {
                Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
                return;
            }

            //当浏览状态的时候，再点击自动发送back删除前一个选字
            if (!activeWritePad.IsHasInk && SendWordBuffer.Length > 0)
            {
                // With no ink on the pad and text already sent, the earlier pick is deleted before
                // the new choice replaces it.
                SendBackspace(true, true);
                SendWordBuffer.Clear();
            }

            // If the chosen character is already first, the result is used unchanged and AI_Learn
            // is not called.
            WordRecogResult recogResult = CandidateWords.GetRecogData();
            if (CandidateWords.WordString[0] != wordStr)
            {
                for (int index = 0; index < CandidateWords.WordString.Length; index++)
                {
                    if (CandidateWords.WordString[index] == wordStr)
                    {
                        MyTracer.WriteLine("AI_Learn...");
                        // The recognizer learns from the chosen character, the AI entry at its
                        // position and the AI entry of the former first candidate.
                        activeWritePad.GetAt(0).recognizer.AI_Learn(wordStr, recogResult.AI[index], recogResult.AI[0], recogResult.GetPTTYPEArray());
                        MyTracer.WriteLine("AI_Learn Done");

                        //調整 RecogResult 
                        ushort[] tmparr = new ushort[recogResult.word.Length];
                        // A copy is needed because the rotation below overwrites entries it still
                        // has to read.
                        for (int i = 0; i < recogResult.word.Length; i++)
                        {
                            tmparr[i] = recogResult.word[i];
                        }
                        for (int i = 0; i < recogResult.word.Length; i++)
                        {
                            // Rotates the list left by index. Example: A B C D E with index 2
                            // become C D E A B, so the chosen candidate leads and the ones before
                            // it wrap to the end.
                            int idx = i - index >= 0 ? i - index : recogResult.word.Length + (i - index);
                            recogResult.word[idx] = tmparr[i];
                        }
                        // The reordered result is stored back so later GetRecogData calls, such as
                        // in SendNSyncLastRecogResult, see the new order.
                        CandidateWords.SetRecogData(recogResult);
                        // The ushort code of the new first candidate is cast straight to char.
                        SendWordBuffer.FocusChar = (char)recogResult.word[0];
                        break;
                    }
                }
            }
            MyTracer.WriteLine("After AI_Learn Process");

            //更新combo box中的文字
            MultiWordList.SetSelectionRecogResult(recogResult);

            //回復Clear按鈕以解鎖寫入畫板
            writingProcess.CandidateClick();

            // Released only after MultiWordList and writingProcess have been updated, so a second
            // click cannot run in between.
            Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
        }

        /// <summary>
        /// Entry point for "send next": it hands off to the RF variant when that mode is active.
        /// Otherwise it learns from the position-1 candidate and moves it to the front. The catch
        /// releases the channel lock for any exception in the try, including ones thrown inside the
        /// RF variant.
        /// </summary>
        private void CandidateWords_SendNext(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckIsRFType() && CandicateBorder.IsVisible)
                {
                    RF_CandidateWords_SendNext(sender, e);
                    return;
                }

                if (!Util.CanRunNextCommand(Util.CommandChannel.WORD_CLICK_CHANNEL))
                {
                    return;
                }
                if (!Util.GetCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL))
                {
                    return;
                }

                MyTracer.WriteLine("CandidateWords_SendNext");
                CandidateWordButtonList rccw = (CandidateWordButtonList)sender;
                //記錄AI的選取行為

                if (rccw.WordString.Length <= 0)
                {
                    // 20141202 MIC 2268946 候選字列表被清除後再選則 candidate，應該防呆直接離開
                    Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
                    // Leaves when the candidate list has been emptied, so a click after clearing
                    // does nothing.
                    return;
                }
                // As in the RF variant, the candidate at position 1 is the one taken.
                char wordStr = rccw.WordString[1].ToString()[0];
                if (wordStr == '\0')
                {
                    Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
                    return;
                }

                //删掉上一次自动发送的字
                if (!activeWritePad.IsHasInk)
                {
                    // The auto-sent character is deleted only when it matches either the chosen
                    // character or the current first candidate, so unrelated text is not erased.
                    if ((SendWordBuffer.LastSendChar == wordStr) || (CandidateWords.WordString[0] == SendWordBuffer.LastSendChar))
                    {
                        SendBackspace(true, false);
                    }
                }

                // Same AI_Learn and left rotation as in the RF variant; e.g. A B C D with index 1
                // become B C D A.
                WordRecogResult recogResult = CandidateWords.GetRecogData();
                if (CandidateWords.WordString[0] != wordStr)
                {
                    for (int index = 0; index < CandidateWords.WordString.Length; index++)
                    {
                        if (CandidateWords.WordString[index] == wordStr)
                        {
                            MyTracer.WriteLine("AI_Learn...");
                            activeWritePad.GetAt(0).recognizer.AI_Learn(wordStr, recogResult.AI[index], recogResult.AI[0], recogResult.GetPTTYPEArray());
                            MyTracer.WriteLine("AI_Learn Done");

                            //調整 RecogResult 
                            ushort[] tmparr = new ushort[recogResult.word.Length];
                            for (int i = 0; i < recogResult.word.Length; i++)
                            {
                                tmparr[i] = recogResult.word[i];
                            }
                            for (int i = 0; i < recogResult.word.Length; i++)
                            {
                                int idx = i - index >= 0 ? i - index : recogResult.word.Length + (i - index);
                                recogResult.word[idx] = tmparr[i];
                            }
                            CandidateWords.SetRecogData(recogResult);
                            SendWordBuffer.FocusChar = (char)recogResult.word[0];
                            break;
                        }
                    }
                }

                //回復Clear按鈕以解鎖寫入畫板
                writingProcess.CandidateClick();
                // Unlike the RF variant, this path does not update MultiWordList before
                // CandidateClick.
                Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine(ex.Message);
                Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
            }
        }

        /// <summary>
        /// RF variant for a click on a specific candidate: it uses the clicked position from the
        /// event args. Unlike "send next", it swaps the chosen entry with the first one rather than
        /// rotating the list.
        /// </summary>
        private void RF_CandidateWords_ButtonClick(object sender, RoutedEventArgs e)
        {
            if (!Util.CanRunNextCommand(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }
            if (!Util.GetCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }
            MyTracer.WriteLine("CandidateWords_ButtonClick");

            CandidateWordButtonList rccw = (CandidateWordButtonList)sender;
            CandidateWordButtonList.WordButtonEventArgs args = (CandidateWordButtonList.WordButtonEventArgs)e;
            //記錄AI的選取行為
            char wordStr = rccw.WordString[args.index].ToString()[0];
            if (wordStr == '\0')
            {
                Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
                return;
            }

            //当浏览状态的时候，再点击自动发送back删除前一个选字
            if (!activeWritePad.IsHasInk && SendWordBuffer.Length > 0)
            {
                // Removes the previously chosen text while the pad is in its browsing state with
                // no ink.
                SendBackspace(true, true);
                SendWordBuffer.Clear();
            }

            WordRecogResult recogResult = CandidateWords.GetRecogData();
            if (CandidateWords.WordString[0] != wordStr)
            {
                for (int index = 0; index < CandidateWords.WordString.Length; index++)
                {
                    if (CandidateWords.WordString[index] == wordStr)
                    {
                        MyTracer.WriteLine("AI_Learn...");
                        activeWritePad.GetAt(0).recognizer.AI_Learn(wordStr, recogResult.AI[index], recogResult.AI[0], recogResult.GetPTTYPEArray());
                        MyTracer.WriteLine("AI_Learn Done");

                        // Swap rather than rotate. Example: A B C D E with index 2 become C B A D
                        // E, so only the first and chosen entries trade places.
                        ushort tmpWord = 0;
                        tmpWord = recogResult.word[0];
                        recogResult.word[0] = recogResult.word[index];
                        recogResult.word[index] = tmpWord;
                        CandidateWords.SetRecogData(recogResult);
                        SendWordBuffer.FocusChar = (char)recogResult.word[0];
                        break;
                    }
                }
            }
            // MultiWordList receives the result after the swap, so its selection shows the chosen
            // character first.
            MyTracer.WriteLine("After AI_Learn Process");

            //更新combo box中的文字
            MultiWordList.SetSelectionRecogResult(recogResult);

            //回復Clear按鈕以解鎖寫入畫板
            writingProcess.CandidateClick();
            Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
        }

        /// <summary>
        /// Entry point for a candidate button click: it hands off to the RF variant when active.
        /// Otherwise it does the same lock, delete, learn and swap steps without updating
        /// MultiWordList. The catch traces the message and releases the channel lock.
        /// </summary>
        private void CandidateWords_ButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckIsRFType() && CandicateBorder.IsVisible)
                {
                    RF_CandidateWords_ButtonClick(sender, e);
                    return;
                }

                if (!Util.CanRunNextCommand(Util.CommandChannel.WORD_CLICK_CHANNEL))
                {
                    return;
                }
                if (!Util.GetCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL))
                {
                    return;
                }

                MyTracer.WriteLine("CandidateWords_ButtonClick");

                CandidateWordButtonList rccw = (CandidateWordButtonList)sender;
                CandidateWordButtonList.WordButtonEventArgs args = (CandidateWordButtonList.WordButtonEventArgs)e;
                //記錄AI的選取行為
                char wordStr = rccw.WordString[args.index].ToString()[0];
                if (wordStr == '\0')
                {
                    Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
                    return;
                }

                //删掉上一次自动发送的字
                if (!activeWritePad.IsHasInk)
                {
                    // Same rule as in "send next": the last auto-sent character is removed only
                    // when it matches the clicked character or the current first candidate.
                    if ((SendWordBuffer.LastSendChar == wordStr) || (CandidateWords.WordString[0] == SendWordBuffer.LastSendChar))
                    {
                        SendBackspace(true, false);
                    }
                }
                WordRecogResult recogResult = CandidateWords.GetRecogData();
                if (CandidateWords.WordString[0] != wordStr)
                {
                    for (int index = 0; index < CandidateWords.WordString.Length; index++)
                    {
                        if (CandidateWords.WordString[index] == wordStr)
                        {
                            MyTracer.WriteLine("AI_Learn...");
                            activeWritePad.GetAt(0).recognizer.AI_Learn(wordStr, recogResult.AI[index], recogResult.AI[0], recogResult.GetPTTYPEArray());
                            MyTracer.WriteLine("AI_Learn Done");

                            // Same swap as in the RF variant, e.g. A B C with index 1 become B A
                            // C.
                            ushort tmpWord = 0;
                            tmpWord = recogResult.word[0];
                            recogResult.word[0] = recogResult.word[index];
                            recogResult.word[index] = tmpWord;
                            CandidateWords.SetRecogData(recogResult);
                            SendWordBuffer.FocusChar = (char)recogResult.word[0];
                            break;
                        }
                    }
                }
                MyTracer.WriteLine("After AI_Learn Process");

                //更新combo box中的文字
                MultiWordList.SetSelectionRecogResult(recogResult);

                //回復Clear按鈕以解鎖寫入畫板
                writingProcess.CandidateClick();
                // Reached only on the normal path; early returns above release the lock
                // themselves.
                Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine(ex.Message);
                Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
            }
        }


        /// <summary>
        /// Refreshes the suggestion lists from the stored recognition result without sending
        /// anything.
        /// </summary>
        public void SyncLastRecogResult()
        {
            WordRecogResult recogResult = CandidateWords.GetRecogData();
            SyncRecogResult(recogResult);
        }
        /// <summary>
        /// Sends the stored result, then closes the send with a null string and true flag. After
        /// that it refreshes the suggestion lists from the whole buffer and copies the last sent
        /// character into the pad's recognition config. Each step reads state written by the step
        /// before it.
        /// </summary>
        public void SendNSyncLastRecogResult()
        {
            WordRecogResult recogResult = CandidateWords.GetRecogData();
            //同步輸入框
            MyTracer.WriteLine("PassRecogInfo ... ");
            // In RF mode the MultiWordList text is sent and buffered; otherwise PassRecogInfo
            // decides how much of the result to send.
            if (CandicateBorder.IsVisible && CheckIsRFType())
            {
                SendWordBuffer.Append(MultiWordList.GetCharContent());
                sendWord.SendWord(MultiWordList.GetCharContent(), false);
            }
            else
            {
                PassRecogInfo(recogResult);
            }
            MyTracer.WriteLine("PassRecogInfo ... End");
            //產生EOF to PE5
            sendWord.SendWord((string)null, true);
            // SyncWords receives the whole buffer, and its lists are keyed on the buffer's last
            // character.
            SyncWords(SendWordBuffer.ToString());

            //(Important!) 不理解為何，但是MainWindow 的 Property會因為 WPA 操作而更動。
            //該行的作用是同步MainWindow 自行維護的屬性與Property值。
            //Source of problem is, Property and MainWindow's private variable doesn't came from same source
            AllConfig allConfig = (AllConfig)this.FindResource("AllConfig");
            // Read after the sends above, so PrevChar holds the character just sent;
            // SetRecogConfig passes the updated config to the active pad.
            allConfig.recogConfig.PrevChar = SendWordBuffer.LastSendChar;
            activeWritePad.SetRecogConfig(allConfig);
        }

        /// <summary>
        /// Sends a recognition result: for taskType 3 it sends the first counter words as one
        /// string; otherwise it sends only the first word. In both cases it passes the unchanged
        /// result to the bubble interface afterwards.
        /// </summary>
        public void PassRecogInfo(WordRecogResult wordRecogResult)
        {
            MyTracer.WriteLine("PassRecogInfo ... Start");
            if (wordRecogResult.taskType == 3)
            {
                //多字
                string tmpString = "";
                // Each ushort code is cast to a char and concatenated; with a counter of 0 an
                // empty string is converted, sent and appended.
                for (int i = 0; i < wordRecogResult.counter; i++)
                {
                    tmpString += ((char)wordRecogResult.word[i]).ToString();

                }
                // Conversion happens before both the send and the buffer append, so the two hold
                // the same text.
                tmpString = activeWritePad.ConvertUTF32ToUTF16(tmpString);
                sendWord.SendWord(tmpString, false);
                SendWordBuffer.Append(tmpString);
            }
            else
            {
                MyTracer.WriteLine("PassRecogInfo ... switch default");
                // Only the top candidate is sent; the buffer is advanced with Next() instead of
                // having the character appended.
                sendWord.SendWord((char)wordRecogResult.word[0], false);
                SendWordBuffer.Next();
            }
            MyTracer.WriteLine("PassRecogInfo ... End switch");

            bubbleNTranslation.SendInfoToBubbleInterface(wordRecogResult);
        }


        /// <summary>
        /// For taskType 3 it clears the candidate data and empties every suggestion list, because
        /// SyncWords(null) takes its empty-input branch. Otherwise the lists are rebuilt for the
        /// first word's character.
        /// </summary>
        public void SyncRecogResult(WordRecogResult wordRecogResult)
        {
            //有多字
            if (wordRecogResult.taskType == 3)
            {
                CandidateWords.SetRecogData(null);
                SyncWords(null);
            }
            else
            {
                SyncWords(((char)wordRecogResult.word[0]).ToString());
            }
        }
        /// <summary>
        /// RF handler for a same-sound word. If the pad buttons are off, the earlier pick is
        /// deleted and the buffer cleared; otherwise the pad is reset through btnClear_Click. The
        /// full word then becomes the MultiWordList selection and the candidate data is dropped.
        /// </summary>
        private void RF_PronRelatedButton_Click(object sender, RoutedEventArgs e)
        {
            if (!Util.CanRunNextCommand(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }
            if (!Util.GetCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }

            WordButtonList rpbb = (WordButtonList)sender;
            WordButtonList.WordButtonEventArgs args = (WordButtonList.WordButtonEventArgs)e;

            // WordString indexed by the clicked position; an empty entry releases the lock and
            // exits.
            string word = rpbb.WordString[args.index].ToString();
            if (word.Length == 0)
            {
                Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
                return;
            }
            char firstChar = word[0];

            // The AI adjust item is disabled because the candidate data it works on is cleared
            // below.
            AIAdjustMenuItem.IsEnabled = false;

            if (!activeWritePad.IsPadButtonEnable)
            {
                SendBackspace(false, true);
                SendWordBuffer.Clear();
            }
            else
            {
                //迎接下一個字
                btnClear_Click(null, null);
            }
            // The whole clicked entry is used here, whereas the plain variant sends only its first
            // character.
            MultiWordList.SetSelectionPureText(word);

            writingProcess.CandidateClick();

            // Clearing the candidates last keeps later candidate clicks from reusing the replaced
            // result.
            CandidateWords.SetRecogData(null);
            Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
        }
        /// <summary>
        /// Plain handler for a same-sound word. The buffer and suggestion lists are updated first,
        /// then the earlier character is deleted or the pad reset. Only the first character of the
        /// word is sent. This path checks CanRunNextCommand but does not take the channel lock.
        /// </summary>
        private void PronRelatedButton_Click(object sender, RoutedEventArgs e)
        {
            if (CheckIsRFType() && CandicateBorder.IsVisible)
            {
                RF_PronRelatedButton_Click(sender, e);
                return;
            }

            if (!Util.CanRunNextCommand(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }

            WordButtonList rpbb = (WordButtonList)sender;
            WordButtonList.WordButtonEventArgs args = (WordButtonList.WordButtonEventArgs)e;

            string word = rpbb.WordString[args.index].ToString();
            if (word.Length == 0)
            {
                return;
            }
            char firstChar = word[0];

            //先將自動發送字移入buffer，然後再送出同音字
            SendWordBuffer.Previous();
            SendWordBuffer.Append(firstChar);
            // Lists are rebuilt for the clicked word before it is sent, so they already match the
            // new character.
            SyncWords(word, true);

            AIAdjustMenuItem.IsEnabled = false;

            if (!activeWritePad.IsPadButtonEnable)
            {
                SendBackspace(false, false);
            }
            else
            {
                //迎接下一個字
                btnClear_Click(null, null);
            }
            // The true flag is passed on sends that end an entry in this file, such as symbols and
            // phrases.
            sendWord.SendWord(firstChar, true);

            CandidateWords.SetRecogData(null);

        }
        /// <summary>
        /// Sends the whole clicked symbol entry through the string SendSymbol overload and then
        /// empties MultiWordList.
        /// </summary>
        private void SymbolButton_Click(object sender, RoutedEventArgs e)
        {
            if (!Util.CanRunNextCommand(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }

            WordButtonList rpbb = (WordButtonList)sender;
            WordButtonList.WordButtonEventArgs args = (WordButtonList.WordButtonEventArgs)e;

            string word = rpbb.WordString[args.index].ToString();
            if (word.Length == 0)
            {
                return;
            }
            SendSymbol(word);

            MultiWordList.ClearContent();
        }
        /// <summary>
        /// 送出符號
        /// </summary>
        private void SendSymbol(string symbol)
        {
            // When the pad buttons are on, the pending first candidate is moved into the buffer
            // first. The symbol is then sent, and the buffer, candidates and the same-sound,
            // back-related and phrase lists are cleared. The pinyin menu items are not cleared
            // here.
            if (activeWritePad.IsPadButtonEnable)
            {
                //先將自動發送字移入buffer
                SendFirstCandidateToBuffer();
            }
            string s = symbol;
            sendWord.SendWord(s, true);
            SendWordBuffer.Clear();
            CandidateWords.SetRecogData(null);
            AIAdjustMenuItem.IsEnabled = false;

            BackRelatedWords.WordString = "";
            PronounRelatedWords.WordString = "";
            relatedPhraseListBox.DataContext = null;
        }

        /// <summary>
        /// 送出符號
        /// </summary>
        private void SendSymbol(char symbol)
        {
            //所有單個符號轉換為全型
            AllConfig allConfig = (AllConfig)this.FindResource("AllConfig");
            // Only a UseHalfShape value of 0 converts the character to full shape; any other value
            // sends it as given.
            if (allConfig.UseHalfShape == 0)
            {
                symbol = SymbolData.ToFullShape(symbol);
            }

            // From here on this overload does the same as the string one, with a single character.
            if (activeWritePad.IsPadButtonEnable)
            {
                //先將自動發送字移入buffer
                SendFirstCandidateToBuffer();
            }
            char s = symbol;
            sendWord.SendWord(s, true);
            SendWordBuffer.Clear();
            CandidateWords.SetRecogData(null);
            AIAdjustMenuItem.IsEnabled = false;

            BackRelatedWords.WordString = "";
            PronounRelatedWords.WordString = "";
            relatedPhraseListBox.DataContext = null;
        }
        /// <summary>
        /// RF handler for a back-related word: only the last character of the clicked entry is
        /// used. The phrase frequency is raised, and the earlier pick is deleted when the pad has
        /// no ink. The character is then appended to the MultiWordList selection.
        /// </summary>
        private void RF_BackRelatedWords_Click(object sender, RoutedEventArgs e)
        {
            if (!Util.CanRunNextCommand(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }
            if (!Util.GetCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }

            WordButtonList rpbb = (WordButtonList)sender;
            WordButtonList.WordButtonEventArgs args = (WordButtonList.WordButtonEventArgs)e;

            //取得資料庫頻率加一的日期
            ObservableCollection<Phrase> backRelatedData = (ObservableCollection<Phrase>)BackRelatedWords.DataContext;
            // The DataContext collection is indexed with the same position as WordString, so both
            // must list phrases in the same order.
            string str = rpbb.WordString[args.index].ToString();
            if (str.Length == 0)
            {
                Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
                return;
            }
            // Keeps the last character only, e.g. "ABC" becomes "C".
            str = str.Substring(str.Length - 1, 1);
            //呼叫商業邏輯
            relatedPhrase.AddFrequency(backRelatedData[args.index].PhraseDB, SendWordBuffer.ToString(), false);

            char firstChar = str[0];
            if (!activeWritePad.IsHasInk)
            {
                if (SendWordBuffer.Length > 0)
                {
                    // Removes the earlier pick only when the pad has no ink and something was
                    // sent.
                    SendBackspace(true, true);
                    SendWordBuffer.Clear();
                }
            }

            MultiWordList.AppendSelectionPureText(str);
            writingProcess.CandidateClick();

            // Called after the append so the size check sees the new text.
            MultiWordList.CheckBufSizeAndRemove();
            AIAdjustMenuItem.IsEnabled = false;

            Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
        }
        /// <summary>
        /// Plain handler for a back-related word: it sends the last character of the clicked entry,
        /// appends it to the buffer and refreshes the lists for it. The frequency update uses the
        /// buffer after the pending candidate has been moved into it.
        /// </summary>
        private void BackRelatedWords_Click(object sender, RoutedEventArgs e)
        {
            if (CheckIsRFType() && CandicateBorder.IsVisible)
            {
                RF_BackRelatedWords_Click(sender, e);
                return;
            }

            if (!Util.CanRunNextCommand(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }

            WordButtonList rpbb = (WordButtonList)sender;
            WordButtonList.WordButtonEventArgs args = (WordButtonList.WordButtonEventArgs)e;

            //取得資料庫頻率加一的日期
            ObservableCollection<Phrase> backRelatedData = (ObservableCollection<Phrase>)BackRelatedWords.DataContext;
            //取得單一文字
            string str = rpbb.WordString[args.index].ToString();
            if (str.Length == 0)
            {
                return;
            }
            // Done before AddFrequency so that SendWordBuffer.ToString() passed there already
            // includes the pending candidate.
            if (activeWritePad.IsPadButtonEnable)
            {
                //先將自動發送字移入buffer
                SendFirstCandidateToBuffer();
            }
            //只取得後面一字
            str = str.Substring(str.Length - 1, 1);
            //呼叫商業邏輯
            relatedPhrase.AddFrequency(backRelatedData[args.index].PhraseDB, SendWordBuffer.ToString(), false);

            char firstChar = str[0];
            // Sent, appended and synced in that order, so SyncWords builds the lists from the new
            // character.
            sendWord.SendWord(firstChar, true);
            SendWordBuffer.Append(firstChar);
            SyncWords(str);
            CandidateWords.SetRecogData(null);
            AIAdjustMenuItem.IsEnabled = false;

        }
        /// <summary>
        /// RF handler for a related phrase. It finds how much of the current selection's tail
        /// already appears in the phrase, raises the phrase frequency, and appends only the
        /// remainder to the selection. Index and null checks release the lock before leaving.
        /// </summary>
        private void RF_RelatedPhraseListBox_ItemClick(object sender, RoutedEventArgs e)
        {
            if (!Util.CanRunNextCommand(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }
            if (!Util.GetCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }

            RelatedPhraseListBox.ItemDownEventArgs args = (RelatedPhraseListBox.ItemDownEventArgs)e;
            ObservableCollection<Phrase> data = (ObservableCollection<Phrase>)relatedPhraseListBox.DataContext;

            MyTracer.WriteLine("RelatedPhrase 0 .. 1");
            // Rejects a missing list or a position outside it before indexing.
            if (data == null || args.index >= data.Count || args.index < 0)
            {
                Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
                return;
            }

            MyTracer.WriteLine("RelatedPhrase 0 .. 2");
            string str = data[args.index].PhraseString;
            if (str == null || str.Length == 0)
            {
                Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
                return;
            }

            MyTracer.WriteLine("RelatedPhrase 0 .. 3");
            MyTracer.WriteLine("RelatedPhrase 1");
            // As for the sent text below: the last character of the selection is looked up in the
            // phrase first, then each pass widens the tail of the selection by one character and
            // stops when that tail no longer occurs in the phrase.
            int strIndex = str.IndexOf(MultiWordList.GetSelectionStringFromBegin(false)[MultiWordList.GetSelectionStringFromBegin(false).Length - 1]);
            MyTracer.WriteLine("RelatedPhrase 2");
            // Example: selection "XAB" and phrase "ABCD": 'B' is found, so 2; "AB" is found, so 3;
            // "XAB" is not found, so the loop ends at 3. The overlap is 2 and "CD" is sent.
            // Matches use IndexOf anywhere in the phrase.
            int repeatLength = 1;
            while (strIndex >= 0)
            {
                repeatLength++;
                MyTracer.WriteLine("RelatedPhrase 3");
                // The selection is fully used up: repeatLength has already been incremented, so
                // the overlap repeatLength - 1 equals the whole selection length.
                if (MultiWordList.GetSelectionStringFromBegin(false).Length < repeatLength)
                {
                    break;
                }

                MyTracer.WriteLine("RelatedPhrase 4");
                string tmp = MultiWordList.GetSelectionStringFromBegin(false).Substring(MultiWordList.GetSelectionStringFromBegin(false).Length - repeatLength, repeatLength);
                MyTracer.WriteLine("RelatedPhrase 5");
                strIndex = str.IndexOf(tmp);
            }
            MyTracer.WriteLine("RelatedPhrase 6");
            // If the whole phrase overlaps the selection, e.g. phrase "AB" with selection "AB"
            // (repeatLength 3), there is nothing new to add.
            if (str.Length == repeatLength - 1)
            {
                Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
                return;
            }

            MyTracer.WriteLine("RelatedPhrase 7");
            //取得資料庫頻率加一的日期
            relatedPhrase.AddFrequency(data[args.index].PhraseDB, str, true);
            MyTracer.WriteLine("RelatedPhrase 8");
            // Drops the repeatLength - 1 overlapping characters from the front, e.g. "ABCD" with
            // an overlap of 2 becomes "CD".
            str = str.Substring(repeatLength - 1);
            MyTracer.WriteLine("RelatedPhrase 9");

            CandidateWords.SetRecogData(null);
            AIAdjustMenuItem.IsEnabled = false;
            MyTracer.WriteLine("RelatedPhrase Send:" + str);
            if (!activeWritePad.IsHasInk)
            {
                if (SendWordBuffer.Length > 0)
                {
                    SendBackspace(true, true);
                    SendWordBuffer.Clear();
                }
            }
            // Appended to the selection and then size-checked, as in the back-related RF handler.
            MultiWordList.AppendSelectionPureText(str);
            writingProcess.CandidateClick();
            MultiWordList.CheckBufSizeAndRemove();
            Util.ReleaseCommandLock(Util.CommandChannel.WORD_CLICK_CHANNEL);
        }

        /// <summary>
        /// Plain handler for a related phrase. It uses the same overlap search as the RF variant,
        /// but measured against the buffer tail and LastSendChar. It then sends and buffers only
        /// the remainder and refreshes the lists from it.
        /// </summary>
        private void RelatedPhraseListBox_ItemClick(object sender, RoutedEventArgs e)
        {
            if (CheckIsRFType() && CandicateBorder.IsVisible)
            {
                RF_RelatedPhraseListBox_ItemClick(sender, e);
                return;
            }
            if (!Util.CanRunNextCommand(Util.CommandChannel.WORD_CLICK_CHANNEL))
            {
                return;
            }

            RelatedPhraseListBox.ItemDownEventArgs args = (RelatedPhraseListBox.ItemDownEventArgs)e;
            ObservableCollection<Phrase> data = (ObservableCollection<Phrase>)relatedPhraseListBox.DataContext;
            string str = data[args.index].PhraseString;
            if (str.Length == 0)
            {
                return;
            }
            // Moved into the buffer first so LastSendChar and the buffer tail used below include
            // the pending candidate.
            if (activeWritePad.IsPadButtonEnable)
            {
                //先將自動發送字移入buffer
                SendFirstCandidateToBuffer();
            }
            // Example: buffer "XAB" and phrase "ABCD" end with repeatLength 3, so "CD" is sent.
            // With a one-character buffer "A" the loop ends at 2 and one character is cut.
            int strIndex = str.IndexOf(SendWordBuffer.LastSendChar);
            int repeatLength = 1;
            while (strIndex >= 0)
            {
                repeatLength++;
                if (SendWordBuffer.Length < repeatLength)
                {
                    break;
                }

                string tmp = SendWordBuffer.ToString().Substring(SendWordBuffer.Length - repeatLength, repeatLength);
                strIndex = str.IndexOf(tmp);
            }
            // Nothing is sent when the whole phrase is already at the end of the buffer.
            if (str.Length == repeatLength - 1)
            {
                return;
            }
            //取得資料庫頻率加一的日期
            relatedPhrase.AddFrequency(data[args.index].PhraseDB, str, true);
            str = str.Substring(repeatLength - 1);

            CandidateWords.SetRecogData(null);
            AIAdjustMenuItem.IsEnabled = false;

            MyTracer.WriteLine("RelatedPhrase Send:" + str);
            // Sent, appended and synced in order, so the lists follow the last character of the
            // sent remainder.
            sendWord.SendWord(str, true);
            SendWordBuffer.Append(str);
            SyncWords(str);
        }

        /// <summary>
        /// Opens the same-sound pronunciation menu only when something has been sent and
        /// CreatePinyinMenu has filled the menu.
        /// </summary>
        private void PronounRelatedWords_HeaderClick(object sender, RoutedEventArgs e)
        {
            MyTracer.WriteLine("PronounRelatedWords_HeaderClick");
            if (SendWordBuffer.Length == 0)
            {
                return;
            }
            //显示同音字菜单
            ContextMenuWithTimer cm = (ContextMenuWithTimer)this.FindResource("SamePronounceHeaderMenu");
            if (cm.Items.Count == 0)
            {
                return;
            }
            cm.IsOpen = true;
        }

        /// <summary>
        /// Switches the same-sound list to another pronunciation of the current character: every
        /// item is unchecked and the clicked one is checked. The list is then fetched with that
        /// item's index.
        /// </summary>
        private void PronMenu_Click(object sender, RoutedEventArgs e)
        {
            if (SendWordBuffer.Length == 0)
            {
                return;
            }
            //切換待發
            foreach (System.Windows.Controls.MenuItem item in ((ContextMenuWithTimer)this.FindResource("SamePronounceHeaderMenu")).Items)
            {
                if (item.IsChecked)
                {
                    item.IsChecked = false;
                }
            }
            AllConfig allConfig = (AllConfig)this.FindResource("AllConfig");

            // The sender is a PronMenuItem whose index was set to its position when
            // CreatePinyinMenu built the menu.
            PronMenuItem item2 = (PronMenuItem)sender;

            char currentChar = writingProcess.GetCharForPinyinMenu();
            MyTracer.WriteLine("PronMenu_Click currentChar=" + currentChar);
            // Each click looks the character up again from writingProcess, so the pronunciations
            // come from the same character the menu was built for.
            string sameSoundStr = PronRelatedWord.GetSameSoundWord(currentChar, allConfig.PronPinyinType, item2.index);
            PronounRelatedWords.WordString = sameSoundStr;

            item2.IsChecked = true;

        }

        /// <summary>
        /// Rebuilds the pronunciation menu for the current character, one checkable item per
        /// pronunciation with the first one checked. Index 0 matches the same-sound lookup
        /// SyncWords makes, so the checked item and the shown list agree. It does nothing without
        /// writingProcess or when the character is NUL.
        /// </summary>
        private void CreatePinyinMenu()
        {
            if (writingProcess == null)
            {
                return;
            }
            if (writingProcess.GetCharForPinyinMenu() == '\0')
            {
                return;
            }
            AllConfig allConfig = (AllConfig)this.FindResource("AllConfig");
            ContextMenuWithTimer cm = (ContextMenuWithTimer)this.FindResource("SamePronounceHeaderMenu");

            //此函式中不會更動currentChar的字根
            List<string> pinyinList = PronRelatedWord.GetSoundPronList(writingProcess.GetCharForPinyinMenu(), allConfig.PronPinyinType);

            // Cleared before rebuilding so items from an earlier character do not pile up.
            cm.Items.Clear();

            int index = 0;
            foreach (string str in pinyinList)
            {
                // The running index is stored in the item so PronMenu_Click can request that
                // pronunciation.
                PronMenuItem menuItem = new PronMenuItem(index);
                menuItem.IsCheckable = true;
                menuItem.Header = str;
                menuItem.Click += new RoutedEventHandler(PronMenu_Click);
                if (index == 0)
                {
                    menuItem.IsChecked = true;
                }
                cm.Items.Add(menuItem);

                index++;
            }
        }

        /// <summary>
        /// Rebuilds the suggestion lists from the last character of the converted text. The
        /// same-sound list and pinyin menu are rebuilt only when asked; back-related words come
        /// from the text and related phrases from GetRelatedPhrase. It also records the last two
        /// buffer characters as a phrase. Null or empty text clears every list and the menu
        /// instead.
        /// </summary>
        public void SyncWords(string sendStringOrigin, bool getSamePronWords)
        {
            string sendString = activeWritePad.ConvertUTF32ToUTF16(sendStringOrigin);

            // Conversion happens first, so the null or empty test applies to the converted text.
            if (sendString == null || sendString.Length <= 0)
            {
                //同音字, 左聯想, 右聯想, 都重新取得資料
                BackRelatedWords.WordString = "";
                PronounRelatedWords.WordString = "";
                ((ContextMenuWithTimer)this.FindResource("SamePronounceHeaderMenu")).Items.Clear();
                relatedPhraseListBox.DataContext = null;
                return;
            }
            // All lookups below key on this last character.
            char lastChar = sendString[sendString.Length - 1];
            AllConfig allConfig = (AllConfig)this.FindResource("AllConfig");
            if (getSamePronWords)
            {
                //同音字
                string str = PronRelatedWord.GetSameSoundWord(lastChar, allConfig.PronPinyinType, 0);
                PronounRelatedWords.WordString = str;
                // Menu rebuilt right after the index 0 lookup so its first, checked item matches
                // the shown list.
                CreatePinyinMenu();
            }
            //取左右聯想
            ObservableCollection<Phrase> collection = relatedPhrase.GetForeBackWord(sendString, RelatedPhrase.ForeBack.Back);
            // FrontWord tells the back-related control which character its entries follow.
            BackRelatedWords.FrontWord = lastChar;
            BackRelatedWords.DataContext = collection;

            //增加左聯想新詞組
            string phrase = SendWordBuffer.ToString();
            // Uses the buffer, not the text passed in; e.g. a buffer of "ABCD" records "CD" with a
            // frequency of 0 and true flag.
            if (phrase.Length >= 2)
            {
                //取後兩碼
                string tmp = phrase.Substring(phrase.Length - 2, 2);
                relatedPhrase.AddFrequency(0, tmp, true);
            }
            //取右聯想
            ObservableCollection<Phrase> phraseCollection = relatedPhrase.GetRelatedPhrase(sendString);
            // The phrase list is rebound only now, after the frequency update above.
            relatedPhraseListBox.DataContext = phraseCollection;

        }
        /// <summary>
        /// Shorthand that always refreshes the same-sound list too.
        /// </summary>
        public void SyncWords(string sendString)
        {
            SyncWords(sendString, true);
        }

        /// <summary>
        /// Confirms the handwriting. When the pad has no ink it does nothing. With CandicateBorder
        /// visible it sends the stored RF_Pad_tmp result, or runs it as a gesture. Otherwise it
        /// moves the first candidate into the buffer and sends an empty string with true.
        /// </summary>
        public void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            //避免在設定等對話框, 誤觸碰橫式的 finish
            if (!activeWritePad.IsHasInk)
            {
                return;
            }

            if (CandicateBorder.IsVisible)
            {
                // With the border visible but no stored result, the click does nothing.
                if (RF_Pad_tmp != null)
                {
                    WordRecogResult tmpResult = RF_Pad_tmp;

                    {
                        //按下手寫確認等同於送出文字
                        if (SendWordBuffer.Length > 0)
                        {
                            // In insert mode the buffered text is deleted before the new result
                            // replaces it.
                            if (MultiWordList.IsInsertMode())
                            {
                                SendBackspace(true, true);
                            }
                        }

                        // A taskType of 4 goes to GestureProcess. The send is closed first, with
                        // Util.KSleep(250) waits before and after the gesture. The method then
                        // returns with the buffer left as it was.
                        if (tmpResult.taskType == 4)
                        {
                            MyTracer.WriteLine("Multi Recog Get Gesture");
                            sendWord.SendWord((string)null, true);
                            Util.KSleep(250);
                            writingProcess.GestureProcess(tmpResult);
                            Util.KSleep(250);
                            return;
                        }

                        // Cleared before SetRecogResult so the buffer holds only the text just
                        // taken from MultiWordList.
                        SendWordBuffer.Clear();
                        MultiWordList.SetRecogResult(tmpResult);
                        SendWordBuffer.Append(MultiWordList.GetCharContent());
                        // The same MultiWordList text is appended and sent, so buffer and output
                        // stay in step.
                        sendWord.SendWord(MultiWordList.GetCharContent(), true);
                    }
                }
            }
            else
            {
                //Multi Recog (CandicateBorder invisible)
                //按下手寫確認等同於送出文字
                SendFirstCandidateToBuffer();
                // An empty string with true follows the candidate move, to close the send even
                // when nothing new was written.
                sendWord.SendWord("", true);    //just make sure
            }
        }
    }
}
