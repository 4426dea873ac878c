/*
 * Shows an English letter keyboard whose keys can switch between upper and lower case, and
 * forwards key presses to the main window. The case state lives in the IsUpper flag of a shared
 * EnglishContent resource looked up as "EnglistPath", which both the toggle and the reset read and
 * write. Letter and symbol keys send their caption through the main window's SendStrokeWord. Keys
 * whose name starts with "Special" are handled differently: they keep their caption when the case
 * changes, and Backspace and Enter are sent through SendKeys.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SendKeys = System.Windows.Forms.SendKeys;

namespace SolteRen
{
    /// <summary>
    /// EnglishKeyBoard.xaml 的交互逻辑
    /// </summary>
    public partial class EnglishKeyBoard : UserControl
    {
        public EnglishKeyBoard()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Flips the shared IsUpper flag, then walks every StackPanel row inside AllEnglishButton
        /// and rewrites each button's caption to the new case. Buttons whose name starts with
        /// "Special" are left as they are, and children that are not StackPanels or Buttons are
        /// skipped.
        /// </summary>
        private void Exchange_Click(object sender, RoutedEventArgs e)
        {


            EnglishContent result = (EnglishContent)this.FindResource("EnglistPath");
            result.IsUpper = !result.IsUpper;

            for (int i = 0; i < AllEnglishButton.Children.Count; i++)
            {
                StackPanel spRow = AllEnglishButton.Children[i] as StackPanel;
                if (spRow != null)
                {
                    for (int j = 0; j < spRow.Children.Count; j++)
                    {
                        Button btn = spRow.Children[j] as Button;
                        if (btn != null && btn.Name.Substring(0, 7) != "Special" && btn != null)
                        {
                            if (result.IsUpper)
                            {
                                btn.Content = btn.Content.ToString().ToUpper();
                            }
                            else
                            {
                                btn.Content = btn.Content.ToString().ToLower();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// IsUpper is forced to true first so that the toggle below always ends on lowercase: true
        /// flips to false, and the captions are lowercased. The Shift toggle is unchecked to match.
        /// </summary>
        public void Reset_Function()
        {
            EnglishContent result = (EnglishContent)this.FindResource("EnglistPath");
            result.IsUpper = true;

            this.SpecialVK_Shift.IsChecked = false;

            // Null arguments are fine because Exchange_Click reads neither its sender nor its
            // event data.
            Exchange_Click(null, null);
        }
        private void English_Click(object sender, RoutedEventArgs e)
        {
            Button obj = sender as Button;
            string specialTag = "Special";
            if (obj != null)
            {
                MainKBLayout win = (MainKBLayout)Application.Current.MainWindow;
                // The part of the name after "Special" chooses the key: VK_Back sends Backspace
                // and VK_Enter sends Enter to the focused window. Any other special name does
                // nothing.
                if (0 == obj.Name.Substring(0, specialTag.Length).CompareTo(specialTag))
                {
                    string tmpSpecial = obj.Name.Substring(specialTag.Length);
                    if (0 == tmpSpecial.CompareTo("VK_Back"))
                    {
                        SendKeys.SendWait("{BACKSPACE}");
                    }
                    else if (0 == tmpSpecial.CompareTo("VK_Enter"))
                    {
                        SendKeys.SendWait("{ENTER}");
                    }
                }
                else
                {
                    // The caption already has the current case, so the stroke sent matches what
                    // the key shows.
                    win.SendStrokeWord(obj.Content.ToString());
                }
            }
        }
        /// <summary>
        /// Sends the symbol key's caption to the main window unchanged.
        /// </summary>
        private void Symbol_Click(object sender, RoutedEventArgs e)
        {
            Button obj = sender as Button;
                MainKBLayout win = (MainKBLayout)Application.Current.MainWindow;
                win.SendStrokeWord(obj.Content.ToString());
        }

        /// <summary>
        /// Hands off to the main window's own Symbol_Click handler, but only when a main window
        /// exists.
        /// </summary>
        private void Open_Symbol(object sender, RoutedEventArgs e)
        {
            MainKBLayout win = (MainKBLayout)Application.Current.MainWindow;
            if (win != null)
            {
                win.Symbol_Click(null, null);
            }
        }

    }
}
