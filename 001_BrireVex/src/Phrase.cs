/*
 * Bindable phrase entry holding the phrase text and an integer PhraseDB value, raising
 * PropertyChanged when either one changes.
 */
using System.ComponentModel;

namespace BrireVex
{
    public class Phrase : INotifyPropertyChanged
    {
        private string lpPhrase;
        private int nPhraseDB;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        public string PhraseString //Phrase string
        {
            get { return this.lpPhrase; }
            set
            {
                // Assigning the current value returns early, so no change event fires; PhraseDB's
                // setter keeps the same rule. Strings are compared by content.
                if (this.lpPhrase == value) return;
                this.lpPhrase = value;
                this.Notify("PhraseString");
            }
        }

        public int PhraseDB
        {
            get { return this.nPhraseDB; }
            set
            {
                if (this.nPhraseDB == value) return;
                this.nPhraseDB = value;
                this.Notify("PhraseDB");
            }
        }
    }
}
