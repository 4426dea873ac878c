/*
 * Wraps the native PPOwnerDrawMSG.dll message box. The constructor starts a service in the library
 * and keeps the returned id in m_dwMsgboxServiceID. SetMsgLang, MessageBoxEx and MsgButtonRename
 * pass that id on every call, and the finalizer hands it back through ODM_UnInital.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;



namespace PPConvert
{
    public class MessageBoxExtend
    {   
        [DllImport("PPOwnerDrawMSG.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ODM_Inital(ref uint dwServiceID, int nLang);        
        [DllImport("PPOwnerDrawMSG.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ODM_MessageBox(uint dwServiceID, IntPtr hwnd, String strText, String strCaption, int uType);
        [DllImport("PPOwnerDrawMSG.dll", CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ODM_MsgButtonRename(uint dwServiceID, IntPtr hwnd, String strText, String strCaption, int uType, String strPrevButton, String strNextButton);
        [DllImport("PPOwnerDrawMSG.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ODM_SetMultiLange(uint dwServiceID, int nLang);   
        [DllImport("PPOwnerDrawMSG.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ODM_UnInital(ref uint dwServiceID);

        /// <summary>
        /// Filled by ODM_Inital through ref; it keeps its default value when initialization throws.
        /// </summary>
        private UInt32 m_dwMsgboxServiceID;

        public static System.Text.StringBuilder MessageBoxBuilder;

        public MessageBoxExtend()
        {
            MessageBoxBuilder = new System.Text.StringBuilder(260);
            try
            {
                // A missing or unloadable library raises an exception here. The exception is
                // written to the App debug tracer, so construction still completes.
                ODM_Inital(ref m_dwMsgboxServiceID, 950);
            }
            catch(Exception e)
            {
                App AppMain;
                AppMain = (App)App.Current;
                AppMain.m_cDebug.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// The checks run in the order 0804, 0404, 0409, and the first substring found wins; for
        /// example "0409" sets 0x0409. A string with none of them leaves whatever language the
        /// library was initialized with.
        /// </summary>
        public void SetMsgLang(string strSeletedLang)
        {
            //set language
            if (strSeletedLang.Contains("0804"))
            {
                ODM_SetMultiLange(m_dwMsgboxServiceID, 0x0804);
                return;
            }
            if (strSeletedLang.Contains("0404"))
            {
                ODM_SetMultiLange(m_dwMsgboxServiceID, 0x0404);
                return;
            }
            if (strSeletedLang.Contains("0409"))
            {
                ODM_SetMultiLange(m_dwMsgboxServiceID, 0x0409);
                return;
            }
            
        }
        /// <summary>
        /// uType is narrowed from long to int for the native call; the callers' values 0 and 4 fit.
        /// </summary>
        public int MessageBoxEx(IntPtr hwnd, String strText, String strCaption, long uType)
        {
            return ODM_MessageBox(m_dwMsgboxServiceID, hwnd, strText, strCaption, (int)uType);
        }
        /// <summary>
        /// The two strings replace the captions of the box's buttons. The native result is returned
        /// unchanged, so ConvertQueryWin can compare it with IDYES.
        /// </summary>
        public int MsgButtonRename(IntPtr hwnd, String strText, String strCaption, long uType, String strPrevButton, String strNextButton)
        {
            return ODM_MsgButtonRename(m_dwMsgboxServiceID, hwnd, strText, strCaption, (int)uType, strPrevButton, strNextButton);
        }
        /// <summary>
        /// Release happens only when the garbage collector finalizes the object, so the timing is
        /// never deterministic. A library that failed to load has nothing to release, and the
        /// failure must not end the process from the finalizer thread.
        /// </summary>
        ~MessageBoxExtend()
        {
            try
            {
                ODM_UnInital(ref m_dwMsgboxServiceID);
            }
            catch (Exception)
            {
            }
        }

    }
}
