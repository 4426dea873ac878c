/*
 * Runs a pairing dialog: Start asks the HWPad to begin ID matching and, if that works, polls its
 * status every 500 ms. A status of 1 stops matching and shows the done text. Stop shows the
 * failure text, and closing the window also stops matching.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace BrireVex
{
    /// <summary>
    /// Pairs the RF pen with its receiver (HWPad's RF/MosArt ID match): Start begins matching and
    /// the state is polled until it succeeds or Stop is pressed.
    /// </summary>
    public partial class MapHardWareDlg : Window
    {
        /// <summary>
        /// The opener must set this before Start is pressed; if it is null, Start only shows the
        /// failure text.
        /// </summary>
        public HWPad MainWindowhwPad = null;

        private readonly DispatcherTimer m_StatusTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
        private PPI18N m_Lang;

        public MapHardWareDlg()
        {
            InitializeComponent();
            m_Lang = (PPI18N)FindResource("Lang");
            m_StatusTimer.Tick += StatusTimer_Tick;
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            if (MainWindowhwPad == null || !MainWindowhwPad.RfmosartIdmatch())
            {
                tbStatus.Text = m_Lang.IDS_MAKECODE_FAILURE;
                return;
            }
            tbStatus.Text = m_Lang.IDS_MAKECODE_ING;
            btnStart.IsEnabled = false;
            btnStop.IsEnabled = true;
            m_StatusTimer.Start();
        }

        private void StatusTimer_Tick(object sender, EventArgs e)
        {
            // The pad is not null here, because the timer only starts after the check in
            // btnStart_Click; any status other than 1 keeps the polling going.
            if (MainWindowhwPad.GetRfmosartIdmatchGetstatus() == 1)
            {
                StopMatch();
                tbStatus.Text = m_Lang.IDS_MAKECODE_DOWN;
            }
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            StopMatch();
            tbStatus.Text = m_Lang.IDS_MAKECODE_FAILURE;
        }

        private void StopMatch()
        {
            // A running timer marks a match in progress, so Stop, success and closing together
            // call RfmosartIdmatchStop at most once.
            if (m_StatusTimer.IsEnabled)
            {
                m_StatusTimer.Stop();
                MainWindowhwPad.RfmosartIdmatchStop();
            }
            btnStart.IsEnabled = true;
            btnStop.IsEnabled = false;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            StopMatch();
        }
    }
}
