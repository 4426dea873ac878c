/*
 * Checks how UserDataUtil copies the shipped default settings, saves and loads AllConfig, keeps a
 * backup, and replaces settings saved under another version. The tests also cover the calibration
 * records, the keyboard-language INI and the settings dialog's copy. Each test gets its own root
 * through PathManagerRoot, so the user's folder starts missing and the first run is real. The
 * PathManager collection keeps these tests from running alongside ConvertPathTests, which set the
 * same variable.
 */
using System;
using System.IO;
using Xunit;
using BrireVex;

namespace Tests
{
    /// <summary>
    /// The user's settings as the main window loads and saves them: UserDataUtil over the
    /// PathManager.dll stand-in, with the defaults shipped in DefaultUserData beside the program.
    /// </summary>
    [Collection("PathManager")]
    public class UserDataUtilTests : IDisposable
    {
        private readonly string m_strRoot = PathManagerRoot.Create();

        public void Dispose()
        {
            PathManagerRoot.Delete(m_strRoot);
        }

        private string SettingsPath
        {
            // The copied defaults and every save land in this file in the user's folder under the
            // root.
            get { return Path.Combine(m_strRoot, "Data", Environment.UserName, "Settings.dat"); }
        }

        [Fact]
        public void FirstRun_CopiesDefaults_ThenSavedValuesLoadBack()
        {
            // The first run is reported until the defaults are copied. After the copy, the file
            // holds the same text as the shipped one.
            Assert.True(UserDataUtil.IsFirstRun());
            UserDataUtil.CheckNCopyDefaultSettings();
            Assert.Equal(File.ReadAllText(Path.Combine(Util.ApPath, "DefaultUserData", "Settings.dat")), File.ReadAllText(SettingsPath));
            Assert.False(UserDataUtil.IsFirstRun());

            // The values set are an int, two enums, a pen style and a flag inside the nested
            // recognition settings, and each must survive the round trip.
            AllConfig config = UserDataUtil.Load();
            config.UILang = (int)PPMLang.Lang.en;
            config.RecogTimeout = 800;
            config.FullScreenWritingType = AllConfig.WritingType.RFMode;
            config.PronPinyinType = PronRelatedWord.PinyinType.Canton;
            config.penStyle = new PPWRCTRL.PEN_STYLE { iPenWidth = 9 };
            config.recogConfig.RecogJapanese = true;
            UserDataUtil.Save(config);

            AllConfig loaded = UserDataUtil.Load();
            Assert.Equal((int)PPMLang.Lang.en, loaded.UILang);
            Assert.Equal(800, loaded.RecogTimeout);
            Assert.Equal(AllConfig.WritingType.RFMode, loaded.FullScreenWritingType);
            Assert.Equal(PronRelatedWord.PinyinType.Canton, loaded.PronPinyinType);
            Assert.Equal(9, loaded.penStyle.iPenWidth);
            Assert.True(loaded.recogConfig.RecogJapanese);

            // A second save leaves the file before it as BackupSettings.dat, which still holds
            // 800.
            config.RecogTimeout = 900;
            UserDataUtil.Save(config);
            Assert.Equal(900, UserDataUtil.Load().RecogTimeout);
            AllConfig backup = (AllConfig)UserDataUtil.LoadObject<AllConfig>(Path.Combine(m_strRoot, "Data", Environment.UserName, "BackupSettings.dat"));
            Assert.Equal(800, backup.RecogTimeout);
        }

        [Fact]
        public void OtherSettingVersion_IsReplacedByTheDefault_KeepingAutoRun()
        {
            UserDataUtil.CheckNCopyDefaultSettings();
            AllConfig config = UserDataUtil.Load();
            int defaultVersion = config.SettingVersion;
            // The saved version is one above the default's, so the next check treats the file as
            // another version.
            config.SettingVersion = defaultVersion + 1;
            config.AutoRun = true;
            config.UILang = (int)PPMLang.Lang.ja;
            UserDataUtil.Save(config);

            // The file is replaced by the default. AutoRun is kept, but UILang goes back to the
            // value a new AllConfig has.
            UserDataUtil.CheckNCopyDefaultSettings();

            AllConfig loaded = UserDataUtil.Load();
            Assert.Equal(defaultVersion, loaded.SettingVersion);
            Assert.True(loaded.AutoRun);
            Assert.Equal(new AllConfig().UILang, loaded.UILang);

            // An AllConfig element with no members is also replaced by the default.
            File.WriteAllText(SettingsPath, "<AllConfig xmlns=\"http://schemas.datacontract.org/2004/07/BrireVex\"/>");
            UserDataUtil.CheckNCopyDefaultSettings();
            Assert.Equal(defaultVersion, UserDataUtil.Load().SettingVersion);
        }

        [Fact]
        public void Calibration_KeptPerDevice_ListsLongerThan255Characters_SuccessOverBadHistory()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
            HWPad.AioGD_GetHWID first = new HWPad.AioGD_GetHWID { usPid = 0x1234, usVid = 0x5678, usSecurityID = 9 };
            // The first device is recorded as calibrated. Forty more PIDs with the same VID and
            // SID are then added as not calibrated, and the first device must still read as
            // calibrated.
            BrireVex.Utilities.WriteCalibrationInfo.WriteInfo(first, true);
            for (ushort pid = 1; pid <= 40; pid++)
            {
                BrireVex.Utilities.WriteCalibrationInfo.WriteInfo(new HWPad.AioGD_GetHWID { usPid = pid, usVid = 0x5678, usSecurityID = 9 }, false);
            }
            Assert.True(BrireVex.Utilities.WriteCalibrationInfo.GetHaveCalibration(first));

            // An INI with other PIDs and CalibrationSuccess=0 is written over the file. A success
            // written for the first device afterwards must still make it read as calibrated.
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(SettingsPath), "CalibrationInfo.ini"),
                "[DEVICEEVERFIND]\nPID=0x1;0x2\nVID=0x5678\nSID=9\nCalibrationSuccess=0\n");
            BrireVex.Utilities.WriteCalibrationInfo.WriteInfo(first, true);
            Assert.True(BrireVex.Utilities.WriteCalibrationInfo.GetHaveCalibration(first));
        }

        [Fact]
        public void KeyboardLanguage_WrittenForTheUILanguage()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
            // The language is passed as the ID that LangEnumToLangID gives. KBInputLang is
            // expected to hold 2 for English and 1 for zhCN.
            InputTool.SetLang((int)PPMLang.LangEnumToLangID(PPMLang.Lang.en));
            Assert.Equal("2", new IniFile(InputTool.iniPath).IniReadValue("KeyBoardInputLang", "KBInputLang"));
            InputTool.SetLang((int)PPMLang.LangEnumToLangID(PPMLang.Lang.zhCN));
            Assert.Equal("1", new IniFile(InputTool.iniPath).IniReadValue("KeyBoardInputLang", "KBInputLang"));
        }

        [Fact]
        public void SettingsDialogCopy_RecognitionModeChangedOnTheCopy_LeavesTheSettings()
        {
            AllConfig config = new AllConfig();
            AllConfig dlgConfig = new AllConfig();
            // recogConfig is a nested object. Changing it on the copy must leave the original
            // alone, so the copy is expected not to share it.
            ObjectCopier.CopyProperties<AllConfig>(config, dlgConfig);
            dlgConfig.recogConfig.RecogJapanese = true;
            Assert.False(config.recogConfig.RecogJapanese);
        }
    }
}
