/*
 * Runs the 7.x-to-v8 conversion as a modal progress dialog in two passes: first over
 * m_stConvertPath, then over m_stConvertGBPath. Each pass starts through LoadDll.ConvertALLData
 * with the same settings. Progress does not come back as a return value but as a registered window
 * message, which WndProc receives through a hook and shows on the progress bar. Reaching 100 on
 * the first pass starts the second; reaching 100 on the second shows the success text and ends the
 * dialog with DialogResult true. The caller must set the path sets, LangClass, MsgClass and the
 * position fields before ShowDialog, because the conversion starts while the window is being
 * created.
 */
using System;
using System.Windows.Media.Animation;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using PPConvert;
using System.Windows.Interop;


namespace PPConvert
{
    /// <summary>
    /// Convert7xBar.xaml 的互動邏輯
    /// </summary>
    public partial class Convert7xBar : Window
    {
        /// <summary>
        /// First-pass path set; its g_st7xConvet and g_stTarget are passed by ref as the source and
        /// target of the conversion.
        /// </summary>
        public PPConvert.ConvertPath    m_stConvertPath;
        /// <summary>
        /// Second-pass path set, used only after the first pass reports 100.
        /// </summary>
        public PPConvert.ConvertPath    m_stConvertGBPath;
        private PPConvert.LoadDll m_LoadDll; 
        private LoadDll.ConvertParameter stParameter;
        /// <summary>
        /// Any process that registers the same string gets the same message id, which is how the
        /// converter's progress messages reach WndProc.
        /// </summary>
        private uint    m_uRegisterMsg;
        public  PPConvert.PPMLang       LangClass;
        public  double m_Left;
        public  double m_Top;
        public PPConvert.MessageBoxExtend MsgClass;

        public string strSuccess = "";
        
        private HwndSource source;
        private long   MB_OK = 0;
        /// <summary>
        /// Stays true until the second pass has started; at each 100 it decides between starting
        /// that pass and finishing the dialog.
        /// </summary>
        private bool IsGBExist = true;
        private App AppMain;

        /// <summary>
        /// Lies outside the 0 to 100 range of progress values, so WndProc can tell it apart from a
        /// percentage.
        /// </summary>
        public const int		RTN_LEARN_FILE_ERROR            = 1001;

        public Convert7xBar()
        {
            InitializeComponent();
            AppMain = (App)App.Current;
            m_LoadDll = new LoadDll();
            stParameter = new LoadDll.ConvertParameter();
            m_uRegisterMsg = win32api.RegisterWindowMessage("CONVERT_PROGRESS_UPDATE_V8");
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            if (AppMain.m_strStyle.Contains("epaper"))
            {
                this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                ePaperBorder.Background = (System.Windows.Media.Brush)AppMain.FindResource("ePaper_background");
            }
        }

        /// <summary>
        /// The hook is added before Convert7x runs, so no progress message is missed. m_Left and
        /// m_Top are read here rather than in the constructor because the caller sets them only
        /// after construction.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            WindowInteropHelper wih = new WindowInteropHelper(this);
            source = HwndSource.FromHwnd(wih.Handle);
            source.AddHook(new HwndSourceHook(WndProc));
            this.Left = m_Left;
            this.Top = m_Top;            
            LangClass.Convert7xBarfn(this);
            Convert7x();
        }
        /// <summary>
        /// stParameter is one shared object, so these settings carry into the second pass as well;
        /// Convert7xGB sets the same values again.
        /// </summary>
        private void Convert7x()
        {


            stParameter.IsAIConvert = true;
            stParameter.IsAppend = true;
            stParameter.IsLearnConvert = true;
            stParameter.IsProgressBar = false;
            stParameter.IsUserPhraseConvert = true;
            stParameter.nConvertModel = 0;

            //7xConvert to v8
            ReportFailedStart(m_LoadDll.ConvertALLData(ref m_stConvertPath.g_st7xConvet, ref m_stConvertPath.g_stTarget, stParameter));
        }
        private void Convert7xGB()
        {
            {
                stParameter.IsAIConvert = true;
                stParameter.IsAppend = true;
                stParameter.IsLearnConvert = true;
                stParameter.IsProgressBar = false;
                stParameter.IsUserPhraseConvert = true;
                stParameter.nConvertModel = 0;

                //7xConvert to v8
                ReportFailedStart(m_LoadDll.ConvertALLData(ref m_stConvertGBPath.g_st7xConvet, ref m_stConvertGBPath.g_stTarget, stParameter));

            }
        }
        /// <summary>
        /// A conversion the component refuses sends no progress, so its status is shown and the
        /// dialog ends with DialogResult false once it is open.
        /// </summary>
        private void ReportFailedStart(Int32 nStatus)
        {
            if (nStatus != LoadDll.m_nRTN_SUCCESS)
            {
                MsgClass.MessageBoxEx(source.Handle, "ErrorCode:" + nStatus, "Convert", MB_OK);
                Dispatcher.BeginInvoke(new Action(() => { if (IsVisible) DialogResult = false; }));
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if( msg == (int)m_uRegisterMsg)
            {
                // An error closes the dialog with DialogResult false.
                if( wParam.ToInt32() == RTN_LEARN_FILE_ERROR)
                {
                    MsgClass.MessageBoxEx(source.Handle, "ErrorCode:LEARN_FILE_ERROR", "Convert", MB_OK);
                    this.DialogResult = false;
                    return IntPtr.Zero;
                }
                progressBar.Value = wParam.ToInt32();
                // Trace: the first 100 calls Convert7xGB and then clears IsGBExist. The next 100
                // shows strSuccess and sets DialogResult true, which closes the window and returns
                // control from ShowDialog.
                if (wParam.ToInt32() == 100)
                {
                    if( IsGBExist == true)
                    {

                        Convert7xGB();
                        IsGBExist = false;
                    }
                    else
                    {
                        MsgClass.MessageBoxEx(source.Handle, strSuccess, "", MB_OK);
                        this.DialogResult = true;
                    }
                }
            }
            return IntPtr.Zero;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user move the window by holding the left button anywhere on it.
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
