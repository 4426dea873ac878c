/*
 * Handles the main window's reactions to timers, writing-pad commands and handwriting recognition
 * results. It runs a one-shot update check, lays out a centred full-screen pad with a dashed
 * middle-line popup, and closes open popups when a global mouse click lands outside them.
 * Recognition results enter through PostRecogProcess, which hands off to RF_PostRecogProcess when
 * the RF candidate border is visible; single results go through the WordRecogResultProcess
 * overload that switches on task type. Pad and virtual-key button IDs become synthesized
 * keystrokes or symbol sends. NextSymbol presses share bShouldDelSymbol and a two-second timer, so
 * a press inside that window first erases the previously sent symbol. GetInterSectedRectIndex maps
 * pad coordinates to candidate or symbol button indices.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Forms;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Windows.Shapes;
using Keys = System.Windows.Forms.Keys;
using Message = System.Windows.Forms.Message;
using Button = System.Windows.Controls.Button;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using System.Diagnostics.Contracts;
using CyvoVio;
using System.Net.NetworkInformation;

namespace BrireVex
{
    public partial class MainWindow : Window
    {
        private void AutoUpdateTimer_Tick(object sender, EventArgs e)
        {
            // The timer is switched off before anything else and is not re-enabled here, so each
            // time it is started it yields exactly one update check.
            AutoUpdateTimer.IsEnabled = false;
            MyTracer.WriteLine("Auto Check Update...");
            AllConfig allConfig = (AllConfig)this.FindResource("AllConfig");

            // The update data folder sits under the roaming application data folder and is keyed
            // by product id; it is created first because RunUpdate is handed the path and expects
            // it to exist.
            string strUpdateInfoFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SollaNo\\AutoUpdate\\" + PathManager.GetProductId();
            if (!Directory.Exists(strUpdateInfoFolder))
            {
                Directory.CreateDirectory(strUpdateInfoFolder);
            }

            autoUpdater.RunUpdate(this, Util.ApPath, strUpdateInfoFolder, this.UpdateHandler);
            MyTracer.WriteLine("Auto Check Update Done");
        }

        /// <summary>
        /// Computes FullScreenPadRect, the largest pad of the pad's aspect ratio that fits
        /// FullScreenRatio of the primary screen, centred on it. Example at dpi ratio 1: on a
        /// 1920x1080 screen screenRatio is about 1.778. With WritePadRatio 1.5 and FullScreenRatio
        /// 0.8, height governs: padHeight = 864 and padWidth = 1296. The rect is then (312, 108,
        /// 1296, 864).
        /// </summary>
        public void UpdateFullScreenPadRectNMiddleLine(double FullScreenRatio)
        {
            double padHeight = 0;
            double padWidth = 0;
            // Screen sizes are scaled by the dpi ratios, so FullScreenPadRect is in scaled units;
            // anything placed in WPF coordinates below divides by the same ratio again.
            double pageWidth = SystemParameters.PrimaryScreenWidth * Util.dpiXRatio;
            double pageHeight = SystemParameters.PrimaryScreenHeight * Util.dpiYRatio;
            // WritePadRatio is used as width per unit of height: padWidth = padHeight * ratio and
            // padHeight = padWidth / ratio.
            WritePadRatio = hwPad.GetHeightWidthRatio();
            double screenRatio = pageWidth / pageHeight;
            // On a landscape screen, whichever screen side the pad would overflow first limits the
            // pad. On a portrait screen, width always limits it.
            if (pageWidth > pageHeight)
            {
                if (WritePadRatio < screenRatio)
                {
                    padHeight = pageHeight * FullScreenRatio;
                    padWidth = padHeight * WritePadRatio;
                }
                else
                {
                    padWidth = pageWidth * FullScreenRatio;
                    padHeight = padWidth / WritePadRatio;
                }
            }
            else
            {
                padWidth = pageWidth * FullScreenRatio;
                padHeight = padWidth / WritePadRatio;
            }
            Point middlePos = new Point(pageWidth / 2.0 , pageHeight / 2.0);
            FullScreenPadRect = new Rect(middlePos.X - padWidth / 2.0, middlePos.Y - padHeight / 2.0, padWidth, padHeight);

            MyTracer.WriteLine("PrimaryScreenWidth=" + SystemParameters.PrimaryScreenWidth.ToString());
            MyTracer.WriteLine("PrimaryScreenHeight=" + SystemParameters.PrimaryScreenHeight.ToString());

            MiddleLineForDoubleGridWriting.AllowsTransparency = true;
            // The popup is anchored at the horizontal centre of the page, so the dashed line falls
            // on the middle of the pad; like the line below it is given in device-independent units.
            MiddleLineForDoubleGridWriting.PlacementRectangle = new Rect((pageWidth / 2.0) / Util.dpiXRatio, 0, 0, 0);
            // The line runs from the pad's top edge to its bottom edge, in device-independent
            // units, so it marks the vertical centre line of the double-grid writing area.
            Line middleLine = new Line();
            middleLine.X1 = 0;
            middleLine.X2 = 2;
            middleLine.Y1 = FullScreenPadRect.Top / Util.dpiYRatio;
            middleLine.Y2 = (FullScreenPadRect.Top + FullScreenPadRect.Height) / Util.dpiYRatio;
            middleLine.Stroke = System.Windows.Media.Brushes.MediumVioletRed;
            // A dash array of 4 on and 4 off, in multiples of the stroke thickness, with round
            // caps, gives the dotted look.
            DoubleCollection strokeDash = new DoubleCollection();
            strokeDash.Add(4);
            strokeDash.Add(4);
            middleLine.StrokeDashArray = strokeDash;
            middleLine.StrokeDashCap = System.Windows.Media.PenLineCap.Round;
            MiddleLineForDoubleGridWriting.Child = middleLine;
        }

        /// <summary>
        /// Called from a global mouse hook, so e.Location is in screen pixels. Popup and menu
        /// origins come from PointToScreen in pixels, and their sizes are scaled from
        /// device-independent units by the dpi ratios, so the containment test compares like units.
        /// </summary>
        private void HookManager_MouseDown(object sender, MouseEventArgs e)
        {
            if (openedPopup != null && openedPopup.IsOpen)
            {
                Border popBorder = (Border)((Popup)openedPopup.Content).Child;
                Point popPosition = popBorder.PointToScreen(new Point(0, 0));
                Rect popRect = new Rect(popPosition.X, popPosition.Y, popBorder.ActualWidth * Util.dpiXRatio, popBorder.ActualHeight * Util.dpiYRatio);
                // A click outside the open popup's border closes it. A click inside leaves it
                // open.
                if (!popRect.Contains(e.Location.X, (double)e.Location.Y))
                {
                    unregisterPopup(null);
                }
            }

            ContextMenu btnMoreContxtMenu = btnMore.ContextMenu;

            // The same outside-click rule applies to the More button's context menu; it also
            // closes through unregisterPopup(null).
            if (btnMoreContxtMenu.IsOpen)
            {
                Point menuPostion = btnMoreContxtMenu.PointToScreen(new Point(0, 0));
                Rect menuRect = new Rect(menuPostion.X, menuPostion.Y, btnMoreContxtMenu.ActualWidth * Util.dpiXRatio, btnMoreContxtMenu.ActualHeight * Util.dpiYRatio);
                if (!menuRect.Contains(e.Location.X, (double)e.Location.Y))
                {
                    unregisterPopup(null);
                }
            }
        }

        /// <summary>
        /// Null or empty result sets are ignored. RF_Pad_tmp is cleared on every real result. With
        /// the writing pad in use, a single result is kept in RF_Pad_tmp and handled as a single
        /// word. In any other case, including one result without the pad, the whole set goes to the
        /// multi-word path.
        /// </summary>
        private void RF_PostRecogProcess(RecogResultStructEx rrsEx)
        {
            if (rrsEx == null)
                return;

            if (rrsEx.counter == 0)
                return;

            this.RF_Pad_tmp = null;
            AllConfig allConfig = (AllConfig)this.FindResource("AllConfig");
            if ((rrsEx.counter == 1) && allConfig.UseWritingPad)
            {
                this.RF_Pad_tmp = rrsEx.RecogResults[0];
                WordRecogResultProcess(rrsEx.RecogResults[0]);
                return;
            }

            MyTracer.WriteLine("PostRecogProcess----");
            MyTracer.WriteLine("rrsEx.counter=" + rrsEx.counter.ToString());

            // Only positive counts reach the multi-word path; a negative counter falls through and
            // does nothing.
            if (rrsEx.counter > 0)
            {
                WordRecogResultProcess(rrsEx);
                return;
            }
        }

        /// <summary>
        /// Passes a whole result set to writingProcess.MultiWordProcess. It is a no-op until
        /// writingProcess has been assigned.
        /// </summary>
        private void WordRecogResultProcess(RecogResultStructEx recogResultEx)
        {
            MyTracer.WriteLine("WordRecogResultProcess-----");

            if (this.writingProcess == null)
            {
                return;
            }

            this.writingProcess.MultiWordProcess(recogResultEx);
        }

        /// <summary>
        /// Replaces the text last sent from the multi-word list with the new recognition. Phrase
        /// correction runs only when no result is a gesture or learned string.
        /// </summary>
        public void MultiWordRecogResultProcess(RecogResultStructEx recogResultEx)
        {
            bool isPhraseCorrection = true;
            for (int i = 0; i < recogResultEx.counter; ++i)
            {
                if (recogResultEx.RecogResults[i].taskType == (int)PPRecognizer.ResultType.GESTURE ||
                    recogResultEx.RecogResults[i].taskType == (int)PPRecognizer.ResultType.LEARN_STR)
                {
                    isPhraseCorrection = false;
                }
            }
            if (isPhraseCorrection)
            {
                this.relatedPhrase.PhraseCorrection(recogResultEx);
            }

            // The remembered foreground window is reactivated so that the synthesized keystrokes
            // below reach it rather than this window.
            if (ForegroundMonitor.ActiveWindow != IntPtr.Zero)
            {
                Util.SetForegroundWindow(ForegroundMonitor.ActiveWindow);
            }

            // In insert mode the characters already sent are erased first, so the new result
            // replaces them instead of adding to them. The 50 ms pause lets the target window
            // process the backspaces before new text arrives.
            if (SendWordBuffer.Length > 0 && MultiWordList.IsInsertMode())
            {
                SendBackspace(true, true);
                System.Threading.Thread.Sleep(50);
            }

            // The first gesture in the set wins. Pending text is flushed, the gesture runs between
            // 250 ms pauses, and the remaining results are dropped without touching
            // SendWordBuffer.
            for (int i = 0; i < recogResultEx.counter; ++i)
            {
                WordRecogResult recognResult = recogResultEx.RecogResults[i];
                
                if (recognResult.taskType == (int)PPRecognizer.ResultType.GESTURE)
                {
                    MyTracer.WriteLine("Multi Recog Get Gesture");
                    sendWord.SendWord(null, true);
                    Util.KSleep(250);
                    this.writingProcess.GestureProcess(recognResult);
                    Util.KSleep(250);
                    return;
                }
            }

            // With no gesture, the buffer is reset to the list's character content, so the next
            // insert-mode call knows exactly what to erase.
            SendWordBuffer.Clear();
            MultiWordList.SetRecogResult(recogResultEx);
            SendWordBuffer.Append(MultiWordList.GetCharContent());
            sendWord.SendWord(MultiWordList.GetCharContent(), true);            
        }

        /// <summary>
        /// The RF branch is checked before the null test because RF_PostRecogProcess does its own
        /// null and empty handling.
        /// </summary>
        private void PostRecogProcess(RecogResultStructEx rrsEx)
        {
            if (CheckIsRFType() && CandicateBorder.IsVisible)
            {
                RF_PostRecogProcess(rrsEx);
                return;
            }

            if (rrsEx == null)
                return;

            if (rrsEx.counter == 0)
                return;

            // A single result is dispatched by its task type and skips phrase correction and focus
            // restoration here.
            if (rrsEx.counter == 1)
            {
                WordRecogResultProcess(rrsEx.RecogResults[0]);
                return;
            }

            bool isPhraseCorrection = true;
            for (int i = 0; i < rrsEx.counter; ++i)
            {
                if (rrsEx.RecogResults[i].taskType == (int)PPRecognizer.ResultType.GESTURE ||
                    rrsEx.RecogResults[i].taskType == (int)PPRecognizer.ResultType.LEARN_STR)
                {
                    isPhraseCorrection = false;
                }
            }

            if (isPhraseCorrection)
            {
                this.relatedPhrase.PhraseCorrection(rrsEx);
            }


            if (ForegroundMonitor.ActiveWindow != IntPtr.Zero)
            {
                Util.SetForegroundWindow(ForegroundMonitor.ActiveWindow);
            }

            // Every result but the last is sent straight away: gestures run between 250 ms pauses,
            // and words set FocusChar and pass their recognition info. The last result is always
            // taken as a word; it also fills the candidate list, is sent, and is synced. Each word
            // result must have at least one character, because word[0] is read.
            for (int i = 0; i < rrsEx.counter; ++i)
            {
                WordRecogResult recognResult = rrsEx.RecogResults[i];
                if (i < rrsEx.counter - 1)
                {
                    if (recognResult.taskType == (int)PPRecognizer.ResultType.GESTURE)
                    {
                        MyTracer.WriteLine("Multi Recog Get Gesture");
                        sendWord.SendWord(null, true);
                        Util.KSleep(250);
                        this.writingProcess.GestureProcess(recognResult);
                        Util.KSleep(250);
                        continue;
                    }
                    else
                    {
                        SendWordBuffer.FocusChar = (char)recognResult.word[0];
                        PassRecogInfo(recognResult);
                    }
                }
                else
                {
                    this.CandidateWords.SetRecogData(recognResult);
                    SendWordBuffer.FocusChar = (char)recognResult.word[0];
                    PassRecogInfo(recognResult);
                    sendWord.SendWord(null, true);
                    SyncRecogResult(recognResult);
                }
            }
        }

        /// <summary>
        /// Routes one result by taskType: learned strings and gestures have their own handlers, and
        /// every other type is treated as a single word.
        /// </summary>
        private void WordRecogResultProcess(WordRecogResult wordRecogResult)
        {
            switch (wordRecogResult.taskType)
            {
                case (int)PPRecognizer.ResultType.LEARN_STR:
                    this.writingProcess.LearnStrProcess(wordRecogResult);
                    break;
                case (int)PPRecognizer.ResultType.GESTURE:
                    this.writingProcess.GestureProcess(wordRecogResult);
                    break;
                default:
                    this.writingProcess.SingleWordProcess(wordRecogResult);
                    break;
            }
        }

        /// <summary>
        /// Finish and Clear follow the active pad's IsPadButtonEnable. With no active pad, their
        /// state is left unchanged.
        /// </summary>
        private void RefreshPadBtnIsEnable()
        {
            if (activeWritePad != null)
            {
                btnFinish.IsEnabled = activeWritePad.IsPadButtonEnable;
                btnClear.IsEnabled = activeWritePad.IsPadButtonEnable;
            }
        }

        public void HWPadBtnCommand(int iCmd)
        {
            // Commands on the pad-button channel are throttled by CanRunNextCommand. Any command
            // is ignored while the active pad still holds ink.
            if (Util.CanRunNextCommand(Util.CommandChannel.HWPAD_BTN_CHANNEL) == false)
            {
                return;
            }

            if (this.activeWritePad.IsHasInk)
            {
                return; // Don't handle,while in writing within writing pad.
            }

            switch ((HWPad.PadCommandEnum)iCmd)
            {
                case HWPad.PadCommandEnum.NextCandidate:
                    CandidateWords_SendNext(this.CandidateWords, null);
                    break;

                case HWPad.PadCommandEnum.NextSymbol:
                    // SymbolTag stays set through the sleeps below, so a second NextSymbol
                    // arriving during them is dropped rather than interleaved.
                    if (!this.SymbolTag)
                    {
                        SymbolTag = true;
                        // The previous symbol is erased with a backspace only if nothing else has
                        // been typed since, meaning no focus char and no last sent char, and the
                        // two-second window is still open.
                        if (SendWordBuffer.FocusChar == 0 && SendWordBuffer.LastSendChar == 0)
                        {
                            if (this.bShouldDelSymbol)
                            {
                                if (this.delaySetDelSymboFlagTimer == null)
                                {
                                    this.delaySetDelSymboFlagTimer = new DispatcherTimer();
                                    this.delaySetDelSymboFlagTimer.Tick += new EventHandler(delaySetDelSymboFlagTimer_Tick);
                                    this.delaySetDelSymboFlagTimer.Interval = TimeSpan.FromSeconds(2);
                                }
                                delaySetDelSymboFlagTimer.Stop();
                                MyTracer.WriteLine("NextSymbol Send Backspace");
                                Util.KSleep(250);
                                Util.SendKeys("{BACKSPACE}", 1);
                                Util.KSleep(250);
                            }

                        }
                        else
                        {
                            Util.KSleep(250);
                        }

                        // Each press reopens the two-second window. Example: a press at t=0 sends
                        // one symbol, and a press at t=1 backspaces it and sends the next. If no
                        // press comes for two seconds, the tick clears the flag and the following
                        // press starts fresh without a backspace.
                        this.bShouldDelSymbol = true;
                        if (this.delaySetDelSymboFlagTimer == null)
                        {
                            this.delaySetDelSymboFlagTimer = new DispatcherTimer();
                            this.delaySetDelSymboFlagTimer.Tick += new EventHandler(delaySetDelSymboFlagTimer_Tick);
                            this.delaySetDelSymboFlagTimer.Interval = TimeSpan.FromSeconds(2);
                        }
                        this.delaySetDelSymboFlagTimer.Stop();
                        this.delaySetDelSymboFlagTimer.Start();

                        SymbolWords.SendNext(0);
                        MyTracer.WriteLine("Send Next");
                        Util.KSleep(250);
                        SymbolTag = false;
                    }
                    break;

                case HWPad.PadCommandEnum.Delete:
                    Util.SendKeys("{DELETE}", 1);
                    break;

                case HWPad.PadCommandEnum.Backspace:
                    Util.SendKeys("{BACKSPACE}", 1);
                    break;

                case HWPad.PadCommandEnum.NextLine:
                    Util.SendKeys("{ENTER}", 1);
                    break;

                case HWPad.PadCommandEnum.Tab:
                    Util.SendKeys("{TAB}", 1);
                    break;

                case HWPad.PadCommandEnum.FullHalfShape:
                    ChangeFullHalfShape();
                    break;

                case HWPad.PadCommandEnum.InputTool:
                    this.btnInputTool_Click(null, null);
                    break;

                case HWPad.PadCommandEnum.SwitchTpReportMode:
                    this.btnSwitchTpReportMode_Click(null, null);
                    break;
                case HWPad.PadCommandEnum.AIAssistant:
                    AIAssistant.Run();
                    break;
            }
        }

        /// <summary>
        /// Stopping the timer makes it fire once per Start. ResetLastWord makes the next NextSymbol
        /// begin again from the start of the symbol list.
        /// </summary>
        private void delaySetDelSymboFlagTimer_Tick(object sender, EventArgs e)
        {
            delaySetDelSymboFlagTimer.Stop();
            MyTracer.WriteLine("Timeout set false");
            this.bShouldDelSymbol = false;
            SymbolWords.ResetLastWord();            
        }

        /// <summary>
        /// Maps virtual pad button IDs to actions. Each symbol button sends one fixed character
        /// through SendSymbol, and editing buttons send the matching key once. IDs not listed are
        /// ignored.
        /// </summary>
        private void HWPadVKBtnCommand(int BtnID)
        {
            HWPad.VKBTN vkBtn = (HWPad.VKBTN)BtnID;
            MyTracer.WriteLine("Get RPMSG_VkBtnCtrl, BtnID=" + vkBtn.ToString());
            switch ((HWPad.VKBTN)BtnID)
            {
                case HWPad.VKBTN.VKBTN_FULLSCREEN:
                    // Entering full-screen mode requires an active pad with no ink on it, so
                    // strokes in progress are not lost. Leaving full-screen mode is always
                    // allowed.
                    if (this.chkWritePad.IsChecked == false)
                    {
                        if ((this.activeWritePad != null) && (!this.activeWritePad.IsHasInk))
                        {
                            this.chkWritePad.IsChecked = !this.chkWritePad.IsChecked;
                            this.chkWritePad_Click(null, null);
                        }
                    }
                    else
                    {
                        this.chkWritePad.IsChecked = !this.chkWritePad.IsChecked;
                        this.chkWritePad_Click(null, null);
                    }
                    break;
                case HWPad.VKBTN.VKBTN_CLEAR:
                    this.btnClear_Click(null, null);
                    break;
                case HWPad.VKBTN.VKBTN_FINISH:
                    this.btnFinish_Click(null, null);
                    break;
                case HWPad.VKBTN.VKBTN_COMMA:
                    this.SendSymbol(',');
                    break;
                case HWPad.VKBTN.VKBTN_EXCLAMATION:
                    this.SendSymbol('!');
                    break;
                case HWPad.VKBTN.VKBTN_2JP4:
                    this.SendSymbol('\'');
                    break;
                case HWPad.VKBTN.VKBTN_AL4:
                    this.SendSymbol(':');
                    break;
                case HWPad.VKBTN.VKBTN_JP4:
                    this.SendSymbol('?');
                    break;
                case HWPad.VKBTN.VKBTN_RM4:
                    this.SendSymbol('.');
                    break;
                case HWPad.VKBTN.VKBTN_ZP:
                    this.SendSymbol(';');
                    break;
                case HWPad.VKBTN.VKBTN_DQTS:
                    this.SendSymbol('"');
                    break;
                case HWPad.VKBTN.VKBTN_LBRACK:
                    this.SendSymbol('(');
                    break;
                case HWPad.VKBTN.VKBTN_RBRACK:
                    this.SendSymbol(')');
                    break;
                case HWPad.VKBTN.VKBTN_DELETE:
                    Util.SendKeys("{DELETE}", 1);
                   
                    break;
                case HWPad.VKBTN.VKBTN_ENTER:
                    Util.SendKeys("{ENTER}", 1);                  
                    break;
                case HWPad.VKBTN.VKBTN_SPACE:
                    Util.SendKeys(" ", 1);
                    break;
                case HWPad.VKBTN.VKBTN_BACKSPACE:
                    Util.SendKeys("{BACKSPACE}", 1);
                    break;
            }
        }

        /// <summary>
        /// Returns the index of the first button rect containing the point, or -1. Y values up to
        /// 32768 are tested against candidate rects, and larger ones against symbol rects.
        /// </summary>
        private int GetInterSectedRectIndex(int PosX, int PosY)
        {
            if (PosY <= 32768)
            {
                int indexOfFirstCandidate = -1;
                for (int i = 0; i < this.ExtendVirtualButtonRects_RFPPJr_Candidate.Length; ++i)
                {
                    Util.RECT rect = this.ExtendVirtualButtonRects_RFPPJr_Candidate[i];
                    // For candidates the lower bound is the rect's Bottom times 1.5, not Top plus
                    // height. Example: a rect with Top 100 and Bottom 200 accepts Y from 100 to
                    // 300.
                    if (rect.Left <= PosX && rect.Right >= PosX && rect.Top <= PosY && (rect.Bottom * 1.5) >= PosY)
                    {
                        indexOfFirstCandidate = i;
                        break;
                    }
                }
                return indexOfFirstCandidate;
            }
            else
            {
                int indexOfFirstSymbol = -1;
                for (int i = 0; i < this.ExtendVirtualButtonRects_RFPPJr_Symbol.Length; ++i)
                {
                    Util.RECT rect = this.ExtendVirtualButtonRects_RFPPJr_Symbol[i];
                    if (rect.Left <= PosX && rect.Right >= PosX && rect.Top <= PosY && rect.Bottom >= PosY)
                    {
                        indexOfFirstSymbol = i;
                        break;
                    }
                }
                // Symbol indices are offset by 15 so they follow the candidate indices in one
                // numbering; a miss stays -1.
                return indexOfFirstSymbol < 0 ? -1 : (15 + indexOfFirstSymbol);
            }
        }
    }
}
