/*
 * Runs a pad ID match while this window is open. Loading the window starts the match on the HWPad
 * singleton, and the outcome arrives as a registered window message caught by a hook on the
 * window's handle. An lParam of 1 shows a success message and closes the window; any other value
 * offers a retry, which restarts the match, or a cancel. Every close, including the success path,
 * goes through the Closing handler, which stops the match.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.ServiceModel;
using System.Xml.Serialization;

namespace BrireVex
{
    public partial class ID_Match : Window
    {
        /// <summary>
        /// Set once the native handle exists; its Handle is the owner of the success message box.
        /// </summary>
        private WindowInteropHelper helper;

        public ID_Match()
        {
            InitializeComponent();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            helper = new WindowInteropHelper(this);

            // If adding the hook throws ArgumentException, the exception is swallowed and the
            // window never reacts to the result message, so it stays open until the stop button
            // closes it.
            try
            {
                HwndSource hwnd = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
                hwnd.AddHook(new HwndSourceHook(WndProc));
            }
            catch (ArgumentException) { }
        }

        /// <summary>
        /// Registered by name, so every process that registers the same string gets the same
        /// message number.
        /// </summary>
        public static UInt32 NOTIFY_ID_MATCH = Util.RegisterWindowMessage("PP_NOTIFY_ID_MATCH");

        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == NOTIFY_ID_MATCH)
            {
                PPI18N i18n = (PPI18N)this.FindResource("Lang");
                if (lParam.ToInt32() == 1)
                {
                    PPMessageBox.Show(helper.Handle, i18n.PadIDMatchSuccess, "", PPMessageBox.ButtonType.MB_OK);
                    this.Close();
                }
                else
                {
                    // A null result, where no button was chosen, falls to the cancel branch just
                    // as false does.
                    bool? bRetry = PPCustomDialog.ShowCustomDialog(this, i18n.PadIDMatchFailed, "", PPCustomDialog.RETRY_CANCEL_BUTTON);
                    if (bRetry == true)
                    {
                        // retry
                        HWPad hwPad = HWPad.GetInstance();
                        if (hwPad != null)
                        {
                            hwPad.ID_Match();
                        }
                    }
                    else
                    {
                        // cancel
                        this.Close();
                    }
                }
            }
            // handled is never set, so the message still goes on to default processing.
            return IntPtr.Zero;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            HWPad hwPad = HWPad.GetInstance();
            if (hwPad != null)
            {
                hwPad.ID_Match();
            }
        }

        private void btnStopIDMatch_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            HWPad hwPad = HWPad.GetInstance();
            if (hwPad != null)
            {
                hwPad.Stop_ID_Match();
            }
        }
    }
}
