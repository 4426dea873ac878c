// Stand-in for the signature tool (a separate program of the product that lets the user write
// and insert a handwritten signature), not in this repository. There is no tool to open: Start
// reports at once that the tool has closed, so the writing pad comes back.
using System;
using System.Windows;
using System.Windows.Interop;

namespace BrireVex
{
    public class SCSign
    {
        public const int NOTIFY_TYPE_SIGN_CLOSE = 1;

        /// <summary>
        /// The tool's notifications to the writing pad; wParam NOTIFY_TYPE_SIGN_CLOSE when it closes.
        /// </summary>
        public static uint uMsgnotify = Util.RegisterWindowMessage("SCSIGN_NOTIFY_V8");

        public SCSign(ushort pid, ushort vid, uint type)
        {
        }

        public void Start(Window owner)
        {
            MainWindow.PostMessage(new WindowInteropHelper(owner).Handle, (int)uMsgnotify, new IntPtr(NOTIFY_TYPE_SIGN_CLOSE), IntPtr.Zero);
        }

        public void End()
        {
        }
    }
}
