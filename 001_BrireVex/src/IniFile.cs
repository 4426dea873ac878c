using System.Runtime.InteropServices;
using System.Text;

namespace BrireVex
{
    /// <summary>
    /// Reads and writes an ini file through kernel32's Get/WritePrivateProfileString.
    /// </summary>
    public class IniFile
    {
        private readonly string m_strPath;

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        public IniFile(string strPath)
        {
            m_strPath = strPath;
        }

        /// <summary>
        /// "" when the file, section or key is missing.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(section, key, "", temp, 255, m_strPath);
            return temp.ToString();
        }

        public void IniWriteValue(string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, m_strPath);
        }
    }
}
