using System.Windows;
using System.Windows.Controls;

namespace SolteRen
{
    /// <summary>
    /// Base of the phonetic layouts written after YuePinKeyBoard's pattern (ChineseKeyBoard,
    /// HanPinKeyBoard): their keys go to the phonetic query through KeyBoardShareProcess. The XAML
    /// of a layout names its key rows, candidate buttons, paging buttons and texts, and wires the
    /// handlers below.
    /// </summary>
    public class PhoneticKeyBoard : UserControl
    {
        private KeyBoardShareProcess KBProcess;

        private bool bLoadDllSuccess;

        internal void InitQuery(PPKBQuery.InputMethod inputMethod, Panel keyRows, Panel panelShowWord,
            Button btnPrev, Button btnNext, TextBlock showWordPage, TextBlock showStrokeWord)
        {
            PPKBQuery KbObject = new PPKBQuery(inputMethod, ref bLoadDllSuccess);
            KBProcess = new KeyBoardShareProcess(KbObject, KeyBoardShareProcess.GetKeys(keyRows), panelShowWord.Children,
                btnPrev, btnNext, showWordPage, showStrokeWord);
            KBProcess.Reset_Function();
        }

        protected void Key_Click(object sender, RoutedEventArgs e)
        {
            if (false == bLoadDllSuccess)
            {
                return;
            }

            KBProcess.KeyBoardLang_Click((Button)sender, GetType().Name);
        }

        public void Reset_Function()
        {
            if (false == bLoadDllSuccess)
            {
                return;
            }

            KBProcess.Reset_Function();
        }

        protected void NavigateResult_NextClick(object sender, RoutedEventArgs e)
        {
            KBProcess.NavigateResult_Next();
        }

        protected void NavigateResult_PrevClick(object sender, RoutedEventArgs e)
        {
            KBProcess.NavigateResult_Prev();
        }

        protected void SelectWord_Click(object sender, RoutedEventArgs e)
        {
            KBProcess.SelectWord_Fn(sender as Button);
        }
    }
}
