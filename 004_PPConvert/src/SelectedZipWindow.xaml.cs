/*
 * Offers export to and import from a .pdat file and hands each job to a modal ConvertWindow.
 * Before a job it broadcasts the registered message CONVERT_AP_ACTION_V8 with wParam 1. On closing
 * it broadcasts 2 and then 0 if a job ran, or only 0 otherwise. In backup or restore mode, both
 * flags set on App, the constructor hides the window and runs export or import at once without a
 * file dialog; restore takes its path from App.m_AppConvert.m_strRestorePath. After an interactive
 * job the window shows again so another job can be chosen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Forms;

namespace PPConvert
{
    /// <summary>
    /// Interaction logic for SelectedZipWindow.xaml
    /// </summary>
    public partial class SelectedZipWindow : Window
    {
        public PPMLang LangClass;        
        /// <summary>
        /// Any process that registers the same string receives the broadcasts sent below under this
        /// id.
        /// </summary>
        private uint m_uAPMsg;
        /// <summary>
        /// Set once any conversion window has run; it decides whether the closing broadcast
        /// includes wParam 2.
        /// </summary>
        private bool IsReload;
        private App AppMain;

        public SelectedZipWindow()
        {
            InitializeComponent();
            AppMain = (App)App.Current;
            LangClass = new PPMLang();
            LangClass.SetAPLang(AppMain.strLang);
            LangClass.SetSelectedZipLang(this);
            m_uAPMsg = win32api.RegisterWindowMessage("CONVERT_AP_ACTION_V8");
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            if (AppMain.m_strStyle.Contains("epaper"))
            {
                this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
                ePaperBorder.Background = (System.Windows.Media.Brush)AppMain.FindResource("ePaper_background");
                btnEnd.Style = (Style)this.FindResource("ePaper_InformButton");
                btnImport.Style = (Style)this.FindResource("ePaper_InformButton");
                btnExport.Style = (Style)this.FindResource("ePaper_InformButton");
                this.Height = 228;
                btnExport.Margin = new Thickness(0,45,0,0);
                btnImport.Margin = new Thickness(0,24,0,0);
                btnEnd.Margin = new Thickness(0,3,0,0);
                btnExport.Width = 150;
                btnImport.Width = 150;
                btnEnd.Width = 150;
                btnExport.Height = 28;
                btnImport.Height = 28;
                btnEnd.Height = 28;                                
            }      
            // Both modes start their job from inside the constructor, before the window is ever
            // shown. The file dialogs are skipped because each handler checks the mode flag again.
            if (AppMain.m_IsBackupMode)
            {
                this.Visibility = Visibility.Hidden;
                ExportSource(null, null);
            }
            if( AppMain.m_IsRestoreMode)
            {
                this.Visibility = Visibility.Hidden;
                ImportSource(null, null);
                return;
            }            
        }
        
        private void ExportSource(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialogSource = new SaveFileDialog();
            // In backup mode no dialog is shown, and FileName is passed on as the dialog holds it.
            if( !AppMain.m_IsBackupMode)
            {
                dialogSource.Filter = @"Sollano(*.pdat)|*.pdat";
                if (dialogSource.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
            }
            
            // wParam 1 announces the job. The timeout 0x0064 is 100 ms, so the broadcast waits at
            // most that long on each top-level window.
            win32api.SendMessageTimeout(win32api.HWND_BROADCAST, m_uAPMsg, 0x01, 0, win32api.SMTO_NORMAL, 0x0064, 0);
            InitialConvertWin(true, dialogSource.FileName);
            IsReload = true;
            if( AppMain.m_IsBackupMode)
            {
                Close();
                return;
            }
            // InitialConvertWin hid the window; it becomes visible again here for the next choice.
            this.Visibility = Visibility.Visible;
            return;
        }

        private void ImportSource(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialogTarget = new OpenFileDialog();
            if (!AppMain.m_IsRestoreMode)
            {
                dialogTarget.Filter = @"Sollano(*.pdat)|*.pdat";
                if (dialogTarget.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
            }
            else
            {
                // Restore mode takes its file from the App path set instead of asking the user.
                dialogTarget.FileName = AppMain.m_AppConvert.m_strRestorePath;
            }
            
            win32api.SendMessageTimeout(win32api.HWND_BROADCAST, m_uAPMsg, 0x01, 0, win32api.SMTO_NORMAL, 0x0064, 0);
            InitialConvertWin(false, dialogTarget.FileName);
            IsReload = true;
            if (AppMain.m_IsRestoreMode)
            {
                // After the import, the whole folder holding the restore file is deleted
                // recursively, then the window closes with the usual broadcasts.
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(dialogTarget.FileName), true);
                // With two null arguments, overload resolution picks the RoutedEventArgs overload
                // as the more specific one, so the broadcasts and Close run.
                Window_Closed(null, null);
                return;
            }
            this.Show();
            return;
        }
        /// <summary>
        /// IsZip is true for export and false for import. In backup or restore mode the conversion
        /// window is centred on screen; otherwise it gets this window's position. This window stays
        /// hidden while ShowDialog blocks, and the caller decides whether it shows again.
        /// </summary>
        public void InitialConvertWin(bool IsZip, string strFilePath)
        {
            ConvertWindow win = new ConvertWindow();
            win.m_winParent = this;
            win.LangClass = LangClass;
            win.m_IsZip = IsZip;
            win.m_strPath = strFilePath;
            if (AppMain.m_IsBackupMode || AppMain.m_IsRestoreMode)
            {
                win.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            else
            {
                win.m_dLeft = this.Left;
                win.m_dTop = this.Top;
            }                
            this.Hide();
            win.ShowDialog();
            win = null;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Closed(object sender, RoutedEventArgs e)
        {
            // Sends 2 then 0 when a job ran, only 0 otherwise, each with the same 100 ms timeout
            // per window.
            if (IsReload)
            {
                win32api.SendMessageTimeout(win32api.HWND_BROADCAST, m_uAPMsg, 0x02, 0, win32api.SMTO_NORMAL, 0x0064, 0);
                win32api.SendMessageTimeout(win32api.HWND_BROADCAST, m_uAPMsg, 0x00, 0, win32api.SMTO_NORMAL, 0x0064, 0);
            }
            else
            {
                win32api.SendMessageTimeout(win32api.HWND_BROADCAST, m_uAPMsg, 0x00, 0, win32api.SMTO_NORMAL, 0x0064, 0);
            }
            Close();
        }
    }
}
