/*
 * Converts UI language choices into Windows language identifiers and string-table names, and loads
 * localized UI text from a Sollano MLG_PPJR8LANG table into the application's shared PPI18N
 * resource. SetLang is the main path: it opens a table for the chosen language, fetches the PPI18N
 * object stored under the "Lang" application resource, and assigns every label property and the
 * Name of entries in several button, timeout and pen-sound lists. Lookups use the StrID member's
 * name as the key, so StrID numbers matter only where loops add offsets to walk consecutive IDs.
 * The mutliLang field is shared state: SetLang and both GetStringByLang overloads replace it, and
 * the private GetString reads whichever table was set last. Product ID checks pick between
 * alternative labels for the pad's middle button and its three direction options.
 */
using Sollano.Tools.Mlang;
using System;
using System.Linq;

namespace BrireVex
{
    /// <summary>
    /// Holds at most one loaded string table at a time. The three conversion helpers are static and
    /// need no instance, while the lookups and SetLang depend on the instance fields below.
    /// </summary>
    class PPMLang
    {
        /// <summary>
        /// Table used by GetString; null after construction. SetLang and both GetStringByLang
        /// overloads overwrite it with a new table for their language, so GetString reads from the
        /// language of whichever of these ran last.
        /// </summary>
        Sollano.Tools.Mlang.MLG_PPJR8LANG mutliLang;
        /// <summary>
        /// Language applied by the last SetLang that got past its early return. It starts at 0,
        /// which is not a Lang member, so the first SetLang call with any defined language runs the
        /// full load, while a first call with (Lang)0 returns at once.
        /// </summary>
        Lang lastLang;

        /// <summary>
        /// Refers to the PPI18N object found under the "Lang" application resource. It stays null
        /// until SetLang runs with a language other than lastLang, and SetLang writes its labels
        /// directly into that shared object.
        /// </summary>
        public PPI18N i18n;

        /// <summary>
        /// Loads nothing: mutliLang stays null, so GetString returns an empty string until SetLang
        /// or a GetStringByLang overload creates a table.
        /// </summary>
        public PPMLang()
        {

        }

        ~PPMLang()
        {

        }

        /// <summary>
        /// Maps a Lang to a Windows language identifier in LCID numbering: 0x0409 English (US),
        /// 0x0404 Chinese (Taiwan), 0x0804 Chinese (PRC), 0x0411 Japanese, 0x0412 Korean. Any value
        /// outside the five members, such as (Lang)0, falls to the default and gets the English ID.
        /// </summary>
        public static uint LangEnumToLangID(Lang lang)
        {
            switch (lang)
            {
                case Lang.en:
                    return 0x0409;
                case Lang.zhTW:
                    return 0x0404;
                case Lang.zhCN:
                    return 0x0804;
                case Lang.ja:
                    return 0x0411;
                case Lang.ko:
                    return 0x0412;
                default:
                    return 0x0409;
            }
        }

        /// <summary>
        /// Turns a raw integer UI language into a four-digit uppercase hex string. Trace: 2 is cast
        /// to Lang.zhCN, mapped to 0x0804 and formatted as "0804"; 4 gives "0411". Integers with no
        /// Lang member, such as 0 or 9, reach the default branch and give "0409".
        /// </summary>
        public static string UILangToArg(int lang)
        {
            uint languageID = LangEnumToLangID((Lang)lang);
            // X4 pads to at least four hex digits, so every ID in the table above comes out as
            // exactly four characters.
            return String.Format("{0:X4}", languageID);
        }

        /// <summary>
        /// Gives the table name passed to the MLG_PPJR8LANG constructor. Its fallback matches
        /// LangEnumToLangID: any value outside the five members loads the "ENGLISH" table, so the
        /// string table and the numeric ID stay on the same language.
        /// </summary>
        public static string LangEnumToLangString(Lang lang)
        {
            switch (lang)
            {
                case Lang.en:
                    return "ENGLISH";
                case Lang.zhTW:
                    return "CHT";
                case Lang.zhCN:
                    return "CHS";
                case Lang.ja:
                    return "JAPANESE";
                case Lang.ko:
                    return "KOREAN";
                default:
                    return "ENGLISH";
            }
        }

        /// <summary>
        /// Looks up a raw string key such as "PP_UPDATE" in a table newly created for lang. Because
        /// the new table replaces mutliLang, this call also sets the language that later private
        /// GetString calls read from.
        /// </summary>
        public string GetStringByLang(Lang lang, string langID)
        {
            var idlang = LangEnumToLangString(lang);
            mutliLang = new Sollano.Tools.Mlang.MLG_PPJR8LANG(idlang);
           
            if (mutliLang != null)
            {
                return mutliLang.GetStringByID(langID);
            }
            return "";
        }

        /// <summary>
        /// 取得多語系內字串
        /// </summary>
        /// <returns></returns>
        public string GetStringByLang(Lang lang, StrID strID)
        {
            // Works like the string overload but takes a StrID and uses its member name as the
            // key: StrID.IDS_OK is looked up as "IDS_OK", not as 7. It also replaces the shared
            // mutliLang table.
            var idlang = LangEnumToLangString(lang);
            mutliLang = new Sollano.Tools.Mlang.MLG_PPJR8LANG(idlang);
            return mutliLang.GetStringByID(strID.ToString());
        }

        /// <summary>
        /// Reads from whatever table mutliLang currently holds and gives an empty string when no
        /// table exists yet. The key is strID.ToString(); a number cast to StrID with no matching
        /// member becomes its digits, so (StrID)999 is looked up as "999".
        /// </summary>
        private string GetString(UInt32 dwServiceID, StrID strID)
        {
            if (mutliLang != null)
            {
                return mutliLang.GetStringByID(strID.ToString());
            }
            return "";
        }

        /// <summary>
        /// Reloads every UI label for lang. Order of steps: a new table is created, the PPI18N
        /// resource is fetched, lastLang is recorded, and only then are the labels assigned.
        /// Because lastLang is set before the assignments, an exception in a later lookup still
        /// leaves lastLang at the new value, and a repeat call with that language then returns
        /// early.
        /// </summary>
        public void SetLang(Lang lang)
        {
            // A repeat call with the current language changes nothing. That includes the
            // translation label chosen from AllConfig further down, which therefore follows
            // UseTranslation only when the language changes.
            if (( lastLang == lang )
                )
            {
                return;
            }

            var idlang = LangEnumToLangString(lang);
            // The table is replaced before any lookup so that all GetString calls below read the
            // new language; GetString itself takes no language argument.
            mutliLang = new Sollano.Tools.Mlang.MLG_PPJR8LANG(idlang);

            // Application.Current must be a running WPF application. FindResource throws
            // ResourceNotFoundException when no "Lang" resource is found, and the cast requires
            // that resource to be a PPI18N. The labels are written into this shared instance, so
            // other code that fetches the same resource sees the new text.
            i18n = ( PPI18N )System.Windows.Application.Current.FindResource("Lang");
            lastLang = lang;

            UInt32 dwServiceID = 0;

            // Each GetString call uses the StrID member name as its key. These lines keep working
            // if enum numbers shift, but renaming a member changes the key that is looked up in
            // the table.
            i18n.Big = GetString(dwServiceID, StrID.IDS_BIG);
            i18n.Small = GetString(dwServiceID, StrID.IDS_SMALL);

            i18n.UISize = GetString(dwServiceID, StrID.IDS_UI_SIZE);
            i18n.Recognition = GetString(dwServiceID, StrID.IDS_RECOGNITION);

            i18n.Open = GetString(dwServiceID, StrID.IDS_OPEN);
            i18n.Close = GetString(dwServiceID, StrID.IDS_CLOSE);
            i18n.Minimize = GetString(dwServiceID, StrID.IDS_MINIMIZE);
            i18n.Config = GetString(dwServiceID, StrID.IDS_SETTING);
            i18n.InputTool = GetString(dwServiceID, StrID.IDS_INPUT_TOOL);
            i18n.AIAssistant = GetString(dwServiceID, StrID.IDS_AIASSISTANT);
            i18n.OSNotSupperted = GetString(dwServiceID, StrID.IDS_OS_NOTSUPPORTED);
            i18n.RegionNotSupperted = GetString(dwServiceID, StrID.IDS_REGION_NOTSUPPORTED);
            i18n.HwNotSupperted = GetString(dwServiceID, StrID.IDS_HW_NOTSUPPORTED);
            i18n.SupportedHw_Link = GetString(dwServiceID, StrID.IDS_SUPPORTEDHW_LINK);

            i18n.InputAssist = GetString(dwServiceID, StrID.IDS_INPUT_ASSIST);
            i18n.WritingPad = GetString(dwServiceID, StrID.IDS_WRITING_PAD);

            i18n.OK = GetString(dwServiceID, StrID.IDS_OK);
            i18n.IGotIt = GetString(dwServiceID, StrID.IDS_IGOTIT);
            i18n.Cancel = GetString(dwServiceID, StrID.IDS_CANCEL);
            i18n.Apply = GetString(dwServiceID, StrID.IDS_APPLY);

            i18n.FullShape = GetString(dwServiceID, StrID.IDS_FULL_SHAPE);
            i18n.HalfShape = GetString(dwServiceID, StrID.IDS_HALF_SHAPE);
            i18n.BubbleToolbar = GetString(dwServiceID, StrID.IDS_BUBBLE_INTERFACE);

            i18n.SinglePad = GetString(dwServiceID, StrID.IDS_SINGLE_PAD);
            i18n.DoublePad = GetString(dwServiceID, StrID.IDS_DOUBLE_PAD);
            i18n.RelatedPhrase = GetString(dwServiceID,StrID.IDS_PHRASE);


            i18n.General = GetString(dwServiceID, StrID.IDS_GENERAL);
            i18n.ChineseOutput = GetString(dwServiceID, StrID.IDS_SETTING_CHINESE_OUTPUT);
            i18n.CharSetStr = GetString(dwServiceID, StrID.IDS_SETTING_CHARSET);
            i18n.Ink = GetString(dwServiceID, StrID.IDS_INK);
            i18n.InkColor = GetString(dwServiceID, StrID.IDS_INKCOLOR);
            i18n.SingleColor = GetString(dwServiceID, StrID.IDS_INKMONO);
            i18n.MultiColor = GetString(dwServiceID, StrID.IDS_INKMULTICOLOR);
            i18n.PenSound = GetString(dwServiceID, StrID.IDS_INKPENSOUND);
            i18n.PenWidth = GetString(dwServiceID, StrID.IDS_INKWIDTH);
            i18n.InkSlow = GetString(dwServiceID, StrID.IDS_INKSLOW);
            i18n.InkFast = GetString(dwServiceID, StrID.IDS_INKFAST);
            i18n.PenType = GetString(dwServiceID, StrID.IDS_INKPENTYPE);

            i18n.SoundGroup = GetString(dwServiceID, StrID.IDS_SOUND_GROUP);
            i18n.NoSound = GetString(dwServiceID, StrID.IDS_NoSound);
            i18n.TWSound = GetString(dwServiceID, StrID.IDS_TWSound);
            i18n.HKSound = GetString(dwServiceID, StrID.IDS_HKSound);

            i18n.FullscreenWritePadMode = GetString(dwServiceID, StrID.IDS_FULLSCREEN_WRITEPAD_MODE);
            i18n.PenUpTimeout = GetString(dwServiceID, StrID.IDS_WRITE_TIMEOUT);

            i18n.Clear = GetString(dwServiceID, StrID.IDS_CLEAR);
            i18n.Finish = GetString(dwServiceID, StrID.IDS_FINISH);
            i18n.TCOnly = GetString(dwServiceID, StrID.IDS_SETTING_BIG_ONLY);
            i18n.SCOnly = GetString(dwServiceID, StrID.IDS_SETTING_GB_ONLY);
            i18n.TC_AND_SC = GetString(dwServiceID, StrID.IDS_SETTING_BIG_AND_GB);

            i18n.Chinese = GetString(dwServiceID, StrID.IDS_RECOG_CHINESE);
            i18n.English = GetString(dwServiceID, StrID.IDS_RECOG_ENGLISH);
            i18n.Number = GetString(dwServiceID, StrID.IDS_RECOG_NUMBER);
            i18n.Symbol = GetString(dwServiceID, StrID.IDS_RECOG_SYMBOL);
            i18n.Japanese = GetString(dwServiceID, StrID.IDS_RECOG_JAPAN);
            i18n.HiraKata = GetString(dwServiceID, StrID.IDS_RECOG_HIRA_KATA);
            i18n.RecogMode = GetString(dwServiceID, StrID.IDS_RECOG_MODE);

            i18n.HKCharSet = GetString(dwServiceID, StrID.IDS_SETTING_HK_CHARSET);
            i18n.HKCharSetLinkDesc = GetString(dwServiceID, StrID.IDS_SETTING_HK_LINK_DESC);
            i18n.RunningType = GetString(dwServiceID, StrID.IDS_SETTING_RUNNING);

            i18n.InkSpeed_FullScreen = GetString(dwServiceID, StrID.IDS_INKSPEED);
            // 書寫筆類型
            i18n.MarkerPen = GetString(dwServiceID, StrID.IDS_INKPENTYPE_01);
            i18n.MikePen = GetString(dwServiceID, StrID.IDS_INKPENTYPE_02);
            i18n.WritingBrush = GetString(dwServiceID, StrID.IDS_INKPENTYPE_03);

            i18n.UpdateMethod = GetString(dwServiceID, StrID.IDS_UPDATE_METHOD);
            i18n.AutoCheckUpdate = GetString(dwServiceID, StrID.IDS_AUTO_UPDATE);
            i18n.ManualCheckUpdate = GetString(dwServiceID, StrID.IDS_MANUAL_UPDATE);
            i18n.CheckFrequence = GetString(dwServiceID, StrID.IDS_UPDATE_INTERVAL);
            i18n.CheckUpdateNow = GetString(dwServiceID, StrID.IDS_CHECK_UPDATE_NOW);

            i18n.InkChange = GetString(dwServiceID, StrID.IDS_INKCHANGE);
            i18n.WritingPadSetting = GetString(dwServiceID, StrID.IDS_WRITING_PAD_SETTING);
            i18n.ButtonConfig = GetString(dwServiceID, StrID.IDS_WRITING_PAD_BUTTON_CONFIG);

            i18n.SendWord = GetString(dwServiceID, StrID.IDS_SEND_WORD_METHOD);

            i18n.Daily = GetString(dwServiceID, StrID.IDS_UPDATE_DAILY);
            i18n.Weekly = GetString(dwServiceID, StrID.IDS_UPDATE_WEEKLY);
            i18n.Biweekly = GetString(dwServiceID, StrID.IDS_UPDATE_BIWEEKLY);
            i18n.Monthly = GetString(dwServiceID, StrID.IDS_UPDATE_MONTHLY);

            i18n.LeftButton = GetString(dwServiceID, StrID.IDS_WRITING_PAD_LEFT_BUTTON);
            // When the product ID from PathManager contains "JPRE", the middle-button label uses
            // the side-button string (136); every other product uses the middle-button string
            // (134). This check reads PathManager, while the pad-direction check further down
            // reads the VersionFile resource.
            if (( PathManager.GetProductId().Contains("JPRE") ))
            {
                i18n.MiddleButton = GetString(dwServiceID, StrID.IDS_WRITING_PAD_SIDE_BUTTON);
            }
            else
            {
                i18n.MiddleButton = GetString(dwServiceID, StrID.IDS_WRITING_PAD_MIDDLE_BUTTON);
            }

            i18n.RightButton = GetString(dwServiceID, StrID.IDS_WRITING_PAD_RIGHT_BUTTON);
            i18n.PadAdjustment = GetString(dwServiceID, StrID.IDS_WRITING_PAD_ADJUSTMENT);

            i18n.Monthly = GetString(dwServiceID, StrID.IDS_UPDATE_MONTHLY);
            i18n.OnlineService= GetString(dwServiceID,StrID.IDS_ONLINE_SERVICE);

            // Fills nine button-function names from consecutive IDs starting at
            // IDS_WRITING_PAD_NEXT_CANDIDATE (139). Indexes 0 to 6 map to 139 to 145 (next
            // candidate through full/half shape). From index 7 one extra is added, so 7 maps to
            // 147 and 8 to 148, and 146 is not used by this list. The loop writes entries 0 to 8
            // of the list.
            for (Int32 i = 0; i < 9; i++)
            {
                if (i >= 7 )
                {
                    // The cast sum is converted back to a StrID, so GetString looks it up by
                    // member name; for i = 7 the key is "IDS_WRITING_PAD_INPUT_TOOL".
                    i18n.MiddlePadButtonFuncList[i].Name = GetString(dwServiceID, (StrID)(StrID.IDS_WRITING_PAD_NEXT_CANDIDATE + (i + 1)));
                }
                else
                {
                    i18n.MiddlePadButtonFuncList[i].Name = GetString(dwServiceID, (StrID)(StrID.IDS_WRITING_PAD_NEXT_CANDIDATE + (i)));
                }
            }

            // Uses the same index-to-ID mapping as the loop above (0 to 6 map to 139 to 145, 7 and
            // 8 map to 147 and 148), but writes into PadButtonFuncList. Adding or reordering StrID
            // members between 139 and 148 changes the labels of both lists.
            for (Int32 i = 0; i < 9; i++)
            {
                if (i >= 7)
                {
                    i18n.PadButtonFuncList[i].Name = GetString(dwServiceID, (StrID)(StrID.IDS_WRITING_PAD_NEXT_CANDIDATE + (i+1)));
                }
                else
                {
                    i18n.PadButtonFuncList[i].Name = GetString(dwServiceID, (StrID)(StrID.IDS_WRITING_PAD_NEXT_CANDIDATE + (i) ));
                }
            }

            // The block scopes the AllConfig lookup. szTemp is assigned on both branches, so it is
            // definitely set before it is copied into i18n.Translation.
            string szTemp;
            {
                // Reads the current AllConfig application resource at call time, so the label
                // reflects the translation state when the language changes.
                var ac = System.Windows.Application.Current.FindResource("AllConfig") as BrireVex.AllConfig;
                // The label names the action the toggle would take: while translation is on it
                // shows the close-translate text (3), and while it is off it shows the
                // open-translate text (2).
                if (ac.UseTranslation)
                {
                    szTemp = GetString(dwServiceID, StrID.IDS_CLOSE_TRANSLATE);
                }
                else
                {
                    szTemp = GetString(dwServiceID, StrID.IDS_OPEN_TRANSLATE);
                }
            }
            i18n.Translation = szTemp;
            // Fills entries 0 to 4 of the full-screen timeout list from IDS_INKSPEED_TYPE1 to
            // IDS_INKSPEED_TYPE5 (91 to 95). This list starts one ID later than the writing-pad
            // list below, so IDS_INKSPEED_TYPE0 (90) is not part of it.
            for (Int32 i = 0; i < 5; i++)
            {
                i18n.FullScreenTimeoutValues[i].Name = GetString(dwServiceID, (StrID)(StrID.IDS_INKSPEED_TYPE1 + i));
            }
            // Fills entries 0 to 5 of the writing-pad timeout list from IDS_INKSPEED_TYPE0 to
            // IDS_INKSPEED_TYPE5 (90 to 95). For example, i = 3 reads 93, the key
            // "IDS_INKSPEED_TYPE3".
            for (Int32 i = 0; i < 6; i++)
            {
                i18n.WritingPadTimeoutValues[i].Name = GetString(dwServiceID, (StrID)(StrID.IDS_INKSPEED_TYPE0 + i));
            }
            // Fills entries 0 to 7 with IDS_PENSOUND_0 to IDS_PENSOUND_7 (61 to 68). The later
            // pen-sound IDs up to 84 are not loaded here.
            for (Int32 i = 0; i < 8; i++)
            {
                i18n.PenSoundList[i].Name = GetString(dwServiceID, (StrID)(StrID.IDS_PENSOUND_0 + i));
            }

            i18n.FullHalfShape = GetString(dwServiceID, StrID.IDS_WRITING_PAD_FULLHALFSHAPE);
            i18n.Writing = GetString(dwServiceID, StrID.IDS_WRITING);
            i18n.ChineseOutputSetting = GetString(dwServiceID, StrID.IDS_CHINESE_OUTPUT_SETTING);
            i18n.UpdateSetting = GetString(dwServiceID, StrID.IDS_UPDATE_SETTING);
            i18n.UI_Language = GetString(dwServiceID, StrID.IDS_UI_LANGUAGE);
            i18n.VerCHT = GetString(dwServiceID, StrID.IDS_VER_CHT);
            i18n.VerCHS = GetString(dwServiceID, StrID.IDS_VER_CHS);
            i18n.VerJPN = GetString(dwServiceID, StrID.IDS_VER_JPN);
            i18n.VerENG = GetString(dwServiceID, StrID.IDS_VER_ENG);
            i18n.More = GetString(dwServiceID, StrID.IDS_MORE);
            i18n.AutoRun = GetString(dwServiceID, StrID.IDS_AUTORUN);
            i18n.LearningString = GetString(dwServiceID, StrID.IDS_LEARNING_STRING);
            i18n.CustomPhrase = GetString(dwServiceID, StrID.IDS_CUSTOM_PHRASE);
            i18n.AI = GetString(dwServiceID, StrID.IDS_AI_LEARNING);
            i18n.Signature = GetString(dwServiceID, StrID.IDS_SIGNATURE);
            i18n.FreePad = GetString(dwServiceID, StrID.IDS_FREE_PAD);
            i18n.SingleDoubleMode = GetString(dwServiceID, StrID.IDS_SINGLE_DOUBLE_MODE);
            i18n.SameSound = GetString(dwServiceID, StrID.IDS_SAMESOUND_GROUP);
            i18n.BoPoMo = GetString(dwServiceID, StrID.IDS_BOPOMO);
            i18n.HanPin = GetString(dwServiceID, StrID.IDS_HANPIN);
            i18n.YuePin = GetString(dwServiceID, StrID.IDS_YUEPIN);
            i18n.Preview = GetString(dwServiceID, StrID.IDS_INKPREVIEW);
            i18n.InkSpeed_Pad = GetString(dwServiceID, StrID.IDS_INKSPEED_PAD);
            i18n.RecogKernel = GetString(dwServiceID, StrID.IDS_RECOG_KERNEL);
            i18n.UILang_ChangeNotifySentence = GetString(dwServiceID, StrID.IDS_UILANG_CHANGE_NOTIFY_SENTENCE);
            i18n.PPJr = GetString(dwServiceID, StrID.IDS_PPJR);
            i18n.Manual = GetString(dwServiceID, StrID.IDS_MANUAL);
            i18n.About = GetString(dwServiceID, StrID.IDS_ABOUT);
            i18n.PleaseCorrect = GetString(dwServiceID, StrID.IDS_PLEASE_CORRECT);
            i18n.InputComplete = GetString(dwServiceID, StrID.IDS_INPUT_COMPLETE);
            i18n.DataManagement = GetString(dwServiceID, StrID.IDS_DATA_MANAGEMENT);
            i18n.Recitation = GetString(dwServiceID, StrID.IDS_RECITATION);
            i18n.EnableDisplaySyncEffect = GetString(dwServiceID, StrID.IDS_ENABLE_DISPLAY_SYMC_EFFECT);
            i18n.Tips = GetString(dwServiceID, StrID.IDS_TIPS);
            i18n.TipsBubbleToolbar = GetString(dwServiceID, StrID.IDS_TOOLTIP_BUBBLE_TOOLBAR);
            i18n.TipsCharset = GetString(dwServiceID, StrID.IDS_TOOLTIP_CHARSET);
            i18n.TipsChineseOutput = GetString(dwServiceID, StrID.IDS_TOOLTIP_CHINESE_OUTPUT);
            i18n.TipsFullscreenWritePadMode = GetString(dwServiceID, StrID.IDS_TOOLTIP_FULLSCREEN_WRITEPAD_MODE);
            i18n.TipsInkSetting = GetString(dwServiceID, StrID.IDS_TOOLTIP_INK_SETTING);
            i18n.TipsPenUpTimeout = GetString(dwServiceID, StrID.IDS_TOOLTIP_WRITE_TIMEOUT);
            i18n.TipsPronunciationSetting = GetString(dwServiceID, StrID.IDS_TOOLTIP_SOUND_GROUP);
            i18n.TipsRecogKernel = GetString(dwServiceID, StrID.IDS_TOOLTIP_RECOG_KERNEL);
            i18n.TipsRecogMode = GetString(dwServiceID, StrID.IDS_TOOLTIP_RECOG_MODE);
            i18n.TipsSameSound = GetString(dwServiceID, StrID.IDS_TOOLTIP_SAME_SOUND);
            i18n.TipsUILanguage = GetString(dwServiceID, StrID.IDS_TOOLTIP_UI_LANGUAGE);
            i18n.TipsUISize = GetString(dwServiceID, StrID.IDS_TOOLTIP_UISIZE);
            i18n.TipsUpdateMethod = GetString(dwServiceID, StrID.IDS_TOOLTIP_UPDATE_METHOD);
            i18n.TipsWritePadButtonSetting = GetString(dwServiceID, StrID.IDS_TOOLTIP_WRITEPAD_BUTTON_SETTING);
            i18n.TipsAutoRun = GetString(dwServiceID, StrID.IDS_TOOLTIP_AUTORUN);
            i18n.TipsPadDirection = GetString(dwServiceID, StrID.IDS_TOOLTIP_PAD_DIRECTION);
            i18n.TipsPadVirtualButtonFunc = GetString(dwServiceID, StrID.IDS_TOOLTIP_PAD_VIRTUAL_BUTTON_FUNCTION);
            i18n.TipsSwitchMode = GetString(dwServiceID, StrID.IDS_TOOLTIP_PAD_SWITCH_MODE);
            i18n.Yes = GetString(dwServiceID, StrID.IDS_YES);
            i18n.No = GetString(dwServiceID, StrID.IDS_NO);
            i18n.CloseConfirmQuestion = GetString(dwServiceID, StrID.IDS_CLOSE_CONFIRM);
            i18n.DontAskMeAgain = GetString(dwServiceID, StrID.IDS_DONT_ASK_ME_AGAIN);
            i18n.PadDirection = GetString(dwServiceID, StrID.IDS_PAD_DIRECTION);
            i18n.CandidateWord = GetString(dwServiceID, StrID.IDS_TOOLTIP_CANDIDATE_WORD);
            i18n.PostRelatedWord = GetString(dwServiceID, StrID.IDS_TOOLTIP_POST_RELATED_WORD);
            i18n.Homophone = GetString(dwServiceID, StrID.IDS_TOOLTIP_HOMOPHONE);
            i18n.FullHalfShapeSymbol = GetString(dwServiceID, StrID.IDS_TOOLTIP_FULLWIDTH_SYMBOL);
            // The pad-direction labels depend on the ProductID of the VersionFile resource, not on
            // the language. The "JMIN" check runs first, so a product ID containing both markers
            // gets the JMIN mapping.
            var vf = System.Windows.Application.Current.FindResource("VersionFile") as VersionFile;

            // Under JMIN the three slots are rotated: Straight shows the right-hand landscape text
            // (172), RightHand shows portrait (171) and LeftHand shows the left-hand landscape
            // text (173).
            if (vf.ProductID.Contains("JMIN"))
            {
                i18n.PadDirectionStraight = GetString(dwServiceID, StrID.IDS_PAD_DIRECTION_RIGHTHAND_LANDSCAPE);
                i18n.PadDirectionRightHand = GetString(dwServiceID, StrID.IDS_PAD_DIRECTION_PORTRAIT);
                i18n.PadDirectionLeftHand = GetString(dwServiceID, StrID.IDS_PAD_DIRECTION_LEFTHAND_LANDSCAPE);
            }
            else if (vf.ProductID.Contains("JRFP"))
            {
                // Under JRFP, Straight shows portrait (171), while RightHand and LeftHand swap
                // texts: RightHand gets left-hand landscape (173) and LeftHand gets right-hand
                // landscape (172).
                i18n.PadDirectionStraight = GetString(dwServiceID, StrID.IDS_PAD_DIRECTION_PORTRAIT);
                i18n.PadDirectionRightHand = GetString(dwServiceID, StrID.IDS_PAD_DIRECTION_LEFTHAND_LANDSCAPE);
                i18n.PadDirectionLeftHand = GetString(dwServiceID, StrID.IDS_PAD_DIRECTION_RIGHTHAND_LANDSCAPE);
            }
            else
            {
                // For every other product each slot gets its matching text: portrait, right-hand
                // landscape and left-hand landscape.
                i18n.PadDirectionStraight = GetString(dwServiceID, StrID.IDS_PAD_DIRECTION_PORTRAIT);
                i18n.PadDirectionRightHand = GetString(dwServiceID, StrID.IDS_PAD_DIRECTION_RIGHTHAND_LANDSCAPE);
                i18n.PadDirectionLeftHand = GetString(dwServiceID, StrID.IDS_PAD_DIRECTION_LEFTHAND_LANDSCAPE);
            }

            i18n.PadVirtualButtonFunc = GetString(dwServiceID, StrID.IDS_PAD_VIRTUAL_BUTTON_FUNCTION);
            i18n.PadIDMatch = GetString(dwServiceID, StrID.IDS_PAD_IDMATCH);
            i18n.PadIDMatchSuccess = GetString(dwServiceID, StrID.IDS_PAD_IDMATCH_SUCCESS);
            i18n.PadIDMatchFailed = GetString(dwServiceID, StrID.IDS_PAD_IDMATCH_FAILED);
            i18n.PadIDMatchGuideMessage = GetString(dwServiceID, StrID.IDS_PAD_IDMATCH_GUIDE_MESSAGE);
            i18n.Stop = GetString(dwServiceID, StrID.IDS_STOP);
            i18n.ErrorReport = GetString(dwServiceID, StrID.IDS_ERROR_REPORT);
            i18n.TC_SC_Convert = GetString(dwServiceID, StrID.IDS_TC_SC_CONVERT);
            i18n.Restore = GetString(dwServiceID,StrID.IDS_RESTORE);
            i18n.FullUnicodeCharSet = GetString(dwServiceID, StrID.IDS_SETTING_RARE_CHARSET);

            // From here the lookups call the table directly with literal keys instead of going
            // through GetString. mutliLang was assigned at the start of this method, so it is not
            // null here. A literal key equal to a StrID member name, such as
            // "IDS_BUBBLE_NSUPPORT", reads the same entry GetString would.
            i18n.DisableAutoUpdate = mutliLang.GetStringByID("IDS_DISABLE_AUTO_UPDATE");
            i18n.BubbleIsNotSupport = mutliLang.GetStringByID("IDS_BUBBLE_NSUPPORT");
            i18n.SwitchToMouse = mutliLang.GetStringByID("IDS_WRITING_PAD_SWITCH_TO_MOUSE");
            i18n.PadButtonFuncDescription = mutliLang.GetStringByID("IDS_PAD_BTN_DESCRIPTION");

            // The PP_ keys have no StrID member, so a literal string is the only way to reach
            // them.
            i18n.NotNow = mutliLang.GetStringByID("PP_NOT_NOW");
            i18n.Update = mutliLang.GetStringByID("PP_UPDATE");
            i18n.NeverShow = mutliLang.GetStringByID("PP_NEVER_SHOW");
            i18n.TheLastVersion = mutliLang.GetStringByID("PP_THE_LATEST_VERSION");
            i18n.ReleaseNote = mutliLang.GetStringByID("PP_RELEASE_NOTE");
            i18n.IsReady2InstallNow = mutliLang.GetStringByID("PP_IS_READY_TO_INSTALL_NOW");

            // The property names here match their keys, so renaming either side has to be done in
            // both the PPI18N class and the string table.
            i18n.IDS_SEND_STRING = mutliLang.GetStringByID("IDS_SEND_STRING");
            i18n.IDS_MULTI_WRITING = mutliLang.GetStringByID("IDS_MULTI_WRITING");

            i18n.IDS_MAKECODE = mutliLang.GetStringByID("IDS_MAKECODE");
            i18n.IDS_MAKECODE_START = mutliLang.GetStringByID("IDS_MAKECODE_START");
            i18n.IDS_MAKECODE_STOP = mutliLang.GetStringByID("IDS_MAKECODE_STOP");
            i18n.IDS_MAKECODE_MSG = mutliLang.GetStringByID("IDS_MAKECODE_MSG");
            i18n.IDS_MAKECODE_STATUS = mutliLang.GetStringByID("IDS_MAKECODE_STATUS");
            i18n.IDS_MAKECODE_DOWN = mutliLang.GetStringByID("IDS_MAKECODE_DOWN");
            i18n.IDS_MAKECODE_FAILURE = mutliLang.GetStringByID("IDS_MAKECODE_FAILURE");
            i18n.IDS_MAKECODE_ING = mutliLang.GetStringByID("IDS_MAKECODE_ING");

            // The property names say SWITCHMODE, but the keys read are the IDS_MOUSEMODE entries.
            // The same two keys fill the mouse-mode list entries at the end of this method.
            i18n.IDS_SWITCHMODE_OPEN = mutliLang.GetStringByID("IDS_MOUSEMODE_OPEN");
            i18n.IDS_SWITCHMODE_CLOSE = mutliLang.GetStringByID("IDS_MOUSEMODE_CLOSE");

            i18n.IDS_AUTOHIDEWINDOW = mutliLang.GetStringByID("IDS_AUTOHIDEWINDOW");
            i18n.IDS_AUTOHIDEWINDOW_TIP = mutliLang.GetStringByID("IDS_AUTOHIDEWINDOW_TIP");
            i18n.IDS_AUTOBACKUP = mutliLang.GetStringByID("IDS_AUTOBACKUP");

            // All five of these keys also exist as StrID members (216 to 220), so GetString with
            // those members would read the same entries.
            i18n.WvFeature = mutliLang.GetStringByID("IDS_WV_FEATURE");
            i18n.TurnOn = mutliLang.GetStringByID("IDS_TURN_ON");
            i18n.WvTeach = mutliLang.GetStringByID("IDS_WV_TEACH");
            i18n.ClearWvHistory = mutliLang.GetStringByID("IDS_CLEAR_WV_HISTORY");
            i18n.MsgToastNotify = mutliLang.GetStringByID("IDS_TRAY_BALLOON_MSG");
            
            // Only entries 0 and 1 of the mouse-mode middle-button list are renamed. They get the
            // same open and close texts as IDS_SWITCHMODE_OPEN and IDS_SWITCHMODE_CLOSE above.
            i18n.MouseModeMiddlePadButtonFuncList[0].Name = mutliLang.GetStringByID("IDS_MOUSEMODE_OPEN");
            i18n.MouseModeMiddlePadButtonFuncList[1].Name = mutliLang.GetStringByID("IDS_MOUSEMODE_CLOSE");
        }

        /// <summary>
        /// Numbered from 1, so 0, the default of an unset field such as lastLang, is not a member.
        /// UILangToArg casts raw integers to this type, so these numbers also serve as the external
        /// integer codes for UI languages.
        /// </summary>
        public enum Lang
        {
            zhTW = 1, //Taiwan
            zhCN = 2, //China
            en = 3, //US
            ja = 4, //Japanese
            ko = 5,
        };
    
        /// <summary>
        /// 多語系ID
        /// </summary>
        public enum StrID : int
        {
            /// <summary>
            /// Only the member names are used as table keys. The numbers matter where code adds
            /// offsets: the pad-button loops walk 139 to 148, the timeout loops walk 90 to 95 and
            /// the pen-sound loop walks 61 to 68. Inserting a member inside those ranges shifts
            /// which label each list entry receives.
            /// </summary>
            IDS_GENERAL = 1,                                //通用設定
            IDS_OPEN_TRANSLATE = 2,
            IDS_CLOSE_TRANSLATE = 3,
            IDS_SETTING = 4,                                //開啟設定
            IDS_YES = 5,                                    //是
            IDS_NO = 6,                                     //否
            IDS_OK = 7,                                     //OK
            IDS_CANCEL = 8,                                 //Cancel
            IDS_IGOTIT = 9,                                 //I got it
            IDS_APPLY = 10,                                  //套用

            IDS_OPEN = 11,                                      //開啟
            IDS_CLOSE = 12,                                     //關閉
            IDS_CLOSE_CONFIRM = 13,                             //這將關閉智慧書寫板輸入工具。\n確定要關閉嗎？
            IDS_DONT_ASK_ME_AGAIN = 14,                         //下次關閉智慧書寫板輸入工具時不再詢問
            IDS_CLOSING_MESSAGE = 15,                           //智慧書寫板輸入工具主程式正在關閉，請稍後再關閉IME
            IDS_MINIMIZE = 16,                                  //最小化
            IDS_RESTORE = 17,                                   //還原(Restore)
            IDS_MANUAL = 18,                                    //幫助
            IDS_ABOUT = 19,                                     //關於
            IDS_ERROR_REPORT = 20,                              //錯誤回報
            IDS_ONLINE_SERVICE = 21,                           //線上服務
            IDS_SYMBOL = 22,                              //符號
            IDS_PHRASE = 23,                              //聯想詞

            IDS_INPUT_TOOL = 24,                                //智慧書寫板輸入工具
            IDS_INPUT_ASSIST = 25,                              //智慧代打
            IDS_WRITING_PAD = 26,                               //智慧書寫板
            IDS_MORE = 27,                                      //延伸功能
            IDS_LEARNING_STRING = 28,                           //學習文字列表
            IDS_CUSTOM_PHRASE = 29,                             //自訂詞庫
            IDS_AI_LEARNING = 30,                               //AI學習功能
            IDS_SIGNATURE = 31,                                 //簽名檔

            IDS_RECITATION = 32,                                //背誦功能
            IDS_DATA_MANAGEMENT = 33,                           //資料管理
            IDS_PLEASE_CORRECT = 34,                            //修正文字
            IDS_INPUT_COMPLETE = 35,                            //輸入完成
            IDS_TIPS = 36,                                      //Tips圓點功能
            IDS_BUBBLE_INTERFACE = 37,                          //泡泡視窗
            IDS_AUTORUN = 38,                                   //開機啟動智慧代打

            IDS_UI_SIZE = 39,                                   //介面大小
            IDS_BIG = 40,                                       //大
            IDS_SMALL = 41,                                     //小

            IDS_UI_LANGUAGE = 42,                               //介面語言
            IDS_UILANG_CHANGE_NOTIFY_SENTENCE = 43,             //介面語言變更模式啟動設定後

            IDS_VER_CHT = 44,                                   //繁版
            IDS_VER_CHS = 45,                                   //簡版
            IDS_VER_JPN = 46,                                   //日版
            IDS_VER_ENG = 47,                                   //英版
            IDS_WRITING = 48,                                   //書寫風格

            IDS_SINGLE_PAD = 49,                                //單書寫板
            IDS_DOUBLE_PAD = 50,                                //雙書寫板
            IDS_FREE_PAD = 51,                                  //自由書寫板

            IDS_INK = 52,                                       //筆跡
            IDS_INKCOLOR = 53,                                  //書寫顏色
            IDS_INKMONO = 54,                                   //單一顏色
            IDS_INKMULTICOLOR = 55,                             //多色
            IDS_INKCHANGE = 56,                                 //書寫顏色變化表
            IDS_INKSLOW = 57,                                   //慢
            IDS_INKFAST = 58,                                   //快
            IDS_INKWIDTH = 59,                                  //筆跡大小
            IDS_INKPENSOUND = 60,                               //書寫音效選擇

            /// <summary>
            /// These 24 pen-sound IDs are consecutive, and SetLang reaches them as IDS_PENSOUND_0
            /// plus an index, currently only for indexes 0 to 7.
            /// </summary>
            IDS_PENSOUND_0 = 61,                                //0. 無
            IDS_PENSOUND_1 = 62,                                //1. 砂紙
            IDS_PENSOUND_2 = 63,                                //2. 著色
            IDS_PENSOUND_3 = 64,                                //3. 陀螺
            IDS_PENSOUND_4 = 65,                                //4. 鉛筆
            IDS_PENSOUND_5 = 66,                                //5. 機械筆
            IDS_PENSOUND_6 = 67,                                //6. 毛筆
            IDS_PENSOUND_7 = 68,                                //7. 毛毯
            IDS_PENSOUND_8 = 69,                                //8. 音效 A
            IDS_PENSOUND_9 = 70,                                //9. 音效 B
            IDS_PENSOUND_10 = 71,                               //10. 音效 C
            IDS_PENSOUND_11 = 72,                               //11. 音效 D
            IDS_PENSOUND_12 = 73,                               //12. 音效 E
            IDS_PENSOUND_13 = 74,                               //13. 音效 F
            IDS_PENSOUND_14 = 75,                               //14. 音效 G
            IDS_PENSOUND_15 = 76,                               //15. 音效 H
            IDS_PENSOUND_16 = 77,                               //16. 音效 I
            IDS_PENSOUND_17 = 78,                               //17. 音效 J
            IDS_PENSOUND_18 = 79,                               //18. 音效 K
            IDS_PENSOUND_19 = 80,                               //19. 音效 L
            IDS_PENSOUND_20 = 81,                               //20. 音效 M
            IDS_PENSOUND_21 = 82,                               //21. 音效 N
            IDS_PENSOUND_22 = 83,                               //22. 音效 O
            IDS_PENSOUND_23 = 84,                               //23. 音效 P

            IDS_INKPENTYPE = 85,                                //書寫筆類型
            IDS_INKPREVIEW = 86,                                //筆跡預覽
            IDS_WRITE_TIMEOUT = 87,                             //書寫等待時間選擇

            IDS_INKSPEED = 88,                                  //筆跡顯示速度
            IDS_INKSPEED_PAD = 89,                              //書寫板筆跡顯示速度

            /// <summary>
            /// This consecutive block feeds both timeout lists: the writing-pad list uses offsets 0
            /// to 5 from TYPE0, and the full-screen list uses offsets 0 to 4 from TYPE1.
            /// </summary>
            IDS_INKSPEED_TYPE0 = 90,                            //0. 短(0.1 sec)
            IDS_INKSPEED_TYPE1 = 91,                            //1. 正常(0.3 sec)
            IDS_INKSPEED_TYPE2 = 92,                            //2. 長(0.5 sec)
            IDS_INKSPEED_TYPE3 = 93,                            //3. 更長(0.8 sec)
            IDS_INKSPEED_TYPE4 = 94,                            //4. 最長(1.2 sec)
            IDS_INKSPEED_TYPE5 = 95,                            //5. 最短(0 sec)

            IDS_INKPENTYPE_01 = 96,                             //1.簽字筆
            IDS_INKPENTYPE_02 = 97,                             //2.鉛筆
            IDS_INKPENTYPE_03 = 98,                             //3.書寫筆

            IDS_CHINESE_OUTPUT_SETTING = 99,                    //中文輸出選項
            IDS_SETTING_CHINESE_OUTPUT = 100,                   //中文顯示選項
            IDS_SETTING_BIG_ONLY = 101,                         //繁體
            IDS_SETTING_GB_ONLY = 102,                          //簡體
            IDS_SETTING_BIG_AND_GB = 103,                       //繁簡共同
            IDS_SOUND_GROUP = 104,                              //交換語音設定
            IDS_NoSound = 105,                                  //無
            IDS_TWSound = 106,                                  //台灣
            IDS_HKSound = 107,                                  //香港
            IDS_SETTING_CHARSET = 108,                          //文字集選擇
            IDS_SETTING_RUNNING = 109,                          //執行模式
            IDS_SETTING_RARE_CHARSET = 110,                     //多語言
            IDS_SETTING_HK_CHARSET = 111,                       //國語補充
            IDS_SETTING_HK_LINK_DESC = 112,                     //提供額外廣東話語音辨識優化模型

            IDS_SEND_WORD_METHOD = 113,                         //文字輸出設定
            IDS_FULL_SHAPE = 114,                               //全形
            IDS_HALF_SHAPE = 115,                               //半形

            IDS_FULLSCREEN_WRITEPAD_MODE = 116,                 //書寫板模式
            IDS_SINGLE_DOUBLE_MODE = 117,                       //單書寫板/雙書寫板
            IDS_CLEAR = 118,                                    //清除
            IDS_FINISH = 119,                                   //完成

            IDS_RECOGNITION = 120,                              //辨識設定
            IDS_RECOG_MODE = 121,                               //辨識模式
            IDS_RECOG_CHINESE = 122,                            //中文
            IDS_RECOG_ENGLISH = 123,                            //英文
            IDS_RECOG_NUMBER = 124,                             //數字
            IDS_RECOG_SYMBOL = 125,                             //符號
            IDS_RECOG_JAPAN = 126,                              //日文
            IDS_RECOG_HIRA_KATA = 127,                          //平片假名
            IDS_RECOG_KOREA = 128,                              //韓文
            IDS_RECOG_ENGNUM = 129,                             //英文數字
            IDS_RECOG_KERNEL = 130,                             //辨識核心

            IDS_WRITING_PAD_SETTING = 131,                      //書寫板設定
            IDS_WRITING_PAD_BUTTON_CONFIG = 132,                //書寫板按鈕設定
            IDS_WRITING_PAD_LEFT_BUTTON = 133,                  //左側鍵                        
            IDS_WRITING_PAD_MIDDLE_BUTTON = 134,                //中間鍵
            IDS_WRITING_PAD_RIGHT_BUTTON = 135,                 //右側鍵
            IDS_WRITING_PAD_SIDE_BUTTON = 136,                  //側鍵
            IDS_WRITING_PAD_ADJUSTMENT = 137,                   //位置偏移調校
            IDS_WRITING_PAD_ADJUSTMENT_FAIL = 138,              //位置偏移調校(Fail)
            /// <summary>
            /// SetLang reads 139 to 145 and 147 to 148 of this block by offset from
            /// IDS_WRITING_PAD_NEXT_CANDIDATE. Member 146 sits between them and is skipped by those
            /// loops.
            /// </summary>
            IDS_WRITING_PAD_NEXT_CANDIDATE = 139,               //下一候選字
            IDS_WRITING_PAD_NEXT_SYMBOL = 140,                  //下一個符號候選
            IDS_WRITING_PAD_BACKSPACE = 141,                    //倒退鍵
            IDS_WRITING_PAD_DELETE = 142,                       //刪除鍵
            IDS_WRITING_PAD_NEXT_LINE = 143,                    //換行鍵
            IDS_WRITING_PAD_TAB = 144,                          //TAB鍵
            IDS_WRITING_PAD_FULLHALFSHAPE = 145,                //全半形
            IDS_WRITING_PAD_TRANSLATION = 146,                  //翻譯
            IDS_WRITING_PAD_INPUT_TOOL = 147,                   //智慧書寫板輸入工具
            IDS_WRITING_PAD_AIASSISTANT = 148,                  //智慧代打
            IDS_WRITING_PAD_SWITCH_MODE = 149,                  //切換書寫板/滑鼠模式

            IDS_TC_SC_CONVERT = 150,                            //繁簡轉換

            IDS_UPDATE_SETTING = 151,                           //更新設定
            IDS_UPDATE_METHOD = 152,                            //更新方式
            IDS_AUTO_UPDATE = 153,                              //自動更新
            IDS_UPDATE_DAILY = 154,                             //隔日更新
            IDS_UPDATE_WEEKLY = 155,                            //每週更新
            IDS_UPDATE_BIWEEKLY = 156,                          //雙週更新
            IDS_UPDATE_MONTHLY = 157,                           //每月更新
            IDS_MANUAL_UPDATE = 158,                            //手動更新
            IDS_UPDATE_INTERVAL = 159,                          //檢查頻率
            IDS_CHECK_UPDATE_NOW = 160,                         //立即檢查

            IDS_SAMESOUND_GROUP = 161,                              //同音字組
            IDS_BOPOMO = 162,                                       //注音
            IDS_HANPIN = 163,                                       //漢語拼音
            IDS_YUEPIN = 164,                                       //粵語拼音
            IDS_PPJR = 165,                                         //PPJr
            IDS_PPJR_EZGO = 166,                                    //神奇手寫筆
            IDS_PPJR_EZGO_BIBAO = 167,                              //筆寶寫字器
            IDS_PPJR_WIRELESS_PEN = 168,                               //無線智慧筆
            IDS_ENABLE_DISPLAY_SYMC_EFFECT = 169,                    //書寫等待-書寫同步顯示效果
            IDS_PAD_DIRECTION = 170,                                //書寫方向
            IDS_PAD_DIRECTION_PORTRAIT = 171,                       //直式
            IDS_PAD_DIRECTION_RIGHTHAND_LANDSCAPE = 172,            //右手(鍵盤在右)，手寫筆向鍵盤
            IDS_PAD_DIRECTION_LEFTHAND_LANDSCAPE = 173,             //左手(鍵盤在左)，手寫筆向鍵盤
            IDS_PAD_VIRTUAL_BUTTON_FUNCTION = 174,                  //按鍵設定
            IDS_PAD_IDMATCH = 175,                                  //配對
            IDS_PAD_IDMATCH_GUIDE_MESSAGE = 176,                    //配對設定會持續配對偵測，配對完成後請停止偵測。
            IDS_STOP = 177,                                         //停止
            IDS_PAD_IDMATCH_SUCCESS = 178,                          //配對成功，ID：
            IDS_PAD_IDMATCH_FAILED = 179,                           //配對失敗
            IDS_RETRY = 180,                                        //重試
            IDS_PAD_NOT_FOUND = 181,                                //未偵測到書寫板
            IDS_LOCALE_INVALID = 182,                               //目前語系無法提供設定
            IDS_LOCALE_ONLY_ON_CHINESE_OS = 183,                    //僅在中文Windows可提供設定

            IDS_TOOLTIP_CANDIDATE_WORD = 184,                       //候選字：您可以在候選字選擇您想要使用的文字
            IDS_TOOLTIP_FULLWIDTH_SYMBOL = 185,                     //全形符號：輸出「，。！、？：「」（）...」這類全形符號
            IDS_TOOLTIP_HALFWIDTH_SYMBOL = 186,                     //半形符號：輸出「,.!、?:"()...」這類半形符號
            IDS_TOOLTIP_POST_RELATED_WORD = 187,                    //後續聯想詞：在相關聯想詞可輸出每個聯想字詞
            IDS_TOOLTIP_HOMOPHONE = 188,                            //同音字：點選可上下滑動畫面，以尋找需要文字
            IDS_TOOLTIP_UISIZE = 189,                               //介面大小：選擇您習慣的介面大小
            IDS_TOOLTIP_BUBBLE_TOOLBAR = 190,                       //您可以選擇開啟「泡泡視窗」，設定為您喜愛的外觀模式
            IDS_TOOLTIP_UI_LANGUAGE = 191,                          //切換您慣用的中文語系與外國語系的介面
            IDS_TOOLTIP_CHINESE_OUTPUT = 192,                       //您可以選擇智慧書寫板輸出繁體或簡體文字
            IDS_TOOLTIP_SAME_SOUND = 193,                           //您可以點選同音字組，更改同音字內容
            IDS_TOOLTIP_SOUND_GROUP = 194,                          //您可以開啟ㄅㄆㄇ注音標示
            IDS_TOOLTIP_RECOG_MODE = 195,                           //您可以選擇辨識模式為「中文」、「英文」、「數字」、「符號」
            IDS_TOOLTIP_RECOG_KERNEL = 196,                         //您可選擇智慧書寫板標準版或是極速版辨識模式
            IDS_TOOLTIP_CHARSET = 197,                              //您可以過濾您不想輸出的文字匯編內容
            IDS_TOOLTIP_FULLSCREEN_WRITEPAD_MODE = 198,             //書寫板模式選項區分「單書寫板」與「雙書寫板」
            IDS_TOOLTIP_WRITE_TIMEOUT = 199,                        //您可選擇書寫筆順停滯設定時間，並搭配下列的左側、中間、右側鍵設定使用
            IDS_TOOLTIP_INK_SETTING = 200,                          //您可以選擇您喜愛筆跡樣式的顏色、大小、與書寫灌墨速度
            IDS_TOOLTIP_WRITEPAD_BUTTON_SETTING = 201,              //您可以依需求變更書寫板按鈕上的功能
            IDS_TOOLTIP_UPDATE_METHOD = 202,                        //您可以選擇設備連線網路後，軟體可以「自動更新」或「手動更新」是否為最新版
            IDS_TOOLTIP_AUTORUN = 203,                              //您可以選擇將筆觸診斷寶盒開機後就自動執行
            IDS_TOOLTIP_PAD_DIRECTION = 204,                        //您可以在螢幕鍵盤、智慧書時與手寫筆大小方向配對選擇
            IDS_TOOLTIP_PAD_VIRTUAL_BUTTON_FUNCTION = 205,          //您可以自訂手寫筆功能按鍵設定
            IDS_TOOLTIP_PAD_SWITCH_MODE = 206,                      //您可以在智慧書寫板輸入或是書寫板手寫辨識鍵盤滑鼠模式間做切換,\n至少要有兩個項目是書寫板才能開啟切換功能
            IDS_BUBBLE_NSUPPORT = 207,                              //泡泡視窗目前不支援[全螢幕書寫板]模式功能功能
            IDS_WRITING_PAD_SWITCH_TO_MOUSE = 208,                  //目前是滑鼠模式,按鈕需有兩個項目是書寫板才能切換至智慧書寫板輸入區
            IDS_PAD_BTN_DESCRIPTION = 209,                          //書寫板左鍵/中鍵/右鍵需有一個是書寫板才能設定切換電腦滑鼠模式
            IDS_BACKUPPROGRESS = 210,                		        //備份清單
            IDS_AIASSISTANT = 211,                                  //智慧代打已開啟，Ctrl+F2可關閉。
            IDS_OS_NOTSUPPORTED = 212,                              //目前的作業系統不支援智慧代打。
            IDS_REGION_NOTSUPPORTED = 213,                          //當語系為「中文(台灣)」、「中文(中國)」以外，智慧代打會停止啟動。
            IDS_HW_NOTSUPPORTED = 214,                              //此配件尚未通過驗證。
            IDS_SUPPORTEDHW_LINK = 215,                             //了解智慧代打支援的設備

            /// <summary>
            /// The last block is also read in SetLang through literal keys with the same names, so
            /// renaming these members does not change those lookups.
            /// </summary>
            IDS_WV_FEATURE                                   = 216,   //智慧搜尋(EZ-Wizard)
            IDS_TURN_ON                                      = 217,   //啟用智慧搜尋(EZ-Wizard)
            IDS_WV_TEACH                                     = 218,   //啟用智慧搜尋後，說出關鍵詞會自動開啟對應的搜尋或網站
            IDS_CLEAR_WV_HISTORY                             = 219,   //清除智慧搜尋的歷史紀錄
            IDS_TRAY_BALLOON_MSG                             = 220, //您是否要開啟 "智慧搜尋(EZ-wizard)"
        };
    }
}
