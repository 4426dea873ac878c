/*
 * Checks the path sets and file checks that ConvertPath builds for the EZGO and EZGOGB types, each
 * test against a fresh temporary root. Each test instance creates its root, points
 * PATHMANAGER_ROOT at it, and removes both in Dispose, so every ConvertPath built during a test
 * resolves under that root. Expected paths are spelled with backslashes through Win, while files
 * are made with forward slashes through CreateFile. The shared PathManager collection keeps these
 * tests from running alongside UserDataUtilTests, which set the same process-wide variable.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using PPConvert;

namespace Tests
{
    /// <summary>
    /// ConvertPath as App.OnStartup uses it, over the PathManager.dll stand-in (stubs/native), on
    /// folders made under a temporary root. Paths come back with Windows separators (MONO_IOMAP=all).
    /// </summary>
    [Collection("PathManager")]
    public class ConvertPathTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test method, so every test gets its own root.
        /// </summary>
        private readonly string m_strRoot = PathManagerRoot.Create();
        private readonly string m_strUser = Environment.UserName;

        public void Dispose()
        {
            PathManagerRoot.Delete(m_strRoot);
        }

        /// <summary>
        /// Joins with a backslash, the separator ConvertPath's paths are expected to carry.
        /// </summary>
        private string Win(string relative)
        {
            return m_strRoot + "\\" + relative;
        }

        private void CreateFile(string relative)
        {
            // Backslashes become '/' so that the folders nest on a file system that uses '/'.
            string path = Path.Combine(m_strRoot, relative.Replace('\\', '/'));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "x");
        }

        [Fact]
        public void PathSets_BuiltFromPathTypes_GbSetInItsOwnUserFolder()
        {
            var ezgo = new ConvertPath(ConvertPath.TypeID.EZGO);
            var gb = new ConvertPath(ConvertPath.TypeID.EZGOGB);

            string data = "Data\\" + m_strUser + "\\";
            // Multi-file entries are two paths joined by '*', the second with the CHS suffix.
            // Targets sit under Data\<user>\ and sources under Temp\Unzip.
            Assert.Equal(Win(data + "STString.lrn") + "*" + Win(data + "STStringCHS.lrn"), ezgo.g_stTarget.strLearn_lrn);
            Assert.Equal(Win(data + "UserPhrase.dat") + "*" + Win(data + "UserPhraseCHS.dat"), ezgo.g_stTarget.strUserPhrase_UserData);
            Assert.Equal(Win("Temp\\Unzip\\STString.lrn") + "*" + Win("Temp\\Unzip\\STStringCHS.lrn"), ezgo.g_stSource.strLearn_lrn);
            Assert.Equal(Win("PPRestore\\" + m_strUser + "\\PPJrRestore.pdat"), ezgo.m_strRestorePath);

            // Old-version paths depend on the type, Old\EZGO_USER for EZGO and Old\EZGOGB_USER for
            // EZGOGB, while both types share one target set.
            Assert.Equal(Win("Old\\EZGO_USER\\AI_CHT.rec") + "*" + Win("Old\\EZGO_USER\\AI_CHS.rec"), ezgo.g_st7xConvet.strAI_rec);
            Assert.Equal(Win("Old\\EZGO_USER\\UserPhrase.dat"), ezgo.g_st7xConvet.strUserPhrase_UserData);
            Assert.Equal(Win("Old\\EZGOGB_USER\\AI_CHT.rec") + "*" + Win("Old\\EZGOGB_USER\\AI_CHS.rec"), gb.g_st7xConvet.strAI_rec);
            Assert.Equal(Win("Old\\EZGOGB_USER\\STString.lrn") + "*" + Win("Old\\EZGOGB_USER\\STStringCHS.lrn"), gb.g_st7xConvet.strLearn_lrn);
            Assert.Equal(ezgo.g_stTarget.strLearn_lrn, gb.g_stTarget.strLearn_lrn);
        }

        [Fact]
        public void UserPhrase7x_IsTheEngineIniFileOnlyWhenThatFileExists()
        {
            // A path in the host's form, written into the INI as it is and expected back
            // unchanged.
            string phrase = Path.Combine(m_strRoot, "Elsewhere", "Phrase.dat");
            CreateFile("Old\\EZGO_USER\\ENGINE.INI");
            // UserFile appears in two sections. Only the one under [PhraseUNI] should count, so
            // reading x from [Other] would fail the test.
            File.WriteAllText(Path.Combine(m_strRoot, "Old", "EZGO_USER", "ENGINE.INI"), "[Other]\nUserFile=x\n[PhraseUNI]\nUserFile=" + phrase + "\n");

            // Phrase.dat does not exist yet, so the default under Old\EZGO_USER stays.
            Assert.Equal(Win("Old\\EZGO_USER\\UserPhrase.dat"), new ConvertPath(ConvertPath.TypeID.EZGO).g_st7xConvet.strUserPhrase_UserData);

            CreateFile("Elsewhere\\Phrase.dat");
            // A ConvertPath built after the named file exists gives the INI's path.
            Assert.Equal(phrase, new ConvertPath(ConvertPath.TypeID.EZGO).g_st7xConvet.strUserPhrase_UserData);
        }

        [Fact]
        public void MultiUserBackup_OneRestoreFolderPerUser_AndRestoreArchiveCheck()
        {
            Directory.CreateDirectory(Path.Combine(m_strRoot, "Data", "alice"));
            Directory.CreateDirectory(Path.Combine(m_strRoot, "Data", "bob"));
            var convert = new ConvertPath(ConvertPath.TypeID.EZGO);

            convert.MultiUserBackup();

            Assert.Equal(2, convert.m_nMultiTargetCount);
            // The order of the user folders is not fixed, so the names are sorted before
            // comparing.
            Assert.Equal(new[] { "alice", "bob" }, convert.m_strMultiUsereName.OrderBy(n => n).ToArray());
            for (int i = 0; i < 2; i++)
            {
                string name = convert.m_strMultiUsereName[i];
                Assert.True(Directory.Exists(Path.Combine(m_strRoot, "PPRestore", name)));
                Assert.Equal(Win("PPRestore\\" + name + "\\PPJrRestore.pdat"), convert.m_strMultiBackPath[i]);
                string learn = Win("Data\\" + name + "\\STString.lrn") + "*" + Win("Data\\" + name + "\\STStringCHS.lrn");
                // Separators are made alike before comparing, so only the folders and file names
                // are checked.
                Assert.Equal(learn.Replace('\\', '/'), convert.g_stMultiTarget[i].strLearn_lrn.Replace('\\', '/'));
                // Every user's set has the same default database path as the main set.
                Assert.Equal(convert.g_stTarget.strUserPhrase_DefaultDB, convert.g_stMultiTarget[i].strUserPhrase_DefaultDB);
            }

            // The check stays false until the current user's archive exists under PPRestore.
            Assert.False(convert.CheckRestoreExist());
            CreateFile("PPRestore\\" + m_strUser + "\\PPJrRestore.pdat");
            Assert.True(convert.CheckRestoreExist());
        }

        [Fact]
        public void Check7xExist_TrueWhenAnyOne7xFileExists()
        {
            // With no old files the check is false. One file of a '*'-joined pair under
            // Old\EZGOGB_USER turns it true for EZGOGB only.
            Assert.False(new ConvertPath(ConvertPath.TypeID.EZGO).Check7xExist());

            CreateFile("Old\\EZGOGB_USER\\STStringCHS.lrn");
            Assert.False(new ConvertPath(ConvertPath.TypeID.EZGO).Check7xExist());
            Assert.True(new ConvertPath(ConvertPath.TypeID.EZGOGB).Check7xExist());
        }
    }

    /// <summary>A temporary root for the PathManager.dll stand-in (PATHMANAGER_ROOT).</summary>
    internal static class PathManagerRoot
    {
        /// <summary>
        /// The GUID keeps the roots of separate tests apart.
        /// </summary>
        public static string Create()
        {
            string root = Path.Combine(Path.GetTempPath(), "pm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("PATHMANAGER_ROOT", root);
            return root;
        }

        public static void Delete(string root)
        {
            // The variable is cleared first, then the root is deleted with everything under it.
            Environment.SetEnvironmentVariable("PATHMANAGER_ROOT", null);
            Directory.Delete(root, true);
        }
    }
}
