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
        /// "" when the file, section or key is missing. A value that fills the buffer is read again
        /// into one twice as large, so a long value is never cut off.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            int nSize = 255;
            StringBuilder temp = new StringBuilder(nSize);
            while (GetPrivateProfileString(section, key, "", temp, nSize, m_strPath) == nSize - 1)
            {
                nSize *= 2;
                temp = new StringBuilder(nSize);
            }
            return temp.ToString();
        }

        public void IniWriteValue(string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, m_strPath);
        }
    }
}
