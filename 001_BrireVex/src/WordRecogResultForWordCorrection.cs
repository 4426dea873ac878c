/*
 * Declares a point phase enum (Down, Move, Up) and a sequential Unicode struct for interop whose
 * two arrays are marshalled inline at 12 elements each.
 */
using System.Runtime.InteropServices;

namespace BrireVex
{
    public enum PPPointType
    {
        Down = 0,
        Move = 1,
        Up = 2
    }

    [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public struct WordRecogResultForPhraseCorrection
    {
        public short counter;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public ushort[] word;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public short[] AI;
    }
}
