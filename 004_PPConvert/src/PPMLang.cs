/*
 * Supplies localized UI text from the native PPMLANG.DLL. The constructor points the DLL search
 * path at the application folder, obtains a service id, and registers the INI and MLG files from
 * the Lang subfolder. SetAPLang maps a language code string to a Windows language id through
 * SetLang. GetStringByLang looks up one string by StrID into a shared buffer, and the per-window
 * methods use it to fill captions, labels and message texts. The per-window methods must run after
 * SetAPLang, or the text comes back in whatever language the library starts with.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace PPConvert
{
    public class PPMLang
    {


        private MyTraceListener MyTracer;
        private App AppMain;
        /// <summary>
        /// Each value is the numeric id handed to GetLanguageStringW, so renumbering an entry
        /// changes which string comes back.
        /// </summary>
        public enum  StrID
        {
            IDS_MSG_7X_UP_UPDATE = 1,
            IDS_OK = 2,
            IDS_CANCEL = 3,
            IDS_CAPTION_8X = 4,
            IDS_CAPTION_7X = 5,
            IDS_CAPTION_BAR = 6,
            IDS_IMPORT_MESSAGE_OK = 7,
            IDS_IMPORT_MESSAGE_ERROR = 8,
            IDS_IMPORT_BUTTON = 9,
            IDS_EXPORT_BUTTON = 10,
            IDS_CONVERT_LABEL = 11,
            IDS_MSG_7X_Down_UPDATE = 12,
            IDS_END = 13,
            IDS_USER = 14,
            IDS_CONVERT_DOUBLE_CHECK = 15,
            IDS_CONVERT_DOUBLE_CHECK_CAPTION = 16,
            IDS_CONVERT_DOUBLE_PREVBTN = 17,
            IDS_CONVERT_DOUBLE_NEXTBTN = 18,
            IDS_IMPORT_MESSAGE_FAIL = 19,
        };
        private string strApp = "";
        private uint m_dwServiceID;
        private string MLGPath = "";
        private string IniPath = "";
        /// <summary>
        /// One buffer of MAX_PATH characters serves every lookup. GetStringByLang returns a
        /// ToString copy, so earlier results are not changed by later lookups.
        /// </summary>
        private System.Text.StringBuilder sb;
        private const int MAX_PATH = 260;
        private const String DLLName = "PPMLANG.DLL";

        //Native API declarations
        [DllImport(DLLName)]
        private static extern UInt32 InitializePPMlagTls();
        [DllImport(DLLName)]
        private static extern void UnInitializePPMlagTls(UInt32 dwTlsID);
        [DllImport(DLLName)]
        private static extern int SetActiveLanguage(UInt32 dwTlsID, UInt32 langID);
        /// <summary>
        /// Following each import's CharSet, the INI path is marshalled as an ANSI string and the
        /// MLG path as UTF-16.
        /// </summary>
        [DllImport(DLLName, CharSet = CharSet.Ansi)]
        private static extern Int32 SetInitPPMlagIniFile(UInt32 dwTlsID, String filename);
        [DllImport(DLLName, CharSet = CharSet.Unicode)]
        private static extern Int32 SetMLGFile(UInt32 dwTlsID, String unicodeFileName);
        [DllImport(DLLName, CharSet = CharSet.Unicode)]
        private static extern Int32 GetLanguageStringW(UInt32 dwTlsID, Int32 nID, System.Text.StringBuilder destString, Int32 bufferSize);


        /// <summary>
        /// Values start at 1: zhTW is 1, zhCN 2, en 3, ja 4 and ko 5.
        /// </summary>
        public enum Lang : int { zhTW=1, zhCN, en , ja, ko }        
        

        public PPMLang()
        {
            AppMain = (App)App.Current;

            // SetDllDirectory has to run before the first native call, because DllImport loads
            // PPMLANG.DLL at that call (InitializePPMlagTls below). This way the library is found
            // in the application folder.
            strApp = System.Windows.Forms.Application.StartupPath + "\\";
            win32api.SetDllDirectory(strApp);
            MLGPath = strApp + @"Lang\PPCONVERT.MLG";
            IniPath = strApp + @"Lang\PPMLANG.INI";
            MyTracer = AppMain.m_cDebug;
            sb = new System.Text.StringBuilder(MAX_PATH);

            // This id is passed to every later native call made by this instance.
            m_dwServiceID = InitializePPMlagTls();
            Int32 nRes = 0;
            nRes = SetInitPPMlagIniFile(m_dwServiceID, IniPath);
            // The return codes are only written to the trace, and the constructor continues
            // whatever they are.
            MyTracer.WriteLine("SetInitPPMlagIniFile return " + nRes);
            nRes = SetMLGFile(m_dwServiceID, MLGPath);
            MyTracer.WriteLine("SetMLGFile return " + nRes);        
        }
        /// <summary>
        /// Runs when the garbage collector finalizes the object. SetDllDirectory(null) restores the
        /// default DLL search order for the whole process, not only for this instance.
        /// </summary>
        ~PPMLang()
        {
            PPConvert.PPMLang.UnInitializePPMlagTls(m_dwServiceID);
            win32api.SetDllDirectory(null);
        }

        /// <summary>
        /// Mapping: "0804" gives zhCN, "0404" gives zhTW, "0409" gives en, and any other string
        /// gives zhTW. Trace: "0409" becomes Lang.en, which SetLang turns into 1033.
        /// </summary>
        public void SetAPLang(string strSeletedLang)
        {
            //set language            
            if( strSeletedLang.Contains("0804"))
            {
                this.SetLang(PPMLang.Lang.zhCN);
                return;
            }
            if (strSeletedLang.Contains("0404"))
            {
                this.SetLang(PPMLang.Lang.zhTW);
                return;
            }
            if (strSeletedLang.Contains("0409"))
            {
                this.SetLang(PPMLang.Lang.en);
                return;
            }
            this.SetLang(PPMLang.Lang.zhTW);
            return;
        }
        /// <summary>
        /// The ids are the decimal forms of the codes SetAPLang checks: 1033 is 0x0409, 2052 is
        /// 0x0804 and 1028 is 0x0404. ko has no case of its own and falls to the English default.
        /// </summary>
        public void  SetLang(PPMLang.Lang lang)
        {
           uint langID;  
            switch( lang)
            {
                
                case PPMLang.Lang.en:
                   langID = 1033; //LANG_ENGLISH
                    break;
                case PPMLang.Lang.zhTW:
                    langID = 1028; //LANG_CHINESE_TRADITIONAL
                    break;
                case PPMLang.Lang.zhCN:
                    langID = 2052; //LANG_CHINESE_SIMPLIFIED
                    break;
                case PPMLang.Lang.ja:
                    langID = 1041; //LANG_JAPANESE
                    break;

                default:
                    langID = 1033; // LANG_ENGLISH
                    break;
            }          
            
           int Result = SetActiveLanguage(m_dwServiceID, langID);
        } 
        /// <summary>
        /// The lookup writes at most sb.Capacity characters into the shared buffer, and each call
        /// also traces the service id.
        /// </summary>
        public string GetStringByLang(PPMLang.StrID strID)
        {
            MyTracer.WriteLine("InitializePPMlagTls return serviceID=" + m_dwServiceID);
            int Result = GetLanguageStringW(m_dwServiceID, ((int)strID), sb, sb.Capacity);
            return sb.ToString();
        }

        public void SetSelectedZipLang(SelectedZipWindow SelectedZipWin)
        {
            SelectedZipWin.btnImport.Content = GetStringByLang(PPMLang.StrID.IDS_IMPORT_BUTTON);
            SelectedZipWin.btnExport.Content = GetStringByLang(PPMLang.StrID.IDS_EXPORT_BUTTON);
            SelectedZipWin.btnEnd.Content = GetStringByLang(PPMLang.StrID.IDS_END);
            SelectedZipWin.Title = GetStringByLang(PPMLang.StrID.IDS_CAPTION_8X);
        }
        
        /// <summary>
        /// Besides the visible text, this stores the success, failure and user strings on the
        /// window for its later messages.
        /// </summary>
        public void ConvertWindowLang(ConvertWindow win)
        {
            win.LabelConvertShow.Text = GetStringByLang(PPMLang.StrID.IDS_CONVERT_LABEL);
            win.Title = GetStringByLang(PPMLang.StrID.IDS_CAPTION_BAR);
            win.m_strSuccess = GetStringByLang(PPMLang.StrID.IDS_IMPORT_MESSAGE_OK);
            win.m_strFail = GetStringByLang(PPMLang.StrID.IDS_IMPORT_MESSAGE_FAIL) ;
            win.m_strUser = GetStringByLang(PPMLang.StrID.IDS_USER);
        }

        public void ConvertQueryWinLang(ConvertQueryWin win)
        {
            win.textBlockConvertInfoUpper.Text = GetStringByLang(PPMLang.StrID.IDS_MSG_7X_UP_UPDATE);
            win.textBlockConvertInfoDown.Text = GetStringByLang(PPMLang.StrID.IDS_MSG_7X_Down_UPDATE);
            win.Title = GetStringByLang(PPMLang.StrID.IDS_CAPTION_7X);
            win.btnOK.Content = GetStringByLang(PPMLang.StrID.IDS_OK);
            win.btnCancel.Content = GetStringByLang(PPMLang.StrID.IDS_CANCEL);
            win.m_strDoubleCheckMsg = GetStringByLang(PPMLang.StrID.IDS_CONVERT_DOUBLE_CHECK);
            win.m_strDoubleCheckCatpion = GetStringByLang(PPMLang.StrID.IDS_CONVERT_DOUBLE_CHECK_CAPTION);
            win.m_strDoubleCheckPrevBtn = GetStringByLang(PPMLang.StrID.IDS_CONVERT_DOUBLE_PREVBTN);
            win.m_strDoubleCheckNextBtn = GetStringByLang(PPMLang.StrID.IDS_CONVERT_DOUBLE_NEXTBTN);
        }
        
        /// <summary>
        /// Called from Convert7xBar.OnSourceInitialized, before the first conversion pass starts.
        /// </summary>
        public void Convert7xBarfn(Convert7xBar win)
        {
            win.LabelConvertShow.Text = GetStringByLang(PPMLang.StrID.IDS_CONVERT_LABEL);
            win.Title = GetStringByLang(PPMLang.StrID.IDS_CAPTION_BAR);
            win.strSuccess = GetStringByLang(PPMLang.StrID.IDS_IMPORT_MESSAGE_OK);

        }
    }
}
