/*
 * Declares a plain data holder with a list of check-box items and three integers, and an abstract
 * WPF UserControl whose members subclasses must supply. GetUndoData returns the holder type and
 * UndoRecogResultWithCheckBox accepts it, so one control's undo data can be passed back to it.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace BrireVex
{
    public class RecallRecogResultData
    {
        /// <summary>
        /// Starts null unless a caller assigns a list.
        /// </summary>
        public List<CheckBoxWithRecogResult> recogResultWithCheckbox;
        /// <summary>
        /// The three integers start at zero when nothing sets them.
        /// </summary>
        public int SelectIndex, UndetermineIndex, UndetermineCount;
    }

    /// <summary>
    /// Holds no state or code, so a subclass can be instantiated only after it overrides every
    /// abstract member.
    /// </summary>
    public abstract class WordCtrlWithCheckBox : UserControl
    {
        public abstract void SetRecogResult(RecogResultStructEx recogResults);
        public abstract void SetRecogResult(WordRecogResult recogResult);
        public abstract void SetSelectionRecogResult(WordRecogResult recogResult);
        public abstract void UndoRecogResultWithCheckBox(RecallRecogResultData recogResultWithCheckBox);
        public abstract void SetSelectionPureText(string outputText);
        /// <summary>
        /// Callers that omit select2blank get true.
        /// </summary>
        public abstract void AppendSelectionPureText(string outputText, bool select2blank = true);
        public abstract bool RemoveSelection();
        public abstract bool CanSplit();
        public abstract bool CanMerge();
        public abstract void MergeSelectionAndNext();
        public abstract void SplitSelection();
        public abstract bool SetSplitMergeResult(RecogResultStructEx recogResults, SplitMergeType type);
        public abstract WordRecogResult GetSelectionWordRecogResult();
        public abstract bool SelectedPrevItem();
        public abstract void SelectLast(bool bSync = true);
        public abstract RecallRecogResultData GetUndoData();
        /// <summary>
        /// Callers that omit bGetAll get false.
        /// </summary>
        public abstract string GetSelectionStringFromBegin(bool bGetAll = false);
        public abstract string GetContent();
        public abstract string GetCharContent();
        public abstract bool IsInsertMode();
        public abstract void ClearContent();
        public abstract bool UndoUndeterminedContent();
    }
 
}
