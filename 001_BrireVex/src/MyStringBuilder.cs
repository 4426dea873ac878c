using System.Text;

namespace BrireVex
{
    /// <summary>
    /// The last characters typed into the application (at most the capacity given), for the
    /// related words and the repeat check. FocusChar is the recognized character about to be
    /// typed; Next moves it into the buffer once it has been sent.
    /// </summary>
    public class MyStringBuilder
    {
        private readonly int m_nCapacity;
        private readonly StringBuilder m_Buffer = new StringBuilder();

        public MyStringBuilder(int nCapacity)
        {
            m_nCapacity = nCapacity;
        }

        /// <summary>
        /// '\0' when no character is pending.
        /// </summary>
        public char FocusChar { get; set; }

        /// <summary>
        /// The last character in the buffer, '\0' when it is empty.
        /// </summary>
        public char LastSendChar
        {
            get { return m_Buffer.Length > 0 ? m_Buffer[m_Buffer.Length - 1] : '\0'; }
        }

        public int Length
        {
            get { return m_Buffer.Length; }
        }

        public void Clear()
        {
            m_Buffer.Clear();
            FocusChar = '\0';
        }

        public void Append(string str)
        {
            m_Buffer.Append(str);
            // Only the newest characters are kept, e.g. with capacity 6 "abcdefgh" keeps "cdefgh".
            if (m_Buffer.Length > m_nCapacity)
            {
                m_Buffer.Remove(0, m_Buffer.Length - m_nCapacity);
            }
        }

        public void Append(char ch)
        {
            Append(ch.ToString());
        }

        /// <summary>
        /// The pending character has been sent: it joins the buffer.
        /// </summary>
        public void Next()
        {
            if (FocusChar != '\0')
            {
                Append(FocusChar);
                FocusChar = '\0';
            }
        }

        /// <summary>
        /// The last character sent was erased: it leaves the buffer.
        /// </summary>
        public void Previous()
        {
            if (m_Buffer.Length > 0)
            {
                m_Buffer.Remove(m_Buffer.Length - 1, 1);
            }
        }

        public override string ToString()
        {
            return m_Buffer.ToString();
        }
    }
}
