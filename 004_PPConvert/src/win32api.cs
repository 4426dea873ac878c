using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace PPConvert
{
    /// <summary>
    /// These are Win32 declarations. Where no CharSet is given, strings marshal as ANSI and the A
    /// entry points are bound.
    /// </summary>
    class win32api
    {
        /// <summary>
        /// With MEM_RELEASE, VirtualFree needs dwSize 0 and the base address that VirtualAlloc
        /// returned.
        /// </summary>
        public const int MEM_RELEASE = 0x00008000;
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool VirtualFree(IntPtr lpAddress, UIntPtr dwSize, uint dwFreeType);

        /// <summary>
        /// Changes the folder searched for DLLs that load after this call, such as
        /// ConvertComponent.dll and PathManager.dll.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// Register a broadcast message for sync
        /// </summary>
        /// <param name="lpString">Broadcast message string</param>
        /// <returns>Message ID of the newly registered message</returns>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// Sends the specified message to a window or windows. The SendMessage function 
        /// calls the window procedure for the specified window and does not return until 
        /// the window procedure has processed the message.
        /// </summary>
        /// <param name="hWnd">
        /// Handle to the window whose window procedure is to receive the message.
        /// </param>
        /// <param name="Msg">
        /// Specifies the message to be sent.
        /// </param>
        /// <param name="wParam">
        /// Specifies additional message-specific information.
        /// </param>
        /// <param name="lParam">
        /// Specifies additional message-specific information.
        /// </param>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessageTimeout(
            IntPtr hWnd,
            uint Msg,
            uint wParam,
            uint lParam,
            uint fuFlags,
            uint uTimeout,
            int lpdwResult);

        /// <summary>
        /// A special window handle that represents all top-level windows of the 
        /// system. If the SendMessage or PostMessage function has HWND_BROADCAST 
        /// specified as their window handle, then the message is sent to all 
        /// top-level windows in the system.
        /// </summary>
        public static IntPtr HWND_BROADCAST = new IntPtr(0xffff);

        /// <summary>
        /// A value of 0 lets the sending thread keep handling other requests while it waits for the
        /// reply.
        /// </summary>
        public static uint SMTO_NORMAL = 0x0000;

        /// <summary>
        /// Binds GetPrivateProfileStringA, so paths and values go through the ANSI code page. It
        /// returns the number of characters copied, not counting the null. size is the retVal
        /// capacity in characters.
        /// </summary>
        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(
            string section,
            string key,
            string def,
            StringBuilder retVal,
            int size,
            string settingIniPath);

        [DllImport("kernel32")]
        public static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// The system's default language ID, e.g. 1028 zh-TW, 2052 zh-CN, 1033 en-US.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern ushort GetSystemDefaultLangID();

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        /// <summary>
        /// Outputs a string to the kernel debugger.
        /// </summary>
        /// <param name="lpOutputString">String to output.</param>
        [DllImport("kernel32.dll")]
        public static extern void OutputDebugString(string lpOutputString);
    }
}
