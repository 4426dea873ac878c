/*
 * Hosts the main window's startup and visibility logic, and connects it to native dongle checks
 * and to a companion voice-writer process. The constructor picks a signed config file, either from
 * the install folder or from a shared temp folder by comparing versions, and verifies it before
 * the XAML is built. OnSourceInitialized then hooks the window procedure. The minimize, hide and
 * resume methods toggle the mEnableHWPad and mProcessWirelessPenMessage flags together with the
 * pad and window visibility. The bridge methods start the helper process, subscribe to its events
 * and marshal each one to the UI thread, where speech or scan text is sent through sendWord.
 */
using System;
using System.IO;
using System.Media;
using System.Timers;
using System.Drawing;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Interop;
using System.Windows.Threading;
using System.ComponentModel;
using System.Globalization;
using System.ServiceModel;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace BrireVex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region dll import

        /// <summary>
        /// The old entry points live in a separate library and use an explicit EntryPoint, so they
        /// can keep the same native names as the newer imports while taking distinct C# names.
        /// </summary>
        [DllImport("WINPENJRDongleTool_Old.dll", EntryPoint = "ExistWINPENJRCDROM")] private static extern bool ExistWINPENJRCDROM_Old();
        [DllImport("WINPENJRDongleTool_Old.dll", EntryPoint = "ExistWINPENJRFlash")] private static extern bool ExistWINPENJRFlash_Old(out int ReturnDGNum);
        [DllImport("WINPENJRDongleTool_Old.dll", EntryPoint = "FindDongleDriveLetter")] private static extern bool FindDongleDriveLetter_Old(out char cResult);
        /// <summary>
        /// Newer native library, imported by method name; the wrappers below query it before the
        /// old one.
        /// </summary>
        [DllImport("WINPENJRDongleTool.dll")] private static extern bool CleanEZGo();
        [DllImport("WINPENJRDongleTool.dll")] private static extern bool CleanEZGoAndCheckEZGoHW();
        [DllImport("WINPENJRDongleTool.dll")] private static extern bool ExistWINPENJRCDROM();
        [DllImport("WINPENJRDongleTool.dll")] private static extern bool ExistWINPENJRFlash(out int ReturnDGNum);
        [DllImport("WINPENJRDongleTool.dll")] private static extern bool FindDongleDriveLetter(out char cResult);

        /// <summary>
        /// ANSI variants of the Win32 calls: SendMessage waits for the target window to process the
        /// message, while PostMessage only queues it and returns.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessageA")]
        public static extern int PostMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns false without calling into native code when PathManager reports an EZGo pad;
        /// otherwise it asks the old library whether its CD-ROM device is present.
        /// </summary>
        private static bool CheckIsOldWINPENJR()
        {
            return (PathManager.IsEZGoPad()) ? false : ExistWINPENJRCDROM_Old();
        }

        /// <summary>
        /// Same gate as CheckIsOldWINPENJR, but it queries the newer library.
        /// </summary>
        private static bool CheckIsWINPENJR()
        {
            return (PathManager.IsEZGoPad()) ? false : ExistWINPENJRCDROM();
        }

        /// <summary>
        /// Because || short-circuits, the old library is queried only when the new device check or
        /// its flash check fails. Both flash calls write into WINPENJR_ReturnDGNum, so after a true
        /// result the field holds the number from whichever library answered last.
        /// </summary>
        private bool ExistAnyDongleFlash()
        {
            return ((CheckIsWINPENJR() && ExistWINPENJRFlash(out WINPENJR_ReturnDGNum)) ||
                    (CheckIsOldWINPENJR() && ExistWINPENJRFlash_Old(out WINPENJR_ReturnDGNum)));
        }

        /// <summary>
        /// The new library is asked for the drive letter unconditionally. The old library is used
        /// as a fallback only when its own CD-ROM check passes on a non-EZGo pad.
        /// </summary>
        private static bool TryGetDongleDriveLetter(out char driveLetter)
        {
            return (FindDongleDriveLetter(out driveLetter) ||
                   (CheckIsOldWINPENJR() && FindDongleDriveLetter_Old(out driveLetter)));
        }

        /// <summary>
        /// Holds -1 until a flash check writes a dongle number through ExistAnyDongleFlash.
        /// </summary>
        public int WINPENJR_ReturnDGNum = -1;

        #endregion //dll import

        #region variable

        //Window Message
        private const int WM_CREATE = 0x0001;
        /// <summary>
        /// Win32 message ids written in decimal; for example, 522 is 0x020A, WM_MOUSEWHEEL.
        /// </summary>
        private const int WM_MOUSEWHEEL = 522;
        private const int WM_MOUSEACTIVATE = 33;
        private const int WM_ENTERSIZEMOVE = 561;
        private const int WM_EXITSIZEMOVE = 562;
        private const int WM_GETMINMAXINFO = 36;
        private const int WM_MOVING = 534;
        private const int WM_CLOSE = 16;        //0x0010;
        private const int WM_KILLFOCUS = 8;     //0x0008;

        /// <summary>
        /// Standard mouse messages. MK_LBUTTON is the wParam flag for a held left button, and
        /// MA_NOACTIVATE is the WM_MOUSEACTIVATE reply that stops Windows from activating the
        /// window.
        /// </summary>
        private const int WM_LBUTTONDOWN = 513;
        private const int WM_MOUSEMOVE = 512;
        private const int WM_LBUTTONUP = 514;
        private const int MK_LBUTTON = 1;
        private const int MA_NOACTIVATE = 3;

        /// <summary>
        /// Press-state flags for the mouse and the pen; the pen has a second flag kept for the
        /// outer buffer path.
        /// </summary>
        private bool bIsMouseDown = false;
        private bool bIsPenDown = false;
        private bool bIsPenDown_ForOutter = false;

        System.Drawing.Point mouseDownPos;

        /// <summary>
        /// Cleared with mEnableHWPad only by HideAndDisableHWPad and set again only by
        /// ShowAndEnableHWPad. HideToSide, HideToTray and ResumeFromSystemTray change mEnableHWPad
        /// alone and leave this flag as it was.
        /// </summary>
        private bool mProcessWirelessPenMessage = true;
        /// <summary>
        /// WM_COPYDATA is 0x4A.
        /// </summary>
        private const int WM_COPYDATA = 74;

        /// <summary>
        /// Gates pad input; false while the window is hidden to the side, to the tray, or disabled.
        /// </summary>
        private bool mEnableHWPad = true;

        //Magnify for Mail-Out Region    
        public double FullScreenRatio = 1.0;
        public double FullScreenRatioSmall = 0.5;
        private double WritePadRatio = 1.33;
        
        public Rect FullScreenPadRect;
        public Rect WritingPadMappingRect;
        private bool IgnoreUpperBorder = false;
        private DispatcherTimer AutoUpdateTimer;
        private ConfigDialog configDlg;

        public System.Windows.Controls.Primitives.Popup MiddleLineForDoubleGridWriting = new System.Windows.Controls.Primitives.Popup();

        private double HeightWidthRatio;

        private const int CommonSleepTimeout = 250;
        private const int CDS_AIPARAM = 0x00000064;
        private const int CDS_UPDATEAIPARAM = 0x00000065;
        /// <summary>
        /// Standard WM_POWERBROADCAST message id and its PBT_* event codes, which arrive in wParam.
        /// </summary>
        private const int WM_POWERBROADCAST = 0x218;
        private const int PBT_APMPOWERSTATUSCHANGE = 0xA;
        private const int PBT_APMSUSPEND = 0x0004;
        private const int PBT_APMRESUMESUSPEND = 0x0007;
        private const int PBT_POWERSETTINGCHANGE = 0x8013;
        private const int PBT_APMRESUMEAUTOMATIC = 0x0012;


        private PPBubbleNTranslation bubbleNTranslation = new PPBubbleNTranslation();
        /// <summary>
        /// WinForms tray icon and its menu are created with the window. HideToTray makes the icon
        /// visible and ResumeFromSystemTray hides it again.
        /// </summary>
        private readonly System.Windows.Forms.NotifyIcon ni = new System.Windows.Forms.NotifyIcon();
        private readonly System.Windows.Forms.ContextMenu trayIconMenu = new System.Windows.Forms.ContextMenu();
        private readonly System.Windows.Forms.MenuItem restoreMenuItem = new System.Windows.Forms.MenuItem();
        private readonly System.Windows.Forms.MenuItem exitMenuItem = new System.Windows.Forms.MenuItem();

        private const int UISizeLevel1Width = 420;
        private const int UISizeLevel2Width = 630;
        private const double MaxWindowRemainRatio = 0.7;

        public PPWRCTRLSet activeWritePad;
        public HWPad hwPad;

        private SCSign signature;
        private RelatedPhrase relatedPhrase;

        private PPSendWord sendWord;

        private LearnString learnStringManager;

        private MetroModeNotification metroNotifier;
        private MetroModeNotification.Listener lisnter;
        private WritingProcess writingProcess;
        private WritePadProcess WritingPadProcess;
        private FullScreenPadProcess FullScreenProcess;

        private bool bIsFirstRun;
        private bool IsInitError = false;

        //Phrase Popup window instance
        private PhrasePopup openedPopup;

        //Show char window
        private ShowCharTipWindow CharTipWin;

        /// <summary>
        /// Readonly, yet assignable here because the constructor is the only writer; it becomes
        /// true whenever the config was loaded from the temp folder.
        /// </summary>
        private readonly bool g_UseTempCfg = false;
        private ForegroundMonitor foregroundMonitor;
        /// <summary>
        /// Bridge state: bridgeReady is sampled after StartAsync and set again by OnBridgeReady.
        /// bridgePenId comes from the Connected event, and bridgeBattery stays -1 until a Battery
        /// event carries a percentage.
        /// </summary>
        private BridgeService bridgeService;
        private bool bridgeReady;
        private string bridgePenId = string.Empty;
        private int bridgeBattery = -1;
        private CyvoVio.SollaNoUpdate autoUpdater = new CyvoVio.SollaNoUpdate();

        private WindowInteropHelper _helper;
        private double OriginalWindowLeft;
        private double OriginalWindowTop;
        private double OriginalWindowWidth;
        private double OriginalWindowHeight;
        private MiniWnd miminizeWindow;
        private ushort InitOKPid;
        private ushort InitOKVid;
        private uint InitOKType;
        private BackgroundWorker DrawWorker;
        private bool DrawWorkerRun;
        private bool IsDoReport;
        private WordRecogResult RF_Pad_tmp;
        private bool bShouldDelSymbol;
        private DispatcherTimer delaySetDelSymboFlagTimer;
        private bool SymbolTag;
        private bool IsAlwaysInRegion;
        private bool PrevIsInRegion;
        private bool IsOccurDown;
        private DashRect dashRect;
        private const string _Handle_Aiotp_Msg_String = "App_Handle_Aiotp_Msg";
        private RecogResultStructEx rrsEx;
        public EventHandler OnOnlineUpdateOptionModify;
        public EventHandler OnCloseApp;
        private bool IsOpen_Learn_AI_UserDefine_Window;
        public bool IsInMetro;
        private RecallRecogResultData undoWordList;

        /// <summary>
        /// Fifteen hit rectangles along the bottom band, y 55512 to 65536, of a 0 to 65536
        /// coordinate space. The first nine are 4000 wide, then come widths 5800, 5934, three of
        /// 3956, and a last one of 5934 ending exactly at 65536.
        /// </summary>
        private Util.RECT[] ExtendVirtualButtonRects_RFPPJr_Symbol = new Util.RECT[]
        {
            new Util.RECT(0, 55512, 4000, 65536),
            new Util.RECT(4000, 55512, 8000, 65536),
            new Util.RECT(8000, 55512, 12000, 65536),
            new Util.RECT(12000, 55512, 16000, 65536),
            new Util.RECT(16000, 55512, 20000, 65536),
            new Util.RECT(20000, 55512, 24000, 65536),
            new Util.RECT(24000, 55512, 28000, 65536),
            new Util.RECT(28000, 55512, 32000, 65536),
            new Util.RECT(32000, 55512, 36000, 65536),
            new Util.RECT(36000, 55512, 41800, 65536),
            new Util.RECT(41800, 55512, 47734, 65536),
            new Util.RECT(47734, 55512, 51690, 65536),
            new Util.RECT(51690, 55512, 55646, 65536),
            new Util.RECT(55646, 55512, 59602, 65536),
            new Util.RECT(59602, 55512, 65536, 65536)
        };

        /// <summary>
        /// Fifteen candidate slots across the top band, y 0 to 10024, each 4369 wide; 14 × 4369 =
        /// 61166, so the last slot runs to 65536 and is 4370 wide.
        /// </summary>
        public Util.RECT[] ExtendVirtualButtonRects_RFPPJr_Candidate = new Util.RECT[]
        {
            new Util.RECT(0, 0, 4369, 10024),
            new Util.RECT(4369, 0, 8738, 10024),
            new Util.RECT(8738, 0, 13107, 10024),
            new Util.RECT(13107, 0, 17476, 10024),
            new Util.RECT(17476, 0, 21845, 10024),
            new Util.RECT(21845, 0, 26214, 10024),
            new Util.RECT(26214, 0, 30583, 10024),
            new Util.RECT(30583, 0, 34952, 10024),
            new Util.RECT(34952, 0, 39321, 10024),
            new Util.RECT(39321, 0, 43690, 10024),
            new Util.RECT(43690, 0, 48059, 10024),
            new Util.RECT(48059, 0, 52428, 10024),
            new Util.RECT(52428, 0, 56797, 10024),
            new Util.RECT(56797, 0, 61166, 10024),
            new Util.RECT(61166, 0, 65536, 10024)
        };

        private int mRecordPts = 1;
        private int mPowerAmount = 100;
        /// <summary>
        /// Point queues for drawing, with a second queue for the outer buffer path.
        /// </summary>
        private SafeQueue<PPPoint> DrawPtQueue = new SafeQueue<PPPoint>();
        private SafeQueue<PPPoint> DrawPtQueue_OutterBffer = new SafeQueue<PPPoint>();
        #endregion //variable

        /// <summary>
        /// Maps in two steps: an LCID read from the installer's ini file becomes a culture name,
        /// and that name becomes UI language, recognizer and conversion-mode settings. For example,
        /// SelectLang=2052 gives "zh-cn", then UILang 2, RecogEngine 1 and TurnOnTCSCMode 40.
        /// </summary>
        protected void LoadDefaultLangSetting(AllConfig allConfig)
        {
            MyTracer.WriteLine("LoadDefaultLangSetting");
            IniFile iniFile = new IniFile(Util.ApPath + "\\InstallInfo.ini");
            string temp = iniFile.IniReadValue("InstallShell", "SelectLang");
            int Log_LCID = 0;
            // An empty or missing value leaves the LCID at 0, which selects the OS culture below;
            // a non-numeric value makes int.Parse throw out of this method.
            if (temp != "")
            {
                MyTracer.WriteLine("InstallInfo.ini SelectLang==" + temp);
                Log_LCID = int.Parse(temp);
            }
            string Log_LCID_Name = "";
            switch (Log_LCID)
            {
                case 1028:
                    Log_LCID_Name = "zh-tw";
                    break;
                case 2052:
                    Log_LCID_Name = "zh-cn";
                    break;
                // For 0, the installed OS UI culture name is used, lowercased to match the case
                // labels; "zh-HK", for example, becomes "zh-hk" and also sets TurnOnHK.
                case 0:
                    Log_LCID_Name = System.Globalization.CultureInfo.InstalledUICulture.Name.ToLower();
                    break;
                // Any LCID other than 1028 or 2052 is forced to "en", which falls to the default
                // branch (UILang 3).
                default:
                    Log_LCID_Name = "en";
                    break;
            }
            MyTracer.WriteLine("System.Globalization.CultureInfo.InstalledUICulture.Name==" + Log_LCID_Name);
            switch (Log_LCID_Name)
            {
                case "zh-tw":
                    allConfig.UILang = 1;
                    allConfig.RecogEngine = 0;
                    allConfig.TurnOnTCSCMode = 4;
                    break;
                case "zh-hk":
                case "zh-mo":
                    allConfig.UILang = 1;
                    allConfig.RecogEngine = 0;
                    allConfig.TurnOnTCSCMode = 4;
                    allConfig.TurnOnHK = true;
                    break;
                case "zh-sg":
                case "zh-cn":
                    allConfig.UILang = 2;
                    allConfig.RecogEngine = 1;
                    allConfig.TurnOnTCSCMode = 40;
                    break;
                default:
                    allConfig.UILang = 3;
                    allConfig.RecogEngine = 0;
                    allConfig.TurnOnTCSCMode = 12;
                    break;
            }
            // Pushes the chosen UI language to InputTool as a language id. The fixed defaults that
            // follow are written whatever language was picked.
            InputTool.SetLang((int)PPMLang.LangEnumToLangID((PPMLang.Lang)allConfig.UILang));
            allConfig.NowVersion = 900;
            allConfig.AutoHideWindow = true;
            allConfig.AutoBackUp = true;
            allConfig.NeedShowAIAssistantAd = true;
        }

        /// <summary>
        /// Broadcasts the started message and sets IsInitError before the modal box, then closes
        /// the window once the box is dismissed.
        /// </summary>
        public void ShowWarningMessageAndClose(string strWarning)
        {
            Util.BroadcastStartedMsg();
            IsInitError = true;
            PPMessageBox.Show(strWarning, "", PPMessageBox.ButtonType.MB_OK);
            MyTracer.WriteLine(strWarning);
            this.Close();
        }

        /// <summary>
        /// Same shutdown path as ShowWarningMessageAndClose, but it hands the exception to
        /// PPException instead of showing a message box.
        /// </summary>
        public void ErrorReport(Exception ex, string strErr)
        {
            Util.BroadcastStartedMsg();
            IsInitError = true;
            MyTracer.WriteLine(strErr);
            PPException.ReportError(ex, strErr);
            this.Close();
        }

        /// <summary>
        /// Broadcasts the starting message first; ShowWarningMessageAndClose and ErrorReport later
        /// broadcast the started message on failure.
        /// </summary>
        public MainWindow()
        {
            MyTracer.WriteLine("MainWindow");
            Util.BroadcastStartingMsg();

            //Read Out Ini file and verify sign
            string strContent = "";
            try
            {
                string tempConfigFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Sollano\\AIPPJR_TempCfg\\Temp";
                // Source choice: if the install copy is missing, the temp copy is used. If the
                // install copy exists and the pad is EZGo or no temp copy exists, the install copy
                // is used. Otherwise the two version strings decide.
                if (File.Exists(Util.ApPath + "\\" + Constants.APPLICATION_CONFIG_FILENAME) == true)
                {
                    
                    //[Win7 64bit x86] If the same version in program files with the one in Temp,
                    //use file in program files. (Because the file in Temp may be modified by another
                    //user who does not have Administrator priviledge).
                    //In addition, the EZGo version doesn't need this check
                    if(PathManager.IsEZGoPad() == true || (File.Exists(tempConfigFolder + "\\" + Constants.APPLICATION_CONFIG_FILENAME) == false))
                    {
                        //If A EZGo or B no another Config file in TEMP folder use this file
                        strContent = PPSecurity.LoadAndVerifyData(Util.ApPath + "\\" + Constants.APPLICATION_CONFIG_FILENAME);
                    }
                    else
                    {
                        // Both strings are cut at VERSION_STR_BEGIN_POSITION before parsing; a
                        // malformed string makes System.Version throw, which lands in the catch
                        // below.
                        System.Version tempVersion = new System.Version(PathManager.GetVersionInProgramFiles().Substring(Constants.VERSION_STR_BEGIN_POSITION));
                        System.Version intiallyVersion = new System.Version(PathManager.GetVersion(tempConfigFolder).Substring(Constants.VERSION_STR_BEGIN_POSITION));
                        if(tempVersion.CompareTo(intiallyVersion) > 0)
                        {
                            //If Program files has bigger version then use this file
                            strContent = PPSecurity.LoadAndVerifyData(Util.ApPath + "\\" + Constants.APPLICATION_CONFIG_FILENAME);
                        }
                        else
                        {
                            //If Temp has same or bigger version then use this file
                            strContent = PPSecurity.LoadAndVerifyData(tempConfigFolder + "\\" + Constants.APPLICATION_CONFIG_FILENAME);
                            // Redirects later config lookups to the temp folder so they read the
                            // same copy that was verified here.
                            PathManager.SetCfgPath(tempConfigFolder);
                            this.g_UseTempCfg = true;
                        }
                    }
                }//if(File.Exists(Util.ApPath + "\\" + Constants.APPLICATION_CONFIG_FILENAME))
                else
                {
                    strContent = PPSecurity.LoadAndVerifyData(tempConfigFolder + "\\" + Constants.APPLICATION_CONFIG_FILENAME);
                    PathManager.SetCfgPath(tempConfigFolder);
                    this.g_UseTempCfg = true;
                }//else

            }//try
            catch (Exception ex)
            {
                // Returns before InitializeComponent, so no XAML controls are built after a failed
                // load; ErrorReport has already asked the window to close.
                ErrorReport(ex, Constants.APPLICATION_CONFIG_FILENAME + " Load Failed: " + ex.Message);
                return;
            }

            //Load version file
            VersionFile ver = ((VersionFile)this.FindResource("VersionFile"));
            // Parses the verified content into the VersionFile resource and moves it to its first
            // rule; any failure aborts the same way as a failed config load.
            try
            { ver.Init(strContent); ver.gotoFirstRule(); }
            catch (Exception ex)
            { ErrorReport(ex, ex.Message); return; }

            MyTracer.WriteLine("Start InitializeComponent");
            // Reached only when both the config load and the version parse succeeded.
            InitializeComponent();
            MyTracer.WriteLine("End InitializeComponent");
        }

        /// <summary>
        /// The HWND exists only from this point, so the WndProc hook is added here. A failure to
        /// hook is logged rather than thrown, leaving the window running without it.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            MyTracer.WriteLine("OnSourceInitialized");
            Util.NoActivateWindow(this);
            _helper = new WindowInteropHelper(this);
            try
            {
                HwndSource.FromHwnd(_helper.Handle).AddHook(new HwndSourceHook(WndProc));
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine("OnSourceInitialized error: " + ex);
            }
        }

        /// <summary>
        /// AutoHideWindow picks between collapsing to a screen-edge tag and hiding to the tray.
        /// </summary>
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            AllConfig allConfig = (AllConfig)this.FindResource("AllConfig");
            if (allConfig.AutoHideWindow)
            {
                HideToSide();
                return;
            }
            HideToTray();
        }

        /// <summary>
        /// A failing Show is logged, and the pad and both input flags are still re-enabled
        /// afterwards.
        /// </summary>
        private void ShowAndEnableHWPad()
        {
            try
            {
                Show();
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine(ex.Message);
            }
            if (activeWritePad != null)
                activeWritePad.Show(4);
            mEnableHWPad = true;
            mProcessWirelessPenMessage = true;
        }

        /// <summary>
        /// Clears the pad through the clear-button handler, with null arguments, before disabling
        /// input and hiding, so no partial writing remains when the window returns.
        /// </summary>
        private void HideAndDisableHWPad()
        {
            btnClear_Click(null, null);
            mEnableHWPad = false;
            mProcessWirelessPenMessage = false;
            if (activeWritePad != null)
                activeWritePad.Hide();
            try
            {
                Hide();
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Hides the window and shows a small tag window at the screen edge nearer the window's
        /// centre. The tag window is created once and its MouseEnter handler is attached only on
        /// creation.
        /// </summary>
        private void HideToSide()
        {
            mEnableHWPad = false;
            btnClear_Click(null, null);
            if (activeWritePad != null)
                activeWritePad.Hide();
            try
            {
                Hide();
                if (miminizeWindow == null)
                {
                    miminizeWindow = new MiniWnd();
                    miminizeWindow.MiniBorder.MouseEnter += MiniBorder_MouseEnter;
                }
                miminizeWindow.Visibility = System.Windows.Visibility.Visible;
                ImageBrush leftTag = (ImageBrush)this.FindResource("MiniTagLeft");
                ImageBrush rightTag = (ImageBrush)this.FindResource("MiniTagRight");
                // Example: screen 1920 wide, Left 1200, Width 400 gives a centre at 1400 > 960, so
                // the right tag is placed at 1920 minus the tag width.
                if (Left + this.Width / 2 > SystemParameters.PrimaryScreenWidth / 2)
                {
                    miminizeWindow.UpdateIcon(rightTag);
                    miminizeWindow.Left = SystemParameters.PrimaryScreenWidth - miminizeWindow.MiniImageTag.Width;
                }
                else
                {
                    miminizeWindow.UpdateIcon(leftTag);
                    miminizeWindow.Left = 0;
                }
                // Places the tag a third of the way down the primary screen, centred on that line,
                // and sizes the window to the tag image.
                miminizeWindow.Top = SystemParameters.PrimaryScreenHeight / 3 - miminizeWindow.MiniImageTag.Height / 2;
                miminizeWindow.Width = miminizeWindow.MiniImageTag.Width;
                miminizeWindow.Height = miminizeWindow.MiniImageTag.Height;
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Shows the tray icon with a localized balloon; the 3000 passed to ShowBalloonTip is a
        /// timeout in milliseconds.
        /// </summary>
        private void HideToTray()
        {
            mEnableHWPad = false;
            btnClear_Click(null, null);
            if (activeWritePad != null)
                activeWritePad.Hide();
            try
            {
                Hide();
                ni.Visible = true;
                PPI18N lang = (PPI18N)this.FindResource("Lang");
                ni.BalloonTipTitle = lang.PPJr;
                ni.BalloonTipText = lang.MsgToastNotify;
                ni.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
                ni.ShowBalloonTip(3000);
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Undoes both hide paths by collapsing any tag window and hiding the tray icon. It raises
        /// the pad to topmost and sets mEnableHWPad only; mProcessWirelessPenMessage is left
        /// unchanged.
        /// </summary>
        public void ResumeFromSystemTray()
        {
            if(miminizeWindow != null)
                miminizeWindow.Visibility = System.Windows.Visibility.Collapsed;
            Show();
            if (activeWritePad != null)
            {
                activeWritePad.Show(4);
                activeWritePad.MoveToTopMost();
            }//if
            ni.Visible = false;
            mEnableHWPad = true;
        }

        /// <summary>
        /// Re-applies the stored window width for the new display settings, then lets
        /// writingProcess react.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanging(object sender, EventArgs e)
        {
            MyTracer.WriteLine("SystemEvents_DisplaySettingsChanging");
            MyTracer.WriteLine("PrimaryScreenHeight=" + SystemParameters.PrimaryScreenHeight);

            AllConfig allConfig = (AllConfig)this.FindResource("AllConfig");
            Resize(allConfig.MainWinWidth);

            if (writingProcess != null)
                writingProcess.DisplaySettingsChanged();
        }

        /// <summary>
        /// A stored position of (0,0) counts as unset. Either that or an off-screen rectangle
        /// centres the window on the primary screen; the off-screen test uses ActualHeight, while
        /// the centring uses Width and Height.
        /// </summary>
        private void MoveWindowToSetting(AllConfig cfg)
        {
            if ((cfg.MainWinLeft == 0 && cfg.MainWinTop == 0) || (Util.IsRectOutOfScreen(cfg.MainWinLeft, cfg.MainWinTop, cfg.MainWinWidth, this.ActualHeight)))
            {
                Left = (SystemParameters.PrimaryScreenWidth - this.Width) / 2;
                Top = (SystemParameters.PrimaryScreenHeight - this.Height) / 2;
            }
            else
            {
                Left = cfg.MainWinLeft;
                Top = cfg.MainWinTop;
            }
        }

        /// <summary>
        /// True only for SID 22 or 7. hwPad must be assigned before this is called, because it is
        /// dereferenced without a check.
        /// </summary>
        public bool CheckIsRFType()
        {
            if (hwPad.GetSID() == 22 || hwPad.GetSID() == 7)
                return true;
            return false;
        }

        #region bridge

        /// <summary>
        /// Events are subscribed before StartAsync so that early messages from the helper are not
        /// missed. StartAsync's result is not awaited, so IsReady is read right away, and
        /// OnBridgeReady sets the flag later. Any exception is only logged.
        /// </summary>
        private void InitializeBridge()
        {
            try
            {
                string exePath = ResolveBridgeExecutablePath();
                bridgeService = new BridgeService(exePath, null);
                SubscribeBridgeEvents();
                bridgeService.StartAsync(Process.GetCurrentProcess().Id);
                bridgeReady = bridgeService.IsReady;
                MyTracer.WriteLine("Bridge init completed. ready=" + bridgeReady);
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine("Bridge init failed: " + ex);
            }
        }

        /// <summary>
        /// Builds the helper's path under the application folder.
        /// </summary>
        private string ResolveBridgeExecutablePath()
        {
            string exePath = System.IO.Path.Combine(Util.ApPath, "PPJrVoiceWriter\\PPJrVoiceWriter.exe");
            if (string.IsNullOrWhiteSpace(exePath))
                throw new InvalidOperationException("Bridge executable path is not configured.");
            return exePath;
        }

        /// <summary>
        /// Attaches all 14 bridge events. Each handler wraps its work in RunOnUiThread because the
        /// events may be raised off the UI thread.
        /// </summary>
        private void SubscribeBridgeEvents()
        {
            if (bridgeService == null)
                return;

            bridgeService.Ready += OnBridgeReady;
            bridgeService.Connected += OnBridgeConnected;
            bridgeService.ConnectFailed += OnBridgeConnectFailed;
            bridgeService.Disconnected += OnBridgeDisconnected;
            bridgeService.Scan += OnBridgeScan;
            bridgeService.Battery += OnBridgeBattery;
            bridgeService.DeviceInfo += OnBridgeDeviceInfo;
            bridgeService.LanguageSet += OnBridgeLanguageSet;
            bridgeService.ButtonPressed += OnBridgeButtonPressed;
            bridgeService.PointerPressed += OnBridgePointerPressed;
            bridgeService.Talking += OnBridgeTalking;
            bridgeService.SpeechResult += OnBridgeSpeechResult;
            bridgeService.HandDirectionSet += OnBridgeHandDirectionSet;
            bridgeService.ButtonsSet += OnBridgeButtonsSet;
        }

        private void OnBridgeReady(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                bridgeReady = true;
                MyTracer.WriteLine("Bridge event dispatched: Ready");
            }));
        }

        /// <summary>
        /// Records the pen id and swaps the connect button for the connected background.
        /// RequestBridgeTelemetry is called outside the UI action.
        /// </summary>
        private void OnBridgeConnected(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                bridgePenId = GetDataString(e.Message, "PenId");
                btnUseVoiceWritter.Visibility = System.Windows.Visibility.Collapsed;
                VoiceWritterConnectedBg.Visibility = System.Windows.Visibility.Visible;
                MyTracer.WriteLine("Bridge event dispatched: Connected, penId=" + bridgePenId);
            }));
            RequestBridgeTelemetry();
        }

        private void OnBridgeConnectFailed(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                btnUseVoiceWritter.Visibility = System.Windows.Visibility.Visible;
                VoiceWritterConnectedBg.Visibility = System.Windows.Visibility.Collapsed;
                MyTracer.WriteLine("Bridge event dispatched: ConnectFailed");
            }));
        }

        /// <summary>
        /// Only the reason "ServerDisconnected" restores the connect button; other reasons are
        /// logged and keep the connected look.
        /// </summary>
        private void OnBridgeDisconnected(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                string reason = GetDataString(e.Message, "Reason");
                MyTracer.WriteLine("Bridge event dispatched: Disconnected, reason=" + reason + ", code=" + GetDataString(e.Message, "Code") + ", codeValue=" + GetDataInt(e.Message, "CodeValue", -1));
                if (reason.Equals("ServerDisconnected"))
                {
                    btnUseVoiceWritter.Visibility = System.Windows.Visibility.Visible;
                    VoiceWritterConnectedBg.Visibility = System.Windows.Visibility.Collapsed;
                }
            }));
        }

        /// <summary>
        /// Scanned text is sent as typed input; empty text, or a sendWord that is not yet created,
        /// is ignored.
        /// </summary>
        private void OnBridgeScan(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                string text = GetDataString(e.Message, "Text");
                MyTracer.WriteLine("Bridge event dispatched: Scan, text=" + text);
                if (!string.IsNullOrEmpty(text) && sendWord != null)
                    sendWord.SendWord(text, true);
            }));
        }

        /// <summary>
        /// Stores -1 when the message has no Percentage.
        /// </summary>
        private void OnBridgeBattery(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                bridgeBattery = GetDataInt(e.Message, "Percentage", -1);
                MyTracer.WriteLine("Bridge event dispatched: Battery, percentage=" + bridgeBattery);
            }));
        }

        private void OnBridgeDeviceInfo(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                string model = GetDataString(e.Message, "Model");
                string firmware = GetDataString(e.Message, "FirmwareVer");
                string app = GetDataString(e.Message, "AppVer");
                string protocol = GetDataString(e.Message, "Protocol");
                MyTracer.WriteLine(string.Format("Bridge event dispatched: DeviceInfo, model={0}, firmware={1}, app={2}, protocol={3}", model, firmware, app, protocol));
            }));
        }

        /// <summary>
        /// The language id is shown on lbLang, with null shown as an empty string.
        /// </summary>
        private void OnBridgeLanguageSet(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                MyTracer.WriteLine("Bridge event dispatched: LanguageSet, LanguageId=" + GetDataString(e.Message, "LanguageId"));
                string languageId = GetDataString(e.Message, "LanguageId");
                lbLang.Content = languageId ?? "";
            }));
        }

        /// <summary>
        /// Only ButtonId 1 sends a newline; a missing id defaults to 0 and does nothing.
        /// </summary>
        private void OnBridgeButtonPressed(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                MyTracer.WriteLine("Bridge event dispatched: ButtonPressed, buttonId=" + GetDataString(e.Message, "ButtonId"));
                if (GetDataInt(e.Message, "ButtonId", 0) == 1 && sendWord != null)
                    sendWord.SendWord("\n", true);
            }));
        }

        /// <summary>
        /// Logged only; the press state changes no UI.
        /// </summary>
        private void OnBridgePointerPressed(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                MyTracer.WriteLine("Bridge event dispatched: PointerPressed, isPressed=" + GetDataString(e.Message, "IsPressed"));
            }));
        }

        /// <summary>
        /// Compares the flag text with "True", ignoring case, and shows exactly one of lbSpeak or
        /// lbLang.
        /// </summary>
        private void OnBridgeTalking(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                MyTracer.WriteLine("Bridge event dispatched: Talking, isTalking=" + GetDataString(e.Message, "IsTalking"));
                bool isTalking = GetDataString(e.Message, "IsTalking").Equals("True", StringComparison.OrdinalIgnoreCase);
                lbSpeak.Visibility = isTalking ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                lbLang.Visibility = isTalking ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }));
        }

        /// <summary>
        /// Same delivery rule as OnBridgeScan: non-empty recognized speech goes through sendWord.
        /// </summary>
        private void OnBridgeSpeechResult(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                string text = GetDataString(e.Message, "Text");
                MyTracer.WriteLine("Bridge event dispatched: SpeechResult, text=" + text);
                if (!string.IsNullOrEmpty(text) && sendWord != null)
                    sendWord.SendWord(text, true);
            }));
        }

        /// <summary>
        /// Logged only; the hand direction is not stored.
        /// </summary>
        private void OnBridgeHandDirectionSet(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                MyTracer.WriteLine("Bridge event dispatched: HandDirectionSet, isRightHand=" + GetDataString(e.Message, "IsRightHand"));
            }));
        }

        /// <summary>
        /// Logged only.
        /// </summary>
        private void OnBridgeButtonsSet(object sender, BridgeMessageEventArgs e)
        {
            RunOnUiThread(new Action(() =>
            {
                MyTracer.WriteLine("Bridge event dispatched: ButtonsSet");
            }));
        }

        #endregion //bridge
               
    }
}
