/*
 * Bottom row of a WPF on-screen keyboard that passes each button click on to the main window, cast
 * to MainKBLayout in the constructor, and lets callers hide the layout switch buttons or change
 * the row's button height. InitializeComponent must run before g_btnState is filled, because the
 * array holds the named XAML buttons.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shell;
namespace SolteRen
{
    /// <summary>
    /// NormalButtomKeyBoard.xaml 的交互逻辑
    /// </summary>
    public partial class NormalButtomKeyBoard : System.Windows.Controls.UserControl
    {
        MainKBLayout MainKB;
        private int _nButtonHeight = 45;
        public NormalButtomKeyBoard()
        {
            InitializeComponent();
            // If the main window is not a MainKBLayout this cast throws; if MainWindow is still
            // null, MainKB stays null and every later click throws.
            MainKB = (MainKBLayout)System.Windows.Application.Current.MainWindow;
            g_btnState = new ButtonBase[] { StatePinYin, StateHanPin, StateEnglish, btnSpace, btnSymbol, btnClose };
        }

        private void NumberKeyBoardChange(object sender, RoutedEventArgs e)
        {
            // Passes null for both sender and args, so the main window's handler gets neither.
            MainKB.SymbolKeyBoardChange(null, null);
        }

        private void ChangeKeyBoard(object sender, RoutedEventArgs e)
        {
            MainKB.ChangeKeyBoard(sender, e);
        }

        private void Symbol_Click(object sender, RoutedEventArgs e)
        {
            MainKB.Symbol_Click(sender, e);
        }

        private void SpaceClick(object sender, RoutedEventArgs e)
        {
            MainKB.SpaceClick(sender, e);
        }

        private void MainClose_Click(object sender, RoutedEventArgs e)
        {
            MainKB.MainClose_Click(sender, e);
        }


        public void HideSwitchButton()
        {
            // Hides five of the six buttons; btnClose stays visible, and Hidden keeps each
            // button's layout space.
            StatePinYin.Visibility = Visibility.Hidden;
            StateHanPin.Visibility = Visibility.Hidden;
            StateEnglish.Visibility = Visibility.Hidden;
            btnSpace.Visibility = Visibility.Hidden;
            btnSymbol.Visibility = Visibility.Hidden;
        }

        public int ButtonHeight
        {
            get
            {
                return _nButtonHeight;
            }
            set
            {
                // Heights change only when the value differs, so setting 45 first does nothing and
                // the XAML heights stay in place.
                if (_nButtonHeight != value)
                {
                    _nButtonHeight = value;
                    for (int i = 0; i < g_btnState.Length; i++)
                    {
                        g_btnState[i].Height = _nButtonHeight;
                    }
                }
            }
        }
        /// <summary>
        /// Holds all six buttons, btnClose included, whose Height follows ButtonHeight.
        /// </summary>
        System.Windows.Controls.Primitives.ButtonBase[] g_btnState;

        /// <summary>
        /// The button labelled pinyin selects the Zhuyin layout, while the hanpin button selects
        /// Hanyu pinyin.
        /// </summary>
        private void PinYinKeyBoard(object sender, RoutedEventArgs e)
        {
            MainKB.SetKeyBoard(keyboardModel.PP_KB_MODEL_ZHUYUN);
        }

        private void HanPinKeyBoard(object sender, RoutedEventArgs e)
        {
            MainKB.SetKeyBoard(keyboardModel.PP_KB_MODEL_HANYU);
        }

        private void EnglishKeyBoard(object sender, RoutedEventArgs e)
        {
            MainKB.SetKeyBoard(keyboardModel.PP_KB_MODEL_ENGLISH);
        }


    }
}
