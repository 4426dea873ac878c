using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using PPConvert;

namespace SolteRen
{
    /// <summary>
    /// Localized captions of the keyboard through PPMLANG.DLL, as PPConvert's PPMLang does it: one
    /// TLS service ID per instance, strings from Lang\KBSOFT.MLG. A caption the language file does
    /// not give keeps the text the layout shows.
    /// </summary>
    public class PPMLang
    {
        public enum StrID
        {
            IDS_ZHUYIN = 1,
            IDS_HANPIN = 2,
            IDS_ENGLISH = 3,
            IDS_SPACE = 4,
            IDS_SYMBOL = 5,
            IDS_CLOSE = 6,
            IDS_GRAPH = 7,
            IDS_SQUARE = 8,
            IDS_MATH = 9,
            IDS_ALPHABET = 10,
            IDS_HIRAGANA = 11,
            IDS_KATAKANA = 12,
            IDS_PARENTHESES = 13,
            IDS_GENERAL = 14,
        };

        private uint m_dwServiceID;
        private System.Text.StringBuilder sb;
        private const int MAX_PATH = 260;
        private const String DLLName = "PPMLANG.DLL";

        [DllImport(DLLName)]
        private static extern UInt32 InitializePPMlagTls();
        [DllImport(DLLName)]
        private static extern void UnInitializePPMlagTls(UInt32 dwTlsID);
        [DllImport(DLLName)]
        private static extern int SetActiveLanguage(UInt32 dwTlsID, UInt32 langID);
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        private static extern Int32 SetInitPPMlagIniFile(UInt32 dwTlsID, String filename);
        [DllImport(DLLName, CharSet = CharSet.Unicode)]
        private static extern Int32 SetMLGFile(UInt32 dwTlsID, String unicodeFileName);
        [DllImport(DLLName, CharSet = CharSet.Unicode)]
        private static extern Int32 GetLanguageStringW(UInt32 dwTlsID, Int32 nID, System.Text.StringBuilder destString, Int32 bufferSize);

        public enum Lang : int { zhTW = 1, zhCN, en, ja, ko }

        public PPMLang()
        {
            App AppMain = (App)Application.Current;
            // PPMLANG.DLL is looked up in the program's folder, before the first native call.
            string strApp = System.Windows.Forms.Application.StartupPath + "\\";
            win32api.SetDllDirectory(strApp);
            sb = new System.Text.StringBuilder(MAX_PATH);

            m_dwServiceID = InitializePPMlagTls();
            Int32 nRes = SetInitPPMlagIniFile(m_dwServiceID, strApp + @"Lang\PPMLANG.INI");
            AppMain.m_cDebug.WriteLine("SetInitPPMlagIniFile return " + nRes);
            nRes = SetMLGFile(m_dwServiceID, strApp + @"Lang\KBSOFT.MLG");
            AppMain.m_cDebug.WriteLine("SetMLGFile return " + nRes);
        }

        ~PPMLang()
        {
            UnInitializePPMlagTls(m_dwServiceID);
        }

        /// <summary>
        /// The -lang codes 0804, 0404 and 0409; anything else is Traditional Chinese.
        /// </summary>
        public void SetAPLang(string strSeletedLang)
        {
            if (strSeletedLang.Contains("0804"))
            {
                SetLang(Lang.zhCN);
                return;
            }
            if (strSeletedLang.Contains("0409"))
            {
                SetLang(Lang.en);
                return;
            }
            SetLang(Lang.zhTW);
        }

        /// <summary>
        /// The values are Windows LCIDs, as in PPConvert's PPMLang.
        /// </summary>
        public void SetLang(Lang lang)
        {
            uint langID;
            switch (lang)
            {
                case Lang.zhTW:
                    langID = 1028;
                    break;
                case Lang.zhCN:
                    langID = 2052;
                    break;
                case Lang.ja:
                    langID = 1041;
                    break;
                default:
                    langID = 1033;
                    break;
            }
            SetActiveLanguage(m_dwServiceID, langID);
        }

        public string GetStringByLang(StrID strID)
        {
            GetLanguageStringW(m_dwServiceID, (int)strID, sb, sb.Capacity);
            return sb.ToString();
        }

        /// <summary>
        /// Sets the control's caption when the language file gives a text for it.
        /// </summary>
        private void SetCaption(ContentControl control, StrID strID)
        {
            string strText = GetStringByLang(strID);
            if (strText.Length > 0)
            {
                control.Content = strText;
            }
        }

        /// <summary>
        /// The captions of the eight symbol groups.
        /// </summary>
        public void SetSymbolLang(SymbolKBLayout symbolKB)
        {
            SetCaption(symbolKB.BtnGraph, StrID.IDS_GRAPH);
            SetCaption(symbolKB.BtnSqure, StrID.IDS_SQUARE);
            SetCaption(symbolKB.BtnMath, StrID.IDS_MATH);
            SetCaption(symbolKB.BtnAlphabet, StrID.IDS_ALPHABET);
            SetCaption(symbolKB.BtnHiragana, StrID.IDS_HIRAGANA);
            SetCaption(symbolKB.BtnKatakana, StrID.IDS_KATAKANA);
            SetCaption(symbolKB.BtnParentheses, StrID.IDS_PARENTHESES);
            SetCaption(symbolKB.BtnGeneral, StrID.IDS_GENERAL);
        }

        /// <summary>
        /// The bottom bar's captions; the three layout names are also kept in the window, which
        /// compares them to tell the layouts apart.
        /// </summary>
        public void SetStateLang(MainKBLayout mainKB)
        {
            NormalButtomKeyBoard bottom = (NormalButtomKeyBoard)mainKB.FindResource("NormalButtomKB");
            SetCaption(bottom.StatePinYin, StrID.IDS_ZHUYIN);
            SetCaption(bottom.StateHanPin, StrID.IDS_HANPIN);
            SetCaption(bottom.StateEnglish, StrID.IDS_ENGLISH);
            SetCaption(bottom.btnSpace, StrID.IDS_SPACE);
            SetCaption(bottom.btnSymbol, StrID.IDS_SYMBOL);
            SetCaption(bottom.btnClose, StrID.IDS_CLOSE);
            mainKB.m_strZhuPin = bottom.StatePinYin.Content.ToString();
            mainKB.m_strHanPin = bottom.StateHanPin.Content.ToString();
            mainKB.m_strEnglish = bottom.StateEnglish.Content.ToString();
        }
    }
}
