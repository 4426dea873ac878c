/*
 * Resolves string IDs to text from a dictionary, and falls back to the ID itself when the
 * dictionary is null or lacks the key.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Sollano.Tools.Mlang
{
    public partial class MLG_PPJR8LANG
    {
        Dictionary<string, string> m_LangStrings = null;

        public MLG_PPJR8LANG(string langIDStr)
        {
            InitString(langIDStr);
        }

        public string GetStringByID(string strID)
        {
            string tempStr = "";
            if (null != m_LangStrings && m_LangStrings.TryGetValue(strID, out tempStr))
            {
                return tempStr;
            }
            // A missing entry returns the ID unchanged, so "BTN_OK" with no match yields "BTN_OK".
            return strID;
        }
    }
}
