/*
 * Embeds a native handwriting control in WPF. BuildWindowCore creates a plain "static" child
 * window under the WPF parent, creates the PPWRCTRL control inside it at the same size, and hands
 * the static window back to WPF as the hosted handle. The size, background type, colour and bitmap
 * path captured by the constructor are used only at that point. The pointer, clear, pen and paint
 * methods forward directly to the control handle, so they reach a control only after the window
 * has been built, and DestroyWindowCore removes the control before its host window.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace BrireVex
{
    public class WritingPadHost : HwndHost
    {
        private int hostHeight;							// host window height
        private int hostWidth;							// host window width
        private uint dwBgType;                           // background style 
        private uint bgColor;                            // background color
        private string bgBmpPath;							// background bmp file path

        private const int WM_CREATE = 0x0001;
        private const int WM_CLOSE = 0x0010;

        /// <summary>
        /// Handle of the native writing control; it stays zero until BuildWindowCore runs, and
        /// every forwarding method passes it, cast to uint, to PPWRCTRL.
        /// </summary>
        private IntPtr hwndControl = IntPtr.Zero;
        /// <summary>
        /// Handle of the intermediate static window that parents the writing control and is the
        /// handle WPF hosts.
        /// </summary>
        private IntPtr hwndHost = IntPtr.Zero;

        // Window style
        internal const int WS_CHILD = 0x40000000;
        internal const int WS_EX_TRANSPARENT = 0x0020;
        internal const int WS_VISIBLE = 0x10000000;
        internal const int LBS_NOTIFY = 0x00000001;
        internal const int HOST_ID = 0x00000002;
        internal const int PAD_ID = 0x00000001;
        internal const int WS_VSCROLL = 0x200000;
        internal const int WS_BORDER = 0x800000;

        [DllImport("user32.dll", EntryPoint = "CreateWindowEx", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        internal static extern IntPtr CreateWindowEx(int dwExStyle,
            string lpszClassName,
            string lpszWindowName,
            int style,
            int x, int y,
            int width, int height,
            IntPtr hwndParent,
            IntPtr hMenu,
            IntPtr hInst,
            [MarshalAs(UnmanagedType.AsAny)] object pvParam);

        [DllImport("user32.dll", EntryPoint = "DestroyWindow", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        internal static extern bool DestroyWindow(IntPtr hwnd);

        public WritingPadHost(double width, double height, uint dwBgType, uint bgColor, string bgBmpPath)
		{
			// Sizes are truncated to whole pixels, so a width of 320.7 becomes 320.
			hostHeight = (int)height;
			hostWidth = (int)width;
            this.dwBgType = dwBgType;
			this.bgColor = bgColor;
			this.bgBmpPath = bgBmpPath;
		}

		protected override HandleRef BuildWindowCore(HandleRef hwndParent)
		{
			// Reset handle if the handle was not freed.
			if (hwndControl != IntPtr.Zero)
			{
				hwndControl = IntPtr.Zero;
			}

            hwndHost = IntPtr.Zero;
			// Created with no extended style and HOST_ID as the child identifier, placed at the
			// parent's origin and filling the stored size.
			hwndHost = CreateWindowEx(0, 
                                      "static", 
                                      "", 
                                      WS_CHILD | WS_VISIBLE, 
                                      0, 0, 
                                      hostWidth, hostHeight,       
                                      hwndParent.Handle, 
                                      (IntPtr)HOST_ID,
                                      IntPtr.Zero, 
                                      0);

            MyTracer.WriteLine("BuildWindowCore PPWRCTRL.WRC_Create", false);
            // The control is parented to the static window rather than the WPF parent, so it
            // covers the host window's full area from the host's own origin.
            hwndControl = (IntPtr)PPWRCTRL.WRC_Create((uint)WS_CHILD | WS_VISIBLE,
                                                      0,
                                                      0,
                                                      hostWidth, 
                                                      hostHeight,
                                                      hwndHost,
                                                      1,
                                                      2,
                                                      dwBgType,
                                                      bgBmpPath,
                                                      bgColor,
                                                      1000,
                                                      null,
                                                      0,
                                                      UIntPtr.Zero);

			// WPF manages the static window, and the writing control lives inside it one level
			// further down.
			return new HandleRef(this, hwndHost);
		}

		protected override void DestroyWindowCore(HandleRef hwnd)
		{
            // The control is destroyed first while its parent window still exists, then the host
            // window itself.
            PPWRCTRL.WRC_Destroy((uint)hwndControl);
			DestroyWindow(hwnd.Handle);
		}

        public void LButtonDown(uint nFlags, int x, int y, int pressure)
        {
            PPWRCTRL.WRC_LButtonDown((uint)hwndControl, nFlags, x, y, pressure);
        }

        public void MouseMove(uint nFlags, int x, int y, int pressure)
        {
            PPWRCTRL.WRC_MouseMove((uint)hwndControl, nFlags, x, y, pressure);
        }

        public void LButtonUp(uint nFlags, int x, int y, int pressure)
        {
            PPWRCTRL.WRC_LButtonUp((uint)hwndControl, nFlags, x, y, pressure);
        }

        public void ClearCanvas()
        {
            PPWRCTRL.WRC_ClearCanvas((uint)hwndControl);
        }

        public void SetPen(PPWRCTRL.PPPenType penType, PPWRCTRL.PEN_STYLE penStyle)
        {
            // The pen style goes by reference to match the native signature; the call receives
            // this method's local copy.
            PPWRCTRL.WRC_SetPen((uint)hwndControl, penType, ref penStyle);
        }

        public void PaintWord(Util.POINT[] ptArray, Util.POINT ptOffset)
        {
            PPWRCTRL.WRC_PaintWord((uint)hwndControl, ptArray, ptOffset);
        }
    }
}
