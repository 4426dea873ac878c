using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using PPConvert;

namespace SolteRen
{
    /// <summary>
    /// Window manager of the keyboard: size and position kept within the screen, moving by the
    /// caption, resizing by the grip, and the broadcast messages of the writing pad (close, change
    /// language). The window never takes the focus (WS_EX_NOACTIVATE), so the keys go to the
    /// application the user writes in.
    /// </summary>
    class FocusProcess
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_NOACTIVATE = 0x08000000;
        private const double MIN_WIDTH = 400;
        private const double MIN_HEIGHT = 160;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        private Window m_Window;
        private Border m_CaptionArea;
        private Border m_ResizeArea;
        private uint m_uCloseMsg;
        private uint m_uLangMsg;

        /// <summary>
        /// True while the resize grip is held down.
        /// </summary>
        public bool g_bResizeDown = false;

        /// <summary>
        /// Pressing the caption moves the window.
        /// </summary>
        public Border CaptionArea
        {
            get { return m_CaptionArea; }
            set
            {
                m_CaptionArea = value;
                m_CaptionArea.MouseLeftButtonDown += (sender, e) => MoveWindow();
            }
        }

        /// <summary>
        /// Dragging the grip resizes the window. The press is taken in the preview phase, because
        /// the grip's own handler marks it handled.
        /// </summary>
        public Border ResizeArea
        {
            get { return m_ResizeArea; }
            set
            {
                m_ResizeArea = value;
                m_ResizeArea.PreviewMouseLeftButtonDown += ResizeDown;
                m_ResizeArea.MouseMove += ResizeMove;
                m_ResizeArea.MouseLeftButtonUp += ResizeUp;
            }
        }

        /// <summary>
        /// Applies the saved position and size (when there is one) and keeps the window on the
        /// screen.
        /// </summary>
        public void KeyboardInitSize(Window window, bool hasPosition, double left, double top, double width, double height)
        {
            m_Window = window;
            SetWindowSizeRange();
            if (hasPosition)
            {
                m_Window.Left = left;
                m_Window.Top = top;
                m_Window.Width = width;
                m_Window.Height = height;
            }
            AdjustWindowSize();
        }

        /// <summary>
        /// The window may be as large as the whole (multi-monitor) screen.
        /// </summary>
        public void SetWindowSizeRange()
        {
            m_Window.MaxWidth = SystemParameters.VirtualScreenWidth;
            m_Window.MaxHeight = SystemParameters.VirtualScreenHeight;
            m_Window.MinWidth = Math.Min(MIN_WIDTH, m_Window.MaxWidth);
            m_Window.MinHeight = Math.Min(MIN_HEIGHT, m_Window.MaxHeight);
        }

        /// <summary>
        /// Clamps the size into the allowed range and moves the window back onto the screen.
        /// </summary>
        public void AdjustWindowSize()
        {
            if (!double.IsNaN(m_Window.Width))
            {
                m_Window.Width = Math.Max(m_Window.MinWidth, Math.Min(m_Window.Width, m_Window.MaxWidth));
            }
            if (!double.IsNaN(m_Window.Height))
            {
                m_Window.Height = Math.Max(m_Window.MinHeight, Math.Min(m_Window.Height, m_Window.MaxHeight));
            }
            double width = double.IsNaN(m_Window.Width) ? m_Window.ActualWidth : m_Window.Width;
            double height = double.IsNaN(m_Window.Height) ? m_Window.ActualHeight : m_Window.Height;
            double right = SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth;
            double bottom = SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight;
            if (double.IsNaN(m_Window.Left) || m_Window.Left + width > right)
            {
                m_Window.Left = right - width;
            }
            if (double.IsNaN(m_Window.Top) || m_Window.Top + height > bottom)
            {
                m_Window.Top = bottom - height;
            }
            m_Window.Left = Math.Max(m_Window.Left, SystemParameters.VirtualScreenLeft);
            m_Window.Top = Math.Max(m_Window.Top, SystemParameters.VirtualScreenTop);
        }

        /// <summary>
        /// Drags the window while the left button is held, then keeps it on the screen.
        /// </summary>
        public void MoveWindow()
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                m_Window.DragMove();
                AdjustWindowSize();
            }
        }

        /// <summary>
        /// The element's box in the window's coordinates.
        /// </summary>
        public static Rect GetBoundingBox(FrameworkElement element, Window containerWindow)
        {
            return element.TransformToAncestor(containerWindow).TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
        }

        /// <summary>
        /// Once the window has its handle: no activation, and the hook for the two messages the
        /// writing pad (and a second copy of this program) broadcast.
        /// </summary>
        public void MessageRegister(Window window)
        {
            m_Window = window;
            IntPtr hWnd = new WindowInteropHelper(window).Handle;
            SetWindowLong(hWnd, GWL_EXSTYLE, GetWindowLong(hWnd, GWL_EXSTYLE) | WS_EX_NOACTIVATE);
            m_uCloseMsg = win32api.RegisterWindowMessage("VALVATRA_MULTIEXE_REPEAT_OPEN_V8");
            m_uLangMsg = win32api.RegisterWindowMessage("VALVATRA_UPDATE_LANG_V8");
            HwndSource.FromHwnd(hWnd).AddHook(WndProc);
        }

        /// <summary>
        /// VALVATRA_MULTIEXE_REPEAT_OPEN_V8 (from the pad's close, or from a second copy started
        /// while this one runs) closes the keyboard the way its close button does, saving layout and
        /// position. VALVATRA_UPDATE_LANG_V8 carries the new UI language's LCID in wParam, e.g. 1028
        /// = 0x0404, which becomes the "-lang" code "0404".
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            MainKBLayout keyboard = m_Window as MainKBLayout;
            if (keyboard == null)
            {
                return IntPtr.Zero;
            }
            if ((uint)msg == m_uCloseMsg)
            {
                handled = true;
                keyboard.MainClose_Click(null, null);
            }
            else if ((uint)msg == m_uLangMsg)
            {
                handled = true;
                keyboard.SetMultiLang(wParam.ToInt32().ToString("X4"));
                if (!keyboard.IsSymbolKeyBoard)
                {
                    keyboard.SwitchLayOut();
                }
            }
            return IntPtr.Zero;
        }

        private void ResizeDown(object sender, MouseButtonEventArgs e)
        {
            g_bResizeDown = true;
            m_ResizeArea.CaptureMouse();
        }

        private void ResizeMove(object sender, MouseEventArgs e)
        {
            if (!g_bResizeDown)
            {
                return;
            }
            Point point = e.GetPosition(m_Window);
            m_Window.Width = Math.Max(m_Window.MinWidth, Math.Min(point.X + m_ResizeArea.ActualWidth / 2, m_Window.MaxWidth));
            m_Window.Height = Math.Max(m_Window.MinHeight, Math.Min(point.Y + m_ResizeArea.ActualHeight / 2, m_Window.MaxHeight));
        }

        private void ResizeUp(object sender, MouseButtonEventArgs e)
        {
            if (!g_bResizeDown)
            {
                return;
            }
            g_bResizeDown = false;
            m_ResizeArea.ReleaseMouseCapture();
            AdjustWindowSize();
        }
    }
}
