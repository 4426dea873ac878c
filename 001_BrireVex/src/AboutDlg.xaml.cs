using System.Windows;

namespace BrireVex
{
    /// <summary>
    /// The product name and the installed version.
    /// </summary>
    public partial class AboutDlg : Window
    {
        public AboutDlg()
        {
            InitializeComponent();
            tbVersion.Text = PathManager.GetVersion("");
        }
    }
}
