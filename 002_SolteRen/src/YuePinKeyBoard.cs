/*
 * Runs a virtual keyboard for the YUE_PIN input method by handing nearly all of its work to a
 * shared KeyBoardShareProcess. The constructor gathers the 36 digit and letter keys and builds a
 * PPKBQuery for YUE_PIN. It then passes that query, the candidate word panel's children, the
 * paging buttons and the display elements to the processor. The click handlers forward key
 * presses, resets, paging and word selection to that processor. A load flag set by the PPKBQuery
 * constructor gates key presses and resets, but not paging or word selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolteRen
{
    /// <summary>
    /// YuePinKeyBoard.xaml 的交互逻辑
    /// </summary>
    public partial class YuePinKeyBoard : UserControl
    {
        private KeyBoardShareProcess KBProcess;

        private UIElementCollection ShowWordCollection;

        private PPKBQuery KbObject;

        /// <summary>
        /// Filled through ref by the PPKBQuery constructor. When it is false, key clicks and both
        /// reset paths return without doing anything.
        /// </summary>
        private bool bLoadDllSuccess;

        /// <summary>
        /// Holds digits 0–9 followed by letters A–Z, 36 buttons in all, in the order the processor
        /// receives them.
        /// </summary>
        private Button[] btnVkKeyBoardLang;

        public YuePinKeyBoard()
        {
            this.InitializeComponent();

            btnVkKeyBoardLang = new Button[] {this.NumericVK_0, this.NumericVK_1, this.NumericVK_2, this.NumericVK_3, this.NumericVK_4,
                this.NumericVK_5, this.NumericVK_6, this.NumericVK_7, this.NumericVK_8, this.NumericVK_9, this.EnglishVK_A, this.EnglishVK_B,
                this.EnglishVK_C, this.EnglishVK_D, this.EnglishVK_E, this.EnglishVK_F, this.EnglishVK_G, this.EnglishVK_H, this.EnglishVK_I,
                this.EnglishVK_J,this.EnglishVK_K, this.EnglishVK_L, this.EnglishVK_M, this.EnglishVK_N, this.EnglishVK_O, this.EnglishVK_P,
                this.EnglishVK_Q, this.EnglishVK_R, this.EnglishVK_S, this.EnglishVK_T, this.EnglishVK_U, this.EnglishVK_V, this.EnglishVK_W,
                this.EnglishVK_X, this.EnglishVK_Y, this.EnglishVK_Z
            };


            ShowWordCollection = this.panelShowWord.Children;
            // The query object must exist before the processor below is built, because the
            // processor takes it as an argument.
            KbObject = new PPKBQuery(PPKBQuery.InputMethod.YUE_PIN, ref bLoadDllSuccess);

            KBProcess = new KeyBoardShareProcess(KbObject, btnVkKeyBoardLang, ShowWordCollection, btnPrev, btnNext, ShowWordPage, ShowStrokeWord);

            // This first reset runs whether or not loading succeeded, unlike the public
            // Reset_Function, which checks the flag.
            KBProcess.Reset_Function();
        }



        private void YuePin_click(object sender, RoutedEventArgs e)
        {
            if (false == bLoadDllSuccess)
            {
                return;
            }

            string type = "NumericVK";
            Button clickButton = (Button)sender;
            // Each key press is passed with the type string "NumericVK", together with the clicked
            // button.
            KBProcess.KeyBoardLang_Click(clickButton, type);

        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            if (false == bLoadDllSuccess)
            {
                return;
            }

            KBProcess.Reset_Function();
        }

        public void Reset_Function()
        {
            if (false == bLoadDllSuccess)
            {
                return;
            }

            KBProcess.Reset_Function();
        }


        /// <summary>
        /// Paging and word selection go straight to the processor without checking the load flag.
        /// </summary>
        private void NavigateResult_NextClick(object sender, RoutedEventArgs e)
        {
            KBProcess.NavigateResult_Next();
        }

        private void NavigateResult_PrevClick(object sender, RoutedEventArgs e)
        {
            KBProcess.NavigateResult_Prev();

        }

        private void SelectWord_Click(object sender, RoutedEventArgs e)
        {
            KBProcess.SelectWord_Fn(sender as Button);
        }
    }
}
