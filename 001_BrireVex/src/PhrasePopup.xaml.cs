using System.Windows.Controls;

namespace BrireVex
{
    /// <summary>
    /// A phrase popup: its Content is the Popup, whose Child is the Border. The main window keeps
    /// one open at a time (registerPopup) and closes it on a click outside it.
    /// </summary>
    public partial class PhrasePopup : UserControl
    {
        public PhrasePopup()
        {
            InitializeComponent();
        }

        public bool IsOpen
        {
            get { return popup.IsOpen; }
            set { popup.IsOpen = value; }
        }
    }
}
