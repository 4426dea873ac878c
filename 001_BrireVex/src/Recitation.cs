/*
 * Launches the external voicerdr.exe with arguments describing the connected pad and the
 * configured language and recognition engine.
 */
using System.Windows;
using System.IO;
using System.Diagnostics;

// Voice
namespace BrireVex
{
    class Recitation
    {
        public static void Run()
        {
            MainWindow Main = Application.Current.MainWindow as MainWindow;
            // IDs are written as uppercase hex with no prefix or padding, so a pid of 0x1A2B gives
            // "-pid1A2B". The security ID is also written to the trace log.
            string cmd = "-pid" + string.Format("{0:X}", Main.hwPad.m_hwID.usPid);
            cmd += " -vid" + string.Format("{0:X}", Main.hwPad.m_hwID.usVid);
            string sid = "-sid" + string.Format("{0:X}", Main.hwPad.m_hwID.usSecurityID);
            MyTracer.WriteLine(sid, false);
            cmd += " " + sid;
            string lang = "-lang";
            AllConfig ac = Application.Current.FindResource("AllConfig") as AllConfig;
            lang += PPMLang.UILangToArg(ac.UILang);
            string cmdp2 = "-kernel";
            // Engines outside these four cases leave the argument as a bare "-kernel".
            switch (ac.RecogEngine)
            {
                case (int)PPRecognizer.RecogEngine.TC:
                    cmdp2 += "0404";
                    break;
                case (int)PPRecognizer.RecogEngine.SC:
                    cmdp2 += "0804";
                    break;
                case (int)PPRecognizer.RecogEngine.JPN:
                    cmdp2 += "0411";
                    break;
                case (int)PPRecognizer.RecogEngine.KOR:
                    cmdp2 += "0412";
                    break;
            }
            try
            {
                // The command line is kernel, then language, then pid, vid and sid. Only
                // FileNotFoundException is caught and shown to the user.
                Process.Start(Util.ApPath + @"\voicerdr.exe", cmdp2 + " " + lang + " " + cmd);
            }
            catch (FileNotFoundException ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public static void Close()
        {
            // Calls Run, with freshly built arguments, only when a voicerdr process is already
            // running.
            if (Process.GetProcessesByName("voicerdr").Length != 0)
            {
                Run();
            }
        }
    }
}
