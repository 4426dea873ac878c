using System;
using System.IO;

namespace BrireVex
{
    /// <summary>
    /// The program's debug log, written only when it was started with "-debug", to
    /// %ProgramData%\Sollano\BrireVex\_debuginfo\_BrireVex.txt (the folder PPConvert and the
    /// keyboard log to as well). Each line is appended and the file closed again.
    /// </summary>
    public static class MyTracer
    {
        private static readonly object g_LockObject = new object();
        private static bool g_IsDebug;
        private static string g_strLogPath;

        static MyTracer()
        {
            if (Array.IndexOf(Environment.GetCommandLineArgs(), "-debug") < 1)
            {
                return;
            }
            try
            {
                string strFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Sollano\BrireVex\_debuginfo";
                Directory.CreateDirectory(strFolder);
                g_strLogPath = strFolder + @"\_BrireVex.txt";
                File.WriteAllText(g_strLogPath, "");
                g_IsDebug = true;
            }
            catch (Exception)
            {
            }
        }

        public static bool IsDebugMode()
        {
            return g_IsDebug;
        }

        /// <summary>
        /// Stops the log; nothing is written after this.
        /// </summary>
        public static void DebugOff()
        {
            g_IsDebug = false;
        }

        /// <summary>
        /// bTimeStamp false writes the line without the time in front.
        /// </summary>
        public static void WriteLine(string message, bool bTimeStamp = true)
        {
            if (!g_IsDebug)
            {
                return;
            }
            lock (g_LockObject)
            {
                try
                {
                    File.AppendAllText(g_strLogPath, (bTimeStamp ? "[" + DateTime.Now + "] " : "") + message + Environment.NewLine);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
