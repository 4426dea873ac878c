using System.Windows;
using System.Windows.Controls;

namespace SolteRen
{
    /// <summary>
    /// The bottom bar in symbol mode: back to the text layout, previous / next symbol page (their
    /// arrows are set by MainKBLayout.SymbolKeyBoardGray), space and close.
    /// </summary>
    public partial class ExtendSymbolButton : UserControl
    {
        MainKBLayout MainKB;

        public ExtendSymbolButton()
        {
            InitializeComponent();
            MainKB = (MainKBLayout)Application.Current.MainWindow;
        }

        private void SymbolKeyBoardChange(object sender, RoutedEventArgs e)
        {
            MainKB.SymbolKeyBoardChange(sender, e);
        }

        private void PrevPageClick(object sender, RoutedEventArgs e)
        {
            MainKB.Prev_SymbolPageClick();
        }

        private void NextPageClick(object sender, RoutedEventArgs e)
        {
            MainKB.Next_SymbolPageClick();
        }

        private void SpaceClick(object sender, RoutedEventArgs e)
        {
            MainKB.SpaceClick(sender, e);
        }

        private void MainClose_Click(object sender, RoutedEventArgs e)
        {
            MainKB.MainClose_Click(sender, e);
        }

        /// <summary>
        /// With the keyboard opened for symbols only there is no text layout to go back to.
        /// </summary>
        public void HideSwitchButton()
        {
            btnSwitch.Visibility = Visibility.Hidden;
        }
    }
}
