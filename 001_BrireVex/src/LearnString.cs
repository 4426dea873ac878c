/*
 * Wraps the native LearnString.dll. The constructor obtains a service ID from InitLearnString,
 * every later call passes that ID, and the finalizer hands it back to UninLearnString. Open and
 * ChangeLang both read the UI language and recognizer engine from the shared AllConfig resource at
 * call time. The native return codes are ignored throughout.
 */
using System;
using System.Runtime.InteropServices;

namespace BrireVex
{
    class LearnString
    {
        const string PPLearnStringComponent_Path = "LearnString.dll";

        UInt32 serviceID;

        /// <summary>
        /// With CharSet.Unicode, each string field is marshalled as a pointer to a UTF-16 string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct LearnPath
        {
            public string pwszCorePath;
            public string pwszUserInkPath;
            public string pwszKeyBoardIniPath;
        }

        [DllImport(PPLearnStringComponent_Path)]
        static extern Int32 InitLearnString(ref UInt32 pdwServiceID);
        [DllImport(PPLearnStringComponent_Path)]
        static extern Int32 UninLearnString(ref UInt32 pdwServiceID);
        [DllImport(PPLearnStringComponent_Path)]
        static extern Int32 OpenLearnStringUI(UInt32 dwServiceID, IntPtr hWndParent, Int32 nWindow_XPos, Int32 nWindow_YPos, bool CenterPos, Int32 nLang, Int32 nCoreLang, Int32 writePadLayoutType, Int32 aiotpRatio);
		[DllImport(PPLearnStringComponent_Path)]
		static extern Int32 ChangeWorkingUILang(UInt32 dwServiceID, Int32 nLang, Int32 nCoreLang);

		public static UInt32 UpdateNotify = Util.RegisterWindowMessageA("LEARN_FILE_UPDATE_V8");
		public static UInt32 CloseNotify = Util.RegisterWindowMessageA("LEARN_FILE_CLOSE_V8");

		public LearnString()
        {
            InitLearnString(ref serviceID);
        }

        Int32 GetLangID()
        {
            AllConfig aConfig = (AllConfig)System.Windows.Application.Current.FindResource("AllConfig");
            return (int)PPMLang.LangEnumToLangID((PPMLang.Lang)aConfig.UILang);
        }

        /// <summary>
        /// Maps the recognizer engine to the LCID that the library takes as its core language: TC
        /// gives 1028, SC 2052, JPN 1041, KOR 1042, and any other engine 1033.
        /// </summary>
        Int32 GetKernelID()
        {
            AllConfig aConfig = (AllConfig)System.Windows.Application.Current.FindResource("AllConfig");
            Int32 nCore = 1033;
            switch((PPRecognizer.RecogEngine)aConfig.RecogEngine)
            {
                case PPRecognizer.RecogEngine.TC:
                    nCore = 1028;
                    break;
                case PPRecognizer.RecogEngine.SC:
                    nCore = 2052;
                    break;
                case PPRecognizer.RecogEngine.JPN:
                    nCore = 1041;
                    break;
                case PPRecognizer.RecogEngine.KOR:
                    nCore = 1042;
                    break;
                default:
                    nCore = 1033;
                    break;
            }
            return nCore;
        }

        public void Open()
        {
            AllConfig aConfig = (AllConfig)System.Windows.Application.Current.FindResource("AllConfig");
            // Passes no parent window and position 0,0 with the center flag set. The pad direction
            // goes through as the layout type and the ratio as 0.
            OpenLearnStringUI(serviceID, IntPtr.Zero, 0, 0, true, GetLangID(), GetKernelID(), aConfig.PadDirection, 0);
        }

        public void ChangeLang()
        {
            ChangeWorkingUILang(serviceID, GetLangID(), GetKernelID());
        }

        /// <summary>
        /// Runs on the finalizer thread at a time chosen by the garbage collector, so the native
        /// service stays open after the last reference is dropped, until collection.
        /// </summary>
        ~LearnString()
        {
            UninLearnString(ref serviceID);
        }
    }
}
