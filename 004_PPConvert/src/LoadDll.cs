/*
 * Wraps the native conversion component. Construction opens a service instance and stores its ID,
 * ConvertALLData runs one conversion from a source to a target ConvertPathStruct with the given
 * options, and the finalizer closes the instance. Both structs use sequential layout with Unicode
 * strings, so their field order must match what the component reads. Exceptions during opening or
 * closing go to the App trace listener and are not rethrown.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
namespace PPConvert
{
    public class LoadDll
    {
        #region DLLImport

        /// <summary>
        /// Field order and types form the native layout, so reordering changes what the component
        /// receives.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ConvertParameter
        {
            public bool IsUserPhraseConvert;
            public bool IsLearnConvert;
            public bool IsAIConvert;
            public bool IsAppend;
            public int nConvertModel;
            public bool IsProgressBar;
        }

        /// <summary>
        /// Each string field may hold several paths joined by '*', as ConvertPath builds them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ConvertPathStruct
        {
            public string strBackupDirectory;
            public string strLearn_lrn;
            public string strLearn_Ink;
            public string strUserPhrase_UserData;
            public string strUserPhrase_DefaultDB;
            public string strUserPhrase_RankDB;
            public string strAI_rec;
        }

        #endregion

        #region const

        public const int m_nMAX_PHRASE_LENGTH = 200;
        public const int m_nRTN_SUCCESS = 1;
        public const int m_nCODE_LENGTH = 10;
        /// <summary>
        /// Static, so every LoadDll instance shares the ID from the latest InitConvertInstance
        /// call.
        /// </summary>
        public static UInt32 m_dwServiceID;

        #endregion

        #region Function
        public LoadDll()
        {
            try
            {
                // Exceptions such as a missing DLL are logged, and the ID then keeps its previous
                // value.
                InitConvertInstance(ref m_dwServiceID);
            }
            catch (Exception e)
            {
                (((App)Application.Current)).m_cDebug.WriteLine(e.Message);
            }
        }
        [DllImport("ConvertComponent.dll", SetLastError = true)]
        public static extern Int32 InitConvertInstance(ref UInt32 dwServiceID);
        [DllImport("ConvertComponent.dll", SetLastError = true)]
        public static extern Int32 ConvertALLFormat(UInt32 dwServiceID, ref ConvertPathStruct pstSourceConvertPath, ref ConvertPathStruct pstTargetConvertPath, ConvertParameter stParameter);
        /// <summary>
        /// Returns the component's status, m_nRTN_SUCCESS when the conversion started well.
        /// </summary>
        public Int32 ConvertALLData(ref ConvertPathStruct pstSourceConvertPath, ref ConvertPathStruct pstTargetConvertPath, ConvertParameter stParameter)
        {
            // Passes the stored service ID, so a LoadDll must have been constructed first.
            return ConvertALLFormat(m_dwServiceID, ref pstSourceConvertPath, ref pstTargetConvertPath, stParameter);
        }
        [DllImport("ConvertComponent.dll", SetLastError = true)]
        public static extern Int32 UninConvert(ref UInt32 pdwServiceID);
        ~LoadDll()
        {
            try
            {
                // Runs from the finalizer when the object is collected, not at a fixed point.
                UninConvert(ref m_dwServiceID);
            }
            catch (Exception e)
            {
                (((App)Application.Current)).m_cDebug.WriteLine(e.Message);
            }

        }
        #endregion

    }
}
