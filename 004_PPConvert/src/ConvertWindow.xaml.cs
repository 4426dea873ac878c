/*
 * Runs a modal progress dialog that either packs a user's data files into a password-protected zip
 * archive or unpacks such an archive and passes the result to the LoadDll conversion call. The
 * caller sets the public fields (direction flag, archive path, parent window, position, language
 * object) before showing it, and OnSourceInitialized then chooses export, import or a multi-user
 * backup loop. Packing and unpacking run on a BackgroundWorker. Its completion handler either ends
 * the dialog, moves on to the next user, or starts the conversion. Conversion progress arrives as
 * a registered window message handled in WndProc, which closes the dialog at 100.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Windows.Interop;
using System.Windows.Controls;

namespace PPConvert
{
    /// <summary>
    /// Interaction logic for ConvertWindow.xaml
    /// </summary>
    public partial class ConvertWindow : Window
    {
        private MyTraceListener m_cDebug;
        private App AppMain;
        public const int RTN_LEARN_FILE_ERROR = 1001;
        private LoadDll m_LoadDll;
        private MessageBoxExtend MsgClass;
        /// <summary>
        /// Chooses the direction: true packs files into an archive and false unpacks one. The
        /// completion handler branches on it, and ExportSource and ImportSource set it again.
        /// </summary>
        public bool m_IsZip = false;
        public string m_strPath;
        private BackgroundWorker backgroundWorker;
        private ConvertPath m_stConvert;
        private string[][] m_strTargetPath; 
        private string[] m_strAIFile; 
        private string[] m_strLearnLrnFile; 
        private string[] m_strLearnInkFile; 
        private string[] m_strPhraseUser; 
        private string[] m_strPhraseRank;
        private string[] m_strVersion;
        /// <summary>
        /// Id of the registered message through which progress values and learn-file errors arrive;
        /// WndProc compares against it.
        /// </summary>
        private uint m_uRegisterMsg;
        private LoadDll.ConvertParameter stParameter;
        public double m_dLeft = 0.0;
        public double m_dTop = 0.0;
        public Window m_winParent;
        public PPMLang LangClass;
        /// <summary>
        /// Index of the last user and of the current user in a backup run. Both stay 0 for a single
        /// export, so its first completion ends the dialog.
        /// </summary>
        public int m_nTotalIdx = 0;
        public int m_nCurrentIdx = 0;

        string m_strErrorMeg = "";
        private long MB_OK = 0x00000000L;
        /// <summary>
        /// Share of the import bar given to unpacking: ImportSource sets the maximum to 25*4 = 100,
        /// unpacking fills up to 25, and values from WndProc carry it on to 100.
        /// </summary>
        private int m_nUzipProgress = 25;
        private System.Windows.Interop.HwndSource source;

        //Message
        public string m_strSuccess = "";
        public string m_strFail= "";
        public string m_strUser= "";

        public ConvertWindow()
        {
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            AppMain = (App)App.Current;
            m_cDebug = AppMain.m_cDebug;
            m_LoadDll = new LoadDll();
            m_stConvert = AppMain.m_AppConvert;
            backgroundWorker = (BackgroundWorker)this.FindResource("backgroundWorker");
            // Each target setting holds several paths joined by '*', so splitting gives one array
            // per group.
            m_strAIFile = m_stConvert.g_stTarget.strAI_rec.Split('*');
            m_strLearnLrnFile = m_stConvert.g_stTarget.strLearn_lrn.Split('*');
            m_strLearnInkFile = m_stConvert.g_stTarget.strLearn_Ink.Split('*');
            m_strPhraseUser = m_stConvert.g_stTarget.strUserPhrase_UserData.Split('*');
            m_strPhraseRank = m_stConvert.g_stTarget.strUserPhrase_RankDB.Split('*');

            MsgClass = new MessageBoxExtend();
            MsgClass.SetMsgLang(AppMain.strLang);
            if (AppMain.m_strStyle.Contains("epaper"))
            {
                this.Background = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Colors.Transparent);
                ePaperBorder.Background = (System.Windows.Media.Brush)AppMain.FindResource("ePaper_background");
            }

            m_strVersion = new string[1];
            m_strVersion[0] = m_stConvert.m_strVersionFullPath;
            // The six groups keep a fixed order, and the version file path always comes last;
            // ZipFiles creates that file before packing.
            m_strTargetPath = new string[][] 
                { m_strAIFile, m_strLearnLrnFile, m_strLearnInkFile, m_strPhraseUser, m_strPhraseRank, m_strVersion };
            // Registering the same name in another process returns the same id, so messages posted
            // under that name reach WndProc.
            m_uRegisterMsg = win32api.RegisterWindowMessage("CONVERT_PROGRESS_UPDATE_V8");
            stParameter = new LoadDll.ConvertParameter();
            

        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            System.Windows.Interop.WindowInteropHelper mainWindow = new System.Windows.Interop.WindowInteropHelper(this);
            source = System.Windows.Interop.HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle);
            source.AddHook(WndProc);
            // LangClass, and later m_winParent, are caller-set fields that must be assigned before
            // the window is shown.
            LangClass.ConvertWindowLang(this);
            // The position from m_dLeft and m_dTop applies only outside backup and restore runs;
            // those keep the default placement.
            if (AppMain.m_IsBackupMode == false && AppMain.m_IsRestoreMode == false)
            {
                this.Left = m_dLeft;
                this.Top = m_dTop;
                    
            }
            if (AppMain.m_IsBackupMode == false)
            {

                if (m_IsZip)
                {
                    UserDataShow.Text = m_strUser +" "+ System.Environment.UserName;
                    ExportSource(m_strTargetPath, m_strPath);
                }
                else
                {
                    UserDataShow.Text = m_strUser + " " + System.Environment.UserName;
                    ImportSource(m_strPath);
                }
            }
            else
            {
                // Backup mode ignores m_IsZip and m_strPath and exports every user in turn,
                // starting with index 0.
                MultiExport(0);
            }
        }
        

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // wParam carries either the learn-file error code 1001 or a progress value; any other
            // message passes through unchanged.
            if (msg == m_uRegisterMsg)
            {
                if ((int)wParam == RTN_LEARN_FILE_ERROR)
                {
                    m_stConvert.DeleteUnzipFile();
                    MsgClass.MessageBoxEx(source.Handle, m_strFail + "\nErrorCode:LEARN_FILE_ERROR", "Convert", MB_OK);
                    m_winParent.Visibility = Visibility.Visible;
                    this.DialogResult = true;
                }
                else
                {
                    // Values above 25 continue the bar that unpacking filled to 25, and a value of
                    // 100 means the conversion has finished.
                    progressBar.Value = (long)wParam;

                    if (((IntPtr)wParam).ToInt32() == 100)
                    {
                        m_stConvert.DeleteUnzipFile();
                        if (!AppMain.m_IsRestoreMode)
                        {
                            MsgClass.MessageBoxEx(source.Handle, m_strSuccess, "",MB_OK);
                        }
                        m_winParent.Visibility = Visibility.Visible;
                        this.DialogResult = true;
                    }
                }

            }
            return IntPtr.Zero;

        }
        /// <summary>
        /// Exports one user of a multi-user backup, and the completion handler calls it again with
        /// the next index until m_nTotalIdx is done. The local arrays leave the constructor's
        /// single-target fields untouched, while every user shares the version file group.
        /// </summary>
        private void MultiExport(int n_idx)
        {
            int nTotalUserNum = m_stConvert.m_nMultiTargetCount;
            m_nTotalIdx = nTotalUserNum - 1;
            UserDataShow.Text = m_strUser +" "+ m_stConvert.m_strMultiUsereName[n_idx];
            m_nCurrentIdx = n_idx;
            string[] m_strAIFile = m_stConvert.g_stMultiTarget[n_idx].strAI_rec.Split('*');
            string[] m_strLearnLrnFile = m_stConvert.g_stMultiTarget[n_idx].strLearn_lrn.Split('*');
            string[] m_strLearnInkFile = m_stConvert.g_stMultiTarget[n_idx].strLearn_Ink.Split('*');
            string[] m_strPhraseUser = m_stConvert.g_stMultiTarget[n_idx].strUserPhrase_UserData.Split('*');
            string[] m_strPhraseRank = m_stConvert.g_stMultiTarget[n_idx].strUserPhrase_RankDB.Split('*');

            string[][] m_strTargetPath = new string[][] 
                { m_strAIFile, m_strLearnLrnFile, m_strLearnInkFile, m_strPhraseUser, m_strPhraseRank, m_strVersion };

            ExportSource(m_strTargetPath, m_stConvert.m_strMultiBackPath[n_idx]);


        }

        /// <summary>
        /// The bar maximum is the number of listed paths, counted before checking whether the files
        /// exist. For groups holding 2, 1, 1, 1, 1 and 1 paths it is 7.
        /// </summary>
        private void ExportSource(string[][] strTargetPath, string strFilePath)
        {
            int nLearnFileCount = 0;
            for (int i = 0; i < strTargetPath.Length; i++)
            {
                nLearnFileCount += strTargetPath[i].Length;
            }

            m_IsZip = true;
            ZipParamater Parm = new ZipParamater(strTargetPath, "", strFilePath, "123456", true);
            progressBar.Maximum = nLearnFileCount;
            // RunWorkerAsync throws InvalidOperationException while the worker is busy.
            // MultiExport reaches it again only from the completion handler, after the previous
            // run has ended.
            backgroundWorker.RunWorkerAsync(Parm);
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ZipParamater Parm = (ZipParamater)e.Argument; 
            if (Parm.bZip)
            {
                ZipFiles(Parm.strZipSrc, Parm.DestFilePath, Parm.Password, backgroundWorker);
            }
            else
            {
                UnZipFiles(Parm.strUnzipSrc, Parm.DestFilePath, Parm.Password, backgroundWorker);
            }
            // ZipFiles and UnZipFiles store a message in m_strErrorMeg before requesting
            // cancellation, so a cancelled result here means a failure that the completion handler
            // reports.
            if (backgroundWorker.CancellationPending == true)
            {
                e.Cancel = true;
                return;
            }

        }

        private void backgroundWorker_RunWorkerCompleted(object sender,RunWorkerCompletedEventArgs e) 
        { 
            // A cancelled run shows the stored message and closes the dialog without setting
            // DialogResult.
            if (e.Cancelled == true) 
            {
                progressBar.Value = 0;
                this.Visibility = Visibility.Hidden;
                MsgClass.MessageBoxEx(source.Handle, m_strErrorMeg, "", MB_OK); 
                this.Close(); 
                
            } 
            else if (e.Error != null) 
            { 
                // A worker exception, such as a backup folder that cannot be created, ends the
                // dialog with its message and gives the parent back.
                progressBar.Value = 0;
                this.Visibility = Visibility.Hidden;
                MsgClass.MessageBoxEx(source.Handle, e.Error.Message, "", MB_OK);
                m_winParent.Visibility = Visibility.Visible;
                this.DialogResult = false;
            } 
            else 
            {
                // After packing, the last user ends the dialog; otherwise the bar is reset and the
                // next user starts.
                if (m_IsZip)
                {
                    if (m_nCurrentIdx == m_nTotalIdx)
                    {
                        if (!AppMain.m_IsBackupMode)
                        {
                            MsgClass.MessageBoxEx(source.Handle, m_strSuccess,  "",MB_OK | 0x00001000L);
                        }
                        m_winParent.Visibility = Visibility.Visible;
                        this.DialogResult = true;
                    }
                    else
                    {
                        progressBar.Value = 0;
                        m_nCurrentIdx++;
                        MultiExport(m_nCurrentIdx);
                    }
                }
                else
                {
                    
                    // When the call succeeds nothing more happens here: progress arrives through
                    // WndProc, which closes the dialog at 100.
                    stParameter.IsAIConvert = false;
                    stParameter.IsAppend = true;
                    stParameter.IsLearnConvert = true;
                    stParameter.IsProgressBar = false;
                    stParameter.IsUserPhraseConvert = true;
                    stParameter.nConvertModel = (int)ConvertModel.NewToNew;
                    // A conversion the component refuses sends no progress: its status is shown and
                    // the dialog ends, as on a learn-file error.
                    Int32 nStatus = m_LoadDll.ConvertALLData(ref m_stConvert.g_stSource, ref m_stConvert.g_stTarget, stParameter);
                    if (nStatus != LoadDll.m_nRTN_SUCCESS)
                    {
                        m_stConvert.DeleteUnzipFile();
                        MsgClass.MessageBoxEx(source.Handle, m_strFail + "\nErrorCode:" + nStatus, "Convert", MB_OK);
                        m_winParent.Visibility = Visibility.Visible;
                        // Deferred so DialogResult is set after this handler returns; the
                        // IsVisible check skips it if the window has already closed by then.
                        Dispatcher.BeginInvoke(new Action(() => { if (IsVisible) DialogResult = false; }));
                    }
                }
            }
            
            


        }

        private void ZipFiles(string[][] strSource, string destinationFileName, string password, BackgroundWorker backgroundWorker)
        {

            Path.GetDirectoryName(strSource[0][0]);
            // FileMode.Create replaces any existing archive at the destination.
            ICSharpCode.SharpZipLib.Zip.ZipOutputStream s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(new System.IO.FileStream(destinationFileName, System.IO.FileMode.Create));
            // The version file must exist while packing, because its path is the last group in
            // strSource; it is deleted again after a full pass.
            m_stConvert.CreateVersionFile();
            s.SetLevel(0); // 0 - store only to 9 - means best compression
            bool IsCrypted = false;
            if (password != null && password.Length > 0)
            {
                s.Password = password;
                IsCrypted = true;
            }

            int nCount = 1;
            for (int i = 0; i < strSource.Length; i++) 
            {
                foreach (string file in strSource[i]) 
                {
                    // Counts every listed path, including missing ones, so the bar jumps past
                    // skipped files. Because the count starts at 1, the first stored file reports
                    // 2.
                    nCount++;
                    if (File.Exists(file))
                    {
                        // Entries keep only the file name, so folders are dropped and UnZipFiles
                        // writes every file into one directory.
                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.GetFileName(file));

                        // A file that fails to open or copy is logged and ends the backup as a
                        // failure with its message, as an unpacking error does; its stream is
                        // closed either way.
                        Stream fs = null;
                        try
                        {
                            fs = new FileStream(file, FileMode.Open, FileAccess.Read);

                            entry.ExternalFileAttributes = (int)FileAttributes.Normal;
                            entry.IsCrypted = IsCrypted;
                            entry.CompressionMethod = ICSharpCode.SharpZipLib.Zip.CompressionMethod.Deflated;

                            s.PutNextEntry(entry);
                            CopyStream(fs, s, backgroundWorker);

                            s.CloseEntry();
                        }
                        catch (Exception er)
                        {
                            m_cDebug.WriteLine(er.Message);
                            m_strErrorMeg = er.Message;
                            backgroundWorker.CancelAsync();
                        }
                        finally
                        {
                            if (fs != null) fs.Close();
                        }

                        // Finishing the stream on cancellation writes the zip's central directory,
                        // so the partial archive is still a closed zip file.
                        if (backgroundWorker.CancellationPending == true)
                        {
                            s.Finish();
                            s.Close();
                            return;
                        }
                        if (backgroundWorker.WorkerReportsProgress)
                        {
                            backgroundWorker.ReportProgress(nCount);
                        }
                    }
                }//foreach (string file in strSource[i])
                
            }
            m_stConvert.DeleteVersionFile();

            s.Finish(); 
            s.Close();
        }

        private void UnZipFiles(string SrcFile, string DstDirectory, string password, BackgroundWorker backgroundWorker)
        {
            System.IO.FileStream ostream = null;
            ICSharpCode.SharpZipLib.Zip.ZipInputStream istream = null;
            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = null;
            // The directory is created before the archive is opened, so it exists even if opening
            // fails.
            if (!System.IO.Directory.Exists(DstDirectory))
                System.IO.Directory.CreateDirectory(DstDirectory);
            try
            {   // open the file and retrieve the first file inside the zip
                ostream = new System.IO.FileStream(SrcFile, FileMode.Open, FileAccess.Read);
                istream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(ostream);
                istream.Password = password;

                entry = istream.GetNextEntry();
            }
            catch (Exception sEr)
            {
                if (ostream != null)
                    ostream.Close();
                if (istream != null)
                    istream.Close();
                
                m_strErrorMeg = sEr.Message;
                backgroundWorker.CancelAsync(); 
                return;
            }
            // Each entry adds 2 and is reported only while the count stays at or below 25. With 5
            // entries the bar shows 2, 4, 6, 8 and 10, then 25 after the loop; from the 13th entry
            // (26) on, nothing is reported.
            int nCount = 0;
            while (entry != null)
            {
                System.IO.FileStream outfs = null; 

                int buffSize = 4096;
                nCount = nCount + 2;
                try
                {
                    string strOutFile = DstDirectory + "\\" + entry.Name;
                    // Entries whose names resolve outside the import directory, such as names
                    // containing '..', are skipped without being written.
                    if (!IsInsideDirectory(DstDirectory, strOutFile))
                    {
                        entry = istream.GetNextEntry();
                        continue;
                    }
                    outfs = new System.IO.FileStream(strOutFile, System.IO.FileMode.Create, System.IO.FileAccess.Write);

                    int size;
                    byte[] data = new byte[buffSize];
                    do
                    {
                        // The last Read returns 0 and writes nothing, which ends the loop at the
                        // end of the entry.
                        size = istream.Read(data, 0, data.Length);
                        outfs.Write(data, 0, size);
                    } while (size > 0);

                    entry = istream.GetNextEntry();
                    if (nCount <= m_nUzipProgress)
                    {
                        backgroundWorker.ReportProgress(nCount); 
                    }

                }
                catch (Exception myEr)
                {
                    // Clearing entry makes continue leave the loop, so one failed entry stops the
                    // whole unpack.
                    entry = null;
                    m_strErrorMeg = myEr.Message;
                    backgroundWorker.CancelAsync(); 
                    continue;
                }
                finally
                {
                    if (outfs != null)
                        outfs.Close();
                }//end of try
            }//end of while
            // Moves the bar to 25 even after a failure, before the completion handler runs.
            backgroundWorker.ReportProgress(m_nUzipProgress); 
            ostream.Close();
            istream.Close();
        }

        private static bool IsInsideDirectory(string strBase, string strPath)
        {
            // Trimming and then appending exactly one separator keeps a sibling such as C:\data2
            // from matching the base C:\data. GetFullPath resolves '..' segments first, and the
            // comparison ignores case.
            string strFullBase = Path.GetFullPath(strBase).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            return Path.GetFullPath(strPath).StartsWith(strFullBase, StringComparison.OrdinalIgnoreCase);
        }
        

        public void ImportSource(string strFilePath)
        {
            // Unpacks into m_strImportDirectory; the bar maximum of 100 covers unpacking (up to
            // 25) and the progress later sent to WndProc.
            ZipParamater Parm = new ZipParamater(null, strFilePath, m_stConvert.m_strImportDirectory, "123456", false);
            progressBar.Maximum = m_nUzipProgress*4;
            m_IsZip = false;
            backgroundWorker.RunWorkerAsync(Parm);
        }
        
        public void CopyStream(Stream source, Stream destination, BackgroundWorker backgroundWorker)
        {
            // Copies in 512 KB chunks (0x80000 bytes) and stops early when cancellation is
            // pending, which leaves the current entry partly written.
            const int bufSize = 0x80000;
            byte[] buf = new byte[bufSize];
            int bytesRead = 0;
            while ((bytesRead = source.Read(buf, 0, bufSize)) > 0 &&
                !backgroundWorker.CancellationPending)
                destination.Write(buf, 0, bytesRead);
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) 
        { 
             // ProgressPercentage here holds the raw count passed to ReportProgress, not a
             // percentage.
             progressBar.Value = e.ProgressPercentage; 
        
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the user move the window by holding the left mouse button on it.
            DragMove(); 
        }
    }
}
