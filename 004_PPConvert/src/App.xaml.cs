/*
 * Starts the converter as a single instance, reads command-line switches into public fields, and
 * picks the first window; other code reads these fields through Application.Current. The
 * constructor takes a named mutex. OnStartup then builds the two ConvertPath objects, parses the
 * arguments, runs the backup or restore steps, and quits when no language was given. It then
 * prepares the debug log file, chooses the start page from m_Is7x, and creates the trace listener
 * last, just before base.OnStartup.
 */
using System;
using System.Linq;
using System.Windows;
using System.IO;
using System.Threading;


namespace PPConvert
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// false is release
        /// </summary>
        public bool m_IsDebug = false;

        /// <summary>
        /// Trace的物件
        /// </summary>
        public MyTraceListener m_cDebug = null;

        /// <summary>
        /// 是否為7x 轉換
        /// </summary>
        public bool m_Is7x = false;

        /// <summary>
        /// IsBackupMode
        /// </summary>
        public bool m_IsBackupMode = false;

        public bool m_IsRestoreMode = false;

        /// <summary>
        /// Kept in a field for the life of the app, so the named mutex stays owned and a second
        /// launch finds it already exists.
        /// </summary>
        Mutex m_mutex;
        /// <summary>
        /// mini path
        /// </summary>
        public ConvertPath m_AppConvert;
        /// <summary>
        /// gb path
        /// </summary>
        public ConvertPath m_AppGBConvert;

        /// <summary>
        /// 語系
        /// </summary>
        public String strLang = "";

        /// <summary>
        /// export
        /// </summary>
        public String strExport = "";

        public String m_strStyle = "ppjr";
        
        private App()
        {
            string strAppName = "Sollano.Convert";
            bool bCreatedNew;
            // bCreatedNew is false when another process already created a mutex with this name,
            // and that copy shuts down.
            m_mutex = new Mutex(true, strAppName, out bCreatedNew);
            if (!bCreatedNew)
            {
                this.Shutdown();
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            string strLogPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Sollano\BrireVex\_debuginfo";
            m_AppConvert = new ConvertPath(ConvertPath.TypeID.EZGO);
            m_AppGBConvert = new ConvertPath(ConvertPath.TypeID.EZGOGB);
            // Switches are matched by substring so a value can be glued on, as in "-langCHT"; only
            // "-debug" must match exactly.
            foreach (string arg in e.Args)
            {
                //-BackUp備份模式
                //-Restore還原模式
                //-lang[CHT,CHS]
                //-Convert7x //for debug only
                //-debug //for debug only
                if (arg.Contains("-BackUp"))
                {
                    m_IsBackupMode = true;
                }
                if (arg.Contains("-Restore"))
                {
                    m_IsRestoreMode = true;
                }
                if (arg.Contains("-lang"))
                {
                    // "-lang" has five characters, so "-langCHT" leaves "CHT".
                    strLang = arg.Substring(5);
                }
                if (arg.Contains("-Convert7x"))
                {
                    m_Is7x = true;
                }
                if (arg == "-debug")
                {
                    m_IsDebug = true;
                }
                //輸入樣式檔名稱
                if (arg.Contains("-style"))
                {
                    // "-stylefoo" yields "foo"; without the switch the default "ppjr" stays.
                    m_strStyle = arg.Substring("-style".Length);
                }
            }

            //建立backup目錄
            if (m_IsBackupMode)
            {
                m_AppConvert.MultiUserBackup();
            }
            //檢查還原檔案
            if (m_IsRestoreMode)
            {
                // This runs after the loop, so in restore mode it overrides any -Convert7x flag:
                // when this user has no restore file, the 7.x query window is shown.
                m_Is7x = !m_AppConvert.CheckRestoreExist();

            }
            // An empty language ends the app here, before the log file or the start page is set
            // up.
            if(strLang == "")
            {
                Shutdown();
                return;
            }

            if (m_IsDebug)
            {
                if (!Directory.Exists(strLogPath))
                {
                    Directory.CreateDirectory(strLogPath);
                }
                // For example: {CommonApplicationData}\Sollano\BrireVex\_debuginfo\_PPConvert.txt.
                strLogPath = strLogPath + "\\" + "_PPConvert.txt";
                // The file is only created when missing; the MyTraceListener constructor truncates
                // it afterwards.
                if (!File.Exists(strLogPath))
                {
                    File.CreateText(strLogPath).Close();
                }
            }
            if (m_Is7x)
            {
                this.StartupUri = new Uri("ConvertQueryWin.xaml", UriKind.Relative);
            }
            else
            {
                this.StartupUri = new Uri("SelectedZipWindow.xaml", UriKind.Relative);
            }

            // When not debugging, strLogPath still holds the folder, but the listener ignores the
            // path in that case.
            m_cDebug = new MyTraceListener(strLogPath, m_IsDebug);
            base.OnStartup(e);
        }
    }
}
