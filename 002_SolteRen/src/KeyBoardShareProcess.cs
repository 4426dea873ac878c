using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SendKeys = System.Windows.Forms.SendKeys;

namespace SolteRen
{
    /// <summary>
    /// The phonetic input shared by the Zhuyin, Hanyu-pinyin and Cantonese layouts, over PPKBQuery:
    /// each key adds its symbol to the query, only the keys that may come next stay enabled, the
    /// candidate characters are shown a page at a time, and a chosen one is typed through the main
    /// window. Back removes the last symbol (or, with nothing typed, is sent to the application);
    /// Enter types the symbols as they are (or, with nothing typed, is sent).
    /// </summary>
    internal class KeyBoardShareProcess
    {
        private PPKBQuery m_KbQuery;
        private Button[] m_btnKeys;
        private UIElementCollection m_ShowWordCollection;
        private Button m_btnPrev;
        private Button m_btnNext;
        private TextBlock m_ShowWordPage;
        private TextBlock m_ShowStrokeWord;
        /// <summary>
        /// The candidates of the current query, one character each.
        /// </summary>
        private string m_strResult = "";
        private int m_nPage;

        public KeyBoardShareProcess(PPKBQuery kbQuery, Button[] btnKeys, UIElementCollection showWordCollection,
            Button btnPrev, Button btnNext, TextBlock showWordPage, TextBlock showStrokeWord)
        {
            m_KbQuery = kbQuery;
            m_btnKeys = btnKeys;
            m_ShowWordCollection = showWordCollection;
            m_btnPrev = btnPrev;
            m_btnNext = btnNext;
            m_ShowWordPage = showWordPage;
            m_ShowStrokeWord = showStrokeWord;
        }

        /// <summary>
        /// The symbol keys of a layout: every Button in its rows whose name does not start with
        /// "Special" (Back, Enter).
        /// </summary>
        public static Button[] GetKeys(Panel rows)
        {
            List<Button> keys = new List<Button>();
            foreach (UIElement row in rows.Children)
            {
                Panel panel = row as Panel;
                if (panel == null)
                {
                    continue;
                }
                foreach (UIElement element in panel.Children)
                {
                    Button key = element as Button;
                    if (key != null && !key.Name.StartsWith("Special"))
                    {
                        keys.Add(key);
                    }
                }
            }
            return keys.ToArray();
        }

        /// <summary>
        /// Starts a new query: nothing typed, no candidates, the keys a first symbol may be.
        /// </summary>
        public void Reset_Function()
        {
            m_ShowStrokeWord.Text = "";
            m_strResult = "";
            EnableKeys(m_KbQuery.GetInitEnableSymbols());
            ShowPage(0);
        }

        /// <summary>
        /// type names the layout (or its key group); the key's own name tells Back and Enter apart.
        /// </summary>
        public void KeyBoardLang_Click(Button key, string type)
        {
            PPKBQuery.KBOutputStruct kbout = new PPKBQuery.KBOutputStruct();
            string strStroke = m_ShowStrokeWord.Text;
            if (key.Name == "SpecialVK_Back")
            {
                if (strStroke.Length == 0)
                {
                    SendKeys.SendWait("{BACKSPACE}");
                    return;
                }
                m_KbQuery.KB_Backfn(ref kbout);
                m_ShowStrokeWord.Text = strStroke.Substring(0, strStroke.Length - 1);
                if (m_ShowStrokeWord.Text.Length == 0)
                {
                    Reset_Function();
                    return;
                }
            }
            else if (key.Name == "SpecialVK_Enter")
            {
                if (strStroke.Length == 0)
                {
                    SendKeys.SendWait("{ENTER}");
                }
                else
                {
                    ((MainKBLayout)Application.Current.MainWindow).SendStrokeWord(strStroke);
                    Reset_Function();
                }
                return;
            }
            else
            {
                m_KbQuery.Input(key.Content.ToString(), ref kbout);
                m_ShowStrokeWord.Text = strStroke + key.Content.ToString();
            }

            m_strResult = Part(kbout.wszKBStringArr, kbout.nKBStringLength);
            EnableKeys(Part(kbout.wszKBEnableArr, kbout.nKBEnableLength));
            ShowPage(0);
        }

        public void NavigateResult_Next()
        {
            if ((m_nPage + 1) * m_ShowWordCollection.Count < m_strResult.Length)
            {
                ShowPage(m_nPage + 1);
            }
        }

        public void NavigateResult_Prev()
        {
            if (m_nPage > 0)
            {
                ShowPage(m_nPage - 1);
            }
        }

        /// <summary>
        /// Types the chosen candidate and starts a new query.
        /// </summary>
        public void SelectWord_Fn(Button btnWord)
        {
            if (btnWord == null || btnWord.Content == null || btnWord.Content.ToString().Length == 0)
            {
                return;
            }
            ((MainKBLayout)Application.Current.MainWindow).SendStrokeWord(btnWord.Content.ToString());
            Reset_Function();
        }

        private static string Part(string str, int length)
        {
            if (str == null)
            {
                return "";
            }
            return str.Substring(0, Math.Max(0, Math.Min(length, str.Length)));
        }

        /// <summary>
        /// Enables the keys whose symbol is in enable (null, when the query could not run: all).
        /// </summary>
        private void EnableKeys(string enable)
        {
            foreach (Button key in m_btnKeys)
            {
                key.IsEnabled = enable == null || enable.IndexOf(key.Content.ToString(), StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        /// <summary>
        /// Shows page nPage of the candidates, e.g. with 10 buttons and 23 candidates page 2 shows
        /// candidates 20-22 and "3/3".
        /// </summary>
        private void ShowPage(int nPage)
        {
            int nPerPage = m_ShowWordCollection.Count;
            int nPages = (m_strResult.Length + nPerPage - 1) / nPerPage;
            m_nPage = nPage;
            for (int i = 0; i < nPerPage; i++)
            {
                Button btnWord = (Button)m_ShowWordCollection[i];
                int nIndex = nPage * nPerPage + i;
                btnWord.Content = nIndex < m_strResult.Length ? m_strResult[nIndex].ToString() : "";
                btnWord.IsEnabled = nIndex < m_strResult.Length;
            }
            m_btnPrev.IsEnabled = nPage > 0;
            m_btnNext.IsEnabled = nPage + 1 < nPages;
            m_ShowWordPage.Text = nPages == 0 ? "" : (nPage + 1) + "/" + nPages;
        }
    }
}
