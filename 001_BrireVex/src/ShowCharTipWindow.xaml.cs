/*
 * Small tip window that shows one character near a point on screen and hides itself shortly after
 * the latest request.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace BrireVex
{
    /// <summary>
    /// ShowCharTipWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ShowCharTipWindow : Window
    {
        private DispatcherTimer delayLoadDocumentTimer;

        public ShowCharTipWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the first character is shown, and an empty string or a leading space stops before
        /// the window is moved or shown.
        /// </summary>
        public void PPShow(string mString, System.Windows.Point Pos, System.Windows.Point TargetSize)
        {
            if (mString.Length > 0)
            {
                ShowCharLabel.Content = mString[0];
                if (mString[0] == ' ') return;
            }
            else return;
            
            var ResolutionY = Screen.PrimaryScreen.Bounds.Height; 
            var DpiY = SystemParameters.PrimaryScreenHeight;
            if (DpiY == 0)
            {
                DpiY = 1;
            }
            // Scale is physical pixels per device-independent unit, e.g. 1080 / 720 = 1.5. Pos and
            // TargetSize are already in pixels, while Left and Top are not.
            double Scale = ResolutionY / DpiY;
            if (Scale == 0)
            {
                Scale = 1;
            }
            // Centres the tip horizontally over the target. With Pos.X 300, Width 40, Scale 1.5
            // and TargetSize.X 20, Left is (300 - (60 - 20) / 2) / 1.5 ≈ 186.7.
            this.Left = (Pos.X - (this.Width * Scale - TargetSize.X) * 0.5) / Scale;
            // The tip goes above the target when it fits below the screen's top edge, otherwise
            // just beneath the target.
            if(Pos.Y - this.Height * Scale > 0)
                this.Top = (Pos.Y - this.Height * Scale) / Scale;
            else
                this.Top = (Pos.Y + TargetSize.Y) / Scale;
            if(delayLoadDocumentTimer == null)
            {
                delayLoadDocumentTimer = new DispatcherTimer();
                delayLoadDocumentTimer.Tick += new System.EventHandler(this.DelayLoadDocumentTimer_Tick);
                delayLoadDocumentTimer.Interval = System.TimeSpan.FromSeconds(0.5);
            }
            // Restarting the timer makes the tip hide 0.5 s after the most recent call.
            if (this.IsVisible)
                delayLoadDocumentTimer.Stop();
            delayLoadDocumentTimer.Start();
            this.Show();
        }

        private void DelayLoadDocumentTimer_Tick(object sender, System.EventArgs e)
        {
            this.Hide();
        }
    }
}
