// Stand-in for the handwriting engine and its writing-pad control (the product's native
// recognizer and pad window set, installed with the product on Windows and not in this
// repository). It keeps the state its callers read back (ink on the pad, the timeout, the pad
// layout, the pen) and otherwise does nothing: it draws no ink, recognizes nothing and posts no
// results, so the program runs without handwriting recognition.
using System;
using System.Runtime.InteropServices;

namespace BrireVex
{
    /// <summary>
    /// Stand-in for the native writing canvas (WRC_* calls) that WritingPadHost embeds.
    /// </summary>
    public class PPWRCTRL
    {
        public enum PPPenType
        {
            MarkerPen = 0,
            MikePen = 1,
            WritingBrush = 2
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential)]
        public struct PEN_STYLE
        {
            public int iPenWidth;
        }

        public static uint WRC_Create(uint dwStyle, int x, int y, int nWidth, int nHeight, IntPtr hWndParent, int nID, int nMode,
            uint dwBgType, string bgBmpPath, uint bgColor, int nTimeout, string strRecogKernel, int nFlags, UIntPtr pReserved)
        {
            return 0;
        }

        public static void WRC_Destroy(uint hWnd) { }
        public static void WRC_LButtonDown(uint hWnd, uint nFlags, int x, int y, int pressure) { }
        public static void WRC_MouseMove(uint hWnd, uint nFlags, int x, int y, int pressure) { }
        public static void WRC_LButtonUp(uint hWnd, uint nFlags, int x, int y, int pressure) { }
        public static void WRC_ClearCanvas(uint hWnd) { }
        public static void WRC_SetPen(uint hWnd, PPPenType penType, ref PEN_STYLE penStyle) { }
        public static void WRC_PaintWord(uint hWnd, Util.POINT[] ptArray, Util.POINT ptOffset) { }
    }

    /// <summary>
    /// Stand-in for the engine's recognizer of one pad.
    /// </summary>
    public class PPRecognizer
    {
        public enum RecogEngine
        {
            TC = 0,
            SC = 1,
            JPN = 2,
            KOR = 3
        }

        /// <summary>
        /// WordRecogResult.taskType: 3 several characters, 4 a gesture.
        /// </summary>
        public enum ResultType
        {
            SINGLE = 0,
            LEARN_STR = 1,
            MULTI = 3,
            GESTURE = 4
        }

        /// <summary>
        /// Bits of AllConfig.TurnOnTCSCMode.
        /// </summary>
        [Flags]
        public enum TC_SCFlag
        {
            TC2SC = 4
        }

        public PPRecognizer(uint wParam)
        {
        }

        /// <summary>
        /// The stand-in posts no results, so there is none to read.
        /// </summary>
        public string GetJSON(uint lParam)
        {
            return "";
        }

        /// <summary>
        /// The recognition modes as bits: Chinese 1, English 2, numbers 4, symbols 8, Japanese 16.
        /// </summary>
        public static int GetRecogType(RecogConfig config)
        {
            return (config.RecogChinese ? 1 : 0) | (config.RecogEnglish ? 2 : 0) | (config.RecogNumber ? 4 : 0)
                | (config.RecogSymbol ? 8 : 0) | (config.RecogJapanese ? 16 : 0);
        }

        /// <summary>
        /// The stand-in learns nothing.
        /// </summary>
        public void AI_Learn(ushort wCode, int nIndexAI, int nIndexOriginalAI, PTTYPE[] ptArray)
        {
        }
    }

    /// <summary>
    /// One pad of the set and its recognizer.
    /// </summary>
    public class RecogPad
    {
        public PPRecognizer recognizer = new PPRecognizer(0);
    }

    /// <summary>
    /// Stand-in for the engine's pad window set: keeps whether there is ink, the timeout, the
    /// layout and the pen it was given.
    /// </summary>
    public class PPWRCTRLSet
    {
        private readonly RecogPad m_Pad = new RecogPad();
        private int m_nTimeout;
        private bool m_bLeftRightPad;
        private int m_nPenType;
        private PPWRCTRL.PEN_STYLE m_PenStyle;

        public PPWRCTRLSet(int x, int y, int nWidth, int nHeight, int nMode, int nTimeout, uint dwFlags)
        {
            m_nTimeout = nTimeout;
        }

        /// <summary>
        /// Set by a stroke, cleared with the canvas.
        /// </summary>
        public bool IsHasInk { get; set; }

        /// <summary>
        /// The pad's Finish and Clear buttons work while there is ink.
        /// </summary>
        public bool IsPadButtonEnable
        {
            get { return IsHasInk; }
        }

        /// <summary>
        /// Recognition follows the pause after writing when a timeout is set.
        /// </summary>
        public bool UseTimer
        {
            get { return m_nTimeout > 0; }
        }

        public RecogPad GetAt(int index)
        {
            return m_Pad;
        }

        public void SetTimeout(int nTimeout)
        {
            m_nTimeout = nTimeout;
        }

        public void SetToLeftRightPad()
        {
            m_bLeftRightPad = true;
        }

        public void SetToSinglePad()
        {
            m_bLeftRightPad = false;
        }

        public void SetPen(int penType, PPWRCTRL.PEN_STYLE penStyle)
        {
            m_nPenType = penType;
            m_PenStyle = penStyle;
        }

        public void LButtonDown(uint nFlags, int x, int y, int pressure)
        {
            IsHasInk = true;
        }

        public void MouseMove(uint nFlags, int x, int y, int pressure) { }
        public void LButtonUp(uint nFlags, int x, int y, int pressure) { }

        public void ClearCanvas()
        {
            IsHasInk = false;
        }

        public void ClearStroke()
        {
            IsHasInk = false;
        }

        /// <summary>
        /// The engine's codes are UTF-16 already in the stand-in.
        /// </summary>
        public string ConvertUTF32ToUTF16(string str)
        {
            return str;
        }

        public int ConvertUTF16ToUTF32(short code)
        {
            return (ushort)code;
        }

        public void SetRecogConfig(AllConfig config) { }
        public void SetReturnHandle(IntPtr hWnd) { }
        public void ReloadRecogKernel() { }
        public void WriteAIBuffer() { }
        public void Destroy() { }
        public void Hide() { }
        public void Show(int nCmdShow) { }
        public void ShowNoActivate() { }
        public void MoveToTopMost() { }
        public void Move(int x, int y, int nWidth, int nHeight) { }
    }
}
