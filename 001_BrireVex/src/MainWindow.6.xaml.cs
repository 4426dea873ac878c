/*
 * Handles the main handwriting window's events: clearing input state, committing recognized
 * characters to the target application, and switching between the writing pad and full-screen
 * writing. Committed text goes out through sendWord and is mirrored in SendWordBuffer, so later
 * backspaces and corrections can step back through it. Many handlers share activeWritePad,
 * writingProcess, CandidateWords, the "AllConfig" resource and the mEnableHWPad flag. Opening a
 * learning or settings window disables btnMore and sets IsOpen_Learn_AI_UserDefine_Window; only
 * AIDlg_Closed restores both. Dragging the window needs mouse down, move and up in that order:
 * down records the offset and shows dashRect, move repositions dashRect, and up moves the real
 * window.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Drawing;
using System.Media;
using System.ServiceModel;

using Sollano;
using System.Windows.Interop;
using Newtonsoft.Json.Linq;
using System.Diagnostics;

namespace BrireVex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region UI Event Handler
        /// <summary>
        /// Resets all per-word input state: the multi-word list, pad ink, candidates, related
        /// words, the same-pronounce menu and the phrase list. Other methods call it with null
        /// arguments, so it must never read sender or e.
        /// </summary>
        public void btnClear_Click(object sender, RoutedEventArgs e)
        {
            MultiWordList.ClearContent();
            ClearWritePadNRefreshPadButton();

            // Candidate data and AIAdjustMenuItem change together, so learning is offered only
            // when a recognition result exists. SentenceWordList_ItemsSelected keeps the same
            // pairing.
            CandidateWords.SetRecogData(null);
            AIAdjustMenuItem.IsEnabled = false;

            BackRelatedWords.WordString = "";
            PronounRelatedWords.WordString = "";

            ((ContextMenuWithTimer)FindResource("SamePronounceHeaderMenu")).Items.Clear();
            relatedPhraseListBox.DataContext = null;
        }

        #region Utility

        /// <summary>
        /// Clears strokes and canvas only when a pad exists, but always refreshes the pad buttons
        /// so they match the cleared state.
        /// </summary>
        public void ClearWritePadNRefreshPadButton()
        {
            if (activeWritePad != null)
            {
                activeWritePad.ClearStroke();
                activeWritePad.ClearCanvas ();
            }
            RefreshPadBtnIsEnable();
        }

        /// <summary>
        /// Commits the top candidate and appends it to SendWordBuffer, so a later SendBackspace can
        /// step the buffer back. PrevChar is read only after the Append, so the recognizer config
        /// pushed to the pad carries the character just sent as context for the next one.
        /// </summary>
        private void SendFirstCandidateToBuffer()
        {
            String candiStr = CandidateWords.GetFirstCandidateData();

            sendWord.SendWord(candiStr,false);
            SendWordBuffer.Append(candiStr);
            ClearWritePadNRefreshPadButton();

            bubbleNTranslation.SendInfoToBubbleInterface(CandidateWords.GetRecogData());

            AllConfig config = (AllConfig)FindResource("AllConfig");
            config.recogConfig.PrevChar = SendWordBuffer.LastSendChar;
            activeWritePad.SetRecogConfig(config);
        }

        /// <summary>
        /// Runs when the learning dialog reports a result. It teaches the recognizer the first
        /// UTF-16 unit of the typed text against the stored ink. It then replaces the character
        /// already sent: one backspace, which also steps SendWordBuffer back, a rewritten result, a
        /// resend, an append and a sync. With no result, nothing is learned or sent.
        /// </summary>
        private void AIResultCallBack(AISettingDlg AIDlg)
        {
            WordRecogResult wrr = AIDlg.wrr;

            if (wrr == null) return;

            MyTracer.WriteLine("AI_Learn ...");
            activeWritePad.GetAt(0).recognizer.AI_Learn((ushort)activeWritePad.ConvertUTF32ToUTF16(AIDlg.txtLearnWord.Text.ToString())[0], -1,
                (int)wrr.AI[0], wrr.GetPTTYPEArray()) ;
            MyTracer.WriteLine("AI_Learn Done");
            Util.KSleep(250);

            SendBackspace();
            //change what is send back to wmp/notepad to what user revise
            wrr.word[0] = activeWritePad.ConvertUTF32ToUTF16(AIDlg.txtLearnWord.Text.ToString())[0];
            // Example: if word held [A, B, C] and the corrected unit is X, it becomes [X, 0, 0],
            // leaving only the corrected character in the result.
            for (int i = 1; i < wrr.word.Length; i++)
                wrr.word[i] = 0;
            CandidateWords.SetRecogData(wrr);
            sendWord.SendWord(activeWritePad.ConvertUTF32ToUTF16(AIDlg.txtLearnWord.Text.ToString())[0]);
            SendWordBuffer.Append(activeWritePad.ConvertUTF32ToUTF16(AIDlg.txtLearnWord.Text.ToString())[0]);
            SyncWords(activeWritePad.ConvertUTF32ToUTF16(AIDlg.txtLearnWord.Text.ToString())[0] + "");
        }

        /// <summary>
        /// Disables btnMore and sets the window flag before anything else. If the pad still holds
        /// unfinished writing, btnFinish_Click runs first and the 250 ms wait follows, so the
        /// candidate data read next reflects that writing.
        /// </summary>
        private void btnAISetting_Click(object sender, RoutedEventArgs e)
        {
            btnMore.IsEnabled = false;
            IsOpen_Learn_AI_UserDefine_Window = true;
            if (activeWritePad.IsPadButtonEnable)
            {
                btnFinish_Click(null, null);
                Util.KSleep(250);
            }

            WordRecogResult wrr = CandidateWords.GetRecogData();
            // With no recognition result there is nothing to learn; no dialog opens, so btnMore and
            // the window flag are reset here as AIDlg_Closed resets them.
            if (wrr == null)
            {
                AIDlg_Closed(null, null);
                return;
            }

            AllConfig config = (AllConfig)FindResource("AllConfig");
            AISettingDlg AIDlg = new AISettingDlg();
            AIDlg.HandWritingInk = wrr.GetPTTYPEArray();
            // LastSendChar is narrowed to a 16-bit unit before conversion, so the dialog shows the
            // character most recently sent.
            AIDlg.CurrentChar = activeWritePad.ConvertUTF16ToUTF32((Int16)SendWordBuffer.LastSendChar);                                                
            AIDlg.wrr = wrr;
            // The dialog is modeless: learning happens in AIResultCallBack, and Closed restores
            // btnMore and the flag whether or not anything was learned.
            AIDlg.PPWindowResulthandler += new PPWindowResultDelegate(AIResultCallBack);

            AIDlg.Closed += new EventHandler(AIDlg_Closed);
            AIDlg.Show();
        }

        /// <summary>
        /// Undoes the two settings made when a learning window opens. It is also called directly
        /// when no dialog could be shown.
        /// </summary>
        private void AIDlg_Closed(object sender, EventArgs e)
        {
            btnMore.IsEnabled = true;
            IsOpen_Learn_AI_UserDefine_Window = false;
        }

        //传送backspace
        private void SendBackspace(bool bModifyBuffer = true, bool mMutiple = false)
        {
            // With bModifyBuffer, SendWordBuffer steps back once, whatever mMutiple says. With
            // mMutiple, it deletes as many characters as the multi-word list holds, for example
            // three backspaces for "abc". Otherwise it deletes exactly one. The 250 ms waits
            // bracket the keystrokes.
            if (bModifyBuffer)
            {
                SendWordBuffer.Previous();
            }
            
            Util.KSleep(250);
            if (mMutiple)
            {
                // When IsWin11Notepad is true and there is more than one character, backspaces are
                // sent one at a time with 40 ms gaps. In every other case a single SendKeys call
                // carries the full count.
                if (MultiWordList.GetCharContent().Length > 1 && PPSendWord.IsWin11Notepad())
                {
                    for (int i = 0; i < MultiWordList.GetCharContent().Length; ++i)
                    {
                        Util.SendKeys("{BACKSPACE}", 1);
                        System.Threading.Thread.Sleep(40); 
                    }
                }
                else
                {
                    Util.SendKeys("{BACKSPACE}", (uint)MultiWordList.GetCharContent().Length);
                }
            }
            else
            {
                Util.SendKeys("{BACKSPACE}", 1);
            }
            Util.KSleep(250);
        }

        #region Window Events
        /// <summary>
        /// Keeps the separate writing window aligned with the pad whenever the main window moves.
        /// </summary>
        private void mainWin_LocationChanged(object sender, EventArgs e)
        {
            if (writingProcess != null)
                writingProcess.ResizeWritingWindowToWritingPadPos();
        }

        /// <summary>
        /// The visibility check makes repeated calls harmless. In RFMode the candidate border is
        /// hidden while the pad is shown, and CloseWritingPad shows it again. Pending input is
        /// cleared before the process switches.
        /// </summary>
        private void OpenWritingPad()
        {
            if (   WritingPadWidget.Visibility == Visibility.Visible
                 )
            {
                return;
            }
            WritingPadWidget.Visibility = Visibility.Visible;

            AllConfig config = (AllConfig)FindResource("AllConfig");
            if (config.FullScreenWritingType == AllConfig.WritingType.RFMode)
            {
                if (CandicateBorder.IsVisible)
                    CandicateBorder.Visibility = Visibility.Collapsed;
            }

            btnClear_Click(null,null);
            // writingProcess is reassigned before ProcessInit, so initialization runs on the pad
            // process rather than the full-screen one. CloseWritingPad does the reverse.
            writingProcess = WritingPadProcess;
            if (activeWritePad != null)
            {
                activeWritePad.ClearStroke();
                activeWritePad.SetTimeout(config.RecogTimeout);
            }            
            if (writingProcess != null)
                writingProcess.ProcessInit();
        }

        private void CloseWritingPad()
        {
            if (WritingPadWidget.Visibility == Visibility.Collapsed)
            {
                return;
            }
            WritingPadWidget.Visibility = Visibility.Collapsed;

            AllConfig config = (AllConfig)FindResource("AllConfig");
            if (config.FullScreenWritingType == AllConfig.WritingType.RFMode)
            {
                if (!CandicateBorder.IsVisible)
                    CandicateBorder.Visibility = Visibility.Visible;
            }

            btnClear_Click(null, null);
            writingProcess = FullScreenProcess;
            if (activeWritePad != null)
            {
                activeWritePad.ClearStroke();
                activeWritePad.SetTimeout(config.RecogTimeout);
            }
            if (writingProcess != null)
                writingProcess.ProcessInit();
        }

        /// <summary>
        /// Showing the bar pushes the pad mapping rectangle down by the bar's height, and
        /// CloseRelatedWordsBar shifts it back by the same amount. With a height of 40, opening
        /// adds 40 to Y and closing subtracts 40. The visibility guards keep each shift to once per
        /// change.
        /// </summary>
        private void OpenRelatedWordsBar()
        {
            if (RelatedPhraseBorder.Visibility == Visibility.Visible)
            {
                return;
            }
            RelatedPhraseBorder.Visibility = Visibility.Visible;
            WritingPadMappingRect.Offset(0.0, RelatedPhraseBorder.Height);
            if (writingProcess != null)
                writingProcess.ResizeWritingWindowToWritingPadPos();
        }

        private void CloseRelatedWordsBar()
        {
            if (RelatedPhraseBorder.Visibility == Visibility.Collapsed)
            {
                return;
            }
            RelatedPhraseBorder.Visibility = Visibility.Collapsed;
            WritingPadMappingRect.Offset(0.0, -RelatedPhraseBorder.Height);
            if (writingProcess != null)
                writingProcess.ResizeWritingWindowToWritingPadPos();
        }
        #endregion

        #region Menu Event
        /// <summary>
        /// Toggles translation and mirrors the setting into bubbleNTranslation. The menu label
        /// names the opposite action, showing "close" while translation is on, while the toast
        /// names the state just entered.
        /// </summary>
        private void Translation_Click(object sender, RoutedEventArgs e)
        {
            AllConfig config = (AllConfig)FindResource("AllConfig");
            PPI18N I18n = (PPI18N)FindResource("Lang");
            PPMLang lstr = new PPMLang();

            config.UseTranslation = !config.UseTranslation;
            bubbleNTranslation.UseTranslation = config.UseTranslation;

            if (config.UseTranslation)
            {
                I18n.Translation = lstr.GetStringByLang((PPMLang.Lang)config.UILang, PPMLang.StrID.IDS_CLOSE_TRANSLATE);
                Toast t = new Toast(lstr.GetStringByLang((PPMLang.Lang)config.UILang, PPMLang.StrID.IDS_OPEN_TRANSLATE));
                t.Show();
            }
            else
            {
                I18n.Translation = lstr.GetStringByLang((PPMLang.Lang)config.UILang, PPMLang.StrID.IDS_OPEN_TRANSLATE);
                Toast t = new Toast(lstr.GetStringByLang((PPMLang.Lang)config.UILang, PPMLang.StrID.IDS_CLOSE_TRANSLATE));
                t.Show();
            }
        }

        /// <summary>
        /// Toggles between Single and LeftRight; any type other than Single becomes LeftRight.
        /// Input is cleared before the pad layout changes, and the separator line follows the
        /// layout. After the first null check, activeWritePad is used without one.
        /// </summary>
        private void btnHWMode_Click(object sender, RoutedEventArgs e)
        {
            AllConfig config = (AllConfig)this.FindResource("AllConfig");
            if (config.WritingPadWritingType == AllConfig.WritingType.Single)
            {
                config.WritingPadWritingType = AllConfig.WritingType.LeftRight;
            }
            else
            {
                config.WritingPadWritingType = AllConfig.WritingType.Single;
            }
            if (activeWritePad != null)
            {
                btnClear_Click(null, null);
            }
            
            if (config.WritingPadWritingType == AllConfig.WritingType.LeftRight)
            {
                activeWritePad.SetToLeftRightPad();
                WritingPadSeparatorLine.Visibility = Visibility.Visible;
            }
            else
            {
                activeWritePad.SetToSinglePad();
                WritingPadSeparatorLine.Visibility = Visibility.Hidden;
            }
            activeWritePad.MoveToTopMost();
            // The pad is raised and shown without taking focus away from the target application.
            activeWritePad.ShowNoActivate();
        }

        private void FullHalfShape_Click(object sender, RoutedEventArgs e)
        {
            ChangeFullHalfShape();
        }

        /// <summary>
        /// Disables btnMore and sets the window flag before opening the manager. Nothing in this
        /// method restores them.
        /// </summary>
        private void CustomPhraseSetting_Click(object sender, RoutedEventArgs e)
        {
            btnMore.IsEnabled = false;
            IsOpen_Learn_AI_UserDefine_Window = true;
            relatedPhrase.OpenCustomPhraseManager();
        }
        
        /// <summary>
        /// Same pairing as CustomPhraseSetting_Click, this time for the learned-string manager.
        /// </summary>
        private void LearnString_Click(object sender, RoutedEventArgs e)
        {
            btnMore.IsEnabled = false;
            IsOpen_Learn_AI_UserDefine_Window = true;
            learnStringManager.Open();
        }

        /// <summary>
        /// DPI ratios are refreshed first, because both the writing-window resize and the clipping
        /// use them. The corner radius scales with DPI: a ratio of 1.5 gives 30 from 20. Width and
        /// height are converted to device pixels the same way.
        /// </summary>
        private void mainWin_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Util.GetDpiSetting();
            MyTracer.WriteLine("mainWin_SizeChanged");
            if (writingProcess != null)
                writingProcess.ResizeWritingWindowToWritingPadPos();
            int round = (int)(20 * Util.dpiXRatio);
            Util.ClipRoundRectWindow(this, e.NewSize.Width * Util.dpiXRatio, e.NewSize.Height * Util.dpiYRatio, round, round);
        }
        #endregion
        #endregion
        #region Expander Menu
        private void btnInputTool_Click(object sender, RoutedEventArgs e)
        {
            InputTool.Run();
        }

        /// <summary>
        /// The pad is hidden for the length of the modal dialog and shown again once it returns.
        /// </summary>
        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            HideAndDisableHWPad();
            MyTracer.WriteLine("btnAbout_Click");
            AboutDlg literalDlg = new AboutDlg();
            literalDlg.Owner = this;
            ShowDialogModelly(literalDlg);
            ShowAndEnableHWPad();
        }

        /// <summary>
        /// Flips MouseModeMiddleBtnCommand between 0 and 1, turning any nonzero value into 0, then
        /// reapplies the report mode through SetTpReportMode.
        /// </summary>
        private void btnSwitchTpReportMode_Click(object sender, RoutedEventArgs e)
        {
            AllConfig config = (AllConfig)FindResource("AllConfig");
            if(config.MouseModeMiddleBtnCommand == 0)
                config.MouseModeMiddleBtnCommand = 1;
            else
                config.MouseModeMiddleBtnCommand = 0;
            SetTpReportMode(config.IsMouseMode);
        }

        /// <summary>
        /// Picks a language tag from the UI language: zhTW gives CHT, zhCN gives CHS, and anything
        /// else gives ENG. It chooses between two manual documents by the GetSID and
        /// WINPENJR_ReturnDGNum test. If the shell cannot open the document, the failure is only
        /// traced.
        /// </summary>
        private void btnManual_Click(object sender, RoutedEventArgs e)
        {
            MyTracer.WriteLine("btnManual_Click");

            AllConfig config = (AllConfig)FindResource("AllConfig");

            String urlStr = "";
            String languageTag = "ENG";
            PPMLang.Lang lang = (PPMLang.Lang)config.UILang;

            if (lang == PPMLang.Lang.zhTW)
            {
                languageTag = "CHT";
            }
            else if (lang == PPMLang.Lang.zhCN)
            {
                languageTag = "CHS";
            }
            else
            {
                languageTag = "ENG";
            }

            if (hwPad.GetSID() == 22 && WINPENJR_ReturnDGNum == 1)
            {
                urlStr = "https://downloads.vendor.example/public/Download/manual/EZWAIJr_v1.0_" + languageTag + ".pdf";
            }
            else
                urlStr = "https://downloads.vendor.example/public/Download/manual/RalriRio_v1.0_" + languageTag + ".pdf";

            try
            {
                System.Diagnostics.Process.Start(urlStr);
            }
            catch (Exception exc)
            {
                MyTracer.WriteLine(exc.Message);
            }
        }

        /// <summary>
        /// The signature component is created once and reused. If construction throws, the error is
        /// reported and the pad is left as it was. Otherwise the pad is hidden before signing
        /// starts.
        /// </summary>
        private void SignatureMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (signature == null)
                {
                    signature = new SCSign(InitOKPid, InitOKVid, InitOKType);
                }
            }
            catch (Exception exc)
            {
                ErrorReport(exc, exc.Message);
                return;
            }
            HideAndDisableHWPad();
            signature.Start(this);
        }
        #endregion

        private void mainWin_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MyTracer.WriteLine("mainWin_MouseWheel");
        }

        /// <summary>
        /// Drag starts only from the background elements border1, border2 and grid1. Handwriting is
        /// suspended and the click offset is recorded. Capturing the mouse ensures move and up
        /// events arrive even outside the window. Only the dashed outline moves during the drag.
        /// </summary>
        private void mainWin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Source == border1 || e.Source == border2 || e.Source == grid1)
            {
                mEnableHWPad = false;
                this.bIsMouseDown = true;
                mouseDownPos.X = (int)e.GetPosition(this).X;
                mouseDownPos.Y = (int)e.GetPosition(this).Y;
                WindowInteropHelper window = new WindowInteropHelper(this);
                Mouse.Capture(this);
                Util.SetTopMost(window.Handle);
                if (activeWritePad != null)
                {
                    activeWritePad.MoveToTopMost();
                }

                if (dashRect == null)
                    dashRect = new DashRect();
                dashRect.MappingWindow(this);
                dashRect.Show();
                e.Handled = true;
            }
        }

        /// <summary>
        /// New top-left = window position + (pointer - down offset). With Left 100, a down X of 30
        /// and a pointer X of 50, nL is 120.
        /// </summary>
        private void mainWin_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point mouseNow = e.GetPosition(this);
            int nL = (int)(this.Left + mouseNow.X - mouseDownPos.X);
            int nT = (int)(this.Top + mouseNow.Y - mouseDownPos.Y);
            if (dashRect != null)
            {
                dashRect.Left = nL;
                dashRect.Top = nT;
            }
            e.Handled = true;
        }

        /// <summary>
        /// dashRect's position is in device-independent units, so it is scaled by the DPI ratios
        /// for SetWindowPos. The flags keep size, z-order and activation unchanged. The Original*
        /// fields record the new bounds. Capture is always released and handwriting re-enabled,
        /// even when no drag outline was showing.
        /// </summary>
        private void mainWin_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (dashRect != null && dashRect.IsVisible)
            {
                Util.SetWindowPos(this, IntPtr.Zero, (int)(dashRect.Left * Util.dpiXRatio), (int)(dashRect.Top * Util.dpiYRatio), 0, 0
                    , Util.SWP.SWP_NOZORDER | Util.SWP.SWP_NOACTIVATE | Util.SWP.SWP_NOSIZE);

                dashRect.Hide();
                OriginalWindowLeft = Left;
                OriginalWindowTop = Top;
                OriginalWindowWidth = Width;
                OriginalWindowHeight = Height;
            }
            if (activeWritePad != null)
            {
                activeWritePad.MoveToTopMost();
                activeWritePad.ShowNoActivate();
            }
            bIsMouseDown = false;
            Mouse.Capture(null);
            mEnableHWPad = true;
            e.Handled = true;
        }
        /// <summary>
        /// Any open phrase popup is closed first, so the More menu never overlaps it. The menu is
        /// then placed on the clicked button.
        /// </summary>
        private void btnMore_Click(object sender, RoutedEventArgs e)
        {
            unregisterPopup(null);
            Button button = (Button)sender;
            ContextMenuWithTimer menu = (ContextMenuWithTimer)button.ContextMenu;
            menu.PlacementTarget = button;
            menu.IsOpen = true;           
        }
        #endregion

        /// <summary>
        /// Hides the pad before running the converter. The pad is shown again here only if Run
        /// throws.
        /// </summary>
        private void DataManagement_Click(object sender, RoutedEventArgs e)
        {
            HideAndDisableHWPad();
            try
            {

                PPConverter.Run();
            }
            catch (Exception exc)
            {
                ShowAndEnableHWPad();
            }
        }
        private void AIAssistant_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AIAssistant.Run();
            }
            catch (Exception exc)
            {
                MyTracer.WriteLine(exc.Message);
            }
        }

        /// <summary>
        /// Builds the arguments with IDs in uppercase hex; a usPid of 0x1A2B becomes "-pid1A2B".
        /// They are passed in the order lang, pid, vid, sid to TSTHW.exe in the application folder.
        /// Launch failures are only traced.
        /// </summary>
        private void TC_SC_Convert_Click(object sender, RoutedEventArgs e)
        {
            String para0 = "-pid" + String.Format("{0:X}", hwPad.m_hwID.usPid);
            String para1 = "-vid" + String.Format("{0:X}", hwPad.m_hwID.usVid);
            String para2 = "-sid" + String.Format("{0:X}", hwPad.m_hwID.usSecurityID);
            String para3 = "-lang";
            AllConfig config = (AllConfig)this.FindResource("AllConfig");
            para3 += (PPMLang.UILangToArg(config.UILang));
            try
            {
                System.Diagnostics.Process.Start(Util.ApPath + "\\TSTHW.exe", para3 + " " + para0 + " " + para1 + " " + para2);
            }
            catch (Exception exc)
            {
                MyTracer.WriteLine("TSTHW.exe " + exc.Message);
            }
        }

        private void Recitation_Click(object sender, RoutedEventArgs e)
        {
            Recitation.Run();
        }

        /// <summary>
        /// A size change of the pad widget is passed to the writing process as a display-settings
        /// change.
        /// </summary>
        private void WritingPadWidget_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (writingProcess != null)
                writingProcess.DisplaySettingsChanged();
        }

        /// <summary>
        /// Allows at most one PhrasePopup open at a time: registering a new one closes the previous
        /// one.
        /// </summary>
        public void registerPopup(PhrasePopup popup)
        {
            if (openedPopup != null)
                openedPopup.IsOpen = false;
            openedPopup = popup;
        }

        /// <summary>
        /// Ignores its argument and closes whichever popup is open. It also closes btnMore's menu,
        /// so it doubles as a general dismiss call.
        /// </summary>
        public void unregisterPopup(PhrasePopup popup)
        {
            if (openedPopup != null)
                openedPopup.IsOpen = false;
            openedPopup = null;
            if (btnMore.ContextMenu.IsOpen)
                btnMore.ContextMenu.IsOpen = false;
        }
        
        /// <summary>
        /// lockHandWriting clears the same mEnableHWPad flag that dragging clears, and
        /// unlockHandWriting sets it again.
        /// </summary>
        public void lockHandWriting()
        {
            mEnableHWPad = false;
        }

        public void unlockHandWriting()
        {
            mEnableHWPad = true;
        }

        /// <summary>
        /// When there is no app or start menu, IsInMetro is still set to true if the foreground
        /// window has one of the two listed class names. Every other status sets it to true
        /// directly.
        /// </summary>
        private void metroModeNotify(MetroModeNotification.METROSTATUS visible)
        {
            AllConfig config = (AllConfig)this.FindResource("AllConfig");
                if (visible == MetroModeNotification.METROSTATUS.METROSTATUS_NO_APP || 
                    visible == MetroModeNotification.METROSTATUS.METROSTATUS_NO_STARTMENU)
                {
                    MyTracer.WriteLine("NO START MENU");
                    IsInMetro =  false;

                    if (Util.GetForegroundWindowClassName().Equals("MetroGhostWindow") ||
                        Util.GetForegroundWindowClassName().Equals("ImmersiveSplashScreenWindowClass"))
                    {
                        IsInMetro = true;
                        return;
                    }
                }
                else
                {
                    MyTracer.WriteLine("START MENU");
                    IsInMetro = true;
                }
        }

        /// <summary>
        /// There are three cases. With no result and no string, candidates clear and sync is called
        /// with null. With a result, candidates fill, learning is enabled, and the selected text
        /// syncs. With only a plain string, candidates clear, learning is disabled, and the text
        /// syncs. A valid SelectedIndex also wipes the pad ink.
        /// </summary>
        private void SentenceWordList_ItemsSelected(Object sender, RoutedEventArgs e)
        {
            ItemSelectedEventArgs esArgs = (ItemSelectedEventArgs)e;
            if (esArgs.RecognizeResult == null && esArgs.PureString == null)
            {
                CandidateWords.SetRecogData(null);
                AIAdjustMenuItem.IsEnabled = false;
                SyncWords(null);
            }
            else if (esArgs.RecognizeResult != null)
            {
                CandidateWords.SetRecogData(esArgs.RecognizeResult);
                AIAdjustMenuItem.IsEnabled = true;
                SyncWords(MultiWordList.GetSelectionStringFromBegin());
            }
            else
            {
                CandidateWords.SetRecogData(null);
                AIAdjustMenuItem.IsEnabled = false;
                SyncWords(MultiWordList.GetSelectionStringFromBegin());
            }

            //candidate word list selected
            if (esArgs.SelectedIndex >= 0)
            {
                activeWritePad.ClearStroke();
                activeWritePad.ClearCanvas();
            }
        }

        /// <summary>
        /// Acts as a toggle. If undo data exists and the list is empty, the earlier list is
        /// restored once and the undo data dropped. Otherwise the list is saved for undo, all its
        /// characters are sent, and the frequency of the last two characters is recorded ("abcd"
        /// records "cd") before clearing.
        /// </summary>
        private void TextBack_Click(object sender, RoutedEventArgs e)
        {
            if (undoWordList != null && MultiWordList.GetContent().Equals(String.Empty))
            {
                if (undoWordList == null)
                    return;

                MultiWordList.UndoRecogResultWithCheckBox(undoWordList);

                undoWordList = null;
            }
            else
            {
                undoWordList = MultiWordList.GetUndoData();
                sendWord.SendWord(MultiWordList.GetCharContent());
                string allWordList = MultiWordList.GetCharContent();
                if (allWordList.Length >= 2)
                {
                    string lastTwo = allWordList.Substring(allWordList.Length - 2, 2);
                    relatedPhrase.AddFrequency(0, lastTwo);
                }
                btnClear_Click(null, null);
            }
        }

        /// <summary>
        /// Rewrites the target text without the selection. The backspace count comes from the list
        /// before RemoveSelection. If "abcd" was sent and "cd" is selected, four backspaces go out
        /// and then "ab" is resent and re-buffered.
        /// </summary>
        private void TextClear_Click(object sender, RoutedEventArgs e)
        {
            if (MultiWordList.GetCharContent().Length == 0) return;

            if (SendWordBuffer.Length > 0)
            {
                SendBackspace(true, true);
                SendWordBuffer.Clear();
            }
            MultiWordList.RemoveSelection();

            string allWordList = "";
            allWordList = MultiWordList.GetCharContent();

            if (allWordList.Length > 0)
            {
                SendWordBuffer.Append(allWordList);
                sendWord.SendWord(allWordList);
            }
        }

        /// <summary>
        /// Hovering the minimized border restores the window from the tray.
        /// </summary>
        private void MiniBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            ResumeFromSystemTray();
        }

        /// <summary>
        /// Opens the help page through the shell; a failure is only traced.
        /// </summary>
        private void MenuItem_VwTeach_Click(object sender, RoutedEventArgs e)
        {
            MyTracer.WriteLine($"MenuItem_VwTeach_Click");
            try
            {
                Process.Start("https://help.vendor.example/hc/articles/56590338327321");
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine($"ShowVwTeachAsync failed: {ex.Message}");
            }
        }

        /// <summary>
        /// Wait(4000) blocks the UI thread for up to four seconds. On timeout it returns false
        /// without throwing, so only faults of the task itself reach the catch.
        /// </summary>
        private void MenuItem_Connect_Click(object sender, RoutedEventArgs e)
        {
            MyTracer.WriteLine($"MenuItem_Connect_Click");
            try
            {
                bridgeService.ClearConnectInfoAsync().Wait(4000);
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine($"ShowConnectAsync failed: {ex.Message}");
            }
        }

        /// <summary>
        /// Same pattern as MenuItem_Connect_Click, but it shows the connection view: the UI thread
        /// waits up to four seconds, and faults are traced.
        /// </summary>
        private void btnUseVoiceWritter_Click(object sender, RoutedEventArgs e)
        {
            MyTracer.WriteLine($"MenuItem_Connect_Click");
            try
            {
                bridgeService.ShowConnectAsync().Wait(4000);
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine($"ShowConnectAsync failed: {ex.Message}");
            }
        }
    }
}
