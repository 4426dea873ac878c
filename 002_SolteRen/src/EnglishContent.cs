namespace SolteRen
{
    /// <summary>
    /// State of the English layout, kept as its resource "EnglistPath": whether the letter keys show
    /// capitals (Shift).
    /// </summary>
    public class EnglishContent
    {
        public bool IsUpper { get; set; }
    }
}
