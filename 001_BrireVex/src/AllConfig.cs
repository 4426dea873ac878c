using System.ComponentModel;
using System.Runtime.Serialization;

namespace BrireVex
{
    /// <summary>
    /// The user's settings: the application resource "AllConfig" (and the settings dialog's copy
    /// "DlgConfig"), saved as Settings.dat by UserDataUtil (DataContract XML). Every property has a
    /// setter, because ObjectCopier copies them all.
    /// </summary>
    [DataContract]
    public class AllConfig : INotifyPropertyChanged
    {
        public enum WritingType
        {
            Single,
            LeftRight,
            Free,
            RFMode
        }

        public enum RecognitionEngineEnum
        {
            ShenZhou,
            HanKang
        }

        /// <summary>
        /// MouseModeMiddleBtnCommand: the middle button works as a mouse button.
        /// </summary>
        public enum MouseMode
        {
            Normal = 0
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, string name)
        {
            field = value;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }


        /// <summary>
        /// Version of the settings' layout; a Settings.dat with another one is replaced by the default.
        /// </summary>
        private int m_SettingVersion = 1;
        [DataMember]
        public int SettingVersion
        {
            get { return m_SettingVersion; }
            set { Set(ref m_SettingVersion, value, "SettingVersion"); }
        }

        /// <summary>
        /// PPMLang.Lang: 1 zhTW, 2 zhCN, 3 en, 4 ja, 5 ko.
        /// </summary>
        private int m_UILang = 1;
        [DataMember]
        public int UILang
        {
            get { return m_UILang; }
            set { Set(ref m_UILang, value, "UILang"); }
        }

        /// <summary>
        /// PPRecognizer.RecogEngine.
        /// </summary>
        private int m_RecogEngine = 0;
        [DataMember]
        public int RecogEngine
        {
            get { return m_RecogEngine; }
            set { Set(ref m_RecogEngine, value, "RecogEngine"); }
        }

        /// <summary>
        /// Output conversion bits (PPRecognizer.TC_SCFlag).
        /// </summary>
        private int m_TurnOnTCSCMode = 4;
        [DataMember]
        public int TurnOnTCSCMode
        {
            get { return m_TurnOnTCSCMode; }
            set { Set(ref m_TurnOnTCSCMode, value, "TurnOnTCSCMode"); }
        }

        private bool m_TurnOnHK = false;
        [DataMember]
        public bool TurnOnHK
        {
            get { return m_TurnOnHK; }
            set { Set(ref m_TurnOnHK, value, "TurnOnHK"); }
        }

        private bool m_TurnOnFullUnicode = false;
        [DataMember]
        public bool TurnOnFullUnicode
        {
            get { return m_TurnOnFullUnicode; }
            set { Set(ref m_TurnOnFullUnicode, value, "TurnOnFullUnicode"); }
        }

        /// <summary>
        /// Character tables (Name_Mapping.ShapeTable bits).
        /// </summary>
        private short m_ShapeMode = 12;
        [DataMember]
        public short ShapeMode
        {
            get { return m_ShapeMode; }
            set { Set(ref m_ShapeMode, value, "ShapeMode"); }
        }

        /// <summary>
        /// Settings were last migrated by this program version.
        /// </summary>
        private int m_NowVersion = 900;
        [DataMember]
        public int NowVersion
        {
            get { return m_NowVersion; }
            set { Set(ref m_NowVersion, value, "NowVersion"); }
        }

        /// <summary>
        /// AutoUpdateType.
        /// </summary>
        private int m_AutoUpdate = 1;
        [DataMember]
        public int AutoUpdate
        {
            get { return m_AutoUpdate; }
            set { Set(ref m_AutoUpdate, value, "AutoUpdate"); }
        }

        private bool m_AutoRun = false;
        [DataMember]
        public bool AutoRun
        {
            get { return m_AutoRun; }
            set { Set(ref m_AutoRun, value, "AutoRun"); }
        }

        private bool m_AutoHideWindow = true;
        [DataMember]
        public bool AutoHideWindow
        {
            get { return m_AutoHideWindow; }
            set { Set(ref m_AutoHideWindow, value, "AutoHideWindow"); }
        }

        private bool m_AutoBackUp = true;
        [DataMember]
        public bool AutoBackUp
        {
            get { return m_AutoBackUp; }
            set { Set(ref m_AutoBackUp, value, "AutoBackUp"); }
        }

        private bool m_NeedShowAIAssistantAd = true;
        [DataMember]
        public bool NeedShowAIAssistantAd
        {
            get { return m_NeedShowAIAssistantAd; }
            set { Set(ref m_NeedShowAIAssistantAd, value, "NeedShowAIAssistantAd"); }
        }

        /// <summary>
        /// PPCommand of the pad's buttons.
        /// </summary>
        private int m_LeftBtnCommand = 0;
        [DataMember]
        public int LeftBtnCommand
        {
            get { return m_LeftBtnCommand; }
            set { Set(ref m_LeftBtnCommand, value, "LeftBtnCommand"); }
        }

        private int m_MiddleBtnCommand = 2;
        [DataMember]
        public int MiddleBtnCommand
        {
            get { return m_MiddleBtnCommand; }
            set { Set(ref m_MiddleBtnCommand, value, "MiddleBtnCommand"); }
        }

        private int m_RightBtnCommand = 1;
        [DataMember]
        public int RightBtnCommand
        {
            get { return m_RightBtnCommand; }
            set { Set(ref m_RightBtnCommand, value, "RightBtnCommand"); }
        }

        /// <summary>
        /// MouseMode, in the pad's mouse mode.
        /// </summary>
        private int m_MouseModeMiddleBtnCommand = 0;
        [DataMember]
        public int MouseModeMiddleBtnCommand
        {
            get { return m_MouseModeMiddleBtnCommand; }
            set { Set(ref m_MouseModeMiddleBtnCommand, value, "MouseModeMiddleBtnCommand"); }
        }

        private bool m_IsMouseMode = false;
        [DataMember]
        public bool IsMouseMode
        {
            get { return m_IsMouseMode; }
            set { Set(ref m_IsMouseMode, value, "IsMouseMode"); }
        }

        /// <summary>
        /// CommonHWPad.UseMode.
        /// </summary>
        private int m_UseExtendVirtualButton = 0;
        [DataMember]
        public int UseExtendVirtualButton
        {
            get { return m_UseExtendVirtualButton; }
            set { Set(ref m_UseExtendVirtualButton, value, "UseExtendVirtualButton"); }
        }

        private int m_UseRFVirtualButton = 0;
        [DataMember]
        public int UseRFVirtualButton
        {
            get { return m_UseRFVirtualButton; }
            set { Set(ref m_UseRFVirtualButton, value, "UseRFVirtualButton"); }
        }

        /// <summary>
        /// Util.PAD_DIRECTION.
        /// </summary>
        private int m_PadDirection = 0;
        [DataMember]
        public int PadDirection
        {
            get { return m_PadDirection; }
            set { Set(ref m_PadDirection, value, "PadDirection"); }
        }

        /// <summary>
        /// Window position; 0,0 is unset.
        /// </summary>
        private int m_MainWinLeft = 0;
        [DataMember]
        public int MainWinLeft
        {
            get { return m_MainWinLeft; }
            set { Set(ref m_MainWinLeft, value, "MainWinLeft"); }
        }

        private int m_MainWinTop = 0;
        [DataMember]
        public int MainWinTop
        {
            get { return m_MainWinTop; }
            set { Set(ref m_MainWinTop, value, "MainWinTop"); }
        }

        private int m_MainWinWidth = 420;
        [DataMember]
        public int MainWinWidth
        {
            get { return m_MainWinWidth; }
            set { Set(ref m_MainWinWidth, value, "MainWinWidth"); }
        }

        private int m_UseBubbleToolbar = 0;
        [DataMember]
        public int UseBubbleToolbar
        {
            get { return m_UseBubbleToolbar; }
            set { Set(ref m_UseBubbleToolbar, value, "UseBubbleToolbar"); }
        }

        private bool m_UseTranslation = false;
        [DataMember]
        public bool UseTranslation
        {
            get { return m_UseTranslation; }
            set { Set(ref m_UseTranslation, value, "UseTranslation"); }
        }

        /// <summary>
        /// 1 half-width symbols, else full-width.
        /// </summary>
        private int m_UseHalfShape = 0;
        [DataMember]
        public int UseHalfShape
        {
            get { return m_UseHalfShape; }
            set { Set(ref m_UseHalfShape, value, "UseHalfShape"); }
        }

        private bool m_UseWritingPad = false;
        [DataMember]
        public bool UseWritingPad
        {
            get { return m_UseWritingPad; }
            set { Set(ref m_UseWritingPad, value, "UseWritingPad"); }
        }

        private bool m_UseRelatedWords = true;
        [DataMember]
        public bool UseRelatedWords
        {
            get { return m_UseRelatedWords; }
            set { Set(ref m_UseRelatedWords, value, "UseRelatedWords"); }
        }

        private bool m_Gestures = true;
        [DataMember]
        public bool Gestures
        {
            get { return m_Gestures; }
            set { Set(ref m_Gestures, value, "Gestures"); }
        }

        private bool m_MultiRecog = true;
        [DataMember]
        public bool MultiRecog
        {
            get { return m_MultiRecog; }
            set { Set(ref m_MultiRecog, value, "MultiRecog"); }
        }

        private bool m_IsWindows8 = false;
        [DataMember]
        public bool IsWindows8
        {
            get { return m_IsWindows8; }
            set { Set(ref m_IsWindows8, value, "IsWindows8"); }
        }

        private bool m_IsNotWindow8 = true;
        [DataMember]
        public bool IsNotWindow8
        {
            get { return m_IsNotWindow8; }
            set { Set(ref m_IsNotWindow8, value, "IsNotWindow8"); }
        }

        private PronRelatedWord.PinyinType m_PronPinyinType = PronRelatedWord.PinyinType.Phonetic;
        [DataMember]
        public PronRelatedWord.PinyinType PronPinyinType
        {
            get { return m_PronPinyinType; }
            set { Set(ref m_PronPinyinType, value, "PronPinyinType"); }
        }

        /// <summary>
        /// PPWRCTRL.PPPenType.
        /// </summary>
        private int m_PenType = 0;
        [DataMember]
        public int PenType
        {
            get { return m_PenType; }
            set { Set(ref m_PenType, value, "PenType"); }
        }

        private PPWRCTRL.PEN_STYLE m_penStyle = new PPWRCTRL.PEN_STYLE { iPenWidth = 4 };
        [DataMember]
        public PPWRCTRL.PEN_STYLE penStyle
        {
            get { return m_penStyle; }
            set { Set(ref m_penStyle, value, "penStyle"); }
        }

        /// <summary>
        /// penStyle's width, for the settings dialog's binding; saved within penStyle.
        /// </summary>
        public int PenWidth
        {
            get { return m_penStyle.iPenWidth; }
            set { Set(ref m_penStyle.iPenWidth, value, "PenWidth"); }
        }

        /// <summary>
        /// Pause after the last stroke before recognition, in ms.
        /// </summary>
        private int m_RecogTimeout = 300;
        [DataMember]
        public int RecogTimeout
        {
            get { return m_RecogTimeout; }
            set { Set(ref m_RecogTimeout, value, "RecogTimeout"); }
        }

        private WritingType m_FullScreenWritingType = WritingType.Free;
        [DataMember]
        public WritingType FullScreenWritingType
        {
            get { return m_FullScreenWritingType; }
            set { Set(ref m_FullScreenWritingType, value, "FullScreenWritingType"); }
        }

        private WritingType m_WritingPadWritingType = WritingType.LeftRight;
        [DataMember]
        public WritingType WritingPadWritingType
        {
            get { return m_WritingPadWritingType; }
            set { Set(ref m_WritingPadWritingType, value, "WritingPadWritingType"); }
        }

        /// <summary>
        /// Set as a copy, so the settings dialog's copy (ObjectCopier.CopyProperties) holds its own.
        /// </summary>
        private RecogConfig m_recogConfig = new RecogConfig();
        [DataMember]
        public RecogConfig recogConfig
        {
            get { return m_recogConfig; }
            set { Set(ref m_recogConfig, ObjectCopier.Clone(value), "recogConfig"); }
        }

        /// <summary>
        /// 0 is no sound; the others play Sounds/PenSound{n}.wav (PenSoundLocation follows).
        /// </summary>
        private int m_PenSound = 0;
        [DataMember]
        public int PenSound
        {
            get { return m_PenSound; }
            set
            {
                Set(ref m_PenSound, value, "PenSound");
                PenSoundLocation = "Sounds/PenSound" + value + ".wav";
            }
        }

        /// <summary>
        /// Relative pack URI of the pen sound.
        /// </summary>
        private string m_PenSoundLocation = "Sounds/PenSound0.wav";
        [DataMember]
        public string PenSoundLocation
        {
            get { return m_PenSoundLocation; }
            set { Set(ref m_PenSoundLocation, value, "PenSoundLocation"); }
        }
    }

    /// <summary>
    /// What the recognizer is given besides the strokes: the recognition modes, the character
    /// written before (context) and the resolution of the writing area.
    /// </summary>
    [DataContract]
    [System.Serializable]
    public class RecogConfig
    {
        [DataMember]
        public bool RecogChinese { get; set; } = true;
        [DataMember]
        public bool RecogEnglish { get; set; } = true;
        [DataMember]
        public bool RecogNumber { get; set; } = true;
        [DataMember]
        public bool RecogSymbol { get; set; } = true;
        [DataMember]
        public bool RecogJapanese { get; set; } = false;
        [DataMember]
        public char PrevChar { get; set; }
        [DataMember]
        public int ResolutionWidth { get; set; }
        [DataMember]
        public int ResolutionHeight { get; set; }
    }
}
