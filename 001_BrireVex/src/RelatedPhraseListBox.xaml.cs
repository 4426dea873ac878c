using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrireVex
{
    /// <summary>
    /// The related phrases (its DataContext, an ObservableCollection of Phrase), like
    /// SendWordListBox: pressing a phrase raises ItemClick with its index.
    /// </summary>
    public partial class RelatedPhraseListBox : UserControl
    {
        public static readonly RoutedEvent ItemClickEvent =
            EventManager.RegisterRoutedEvent("ItemClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RelatedPhraseListBox));

        public class ItemDownEventArgs : RoutedEventArgs
        {
            public int index;

            public ItemDownEventArgs(RoutedEvent re, int index)
            {
                this.RoutedEvent = re;
                this.index = index;
            }
        }

        public RelatedPhraseListBox()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler ItemClick
        {
            add { AddHandler(ItemClickEvent, value); }
            remove { RemoveHandler(ItemClickEvent, value); }
        }

        private void ListItem_LeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int index = listbox1.Items.IndexOf(((TextBlock)sender).DataContext);
            RaiseEvent(new ItemDownEventArgs(ItemClickEvent, index));
        }
    }
}
