/*
 * Holds the bindable item shown on a word button, a list type for those items, and a converter
 * that picks one character out of a word string for a button's content. Phrase raises
 * PropertyChanged only when its value actually changes, and the converter takes its character
 * index from the binding parameter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.ComponentModel;

namespace BrireVex
{
    internal class WordButtonModal : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        public WordButtonModal(string phrase)
        {
            this.Phrase = phrase;
        }

        private string phrase;
        public string Phrase
        {
            get { return phrase; }
            set
            {
                // Equal values are skipped, so writing back the same string raises no change
                // event.
                if (phrase != value)
                {
                    phrase = value;
                    Notify("Phrase");
                }
            }
        }
    }

    class WordPhrase : List<WordButtonModal>
    {
        public WordPhrase()
        {
        }
    }

    // *****************************************
    // Word String To Button Content Converter
    // *****************************************
    class WordStringToButtonContentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string wordPhrase = (string)value;
            // The parameter is parsed as an integer index; a binding passes e.g. "1" to pick the
            // second character.
            int wordParameter = int.Parse(parameter.ToString());

            // An index past the end yields null: for "abc", parameter 3 returns null while 1
            // returns 'b'.
            if (wordParameter >= wordPhrase.Length)
                return null;

            return wordPhrase[wordParameter];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the converter parameter unchanged instead of rebuilding anything from the
            // value.
            return parameter;
        }
    }
}
