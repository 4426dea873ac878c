/*
 * Asks whether to convert 7.x data and, on consent, runs the conversion. The constructor takes
 * both path sets from the App object and closes the window at once when neither holds 7.x data. It
 * also applies the ePaper styles and builds the message box and language helpers that are later
 * passed to the progress dialog. OK either opens Convert7xBar with those helpers, this window's
 * position and the path sets, or, when App.m_Is7x is false, only returns DialogResult true. Cancel
 * asks again with a yes/no box whose buttons carry localized text; Yes takes the OK path, and any
 * other answer closes the window.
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
    /// ConvertQueryWin.xaml 的互動邏輯
    /// </summary>
    public partial class ConvertQueryWin : Window
    {
        public PPConvert.ConvertPath m_stConvertPath;
        public PPConvert.ConvertPath m_stConvertGBPath;

        public PPMLang LangClass;        
        public MessageBoxExtend MsgClass;

        private App AppMain;
        private HwndSource    source;
        /// <summary>
        /// 4 and 6 are the Win32 MB_YESNO style and IDYES result, which the native box accepts and
        /// returns.
        /// </summary>
        private long MB_YESNO = 4;
        public const int IDYES = 6;

        /// <summary>
        /// These four strings are filled by PPMLang.ConvertQueryWinLang at the end of the
        /// constructor and feed the Cancel confirmation box.
        /// </summary>
        public string m_strDoubleCheckMsg = "";
        public string m_strDoubleCheckCatpion = "";
        public string m_strDoubleCheckPrevBtn = "";
        public string m_strDoubleCheckNextBtn = "";
        public ConvertQueryWin()
        {
            InitializeComponent();
            AppMain = (App)App.Current;
            m_stConvertPath = AppMain.m_AppConvert;
            m_stConvertGBPath = AppMain.m_AppGBConvert;
            // With no 7.x data in either path set there is nothing to convert: the window closes
            // as soon as the startup has shown it, since a window closed here could not be shown.
            if (!m_stConvertPath.Check7xExist() && !m_stConvertGBPath.Check7xExist())
            {
                Dispatcher.BeginInvoke(new Action(Close));
            }
            if (AppMain.m_strStyle.Contains("epaper"))
            {
                btnOK.Style = (Style)this.FindResource("ePaper_InformButton");
                btnCancel.Style = (Style)this.FindResource("ePaper_InformButton");
                this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                ePaperBorder.Background = (System.Windows.Media.Brush)AppMain.FindResource("ePaper_background");
            }
            // These helpers are handed unchanged to Convert7xBar, which uses them without creating
            // its own.
            MsgClass = new MessageBoxExtend();
            MsgClass.SetMsgLang(AppMain.strLang);
            LangClass = new PPMLang();
            LangClass.SetAPLang(AppMain.strLang);
            LangClass.ConvertQueryWinLang(this);
        }
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            WindowInteropHelper wih = new WindowInteropHelper(this);
            // The window handle exists only from this point on, and CancelClick uses it as the
            // owner of the confirmation box.
            source = HwndSource.FromHwnd(wih.Handle);
        }

        private void CovertOKClick(object sender, RoutedEventArgs e)
        {
            // The window is hidden first so only the progress dialog shows. ShowDialog blocks
            // until that dialog ends, whatever its result, and this window then closes.
            if( AppMain.m_Is7x)
            {
                this.Visibility = Visibility.Hidden;
                Convert7xBar win = new Convert7xBar();
                win.LangClass = LangClass;
                win.MsgClass = MsgClass;
                win.m_Left = this.Left;
                win.m_Top = this.Top;
                win.m_stConvertPath = m_stConvertPath;
                win.m_stConvertGBPath = m_stConvertGBPath;                
                win.ShowDialog();
                Close();
                return;                
            }
            else
            {
                // Setting DialogResult closes the window, and it is valid only when the window was
                // opened with ShowDialog.
                this.DialogResult = true;
                return;
            }
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            
            // The localized text holds a literal backslash followed by n, which becomes a real
            // line break here.
            string strTemp = m_strDoubleCheckMsg.Replace("\\n", "\n");            
            int nRes = MsgClass.MsgButtonRename(source.Handle, strTemp, m_strDoubleCheckCatpion, MB_YESNO, m_strDoubleCheckPrevBtn, m_strDoubleCheckNextBtn);
            if(IDYES != nRes)
            {
                Close();
                return;                
            }
            
            // Passing nulls works because CovertOKClick reads neither argument.
            CovertOKClick(null, null);
            
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
