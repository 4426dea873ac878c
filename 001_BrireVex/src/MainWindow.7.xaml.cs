/*
 * Holds the main window's shared static state: message IDs fetched by name when the type is first
 * used, a shared send buffer, three int counts starting at zero, a hardware-removal flag, and
 * nested helpers for an indexed menu entry and window size limits.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrireVex
{
    public partial class MainWindow : Window
    {
        #region Resource ID

        /// <summary>
        /// These IDs are static, so every window instance sees the same values, resolved once by
        /// name during type initialization.
        /// </summary>
        private static uint NOTIFY_SINGLE_RECOG_COMPLETE = Util.RegisterWindowMessage("NOTIFY_SINGLE_RECOG_COMPLETE");
        private static uint NOTIFY_MULTIPLE_RECOG_COMPLETE = Util.RegisterWindowMessage("NOTIFY_MULTIPLE_RECOG_COMPLETE");
        private static uint NOTIFY_SPLIT_RECOG_COMPLETE = Util.RegisterWindowMessage("NOTIFY_SPLIT_RECOG_COMPLETE");
        private static uint NOTIFY_AI_COMPLETE = Util.RegisterWindowMessage("NOTIFY_AI_COMPLETE");
        private static uint NOTIFY_RECOG_ERROR = Util.RegisterWindowMessage("PP_NOTIFY_RECOG_ERROR");
        private static uint NOTIFY_SHOW_PPJR = Util.RegisterWindowMessage("SHOW_PPJR");
        private static uint RWM_SHOWAIWINDOW = Util.RegisterWindowMessage("PPJR_SHOWAIWINDOW");
        private static uint RWM_UPDATEAI = Util.RegisterWindowMessage("PPJR_UPDATEAI");
        private static uint AIO_RPMSG_TPCTRL = Util.RegisterWindowMessage("AIO_TP_REPORTTPMSG_V1.0");

        #endregion Resource ID

        public static MyStringBuilder SendWordBuffer = new MyStringBuilder(6);

        static int PtCount = 0;

        public static uint _Handle_Aiotp_Msg = Util.RegisterWindowMessageA("App_Handle_Aiotp_Msg");
        static int ReceievedCount = 0;
        static int HandleCount = 0;
        public static bool _HardWareRemoveTag = false;

        private class PronMenuItem : MenuItem
        {
            /// <summary>
            /// Set only through the constructor, so a click handler can tell which entry was
            /// picked.
            /// </summary>
            public int index;
            public PronMenuItem(int data)
            {
                index = data;
            }
        }


        /// <summary>
        /// Holds five points in a fixed order: reserved, maximized size and position, then minimum
        /// and maximum tracking sizes.
        /// </summary>
        private struct MINMAXINFO
        {
            public Point ptReserved;
            public Point ptMaxSize;
            public Point ptMaxPosition;
            public Point ptMinTrackSize;
            public Point ptMaxTrackSize;
        };
    }
}
