/*
 * Progress window showing a message and a progress bar that can be updated from other threads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BrireVex
{
    /// <summary>
    /// progresswnd.xaml 的互動邏輯
    /// </summary>
    public partial class ProgressWnd : Window
    {
        public ProgressWnd(string messageshow = null)
        {
            InitializeComponent();
            MessageShow.Text = (messageshow == null) ? "" : messageshow;
        }

        public void InitProgress(int InitValue, int MaxValue)
        {
            // Maximum is set before Value so that a value above the old maximum is not clamped.
            Progress.Maximum = MaxValue;
            Progress.Value = InitValue;
        }

        public void UpdateProgress(int value)
        {
            // Invoke blocks the caller until the UI thread applies the value at Background
            // priority. InitProgress has no such marshalling.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate
            {
                this.Progress.Value = value;
            }));
        }
    }
}
