namespace BrireVex
{
    /// <summary>
    /// The candidate row: the candidates of one recognition result, first candidate first.
    /// </summary>
    public class CandidateWordButtonList : WordButtonList
    {
        private WordRecogResult m_RecogData;

        /// <summary>
        /// null clears the row.
        /// </summary>
        public void SetRecogData(WordRecogResult recogData)
        {
            m_RecogData = recogData;
            WordString = recogData == null || recogData.word == null ? "" : new string(System.Array.ConvertAll(recogData.word, w => (char)w));
        }

        public WordRecogResult GetRecogData()
        {
            return m_RecogData;
        }

        /// <summary>
        /// The first candidate, "" when there is none.
        /// </summary>
        public string GetFirstCandidateData()
        {
            if (m_RecogData == null || m_RecogData.word == null || m_RecogData.word.Length == 0 || m_RecogData.word[0] == 0)
            {
                return "";
            }
            return ((char)m_RecogData.word[0]).ToString();
        }
    }
}
