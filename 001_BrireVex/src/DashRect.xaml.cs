using System.Windows;

namespace BrireVex
{
    /// <summary>
    /// The dashed frame that follows the pointer while the main window is being moved.
    /// </summary>
    public partial class DashRect : Window
    {
        public DashRect()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Takes the window's place and size.
        /// </summary>
        public void MappingWindow(Window window)
        {
            Left = window.Left;
            Top = window.Top;
            Width = window.ActualWidth;
            Height = window.ActualHeight;
        }
    }
}
