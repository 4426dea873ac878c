/*
 * Launches the external PPConvert.exe from the application folder, passing the UI language and
 * optional debug and config-path arguments. Run starts it without waiting and only logs launch
 * errors. RestoreOldData first moves a restore file between product folders when needed, then runs
 * the converter with -Restore and blocks until it exits.
 */
using System;
using System.Diagnostics; //Process() StartInfo

namespace BrireVex
{
    class PPConverter
    {
        /// <summary>
        /// RegisterWindowMessage returns the same ID for the same name in every process, so
        /// separate programs can exchange this message.
        /// </summary>
        public static uint ConverterMsg = Util.RegisterWindowMessage("CONVERT_AP_ACTION_V8");
        public static string exePath = Util.ApPath + @"\PPConvert.exe";
        public enum ApAction
        {
            Visible = 0,
            UnLockFile,
            ReLoad
        }
        public static void Run()
        {
            string debugArg = MyTracer.IsDebugMode() ? "-debug" : "";
			string cfgPath = PathManager.GetCfgPath();
			if (cfgPath.Length > 0) 
			{
				// The path is quoted so spaces survive, with no space between the flag and the
				// opening quote.
				cfgPath = "-cfgPath\"" + cfgPath + "\"";
			}
            try
            {
                Process.Start(exePath, GetLangParam() + " " + debugArg + " " + cfgPath);
            }
            catch (Exception e)
            {
                MyTracer.WriteLine("PPConverter " + e.Message, false);
            }
        }

        public static void RestoreOldData()
        {
            string debugArg = MyTracer.IsDebugMode() ? "-debug" : "";
            // For product IDs containing AIPPJR, a restore file under the JGENTC folder is moved
            // to the AIPPJR folder if none exists there, creating the target directory first.
            if (PathManager.GetProductId().Contains("AIPPJR"))
            {
                string appdat = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string path = System.IO.Path.Combine(appdat, "SollaNo", "CynoNor");
                string str = System.IO.Path.Combine("PPRestore", Environment.UserName, "CynoNorRestore.pdat");
                string dst = System.IO.Path.Combine(path, "AIPPJR", str);
                if (!System.IO.File.Exists(dst))
                {
                    string src = System.IO.Path.Combine(path, "JGENTC", str);
                    if (System.IO.File.Exists(src))
                    {
                        string dstDir = System.IO.Path.GetDirectoryName(dst);
                        if (!System.IO.Directory.Exists(dstDir))
                        {
                            System.IO.Directory.CreateDirectory(dstDir);
                        }
                        System.IO.File.Move(src, dst);
                    }
                }
            }
            // Unlike Run, launch exceptions are not caught here, and the call waits until the
            // converter exits.
            Process proc = Process.Start(exePath, GetLangParam() + " -Restore " + debugArg);
            proc.WaitForExit();
        }
        static string GetLangParam()
        {
            AllConfig allconfig = (AllConfig)System.Windows.Application.Current.FindResource("AllConfig");
            // Yields -lang directly followed by the string UILangToArg returns, with no space
            // between them.
            return "-lang" + PPMLang.UILangToArg(allconfig.UILang);
        }
    }
}
