/*
 * Runs the application as a single instance and reads its command-line options. The constructor
 * takes a named mutex; if another process already owns it, it broadcasts a registered window
 * message and shuts down. OnStartup then fills the public option fields from the arguments. For
 * -debug it also prepares a log file, and it creates the trace listener that other classes reach
 * through Application.Current.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Automation.Peers;
using System.Windows.Interop;
using System.Windows.Automation;
using PPConvert;


namespace SolteRen
{
    public partial class App : Application
    {
        Mutex mutex;
        public MyTraceListener m_cDebug;
        public bool m_IsDebug = false;
        public bool m_openSymbol = false;

        public string m_strPath = "";
        public string m_strLang = "";
        public string m_strStyle = "";
        public string m_strRegisterSendWord = "";

        UInt32 m_uAPMsg;

        public App()
        {
            string appName = "Sollano.SolteRen";
            bool createdNew;
            // Passing true for initiallyOwned means the first process owns the mutex at once;
            // createdNew comes back false when the name already exists, which is the
            // second-instance case.
            mutex = new Mutex(true, appName, out createdNew);
            if (!createdNew)
            {//second instance starts
                m_uAPMsg = win32api.RegisterWindowMessage("VALVATRA_MULTIEXE_REPEAT_OPEN_V8");
                // Broadcasts to top-level windows with wParam 151 and a 100 ms timeout, so the
                // running instance can react before this one exits.
                win32api.SendMessageTimeout(win32api.HWND_BROADCAST, m_uAPMsg, 151, 0, win32api.SMTO_NORMAL, 100, 0);
                this.Shutdown();
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            string file_path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Sollano\\BrireVex\\_debuginfo";
            foreach (string aArg in e.Args)
            {
                // Each value is read by cutting off its prefix length: "-pathC:\Data" gives
                // "C:\Data" via Substring(5). An argument matching several prefixes sets every
                // matching field.
                if (aArg.Contains("-path"))
                    m_strPath = aArg.Substring(5);
                if (aArg.Contains("-sendword"))
                    m_strRegisterSendWord = aArg.Substring(9);
                if (aArg.Contains("-style"))
                    m_strStyle = aArg.Substring(6);
                if (aArg.Contains("-lang"))
                    m_strLang = aArg.Substring(5);
                if (aArg.Contains("-opensymbol"))
                    m_openSymbol = true;
                if (aArg.Contains("-debug"))
                {
                    m_IsDebug = true;
                    if (!System.IO.Directory.Exists(file_path))
                    {
                        System.IO.Directory.CreateDirectory(file_path);
                    }

                    // Only with -debug does file_path become the log file itself; otherwise the
                    // listener below receives the directory path.
                    file_path = file_path + "\\_SolteRen.txt";
                    if (!System.IO.File.Exists(file_path))
                    {
                        System.IO.StreamWriter sw = System.IO.File.CreateText(file_path);
                        sw.Close();
                    }

                    System.IO.FileAttributes iAttributes = System.IO.File.GetAttributes(file_path);
                    if ((iAttributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                    {
                        System.IO.File.SetAttributes(file_path, iAttributes & ~System.IO.FileAttributes.ReadOnly);
                    }
                }
            }
            m_cDebug = new MyTraceListener(file_path, m_IsDebug);
            base.OnStartup(e);
        }

    }
}
