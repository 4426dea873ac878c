using System;
using System.Windows;
using System.Windows.Controls;

namespace BrireVex
{
    /// <summary>
    /// Toast.xaml 的交互逻辑
    /// </summary>
    public partial class Toast : UserControl
    {
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        private string mMessage;

        public Toast(string strMessage)
        {
            mMessage = strMessage;
            InitializeComponent();
            // A one-second interval, so the popup stays open for about one second after Show.
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Tick += new EventHandler(timer_Tick);
            txtBlock.Text = mMessage;
            // Placement is relative to the whole primary screen, not to this control.
            popup1.PlacementRectangle = new Rect(0, 0, SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // Stopping on the first tick makes the timer fire only once per Show.
            timer.Stop();
            popup1.IsOpen = false;
        }

        public void Show()
        {
            popup1.IsOpen = true;
            timer.Start();
        }
    }
}
