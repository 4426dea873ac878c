namespace SolteRen
{
    /// <summary>
    /// The Zhuyin layout (PPKBQuery.InputMethod.YIN_PIN).
    /// </summary>
    public partial class ChineseKeyBoard : PhoneticKeyBoard
    {
        public ChineseKeyBoard()
        {
            this.InitializeComponent();
            InitQuery(PPKBQuery.InputMethod.YIN_PIN, KeyRows, panelShowWord, btnPrev, btnNext, ShowWordPage, ShowStrokeWord);
        }
    }
}
