/*
 * Declares three string arrays with fixed by-value marshal sizes: 4000 each for Cannotdisplay and
 * HalfStop, and 200 for KeyMapping.
 */
using System.Runtime.InteropServices;

namespace PPConvert.m_ConvertModul
{
    public class UserPhraseStruct
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20 * 200)]
        public string[] Cannotdisplay;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20 * 200)]
        public string[] HalfStop;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20 * 10)]
        public string[] KeyMapping;
    }
}
