using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace BrireVex
{
    /// <summary>
    /// NEW style message box
    /// </summary>
    internal class PPMessageBox
    {
        private const string DLLName = "PPOwnerDrawMSG.dll";

        [DllImport(PPMessageBox.DLLName)]
        private static extern int ODM_Inital(ref UInt32 pdwServiceID, int nLang);
        [DllImport(PPMessageBox.DLLName, CharSet = CharSet.Auto)]
        private static extern int ODM_MessageBox(UInt32 dwServiceID, IntPtr hWnd, string lpText, string lpCaption, int uType);
        [DllImport(PPMessageBox.DLLName)]
        private static extern int ODM_UnInital(ref UInt32 pdwService);
        [DllImport(PPMessageBox.DLLName)]
        private static extern int ODM_SetMultiLange(UInt32 dwServiceID, int nLang);

        /// <summary>
        /// Zero means the service is not set up yet. ODM_Inital fills in the ID through the ref
        /// argument.
        /// </summary>
        private static UInt32 dwServiceID = 0;

        /// <summary>
        /// The first call creates the service with the language. Later calls only switch its
        /// language. Show ignores the return code.
        /// </summary>
        static private int SetLang(int Lang)
        {
            int LangID = (int)PPMLang.LangEnumToLangID((PPMLang.Lang)Lang);

            if (0 == PPMessageBox.dwServiceID)
                return PPMessageBox.ODM_Inital(ref PPMessageBox.dwServiceID, LangID);
            else
                return PPMessageBox.ODM_SetMultiLange(dwServiceID, LangID);
        }
        public enum ButtonType
        {
            /// <summary>
            /// These values are passed unchanged as uType to ODM_MessageBox.
            /// </summary>
            MB_OK = 0x00000000,
            MB_OKCANCEL = 0x00000001,
            MB_YESNOCANCEL = 0x00000003,
            MB_YESNO = 0x00000004,
            MB_RETRYCANCEL = 0x00000005,
        }

        public enum ReturnCode
        {
            IDOK = 1,
            IDCANCEL = 2,
            IDYES = 6,
            IDNO = 7
        }

        static public ReturnCode Show(String text, String caption, ButtonType btnType)
        {
            // The language is read from the AllConfig resource on every call, so a change to
            // UILang applies to the next box shown.
            int lang = ((AllConfig)Application.Current.FindResource("AllConfig")).UILang;
            SetLang(lang);

            // IntPtr.Zero shows the box with no owner window. Any return value not listed in
            // ReturnCode still comes back as a cast enum value.
            return (ReturnCode)PPMessageBox.ODM_MessageBox(PPMessageBox.dwServiceID, IntPtr.Zero, text, caption, (int)btnType);
        }

        static public ReturnCode Show(IntPtr handle, String text, String caption, ButtonType btnType)
        {
            int lang = ((AllConfig)Application.Current.FindResource("AllConfig")).UILang;
            SetLang(lang);

            return (ReturnCode)PPMessageBox.ODM_MessageBox(PPMessageBox.dwServiceID, handle, text, caption, (int)btnType);
        }

        ~PPMessageBox()
        {
            PPMessageBox.ODM_UnInital(ref PPMessageBox.dwServiceID);
        }
    }
}
