/*
 * Backs an on-screen keyboard window that switches between Zhuyin, Hanyu and English text layouts
 * and a symbol layout, and types the chosen characters into other windows. The constructor reads
 * settings from the App, applies a colour theme to the shared notifyComponent style resource, and
 * loads the last layout and window rectangle from an INI file. KeyBoardUIInitial then wires up
 * FocusProcess, sets the UI language and shows the first layout. nCurrentKeyBoard and g_IsSymbol
 * decide what SwitchLayOut and BottomLayOutShare display, and the layouts are resources fetched by
 * key, so each switch reuses the same control instances. MainClose_Click writes the layout and the
 * rectangle back to the INI file.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using BrireVex;
using PPConvert;


namespace SolteRen
{
    /// <summary>
    /// MainKBLayout.xaml 的互動邏輯
    /// </summary>

    public partial class MainKBLayout : System.Windows.Window
    {
        //自己的遠端送字Process class
        PPSendWord SendWordObject;

        /// <summary>
        /// Holds a keyboardModel value as an int. It keeps the last text layout while the symbol
        /// layout is shown, and MainClose_Click saves this value.
        /// </summary>
        public int nCurrentKeyBoard;
        public int nPreviousKeyBoard;

        /// <summary>
        /// Set by BottomLayOutShare. It is true only when the state string passed in is "符號".
        /// </summary>
        public bool IsSymbolKeyBoard;

        /// <summary>
        /// The three labels start empty. SwitchLayOut shows them as the status text, and
        /// BottomLayOutShare compares against them to decide which state toggle to check, so two
        /// equal labels cannot be told apart.
        /// </summary>
        public string m_strZhuPin = "";
        public string m_strHanPin = "";
        public string m_strEnglish = "";

        //記錄目前的input法模式
        bool g_IsSymbol;
        FocusProcess m_KBfocus;
        ValvaTraPath m_KBPath;
        PPMLang m_LangClass;
        /// <summary>
        /// g_Checkbrush gets one fixed colour in the constructor, while g_UnCheckbrush depends on
        /// the style branch taken there.
        /// </summary>
        private Brush g_Checkbrush;
        private Brush g_UnCheckbrush;
        /// <summary>
        /// The same INI path is read in the constructor and written in MainClose_Click.
        /// </summary>
        string m_strIniPath = "";
        /// <summary>
        /// 初始化
        /// </summary>
        public MainKBLayout()
        {
            InitializeComponent();
            App AppMain = (App)Application.Current;

            m_strIniPath = AppMain.m_strPath;
            // An empty path from the App falls back to ValvaTraPath, and m_KBPath is created only
            // on this path.
            if (!(m_strIniPath.Length > 0))
            {
                m_KBPath = new ValvaTraPath();
                m_strIniPath = m_KBPath.m_strKBIniPath;
            }
            AppMain.m_cDebug.WriteLine("m_strIniPath" + m_strIniPath); 

            // An empty language ends construction right after Close(). FocusProcess, the sender
            // and the language object are never created in that case, and the display handler is
            // never attached.
            if (AppMain.m_strLang.Length == 0)
            {
                AppMain.m_cDebug.WriteLine("AppMain.strLang.Length=0,參數為null");
                Close();
                return;
            }

            // The defaults are written back into the App fields, so later readers such as the
            // PPSendWord constructor below see them.
            if (AppMain.m_strRegisterSendWord.Length == 0)
            {
                AppMain.m_cDebug.WriteLine("AppMain.m_strRegisterSendWord.Length=0,參數為null");
                AppMain.m_cDebug.WriteLine("使用預設JR8.0");
                AppMain.m_strRegisterSendWord = "JR8.0";
            }
            if (AppMain.m_strStyle.Length == 0)
            {
                AppMain.m_cDebug.WriteLine("AppMain.m_strStyle.Length=0,參數為null");
                AppMain.m_strStyle = "ppjr";
            }


            // "ppensb" is tested before "epaper", so a style containing both gets the ppensb
            // theme. Any other style, including the default "ppjr", keeps NotifyUIStyle's own
            // defaults and only gets a white unchecked brush.
            if (AppMain.m_strStyle.Contains("ppensb"))
            {
                // Setting properties on the shared notifyComponent instance raises its change
                // notifications, so elements bound to it pick up the theme.
                var currentUIStyle = FindResource("notifyComponent") as NotifyUIStyle;
                currentUIStyle.MainBackground=(LinearGradientBrush)Application.Current.FindResource("ppensb_background");
                currentUIStyle.rgbForegroundCanvas = System.Windows.Media.Color.FromRgb(0, 0, 0);
                currentUIStyle.InputButtonStyle = (Style)FindResource("PPensb_InformButton");
                g_UnCheckbrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
                currentUIStyle.ToggleButtonStyle = (Style)FindResource("PPensb_ToggleStyle");
                currentUIStyle.Display_Word_Background_MouseNormal =  (LinearGradientBrush)Application.Current.FindResource("ppensb_display_word_background_mousenormal");
            }
            else if (AppMain.m_strStyle.Contains("epaper"))
            {
                var currentUIStyle = FindResource("notifyComponent") as NotifyUIStyle;
                
                currentUIStyle.MainBackground = (LinearGradientBrush)Application.Current.FindResource("epaper_background");
                currentUIStyle.rgbForegroundCanvas = System.Windows.Media.Color.FromRgb(59, 179, 197);
                currentUIStyle.rgbDisableForegroundCanvas = System.Windows.Media.Color.FromRgb(193,205,206);
                currentUIStyle.InputButtonStyle = (Style)FindResource("epaper_InformButton");
                g_UnCheckbrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(59, 179, 197));
                currentUIStyle.ToggleButtonStyle = (Style)FindResource("epaper_ToggleStyle");
                currentUIStyle.Display_Word_Background_MouseNormal = (LinearGradientBrush)Application.Current.FindResource("epaper_display_word_background_mousenormal");
                currentUIStyle.CandidateDisableForeground =new SolidColorBrush(System.Windows.Media.Color.FromRgb(193, 205, 206));
                currentUIStyle.CandidateForegroundBrush = new SolidColorBrush(System.Windows.Media.Colors.White);
                currentUIStyle.CandidateHoverBorder = new SolidColorBrush(System.Windows.Media.Color.FromRgb(12, 93, 105));
                currentUIStyle.CandidatePressedBackground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(24, 158, 178));
            }
            else
            {
                g_UnCheckbrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            }


            m_KBfocus = new FocusProcess();
            // The sender is created from the registered name, which is "JR8.0" when the App gave
            // none.
            SendWordObject = new PPSendWord(AppMain.m_strRegisterSendWord);
            m_LangClass = new PPMLang();

            BrushConverter converter = new BrushConverter();
            g_Checkbrush = (Brush)converter.ConvertFrom("#FFC2663B");

            //************************* add for multi-monitors**********************
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged +=
                new EventHandler(SystemEvents_DisplaySettingsChanged);
            string[] strSubItem = new string[5];
            for (int k = 0; k < strSubItem.Length; k++)
                strSubItem[k] = "";
            //************************* INI *************************
            try
            {
                StringBuilder szProfile = new StringBuilder(100);
                // A missing key yields "-1", which falls through to the default branch. A
                // non-numeric value makes Convert.ToInt32 throw, so the catch shows the message
                // and KeyboardInitSize is never reached.
                win32api.GetPrivateProfileString("KeyBoardInputLang", "KBInputLang", "-1", szProfile, 100, m_strIniPath);
                // Only the three handled models are taken from the INI file. Any other number
                // picks a layout from the system default language ID instead.
                switch (Convert.ToInt32(szProfile.ToString()))
                {
                    case (int)keyboardModel.PP_KB_MODEL_ZHUYUN:
                    case (int)keyboardModel.PP_KB_MODEL_HANYU:
                    case (int)keyboardModel.PP_KB_MODEL_ENGLISH:
                        nCurrentKeyBoard = Convert.ToInt32(szProfile.ToString());
                        break;
                    default:
                        {
                        // IDs 2052, 3076, 4100 and 5124 give Hanyu, 1033 gives English, and 1028
                        // or any other ID gives Zhuyin.
                        switch (win32api.GetSystemDefaultLangID())
                        {
                            case 1028:
                                nCurrentKeyBoard = (int)keyboardModel.PP_KB_MODEL_ZHUYUN;
                                break;
                            case 2052:
                            case 3076:
                                nCurrentKeyBoard = (int)keyboardModel.PP_KB_MODEL_HANYU;
                                break;
                            case 4100: 
                            case 5124: 
                                nCurrentKeyBoard = (int)keyboardModel.PP_KB_MODEL_HANYU;
                                break;
                            case 1033: 
                                nCurrentKeyBoard = (int)keyboardModel.PP_KB_MODEL_ENGLISH;
                                break;
                            default:
                                nCurrentKeyBoard = (int)keyboardModel.PP_KB_MODEL_ZHUYUN;
                                break;
                        }
                        }break;
                }

                // A missing key yields the default rectangle. Length is 0 only when the key exists
                // with an empty value; then bPositon stays false and zeros are passed.
                win32api.GetPrivateProfileString("POSITON_RECT", "INI_RECT", "115,115,657.383305957891,265.594594594595", szProfile, 100, m_strIniPath);
                bool bPositon=false;
                double dLeft = 0;
                double dTop=0;
                double dWidth  = 0;
                double dHeight  = 0 ;
                if (szProfile.Length > 0)
                {
                    // The parts are parsed in the invariant culture, matching how MainClose_Click
                    // writes them. A value with fewer than four parts throws
                    // IndexOutOfRangeException, which the catch below reports.
                    strSubItem = szProfile.ToString().Split(',');
                    dLeft = Convert.ToDouble(strSubItem[0], System.Globalization.CultureInfo.InvariantCulture);
                    dTop = Convert.ToDouble(strSubItem[1], System.Globalization.CultureInfo.InvariantCulture);
                    dWidth = Convert.ToDouble(strSubItem[2], System.Globalization.CultureInfo.InvariantCulture);
                    dHeight = Convert.ToDouble(strSubItem[3], System.Globalization.CultureInfo.InvariantCulture);
                    bPositon = true;
                }
                
                // bPositon tells FocusProcess whether the four numbers came from the settings.
                m_KBfocus.KeyboardInitSize(this, bPositon, dLeft, dTop, dWidth, dHeight);
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
        }
        public void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
             // Runs on each display change for as long as the subscription made in the constructor
             // lasts, which is until MainClose_Click removes it.
             m_KBfocus.SetWindowSizeRange();
             m_KBfocus.AdjustWindowSize();
        }
        private void MouseLeftDownUI(object sender, MouseButtonEventArgs e)
        {
            //如果源不是你所想要的那個元素時，立即返回
            if (e.Source != Cornerborder) return;
            // Only a press whose source is Cornerborder itself starts a window move.
            m_KBfocus.MoveWindow();
        }

        //自己的功能function
        private void MouseMoveUI(object sender, System.Windows.Input.MouseEventArgs e)
        {
             //如果按下了,其他狀況不要理
            if (m_KBfocus.g_bResizeDown)
                return;
            // The cursor is chosen by testing the mouse position against the CaptionArea and
            // ResizeArea boxes in window coordinates, with inclusive edges. The caption box is
            // tested first, so where the two overlap the move cursor wins.
            Rect rectCaption, rectResize;
         
            rectCaption = FocusProcess.GetBoundingBox(this.CaptionArea, this);
            rectResize = FocusProcess.GetBoundingBox(this.ResizeArea, this);
            double x, y;
            x = Mouse.GetPosition(this).X;
            y = Mouse.GetPosition(this).Y;
            // Over Cornerborder the cursor is always SizeAll, which matches MouseLeftDownUI moving
            // the window only from there.
            if (e.Source != Cornerborder)
            {

                if ((x >= rectCaption.Left && x <= rectCaption.Left + rectCaption.Width) &&
                (y >= rectCaption.Top && y <= rectCaption.Top + rectCaption.Height))
                {
                    this.Cursor = Cursors.SizeAll;
                }
                else if ((x >= rectResize.Left && x <= rectResize.Left + rectResize.Width) &&
                   (y >= rectResize.Top && y <= rectResize.Top + rectResize.Height))
                {
                    this.Cursor = Cursors.SizeNWSE;
                }
               else
                    this.Cursor = Cursors.Arrow;
            }
            else
                this.Cursor = Cursors.SizeAll;
        }

       //送出按下鉤鉤選項
        public void SendStrokeWord(string strStrokeWord)
        {
            // The string goes unchanged to the sender created in the constructor.
            SendWordObject.SendWord(strStrokeWord);
        }
        
        
        private void KeyBoardUIInitial(object sender, RoutedEventArgs e)
        {
            App AppMain = (App)Application.Current;
            // The two areas are handed to FocusProcess before MessageRegister is called with this
            // window.
            m_KBfocus.CaptionArea = CaptionArea;
            m_KBfocus.ResizeArea = ResizeArea;
            m_KBfocus.MessageRegister(  this);
            
            // The language is set before any layout is shown, because SwitchLayOut and
            // BottomLayOutShare read the label fields of the window that SetMultiLang passes to
            // SetStateLang.
            SetMultiLang(AppMain.m_strLang);

            // In symbol-only mode, the switch buttons are hidden on both bottom bars. Because
            // g_IsSymbol starts false, calling SymbolKeyBoardChange with nulls toggles it into
            // symbol mode.
            if (AppMain.m_openSymbol)
            {
                NormalButtomKeyBoard temp = this.FindResource("NormalButtomKB") as NormalButtomKeyBoard;
                ExtendSymbolButton temp1 = this.FindResource("ExtendSymbolKB") as ExtendSymbolButton;
                temp.HideSwitchButton();
                temp1.HideSwitchButton();
                SymbolKeyBoardChange(null, null);
            }
            else
            {                
                SwitchLayOut();
            }
            //取得ＴＯＰ
            System.Windows.Interop.WindowInteropHelper Iop = new System.Windows.Interop.WindowInteropHelper(this);
            // WindowInteropHelper.Handle is zero until the native window exists, so this call
            // needs to run after the window has been created and not in the constructor.
            win32api.SetWindowPos(Iop.Handle, new IntPtr(-1), 0, 0, 0, 0, 3);
        }


        /// <summary>
        /// 切換鍵盤輸入法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ChangeKeyBoard(object sender, RoutedEventArgs e)
        {
            //第一下就把它改一下關掉
            g_IsSymbol = false;

            // The index wraps over the number of keyboardModel names. For example, with three
            // names, 2 becomes (2+1)%3 = 0.
            nCurrentKeyBoard =
                 (nCurrentKeyBoard + 1) % System.Enum.GetNames(typeof(keyboardModel)).Length;
            SwitchLayOut();
        }
        /// <summary>
        /// 切換鍵盤輸入法
        /// </summary>
        public void SetKeyBoard(keyboardModel Value)
        {
            //第一下就把它改一下關掉
            g_IsSymbol = false;
            // The value is not range-checked. One that matches no case in SwitchLayOut leaves the
            // current layout in place and passes an empty label to the status bar.
            nCurrentKeyBoard = (int)Value;
            SwitchLayOut();
        }
        /// <summary>
        /// 切換鍵盤輸入法
        /// </summary>
        public void SwitchLayOut()
        {
            string strShow = "";
            switch (nCurrentKeyBoard)
            {
                case (int)keyboardModel.PP_KB_MODEL_ZHUYUN:
                    {
                        nCurrentKeyBoard = (int)keyboardModel.PP_KB_MODEL_ZHUYUN;
                        // FindResource returns the same control instance on each switch, so
                        // Reset_Function clears the state it kept from its last use before it is
                        // shown again.
                        ChineseKeyBoard myKeyBoard = (ChineseKeyBoard)FindResource("ChineseKB");
                        myKeyBoard.Reset_Function();
                        KeyboardShow.Child = myKeyBoard;
                        strShow = m_strZhuPin;
                        break;
                    }
                case (int)keyboardModel.PP_KB_MODEL_ENGLISH:
                    {
                        nCurrentKeyBoard = (int)keyboardModel.PP_KB_MODEL_ENGLISH;
                        EnglishKeyBoard myKeyBoard = (EnglishKeyBoard)FindResource("EnglishKB");
                        myKeyBoard.Reset_Function();
                        KeyboardShow.Child = myKeyBoard;
                        strShow = m_strEnglish;
                        break;

                    }
                case (int)keyboardModel.PP_KB_MODEL_HANYU:
                    {
                        nCurrentKeyBoard = (int)keyboardModel.PP_KB_MODEL_HANYU;
                        HanPinKeyBoard myKeyBoard = (HanPinKeyBoard)FindResource("HanPinKB");
                        myKeyBoard.Reset_Function();
                        KeyboardShow.Child = myKeyBoard;
                        strShow = m_strHanPin;
                        break;

                    }
            }
            // A text layout always brings back the normal bottom bar, with the label chosen above
            // as its state.
            BottomLayOutShare(true,strShow);
        }

        //取得鍵盤可用的字 (主要給遠端用)
        public string getKeyBoardString(int nModel)
        {
               // Maps a model number to its label, for callers outside this window.
               switch (nModel)
                {
                    case (int)keyboardModel.PP_KB_MODEL_ZHUYUN:
                        {
                            return  m_strZhuPin;
                        }
                    case (int)keyboardModel.PP_KB_MODEL_ENGLISH:
                        {

                            return  m_strEnglish;

                        }
                    case (int)keyboardModel.PP_KB_MODEL_HANYU:
                        {
                            return  m_strHanPin;
                        }
                    // An unknown model yields a single space, not an empty string.
                    default: return  " ";
            }
        }
        

        //設定UI語系
        public void SetMultiLang(string strLang)
        {
            

            // The application language is set first; the symbol layout and this window's state
            // labels are then set from it.
            m_LangClass.SetAPLang(strLang);
            //處理symbol的部分
            SymbolKBLayout temp = this.FindResource("SymbolKB") as SymbolKBLayout;
            m_LangClass.SetSymbolLang(temp);
            NormalButtomKeyBoard normalbottom = this.FindResource("NormalButtomKB") as NormalButtomKeyBoard;
            m_LangClass.SetStateLang(this);
        }
        /// <summary>
        /// 鍵盤切換為下方狀態列，因為三種輸入法共享，統一來函式好了
        /// </summary>
        public void BottomLayOutShare(bool IsNormal, string strShowState)
        {
            NormalButtomKeyBoard myKeyBoard = this.FindResource("NormalButtomKB") as NormalButtomKeyBoard;
            ExtendSymbolButton mySymbolKeyBoard = this.FindResource("ExtendSymbolKB") as ExtendSymbolButton;
            
			// "符號" is the literal that SymbolKeyBoardChange passes, so only that call marks the
			// symbol state.
			System.Int32 nCompare=strShowState.CompareTo("符號");
	        if(nCompare==0)
               IsSymbolKeyBoard=true;
            else
               IsSymbolKeyBoard=false;
            if (IsNormal)
            {
                //強制指定狀態
				nCompare=strShowState.CompareTo(m_strEnglish);
		        // The English label gets taller buttons (54) and every other state gets 45, so
		        // this test runs even when none of the labels match.
		        if(nCompare==0)
                {
                    myKeyBoard.ButtonHeight = 54;
                    myKeyBoard.StateEnglish.IsChecked = true;
                    myKeyBoard.StateHanPin.IsChecked = false;
                    myKeyBoard.StatePinYin.IsChecked = false;
                }
                else 
                {
                    myKeyBoard.ButtonHeight = 45;
                }
				
				// The three tests are independent, so with duplicate labels the last match wins.
				// For example, if all three labels are still empty and strShowState is "", the
				// English branch sets height 54, but Zhuyin ends up checked.
				nCompare=strShowState.CompareTo(m_strHanPin);
		        if(nCompare==0)
                {
                    myKeyBoard.StateHanPin.IsChecked = true;
                    myKeyBoard.StateEnglish.IsChecked = false;
                    myKeyBoard.StatePinYin.IsChecked = false;
                }

				nCompare=strShowState.CompareTo(m_strZhuPin);
		        if(nCompare==0)
                {
                    myKeyBoard.StatePinYin.IsChecked = true;
                    myKeyBoard.StateEnglish.IsChecked = false;
                    myKeyBoard.StateHanPin.IsChecked = false;
                }
                    
              
                // The normal bar is placed after its toggles are set; passing false shows the
                // symbol paging bar instead.
                KeyboardBottomShow.Child = myKeyBoard;
            }
            else
                KeyboardBottomShow.Child = mySymbolKeyBoard;

        }

        /// <summary>
        /// 用來標描繪符號左右鍵的gray
        /// </summary>
        public void SymbolKeyBoardGray(bool IsUpper, bool IsEnable)
        {
            // Each call changes only one button: btnPrev when IsUpper is true, otherwise btnNext.
            // It swaps both the graphic and the enabled state.
            ExtendSymbolButton mySymbolKeyBoard = this.FindResource("ExtendSymbolKB") as ExtendSymbolButton;
            Canvas UpperGraph = this.FindResource("UpperGraph") as Canvas;
            Canvas DownGraph = this.FindResource("DownGraph") as Canvas;
            Canvas UpperDisableGraph = this.FindResource("UpperDisableGraph") as Canvas;
            Canvas DownDisableGraph = this.FindResource("DownDisableGraph") as Canvas;
            //設定不切換
            if (IsUpper)
            {
                if (IsEnable)
                {
                    mySymbolKeyBoard.btnPrev.Content = UpperGraph;
                    mySymbolKeyBoard.btnPrev.IsEnabled = true;
                }
                else
                {
                    mySymbolKeyBoard.btnPrev.Content = UpperDisableGraph;
                    mySymbolKeyBoard.btnPrev.IsEnabled = false;
                }
            }
            else
            {
                if (IsEnable)
                {
                    mySymbolKeyBoard.btnNext.Content = DownGraph;
                    mySymbolKeyBoard.btnNext.IsEnabled = true;
                }
                else
                {
                    mySymbolKeyBoard.btnNext.Content = DownDisableGraph;
                    mySymbolKeyBoard.btnNext.IsEnabled = false;
                }
            }

        }
        /// <summary>
        /// 切換鍵盤輸入法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SymbolKeyBoardChange(object sender, RoutedEventArgs e)
        {
            // Each call flips the mode. ChangeKeyBoard and SetKeyBoard clear g_IsSymbol first, so
            // the next call here always enters symbol mode.
            g_IsSymbol = !g_IsSymbol;

            if (g_IsSymbol)
            {
                // nCurrentKeyBoard is left as it is, so leaving symbol mode through SwitchLayOut
                // returns to the same text layout.
                nPreviousKeyBoard = nCurrentKeyBoard;
                SymbolKBLayout mySymbolKeyBoard = this.FindResource("SymbolKB") as SymbolKBLayout;
                // If the resource is missing, the mode flag is still flipped but nothing on screen
                // changes.
                if (mySymbolKeyBoard != null)
                {
                    BottomLayOutShare(false,"符號");
                    mySymbolKeyBoard.Reset_Function();
                    KeyboardShow.Child = mySymbolKeyBoard;

                }
            }
            else
                SwitchLayOut();
        }
        /// <summary>
        /// 空白鍵switch, 因為目前很多AP Normal 是輸入法專用是空白, USER輸入半型，而Symbol是UI主control的，有半全型變化
        /// 所以兩個區分開來switch 但是送的方法一樣
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SpaceClick(object sender, RoutedEventArgs e)
        {
            // In symbol mode the layout's IsUpper picks a full-width space; otherwise a normal
            // space is sent. Either way it goes through SendKeys to the window that has input
            // focus.
            if (g_IsSymbol)
            {
                // The cast relies on SymbolKeyBoardChange having put the symbol layout into
                // KeyboardShow whenever g_IsSymbol is true.
                SymbolKBLayout symbolbutton =(KeyboardShow.Child as SymbolKBLayout);
                if (symbolbutton.IsUpper)
                    System.Windows.Forms.SendKeys.SendWait("　");
                else
                    System.Windows.Forms.SendKeys.SendWait(" ");
            }
            else
                System.Windows.Forms.SendKeys.SendWait(" ");
        }
        /// <summary>
        /// 關閉的部分,儲存鍵盤模式與視窗位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void MainClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App AppMain = (App)Application.Current;
              
                 // The value is saved as Left,Top,Width,Height joined by commas, for example
                 // "115,115,657.38,265.59".
                 // The numbers are written in the invariant culture, so a decimal comma never
                 // splits one of them.
                 string strShowRect = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
                                 this.Left, this.Top, this.Width, this.Height);

                {
                    // In symbol mode nCurrentKeyBoard still holds the last text layout, so the
                    // next start opens on that layout and not on symbols.
                    win32api.WritePrivateProfileString("KeyBoardInputLang", "KBInputLang", Convert.ToString(nCurrentKeyBoard), m_strIniPath);
                    win32api.WritePrivateProfileString("POSITON_RECT", "INI_RECT", strShowRect,m_strIniPath);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            // Close sits outside the try, so the window closes even when saving fails. The display
            // handler goes with the window.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            Close();
        }
        /// <summary>
        /// symbol轉換上一頁
        /// </summary>
        public void Prev_SymbolPageClick()
        {
            // Paging acts on the shared SymbolKB resource no matter which layout is currently
            // shown.
            SymbolKBLayout temp = this.FindResource("SymbolKB") as SymbolKBLayout;
            temp.PrevPage();
        }
        /// <summary>
        /// symbol轉換下一頁
        /// </summary>
        public void Next_SymbolPageClick()
        {
            SymbolKBLayout temp = this.FindResource("SymbolKB") as SymbolKBLayout;
             temp.NextPage();
        }
        /// <summary>
        /// 顯示symbol鍵盤
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Symbol_Click(object sender, RoutedEventArgs e)
        {
            // Shows the symbol layout without changing g_IsSymbol or the bottom bar, unlike
            // SymbolKeyBoardChange.
            SymbolKBLayout temp = this.FindResource("SymbolKB") as SymbolKBLayout;
            if (temp != null)
            {
                temp.Reset_Function();
                
                KeyboardShow.Child =temp;
            }
        }
        private void ResizeAreaDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled stops it from reaching handlers further along the route
            // that do not ask for handled events.
            e.Handled = true;
        }
    }
}
