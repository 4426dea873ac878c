using System.Windows.Controls;

namespace BrireVex
{
    /// <summary>
    /// One character of the sentence list: a check box showing the character, keeping the
    /// recognition result it came from (its candidates and strokes).
    /// </summary>
    public class CheckBoxWithRecogResult : CheckBox
    {
        public WordRecogResult RecogResult { get; set; }
    }
}
