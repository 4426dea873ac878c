using System;
using System.Globalization;

namespace BrireVex
{
    public static class Constants
    {
        /// <summary>
        /// The signed config (version profile) in the program's folder or in the temp config folder.
        /// </summary>
        public const string APPLICATION_CONFIG_FILENAME = "PPJr.cfg";

        /// <summary>
        /// Version strings start with one letter before the numbers, e.g. "V9.0.0.0".
        /// </summary>
        public const int VERSION_STR_BEGIN_POSITION = 1;
    }

    public static class PPException
    {
        /// <summary>
        /// Logs the error and tells the user; ex may be null.
        /// </summary>
        public static void ReportError(Exception ex, string strMessage)
        {
            MyTracer.WriteLine(strMessage + (ex != null ? Environment.NewLine + ex : ""));
            PPMessageBox.Show(strMessage, "", PPMessageBox.ButtonType.MB_OK);
        }
    }

    public static class GeoInfoHelper
    {
        /// <summary>
        /// The user's region and culture, for the log.
        /// </summary>
        public static string GeoInfo
        {
            get { return "Region=" + RegionInfo.CurrentRegion.Name + " Culture=" + CultureInfo.CurrentCulture.Name; }
        }
    }

    /// <summary>
    /// A pad button's command (AllConfig's Left/Middle/RightBtnCommand), numbered as
    /// HWPad.PadCommandEnum; CommandNo is none.
    /// </summary>
    public enum PPCommand
    {
        CommandNo = -1,
        AIAssistant = (int)HWPad.PadCommandEnum.AIAssistant,
    }

    /// <summary>
    /// AllConfig.AutoUpdate; 0 is manual.
    /// </summary>
    public enum AutoUpdateType
    {
        AUTO_UPDATE = 1
    }

    /// <summary>
    /// Mode of the bubble toolbar.
    /// </summary>
    public enum MouseMode
    {
        NONE = 0
    }

    /// <summary>
    /// The engine's task type of a result: a single word (multi-character is 3, a gesture 4, see
    /// PPRecognizer.ResultType).
    /// </summary>
    public enum RecogTaskType : byte
    {
        WORD = 0
    }

    public static class PPCommon
    {
        /// <summary>
        /// The x of the point that ends a stroke in a PTTYPE array.
        /// </summary>
        public const short PP_PENUP_X = -1;
    }

    public static class Name_Mapping
    {
        /// <summary>
        /// Language IDs of the engines (Windows LCIDs).
        /// </summary>
        public enum Lang : uint
        {
            LID_CHT = 0x0404,
            LID_CHS = 0x0804,
            LID_JPN = 0x0411,
            LID_KOR = 0x0412
        }

        /// <summary>
        /// Bits of AllConfig.ShapeMode: 8 the Simplified (GB) table (4 is the Traditional one).
        /// </summary>
        public enum ShapeTable
        {
            USE_SC_TABLE = 8
        }
    }

    public static class CommonHWPad
    {
        /// <summary>
        /// AllConfig.UseExtendVirtualButton: the pad's virtual buttons serve this application.
        /// </summary>
        public enum UseMode
        {
            APPLICATION = 1
        }
    }
}
