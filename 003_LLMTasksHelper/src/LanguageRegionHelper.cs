using System;
using System.Collections.Generic;

namespace LLMTasksHelper
{
    public static class LanguageRegionHelper
    {
        public enum LangRegionType
        {
            WESA,
            EE,
            NE,
            ASIA,
            /// <summary>
            /// Returned for any code missing from the table; no code maps to it directly.
            /// </summary>
            UNSUPPORTED
        }

        //-langType WESA = WestSA [en, es, fr, de, it, pt, nl, el]
        //-langType EE = EastEurope [ru, bg, uk, ro, pl, cs, hu]
        //-langType NE = NorthEurope [sv, da, no, fi]
        //-langType ASIA = Asia [zh_tw, zh_cn, zh_hk, ja, ko, th, vi, id, ms, tl, ar, tr, he]
        private static Dictionary<string, LangRegionType> dic = new Dictionary<string, LangRegionType>
        {
            {"en", LangRegionType.WESA},
            {"es", LangRegionType.WESA},
            {"fr", LangRegionType.WESA},
            {"de", LangRegionType.WESA},
            {"it", LangRegionType.WESA},
            {"pt", LangRegionType.WESA},
            {"nl", LangRegionType.WESA},
            {"el", LangRegionType.WESA},

            {"ru", LangRegionType.EE},
            {"bg", LangRegionType.EE},
            {"uk", LangRegionType.EE},
            {"ro", LangRegionType.EE},
            {"pl", LangRegionType.EE},
            {"cs", LangRegionType.EE},
            {"hu", LangRegionType.EE},

            {"sv", LangRegionType.NE},
            {"da", LangRegionType.NE},
            {"no", LangRegionType.NE},
            {"fi", LangRegionType.NE},


            {"zh_tw", LangRegionType.ASIA},
            {"zh_cn", LangRegionType.ASIA},
            {"zh_hk", LangRegionType.ASIA},
            {"ja", LangRegionType.ASIA},
            {"ko", LangRegionType.ASIA},
            {"th", LangRegionType.ASIA},
            {"vi", LangRegionType.ASIA},
            {"id", LangRegionType.ASIA},
            {"ms", LangRegionType.ASIA},
            {"tl", LangRegionType.ASIA},
            {"ar", LangRegionType.ASIA},
            {"tr", LangRegionType.ASIA},
            {"he", LangRegionType.ASIA},
        };

        /// <summary>
        /// Matching is exact and case-sensitive, with underscores. So "zh_tw" gives ASIA while
        /// "zh-TW" or "EN" gives UNSUPPORTED. A null lang makes TryGetValue throw, and the catch
        /// turns that into UNSUPPORTED too.
        /// </summary>
        public static LangRegionType GetLangRegionType(string lang)
        {
            try
            {
                if (dic.TryGetValue(lang, out var lrt)) return lrt;
            }
            catch (Exception)
            {
            }

            return LangRegionType.UNSUPPORTED;
        }
    }
}
