/*
 * Wraps native pronunciation and text-to-speech libraries for single characters and strings.
 * PronRelatedWord asks GetYin for up to ten pronunciation indices of a character, stops at the
 * first zero entry, and turns those indices either into phonetic, Hanyu or Cantonese strings or
 * into a list of same-sound characters. The character set for that list is chosen from the
 * AllConfig resource. PlaySound opens one native speech session in its static constructor and
 * keeps its id in a static field, which every queued playback request uses.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;

namespace BrireVex
{
    /// <summary>
    /// 注音同音字 views maintenance.
    /// </summary>
    public class PronRelatedWord
    {
        /// <summary>
        /// 同音字查詢工具
        /// </summary>
        private const string PPRelatedPhrase_Path = @"ttsuni.dll";
        /// <summary>
        /// Capacity of the buffer that the native same-sound lookup writes its characters into.
        /// </summary>
        private const int MAX_SAME_SOUND_WORD = 1024;

        /// <summary>
        /// Besides choosing the output spelling, Canton also sets the HK flag passed to GetYin and
        /// GetSameSoundWord.
        /// </summary>
        public enum PinyinType
        {
            /// <summary>
            /// 注音符號
            /// </summary>
            Phonetic = 0,

            /// <summary>
            /// 漢語拼音
            /// </summary>
            HanYu = 1,

            /// <summary>
            /// 粵語拼音
            /// </summary>
            Canton = 2,
        }

        /// <summary>
        /// 0:BIG5+GB2312
        /// </summary>
        public const int SS_B5GB = 0;

        /// <summary>
        /// 1:GB2312+BIG5
        /// </summary>
        public const int SS_GBB5 = 1;

        /// <summary>
        /// 2:BIG5
        /// </summary>
        public const int SS_B5 = 2;

        /// <summary>
        /// 3:GB2312
        /// </summary>
        public const int SS_GB = 3;

        /// <summary>
        /// Callers pass a 10-element buffer and read it up to the first zero entry; the last
        /// argument is 1 only for Canton.
        /// </summary>
        [DllImport(PPRelatedPhrase_Path, CharSet = CharSet.Unicode)]
        private static extern int GetYin(Char code, ushort[] yinIndex, int HK);

        [DllImport(PPRelatedPhrase_Path, EntryPoint = "ind2yin", CharSet = CharSet.Unicode)]
        private static extern void Ind2Yin(Int16 wrd_len, StringBuilder phone, ref ushort index, Int16 lang);

        [DllImport(PPRelatedPhrase_Path, EntryPoint = "index2canton", CharSet = CharSet.Unicode)]
        private static extern void Index2Canton(Int16 wrd_len, StringBuilder phone, ref ushort index);

        /// <summary>
        /// 查詢同音字
        /// </summary>
        /// <param name="wIndex">ptrSound[i]</param>
        /// <param name="nType">0:BIG5+GB2312</param>
        [DllImport(@"SameSound.dll", CharSet = CharSet.Unicode)]
        private static extern int GetSameSoundWord(ushort wIndex, StringBuilder wszData, int nType, int bHK);

        /// <summary>
        /// 取得有幾種讀音
        /// </summary>
        public static int GetSoundPronCount(Char sourceChar)
        {
            // The HK flag is always 0 here, so the count ignores the pinyin type. Example: a
            // buffer filled as {a, b, 0, …} returns 2, and ten non-zero entries return 10.
            ushort[] yinIndex = new ushort[10];
            GetYin(sourceChar, yinIndex, 0);
            int i;
            for (i = 0; i < 10; i++)
            {
                // ushort cannot be negative, so this only stops at a zero entry.
                if (yinIndex[i] <= 0)
                {
                    break;
                }
            }
            return i;
        }

        /// <summary>
        /// 取讀音表
        /// </summary>
        public static List<string> GetSoundPronList(Char sourceChar, PinyinType pinyin)
        {
            List<string> strList = new List<string>();
            ushort[] yinIndex = new ushort[10];
            int hk = (pinyin == PinyinType.Canton) ? 1 : 0;
            GetYin(sourceChar, yinIndex, hk);
            int i;
            for (i = 0; i < 10; i++)
            {
                if (yinIndex[i] <= 0)
                {
                    break;
                }
                // Each index is converted separately, so the list order follows the order the
                // native call wrote.
                strList.Add(GetPinyinString(yinIndex[i], pinyin));
            }
            return strList;
        }

        /// <summary>
        /// 取同音字表
        /// </summary>
        public static string GetSameSoundWord(Char sourceChar, PinyinType pinyin, int index = 0)
        {
            ushort[] yinIndex = new ushort[10];
            int hk = (pinyin == PinyinType.Canton) ? 1 : 0;
            GetYin(sourceChar, yinIndex, hk);
            StringBuilder sameSoundWord = new StringBuilder(MAX_SAME_SOUND_WORD);
            AllConfig config = (AllConfig)Application.Current.FindResource("AllConfig");
            int type = 0;
            // Example: TurnOnTCSCMode 4 with ShapeMode 12 gives SS_B5GB. TurnOnTCSCMode 0 with
            // ShapeMode 12 gives SS_B5. ShapeMode 8 without the TurnOnTCSCMode bit gives SS_GB.
            if ((config.TurnOnTCSCMode & 4) > 0 && (config.ShapeMode & 8) > 0) //TCSC on
            {
                type = SS_B5GB;
            }
            else if ((config.ShapeMode & 4) > 0)
            {
                type = SS_B5;
            }
            else
            {
                type = SS_GB;
            }
            // index picks which pronunciation to look up. An index past the first zero entry
            // passes 0 to the native call, and an index of 10 or more throws
            // IndexOutOfRangeException.
            GetSameSoundWord(yinIndex[index], sameSoundWord, type, hk);
            return sameSoundWord.ToString();
        }

        /// <summary>
        /// PY字串
        /// </summary>
        private static string GetPinyinString(ushort index, PinyinType pinyin)
        {
            // The native conversion writes one pronunciation string into this 10-character buffer.
            StringBuilder sb = new StringBuilder(10);
            switch (pinyin)
            {
                case PinyinType.Phonetic:
                    // The first argument is a word length of one index; the last argument is 1 for
                    // phonetic symbols and 2 for Hanyu pinyin.
                    Ind2Yin(1, sb, ref index, 1);
                    break;
                case PinyinType.HanYu:
                    Ind2Yin(1, sb, ref index, 2);
                    break;
                case PinyinType.Canton:
                    Index2Canton(1, sb, ref index);
                    break;
            }
            return sb.ToString();
        }
    }

    public class PlaySound
    {
        ~PlaySound()
        {
                TTS_Destroy(dwSID);
                dwSID = 0;
        }

        public enum LanguageCode
        {
            LANGCODE_CHT = 1,
            LANGCODE_CHS = 2,
            LANGCODE_JIS = 4,
            LANGCODE_KSC = 5
        }
        private const string DllPath = @"tts.dll";
        /// <summary>
        /// Matches BackgroundPlaySound so the call can be queued through Dispatcher.BeginInvoke
        /// with its two arguments.
        /// </summary>
        private delegate void PlaySoundDelegate(int soundType, ushort[] usText);
        private static ushort[] usTempStr;
        /// <summary>
        /// Session id set once by TTS_Create and then shared by every playback.
        /// </summary>
        private static uint dwSID = 0;
        public enum SoundType
        {
            SOUND_NO_SND = -1,
            SOUND_TW_SND = 0,
            SOUND_HK_SND = 1,
            SOUND_GB_SND = 2
        }

        [DllImport(DllPath)]
        private static extern bool TTS_Create(ref uint pdwSID, int nLanguageCode, bool bEngMsg);

        [DllImport(DllPath)]
        private static extern bool TTS_Destroy(uint dwSID);

        [DllImport(DllPath)]
        private static extern bool TTS_PPPlayStrSoundW(uint dwSID, ushort[] codeArray, int type);

        /// <summary>
        /// Runs before the class is first used. Native error messages are requested in English only
        /// when UILang equals PPMLang.Lang.en, and the session language comes from GetLanguageCode.
        /// </summary>
        static PlaySound()
        {
            int isUILangEN = ((AllConfig)Application.Current.FindResource("AllConfig")).UILang;
            bool bErrorEng = false;
            if (isUILangEN == (int)PPMLang.Lang.en)
            {
                bErrorEng = true;
            }
            TTS_Create(ref dwSID, GetLanguageCode(), bErrorEng);
        }
        public static void PlayWordSound(string strTarget, SoundType type)
        {
            //play sound one bye one
            strTarget += @" ";
            // The trailing space is appended before this check; SOUND_NO_SND returns without
            // queuing anything.
            if(type== SoundType.SOUND_NO_SND)
                return;
            // The array is one element longer than the text, so its last element stays 0. Example:
            // "ab" becomes "ab " and is copied into four elements: 'a', 'b', ' ', 0.
            usTempStr = new ushort[strTarget.Length + 1];
            for (int i = 0; i < strTarget.Length; i++)
            {
                usTempStr[i] = strTarget[i];
            }
            try
            {
                // Playback is queued at SystemIdle on the current thread's dispatcher so the
                // caller returns first; each request carries its own text, so a later call made
                // before playback does not change it.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle
                    , new PlaySoundDelegate(BackgroundPlaySound), (int)type, usTempStr);
            }
            catch (TypeLoadException ex)
            {
                // A TypeLoadException is logged and swallowed, so the caller gets no sound and no
                // exception.
                MyTracer.WriteLine(ex.Message, false);
            }
        }

        static void BackgroundPlaySound(int soundType, ushort[] usText)
        {
            // The SoundType value arrives as its integer, for example 1 for SOUND_HK_SND.
            TTS_PPPlayStrSoundW(dwSID, usText, soundType);
        }
        
        public static void PlayWordSound(Char cTarget, SoundType type)
        {
            // A single character is played through the string overload, so it also gets the
            // trailing space and terminator.
            PlayWordSound(cTarget.ToString() ?? "", type);
        }

        /// <summary>
        /// 取得語系ID
        /// </summary>
        static int GetLangID()
        {
            AllConfig config = (AllConfig)Application.Current.FindResource("AllConfig");
            return (int)PPMLang.LangEnumToLangID((PPMLang.Lang)config.UILang);
        }

        static int GetLanguageCode()
        {
            AllConfig config = (AllConfig)Application.Current.FindResource("AllConfig");
            int languageCode;
            // RecogEngine selects the session language, and any unlisted engine falls back to
            // traditional Chinese.
            switch ((PPRecognizer.RecogEngine)config.RecogEngine)
            {
                case PPRecognizer.RecogEngine.TC:
                    languageCode = (int)LanguageCode.LANGCODE_CHT;
                    break;
                case PPRecognizer.RecogEngine.SC:
                    languageCode = (int)LanguageCode.LANGCODE_CHS;
                    break;
                case PPRecognizer.RecogEngine.JPN:
                    languageCode = (int)LanguageCode.LANGCODE_JIS;
                    break;
                case PPRecognizer.RecogEngine.KOR:
                    languageCode = (int)LanguageCode.LANGCODE_KSC;
                    break;
                default:
                    languageCode = (int)LanguageCode.LANGCODE_CHT;
                    break;
            }
            return languageCode;
        }
    }
}
