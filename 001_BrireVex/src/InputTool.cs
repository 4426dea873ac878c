/*
 * Drives the external keyboard tool. It keeps the tool's ini in step with the app's UI language
 * and launches the executable with language, ini-path and style arguments. It also broadcasts
 * registered messages to every top-level window, telling running instances to reload the language
 * or to close. UpdateLang writes the ini before the broadcast, so the file already holds the new
 * layout when the message goes out.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace BrireVex
{
    class InputTool
    {
        public static string exePath = Util.ApPath + "\\KBSoft.exe";
        public static string iniPath = PathManager.GetFullPath(PathManager.PathType.FILE_KEYBOARD_INI);
        public static UInt32 ChangeLangNotify = Util.RegisterWindowMessage("VALVATRA_UPDATE_LANG_V8");
        public static UInt32 CloseNotify = Util.RegisterWindowMessage("VALVATRA_MULTIEXE_REPEAT_OPEN_V8");

        public static void SetLang(int uiLang)
        {
            IniFile inifile = new IniFile(iniPath);
            // uiLang is the LCID; the ini holds the keyboard's layout number for it (0 Zhuyin,
            // 1 Hanyu pinyin, 2 English), chosen as the keyboard chooses it from the system language.
            string strModel = uiLang == 0x0804 ? "1" : (uiLang == 0x0409 ? "2" : "0");
            // Writes only when the stored value differs: LCID 0x0804 gives "1", and a stored "1"
            // leaves the file untouched.
            if (inifile.IniReadValue("KeyBoardInputLang", "KBInputLang") != strModel)
                inifile.IniWriteValue("KeyBoardInputLang", "KBInputLang", strModel);
        }

        public static void Run()
        {
            try
            {
                // Produces, for instance, -langX "-pathC:\dir\kb.ini" -styleppjr -sendwordJR8.0.
                // The quotes wrap the switch and the path together, so a path with spaces stays
                // one argument.
                string strParam = GetLangParam() + " \"-path" + iniPath + "\" " + "-styleppjr -sendwordJR8.0";
                MyTracer.WriteLine(strParam, false);
                Process.Start(exePath, strParam);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // A missing or unstartable executable is reported in a message box instead of
                // escaping as an exception.
                MessageBox.Show(ex.Message);
            }
        }

        public static void UpdateLang()
        {
            UIntPtr resultValue;

            UInt32 nLangID = GetLangID();

            SetLang((int)nLangID);
            // Sends to HWND_BROADCAST (-1) with the LCID in wParam. SMTO_ABORTIFHUNG and the 1000
            // ms timeout keep a hung window from stalling the caller, and the result is not read.
            Util.SendMessageTimeout(
                new IntPtr(-1),
                ChangeLangNotify,
                new IntPtr(nLangID),
                IntPtr.Zero,
                Util.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG,
                1000,
                out resultValue
                );
        }

        static UInt32 GetLangID()
        {
            AllConfig aConfig = (AllConfig)System.Windows.Application.Current.FindResource("AllConfig");
            return PPMLang.LangEnumToLangID((PPMLang.Lang)aConfig.UILang);
        }

        static string GetLangParam()
        {
            AllConfig aConfig = (AllConfig)System.Windows.Application.Current.FindResource("AllConfig");
            return "-lang" + PPMLang.UILangToArg(aConfig.UILang);
        }

        public static void Close()
        {
            UIntPtr resultValue;
            // Uses the same bounded broadcast, this time with no parameters.
            Util.SendMessageTimeout(
                new IntPtr(-1),
                CloseNotify,
                IntPtr.Zero,
                IntPtr.Zero,
                Util.SendMessageTimeoutFlags.SMTO_ABORTIFHUNG,
                1000,
                out resultValue
                );
        }
    }
}
