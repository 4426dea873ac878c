/*
 * Holds each UI string as a property backed by a private field that starts as "", so a bound
 * control shows blank text until a value is assigned. Each setter goes through Set, which stores
 * the value and raises PropertyChanged with the property's name, so WPF bindings refresh when the
 * strings change at run time. Combo-box lists are fixed-size arrays of NameItem, created once per
 * instance. The arrays are never replaced; only each item's Name changes, and each item raises its
 * own notification.
 */
using System.ComponentModel;

namespace BrireVex
{
    /// <summary>
    /// The UI strings the windows bind to: the application resource "Lang", filled by
    /// PPMLang.SetLang in the chosen UI language. Each property notifies its bindings when it is
    /// set.
    /// </summary>
    public class PPI18N : INotifyPropertyChanged
    {
        /// <summary>
        /// An entry of a list shown in a combo box (pad button commands, timeouts, pen sounds).
        /// </summary>
        public class NameItem : INotifyPropertyChanged
        {
            /// <summary>
            /// Starts as "" rather than null, so an entry whose Name was never assigned shows as
            /// blank text.
            /// </summary>
            private string m_Name = "";
            /// <summary>
            /// NameItem has its own PropertyChanged, so renaming one entry refreshes only what is
            /// bound to that item; the array that holds it raises nothing.
            /// </summary>
            public string Name
            {
                get { return m_Name; }
                // Every assignment raises the event, even when the new text equals the old one; a
                // null value is stored as given.
                set
                {
                    m_Name = value;
                    // With no listener the event is null, and invoking it would throw
                    // NullReferenceException; the check skips raising until something has
                    // subscribed.
                    if (PropertyChanged != null)
                    {
                        // The literal "Name" must equal the property's name, because listeners
                        // match the change by that string; renaming the property without changing
                        // the literal leaves the list text stale.
                        PropertyChanged(this, new PropertyChangedEventArgs("Name"));
                    }
                }
            }

            /// <summary>
            /// Its listeners are whatever binds to Name, in practice WPF's binding engine through
            /// INotifyPropertyChanged.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// One event serves every string property of the class; listeners tell the properties apart
        /// by PropertyName, which Set fills in.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value through the ref parameter, so the caller's own backing field changes,
        /// then raises PropertyChanged with the given name. For example, Big = "x" runs Set(ref
        /// m_Big, "x", "Big"): m_Big becomes "x" and listeners receive PropertyName "Big". The
        /// return value equals the argument, and the setters ignore it.
        /// </summary>
        private string Set(ref string field, string value, string name)
        {
            // The field is written before the event is raised, so a handler that reads the
            // property back already sees the new text.
            field = value;
            if (PropertyChanged != null)
            {
                // There is no equality check, so assigning the same text again still raises a
                // notification.
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
            return value;
        }

        /// <summary>
        /// Builds an array of count distinct NameItem objects. A count of 0 gives an empty array,
        /// and a negative count makes the array creation throw OverflowException.
        /// </summary>
        private static NameItem[] NewList(int count)
        {
            NameItem[] items = new NameItem[count];
            // Each slot gets its own item; without this loop every slot would be null, and a
            // binding to Name would find no object to read.
            for (int i = 0; i < count; i++)
            {
                items[i] = new NameItem();
            }
            return items;
        }

        /// <summary>
        /// Getter-only auto-properties, so each array is created once per PPI18N instance and
        /// cannot be replaced. Texts are written into the existing items by index:
        /// MiddlePadButtonFuncList[8].Name is the last valid slot, and index 9 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public NameItem[] MiddlePadButtonFuncList { get; } = NewList(9);
        /// <summary>
        /// Has the same 9 slots as the middle-button list but separate items, so the two combo
        /// boxes can show different texts.
        /// </summary>
        public NameItem[] PadButtonFuncList { get; } = NewList(9);
        /// <summary>
        /// Has 5 slots, against 6 in WritingPadTimeoutValues below; each length fixes how many
        /// choices its combo box can show.
        /// </summary>
        public NameItem[] FullScreenTimeoutValues { get; } = NewList(5);
        public NameItem[] WritingPadTimeoutValues { get; } = NewList(6);
        /// <summary>
        /// Has 8 slots; an index from 0 to 7 is the only valid range for filling the sound names.
        /// </summary>
        public NameItem[] PenSoundList { get; } = NewList(8);
        /// <summary>
        /// Has only 2 slots, far fewer than the 9 of the other two button lists, so indexes copied
        /// from those lists do not fit here.
        /// </summary>
        public NameItem[] MouseModeMiddlePadButtonFuncList { get; } = NewList(2);

        /// <summary>
        /// Every string below follows one pattern: a private field that starts as "" and a property
        /// whose setter calls Set with its own name. A new string needs all three parts, and the
        /// literal must match the property name exactly, or bindings to it never refresh.
        /// </summary>
        private string m_Big = "";
        public string Big { get { return m_Big; } set { Set(ref m_Big, value, "Big"); } }
        private string m_Small = "";
        public string Small { get { return m_Small; } set { Set(ref m_Small, value, "Small"); } }
        private string m_UISize = "";
        /// <summary>
        /// The field and the string passed to Set must both change if this property is renamed; the
        /// compiler checks the field but not the literal.
        /// </summary>
        public string UISize { get { return m_UISize; } set { Set(ref m_UISize, value, "UISize"); } }
        private string m_Recognition = "";
        public string Recognition { get { return m_Recognition; } set { Set(ref m_Recognition, value, "Recognition"); } }
        private string m_Open = "";
        public string Open { get { return m_Open; } set { Set(ref m_Open, value, "Open"); } }
        private string m_Close = "";
        public string Close { get { return m_Close; } set { Set(ref m_Close, value, "Close"); } }
        private string m_Minimize = "";
        public string Minimize { get { return m_Minimize; } set { Set(ref m_Minimize, value, "Minimize"); } }
        private string m_Config = "";
        public string Config { get { return m_Config; } set { Set(ref m_Config, value, "Config"); } }
        private string m_InputTool = "";
        public string InputTool { get { return m_InputTool; } set { Set(ref m_InputTool, value, "InputTool"); } }
        private string m_AIAssistant = "";
        public string AIAssistant { get { return m_AIAssistant; } set { Set(ref m_AIAssistant, value, "AIAssistant"); } }
        private string m_OSNotSupperted = "";
        /// <summary>
        /// OSNotSupperted, RegionNotSupperted and HwNotSupperted keep this spelling in both the
        /// property and the name passed to Set, so XAML binding paths must use the same spelling to
        /// resolve.
        /// </summary>
        public string OSNotSupperted { get { return m_OSNotSupperted; } set { Set(ref m_OSNotSupperted, value, "OSNotSupperted"); } }
        private string m_RegionNotSupperted = "";
        public string RegionNotSupperted { get { return m_RegionNotSupperted; } set { Set(ref m_RegionNotSupperted, value, "RegionNotSupperted"); } }
        private string m_HwNotSupperted = "";
        public string HwNotSupperted { get { return m_HwNotSupperted; } set { Set(ref m_HwNotSupperted, value, "HwNotSupperted"); } }
        private string m_SupportedHw_Link = "";
        /// <summary>
        /// Underscores are part of the name here, as in TC_AND_SC and UI_Language below, and the
        /// strings given to Set carry them too.
        /// </summary>
        public string SupportedHw_Link { get { return m_SupportedHw_Link; } set { Set(ref m_SupportedHw_Link, value, "SupportedHw_Link"); } }
        private string m_InputAssist = "";
        public string InputAssist { get { return m_InputAssist; } set { Set(ref m_InputAssist, value, "InputAssist"); } }
        private string m_WritingPad = "";
        public string WritingPad { get { return m_WritingPad; } set { Set(ref m_WritingPad, value, "WritingPad"); } }
        private string m_OK = "";
        public string OK { get { return m_OK; } set { Set(ref m_OK, value, "OK"); } }
        private string m_IGotIt = "";
        public string IGotIt { get { return m_IGotIt; } set { Set(ref m_IGotIt, value, "IGotIt"); } }
        private string m_Cancel = "";
        public string Cancel { get { return m_Cancel; } set { Set(ref m_Cancel, value, "Cancel"); } }
        private string m_Apply = "";
        public string Apply { get { return m_Apply; } set { Set(ref m_Apply, value, "Apply"); } }
        private string m_FullShape = "";
        /// <summary>
        /// FullShape and HalfShape are two separate strings, and FullHalfShape and
        /// FullHalfShapeSymbol further down are two more, each notified only under its own name.
        /// </summary>
        public string FullShape { get { return m_FullShape; } set { Set(ref m_FullShape, value, "FullShape"); } }
        private string m_HalfShape = "";
        public string HalfShape { get { return m_HalfShape; } set { Set(ref m_HalfShape, value, "HalfShape"); } }
        private string m_BubbleToolbar = "";
        public string BubbleToolbar { get { return m_BubbleToolbar; } set { Set(ref m_BubbleToolbar, value, "BubbleToolbar"); } }
        private string m_SinglePad = "";
        public string SinglePad { get { return m_SinglePad; } set { Set(ref m_SinglePad, value, "SinglePad"); } }
        private string m_DoublePad = "";
        public string DoublePad { get { return m_DoublePad; } set { Set(ref m_DoublePad, value, "DoublePad"); } }
        private string m_RelatedPhrase = "";
        public string RelatedPhrase { get { return m_RelatedPhrase; } set { Set(ref m_RelatedPhrase, value, "RelatedPhrase"); } }
        private string m_General = "";
        public string General { get { return m_General; } set { Set(ref m_General, value, "General"); } }
        private string m_ChineseOutput = "";
        /// <summary>
        /// ChineseOutput and ChineseOutputSetting further down are different properties; setting
        /// one does not refresh bindings to the other.
        /// </summary>
        public string ChineseOutput { get { return m_ChineseOutput; } set { Set(ref m_ChineseOutput, value, "ChineseOutput"); } }
        private string m_CharSetStr = "";
        public string CharSetStr { get { return m_CharSetStr; } set { Set(ref m_CharSetStr, value, "CharSetStr"); } }
        private string m_Ink = "";
        public string Ink { get { return m_Ink; } set { Set(ref m_Ink, value, "Ink"); } }
        private string m_InkColor = "";
        public string InkColor { get { return m_InkColor; } set { Set(ref m_InkColor, value, "InkColor"); } }
        private string m_SingleColor = "";
        public string SingleColor { get { return m_SingleColor; } set { Set(ref m_SingleColor, value, "SingleColor"); } }
        private string m_MultiColor = "";
        public string MultiColor { get { return m_MultiColor; } set { Set(ref m_MultiColor, value, "MultiColor"); } }
        private string m_PenSound = "";
        public string PenSound { get { return m_PenSound; } set { Set(ref m_PenSound, value, "PenSound"); } }
        private string m_PenWidth = "";
        public string PenWidth { get { return m_PenWidth; } set { Set(ref m_PenWidth, value, "PenWidth"); } }
        private string m_InkSlow = "";
        public string InkSlow { get { return m_InkSlow; } set { Set(ref m_InkSlow, value, "InkSlow"); } }
        private string m_InkFast = "";
        public string InkFast { get { return m_InkFast; } set { Set(ref m_InkFast, value, "InkFast"); } }
        private string m_PenType = "";
        public string PenType { get { return m_PenType; } set { Set(ref m_PenType, value, "PenType"); } }
        private string m_SoundGroup = "";
        public string SoundGroup { get { return m_SoundGroup; } set { Set(ref m_SoundGroup, value, "SoundGroup"); } }
        private string m_NoSound = "";
        public string NoSound { get { return m_NoSound; } set { Set(ref m_NoSound, value, "NoSound"); } }
        private string m_TWSound = "";
        public string TWSound { get { return m_TWSound; } set { Set(ref m_TWSound, value, "TWSound"); } }
        private string m_HKSound = "";
        public string HKSound { get { return m_HKSound; } set { Set(ref m_HKSound, value, "HKSound"); } }
        private string m_FullscreenWritePadMode = "";
        public string FullscreenWritePadMode { get { return m_FullscreenWritePadMode; } set { Set(ref m_FullscreenWritePadMode, value, "FullscreenWritePadMode"); } }
        private string m_PenUpTimeout = "";
        public string PenUpTimeout { get { return m_PenUpTimeout; } set { Set(ref m_PenUpTimeout, value, "PenUpTimeout"); } }
        private string m_Clear = "";
        public string Clear { get { return m_Clear; } set { Set(ref m_Clear, value, "Clear"); } }
        private string m_Finish = "";
        public string Finish { get { return m_Finish; } set { Set(ref m_Finish, value, "Finish"); } }
        private string m_TCOnly = "";
        /// <summary>
        /// TCOnly, SCOnly and TC_AND_SC are three independent strings rather than a NameItem list,
        /// so each is bound by its own property name.
        /// </summary>
        public string TCOnly { get { return m_TCOnly; } set { Set(ref m_TCOnly, value, "TCOnly"); } }
        private string m_SCOnly = "";
        public string SCOnly { get { return m_SCOnly; } set { Set(ref m_SCOnly, value, "SCOnly"); } }
        private string m_TC_AND_SC = "";
        public string TC_AND_SC { get { return m_TC_AND_SC; } set { Set(ref m_TC_AND_SC, value, "TC_AND_SC"); } }
        private string m_Chinese = "";
        public string Chinese { get { return m_Chinese; } set { Set(ref m_Chinese, value, "Chinese"); } }
        private string m_English = "";
        public string English { get { return m_English; } set { Set(ref m_English, value, "English"); } }
        private string m_Number = "";
        public string Number { get { return m_Number; } set { Set(ref m_Number, value, "Number"); } }
        private string m_Symbol = "";
        public string Symbol { get { return m_Symbol; } set { Set(ref m_Symbol, value, "Symbol"); } }
        private string m_Japanese = "";
        public string Japanese { get { return m_Japanese; } set { Set(ref m_Japanese, value, "Japanese"); } }
        private string m_HiraKata = "";
        public string HiraKata { get { return m_HiraKata; } set { Set(ref m_HiraKata, value, "HiraKata"); } }
        private string m_RecogMode = "";
        public string RecogMode { get { return m_RecogMode; } set { Set(ref m_RecogMode, value, "RecogMode"); } }
        private string m_HKCharSet = "";
        public string HKCharSet { get { return m_HKCharSet; } set { Set(ref m_HKCharSet, value, "HKCharSet"); } }
        private string m_HKCharSetLinkDesc = "";
        public string HKCharSetLinkDesc { get { return m_HKCharSetLinkDesc; } set { Set(ref m_HKCharSetLinkDesc, value, "HKCharSetLinkDesc"); } }
        private string m_RunningType = "";
        public string RunningType { get { return m_RunningType; } set { Set(ref m_RunningType, value, "RunningType"); } }
        private string m_InkSpeed_FullScreen = "";
        /// <summary>
        /// InkSpeed_FullScreen and InkSpeed_Pad further down are separate strings notified under
        /// their own names, so changing one never refreshes bindings to the other.
        /// </summary>
        public string InkSpeed_FullScreen { get { return m_InkSpeed_FullScreen; } set { Set(ref m_InkSpeed_FullScreen, value, "InkSpeed_FullScreen"); } }
        private string m_MarkerPen = "";
        public string MarkerPen { get { return m_MarkerPen; } set { Set(ref m_MarkerPen, value, "MarkerPen"); } }
        private string m_MikePen = "";
        public string MikePen { get { return m_MikePen; } set { Set(ref m_MikePen, value, "MikePen"); } }
        private string m_WritingBrush = "";
        public string WritingBrush { get { return m_WritingBrush; } set { Set(ref m_WritingBrush, value, "WritingBrush"); } }
        private string m_UpdateMethod = "";
        public string UpdateMethod { get { return m_UpdateMethod; } set { Set(ref m_UpdateMethod, value, "UpdateMethod"); } }
        private string m_AutoCheckUpdate = "";
        public string AutoCheckUpdate { get { return m_AutoCheckUpdate; } set { Set(ref m_AutoCheckUpdate, value, "AutoCheckUpdate"); } }
        private string m_ManualCheckUpdate = "";
        public string ManualCheckUpdate { get { return m_ManualCheckUpdate; } set { Set(ref m_ManualCheckUpdate, value, "ManualCheckUpdate"); } }
        private string m_CheckFrequence = "";
        public string CheckFrequence { get { return m_CheckFrequence; } set { Set(ref m_CheckFrequence, value, "CheckFrequence"); } }
        private string m_CheckUpdateNow = "";
        public string CheckUpdateNow { get { return m_CheckUpdateNow; } set { Set(ref m_CheckUpdateNow, value, "CheckUpdateNow"); } }
        private string m_InkChange = "";
        public string InkChange { get { return m_InkChange; } set { Set(ref m_InkChange, value, "InkChange"); } }
        private string m_WritingPadSetting = "";
        public string WritingPadSetting { get { return m_WritingPadSetting; } set { Set(ref m_WritingPadSetting, value, "WritingPadSetting"); } }
        private string m_ButtonConfig = "";
        public string ButtonConfig { get { return m_ButtonConfig; } set { Set(ref m_ButtonConfig, value, "ButtonConfig"); } }
        private string m_SendWord = "";
        public string SendWord { get { return m_SendWord; } set { Set(ref m_SendWord, value, "SendWord"); } }
        private string m_Daily = "";
        /// <summary>
        /// Daily, Weekly, Biweekly and Monthly are plain properties, unlike the timeout choices
        /// above, which are held in NameItem arrays.
        /// </summary>
        public string Daily { get { return m_Daily; } set { Set(ref m_Daily, value, "Daily"); } }
        private string m_Weekly = "";
        public string Weekly { get { return m_Weekly; } set { Set(ref m_Weekly, value, "Weekly"); } }
        private string m_Biweekly = "";
        public string Biweekly { get { return m_Biweekly; } set { Set(ref m_Biweekly, value, "Biweekly"); } }
        private string m_Monthly = "";
        public string Monthly { get { return m_Monthly; } set { Set(ref m_Monthly, value, "Monthly"); } }
        private string m_LeftButton = "";
        /// <summary>
        /// LeftButton, MiddleButton and RightButton are single labels, kept apart from the
        /// PadButtonFuncList and MiddlePadButtonFuncList arrays that hold the choices.
        /// </summary>
        public string LeftButton { get { return m_LeftButton; } set { Set(ref m_LeftButton, value, "LeftButton"); } }
        private string m_MiddleButton = "";
        public string MiddleButton { get { return m_MiddleButton; } set { Set(ref m_MiddleButton, value, "MiddleButton"); } }
        private string m_RightButton = "";
        public string RightButton { get { return m_RightButton; } set { Set(ref m_RightButton, value, "RightButton"); } }
        private string m_PadAdjustment = "";
        public string PadAdjustment { get { return m_PadAdjustment; } set { Set(ref m_PadAdjustment, value, "PadAdjustment"); } }
        private string m_OnlineService = "";
        public string OnlineService { get { return m_OnlineService; } set { Set(ref m_OnlineService, value, "OnlineService"); } }
        private string m_Translation = "";
        public string Translation { get { return m_Translation; } set { Set(ref m_Translation, value, "Translation"); } }
        private string m_FullHalfShape = "";
        public string FullHalfShape { get { return m_FullHalfShape; } set { Set(ref m_FullHalfShape, value, "FullHalfShape"); } }
        private string m_Writing = "";
        public string Writing { get { return m_Writing; } set { Set(ref m_Writing, value, "Writing"); } }
        private string m_ChineseOutputSetting = "";
        public string ChineseOutputSetting { get { return m_ChineseOutputSetting; } set { Set(ref m_ChineseOutputSetting, value, "ChineseOutputSetting"); } }
        private string m_UpdateSetting = "";
        public string UpdateSetting { get { return m_UpdateSetting; } set { Set(ref m_UpdateSetting, value, "UpdateSetting"); } }
        private string m_UI_Language = "";
        public string UI_Language { get { return m_UI_Language; } set { Set(ref m_UI_Language, value, "UI_Language"); } }
        private string m_VerCHT = "";
        /// <summary>
        /// VerCHT, VerCHS, VerJPN and VerENG are four separate strings, each set and notified on
        /// its own.
        /// </summary>
        public string VerCHT { get { return m_VerCHT; } set { Set(ref m_VerCHT, value, "VerCHT"); } }
        private string m_VerCHS = "";
        public string VerCHS { get { return m_VerCHS; } set { Set(ref m_VerCHS, value, "VerCHS"); } }
        private string m_VerJPN = "";
        public string VerJPN { get { return m_VerJPN; } set { Set(ref m_VerJPN, value, "VerJPN"); } }
        private string m_VerENG = "";
        public string VerENG { get { return m_VerENG; } set { Set(ref m_VerENG, value, "VerENG"); } }
        private string m_More = "";
        public string More { get { return m_More; } set { Set(ref m_More, value, "More"); } }
        private string m_AutoRun = "";
        public string AutoRun { get { return m_AutoRun; } set { Set(ref m_AutoRun, value, "AutoRun"); } }
        private string m_LearningString = "";
        public string LearningString { get { return m_LearningString; } set { Set(ref m_LearningString, value, "LearningString"); } }
        private string m_CustomPhrase = "";
        public string CustomPhrase { get { return m_CustomPhrase; } set { Set(ref m_CustomPhrase, value, "CustomPhrase"); } }
        private string m_AI = "";
        public string AI { get { return m_AI; } set { Set(ref m_AI, value, "AI"); } }
        private string m_Signature = "";
        public string Signature { get { return m_Signature; } set { Set(ref m_Signature, value, "Signature"); } }
        private string m_FreePad = "";
        public string FreePad { get { return m_FreePad; } set { Set(ref m_FreePad, value, "FreePad"); } }
        private string m_SingleDoubleMode = "";
        public string SingleDoubleMode { get { return m_SingleDoubleMode; } set { Set(ref m_SingleDoubleMode, value, "SingleDoubleMode"); } }
        private string m_SameSound = "";
        public string SameSound { get { return m_SameSound; } set { Set(ref m_SameSound, value, "SameSound"); } }
        private string m_BoPoMo = "";
        public string BoPoMo { get { return m_BoPoMo; } set { Set(ref m_BoPoMo, value, "BoPoMo"); } }
        private string m_HanPin = "";
        public string HanPin { get { return m_HanPin; } set { Set(ref m_HanPin, value, "HanPin"); } }
        private string m_YuePin = "";
        public string YuePin { get { return m_YuePin; } set { Set(ref m_YuePin, value, "YuePin"); } }
        private string m_Preview = "";
        public string Preview { get { return m_Preview; } set { Set(ref m_Preview, value, "Preview"); } }
        private string m_InkSpeed_Pad = "";
        public string InkSpeed_Pad { get { return m_InkSpeed_Pad; } set { Set(ref m_InkSpeed_Pad, value, "InkSpeed_Pad"); } }
        private string m_RecogKernel = "";
        public string RecogKernel { get { return m_RecogKernel; } set { Set(ref m_RecogKernel, value, "RecogKernel"); } }
        private string m_UILang_ChangeNotifySentence = "";
        /// <summary>
        /// The longest property name in the class; its Set literal has to repeat
        /// "UILang_ChangeNotifySentence" exactly, underscore included.
        /// </summary>
        public string UILang_ChangeNotifySentence { get { return m_UILang_ChangeNotifySentence; } set { Set(ref m_UILang_ChangeNotifySentence, value, "UILang_ChangeNotifySentence"); } }
        private string m_PPJr = "";
        public string PPJr { get { return m_PPJr; } set { Set(ref m_PPJr, value, "PPJr"); } }
        private string m_Manual = "";
        public string Manual { get { return m_Manual; } set { Set(ref m_Manual, value, "Manual"); } }
        private string m_About = "";
        public string About { get { return m_About; } set { Set(ref m_About, value, "About"); } }
        private string m_PleaseCorrect = "";
        public string PleaseCorrect { get { return m_PleaseCorrect; } set { Set(ref m_PleaseCorrect, value, "PleaseCorrect"); } }
        private string m_InputComplete = "";
        public string InputComplete { get { return m_InputComplete; } set { Set(ref m_InputComplete, value, "InputComplete"); } }
        private string m_DataManagement = "";
        public string DataManagement { get { return m_DataManagement; } set { Set(ref m_DataManagement, value, "DataManagement"); } }
        private string m_Recitation = "";
        public string Recitation { get { return m_Recitation; } set { Set(ref m_Recitation, value, "Recitation"); } }
        private string m_EnableDisplaySyncEffect = "";
        public string EnableDisplaySyncEffect { get { return m_EnableDisplaySyncEffect; } set { Set(ref m_EnableDisplaySyncEffect, value, "EnableDisplaySyncEffect"); } }
        private string m_Tips = "";
        /// <summary>
        /// The Tips-prefixed strings form their own group, with names that sit beside setting names
        /// (TipsUISize beside UISize, TipsRecogMode beside RecogMode), but each one is a separate
        /// field and a separate notification.
        /// </summary>
        public string Tips { get { return m_Tips; } set { Set(ref m_Tips, value, "Tips"); } }
        private string m_TipsBubbleToolbar = "";
        public string TipsBubbleToolbar { get { return m_TipsBubbleToolbar; } set { Set(ref m_TipsBubbleToolbar, value, "TipsBubbleToolbar"); } }
        private string m_TipsCharset = "";
        public string TipsCharset { get { return m_TipsCharset; } set { Set(ref m_TipsCharset, value, "TipsCharset"); } }
        private string m_TipsChineseOutput = "";
        public string TipsChineseOutput { get { return m_TipsChineseOutput; } set { Set(ref m_TipsChineseOutput, value, "TipsChineseOutput"); } }
        private string m_TipsFullscreenWritePadMode = "";
        public string TipsFullscreenWritePadMode { get { return m_TipsFullscreenWritePadMode; } set { Set(ref m_TipsFullscreenWritePadMode, value, "TipsFullscreenWritePadMode"); } }
        private string m_TipsInkSetting = "";
        public string TipsInkSetting { get { return m_TipsInkSetting; } set { Set(ref m_TipsInkSetting, value, "TipsInkSetting"); } }
        private string m_TipsPenUpTimeout = "";
        public string TipsPenUpTimeout { get { return m_TipsPenUpTimeout; } set { Set(ref m_TipsPenUpTimeout, value, "TipsPenUpTimeout"); } }
        private string m_TipsPronunciationSetting = "";
        public string TipsPronunciationSetting { get { return m_TipsPronunciationSetting; } set { Set(ref m_TipsPronunciationSetting, value, "TipsPronunciationSetting"); } }
        private string m_TipsRecogKernel = "";
        public string TipsRecogKernel { get { return m_TipsRecogKernel; } set { Set(ref m_TipsRecogKernel, value, "TipsRecogKernel"); } }
        private string m_TipsRecogMode = "";
        public string TipsRecogMode { get { return m_TipsRecogMode; } set { Set(ref m_TipsRecogMode, value, "TipsRecogMode"); } }
        private string m_TipsSameSound = "";
        public string TipsSameSound { get { return m_TipsSameSound; } set { Set(ref m_TipsSameSound, value, "TipsSameSound"); } }
        private string m_TipsUILanguage = "";
        public string TipsUILanguage { get { return m_TipsUILanguage; } set { Set(ref m_TipsUILanguage, value, "TipsUILanguage"); } }
        private string m_TipsUISize = "";
        public string TipsUISize { get { return m_TipsUISize; } set { Set(ref m_TipsUISize, value, "TipsUISize"); } }
        private string m_TipsUpdateMethod = "";
        public string TipsUpdateMethod { get { return m_TipsUpdateMethod; } set { Set(ref m_TipsUpdateMethod, value, "TipsUpdateMethod"); } }
        private string m_TipsWritePadButtonSetting = "";
        public string TipsWritePadButtonSetting { get { return m_TipsWritePadButtonSetting; } set { Set(ref m_TipsWritePadButtonSetting, value, "TipsWritePadButtonSetting"); } }
        private string m_TipsAutoRun = "";
        public string TipsAutoRun { get { return m_TipsAutoRun; } set { Set(ref m_TipsAutoRun, value, "TipsAutoRun"); } }
        private string m_TipsPadDirection = "";
        public string TipsPadDirection { get { return m_TipsPadDirection; } set { Set(ref m_TipsPadDirection, value, "TipsPadDirection"); } }
        private string m_TipsPadVirtualButtonFunc = "";
        public string TipsPadVirtualButtonFunc { get { return m_TipsPadVirtualButtonFunc; } set { Set(ref m_TipsPadVirtualButtonFunc, value, "TipsPadVirtualButtonFunc"); } }
        private string m_TipsSwitchMode = "";
        public string TipsSwitchMode { get { return m_TipsSwitchMode; } set { Set(ref m_TipsSwitchMode, value, "TipsSwitchMode"); } }
        private string m_Yes = "";
        public string Yes { get { return m_Yes; } set { Set(ref m_Yes, value, "Yes"); } }
        private string m_No = "";
        public string No { get { return m_No; } set { Set(ref m_No, value, "No"); } }
        private string m_CloseConfirmQuestion = "";
        public string CloseConfirmQuestion { get { return m_CloseConfirmQuestion; } set { Set(ref m_CloseConfirmQuestion, value, "CloseConfirmQuestion"); } }
        private string m_DontAskMeAgain = "";
        public string DontAskMeAgain { get { return m_DontAskMeAgain; } set { Set(ref m_DontAskMeAgain, value, "DontAskMeAgain"); } }
        private string m_PadDirection = "";
        /// <summary>
        /// PadDirection and the three PadDirection-prefixed strings below are separate properties,
        /// and TipsPadDirection above is one more.
        /// </summary>
        public string PadDirection { get { return m_PadDirection; } set { Set(ref m_PadDirection, value, "PadDirection"); } }
        private string m_CandidateWord = "";
        public string CandidateWord { get { return m_CandidateWord; } set { Set(ref m_CandidateWord, value, "CandidateWord"); } }
        private string m_PostRelatedWord = "";
        public string PostRelatedWord { get { return m_PostRelatedWord; } set { Set(ref m_PostRelatedWord, value, "PostRelatedWord"); } }
        private string m_Homophone = "";
        public string Homophone { get { return m_Homophone; } set { Set(ref m_Homophone, value, "Homophone"); } }
        private string m_FullHalfShapeSymbol = "";
        public string FullHalfShapeSymbol { get { return m_FullHalfShapeSymbol; } set { Set(ref m_FullHalfShapeSymbol, value, "FullHalfShapeSymbol"); } }
        private string m_PadDirectionStraight = "";
        public string PadDirectionStraight { get { return m_PadDirectionStraight; } set { Set(ref m_PadDirectionStraight, value, "PadDirectionStraight"); } }
        private string m_PadDirectionRightHand = "";
        public string PadDirectionRightHand { get { return m_PadDirectionRightHand; } set { Set(ref m_PadDirectionRightHand, value, "PadDirectionRightHand"); } }
        private string m_PadDirectionLeftHand = "";
        public string PadDirectionLeftHand { get { return m_PadDirectionLeftHand; } set { Set(ref m_PadDirectionLeftHand, value, "PadDirectionLeftHand"); } }
        private string m_PadVirtualButtonFunc = "";
        public string PadVirtualButtonFunc { get { return m_PadVirtualButtonFunc; } set { Set(ref m_PadVirtualButtonFunc, value, "PadVirtualButtonFunc"); } }
        private string m_PadIDMatch = "";
        /// <summary>
        /// MapHardWareDlg takes its status text from IDS_MAKECODE_FAILURE, IDS_MAKECODE_ING and
        /// IDS_MAKECODE_DOWN, not from these PadIDMatch strings.
        /// </summary>
        public string PadIDMatch { get { return m_PadIDMatch; } set { Set(ref m_PadIDMatch, value, "PadIDMatch"); } }
        private string m_PadIDMatchSuccess = "";
        public string PadIDMatchSuccess { get { return m_PadIDMatchSuccess; } set { Set(ref m_PadIDMatchSuccess, value, "PadIDMatchSuccess"); } }
        private string m_PadIDMatchFailed = "";
        public string PadIDMatchFailed { get { return m_PadIDMatchFailed; } set { Set(ref m_PadIDMatchFailed, value, "PadIDMatchFailed"); } }
        private string m_PadIDMatchGuideMessage = "";
        public string PadIDMatchGuideMessage { get { return m_PadIDMatchGuideMessage; } set { Set(ref m_PadIDMatchGuideMessage, value, "PadIDMatchGuideMessage"); } }
        private string m_Stop = "";
        public string Stop { get { return m_Stop; } set { Set(ref m_Stop, value, "Stop"); } }
        private string m_ErrorReport = "";
        public string ErrorReport { get { return m_ErrorReport; } set { Set(ref m_ErrorReport, value, "ErrorReport"); } }
        private string m_TC_SC_Convert = "";
        public string TC_SC_Convert { get { return m_TC_SC_Convert; } set { Set(ref m_TC_SC_Convert, value, "TC_SC_Convert"); } }
        private string m_Restore = "";
        public string Restore { get { return m_Restore; } set { Set(ref m_Restore, value, "Restore"); } }
        private string m_FullUnicodeCharSet = "";
        public string FullUnicodeCharSet { get { return m_FullUnicodeCharSet; } set { Set(ref m_FullUnicodeCharSet, value, "FullUnicodeCharSet"); } }
        private string m_DisableAutoUpdate = "";
        public string DisableAutoUpdate { get { return m_DisableAutoUpdate; } set { Set(ref m_DisableAutoUpdate, value, "DisableAutoUpdate"); } }
        private string m_BubbleIsNotSupport = "";
        public string BubbleIsNotSupport { get { return m_BubbleIsNotSupport; } set { Set(ref m_BubbleIsNotSupport, value, "BubbleIsNotSupport"); } }
        private string m_SwitchToMouse = "";
        public string SwitchToMouse { get { return m_SwitchToMouse; } set { Set(ref m_SwitchToMouse, value, "SwitchToMouse"); } }
        private string m_PadButtonFuncDescription = "";
        public string PadButtonFuncDescription { get { return m_PadButtonFuncDescription; } set { Set(ref m_PadButtonFuncDescription, value, "PadButtonFuncDescription"); } }
        private string m_NotNow = "";
        public string NotNow { get { return m_NotNow; } set { Set(ref m_NotNow, value, "NotNow"); } }
        private string m_Update = "";
        public string Update { get { return m_Update; } set { Set(ref m_Update, value, "Update"); } }
        private string m_NeverShow = "";
        public string NeverShow { get { return m_NeverShow; } set { Set(ref m_NeverShow, value, "NeverShow"); } }
        private string m_TheLastVersion = "";
        public string TheLastVersion { get { return m_TheLastVersion; } set { Set(ref m_TheLastVersion, value, "TheLastVersion"); } }
        private string m_ReleaseNote = "";
        public string ReleaseNote { get { return m_ReleaseNote; } set { Set(ref m_ReleaseNote, value, "ReleaseNote"); } }
        private string m_IsReady2InstallNow = "";
        public string IsReady2InstallNow { get { return m_IsReady2InstallNow; } set { Set(ref m_IsReady2InstallNow, value, "IsReady2InstallNow"); } }
        private string m_IDS_SEND_STRING = "";
        /// <summary>
        /// The upper-case IDS_ names start here, and their Set literals repeat the capitals and
        /// underscores exactly.
        /// </summary>
        public string IDS_SEND_STRING { get { return m_IDS_SEND_STRING; } set { Set(ref m_IDS_SEND_STRING, value, "IDS_SEND_STRING"); } }
        private string m_IDS_MULTI_WRITING = "";
        public string IDS_MULTI_WRITING { get { return m_IDS_MULTI_WRITING; } set { Set(ref m_IDS_MULTI_WRITING, value, "IDS_MULTI_WRITING"); } }
        private string m_IDS_MAKECODE = "";
        public string IDS_MAKECODE { get { return m_IDS_MAKECODE; } set { Set(ref m_IDS_MAKECODE, value, "IDS_MAKECODE"); } }
        private string m_IDS_MAKECODE_START = "";
        public string IDS_MAKECODE_START { get { return m_IDS_MAKECODE_START; } set { Set(ref m_IDS_MAKECODE_START, value, "IDS_MAKECODE_START"); } }
        private string m_IDS_MAKECODE_STOP = "";
        public string IDS_MAKECODE_STOP { get { return m_IDS_MAKECODE_STOP; } set { Set(ref m_IDS_MAKECODE_STOP, value, "IDS_MAKECODE_STOP"); } }
        private string m_IDS_MAKECODE_MSG = "";
        public string IDS_MAKECODE_MSG { get { return m_IDS_MAKECODE_MSG; } set { Set(ref m_IDS_MAKECODE_MSG, value, "IDS_MAKECODE_MSG"); } }
        private string m_IDS_MAKECODE_STATUS = "";
        public string IDS_MAKECODE_STATUS { get { return m_IDS_MAKECODE_STATUS; } set { Set(ref m_IDS_MAKECODE_STATUS, value, "IDS_MAKECODE_STATUS"); } }
        private string m_IDS_MAKECODE_DOWN = "";
        /// <summary>
        /// MapHardWareDlg copies this value into tbStatus.Text when a match succeeds rather than
        /// binding to it, so a change made here later does not alter text already shown.
        /// </summary>
        public string IDS_MAKECODE_DOWN { get { return m_IDS_MAKECODE_DOWN; } set { Set(ref m_IDS_MAKECODE_DOWN, value, "IDS_MAKECODE_DOWN"); } }
        private string m_IDS_MAKECODE_FAILURE = "";
        /// <summary>
        /// This string is read in code by MapHardWareDlg on a failed Start and on Stop; the value
        /// current at that moment is the one shown.
        /// </summary>
        public string IDS_MAKECODE_FAILURE { get { return m_IDS_MAKECODE_FAILURE; } set { Set(ref m_IDS_MAKECODE_FAILURE, value, "IDS_MAKECODE_FAILURE"); } }
        private string m_IDS_MAKECODE_ING = "";
        /// <summary>
        /// MapHardWareDlg shows this string while polling, reading it once when Start succeeds.
        /// </summary>
        public string IDS_MAKECODE_ING { get { return m_IDS_MAKECODE_ING; } set { Set(ref m_IDS_MAKECODE_ING, value, "IDS_MAKECODE_ING"); } }
        private string m_IDS_SWITCHMODE_OPEN = "";
        public string IDS_SWITCHMODE_OPEN { get { return m_IDS_SWITCHMODE_OPEN; } set { Set(ref m_IDS_SWITCHMODE_OPEN, value, "IDS_SWITCHMODE_OPEN"); } }
        private string m_IDS_SWITCHMODE_CLOSE = "";
        public string IDS_SWITCHMODE_CLOSE { get { return m_IDS_SWITCHMODE_CLOSE; } set { Set(ref m_IDS_SWITCHMODE_CLOSE, value, "IDS_SWITCHMODE_CLOSE"); } }
        private string m_IDS_AUTOHIDEWINDOW = "";
        public string IDS_AUTOHIDEWINDOW { get { return m_IDS_AUTOHIDEWINDOW; } set { Set(ref m_IDS_AUTOHIDEWINDOW, value, "IDS_AUTOHIDEWINDOW"); } }
        private string m_IDS_AUTOHIDEWINDOW_TIP = "";
        public string IDS_AUTOHIDEWINDOW_TIP { get { return m_IDS_AUTOHIDEWINDOW_TIP; } set { Set(ref m_IDS_AUTOHIDEWINDOW_TIP, value, "IDS_AUTOHIDEWINDOW_TIP"); } }
        private string m_IDS_AUTOBACKUP = "";
        public string IDS_AUTOBACKUP { get { return m_IDS_AUTOBACKUP; } set { Set(ref m_IDS_AUTOBACKUP, value, "IDS_AUTOBACKUP"); } }
        private string m_WvFeature = "";
        /// <summary>
        /// WvFeature, WvTeach and ClearWvHistory keep the Wv prefix in both their field names and
        /// their Set literals.
        /// </summary>
        public string WvFeature { get { return m_WvFeature; } set { Set(ref m_WvFeature, value, "WvFeature"); } }
        private string m_TurnOn = "";
        public string TurnOn { get { return m_TurnOn; } set { Set(ref m_TurnOn, value, "TurnOn"); } }
        private string m_WvTeach = "";
        public string WvTeach { get { return m_WvTeach; } set { Set(ref m_WvTeach, value, "WvTeach"); } }
        private string m_ClearWvHistory = "";
        public string ClearWvHistory { get { return m_ClearWvHistory; } set { Set(ref m_ClearWvHistory, value, "ClearWvHistory"); } }
        private string m_MsgToastNotify = "";
        /// <summary>
        /// Like every string property here, this one accepts null: Set stores it and notifies, and
        /// the getter then returns null instead of the initial "".
        /// </summary>
        public string MsgToastNotify { get { return m_MsgToastNotify; } set { Set(ref m_MsgToastNotify, value, "MsgToastNotify"); } }
    }
}
