using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrireVex
{
    /// <summary>
    /// Raised by SentenceWordList when an item is selected: its recognition result, or its text when
    /// it has none (both null and index -1 when nothing is selected).
    /// </summary>
    public class ItemSelectedEventArgs : RoutedEventArgs
    {
        public WordRecogResult RecognizeResult;
        public string PureString;
        public int SelectedIndex;

        public ItemSelectedEventArgs(RoutedEvent re, WordRecogResult recognizeResult, string pureString, int selectedIndex)
        {
            RoutedEvent = re;
            RecognizeResult = recognizeResult;
            PureString = pureString;
            SelectedIndex = selectedIndex;
        }
    }

    /// <summary>
    /// The sentence being written (the main window's MultiWordList): one check box per recognized
    /// word, or per character of text added without a recognition result, at most
    /// MAX_ITEM_COUNT. One item is selected (checked); new results go in after it. Everything in
    /// the list has been typed into the application, so while it holds anything (insert mode) a
    /// change is made by erasing and typing it again.
    /// </summary>
    public class SentenceWordList : WordCtrlWithCheckBox
    {
        /// <summary>
        /// As many items as the pen's six sentence areas and the send buffer hold.
        /// </summary>
        public const int MAX_ITEM_COUNT = 6;

        public static readonly RoutedEvent ItemsSelectedEvent =
            EventManager.RegisterRoutedEvent("ItemsSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SentenceWordList));

        private static readonly Brush g_HoverBrush = Brushes.Gold;
        private readonly StackPanel m_Panel = new StackPanel { Orientation = Orientation.Horizontal };
        private List<CheckBoxWithRecogResult> m_Items = new List<CheckBoxWithRecogResult>();
        private int m_nSelect = -1;
        private int m_nUndetermineIndex;
        private int m_nUndetermineCount;

        public SentenceWordList()
        {
            Content = m_Panel;
        }

        public event RoutedEventHandler ItemsSelected
        {
            add { AddHandler(ItemsSelectedEvent, value); }
            remove { RemoveHandler(ItemsSelectedEvent, value); }
        }

        #region items

        private static string TextOf(WordRecogResult result)
        {
            if (result == null || result.word == null || result.word.Length == 0)
            {
                return "";
            }
            int count = result.taskType == (int)PPRecognizer.ResultType.MULTI ? Math.Min((int)result.counter, result.word.Length) : 1;
            return new string(result.word.Take(count).Select(w => (char)w).ToArray());
        }

        private CheckBoxWithRecogResult NewItem(WordRecogResult result, string text)
        {
            CheckBoxWithRecogResult item = new CheckBoxWithRecogResult { RecogResult = result, Content = text, Margin = new Thickness(2, 0, 2, 0) };
            item.Click += (sender, e) => SelectedItemAtIndex(m_Items.IndexOf((CheckBoxWithRecogResult)sender));
            return item;
        }

        private void Insert(int index, IEnumerable<CheckBoxWithRecogResult> items)
        {
            m_Items.InsertRange(index, items);
            Refresh();
        }

        private void RemoveRange(int index, int count)
        {
            m_Items.RemoveRange(index, count);
            Refresh();
        }

        /// <summary>
        /// Shows the items, checking the selected one only.
        /// </summary>
        private void Refresh()
        {
            m_Panel.Children.Clear();
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].IsChecked = i == m_nSelect;
                m_Items[i].ClearValue(BackgroundProperty);
                m_Panel.Children.Add(m_Items[i]);
            }
        }

        private void Select(int index, bool bSync)
        {
            m_nSelect = index;
            Refresh();
            if (bSync)
            {
                CheckBoxWithRecogResult item = index >= 0 ? m_Items[index] : null;
                RaiseEvent(new ItemSelectedEventArgs(ItemsSelectedEvent, item == null ? null : item.RecogResult,
                    item == null || item.RecogResult != null ? null : item.Content.ToString(), index));
            }
        }

        /// <summary>
        /// Where new items go: after the selected one, else at the end.
        /// </summary>
        private int InsertPosition
        {
            get { return m_nSelect >= 0 ? m_nSelect + 1 : m_Items.Count; }
        }

        /// <summary>
        /// The new results go in after the selection, the last of them becomes selected, and they
        /// stay undetermined (UndoUndeterminedContent) until the next ones.
        /// </summary>
        private void InsertResults(IList<WordRecogResult> results)
        {
            int index = InsertPosition;
            Insert(index, results.Select(r => NewItem(r, TextOf(r))));
            m_nUndetermineIndex = index;
            m_nUndetermineCount = results.Count;
            Select(index + results.Count - 1, true);
        }

        #endregion

        public override void SetRecogResult(RecogResultStructEx recogResults)
        {
            InsertResults(recogResults.RecogResults.Take(recogResults.counter).ToList());
        }

        public override void SetRecogResult(WordRecogResult recogResult)
        {
            InsertResults(new[] { recogResult });
        }

        public override void SetSelectionRecogResult(WordRecogResult recogResult)
        {
            if (m_nSelect >= 0)
            {
                m_Items[m_nSelect].RecogResult = recogResult;
                m_Items[m_nSelect].Content = TextOf(recogResult);
            }
        }

        public override void UndoRecogResultWithCheckBox(RecallRecogResultData recogResultWithCheckBox)
        {
            if (recogResultWithCheckBox == null)
            {
                return;
            }
            m_Items = new List<CheckBoxWithRecogResult>(recogResultWithCheckBox.recogResultWithCheckbox);
            m_nUndetermineIndex = recogResultWithCheckBox.UndetermineIndex;
            m_nUndetermineCount = recogResultWithCheckBox.UndetermineCount;
            Select(recogResultWithCheckBox.SelectIndex, true);
        }

        public override void SetSelectionPureText(string outputText)
        {
            if (m_nSelect >= 0)
            {
                m_Items[m_nSelect].RecogResult = null;
                m_Items[m_nSelect].Content = outputText;
            }
            else
            {
                Insert(m_Items.Count, new[] { NewItem(null, outputText) });
                Select(m_Items.Count - 1, false);
            }
        }

        /// <summary>
        /// One item per character after the selection; select2blank leaves nothing selected (the
        /// next word goes at the end), else the last of them is selected.
        /// </summary>
        public override void AppendSelectionPureText(string outputText, bool select2blank = true)
        {
            int index = InsertPosition;
            Insert(index, outputText.Select(c => NewItem(null, c.ToString())));
            Select(select2blank ? -1 : index + outputText.Length - 1, false);
        }

        public override bool RemoveSelection()
        {
            if (m_nSelect < 0)
            {
                return false;
            }
            int index = m_nSelect;
            RemoveRange(index, 1);
            Select(Math.Min(index, m_Items.Count) - 1, true);
            return true;
        }

        public override bool CanSplit()
        {
            return m_nSelect >= 0 && m_Items[m_nSelect].Content.ToString().Length > 1;
        }

        public override bool CanMerge()
        {
            return m_nSelect >= 0 && m_nSelect + 1 < m_Items.Count;
        }

        public override void MergeSelectionAndNext()
        {
            if (!CanMerge())
            {
                return;
            }
            string text = m_Items[m_nSelect].Content.ToString() + m_Items[m_nSelect + 1].Content;
            int index = m_nSelect;
            RemoveRange(index, 2);
            Insert(index, new[] { NewItem(null, text) });
            Select(index, true);
        }

        public override void SplitSelection()
        {
            if (!CanSplit())
            {
                return;
            }
            string text = m_Items[m_nSelect].Content.ToString();
            int index = m_nSelect;
            RemoveRange(index, 1);
            Insert(index, text.Select(c => NewItem(null, c.ToString())));
            Select(index, true);
        }

        /// <summary>
        /// The selected item (and, for a merge, the next one) is replaced by the new results.
        /// </summary>
        public override bool SetSplitMergeResult(RecogResultStructEx recogResults, SplitMergeType type)
        {
            if (m_nSelect < 0)
            {
                return false;
            }
            int index = m_nSelect;
            RemoveRange(index, type == SplitMergeType.Merge && index + 1 < m_Items.Count ? 2 : 1);
            m_nSelect = index - 1;
            InsertResults(recogResults.RecogResults.Take(recogResults.counter).ToList());
            return true;
        }

        public override WordRecogResult GetSelectionWordRecogResult()
        {
            return m_nSelect >= 0 ? m_Items[m_nSelect].RecogResult : null;
        }

        public override bool SelectedPrevItem()
        {
            if (m_nSelect <= 0)
            {
                return false;
            }
            Select(m_nSelect - 1, true);
            return true;
        }

        public override void SelectLast(bool bSync = true)
        {
            if (m_Items.Count > 0)
            {
                Select(m_Items.Count - 1, bSync);
            }
        }

        public override RecallRecogResultData GetUndoData()
        {
            return new RecallRecogResultData
            {
                recogResultWithCheckbox = new List<CheckBoxWithRecogResult>(m_Items),
                SelectIndex = m_nSelect,
                UndetermineIndex = m_nUndetermineIndex,
                UndetermineCount = m_nUndetermineCount
            };
        }

        /// <summary>
        /// The text up to and with the selected item (all of it when nothing is selected or bGetAll).
        /// </summary>
        public override string GetSelectionStringFromBegin(bool bGetAll = false)
        {
            int count = bGetAll || m_nSelect < 0 ? m_Items.Count : m_nSelect + 1;
            return string.Concat(m_Items.Take(count).Select(item => item.Content.ToString()));
        }

        public override string GetContent()
        {
            return GetSelectionStringFromBegin(true);
        }

        public override string GetCharContent()
        {
            return GetSelectionStringFromBegin(true);
        }

        public override bool IsInsertMode()
        {
            return m_Items.Count > 0;
        }

        public override void ClearContent()
        {
            m_Items.Clear();
            m_nUndetermineIndex = 0;
            m_nUndetermineCount = 0;
            Select(-1, false);
        }

        /// <summary>
        /// Removes the words of the last recognition; false when there are none.
        /// </summary>
        public override bool UndoUndeterminedContent()
        {
            if (m_nUndetermineCount == 0 || m_nUndetermineIndex + m_nUndetermineCount > m_Items.Count)
            {
                return false;
            }
            RemoveRange(m_nUndetermineIndex, m_nUndetermineCount);
            m_nUndetermineCount = 0;
            Select(m_nUndetermineIndex - 1, true);
            return true;
        }

        /// <summary>
        /// Highlights item index (the pen is over its area) and gives its text and its place and
        /// size on the screen, in pixels, for the tip window.
        /// </summary>
        public bool MouseHoverItemAtIndex(int index, ref string strHover, ref Point point, ref Point size)
        {
            if (index < 0 || index >= m_Items.Count)
            {
                return false;
            }
            Refresh();
            CheckBoxWithRecogResult item = m_Items[index];
            item.Background = g_HoverBrush;
            strHover = item.Content.ToString();
            point = item.PointToScreen(new Point(0, 0));
            size = new Point(item.ActualWidth * Util.dpiXRatio, item.ActualHeight * Util.dpiYRatio);
            return true;
        }

        public void SelectedItemAtIndex(int index)
        {
            if (index >= 0 && index < m_Items.Count)
            {
                Select(index, true);
            }
        }

        /// <summary>
        /// Keeps the newest MAX_ITEM_COUNT items; the older ones stay typed in the application.
        /// </summary>
        public void CheckBufSizeAndRemove()
        {
            int extra = m_Items.Count - MAX_ITEM_COUNT;
            if (extra <= 0)
            {
                return;
            }
            m_Items.RemoveRange(0, extra);
            m_nUndetermineIndex = Math.Max(0, m_nUndetermineIndex - extra);
            Select(Math.Max(-1, m_nSelect - extra), false);
        }
    }
}
