using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace BrireVex
{
    /// <summary>
    /// The product's file locations, from the native PathManager.dll as PPConvert's ConvertPath
    /// uses it: GetFullPath(path type) and GetPPJRVersion.
    /// </summary>
    public static class PathManager
    {
        /// <summary>
        /// These numbers are passed to GetFullPath unchanged (the same ones as in ConvertPath and
        /// ValvaTraPath).
        /// </summary>
        public enum PathType
        {
            FOLDER_ROOT = 100,                  // the user's data folder
            FOLDER_PRODUCT_ID = 105,            // {user data}\{product id}
            FILE_LEARN_STRING_CHT = 300,
            FILE_LEARN_STRING_INK_CHT = 301,
            FILE_LEARN_STRING_CHS = 302,
            FILE_LEARN_STRING_INK_CHS = 303,
            FILE_LEARN_STRING_JPN = 304,
            FILE_LEARN_STRING_INK_JPN = 305,
            FILE_LEARN_STRING_KOR = 306,
            FILE_LEARN_STRING_INK_KOR = 307,
            FILE_USER_PHRASE_CHT = 404,
            FILE_USER_PHRASE_CHS = 405,
            FILE_USER_PHRASE_JPN = 406,
            FILE_USER_PHRASE_KOR = 407,
            FILE_USER_SETTTING = 600,           // {user data}\Settings.dat
            FILE_KEYBOARD_INI = 602,            // the on-screen keyboard's ini
        }

        private const int MAX_PATH = 260;

        [DllImport("PathManager.dll", CharSet = CharSet.Unicode)]
        private static extern void GetFullPath(Int32 nPathType, StringBuilder strPath);

        [DllImport("PathManager.dll", CharSet = CharSet.Unicode)]
        private static extern void GetPPJRVersion(StringBuilder lpVersion);

        /// <summary>
        /// The folder of the signed config in use, when it is not the program's folder ("" until
        /// SetCfgPath).
        /// </summary>
        private static string g_strCfgPath = "";

        public static string GetFullPath(PathType pathType)
        {
            StringBuilder path = new StringBuilder(MAX_PATH);
            GetFullPath((int)pathType, path);
            return path.ToString();
        }

        public static string GetFileName(PathType pathType)
        {
            return Path.GetFileName(GetFullPath(pathType));
        }

        public static string GetUserDataFolder()
        {
            return GetFullPath(PathType.FOLDER_ROOT);
        }

        public static string GetUserSettingPath()
        {
            return GetFullPath(PathType.FILE_USER_SETTTING);
        }

        /// <summary>
        /// The product id is the name of the product-id folder, e.g. "AIPPJR".
        /// </summary>
        public static string GetProductId()
        {
            return Path.GetFileName(GetFullPath(PathType.FOLDER_PRODUCT_ID));
        }

        /// <summary>
        /// The EZGo pens are their own products (ids with "EZ", and AIJRPR).
        /// </summary>
        public static bool IsEZGoPad()
        {
            string strProductId = GetProductId();
            return strProductId.Contains("EZ") || strProductId.Contains("AIJRPR");
        }

        /// <summary>
        /// The installed version for "", else the version written in the folder's Version.txt
        /// (as PPConvert writes it); "" when there is none.
        /// </summary>
        public static string GetVersion(string strFolder)
        {
            if (strFolder.Length == 0)
            {
                return GetVersionInProgramFiles();
            }
            string strVersionFile = strFolder + "\\Version.txt";
            return File.Exists(strVersionFile) ? File.ReadAllText(strVersionFile).Trim() : "";
        }

        public static string GetVersionInProgramFiles()
        {
            StringBuilder version = new StringBuilder(MAX_PATH);
            GetPPJRVersion(version);
            return version.ToString();
        }

        public static string GetCfgPath()
        {
            return g_strCfgPath;
        }

        public static void SetCfgPath(string strPath)
        {
            g_strCfgPath = strPath;
        }

        /// <summary>
        /// The tool that converts learned strings of older versions, run at start.
        /// </summary>
        public static string GetLearnStrConverterPath()
        {
            return Util.ApPath + "\\LearnStrConverter.exe";
        }
    }
}
