/*
 * Looks up file-system locations through a native PathManager.dll call, identified by integer path
 * codes. Construction allocates the shared 260-character buffer and immediately resolves the
 * keyboard INI path into m_strKBIniPath; GetPath can then be called for other codes. Failures are
 * logged through the App's trace listener instead of propagating.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SolteRen
{
    class ValvaTraPath
    {
        public const int m_nMaxPath = 260;
        public string m_strKBIniPath = "";
        /// <summary>
        /// Static, so all instances share one buffer and each new instance replaces it; GetPath
        /// needs it assigned first, which the constructor does.
        /// </summary>
        public static System.Text.StringBuilder PathBuilder;

        
        /// <summary>
        /// Codes are grouped by hundreds: 1xx folders, 2xx AI_ entries, 3xx learned strings, 4xx
        /// phrase files, 5xx ROOT_7x entries, 6xx settings files; the numbers are passed unchanged
        /// to the native lookup.
        /// </summary>
        enum PathType
        {
            ROOT = 100,
            APP_PATH = 101,
            DEFAULT_FOLDER = 102,
            TEMP_FOLDER = 103,
            BACKUP_7x_FOLDER = 104,

            AI_CHT = 200,
            AI_CHS = 201,
            AI_JPN = 202,
            AI_KOR = 203,


            LEARN_STRING_CHT = 300,
            LEARN_STRING_INK_CHT = 301,
            LEARN_STRING_CHS = 302,
            LEARN_STRING_INK_CHS = 303,
            LEARN_STRING_JPN = 304,
            LEARN_STRING_INK_JPN = 305,
            LEARN_STRING_KOR = 306,
            LEARN_STRING_INK_KOR = 307,

            DEFAULT_PHRASE_CHT = 400,
            DEFAULT_PHRASE_CHS = 401,
            DEFAULT_PHRASE_JPN = 402,
            DEFAULT_PHRASE_KOR = 403,

            USER_PHRASE_CHT = 404,
            USER_PHRASE_CHS = 405,
            USER_PHRASE_JPN = 406,
            USER_PHRASE_KOR = 407,

            SELECTED_PHRASE_CHT = 408,
            SELECTED_PHRASE_CHS = 409,
            SELECTED_PHRASE_JPN = 410,
            SELECTED_PHRASE_KOR = 411,

            REMEMBER_PHRASE_CHT = 412,
            REMEMBER_PHRASE_CHS = 413,
            REMEMBER_PHRASE_JPN = 414,
            REMEMBER_PHRASE_KOR = 415,


            ROOT_72 = 500,
            ROOT_7x_AI_CHT = 501,
            ROOT_7x_AI_CHS = 502,

            ROOT_7x_USER_PHRASE = 503,
            ROOT_7x_USER_PHRASE_UNI = 504,

            ROOT_7x_LEARN_STRING_CHT = 505,
            ROOT_7x_LEARN_STRING_CHS = 506,

            USER_SETTTING = 600,
            DEFAULT_USER_SETTING = 601,
            KEYBOARD_INI = 602
        }

        [DllImport("PathManager.dll", CharSet = CharSet.Unicode)]
        public static extern void GetFullPath(int nPathType, System.Text.StringBuilder strPath);

        /// <summary>
        /// On any exception, such as a missing DLL or entry point, Result keeps its prior value, so
        /// m_strKBIniPath stays empty after construction.
        /// </summary>
        public void GetPath(int nPathType, ref string Result)
        {
            try
            {
                GetFullPath(nPathType, PathBuilder);
                Result = PathBuilder.ToString();
            }
            catch (Exception ex)
            {
                App o = (App)System.Windows.Application.Current;
                o.m_cDebug.WriteLine("m_strIniPath" + ex.ToString());
            }
        }

        public ValvaTraPath()
        {
            PathBuilder = new System.Text.StringBuilder(m_nMaxPath);
            GetPath((int)PathType.KEYBOARD_INI, ref m_strKBIniPath);
        }
    }
}
