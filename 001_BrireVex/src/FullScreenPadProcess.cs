using System;
using System.Windows.Interop;

namespace BrireVex
{
    /// <summary>
    /// The writing process of the full-screen pad (the pen's whole area maps onto FullScreenPadRect,
    /// in screen pixels, instead of the pad widget); the rest works as for the pad widget. Here
    /// gestures are recognized, and a gesture is the key its code names.
    /// </summary>
    internal class FullScreenPadProcess : WritePadProcess
    {
        public FullScreenPadProcess(MainWindow mainWin)
            : base(mainWin)
        {
        }

        public override void ProcessInit()
        {
            AllConfig allConfig = (AllConfig)mainWin.FindResource("AllConfig");
            allConfig.Gestures = true;
            // Free and RFMode recognize several characters at once; Single and LeftRight one
            // character per pad, as the pad widget does.
            allConfig.MultiRecog = allConfig.FullScreenWritingType == AllConfig.WritingType.Free
                || allConfig.FullScreenWritingType == AllConfig.WritingType.RFMode;

            if (mainWin.activeWritePad != null)
            {
                mainWin.activeWritePad.Destroy();
                mainWin.activeWritePad = null;
            }
            try
            {
                mainWin.activeWritePad = new PPWRCTRLSet((int)mainWin.FullScreenPadRect.Left, (int)mainWin.FullScreenPadRect.Top,
                    (int)mainWin.FullScreenPadRect.Width, (int)mainWin.FullScreenPadRect.Height, 2, 700, (uint)(0b00000100));
            }
            catch (Exception error)
            {
                mainWin.ErrorReport(error, error.Message);
                return;
            }

            // The dashed middle line shows the two halves of the left-right layout.
            bool bLeftRight = allConfig.FullScreenWritingType == AllConfig.WritingType.LeftRight;
            if (bLeftRight)
            {
                mainWin.activeWritePad.SetToLeftRightPad();
            }
            else
            {
                mainWin.activeWritePad.SetToSinglePad();
            }
            mainWin.MiddleLineForDoubleGridWriting.IsOpen = bLeftRight;

            WindowInteropHelper windowHandle = new WindowInteropHelper(mainWin);
            if (mainWin.hwPad != null)
            {
                bool hasMiddleBtnEvent = allConfig.IsMouseMode && allConfig.MouseModeMiddleBtnCommand == (int)(AllConfig.MouseMode.Normal);
                mainWin.hwPad.RegUse(windowHandle.Handle, false, allConfig.UseExtendVirtualButton == (int)(CommonHWPad.UseMode.APPLICATION), allConfig.PadDirection, hasMiddleBtnEvent);
            }

            mainWin.activeWritePad.SetReturnHandle(windowHandle.Handle);
            mainWin.activeWritePad.SetRecogConfig(allConfig);
            mainWin.activeWritePad.SetTimeout(allConfig.RecogTimeout);
            mainWin.activeWritePad.SetPen(allConfig.PenType, allConfig.penStyle);

            ResizeWritingWindowToWritingPadPos();
            mainWin.activeWritePad.MoveToTopMost();
            mainWin.activeWritePad.ShowNoActivate();
        }

        public override void NormalizeToDestRect(ref int xPos, ref int yPos)
        {
            xPos = Util.NormalizePointToDestSize(xPos, 65535, mainWin.FullScreenPadRect.Width);
            yPos = Util.NormalizePointToDestSize(yPos, 65535, mainWin.FullScreenPadRect.Height);
        }

        public override void SetCursorPos(int xPos, int yPos)
        {
            Util.SetCursorPos(xPos + (int)mainWin.FullScreenPadRect.Left, yPos + (int)mainWin.FullScreenPadRect.Top);
        }

        public override void ResizeWritingWindowToWritingPadPos()
        {
            AllConfig allConfig = (AllConfig)mainWin.FindResource("AllConfig");
            allConfig.recogConfig.ResolutionWidth = (int)mainWin.FullScreenPadRect.Width;
            allConfig.recogConfig.ResolutionHeight = (int)mainWin.FullScreenPadRect.Height;
            if (mainWin.activeWritePad != null)
            {
                mainWin.activeWritePad.SetRecogConfig(allConfig);
                mainWin.activeWritePad.Move((int)mainWin.FullScreenPadRect.Left, (int)mainWin.FullScreenPadRect.Top,
                    (int)mainWin.FullScreenPadRect.Width, (int)mainWin.FullScreenPadRect.Height);
            }
        }

        public override void DisplaySettingsChanged()
        {
            mainWin.btnClear_Click(null, null);
            mainWin.UpdateFullScreenPadRectNMiddleLine(mainWin.FullScreenRatio);
            ProcessInit();
        }

        /// <summary>
        /// A gesture's code is that of its key: backspace, tab, enter or space.
        /// </summary>
        public override void GestureProcess(WordRecogResult wordRecogResult)
        {
            switch (wordRecogResult.word[0])
            {
                case 8:
                    Util.SendKeys("{BACKSPACE}", 1);
                    break;
                case 9:
                    Util.SendKeys("{TAB}", 1);
                    break;
                case 13:
                    Util.SendKeys("{ENTER}", 1);
                    break;
                case 32:
                    Util.SendKeys(" ", 1);
                    break;
                default:
                    MyTracer.WriteLine("FullScreenPadProcess GestureProcess: no key for " + wordRecogResult.word[0], false);
                    break;
            }
        }
    }
}
