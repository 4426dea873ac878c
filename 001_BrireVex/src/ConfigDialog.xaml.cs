/*
 * A settings window edits a working AllConfig resource named DlgConfig, previews pen settings on
 * an embedded WritingPadHost and pushes accepted changes to the main window. The constructor turns
 * a flat integer table into sample points. When the window loads, control visibility is set from
 * the public hardware ID and power fields. Apply and OK copy DlgConfig onto the AllConfig
 * resource, save it and hand it to the owning MainWindow. Pen-related handlers queue PaintWord so
 * the sample is redrawn with the current pen. Closing only hides the window, so one instance can
 * be shown again with its state kept.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using CyvoVio;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace BrireVex
{
    /// <summary>
    /// ConfigDialog.xaml 的交互逻辑
    /// 
    /// </summary>
    public partial class ConfigDialog : Window
    {
        /// <summary>
        /// Sample points built once in the constructor from foreverArray and drawn again by every
        /// PaintWord call.
        /// </summary>
        private readonly Util.POINT[] ptArray;

        /// <summary>
        /// Holds the five recognition-mode check boxes so the enable logic can loop over them; it
        /// is filled in the constructor after InitializeComponent.
        /// </summary>
        private CheckBox[] allRecogModeCheckBox = new CheckBox[5];
        /// <summary>
        /// Read only when mHardWareSID is 22, to pick which battery image is shown and to set its
        /// tooltip text.
        /// </summary>
        public int mPowerAmount = 0;
        /// <summary>
        /// Read in RefreshRecogModeEnableStatus, which runs on Loaded, so the caller has to set it
        /// before the window loads to affect which controls are visible.
        /// </summary>
        public int mHardWareSID = 0;
        public HWPad MainWindowhwPad = null;

        /// <summary>
        /// Created lazily in PreviewBorder_Loaded; while it is null, the redraw handlers do
        /// nothing.
        /// </summary>
        private WritingPadHost writingPadHost;

        private delegate void NoArgDelegate();


        #region Point[] IDS_NEW_R9 and  IDS_SIGN_V5
        /// <summary>
        /// Values are read in pairs as x, y in order; the negative pairs are kept as points too and
        /// go to the pad unchanged.
        /// </summary>
        private readonly int[] foreverArray = { 94,26,96,28,98,29,100,30,101,31, -1 ,-1,
                                            71,66,73,66,75,65,77,65,79,65,83,64,89,63,94,62,97,62,98,62,99,63,100,64,101,65,
                                            100,66,100,69,100,76,100,82,100,88,100,94,100,101,100,108,100,115,100,121,100,126,100,131,
                                            100,136,100,141,100,146,100,151,100,155,100,159,99,163,99,165,98,168,97,171,96,173,95,175,
                                            94,177,93,178,92,179,91,179,90,178,89,177,87,175,74,165,
                                            -1,-1,31,103,32,103,34,102,36,102,39,102,43,101,47,100,52,99,58,98,62,98,65,97,67,97,69,96,
                                            71,96,73,98,75,100,74,102,73,104,72,106,71,108,69,111,66,115,64,119,59,125,56,130,51,136,46,141,
                                            41,146,25,155,
                                            -1, -1,146,61,144,63,142,65,140,68,136,72,131,77,125,82,118,88,110,93,101,96,
                                            -1,-1,102,98,104,100,106,102,108,105,110,107,112,110,114,112,116,115,118,117,120,120,
                                            122,122,124,125,126,127,128,129,130,131,132,133,134,135,136,137,138,139,140,141,142,143,144,145,145,146,146,147,147,
                                            147,148,148,149,149,150,150,151,151,153,152,155,153,157,153,159,153,162,153,169,153,179,153,
                                            -1,-1,
                                            -2,-2 };
        #endregion

        /// <summary>
        /// Offset handed to the pad with the points on every draw.
        /// </summary>
        private Util.POINT ptOffset = new Util.POINT(10, -5);

        public ConfigDialog()
        {
            MyTracer.WriteLine("ConfigDialog InitializeComponent...");
            // Named controls such as the recognition check boxes exist only after this call, so
            // every use of them below has to come after it.
            InitializeComponent();
            MyTracer.WriteLine("ConfigDialog InitializeComponent...done");
            // Pairs the flat table: a table of 6 values gives 3 points, read at i = 0, 2 and 4;
            // with an odd length the last value would be dropped.
            ptArray = new Util.POINT[foreverArray.Length / 2];
            int j = 0;
            for (int i = 0; i < foreverArray.Length - 1; i += 2)
            {
                Util.POINT p = new Util.POINT(foreverArray[i], foreverArray[i + 1]);
                ptArray[j++] = p;
            }

            VersionFile VersionFile = (VersionFile)this.FindResource("VersionFile");
            // Hides the auto-update tab when the version text contains a given marker.
            if (PathManager.GetVersion("").Contains("Lanrobex"))
            {
                autoupdateTabItem.Visibility = Visibility.Collapsed;
            }


            allRecogModeCheckBox[0] = checkRecogChinese;
            allRecogModeCheckBox[1] = checkRecogEnglish;
            allRecogModeCheckBox[2] = checkRecogNumber;
            allRecogModeCheckBox[3] = checkRecogSymbol;
            allRecogModeCheckBox[4] = checkRecogJapanese;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs here rather than in the constructor so that mHardWareSID and mPowerAmount, set
            // by the caller after construction, are already in place.
            RefreshRecogModeEnableStatus();

            // The native handle is taken here because the window has one by the time Loaded fires.
            Util.SetTopMost(new WindowInteropHelper(this).Handle);
        }

        /// <summary>
        /// When exactly one mode is checked, that box is disabled so the last mode cannot be
        /// unchecked; with any other count, no enabled state is changed here, and
        /// checkRecogMode_Click re-enables them. The hardware controls are collapsed first on every
        /// call and then shown again by ID.
        /// </summary>
        private void RefreshRecogModeEnableStatus()
        {
            MyTracer.WriteLine("RefreshRecogModeEnableStatus...");
            int count = 0;
            foreach (var checkbox in allRecogModeCheckBox)
            {
                if (checkbox.IsChecked == true) count++;
            }
            if (count == 1)
            {
                foreach (var checkbox in allRecogModeCheckBox)
                {
                    if (checkbox.IsChecked == true) checkbox.IsEnabled = false;
                }
            }

            // 手写板验证相关内容设置为不可见
            RadioButtonForRF.Visibility = Visibility.Collapsed;
            // Every battery image is collapsed first so at most one stays visible after the ID 22
            // branch below.
            BatteryImg100.Visibility = Visibility.Collapsed;
            BatteryImg80.Visibility = Visibility.Collapsed;
            BatteryImg60.Visibility = Visibility.Collapsed;
            BatteryImg40.Visibility = Visibility.Collapsed;
            BatteryImg20.Visibility = Visibility.Collapsed;

            #region ID对应设置勾上
            if (mHardWareSID == 9 || mHardWareSID == 0) // RC-927-IDP-01 v2.0  无线精英 v1.5.4  上一版无线精英 v1.5.4 漏掉了该ID
            {
                groupBox11.Visibility = Visibility.Visible;
            }
            #endregion
            if (mHardWareSID == 7) // RF Mode only
            {
                RadioButtonForFreeMode.Visibility = Visibility.Collapsed;
                RFVirtualBtn.Visibility = Visibility.Visible;
                RadioButtonForRF.Visibility = Visibility.Visible;
            }
            if (mHardWareSID == 22)//M1 
            {
                RadioButtonForFreeMode.Visibility = Visibility.Collapsed;
                RFVirtualBtn.Visibility = Visibility.Visible;
                RadioButtonForRF.Visibility = Visibility.Visible;
                BtnMapHardWare.Visibility = Visibility.Visible;

                // Thresholds are strict: a level of 80 fails the first test and shows
                // BatteryImg80, 20 falls through to BatteryImg20, and so does any negative value.
                if (mPowerAmount > 80)
                {
                    BatteryImg100.Visibility = Visibility.Visible;
                    BatteryImg100.ToolTip = mPowerAmount.ToString() + "%";
                }
                else if (mPowerAmount > 60)
                {
                    BatteryImg80.Visibility = Visibility.Visible;
                    BatteryImg80.ToolTip = mPowerAmount.ToString() + "%";
                }
                else if (mPowerAmount > 40)
                {
                    BatteryImg60.Visibility = Visibility.Visible;
                    BatteryImg60.ToolTip = mPowerAmount.ToString() + "%";
                }
                else if (mPowerAmount > 20)
                {
                    BatteryImg40.Visibility = Visibility.Visible;
                    BatteryImg40.ToolTip = mPowerAmount.ToString() + "%";
                }
                else
                {
                    BatteryImg20.Visibility = Visibility.Visible;
                    BatteryImg20.ToolTip = mPowerAmount.ToString() + "%";
                }
            }
            MyTracer.WriteLine("RefreshRecogModeEnableStatus...done");
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Hides the window through a native call before applying, so it is already off screen
            // while the settings are copied, saved and applied.
            Util.ShowWindow(new WindowInteropHelper(this).Handle, Util.ShowWindowCommands.Hide);
            ApplyButton_Click(sender, e);
            DialogResult = true;
        }

        /// <summary>
        /// Depth-first walk of the logical tree: the first node with a validation error gets
        /// keyboard focus and makes the whole result false; otherwise every DependencyObject child
        /// is checked the same way.
        /// </summary>
        private bool IsValid(DependencyObject node)
        {
            if (node != null && Validation.GetHasError(node))
            {
                if (node is IInputElement) Keyboard.Focus((IInputElement)node);
                return false;
            }
            foreach (object subnode in System.Windows.LogicalTreeHelper.GetChildren(node))
            {
                if (subnode is DependencyObject)
                {
                    if (IsValid((DependencyObject)subnode) == false) return false;
                }
            }
            return true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Refreshes the language-change notice in the dialog's UI language, then clears one
        /// engine-specific flag depending on which engine is chosen. Any exception is logged and
        /// swallowed, so the check change stands.
        /// </summary>
        private void RecogKernel_Checked(object sender, RoutedEventArgs e)
        {
            MyTracer.WriteLine("RecogKernel_Checked...");
            try
            {
                PPI18N LangInfo = (PPI18N)this.FindResource("Lang");
                PPMLang PPMLang = new PPMLang();
                AllConfig tmpDlgConfig = (AllConfig)this.FindResource("DlgConfig");
                string strTmp = PPMLang.GetStringByLang((PPMLang.Lang)tmpDlgConfig.UILang,
                    PPMLang.StrID.IDS_UILANG_CHANGE_NOTIFY_SENTENCE);
                LangInfo.UILang_ChangeNotifySentence = strTmp;

                if (tmpDlgConfig.RecogEngine == (int)AllConfig.RecognitionEngineEnum.ShenZhou)
                {
                    tmpDlgConfig.TurnOnFullUnicode = false;
                }
                if (tmpDlgConfig.RecogEngine == (int)AllConfig.RecognitionEngineEnum.HanKang)
                {
                    tmpDlgConfig.TurnOnHK = false;
                }
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine(ex.Message);
                MyTracer.WriteLine(ex.StackTrace);
            }
            MyTracer.WriteLine("RecogKernel_Checked...done");
        }

        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            MyTracer.WriteLine("ApplyButton_Click");
            AllConfig tmpDlgConfig = (AllConfig)this.FindResource("DlgConfig");
            AllConfig AllConfig = (AllConfig)this.FindResource("AllConfig");

            // DlgConfig is the working copy bound to the controls; its values are copied onto the
            // AllConfig resource here and then saved.
            ObjectCopier.CopyProperties(tmpDlgConfig, AllConfig); // 复制配置
            UserDataUtil.Save(tmpDlgConfig);
            ((MainWindow)this.Owner).ApplySettings(tmpDlgConfig);
            ApplyLang();
        }

        private void btnCheckUpdateNow_Click(object sender, RoutedEventArgs e)
        {
            AutoUpdater.CheckNow();
        }


        private void ApplyLang()
        {
            PPI18N LangInfo = (PPI18N)this.FindResource("Lang");
        }


        private void PreviewBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void PreviewBorder_Loaded(object sender, RoutedEventArgs e)
        {
            // Guards against a zero-sized border and against a second Loaded event creating a
            // second host.
            if (PreviewBorder.ActualWidth > 0 && PreviewBorder.ActualHeight > 0 && writingPadHost == null)
            {
                MyTracer.WriteLine("new WritingPadHost...");
                writingPadHost = new WritingPadHost(PreviewBorder.ActualWidth,
                    PreviewBorder.ActualHeight, 2, Util.RGB(255, 255, 255), "");
                PreviewBorder.Child = writingPadHost;
                AllConfig tmpDlgConfig = (AllConfig)this.FindResource("DlgConfig");
                // The pen is set before the first draw so the sample uses the configured pen type
                // and style.
                writingPadHost.SetPen((PPWRCTRL.PPPenType)tmpDlgConfig.PenType, tmpDlgConfig.penStyle);
                writingPadHost.PaintWord(ptArray, ptOffset);
                MyTracer.WriteLine("new WritingPadHost Done");
            }
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens the hyperlink's target URI by starting a process with it; marking the event
            // handled stops further handling of the navigation.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(((System.Windows.Documents.Hyperlink)sender).NavigateUri.ToString()));
            e.Handled = true;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (writingPadHost != null)
            {
                // Queued at Background priority rather than called inline, so the redraw runs
                // after the current selection event has finished.
                writingPadHost.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new NoArgDelegate(PaintWord));
            }
        }

        private void InkDiffSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (writingPadHost != null)
            {
                writingPadHost.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new NoArgDelegate(PaintWord));
            }
        }

        private void rbPenStyle_Checked(object sender, RoutedEventArgs e)
        {
            MyTracer.WriteLine("rbPenStyle_Checked...");
            try
            {
                // The null checks cover Checked firing while the XAML is still loading, when the
                // color combo boxes may not exist yet.
                if (sender == rbSingleColor)
                {
                    if (cbSingleColor != null)
                        cbSingleColor.Visibility = Visibility.Visible;
                    if (cbMultiColor != null)
                        cbMultiColor.Visibility = Visibility.Collapsed;
                }
                else if (sender == rbMultiColor)
                {
                    if (cbMultiColor != null)
                        cbMultiColor.Visibility = Visibility.Visible;
                    if (cbSingleColor != null)
                        cbSingleColor.Visibility = Visibility.Collapsed;
                }

                if (writingPadHost != null)
                {
                    writingPadHost.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new NoArgDelegate(PaintWord));
                }
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine(ex.Message);
                MyTracer.WriteLine(ex.StackTrace);
            }
            MyTracer.WriteLine("rbPenStyle_Checked...done");
        }

        /// <summary>
        /// Clears the canvas first so strokes from the previous pen do not stay under the new ones,
        /// then draws again with the values now in DlgConfig.
        /// </summary>
        private void PaintWord()
        {
            AllConfig tmpDlgConfig = (AllConfig)this.FindResource("DlgConfig");
            writingPadHost.ClearCanvas();
            writingPadHost.SetPen((PPWRCTRL.PPPenType)tmpDlgConfig.PenType, tmpDlgConfig.penStyle);
            writingPadHost.PaintWord(ptArray, ptOffset);
        }

        private void btnPadAdjustment_Click(object sender, RoutedEventArgs e)
        {
            // Uses the application's main window rather than Owner; nothing happens when it has no
            // pad.
            MainWindow window = (MainWindow)System.Windows.Application.Current.MainWindow;
            if (window.hwPad != null)
            {
                window.hwPad.Adjustment();
            }
        }

        private void chkHelpTip_Click(object sender, RoutedEventArgs e)
        {
            if (chkHelpTip.IsChecked == true)
            {
                Cursor = System.Windows.Input.Cursors.Help;
            }
            else
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        private void btnIDMatch_Click(object sender, RoutedEventArgs e)
        {
            ID_Match ID_Match = new ID_Match();
            ID_Match.ShowDialog();
        }

        private void checkRecogMode_Click(object sender, RoutedEventArgs e)
        {
            // Checking any mode makes all boxes editable again, since at least two are now
            // checked; unchecking one hands the decision back to the single-checked rule.
            if (((CheckBox)sender).IsChecked == true)
            {
                foreach (var checkbox in allRecogModeCheckBox)
                {
                    checkbox.IsEnabled = true;
                }
            }
            else
            {
                RefreshRecogModeEnableStatus();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancels the close and hides the window instead, keeping the instance and its
            // controls alive for the next time it is shown.
            e.Cancel = true;
            Visibility = Visibility.Hidden;
        }

        private void BtnMapHardWare_Click(object sender, RoutedEventArgs e)
        {
            MapHardWareDlg MapHardWareDlg = new MapHardWareDlg();
            MapHardWareDlg.Owner = this;
            // Passes along the pad reference set on this dialog; the result of ShowDialog is not
            // used.
            MapHardWareDlg.MainWindowhwPad = MainWindowhwPad;
            var ret = MapHardWareDlg.ShowDialog();
            return;
        }
    }
}
