/*
 * Holds the colours, brushes and styles of the active theme as change-notifying properties;
 * MainKBLayout fetches an instance as the notifyComponent resource and overwrites some of them for
 * the ppensb and epaper styles. Each setter stores the value and raises PropertyChanged only when
 * it differs. Several getters build or look up a default on first read when the field is null, so
 * values that are never set still resolve to the ppjr look.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace SolteRen
{
    internal class NotifyUIStyle : INotifyPropertyChanged
    {
        /// <summary>
        /// The default is white. The ppensb style sets black, and the epaper style sets its own
        /// colour.
        /// </summary>
        Color _colorForegroundCanvas = Color.FromRgb(255,255,255);
        public Color rgbForegroundCanvas
        {
            get
            {
                return _colorForegroundCanvas;
            }
            set
            {
                // Color compares by value, so assigning the same colour raises no event.
                if (_colorForegroundCanvas == value)
                    return;
                _colorForegroundCanvas = value;
                Notify("rgbForegroundCanvas");
            }
        }

        Color _colorDisableForegroundCanvas = Color.FromRgb(84, 85, 85);
        public Color rgbDisableForegroundCanvas
        {
            get
            {
                return _colorDisableForegroundCanvas;
            }
            set
            {
                if (_colorDisableForegroundCanvas == value)
                    return;
                _colorDisableForegroundCanvas = value;
                Notify("rgbDisableForegroundCanvas");
            }
        }

        Brush _candidateForegroundBrush;
        public Brush CandidateForegroundBrush
        {
            get
            {
                // The default is created lazily and without a notification. Setting null and then
                // reading recreates the default.
                if (_candidateForegroundBrush == null) _candidateForegroundBrush = new SolidColorBrush(Colors.Black);
                return _candidateForegroundBrush;
            }
            set
            {
                // For brushes and styles this is a reference comparison, so an equal but separate
                // brush object still raises the event.
                if (_candidateForegroundBrush == value)
                    return;
                _candidateForegroundBrush = value;
                Notify("CandidateForegroundBrush");
            }
        }

        Brush _candidateDisableForeground;
        public Brush CandidateDisableForeground
        {
            get
            {
                if (_candidateDisableForeground == null) _candidateDisableForeground = new SolidColorBrush(Color.FromRgb(190, 190, 190));
                return _candidateDisableForeground;
            }
            set
            {
                if (_candidateDisableForeground == value)
                    return;
                _candidateDisableForeground = value;
                Notify("CandidateDisableForeground");
            }
        }

        Brush _candidatePressedBackground;
        public Brush CandidatePressedBackground
        {
            get
            {
                // The as cast yields null if the resource is not a LinearGradientBrush; the getter
                // then returns null and looks it up again on the next read.
                if (_candidatePressedBackground == null) _candidatePressedBackground = Application.Current.FindResource("ppjr_ppensb_candidate_pressed_background") as LinearGradientBrush;
                return _candidatePressedBackground;
            }
            set
            {
                if (_candidatePressedBackground == value)
                    return;
                _candidatePressedBackground = value;
                Notify("CandidatePressedBackground");
            }
        }

        Brush _candidateHoverBorder;
        public Brush CandidateHoverBorder
        {
            get
            {
                if (_candidateHoverBorder == null) _candidateHoverBorder = new SolidColorBrush(Color.FromRgb(199, 140, 0));
                return _candidateHoverBorder;
            }
            set
            {
                if (_candidateHoverBorder == value)
                    return;
                _candidateHoverBorder = value;
                Notify("CandidateHoverBorder");
            }
        }

        Brush _background=null;
        public Brush MainBackground
        {
            get
            {
                if (_background == null) _background = Application.Current.FindResource("ppjr_background") as LinearGradientBrush;
                return _background;
            }
            set
            {
                if (_background == value)
                    return;
                _background = value;
                Notify("MainBackground");
            }
        }

        Brush _displaybackground = null;
        public Brush Display_Word_Background_MouseNormal
        {
            get
            {
                if (_displaybackground == null) _displaybackground = Application.Current.FindResource("ppjr_display_word_background_mousenormal") as LinearGradientBrush;
                return _displaybackground;
            }
            set
            {
                if (_displaybackground == value)
                    return;
                _displaybackground = value;
                Notify("Display_Word_Background_MouseNormal");
            }
        }

        Style _toggleBtnStyle = null;
        public Style ToggleButtonStyle
        {
            get
            {
                if (_toggleBtnStyle == null)
                {
                    
                    // The style is looked up in application resources on first read, so a ppensb
                    // or epaper style assigned before that read replaces it without the lookup
                    // ever running.
                    _toggleBtnStyle = Application.Current.FindResource("PPjr_ToggleStyle") as Style;
                }
                return _toggleBtnStyle;
            }
            set
            {
                if (_toggleBtnStyle == value)
                    return;
                _toggleBtnStyle = value;
                Notify("ToggleButtonStyle");
            }
        }

        Style _inputBtnStyle = null;
        public Style InputButtonStyle
        {
            get
            {
                if (_inputBtnStyle == null)
                {
                    _inputBtnStyle = Application.Current.FindResource("PPjr_InformButton") as Style;
                }
                return _inputBtnStyle;
            }
            set
            {
                if (_inputBtnStyle == value)
                    return;
                _inputBtnStyle = value;
                Notify("InputButtonStyle");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Bindings only update when propName matches the property name exactly, so a renamed
        /// property needs its string changed too.
        /// </summary>
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));

        }
    }
 
}
