using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrireVex
{
    /// <summary>
    /// A row of word buttons, one per character of WordString ('\0' is an empty slot, '\n' ends a
    /// group and shows nothing), after a header button. A word button raises ButtonClick with its
    /// index, the header raises HeaderClick. When its DataContext is a list of phrases that follow
    /// FrontWord, it shows the last character of each.
    /// </summary>
    public partial class WordButtonList : UserControl
    {
        public static readonly RoutedEvent ButtonClickEvent =
            EventManager.RegisterRoutedEvent("ButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WordButtonList));

        public static readonly RoutedEvent HeaderClickEvent =
            EventManager.RegisterRoutedEvent("HeaderClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WordButtonList));

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(WordButtonList));

        public class WordButtonEventArgs : RoutedEventArgs
        {
            public int index;

            public WordButtonEventArgs(RoutedEvent re, int index)
            {
                this.RoutedEvent = re;
                this.index = index;
            }
        }

        private static readonly Brush g_HighLightBrush = Brushes.Gold;
        private string m_strWordString = "";
        private char m_FrontWord;
        private int m_nLastIndex = -1;
        private Button m_btnHighLight;

        public WordButtonList()
        {
            InitializeComponent();
            DataContextChanged += WordButtonList_DataContextChanged;
        }

        public event RoutedEventHandler ButtonClick
        {
            add { AddHandler(ButtonClickEvent, value); }
            remove { RemoveHandler(ButtonClickEvent, value); }
        }

        public event RoutedEventHandler HeaderClick
        {
            add { AddHandler(HeaderClickEvent, value); }
            remove { RemoveHandler(HeaderClickEvent, value); }
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// One word button per character.
        /// </summary>
        public string WordString
        {
            get { return m_strWordString; }
            set
            {
                m_strWordString = value ?? "";
                m_nLastIndex = -1;
                m_btnHighLight = null;
                itemsWords.ItemsSource = m_strWordString.Select(c => c == '\0' || c == '\n' ? "" : c.ToString()).ToList();
            }
        }

        /// <summary>
        /// The character the related words follow, shown in the header.
        /// </summary>
        public char FrontWord
        {
            get { return m_FrontWord; }
            set
            {
                m_FrontWord = value;
                Header = value.ToString();
            }
        }

        private void WordButtonList_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            IEnumerable<Phrase> phrases = e.NewValue as IEnumerable<Phrase>;
            if (phrases != null)
            {
                WordString = new string(phrases.Select(p => string.IsNullOrEmpty(p.PhraseString) ? '\0' : p.PhraseString[p.PhraseString.Length - 1]).ToArray());
            }
            else if (e.NewValue == null && e.OldValue is IEnumerable<Phrase>)
            {
                WordString = "";
            }
        }

        private void Header_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(HeaderClickEvent));
        }

        private void Word_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject container = itemsWords.ContainerFromElement((DependencyObject)sender);
            int index = itemsWords.ItemContainerGenerator.IndexFromContainer(container);
            if (index >= 0 && IsWord(index))
            {
                RaiseEvent(new WordButtonEventArgs(ButtonClickEvent, index));
            }
        }

        private bool IsWord(int index)
        {
            return index < m_strWordString.Length && m_strWordString[index] != '\0' && m_strWordString[index] != '\n';
        }

        private Button GetButton(int index)
        {
            ContentPresenter container = itemsWords.ItemContainerGenerator.ContainerFromIndex(index) as ContentPresenter;
            if (container == null || VisualTreeHelper.GetChildrenCount(container) == 0)
            {
                return null;
            }
            return VisualTreeHelper.GetChild(container, 0) as Button;
        }

        /// <summary>
        /// Highlights word button index (the pen is over it) and gives its character and its place
        /// and size on the screen, in pixels, for the tip window.
        /// </summary>
        public bool SetHighLightStatus(int index, ref string strWord, ref Point point, ref Point size)
        {
            if (m_btnHighLight != null)
            {
                m_btnHighLight.ClearValue(Button.BackgroundProperty);
                m_btnHighLight = null;
            }
            Button button = index >= 0 && IsWord(index) ? GetButton(index) : null;
            if (button == null)
            {
                return false;
            }
            button.Background = g_HighLightBrush;
            m_btnHighLight = button;
            // Scrolled into the row before its place is read.
            button.BringIntoView();
            UpdateLayout();
            strWord = m_strWordString[index].ToString();
            point = button.PointToScreen(new Point(0, 0));
            size = new Point(button.ActualWidth * Util.dpiXRatio, button.ActualHeight * Util.dpiYRatio);
            return true;
        }

        /// <summary>
        /// The next SendNext starts again at its first word.
        /// </summary>
        public void ResetLastWord()
        {
            m_nLastIndex = -1;
        }

        /// <summary>
        /// Clicks the next word: the one at index the first time, then each following word in turn
        /// (skipping empty slots), until ResetLastWord.
        /// </summary>
        public void SendNext(int index)
        {
            if (!m_strWordString.Any(c => c != '\0' && c != '\n'))
            {
                return;
            }
            int next = m_nLastIndex < 0 ? index % m_strWordString.Length : (m_nLastIndex + 1) % m_strWordString.Length;
            while (!IsWord(next))
            {
                next = (next + 1) % m_strWordString.Length;
            }
            m_nLastIndex = next;
            GetButton(next)?.BringIntoView();
            RaiseEvent(new WordButtonEventArgs(ButtonClickEvent, next));
        }
    }
}
