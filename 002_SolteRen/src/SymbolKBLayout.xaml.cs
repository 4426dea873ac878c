/*
 * A WPF user control lays out one of eight symbol groups on 48 keys and pages through any group
 * longer than that. The constructor loads all eight groups from one row of a SQLite table, where
 * each group is stored as a comma-separated string. It also pairs the caption buttons with the
 * groups by array index and picks the highlight brushes. Caption_click and Reset_Function call
 * DynamicLayOut to show page 0 of a group, then PrevPage and NextPage move through that group
 * using the shared nCaptionClickIndex and nCurrentPage. Key clicks send the key's text to the main
 * window, and ViewBoxConstantConverter maps any double to 20.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using SolteRen;


using System.Data.SQLite;
using System.IO;
using System.Windows.Media.Animation;
using System.Windows.Interop;




namespace SolteRen
{  
    /// <summary>
    /// SymbolKBLayout.xaml 的互動邏輯
    /// /// </summary>

    public partial class SymbolKBLayout : UserControl
    {
        /// <summary>
        /// Each group starts as one blank entry and keeps it if the database read fails, so
        /// DynamicLayOut then leaves all 48 keys empty.
        /// </summary>
        private string[] strGraph = { "" };
        private string[] strSquare = { "" };
        private string[] strMath = { "" };
        private string[] strAlphabet = { "" };
        private string[] strHiragana = { "" };
        private string[] strKatakana = { "" };
        private string[] strParentheses = { "" };
        private string[] strGeneral = { "" };
        /// <summary>
        /// Built in the same order as btnSymbolObject, so an index found in Caption_click selects
        /// the matching group.
        /// </summary>
        private string[][] strAllSymbolItem;
        private Button[] btnVkKeyBoardLang;
        private Button[] btnSymbolObject;
        /// <summary>
        /// Index of the selected group, which also marks the caption button that is highlighted.
        /// </summary>
        private int nCaptionClickIndex;
        /// <summary>
        /// Zero-based page within the selected group; page n shows entries n*48 through n*48+47.
        /// </summary>
        private int nCurrentPage;

        /// <summary>
        /// Full-width mode of the symbol keyboard: in symbol mode the space key then types the
        /// ideographic space (MainKBLayout.SpaceClick).
        /// </summary>
        public bool IsUpper { get; set; }

        private System.Windows.Media.Brush g_Checkbrush;
        private System.Windows.Media.Brush g_UnCheckbrush;
       

        

        public SymbolKBLayout()
        {
           
            InitializeComponent();

            

            // The length of this array, 48, is the page size used by every paging calculation.
            btnVkKeyBoardLang = new Button[48] { SymbolVK_1, SymbolVK_2,SymbolVK_3,SymbolVK_4,SymbolVK_5,SymbolVK_6,SymbolVK_7,SymbolVK_8,SymbolVK_9,SymbolVK_10,
                                                  SymbolVK_11,SymbolVK_12,SymbolVK_13,SymbolVK_14,SymbolVK_15,SymbolVK_16,SymbolVK_17,SymbolVK_18,SymbolVK_19,SymbolVK_20,
                                                  SymbolVK_21,SymbolVK_22,SymbolVK_23,SymbolVK_24,SymbolVK_25,SymbolVK_26,SymbolVK_27,SymbolVK_28,SymbolVK_29,SymbolVK_30,
                                                  SymbolVK_31,SymbolVK_32,SymbolVK_33,SymbolVK_34,SymbolVK_35,SymbolVK_36,SymbolVK_37,SymbolVK_38,SymbolVK_39,SymbolVK_40,
                                                  SymbolVK_41,SymbolVK_42,SymbolVK_43,SymbolVK_44,SymbolVK_45,SymbolVK_46,SymbolVK_47,SymbolVK_48}; ;
            btnSymbolObject = new Button[8] { BtnGraph, BtnSqure, BtnMath, BtnAlphabet, BtnHiragana, BtnKatakana, BtnParentheses, BtnGeneral };
           
            KeyBoardInitInit();
            // This must run after KeyBoardInitInit, because Split assigns new arrays to the
            // fields; building it earlier would capture the blank defaults.
            strAllSymbolItem = new string[8][] { strGraph, strSquare, strMath, strAlphabet, strHiragana, strKatakana, strParentheses, strGeneral };

            var cfc = new System.Windows.Media.BrushConverter();
            this.g_Checkbrush = (System.Windows.Media.Brush)cfc.ConvertFrom("#FFC2663B");
            this.g_UnCheckbrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));

            // In an epaper style both brushes are white, so selecting a caption does not change
            // its color.
            if (((App)App.Current).m_strStyle.Contains("epaper"))
            {
                this.g_Checkbrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
                this.g_UnCheckbrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            }
            
            
        }

        /// <summary>
        /// Clears the old caption highlight, then opens General when m_openSymbol is set and Graph
        /// otherwise, always starting at page 0.
        /// </summary>
        public void Reset_Function()
        {
            btnSymbolObject[nCaptionClickIndex].Foreground = this.g_UnCheckbrush;


            if (((App)App.Current).m_openSymbol == true)
            {
                Caption_click(BtnGeneral, null);
            }
            else
            {
                BtnGraph.Foreground = this.g_Checkbrush;
                DynamicLayOut(strGraph);
                nCaptionClickIndex = 0;
            }
        }
        //-----------------------------------------

        private void SetButtonContent()
        {
            int Len = strAllSymbolItem[0].GetLength(0);
        }
        //-----------------------------------------


        private void Caption_click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Object obj = sender;
            // A sender that is not a Button is ignored.
            if (!(obj is System.Windows.Controls.Button)) return;

            // The previous caption is cleared before the new one is set, so clicking the current
            // caption again leaves it highlighted and returns it to page 0.
            btnSymbolObject[nCaptionClickIndex].Foreground = this.g_UnCheckbrush;
            ((Button)sender).Foreground = this.g_Checkbrush;

            for (int i = 0; i < btnSymbolObject.Length; i++)
            {
                if (btnSymbolObject[i] == obj)
                {
                    DynamicLayOut(strAllSymbolItem[i]);
                    nCaptionClickIndex = i;
                    return;
                }
            }
        }
        //-----------------------------------------

        public void DynamicLayOut(string[] strTotalSymbol)
        {
            // For example, with 30 symbols keys 0 to 29 get text and keys 30 to 47 are cleared;
            // with 100 symbols keys 0 to 47 show entries 0 to 47.
            int slen = strTotalSymbol.Length;
            int i;
            for (i = 0; i < btnVkKeyBoardLang.Length; i++)
            {
                if (i < slen)
                {
                    btnVkKeyBoardLang[i].Content = strTotalSymbol[i];
                }
                else
                {
                    btnVkKeyBoardLang[i].Content = "";
                }
            }
            nCurrentPage = 0;
            // The cast throws InvalidCastException if the main window is not a MainKBLayout.
            MainKBLayout pKBMainForm = (MainKBLayout)System.Windows.Application.Current.MainWindow;

            // The call with true always passes false here because the group is on page 0. The call
            // with false passes true only when more than 48 symbols exist.
            if (slen > btnVkKeyBoardLang.Length)
            {
                pKBMainForm.SymbolKeyBoardGray(true, false);
                pKBMainForm.SymbolKeyBoardGray(false, true);
            }
            else
            {
                pKBMainForm.SymbolKeyBoardGray(true, false);
                pKBMainForm.SymbolKeyBoardGray(false, false);
            }

        }
        //-----------------------------------------
        public void PrevPage()
        {
            // Already on the first page, so nothing changes.
            if (nCurrentPage == 0) return;
            int bLen = btnVkKeyBoardLang.Length;
            nCurrentPage--;
            int nStart = nCurrentPage * bLen;
            string[] strTotalSymbol = strAllSymbolItem[nCaptionClickIndex];
            for (int i = 0; i < btnVkKeyBoardLang.Length; i++)
            {
                if (i + nStart < strTotalSymbol.Length)
                {
                    btnVkKeyBoardLang[i].Content = strTotalSymbol[i + nStart];
                }
                else
                {
                    btnVkKeyBoardLang[i].Content = "";
                }
            }

            MainKBLayout pKBMainForm = (MainKBLayout)System.Windows.Application.Current.MainWindow;
            // With 100 symbols, moving from page 2 to page 1 gives (1+1)*48 = 96 < 100, so the
            // call with false is made with true.
            if ((nCurrentPage + 1) * bLen < strTotalSymbol.Length)
                pKBMainForm.SymbolKeyBoardGray(false, true);
            if (nCurrentPage == 0)
                pKBMainForm.SymbolKeyBoardGray(true, false);
        }
        //-----------------------------------------
        public void NextPage()
        {
            string[] strTotalSymbol = strAllSymbolItem[nCaptionClickIndex];
            int bLen = btnVkKeyBoardLang.Length;
            // Stops at the last page. With 100 symbols, on page 2 the check gives 3*48 = 144 >=
            // 100, so the pages are entries 0-47, 48-95 and 96-99.
            if ((nCurrentPage + 1) * bLen >= strTotalSymbol.Length)
                return;

            nCurrentPage++;
            int nStart = nCurrentPage * bLen;
            for (int i = 0; i < btnVkKeyBoardLang.Length; i++)
            {
                if (i + nStart < strTotalSymbol.Length)
                {
                    btnVkKeyBoardLang[i].Content = strTotalSymbol[i + nStart];
                }
                else
                {
                    btnVkKeyBoardLang[i].Content = "";
                }
            }

            MainKBLayout pKBMainForm = (MainKBLayout)System.Windows.Application.Current.MainWindow;
            // After this step the new page is the last one, so the call with false is made with
            // false.
            if ((nCurrentPage + 1) * bLen >= strTotalSymbol.Length)
                pKBMainForm.SymbolKeyBoardGray(false, false);

            // Only the step from page 0 to page 1 makes the call with (true, true). Later steps
            // leave it unchanged.
            if (nCurrentPage == 1)
                pKBMainForm.SymbolKeyBoardGray(true, true);
        }
        //--------------------------------------------
        private void Symbol_click(object sender, System.Windows.RoutedEventArgs e)
        {
            MainKBLayout pKBMainForm = (MainKBLayout)System.Windows.Application.Current.MainWindow;
            Button bVkKey = sender as Button;
            // Keys blanked for a short page have empty content and send nothing. Content must be
            // non-null, because ToString is called on it.
            if (bVkKey.Content.ToString().Length != 0)
                pKBMainForm.SendStrokeWord(bVkKey.Content.ToString());
        }

        public void KeyBoardInitInit()
        {
            SQLiteConnection Conn = null;
            SQLiteCommand Cmd;
            SQLiteDataReader dr = null;
            try
            {
                // The working directory is moved to the startup folder, so the relative Data
                // Source name below resolves there.
                System.IO.Directory.SetCurrentDirectory(System.Windows.Forms.Application.StartupPath);
                Conn = new SQLiteConnection("Data Source=KBSymbolContent;Version=3;New=False;Compress=True;");
                Conn.Open();

                Cmd = new SQLiteCommand("Select * From GraphSymbol", Conn);
                dr = Cmd.ExecuteReader();

                // Only the first row is read. Each column is split on commas, so "a,b,c" fills
                // three keys. An empty column yields one blank entry, and a comma cannot appear as
                // a symbol.
                if (dr.Read())
                {
                    strGraph = dr["Graph"].ToString().Split(',');
                    strSquare = dr["Square"].ToString().Split(',');
                    strMath = dr["Math"].ToString().Split(',');
                    strAlphabet = dr["Alphabet"].ToString().Split(',');
                    strHiragana = dr["Hiragana"].ToString().Split(',');
                    strKatakana = dr["Katakana"].ToString().Split(',');
                    strParentheses = dr["Parentheses"].ToString().Split(',');
                    strGeneral = dr["General"].ToString().Split(',');
                }
            }
            catch (System.Exception ex)
            {
                // On any failure the message is logged and any group not yet read keeps its single
                // blank key.
                App app = (App)System.Windows.Application.Current;

                app.m_cDebug.WriteLine(ex.Message);
            }
            finally
            {
                // The reader and the connection are closed whether or not the read succeeded.
                if (dr != null) dr.Close();
                // Conn stays null if the constructor threw, and dr stays null if the query failed,
                // so these checks avoid closing objects that were never made.
                if (Conn != null) Conn.Close();
            }
        }
        //--------------------------------------------

    }

    class ViewBoxConstantConverter : System.Windows.Data.IValueConverter
    {

           

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The input value is otherwise ignored: any double becomes the constant 20, and any
            // other value becomes null.
            if (!(value is double)) return null;
            return 20;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter works one way only, so a two-way binding that writes back through it
            // throws.
            throw new NotSupportedException();
        }
    }
    //---------------------------
}
