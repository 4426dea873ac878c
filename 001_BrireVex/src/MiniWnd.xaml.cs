using System.Windows;
using System.Windows.Media;

namespace BrireVex
{
    /// <summary>
    /// The side tab the writing pad hides into: a small tab at the screen edge (its image shows the
    /// side); the main window comes back when the pointer enters it.
    /// </summary>
    public partial class MiniWnd : Window
    {
        public MiniWnd()
        {
            InitializeComponent();
        }

        public void UpdateIcon(ImageBrush icon)
        {
            MiniImageTag.Fill = icon;
        }
    }
}
