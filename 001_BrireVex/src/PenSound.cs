/*
 * View-model types for a list of pen sound choices, each pairing a display name with an integer
 * value.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;

#region PenSound
namespace BrireVex
{
    class PenSound
    {
        /// <summary>
        /// Returns a new, empty list on each call; nothing is added here.
        /// </summary>
        public PenSoundList LoadData()
        {
            PenSoundList penSoundList= new PenSoundList();
            return penSoundList;
        }
    };

    class PenSoundData : INotifyPropertyChanged
    {
        public PenSoundData(string name, int value)
        {
            this.DisplayName = name;
            this.value = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        private string _DisplayName;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the name is unchanged.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this._DisplayName;
            }
            set
            {
                this._DisplayName = value;
                this.NotifyPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Unlike DisplayName, changes here raise no notification.
        /// </summary>
        public int value { get; set; }
    }

    class PenSoundList : ObservableCollection<PenSoundData>
    {
    }
}
#endregion PenSound
