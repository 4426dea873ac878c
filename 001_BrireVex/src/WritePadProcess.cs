/*
 * Runs handwriting input through a separate pad widget laid over a rectangle of the main window.
 * ProcessInit turns off gestures and multi-recognition in the shared AllConfig, replaces any
 * earlier pad with one sized to the mapped rectangle, sets its layout, return handle, recognition
 * and pen, then places and shows it. The resize and display-change paths recompute the recognition
 * resolution from the mapped rectangle and move the pad to a screen position built from the window
 * position scaled by the DPI ratios plus the rectangle offset; SetCursorPos uses the same offset.
 * Recognition results go to the base class and then into the main window, while gestures are only
 * logged.
 */
#region

using System;
using System.Windows.Interop;
using Sollano;

#endregion

namespace BrireVex
{
    internal class WritePadProcess : WritingProcess
    {
        public WritePadProcess(MainWindow mainWin)
            : base(mainWin)
        {
        }

        public override void ProcessInit()
        {
            var allConfig = (AllConfig) mainWin.FindResource("AllConfig");
            // These flags are written into the shared config on every init, so other readers of
            // AllConfig see them switched off while this process runs.
            allConfig.Gestures = false;
            allConfig.MultiRecog = false;

            // Destroying and clearing first means a failed creation below leaves activeWritePad
            // null rather than pointing at a destroyed pad.
            if (mainWin.activeWritePad != null) 
            {
                mainWin.activeWritePad.Destroy();
                mainWin.activeWritePad = null;
            }
            try
            {     
                // The pad size comes from this rectangle, and the int casts truncate, so a width
                // of 640.7 gives a 640-pixel pad.
                mainWin.WritingPadMappingRect = Util.GetBoundingBox(mainWin.WritingPadRect, mainWin);
                mainWin.activeWritePad = new PPWRCTRLSet(0, 0, (int)(mainWin.WritingPadMappingRect.Width), (int)(mainWin.WritingPadMappingRect.Height), 2, 700, (uint)(0b00000100));            
            }
            catch (Exception error)
            {
                // After a failure, init stops here, so layout, handle, recognition and pen are
                // never set and activeWritePad stays null.
                mainWin.ErrorReport(error, error.Message);
                return;
            }

            // LeftRight splits the pad in two and shows the separator line; every other type uses
            // a single pad and hides the line.
            if (allConfig.WritingPadWritingType == AllConfig.WritingType.LeftRight) 
            {
                mainWin.activeWritePad.SetToLeftRightPad();
                mainWin.WritingPadSeparatorLine.Visibility = System.Windows.Visibility.Visible;
            }
            else 
            {
                mainWin.activeWritePad.SetToSinglePad();
                mainWin.WritingPadSeparatorLine.Visibility = System.Windows.Visibility.Hidden;
            }
            // The full-screen pad's middle line is not shown over the pad widget.
            mainWin.MiddleLineForDoubleGridWriting.IsOpen = false;

            WindowInteropHelper windowHandle = new WindowInteropHelper(mainWin);
            if (mainWin.hwPad != null) 
            {
                // The middle-button event is requested only in mouse mode when the middle-button
                // command is Normal.
                var hasMiddleBtnEvent = allConfig.IsMouseMode && allConfig.MouseModeMiddleBtnCommand == (int)(AllConfig.MouseMode.Normal); 
                mainWin.hwPad.RegUse(windowHandle.Handle, true, allConfig.UseExtendVirtualButton == (int)(CommonHWPad.UseMode.APPLICATION), allConfig.PadDirection, hasMiddleBtnEvent);
            }

            mainWin.activeWritePad.SetReturnHandle(windowHandle.Handle);
            mainWin.activeWritePad.SetRecogConfig(allConfig);
            mainWin.activeWritePad.SetTimeout(allConfig.RecogTimeout);

            var penStyle = allConfig.penStyle;
            // The pad gets half the configured width, truncated, so a width of 5 becomes 2.
            penStyle.iPenWidth = (int)(penStyle.iPenWidth * 0.5);

            mainWin.activeWritePad.SetPen(allConfig.PenType, penStyle);

            // Positioning runs before showing so the pad appears in place, and it resends the
            // recognition config with the resolution taken from the fresh rectangle.
            ResizeWritingWindowToWritingPadPos();
            mainWin.activeWritePad.MoveToTopMost(); 
            mainWin.activeWritePad.ShowNoActivate();
        }

        public override void NormalizeToDestRect(ref int xPos, ref int yPos)
        {
            // Incoming coordinates are treated as a 0 to 65535 range and rescaled to the mapped
            // rectangle's width and height.
            xPos = Util.NormalizePointToDestSize(xPos, 65535, mainWin.WritingPadMappingRect.Width);
            yPos = Util.NormalizePointToDestSize(yPos, 65535, mainWin.WritingPadMappingRect.Height);
        }

        public override void LButtonDown()
        {
            base.LButtonDown();
            mainWin.activeWritePad.ShowNoActivate();
        }

        public override void SetCursorPos(int xPos, int yPos)
        {
            // The offset is the window edge scaled by the DPI ratio plus the rectangle edge; Left
            // 100 at ratio 1.5 with rectangle left 20 adds 170 to xPos.
            Util.SetCursorPos(xPos + (int)(mainWin.Left * Util.dpiXRatio + mainWin.WritingPadMappingRect.Left),
                yPos + (int)(mainWin.Top * Util.dpiYRatio + mainWin.WritingPadMappingRect.Top));
        }

        public override void GestureProcess(WordRecogResult wordRecogResult)
        {
            MyTracer.WriteLine("WritingPadCommand GestureProcess Do Nothing", false);
        }

        public override void LearnStrProcess(WordRecogResult wordRecogResult)
        {
            base.LearnStrProcess(wordRecogResult);
        }

        public override void SingleWordProcess(WordRecogResult wordRecogResult)
        {
            MyTracer.WriteLine("WritingPadProcess SingleWordProcess", false);
            base.SingleWordProcess(wordRecogResult);
            // Only the first character of the recognised word is synced to the main window.
            mainWin.SyncWords((((char)(wordRecogResult.word[0]))).ToString());
        }

        public override void CandidateClick()
        {
            mainWin.SendNSyncLastRecogResult();
            mainWin.ClearWritePadNRefreshPadButton();
        }

        public override char GetCharForPinyinMenu()
        {
            // A FocusChar of zero means nothing has focus, so the last sent character is used.
            return MainWindow.SendWordBuffer.FocusChar != 0 ? MainWindow.SendWordBuffer.FocusChar : MainWindow.SendWordBuffer.LastSendChar;
        }

        public override void ResizeWritingWindowToWritingPadPos()
        {
            mainWin.WritingPadMappingRect = Util.GetBoundingBox(mainWin.WritingPadRect, mainWin);
            AllConfig allConfig = (AllConfig)mainWin.FindResource("AllConfig");
            allConfig.recogConfig.ResolutionWidth = (int)mainWin.WritingPadMappingRect.Width;
            allConfig.recogConfig.ResolutionHeight = (int)mainWin.WritingPadMappingRect.Height;
            if (mainWin.activeWritePad != null) {
                mainWin.activeWritePad.SetRecogConfig(allConfig);
                mainWin.activeWritePad.Move((int)(mainWin.Left * Util.dpiXRatio + mainWin.WritingPadMappingRect.Left),
                (int)(mainWin.Top * Util.dpiYRatio + mainWin.WritingPadMappingRect.Top), (int)mainWin.WritingPadMappingRect.Width, (int)mainWin.WritingPadMappingRect.Height);
            }
        }

        public override void PadRecogRequest(RecogPad pad)
        {
            // A recognition request from the pad is handled like pressing Finish, and the pad is
            // then marked as holding ink.
            mainWin.btnFinish_Click(null, null);
            if (mainWin.activeWritePad != null)
            {
                mainWin.activeWritePad.IsHasInk = true; 
            }
        }
        public override void DisplaySettingsChanged()
        {
            // Pending ink is cleared before the base handling, and the resolution below is read
            // from the mapping rectangle as it stands, without recomputing it here.
            mainWin.btnClear_Click(null, null);
            base.DisplaySettingsChanged();
            AllConfig allConfig = (AllConfig)mainWin.FindResource("AllConfig");
            allConfig.recogConfig.ResolutionWidth = (int)mainWin.WritingPadMappingRect.Width;
            allConfig.recogConfig.ResolutionHeight = (int)mainWin.WritingPadMappingRect.Height;
            // As in the resize path, a pad that could not be created leaves only the config updated.
            if (mainWin.activeWritePad != null) {
                mainWin.activeWritePad.SetRecogConfig(allConfig);
                mainWin.activeWritePad.Move((int)(mainWin.Left * Util.dpiXRatio + mainWin.WritingPadMappingRect.Left),
                (int)(mainWin.Top * Util.dpiYRatio + mainWin.WritingPadMappingRect.Top), (int)mainWin.WritingPadMappingRect.Width, (int)mainWin.WritingPadMappingRect.Height);
            }
        }

        public override void WritingPadTimeout(RecogPad pad)
        {
            //if auto submit is true, the function need to let pad finish write
            if (mainWin.activeWritePad.UseTimer) 
            {
                mainWin.btnFinish_Click(null, null);
            }
        }

        public override void MultiWordProcess(RecogResultStructEx recogResultEx)
        {
            MyTracer.WriteLine("WritePadProcess MultiWordProcess---", false);
            base.MultiWordProcess(recogResultEx);
            // The base class handles the result first, then the main window processes the full
            // multi-word result.
            mainWin.MultiWordRecogResultProcess(recogResultEx);
        }
    }
}
