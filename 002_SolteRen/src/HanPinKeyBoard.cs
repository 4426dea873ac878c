/*
 * Hanyu-pinyin layout that hands its key rows, candidate buttons and paging controls to the shared
 * phonetic query.
 */
namespace SolteRen
{
    /// <summary>
    /// The Hanyu-pinyin layout (PPKBQuery.InputMethod.HAN_PIN).
    /// </summary>
    public partial class HanPinKeyBoard : PhoneticKeyBoard
    {
        public HanPinKeyBoard()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, which creates the named controls passed here.
            InitQuery(PPKBQuery.InputMethod.HAN_PIN, KeyRows, panelShowWord, btnPrev, btnNext, ShowWordPage, ShowStrokeWord);
        }
    }
}
