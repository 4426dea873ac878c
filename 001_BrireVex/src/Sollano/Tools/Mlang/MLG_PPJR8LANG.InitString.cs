using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Sollano.Tools.Mlang
{
    /// <summary>
    /// The string table of one UI language: Lang\PPJR8LANG_{language}.xml beside the program, e.g.
    /// PPJR8LANG_CHT.xml, with one &lt;String ID="IDS_..."&gt;text&lt;/String&gt; per key.
    /// </summary>
    [XmlRoot("Strings")]
    public class MLG_PPJR8LANG_Table
    {
        [XmlElement("String")]
        public List<MLG_PPJR8LANG_String> Strings = new List<MLG_PPJR8LANG_String>();
    }

    public class MLG_PPJR8LANG_String
    {
        [XmlAttribute("ID")]
        public string ID;

        [XmlText]
        public string Text;
    }

    public partial class MLG_PPJR8LANG
    {
        /// <summary>
        /// A language without a table leaves m_LangStrings null, so every lookup gives the ID.
        /// </summary>
        private void InitString(string lang)
        {
            string strPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang", "PPJR8LANG_" + lang + ".xml");
            if (!File.Exists(strPath))
            {
                return;
            }
            MLG_PPJR8LANG_Table table;
            using (FileStream stream = File.OpenRead(strPath))
            {
                table = (MLG_PPJR8LANG_Table)new XmlSerializer(typeof(MLG_PPJR8LANG_Table)).Deserialize(stream);
            }
            m_LangStrings = new Dictionary<string, string>();
            foreach (MLG_PPJR8LANG_String item in table.Strings)
            {
                m_LangStrings[item.ID] = item.Text ?? "";
            }
        }
    }
}
