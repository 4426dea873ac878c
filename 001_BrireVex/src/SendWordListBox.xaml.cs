using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrireVex
{
    /// <summary>
    /// Interaction logic for SendWordListBox.xaml
    /// </summary>
    public partial class SendWordListBox : UserControl, INotifyPropertyChanged
    {
        public static readonly RoutedEvent ItemClickEvent =
            EventManager.RegisterRoutedEvent("ItemClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SendWordListBox));

        public static readonly RoutedEvent ScrollbarMouseDownEvent =
            EventManager.RegisterRoutedEvent("ScrollbarMouseDown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SendWordListBox));

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        public class ItemDownEventArgs : RoutedEventArgs
        {
            public int index;

            public ItemDownEventArgs(RoutedEvent re, int index)
            {
                this.RoutedEvent = re;
                this.index = index;
            }
        }

        public SendWordListBox()
        {
            InitializeComponent();

            // Passing true means this runs even after the ListBox or its scrollbar has marked the
            // event handled. Without it, this handler would never see those clicks. It fires for
            // any mouse down inside listbox1.
            listbox1.AddHandler(MouseDownEvent, new MouseButtonEventHandler(Scrollbar_MouseDown), true);
        }

        // Declare the event.
        public event RoutedEventHandler ItemClick
        {
            add { AddHandler(ItemClickEvent, value); }
            remove { RemoveHandler(ItemClickEvent, value); }
        }

        public event RoutedEventHandler ScrollbarMouseDown
        {
            add { AddHandler(ScrollbarMouseDownEvent, value); }
            remove { RemoveHandler(ScrollbarMouseDownEvent, value); }
        }

        /// <summary>
        /// Reports the position of the first string equal to the clicked text, so duplicates map to
        /// the first match and no match gives -1. DataContext must be a List&lt;string&gt;.
        /// Otherwise the cast throws, the error is only traced, and no event is raised.
        /// </summary>
        private void ListItem_LeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBlock tb = (TextBlock)sender;
                int iIndex = 0;
                int iTargetIndex = -1;

                foreach (string tt in (List<string>)listbox1.DataContext)
                {
                    if (tt.Equals(tb.Text))
                    {
                        iTargetIndex = iIndex;
                        break;
                    }
                    iIndex++;
                }
                // Handlers must cast RoutedEventArgs to ItemDownEventArgs to read the index.
                RaiseEvent(new ItemDownEventArgs(ItemClickEvent, iTargetIndex));
            }
            catch (Exception exception)
            {
                MyTracer.WriteLine(exception.Message, false);
            }
        }

        private void ResetIndex()
        {
            listbox1.SelectedIndex = 0;
            listbox1.ScrollIntoView(listbox1.SelectedItem);
        }

        private delegate void SetSelectedItemDelegate();

        private void SetSelectedItem()
        {
            listbox1.SelectedIndex = 0;
            listbox1.ScrollIntoView(listbox1.SelectedItem);
        }

        private void listbox1_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Need to reset the view to beginning after data has changed.
            // Once datacontext is set, the reset-index operation must be delayed to next refresh cycle.
            listbox1.Items.Dispatcher.BeginInvoke(new SetSelectedItemDelegate(SetSelectedItem), null);
        }

        private void Scrollbar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(ScrollbarMouseDownEvent));
        }
    }
}
