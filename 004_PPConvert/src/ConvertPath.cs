/*
 * Resolves the converter's file locations through the native path library and packs them into
 * ConvertPathStruct records for the conversion component. Each path field holds one or more full
 * file paths joined by '*', with the CHT entry first and the CHS entry second where there are two.
 * The constructor sets the restore and temp locations, then fills the target record, the 7.x
 * source record and the unzip source record, which reuses the target file names. MultiUserBackup
 * later builds one target record and one backup file path per user folder, and all native lookups
 * share the static PathBuilder buffer.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;


namespace PPConvert
{
    public class ConvertPath
    {
        /// <summary>
        /// Chooses which product's 7.x user folder Set7xSourceConvet points at; EZGOGB rewrites a
        /// path segment there.
        /// </summary>
        public enum TypeID
        {
            EZGO,
            EZGOGB
        };

        /// <summary>
        /// These numeric IDs are handed to GetFullPath, and the value, not the name, picks the
        /// location, so renumbering changes every lookup.
        /// </summary>
        enum PathType
        {
            FOLDER_CURRENT_USER_DATA = 100,       //user Data folder:  {Desktop path}\\User Data
            FOLDER_APP_PATH = 101,                    //app path
            FOLDER_TEMP = 103,                    //System temporary folder.
            FOLDER_PRODUCT_ID_FOLDER = 105,       //user Data folder:  {Desktop path}\\User Data\\{SN}
            FOLDER_ALL_USER_DATA = 106,           //user Data folder:  {ALLUSERS path}\\Data

            FOLDER_PPRESTORE = 107,               //PPRestore
            FOLDER_ALL_USER_TEMP = 108,           //user TemporaryFolder folder:  {ALLUSERS path}\\TemporaryFolder


            //AI Model File path
            AI_CHT = 200,  //"Traditional Chinese_AIPwr.rec", 200
            AI_CHS = 201,  //"Simplified Chinese_AIPwr.rec",  201
            AI_JPN = 202,
            AI_KOR = 203,
            //Learn Data file path
            LEARN_STRING_CHT = 300,     //"STString.lrn",                                       //  300
            LEARN_STRING_INK_CHT = 301, //"STData.lrn",                                         //  301
            LEARN_STRING_CHS = 302,    //Simplified Chinese LEARN_STRING_CHS  "STStringCHS.lrn",  302
            LEARN_STRING_INK_CHS = 303, //Simplified Chinese LEARN_STRING_INK_CHS   "STDataCHS.lrn", 303
            LEARN_STRING_JPN = 304,
            LEARN_STRING_INK_JPN = 305,
            LEARN_STRING_KOR = 306,
            LEARN_STRING_INK_KOR = 307,

            //Phrase Manager Data file path
            DEFAULT_PHRASE_CHT = 400,   //{app path}\\Data\\AP_RankDBpp.dat   400
            DEFAULT_PHRASE_CHS = 401,
            DEFAULT_PHRASE_JPN = 402,
            DEFAULT_PHRASE_KOR = 403,
            USER_PHRASE_CHT = 404,
            USER_PHRASE_CHS = 405,
            USER_PHRASE_JPN = 406,
            USER_PHRASE_KOR = 407,
            SELECTED_PHRASE_CHT = 408,  //C:\\Documents and Settings\\All Users\\Data\\CurrentUserSN\\SollaNoUserWordsRank.dat  408
            SELECTED_PHRASE_CHS = 409,
            SELECTED_PHRASE_JPN = 410,
            SELECTED_PHRASE_KOR = 411,
            REMEMBER_PHRASE_CHT = 412,  //{Personal path}\\SollaNoUserWords.dat   412
            REMEMBER_PHRASE_CHS = 413,
            REMEMBER_PHRASE_JPN = 414,
            REMEMBER_PHRASE_KOR = 415,

            //--------------------------------------------------------------------------
            // 7.2 and 7.x user setting.
            //--------------------------------------------------------------------------
            ROOT_72 = 500,
            ROOT_7x_AI_CHT = 501,
            ROOT_7x_AI_CHS = 502,
            ROOT_7x_USER_PHRASE = 503,
            ROOT_7x_USER_PHRASE_UNI = 504,
            ROOT_7x_LEARN_STRING_CHT = 505,
            ROOT_7x_LEARN_STRING_CHS = 506,

            USER_SETTTING = 600,                  //user data folder:  {ALLUSERS path}\\Data\\{User CN}\\Setting.dat
            DEFAULT_USER_SETTING = 601,           //defualt setting: {APP path}\\Data\\Setting.dat.dat
            KEYBOARD_INI = 602,                   //Keyboard setting:{ALLUSERS path}\\Data\\{CurrentUserSN}\\SollaNoMiniIME_KEYBORD.INI

        };


        /// <summary>
        /// Writes the full path for a PathType ID into the supplied buffer; callers pass
        /// PathBuilder, whose capacity is m_nMaxPath.
        /// </summary>
        [DllImport("PathManager.dll", CharSet = CharSet.Unicode)]
        public static extern void GetFullPath(
            Int32 nPathType,
            StringBuilder strPath);

        [DllImport("PathManager.dll", CharSet = CharSet.Unicode)]
        public static extern void GetPPJRVersion(
           StringBuilder lpVersion);


        /// <summary>
        /// Per-user arrays filled by MultiUserBackup and indexed in step with m_strMultiUsereName
        /// and m_strMultiBackPath; they stay null until it runs.
        /// </summary>
        public LoadDll.ConvertPathStruct[] g_stMultiTarget = null;
        public LoadDll.ConvertPathStruct[] g_stMultiSource = null;
        /// <summary>
        /// Installed locations that conversions write into; the other records are built from its
        /// file names.
        /// </summary>
        public LoadDll.ConvertPathStruct g_stTarget;
        /// <summary>
        /// The 7.x files, relocated under the ROOT_72 folder.
        /// </summary>
        public LoadDll.ConvertPathStruct g_st7xConvet;
        /// <summary>
        /// The same file names as g_stTarget, but inside the Unzip folder.
        /// </summary>
        public LoadDll.ConvertPathStruct g_stSource;
        /// <summary>
        /// Buffer size in characters for every native string result.
        /// </summary>
        public const Int32 m_nMaxPath = 260;
        public const string m_strRestoreFileName = "PPJrRestore.pdat";
        
        /// <summary>
        /// Get App Path
        /// </summary>
        public static StringBuilder PathBuilder;
         
        /// <summary>
        /// backup目標UserName
        /// </summary>
        public string[] m_strMultiUsereName = null;
        /// <summary>
        /// backup目標路徑
        /// </summary>
        public string[] m_strMultiBackPath = null;
        /// <summary>
        /// backup目標數量
        /// </summary>
        public int m_nMultiTargetCount = 0;
        /// <summary>
        /// Restore檔案路徑
        /// </summary>
        public string m_strRestorePath = "";
        /// <summary>
        /// Holds the temp folder plus "\Unzip" once the constructor finishes.
        /// </summary>
        public string m_strImportDirectory = "";
        /// <summary>
        /// Version.txt sits directly in the temp folder, not inside Unzip.
        /// </summary>
        public string m_strVersionFullPath = "";
        public ConvertPath(ConvertPath.TypeID id)
        {
            // The buffer is replaced on every construction and is static, so all instances,
            // including the two App creates, share it; each GetPath result is copied out as a
            // string at once.
            PathBuilder = new StringBuilder((int)ConvertPath.m_nMaxPath);
            string Result = "";
            GetPath((int)PathType.FOLDER_PPRESTORE, ref Result);
            // For example, restore root R and user U give R\U\PPJrRestore.pdat.
            m_strRestorePath = Result + @"\" + System.Environment.UserName + @"\" + m_strRestoreFileName;
            GetPath((int)PathType.FOLDER_TEMP, ref m_strImportDirectory);
            // Taken before the Unzip suffix is appended below.
            m_strVersionFullPath = m_strImportDirectory+@"\Version.txt";
            

            m_strImportDirectory += @"\Unzip";

            // Must run before SetSourceConvet, which copies file names out of g_stTarget; the
            // struct fields start null and the += appends treat that as empty.
            SetTargetConvet(ref g_stTarget);
            Set7xSourceConvet(id, ref g_st7xConvet);
            SetSourceConvet();
            
        }
        public void CreateVersionFile()
        {
            // The version is fetched on every call but only written when the file is absent, so an
            // existing Version.txt keeps its old content.
            string strVersion = "";
            GetVersion(ref strVersion);
            if (!System.IO.File.Exists(m_strVersionFullPath))
            {
                string strDir = System.IO.Path.GetDirectoryName(m_strVersionFullPath);
                if (!System.IO.Directory.Exists(strDir))
                {
                    System.IO.Directory.CreateDirectory(strDir);
                }                
                System.IO.StreamWriter sw = System.IO.File.CreateText(m_strVersionFullPath);
                sw.Write(strVersion);
                sw.Close();

            }
           
        }
        public void DeleteVersionFile()
        {
            if (System.IO.File.Exists(m_strVersionFullPath))
            {
                System.IO.File.Delete(m_strVersionFullPath);
            }
        }
        public void DeleteUnzipFile()
        {
            if (System.IO.Directory.Exists(m_strImportDirectory))
            {
                // The recursive delete removes the whole unzip tree.
                System.IO.Directory.Delete(m_strImportDirectory, true);
            }
        }

        /// <summary>
        /// 取得路徑
        /// </summary>
        /// <param name="nPathType">路徑別</param>
        /// <param name="Result">路徑</param>
        public void GetPath(int nPathType, ref string Result)
        {
            GetFullPath(nPathType, PathBuilder);
            // Copies the buffer out before the next native call overwrites it.
            Result = PathBuilder.ToString();
        }
        /// <summary>
        /// 取得版本
        /// </summary>
        /// <param name="Result">版本</param>
        public void GetVersion(ref string Result)
        {
            GetPPJRVersion( PathBuilder);
            Result = PathBuilder.ToString();
        }

        /// <summary>
        /// 轉換路徑目標種類
        /// </summary>
        /// <param name="stConvert"></param>
        public void SetTargetConvet(ref LoadDll.ConvertPathStruct stConvert)
        {
            // Each pair below builds "CHT*CHS", e.g. "C:\X\a.rec*C:\X\b.rec"; the Result variables
            // are overwritten on every GetPath, so only the concatenated fields keep data.
            string strBackupDirectory = "", Result = "", Result1 = "", Result2 = "", Result3 = "";

            GetPath((int)PathType.FOLDER_TEMP, ref strBackupDirectory);
            // strBackupDirectory is set only on this record; records built with ChangeDirectory
            // leave it unset.
            stConvert.strBackupDirectory = strBackupDirectory;


            GetPath((int)PathType.AI_CHT, ref Result);
            stConvert.strAI_rec += Result + "*";

            GetPath((int)PathType.AI_CHS, ref Result);
            stConvert.strAI_rec += Result;


            GetPath((int)PathType.LEARN_STRING_CHT, ref Result1);
            stConvert.strLearn_lrn += Result1 + "*";

            GetPath((int)PathType.LEARN_STRING_CHS, ref Result1);
            stConvert.strLearn_lrn += Result1;

            GetPath((int)PathType.LEARN_STRING_INK_CHT, ref Result2);
            stConvert.strLearn_Ink += Result2 + "*";

            GetPath((int)PathType.LEARN_STRING_INK_CHS, ref Result2);
            stConvert.strLearn_Ink += Result2;

            // DefaultDB is not relocated by SetSourceConvet, and MultiUserBackup copies it
            // unchanged.
            GetPath((int)PathType.DEFAULT_PHRASE_CHT, ref Result3);
            stConvert.strUserPhrase_DefaultDB += Result3 + "*";

            GetPath((int)PathType.DEFAULT_PHRASE_CHS, ref Result3);
            stConvert.strUserPhrase_DefaultDB += Result3;


            GetPath((int)PathType.SELECTED_PHRASE_CHT, ref Result3);
            stConvert.strUserPhrase_RankDB += Result3 + "*";

            GetPath((int)PathType.SELECTED_PHRASE_CHS, ref Result3);
            stConvert.strUserPhrase_RankDB += Result3;

            GetPath((int)PathType.USER_PHRASE_CHT, ref Result3);
            stConvert.strUserPhrase_UserData += Result3 + "*";

            GetPath((int)PathType.USER_PHRASE_CHS, ref Result3);
            stConvert.strUserPhrase_UserData += Result3;
        }

        /// <summary>
        /// 轉換路徑來源7.x
        /// </summary>
        public void Set7xSourceConvet(ConvertPath.TypeID id,ref LoadDll.ConvertPathStruct stConvert)
        {
            string Result = "", Result1 = "", Result3 = "";
            string strPath = "",strFile = "";
            // For each 7.x file only the file name is taken from its own path ID and rejoined
            // under the ROOT_72 folder: name "a.rec" with root "D:\R" gives "D:\R\a.rec".
            GetPath((int)PathType.ROOT_7x_AI_CHT, ref Result);
            strFile = System.IO.Path.GetFileName(Result);
            GetPath((int)PathType.ROOT_72, ref strPath);
            Result = strPath + @"\" + strFile;
            stConvert.strAI_rec += Result + "*";

            GetPath((int)PathType.ROOT_7x_AI_CHS, ref Result);
            strFile = System.IO.Path.GetFileName(Result);
            GetPath((int)PathType.ROOT_72, ref strPath);
            Result = strPath + @"\" + strFile;
            stConvert.strAI_rec += Result;

            GetPath((int)PathType.ROOT_7x_LEARN_STRING_CHT, ref Result1);
            strFile = System.IO.Path.GetFileName(Result1);
            GetPath((int)PathType.ROOT_72, ref strPath);
            Result1 = strPath + @"\" + strFile;
            stConvert.strLearn_lrn += Result1 + "*";

            GetPath((int)PathType.ROOT_7x_LEARN_STRING_CHS, ref Result1);
            strFile = System.IO.Path.GetFileName(Result1);
            GetPath((int)PathType.ROOT_72, ref strPath);
            Result1 = strPath + @"\" + strFile;
            stConvert.strLearn_lrn += Result1;


            strPath = "";
            strFile = "";
            GetPath((int)PathType.ROOT_72, ref strPath);
            strPath = strPath + "\\ENGINE.INI";
            StringBuilder strbuilt = new StringBuilder(m_nMaxPath);
            // Reads UserFile from section PhraseUNI of ENGINE.INI in the ROOT_72 folder; with a
            // null default, a missing key leaves the buffer empty.
            win32api.GetPrivateProfileString("PhraseUNI", "UserFile", null, strbuilt, m_nMaxPath, strPath);
            // The INI path wins only when it is non-empty and the file exists; otherwise the
            // ROOT_7x_USER_PHRASE file name under ROOT_72 is used, and either way this field holds
            // one path with no '*'.
            if (strbuilt != null && strbuilt.Length != 0 && System.IO.File.Exists(strbuilt.ToString()))
            {                
                stConvert.strUserPhrase_UserData += strbuilt;
            }
            else
            {                   
                GetPath((int)PathType.ROOT_7x_USER_PHRASE, ref Result3);
                strFile = System.IO.Path.GetFileName(Result3);
                GetPath((int)PathType.ROOT_72, ref strPath);
                Result3 = strPath + @"\" + strFile;
                stConvert.strUserPhrase_UserData += Result3 ;
            }
            // For the GB variant the same paths are redirected by swapping the folder segment in
            // the only three fields this record sets.
            if (id == ConvertPath.TypeID.EZGOGB)
            {
                stConvert.strAI_rec = stConvert.strAI_rec.Replace("EZGO_USER", "EZGOGB_USER");
                stConvert.strLearn_lrn = stConvert.strLearn_lrn.Replace("EZGO_USER", "EZGOGB_USER");
                stConvert.strUserPhrase_UserData = stConvert.strUserPhrase_UserData.Replace("EZGO_USER", "EZGOGB_USER");
            }
        }
        public bool CheckRestoreExist()
        {            
            // Checks only the current Windows user's restore file, whose path is built in the
            // constructor.
            return System.IO.File.Exists(m_strRestorePath);
        }
        public bool Check7xExist()
        {
            // Returns true as soon as any one file in the three lists exists, and false only when
            // none does.
            string[] strTemp = g_st7xConvet.strAI_rec.Split(new char[] { '*' });
            string[] strTemp1 = g_st7xConvet.strLearn_lrn.Split(new char[] { '*' });
            string[] strTemp2 = g_st7xConvet.strUserPhrase_UserData.Split(new char[] { '*' });
            foreach (string[] strTemp3 in new string[][] { strTemp, strTemp1, strTemp2 })
            {
                foreach (string strSrc in strTemp3)
                {

                    if (System.IO.File.Exists(strSrc))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Backup 多使用者目錄得到目標NumberUser backup目錄 
        /// </summary>
        public void MultiUserBackup()
        {
            string strMultiUsersPath = "", strMultiBackUpRootPath = "", IPpJrDataPath = "";
            GetPath((int)PathType.FOLDER_ALL_USER_DATA, ref strMultiUsersPath);
            GetPath((int)PathType.FOLDER_PPRESTORE, ref strMultiBackUpRootPath);
            GetPath((int)PathType.FOLDER_ALL_USER_TEMP, ref IPpJrDataPath);

            // Every subfolder of the all-users data folder counts as one user, and its folder name
            // becomes the user name and the backup folder name.
            string[] strDirs = System.IO.Directory.GetDirectories(strMultiUsersPath);
            // With no subfolders all arrays are empty and the loop does nothing.
            int iCnt = m_nMultiTargetCount = strDirs.Length;
            m_strMultiUsereName = new string[iCnt];
            g_stMultiTarget=new LoadDll.ConvertPathStruct[iCnt];
            g_stMultiSource = new LoadDll.ConvertPathStruct[iCnt];
            m_strMultiBackPath = new string[iCnt];
            for(int i=0;i<iCnt;i++)
            {
                string strUserName = System.IO.Path.GetFileName(strDirs[i]);
                m_strMultiUsereName[i] = strUserName;
                string strBackPath = strMultiBackUpRootPath + @"\" + strUserName;
                // Target file names move into the user's folder: "C:\X\a.rec*C:\X\b.rec" with
                // folder "D:\Data\U" becomes "D:\Data\U\a.rec*D:\Data\U\b.rec".
                ChangeDirectory(strDirs[i], g_stTarget.strAI_rec, ref g_stMultiTarget[i].strAI_rec);
                ChangeDirectory(strDirs[i], g_stTarget.strLearn_lrn, ref g_stMultiTarget[i].strLearn_lrn);
                ChangeDirectory(strDirs[i], g_stTarget.strLearn_Ink, ref g_stMultiTarget[i].strLearn_Ink);
                ChangeDirectory(strDirs[i], g_stTarget.strUserPhrase_UserData, ref g_stMultiTarget[i].strUserPhrase_UserData);
                ChangeDirectory(strDirs[i], g_stTarget.strUserPhrase_RankDB, ref g_stMultiTarget[i].strUserPhrase_RankDB);
                // The default phrase DB keeps its installed path.
                g_stMultiTarget[i].strUserPhrase_DefaultDB = g_stTarget.strUserPhrase_DefaultDB;
                if (!System.IO.Directory.Exists(strBackPath))
                {
                    System.IO.Directory.CreateDirectory(strBackPath);
                }
                
                m_strMultiBackPath[i] = strBackPath+@"\"+m_strRestoreFileName;


            }
        }

        /// <summary>
        /// 轉換路徑來源current //for PPJRMin
        /// </summary>
        public void SetSourceConvet()
        {
            // strBackupDirectory and strUserPhrase_DefaultDB of g_stSource are left unset.
            ChangeDirectory(m_strImportDirectory, g_stTarget.strAI_rec, ref g_stSource.strAI_rec);
            ChangeDirectory(m_strImportDirectory, g_stTarget.strLearn_lrn, ref g_stSource.strLearn_lrn);
            ChangeDirectory(m_strImportDirectory, g_stTarget.strLearn_Ink, ref g_stSource.strLearn_Ink);
            ChangeDirectory(m_strImportDirectory, g_stTarget.strUserPhrase_RankDB, ref g_stSource.strUserPhrase_RankDB);
            ChangeDirectory(m_strImportDirectory, g_stTarget.strUserPhrase_UserData, ref g_stSource.strUserPhrase_UserData);
        }
        /// <summary>
        /// Replaces the folder of each '*'-separated path with strDirectory and keeps the
        /// separators; Destpath is reset first so a reused field does not pile up. Example:
        /// "C:\a\x.lrn*C:\b\y.lrn" with "D:\U" gives "D:\U\x.lrn*D:\U\y.lrn", while an empty source
        /// gives "D:\U\".
        /// </summary>
        public void ChangeDirectory(string strDirectory,string strSrcpath,ref string Destpath)
        {
            Destpath = "";
            string[] strTemp = strSrcpath.Split(new char[] { '*' });
            for (int i = 0; i < strTemp.Length; i++)
            {                
                Destpath +=strDirectory+@"\"+Path.GetFileName(strTemp[i]);
                // The separator goes only between entries, so a single path gets no trailing '*'.
                if(i<strTemp.Length-1)
                    Destpath +="*";
            }

        }
    }
}
