/*
 * Wraps the native touch-pad library and a device-info library behind one object, together with
 * the P/Invoke declarations and the structures they marshal. The usual order starts with
 * construction. Construction points the DLL search path at the application folder and records the
 * instance for GetInstance. Init then opens a service, reads the hardware ID and registers a
 * report window through RegUse, and Uninit undoes these steps. RegUse builds the shared
 * AioWinTouch record, including virtual-button rectangles chosen by the hardware security ID, and
 * the ID getters answer only after a registration. Adjustment runs a two-point calibration and
 * saves it through the same service ID; the EZGo methods gate calibration on a hidden marker file,
 * and the RF/MosArt methods start, stop and poll an ID match.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime;
using System.IO;
using System.Security;
using Sollano;
using Newtonsoft.Json;
using BrireVex.Utilities;
using System.Windows;

namespace BrireVex
{
    /// <summary>
    /// Per-pad state lives in instance fields (service ID, identify record, hardware ID,
    /// registration record and flag), while the static singleInstance exposes the most recently
    /// constructed object to code that holds no reference.
    /// </summary>
    public class HWPad
    {
        /// <summary>
        /// Strings from which registered window-message IDs are derived.
        /// </summary>
        private const string AIO_RPMSG_TPCTRL = "AIO_TP_REPORTTPMSG_V1.0";
        private const string AIO_RPMSG_HWREMOVE = "AIOTPMGRSTR_HWREMOVE";
        private const string AIO_RPMSG_VKBTN = "AIO_TP_REPORTVKBTNMSG_V1.0";

        private const string AIO_RPMSG_IDMATCH = "AIO_RPMSG_IDMATCH_V1.0";

        private const string AIO_RPMSG_STATUS = "AIO_RPMSG_STATUS_V1.0";

        /// <summary>
        /// Static initializers obtain these IDs once, when the type is first touched, and every
        /// instance shares them.
        /// </summary>
        public static uint RPMSG_TPCtrl = Util.RegisterWindowMessageA(AIO_RPMSG_TPCTRL);

        public static uint RPMSG_Status = Util.RegisterWindowMessage(AIO_RPMSG_STATUS);

        /// <summary>
        /// Values run 0 to 3 in declaration order; RegUse stores REL (0) for mouse mode and ABS (2)
        /// otherwise in dwTpReportMode.
        /// </summary>
        public enum AIOTP_REPORTMODE
        {
            AIOTP_REPORTMODE_REL,
            AIOTP_REPORTMODE_REL_MAPPING,
            AIOTP_REPORTMODE_ABS,
            AIOTP_REPORTMODE_NONE,
        }
        /// <summary>
        /// Single-bit values meant to be OR-ed into AioTpIdentify.dwChkMask; for example PIDVID
        /// together with SID gives 0x9.
        /// </summary>
        public const int AioTpIdentify_CHKMASK_PIDVID = 0x00000001;
        public const int AioTpIdentify_CHKMASK_GUID = 0x00000002;
        public const int AioTpIdentify_CHKMASK_BIOS = 0x00000004;
        public const int AioTpIdentify_CHKMASK_SID = 0x00000008;

        private const int AIOTP_TPTYPE_0 = 0x00000000;
        private const int AIOTP_TPTYPE_1 = 0x00000001;
        private const int AIOTP_TPTYPE_2 = 0x00000002;
        private const int AIOTP_TPTYPE_3 = 0x00000003;
        private const int AIOTP_TPTYPE_4 = 0x00000004;
        private const int AIOTP_TPTYPE_5 = 0x00000005;
        private const int AIOTP_TPTYPE_6 = 0x00000006;
        private const int AIOTP_TPTYPE_7 = 0x00000007;
        private const int AIOTP_TPTYPE_8 = 0x00000008;

        /// <summary>
        /// Only AIOTPDLL_RTN_SUCCESS is 1; FAIL sits at 0x0C000000 and the other codes count down
        /// from 0x0BFFFFFF, so results are compared for equality rather than tested by sign or bit.
        /// </summary>
        public const int AIOTPDLL_RTN_SUCCESS = 1;
        const int AIOTPDLL_RTN_FAIL = 0x0C000000;
        const int AIOTPDLL_RTN_NOINIT = 0x0BFFFFFF;
        const int AIOTPDLL_RTN_NOTAIOTPWND = 0x0BFFFFFE;
        const int AIOTPDLL_RTN_INVALIDPARAM = 0x0BFFFFFD;
        const int AIOTPDLL_RTN_NOHW = 0x0BFFFFFC;
        const int AIOTPDLL_RTN_OUTOFDATE1 = 0x0BFFFFFB;
        const int AIOTPDLL_RTN_OUTOFDATE2 = 0x0BFFFFFA;
        const int AIOTPDLL_RTN_PIDVID = 0x0BFFFFF9;
        const int AIOTPDLL_RTN_SID = 0x0BFFFFF8;
        const int AIOTPDLL_RTN_CGUID = 0x0BFFFFF7;
        /// <summary>
        /// Character capacity used for string buffers here and for the inline ByValTStr fields
        /// AioTpIdentify.szBios and FixedSizeStr.str.
        /// </summary>
        const int MAX_PATH = 260;

        /// <summary>
        /// These fix the inline lengths of AioWinTouch.VkBtnArray and AioVkBtnGroup.dwVkBtnIDs,
        /// AioTpIdentify.usSecurityID, and AioWinTouch.VkBtnGroupArray; changing one changes the
        /// marshalled struct size the native side receives.
        /// </summary>
        public const int AIOTP_MAX_VKBTN = 200;
        public const int AIOTP_MAX_SID_COUNT = 50;
        public const int AIOTP_MAX_VKBTN_GROUP = 5;

        /// <summary>
        /// Flag values match the Win32 MOUSEEVENTF bits used with mouse_event and SendInput.
        /// </summary>
        public const int MOUSEEVENTF_MOVE = 0x0001;
        public const int MOUSEEVENTF_LEFTDOWN = 0x0002;
        public const int MOUSEEVENTF_LEFTUP = 0x0004;
        public const int MOUSEEVENTF_RIGHTDOWN = 0x0008;
        public const int MOUSEEVENTF_RIGHTUP = 0x0010;
        public const int MOUSEEVENTF_MIDDLEDOWN = 0x0020;
        public const int MOUSEEVENTF_MIDDLEUP = 0x0040;
        public const int MOUSEEVENTF_XDOWN = 0x0080;
        public const int MOUSEEVENTF_XUP = 0x0100;
        public const int MOUSEEVENTF_WHEEL = 0x0800;
        public const int MOUSEEVENTF_VIRTUALDESK = 0x4000;
        public const int MOUSEEVENTF_ABSOLUTE = 0x8000;

        /// <summary>
        /// Same values as the 128 and 256 bits that RegUse ORs into dwReportKey.
        /// </summary>
        public const int TP_P_DOWN = 128;
        public const int TP_P_UP = 256;

        private const int LT_PORTRAIT = 0;
        private const int LT_RIGHTHAND_LANDSCAPE = 1;
        private const int LT_LEFTHAND_LANDSCAPE = 2;

        /// <summary>
        /// Values run 0 to 9 in declaration order.
        /// </summary>
        public enum PadCommandEnum
        {
            NextCandidate,
            NextSymbol,
            Backspace,
            Delete,
            NextLine,
            Tab,
            FullHalfShape,
            InputTool,
            AIAssistant,
            SwitchTpReportMode,
        }

        /// <summary>
        /// Thirteen rectangles whose index decides the button ID in RegUse's general branch;
        /// coordinates reach at most 0x10000, and RegUse copies them to the native side unchanged.
        /// </summary>
        private Util.RECT[] ExtendVirtualButtonRects = {
        new Util.RECT( 0x00000166, 0x0000d33f, 0x00002299, 0x0000fcbf ),
        new Util.RECT( 0x00002af8, 0x0000d67f, 0x0000453a, 0x00010000 ),
        new Util.RECT( 0x00004970, 0x0000d67f, 0x00005f50, 0x00010000 ),
        new Util.RECT( 0x0000639c, 0x0000d67f, 0x00007918, 0x00010000 ),
        new Util.RECT( 0x00008020, 0x0000d67f, 0x000096c8, 0x00010000 ),
        new Util.RECT( 0x0000bb9f, 0x0000cfff, 0x0000d16f, 0x0000eb8c ),
        new Util.RECT( 0x0000d170, 0x0000cfff, 0x0000e78b, 0x0000eb8c ),
        new Util.RECT( 0x0000e78c, 0x0000cfff, 0x00010000, 0x0000eb8c ),
        new Util.RECT( 0x0000a56e, 0x0000eb8d, 0x0000bb9e, 0x00010000 ),
        new Util.RECT( 0x0000bb9f, 0x0000eb8d, 0x0000d16f, 0x00010000 ),
        new Util.RECT( 0x0000d170, 0x0000eb8d, 0x0000e78b, 0x00010000 ),
        new Util.RECT( 0x0000e78c, 0x0000eb8d, 0x00010000, 0x00010000 ),
        new Util.RECT( 0x00000000, 0x0000d2c3, 0x00010000, 0x00010000 )
        };

        /// <summary>
        /// Sixteen rectangles used instead of the table above when the hardware security ID is 9.
        /// All share the same top and bottom edges. Entries 8 to 10 are listed right to left, so
        /// the ID RegUse assigns follows table position, not horizontal order.
        /// </summary>
        private Util.RECT[] ExtendVirtualButtonRects_MaxPPJr = {
        new Util.RECT( 1060, 55512, 6784, 65536 ),
        new Util.RECT( 6784, 55512, 11024, 65536 ),
        new Util.RECT( 11024, 55512, 15264, 65536 ),
        new Util.RECT( 15264, 55512, 19504, 65536 ),
        new Util.RECT( 19504, 55512, 23744, 65536 ),
        new Util.RECT( 26288, 55512, 30104, 65536 ),
        new Util.RECT( 30104, 55512, 35008, 65536 ),
        new Util.RECT( 35008, 55512, 38324, 65536 ),
        new Util.RECT( 46602, 55512, 50588, 65536 ),
        new Util.RECT( 42540, 55512, 46602, 65536 ),
        new Util.RECT( 38324, 55512, 42540, 65536 ),
        new Util.RECT( 50588, 55512, 54727, 65536 ),
        new Util.RECT( 54727, 55512, 58943, 65536 ),
        new Util.RECT( 58943, 55512, 62852, 65536 ),
        new Util.RECT( 62852, 55512, 65536, 65536 ),
        new Util.RECT( 0, 55512, 65536, 65536 )
        };
        /// <summary>
        /// Set by EZGoGetDeviceInfo_Init and cleared by EZGoGetDeviceInfo_Uninit; it guards the
        /// uninit call and the firmware-version read, but not the device-ID read.
        /// </summary>
        private bool isEZGoGetDeviceInfo_Init = false;
        /// <summary>
        /// Bare file names are resolved through the search path the constructor sets with
        /// SetDllDirectory; P/Invoke loads a DLL at its first call, so that path must be in place
        /// before any native method runs.
        /// </summary>
        const string HWPadDll_Path = "aiotpdll.dll";
        const string OTiDll_Path = "EZGO_GetDeviceInfo.dll";
        static HWPad singleInstance = null;
        /// <summary>
        /// Written by AIOTP_Init and passed to every later service call; it stays 0 until then,
        /// which the RF/MosArt methods use as their not-initialized test.
        /// </summary>
        uint dwServiceID;
        /// <summary>
        /// Supplied by the constructor and passed by ref to AIOTP_Init and AIOTPCB_Calibration, so
        /// the native side may update it in place.
        /// </summary>
        AioTpIdentify m_aiotp_id;
        /// <summary>
        /// Filled by AIOTP_GetHWID during a successful Init; until then every field is zero, which
        /// Adjustment reads as security ID 0.
        /// </summary>
        public AioGD_GetHWID m_hwID;
        /// <summary>
        /// Copied from m_aiotp_id.dwTpType at the end of a successful Init; GetLastTpType reports
        /// it only once a registration has happened.
        /// </summary>
        uint gLastdwTpType = 0;
        /// <summary>
        /// The registration record handed to AIOTP_RegUse by ref; RegUse rewrites most fields on
        /// each call, but dwReportKey bits accumulate because they are only OR-ed in.
        /// </summary>
        AioWinTouch aioWinTouch = new AioWinTouch();
        /// <summary>
        /// True once any RegUse call has returned, whatever the native result; the getters and the
        /// next RegUse consult it.
        /// </summary>
        bool bRegister = false;

        /// <summary>
        /// Writes the service ID into pdwServiceID; Init proceeds with the hardware queries only
        /// when this returns AIOTPDLL_RTN_SUCCESS.
        /// </summary>
        [DllImport(HWPadDll_Path)]
        private static extern int AIOTP_Init(ref uint pdwServiceID, ref AioTpIdentify pTpIdentify);
        [DllImport(HWPadDll_Path)]
        private static extern int AIOTP_Uninit(uint dwServiceID);
        /// <summary>
        /// Called with bUse false to drop a registration and true to install the record; RegUse
        /// first unregisters whenever bRegister is set.
        /// </summary>
        [DllImport(HWPadDll_Path)]
        private static extern int AIOTP_RegUse(uint dwServiceID, ref AioWinTouch pWinTouchObj, bool bUse);
        [DllImport(HWPadDll_Path)]
        private static extern int AIOTP_GetHWID(uint dwServiceID, ref AioGD_GetHWID pGet);
        /// <summary>
        /// Unicode buffer whose capacity, MAX_PATH in Init, is the room the native side may write
        /// into.
        /// </summary>
        [DllImport(HWPadDll_Path, CharSet = CharSet.Unicode)]
        private static extern int AIOTP_GetHWINFO_ICVER(uint dwServiceID, System.Text.StringBuilder szICVer);
        [DllImport(HWPadDll_Path)]
        private static extern int AIOTP_SetDefaultBoundary(uint dwServiceID);
        [DllImport(HWPadDll_Path)]
        private static extern int AIOTP_IdMatch(uint dwServiceID, bool bStart);
        /// <summary>
        /// Releases data the native side allocated for a message sent to hWndTarget; FreeMem passes
        /// the message parameter back here.
        /// </summary>
        [DllImport(HWPadDll_Path)]
        private static extern bool AIOTOOL_DeallocProcessData(IntPtr hWndTarget, int ldata);

        /// <summary>
        /// Selects which hardware ratio the DLL reports; 01 is the default, and 02 is chosen for
        /// product IDs containing JPRE or JRFP.
        /// </summary>
        public enum AIOTpRadio
        {
            AIOTP_HARDWARE_01 = 0x01,
            AIOTP_HARDWARE_02
        }
        /// <summary>
        /// bPortrait true requests the portrait ratio; width and height come back through the ref
        /// parameters.
        /// </summary>
        [DllImport(HWPadDll_Path)]
        private static extern bool AIOTP_GetHWRatio(AIOTpRadio type, ref UInt32 puRatioWidth, ref UInt32 puRatioHeight, bool bPortrait);

        [DllImport(HWPadDll_Path)]
        private static extern bool AIOTP_NotifyReady(uint dwServiceID, bool bReady);

        [DllImport(HWPadDll_Path)]
        private static extern bool AIOTP_SuspendHW(uint dwServiceID, bool bSuspend);

        [DllImport(HWPadDll_Path)]
        private static extern bool AIOTP_SwitchMode(uint dwServiceID, bool bPenMode);

        [DllImport(HWPadDll_Path)]
        private static extern bool AIOTP_BetterInking(uint dwServiceID, bool bEnable);

        [DllImport(HWPadDll_Path)]
        private static extern bool AIOTP_RFMosArtIdMatch(uint dwServiceID, bool bStart);

        /// <summary>
        /// Writes status bytes into the caller's array; GetRfmosartIdmatchGetstatus passes 100
        /// bytes and reads only the first.
        /// </summary>
        [DllImport(HWPadDll_Path)]
        private static extern Int64 AIOTP_GetRFMosArtIdMatchStatus(uint dwServiceID, byte[] pbyteStatus);

        /// <summary>
        /// The GetDeviceInfo_* functions come from a separate DLL with its own init and uninit
        /// pair, tracked by isEZGoGetDeviceInfo_Init.
        /// </summary>
        [DllImport(OTiDll_Path, EntryPoint = "GetDeviceInfo_Init")]
        private static extern bool GetDeviceInfo_Init();

        [DllImport(OTiDll_Path, EntryPoint = "GetDeviceInfo_UnInit")]
        private static extern void GetDeviceInfo_UnInit();

        /// <summary>
        /// Writes an ANSI string of at most uSize characters into lptID; the only caller passes
        /// bFlash as true.
        /// </summary>
        [DllImport(OTiDll_Path, EntryPoint = "GetDeviceInfo_GetDeviceIDA")]
        private static extern bool GetDeviceInfo_GetDeviceIDA(
            bool bFlash,
            [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lptID, uint uSize);

        [DllImport(OTiDll_Path, EntryPoint = "GetDeviceInfo_GetFirmwareVersionA", CharSet = CharSet.Ansi)]
        private static extern bool GetDeviceInfo_GetFirmwareVersionA(System.Text.StringBuilder pszVer, uint uSize);

        [DllImport(OTiDll_Path, EntryPoint = "GetDeviceInfo_GetFirmwareVersionW", CharSet = CharSet.Unicode)]
        private static extern bool GetDeviceInfo_GetFirmwareVersionW(System.Text.StringBuilder pszwVer, uint uSize);

        #region AIOTPCB
        /// <summary>
        /// Shows the calibration UI with the images in ImgPath and writes uCalNums points into
        /// pResultPointArray, hence In, Out; the last argument receives Adjustment's 0-or-1 flag.
        /// </summary>
        [DllImport("aiotpcb.dll", CharSet = CharSet.Unicode)]
        private static extern int AIOTPCB_Calibration(
            ref AioTpIdentify pTpIdentify,
            uint uLang,
            FixedSizeStr[] ImgPath,
            uint uCalNums,
            [In, Out]Util.POINT[] pResultPointArray,
            uint notPresenterPen
            );
        #endregion

        #region AIOTPDLL-03
        /// <summary>
        /// Stores calibration bounds for the service; Adjustment passes point 0 as the minimum and
        /// point 1 as the maximum on each axis.
        /// </summary>
        [DllImport(HWPadDll_Path)]
        private static extern int AIOTP_SaveCalibration(
            uint dwServiceID,					// Service ID.
            int AbsMinX,							// The physical(tp) position of upper left target point, x axis.
            int AbsMaxX,							// The physical(tp) position of lower right target point, x axis.
            int AbsMinY,							// The physical(tp) position of upper left target point, y axis.
            int AbsMaxY								// The physical(tp) position of lower right target point, y axis.
            );
        #endregion

        /// <summary>
        /// Sets the DLL search path before any native call and records this object for GetInstance;
        /// a second construction replaces the first. No native call is made here, so Init is still
        /// required.
        /// </summary>
        public HWPad(AioTpIdentify aiotp_id)
        {
            Util.SetDllDirectory(Util.ApPath + @"\");

            m_aiotp_id = aiotp_id;
            singleInstance = this;
        }

        /// <summary>
        /// Returns width divided by height as reported by AIOTP_GetHWRatio; for example 16 and 10
        /// give 1.6. The ratio is requested in portrait form only when the configured PadDirection
        /// equals LT_PORTRAIT (0). If the call leaves both values at 0, the double division yields
        /// NaN instead of throwing.
        /// </summary>
        public double GetHeightWidthRatio()
        {
            UInt32 ratioWidth = 0;
            UInt32 ratioHeight = 0;
            VersionFile filedata = (VersionFile)App.Current.FindResource("VersionFile");
            AIOTpRadio type = AIOTpRadio.AIOTP_HARDWARE_01;

            if (filedata.ProductID.Contains("JPRE") == true || filedata.ProductID.Contains("JRFP") == true)
            {
                type = AIOTpRadio.AIOTP_HARDWARE_02;
            }

            AllConfig setting = (AllConfig)App.Current.FindResource("AllConfig");
            AIOTP_GetHWRatio(type, ref ratioWidth, ref ratioHeight, setting.PadDirection == LT_PORTRAIT ? true : false);

            return (double)ratioWidth / (double)ratioHeight;
        }

        /// <summary>
        /// Opens a service for m_aiotp_id and, on success, reads the IC version and hardware ID,
        /// then registers reportHandle with no virtual buttons, layout 0 and absolute reporting.
        /// The result is the last native return: RegUse's value on success, not
        /// AIOTPDLL_RTN_SUCCESS, or AIOTP_Init's code unchanged on failure.
        /// </summary>
        public int Init(IntPtr reportHandle)
        {
            MyTracer.WriteLine("AIOTP_Init : " + m_aiotp_id.dwTpType.ToString() + ", " + m_aiotp_id.usPid.ToString() + "," + m_aiotp_id.usVid.ToString());
            int ret = AIOTP_Init(ref dwServiceID, ref m_aiotp_id);
            MyTracer.WriteLine("AIOTP_Init return : " + ret.ToString());
            // Only four failure codes are logged by name; any other code, such as
            // AIOTPDLL_RTN_NOHW, skips the switch without a log line and is still returned.
            switch (ret)
            {
                case AIOTPDLL_RTN_FAIL:
                    MyTracer.WriteLine("AIOTPDLL_RTN_FAIL");
                    break;
                case AIOTPDLL_RTN_NOINIT:
                    MyTracer.WriteLine("AIOTPDLL_RTN_NOINIT");
                    break;
                case AIOTPDLL_RTN_NOTAIOTPWND:
                    MyTracer.WriteLine("AIOTPDLL_RTN_NOTAIOTPWND");
                    break;
                case AIOTPDLL_RTN_INVALIDPARAM:
                    MyTracer.WriteLine("AIOTPDLL_RTN_INVALIDPARAM");
                    break;
                case AIOTPDLL_RTN_SUCCESS:
                    // The IC version goes into a local buffer, and only the call's result is
                    // traced.
                    System.Text.StringBuilder icver = new System.Text.StringBuilder(MAX_PATH);
                    ret = AIOTP_GetHWINFO_ICVER(dwServiceID, icver);
                    MyTracer.WriteLine("AIOTP_GetHWINFO_ICVER..." + ret.ToString());
                    // This fills m_hwID, whose security ID RegUse and Adjustment branch on, so it
                    // must come before those calls.
                    ret = AIOTP_GetHWID(dwServiceID, ref m_hwID);
                    MyTracer.WriteLine("AIOTP_GetHWID..." + ret.ToString());
                    VersionFile filedata = (VersionFile)App.Current.FindResource("VersionFile");
                    // A later RegUse call with other arguments replaces this registration, since
                    // RegUse unregisters first.
                    ret = RegUse(reportHandle, false, false, 0);
                    MyTracer.WriteLine("RegUse..." + ret.ToString());
                    gLastdwTpType = m_aiotp_id.dwTpType;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Returns 0 instead of the stored type until a RegUse call has run.
        /// </summary>
        public uint GetLastTpType()
        {
            if(bRegister) {
                return gLastdwTpType;
            }
            else {
                return 0;
            }
        }

        /// <summary>
        /// Each of the three ID getters returns -1 while unregistered; otherwise it returns the
        /// 16-bit value read during Init, widened to int.
        /// </summary>
        public int GetPID()
        {
            if (bRegister)
            {
                return m_hwID.usPid;
            }
            else
            {
                return -1;
            }
        }

        public int GetVID()
        {
            if (bRegister)
            {
                return m_hwID.usVid;
            }
            else
            {
                return -1;
            }
        }

        public int GetSID()
        {
            if (bRegister)
            {
                return m_hwID.usSecurityID;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Rebuilds and installs the registration record. Any active registration is dropped first,
        /// then report keys, mode and layout are set. Finally a button list is assembled from two
        /// fixed standard buttons and one of the two extended tables. Example: both flags set with
        /// security ID 9 gives 2 + 16 = 18 entries, standard buttons only give 2, and neither flag
        /// gives a null array with size 0.
        /// </summary>
        public int RegUse(IntPtr ReportHandle, bool UseVirtualButtons, bool UseExtendVirtualButtons, int padDirection, bool IsMouseMode = false)
        {
            if (bRegister)
            {
                AIOTP_RegUse(dwServiceID, ref aioWinTouch, false);
                bRegister = false;
            }

            // Together these ORs set bits 0 to 8, so dwReportKey gains 0x1FF; because they only
            // add bits, repeated calls leave the value unchanged.
            aioWinTouch.dwReportKey |= (2);
            aioWinTouch.dwReportKey |= (4);
            aioWinTouch.dwReportKey |= (32);
            aioWinTouch.dwReportKey |= (64);
            aioWinTouch.dwReportKey |= (8);
            aioWinTouch.dwReportKey |= (16);
            aioWinTouch.dwReportKey |= 128/*TP_P_DOWN*/;//support pen()
            aioWinTouch.dwReportKey |= (1);
            aioWinTouch.dwReportKey |= 256/*TP_P_UP*/;//support pen()
            // Mouse mode selects relative reporting (0), otherwise absolute (2); the mapping and
            // none modes are not chosen here.
            aioWinTouch.dwTpReportMode = (uint)(IsMouseMode ? AIOTP_REPORTMODE.AIOTP_REPORTMODE_REL : AIOTP_REPORTMODE.AIOTP_REPORTMODE_ABS);
            // padDirection passes straight through as the layout type; GetHeightWidthRatio
            // compares the configured direction with LT_PORTRAIT, which is 0.
            aioWinTouch.nLayoutType = padDirection;
            aioWinTouch.hWndReport = ReportHandle;

            // Initialize vk buttons.
            int btnBufferSize = 0;

            // The count built here must equal the number of entries written below, because
            // nVkBtnSize tells the native side how many of the 200 slots are valid; both places
            // use the same security-ID test to stay in step.
            if (UseVirtualButtons)
            {
                btnBufferSize += 2;
            }
            if (UseExtendVirtualButtons)
            {
                if (m_hwID.usSecurityID == 9)
                {
                    btnBufferSize += ExtendVirtualButtonRects_MaxPPJr.Length;
                }
                else
                {
                    btnBufferSize += ExtendVirtualButtonRects.Length;
                }
            }

            // AIOTP_MAX_VKBTN
            if (UseVirtualButtons | UseExtendVirtualButtons)
            {
                // Allocated at full AIOTP_MAX_VKBTN length to match the SizeConst of the field's
                // ByValArray marshalling; slots beyond nVkBtnSize stay zeroed.
                aioWinTouch.VkBtnArray = new AioVkBtnItem[AIOTP_MAX_VKBTN];
                aioWinTouch.nVkBtnSize = btnBufferSize;
                int i = 0;

                if (UseVirtualButtons)
                {
                    // i advances past the two standard buttons, so extended entries start at index
                    // 2 when both kinds are used and at 0 otherwise.
                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_CLEAR;
                    aioWinTouch.VkBtnArray[i].rtButton.Left = 0x00000000;
                    aioWinTouch.VkBtnArray[i].rtButton.Right = 0x00001fff;
                    aioWinTouch.VkBtnArray[i].rtButton.Top = 0x00000000;
                    aioWinTouch.VkBtnArray[i].rtButton.Bottom = 0x00002aaa;
                    i++;

                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_FINISH;
                    aioWinTouch.VkBtnArray[i].rtButton.Left = 0x0000e000;
                    aioWinTouch.VkBtnArray[i].rtButton.Right = 0x0000ffff;
                    aioWinTouch.VkBtnArray[i].rtButton.Top = 0x00000000;
                    aioWinTouch.VkBtnArray[i].rtButton.Bottom = 0x00002aaa;
                    i++;
                }

                if (UseExtendVirtualButtons)
                {
                    MyTracer.WriteLine("UseExtendVirtualButtons sid=" + m_hwID.usSecurityID.ToString());
                    // Security ID 9 selects the 16-entry table; the switch maps table index to ID,
                    // and index 15, the full-width band, gets the raw ID 17, one past the last
                    // VKBTN member.
                    if (m_hwID.usSecurityID == 9)
                    {
                        for (int j = 0; j < ExtendVirtualButtonRects_MaxPPJr.Length; j++)
                        {
                            switch (j)
                            {
                                case 0:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_FULLSCREEN;
                                    break;

                                case 1:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_SPACE;
                                    break;

                                case 2:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_BACKSPACE;
                                    break;

                                case 3:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_ENTER;
                                    break;

                                case 4:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_DELETE;
                                    break;

                                case 5:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_COMMA;
                                    break;

                                case 6:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_2JP4;
                                    break;

                                case 7:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_RM4;
                                    break;

                                case 8:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_AL4;
                                    break;

                                case 9:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_ZP;
                                    break;

                                case 10:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_JP4;
                                    break;

                                case 11:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_EXCLAMATION;
                                    break;

                                case 12:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_DQTS;
                                    break;

                                case 13:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_LBRACK;
                                    break;

                                case 14:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_RBRACK;
                                    break;
                                case 15:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = 17;
                                    break;
                            }

                            // The whole rectangle is copied from the table into the slot after its
                            // ID is set.
                            aioWinTouch.VkBtnArray[i].rtButton = ExtendVirtualButtonRects_MaxPPJr[j];

                            i++;
                        }
                    }
                    else
                    {
                        // Entry 12, the last rectangle, spans the whole bottom band and gets ID 17,
                        // as in the table above.
                        for (int j = 0; j < ExtendVirtualButtonRects.Length; j++)
                        {
                            switch (j)
                            {
                                case 0:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_FULLSCREEN;
                                    break;

                                case 1:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_SPACE;
                                    break;

                                case 2:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_BACKSPACE;
                                    break;

                                case 3:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_ENTER;
                                    break;

                                case 4:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_DELETE;
                                    break;

                                case 5:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_COMMA;
                                    break;

                                case 6:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_2JP4;
                                    break;

                                case 7:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_RM4;
                                    break;

                                case 8:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_AL4;
                                    break;

                                case 9:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_ZP;
                                    break;

                                case 10:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_JP4;
                                    break;

                                case 11:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = (uint)VKBTN.VKBTN_EXCLAMATION;
                                    break;

                                case 12:
                                    aioWinTouch.VkBtnArray[i].dwVkBtnID = 17;
                                    break;
                            }
                            aioWinTouch.VkBtnArray[i].rtButton = ExtendVirtualButtonRects[j];

                            i++;
                        }
                    }
                }
            }
            else
            {
                aioWinTouch.VkBtnArray = null;
                aioWinTouch.nVkBtnSize = 0;
            }

            // No button groups are filled; only the group count is set to 0.
            aioWinTouch.nVkBtnGroupSize = 0;

            // bRegister is set regardless of lret, so after a failed registration the getters
            // still return stored values and the next RegUse still sends an unregister first.
            int lret = AIOTP_RegUse(dwServiceID, ref aioWinTouch, true);

            bRegister = true;

            return lret;
        }

        /// <summary>
        /// Unregisters, closes the service, then releases the device-info library. The unregister
        /// call is made even when bRegister is false, and neither bRegister nor dwServiceID is
        /// reset.
        /// </summary>
        public void Uninit()
        {
            MyTracer.WriteLine("AIOTP_Uninit Begin");
            AIOTP_RegUse(dwServiceID, ref aioWinTouch, false);
            MyTracer.WriteLine("AIOTP_Uninit ... Uninit Begin");
            AIOTP_Uninit(dwServiceID);
            MyTracer.WriteLine("AIOTP_Uninit End");
            EZGoGetDeviceInfo_Uninit();
        }

        /// <summary>
        /// Uses the report window stored by the last RegUse, so it is meaningful only after a
        /// registration.
        /// </summary>
        public void FreeMem(int lParam)
        {
            AIOTOOL_DeallocProcessData(aioWinTouch.hWndReport, lParam);
        }

        /// <summary>
        /// Passing null to SetDllDirectory restores the default DLL search order for the whole
        /// process; this runs on the finalizer thread whenever the garbage collector chooses.
        /// </summary>
        ~HWPad()
        {
            MyTracer.WriteLine("~HWPad()");
            Util.SetDllDirectory(null);
        }

        /// <summary>
        /// Picks two calibration images and a flag, runs the native two-point calibration, and on
        /// success saves the points through the service. Branches are tested in order: a JPRE
        /// product ID comes first and sets the flag to 0. Otherwise security IDs 0, 1 or 3 choose
        /// the Free images, then an EZGo pad, then the generic images, all with flag 1. Before
        /// Init, m_hwID is zero, so the security-ID-0 branch is taken.
        /// </summary>
        public void Adjustment()
        {
            UInt32 w = 1;
            
            // Two result points and two image paths; the count of 2 passed as uCalNums must match
            // these array lengths.
            Util.POINT[] ptList = new Util.POINT[2];
            FixedSizeStr[] ImgPath = new FixedSizeStr[2];
            if (PathManager.GetProductId().Contains("JPRE") == true)
            {
                ImgPath[0].str = Util.ApPath + @"\Resource\WirelessPen0.bmp";
                ImgPath[1].str = Util.ApPath + @"\Resource\WirelessPen1.bmp";

                w = 0;
            }
            else
            {
                if (m_hwID.usSecurityID == 0 || m_hwID.usSecurityID == 1 || m_hwID.usSecurityID == 3)
                {
                    ImgPath[0].str = Util.ApPath + @"\Resource\Free0.bmp";
                    ImgPath[1].str = Util.ApPath + @"\Resource\Free1.bmp";
                    w = 1;
                }

                else if (PathManager.IsEZGoPad() == true)
                {
                    ImgPath[0].str = Util.ApPath + @"\Resource\EZGo_L.bmp";
                    ImgPath[1].str = Util.ApPath + @"\Resource\EZGo_R.bmp";
                    w = 1;
                }

                else
                {
                    ImgPath[0].str = Util.ApPath + @"\Resource\Calibration_0.bmp";
                    ImgPath[1].str = Util.ApPath + @"\Resource\Calibration_1.bmp";
                    w = 1;
                }
            }
            
            MyTracer.WriteLine(ImgPath[0].str);
            MyTracer.WriteLine(ImgPath[1].str);

            AllConfig setting = (AllConfig)App.Current.FindResource("AllConfig");
            // The configured UI language becomes a language ID for the calibration UI, and the
            // same setting selects the strings of the failure message.
            uint langID = PPMLang.LangEnumToLangID((PPMLang.Lang)setting.UILang);
            MyTracer.WriteLine(string.Format("Check ... m_aiotp_id:{0} langID: {1}", m_aiotp_id, langID));
            if (AIOTPCB_Calibration(ref m_aiotp_id, langID, ImgPath, 2, ptList, w) == AIOTPDLL_RTN_SUCCESS)
            {
                MyTracer.WriteLine("AIOTPCB_Calibration return AIOTPDLL_RTN_SUCCESS");
                MyTracer.WriteLine(string.Format("Check ... dwServiceID:{0} ptList: {1} {2} {3} {4}", dwServiceID, ptList[0].x, ptList[1].x, ptList[0].y, ptList[1].y));
                // Point 0 supplies the minimums and point 1 the maximums; for example points
                // (100,200) and (900,800) save X 100..900 and Y 200..800.
                int ret = AIOTP_SaveCalibration(dwServiceID, ptList[0].x, ptList[1].x, ptList[0].y, ptList[1].y);

                if (ret != AIOTPDLL_RTN_SUCCESS)
                {
                    MyTracer.WriteLine("AIOTP_SaveCalibration return " + ret.ToString());
                    PPMLang lang = new PPMLang();
                    string title = lang.GetStringByLang((PPMLang.Lang)setting.UILang, PPMLang.StrID.IDS_PPJR);
                    PPMessageBox.Show(
                        lang.GetStringByLang((PPMLang.Lang)setting.UILang, PPMLang.StrID.IDS_WRITING_PAD_ADJUSTMENT_FAIL),
                        title,
                        PPMessageBox.ButtonType.MB_OK);
                    // After the message, the whole calibration runs again through recursion,
                    // repeating until a save succeeds or the calibration step itself fails.
                    Adjustment();
                }
                else
                {
                    // The hardware ID is recorded with true only after a successful save, and with
                    // false when the calibration step fails.
                    WriteCalibrationInfo.WriteInfo(m_hwID, true);
                }
            }
            else
            {
                WriteCalibrationInfo.WriteInfo(m_hwID, false);
                MyTracer.WriteLine("AIOTPCB_Calibration != AIOTPDLL_RTN_SUCCESS");
            }
        }

        
        /// <summary>
        /// Start and stop the pad's ID match; the native result is discarded, so callers get no
        /// success indication.
        /// </summary>
        public void ID_Match()
        {
            AIOTP_IdMatch(dwServiceID, true);
        }

        public void Stop_ID_Match()
        {
            AIOTP_IdMatch(dwServiceID, false);
        }
        

        /// <summary>
        /// Returns the last constructed instance, or null if none has been created.
        /// </summary>
        public static HWPad GetInstance()
        {
            return singleInstance;
        }

        /********  EZGo - GetDeviceInfo - Start ********/
        public void EZGoGetDeviceInfo_Init()
        {
            // The flag is set whatever GetDeviceInfo_Init returns, so a later Uninit calls
            // GetDeviceInfo_UnInit even after a failed init.
            GetDeviceInfo_Init();
            isEZGoGetDeviceInfo_Init = true;
        }

        public void EZGoGetDeviceInfo_Uninit()
        {
            if (isEZGoGetDeviceInfo_Init)
            {
                GetDeviceInfo_UnInit();
            }
            isEZGoGetDeviceInfo_Init = false;
        }

        /// <summary>
        /// Builds a per-device path from the device ID; for example, a returned ID of "E" yields
        /// E:\WINPENJR. The folder is created hidden if missing, and FlashInit.dat inside it serves
        /// as a marker. Calibration runs only when the marker is absent, and the marker is created
        /// after Adjustment returns, whatever its outcome. An exception while creating the folder
        /// ends the method without calibrating.
        /// </summary>
        public void EZGoCheckInitFileAndAdjustment()
        {
            // The 520-character capacity, passed as uSize, bounds what GetDeviceInfo_GetDeviceIDA
            // may write.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(520);

            GetDeviceInfo_GetDeviceIDA(true, sb, (uint)sb.Capacity);
            sb.Append(@":\WINPENJR");

            if (!Directory.Exists(sb.ToString()))
            {
                try
                {
                    // Setting Attributes on the returned DirectoryInfo writes the Hidden attribute
                    // to the new folder.
                    Directory.CreateDirectory(sb.ToString()).Attributes |= FileAttributes.Hidden;
                }
                catch (Exception)
                {
                    return;
                }
            }

            sb.Append(@"\FlashInit.dat");
            if (!File.Exists(sb.ToString()))
            {
                Adjustment();
                // Dispose closes the new file's handle at once, before its attributes are changed
                // on the next line.
                File.Create(sb.ToString()).Dispose();
                File.SetAttributes(sb.ToString(), File.GetAttributes(sb.ToString()) | FileAttributes.Hidden);
            }
        }

        /// <summary>
        /// Returns null until EZGoGetDeviceInfo_Init has run; otherwise it returns the Unicode
        /// version string, up to MAX_PATH characters, without consulting the native BOOL result.
        /// </summary>
        public string EZGoGetFirmwareVersion()
        {
            if (!isEZGoGetDeviceInfo_Init)
            {
                return null;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder(MAX_PATH);
            GetDeviceInfo_GetFirmwareVersionW(sb, MAX_PATH);

            return sb.ToString();
        }
        /********  EZGO - GetDeviceInfo - End ********/

        /********  RF/MosArt - ID Match - Start ********/
        public bool RfmosartIdmatch()
        {
            // A service ID of 0 means AIOTP_Init has not written one, so no native call is
            // attempted and false is returned.
            if (dwServiceID == 0)
            {
                return false;
            }

            //...Start The Rfmosart IdMatch...
            if (AIOTP_RFMosArtIdMatch(dwServiceID, true)) return true;
            return false;
        }

        public bool RfmosartIdmatchStop()
        {
            // Same service-ID guard as the start call; the native BOOL is returned as is.
            if (dwServiceID == 0)
            {
                return false;
            }

            //...Stop The Rfmosart IdMatch...
            if (AIOTP_RFMosArtIdMatch(dwServiceID, false)) return true;
            return false;
        }

        //...GetRFMosArtIdMatchStatus
        public int GetRfmosartIdmatchGetstatus()
        {
            // Returns -1 without a service, 1 when the first status byte is 0x01, and 0 for any
            // other byte; the Int64 the native call returns is not read.
            if (dwServiceID == 0)
            {
                return -1;
            }
            else
            {
                // The 100-byte buffer is the size handed to the native call; only index 0 is
                // examined.
                byte[] result = new byte[100];
                AIOTP_GetRFMosArtIdMatchStatus(dwServiceID, result);
                if (result[0] == 0x01)
                {
                    //...Match pass...
                    return 1;
                }
            }
            //...Match fail...
            return 0;
        }

        /********  RF/MosArt - ID Match - End ********/

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct AioGD_GetHWID
        {
            /// <summary>
            /// Filled by AIOTP_GetHWID; the three 16-bit IDs are widened to int by the getters, and
            /// usSecurityID drives the button-table and calibration-image choices.
            /// </summary>
            public UInt16 usPid;
            public UInt16 usVid;
            public UInt16 usSecurityID;
            public Guid classguid;
        };

        public struct AioTpReport
        {
            /// <summary>
            /// Without a StructLayout attribute, a C# struct is still laid out sequentially, and
            /// its bool fields marshal as 4-byte Win32 BOOLs by default.
            /// </summary>
            public	uint	dwTickCount;
            public	bool	bFilterOutput;
            public	bool	bPenDown;
            public	uint	dwButtonFlag;
            public	int		lPosX;
            public	int		lPosY;
            public	int		lPressure;
            public	int		lAngle;
        };

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct AioTpIdentify
        {
            /// <summary>
            /// Takes the AioTpIdentify_CHKMASK_* bit values.
            /// </summary>
            public uint		dwChkMask;
        	public	uint	dwTpType;
        	public	UInt16	usPid;
        	public	UInt16	usVid;

            /// <summary>
            /// ByValArray marshals exactly AIOTP_MAX_SID_COUNT (50) 16-bit entries inline, so the
            /// managed array must have that length when the struct is passed.
            /// </summary>
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = HWPad.AIOTP_MAX_SID_COUNT)]
            public UInt16[] usSecurityID;

            public	Guid	classguid;

            /// <summary>
            /// With the struct's Unicode CharSet, ByValTStr stores 260 UTF-16 characters inline,
            /// terminator included.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = HWPad.MAX_PATH)]
            public string szBios;

            public SYSTEMTIME DateBegin;

            public SYSTEMTIME DateEnd;
        };

        public struct AioVkBtnItem
        {
            /// <summary>
            /// One slot of AioWinTouch.VkBtnArray, with the rectangle first and the ID second in
            /// sequential order.
            /// </summary>
            public Util.RECT rtButton;
            public uint dwVkBtnID;
        };

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct AioVkBtnGroup
        {
            /// <summary>
            /// The element type of AioWinTouch.VkBtnGroupArray; RegUse fills no group and sets
            /// nVkBtnGroupSize to 0.
            /// </summary>
            public uint dwVkBtnGroupID;
            public Util.RECT rtTriggerArea;
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = HWPad.AIOTP_MAX_VKBTN)]
            public uint[] dwVkBtnIDs;
            public int VkBtnSize;
            public int nIgnoreAxis;
            public int bIsEnabled;
        };

        public struct AioWinTouch
        {
            /// <summary>
            /// Field order and sizes form the record the native side reads, so fields must not be
            /// reordered; hWndReport is also the window FreeMem later passes to the dealloc call.
            /// </summary>
            public IntPtr hWndReport;
            public uint dwTpReportMode;
            public IntPtr hWndMapping;
            public int nLayoutType;
            public uint dwReportKey;
            /// <summary>
            /// Marshalled explicitly as a 4-byte BOOL.
            /// </summary>
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)]
            public bool bUseHover;
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = HWPad.AIOTP_MAX_VKBTN)]
            public HWPad.AioVkBtnItem[] VkBtnArray;
            /// <summary>
            /// Counts the valid VkBtnArray entries out of AIOTP_MAX_VKBTN.
            /// </summary>
            public int nVkBtnSize;
            [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = HWPad.AIOTP_MAX_VKBTN_GROUP)]
            public HWPad.AioVkBtnGroup[] VkBtnGroupArray;
            public int nVkBtnGroupSize;
        };

        /// <summary>
        /// IDs run 0 to 16; the extended tables in RegUse also send 17, which has no member here.
        /// </summary>
        public enum VKBTN
        {
            VKBTN_FULLSCREEN = 0,
            VKBTN_CLEAR = 1,
            VKBTN_FINISH = 2,
            VKBTN_SPACE = 3,
            VKBTN_BACKSPACE = 4,
            VKBTN_ENTER = 5,
            VKBTN_DELETE = 6,
            VKBTN_COMMA = 7,
            VKBTN_2JP4 = 8,
            VKBTN_RM4 = 9,
            VKBTN_AL4 = 10,
            VKBTN_ZP = 11,
            VKBTN_JP4 = 12,
            VKBTN_EXCLAMATION = 13,
            VKBTN_DQTS = 14,
            VKBTN_LBRACK = 15,
            VKBTN_RBRACK = 16,
        }

        public enum VKBTN_Candidate
        {
            /// <summary>
            /// Candidate IDs run from 0x64 (100) to 0x70 (112), outside the 0 to 17 range RegUse
            /// assigns.
            /// </summary>
            VKBTN_L1 = 0x00000064,
            VKBTN_L2 = 0x00000065,
            VKBTN_L3 = 0x00000066,
            VKBTN_L4 = 0x00000067,
            VKBTN_L5 = 0x00000068,
            VKBTN_L6 = 0x00000069,
            VKBTN_Mid = 0x0000006a,
            VKBTN_R1 = 0x0000006b,
            VKBTN_R2 = 0x0000006c,
            VKBTN_R3 = 0x0000006d,
            VKBTN_R4 = 0x0000006e,
            VKBTN_R5 = 0x0000006f,
            VKBTN_R6 = 0x00000070,
        }
        /// <summary>
        /// Mirrors the Win32 SYSTEMTIME layout of eight 16-bit fields, used for AioTpIdentify's
        /// DateBegin and DateEnd.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FixedSizeStr
        {
            /// <summary>
            /// Each element marshals to a fixed 260-character Unicode buffer, so an array of
            /// FixedSizeStr reaches AIOTPCB_Calibration as consecutive fixed-width path slots.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = HWPad.MAX_PATH)]
            public string str;
        };

        /// <summary>
        /// Values start at 1 and run to 5 in declaration order.
        /// </summary>
        public enum AIOTP_RPSTATUS
        {
            AIO_RPSTATUS_PRESENTERMODE = 1,
            AIO_RPSTATUS_HANDWRITINGMODE,
            AIO_RPSTATUS_IDMATCH,
            AIO_RPSTATUS_PlugHW,
            AIO_RPSTATUS_VirtualButton,
        }
    }
}
