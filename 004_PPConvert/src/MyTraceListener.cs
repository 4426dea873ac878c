using System;
using System.Diagnostics;
using System.IO;

namespace PPConvert
{
    /// <summary>
    /// Trace Listener 
    /// </summary>
    public class MyTraceListener : TextWriterTraceListener
    {
        /// <summary>
        /// m_objTextWriter
        /// </summary>
        private TextWriter m_objTextWriter;

        /// <summary>
        /// log的路徑
        /// </summary>
        private string m_strlogPath;

        /// <summary>
        /// Stays false when constructed with IsDebug false, which makes every write below do
        /// nothing.
        /// </summary>
        private bool m_IsDebug = false;


        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="str">Trace路徑</param>
        public MyTraceListener(String str, bool IsDebug)
        {
            if (!IsDebug)
                return;
            m_strlogPath = str;
            // Opening without append creates or truncates the log, so each debug run starts empty;
            // the writer is closed at once.
            m_objTextWriter = new StreamWriter(m_strlogPath);
            m_objTextWriter.Close();
            m_objTextWriter = null;
            m_IsDebug = IsDebug;
        }

        /// <summary>
        /// 寫入
        /// </summary>
        /// <param name="str"></param>
        public override void Write(string str)
        {
            if (!m_IsDebug)
                return;
            // The file is opened in append mode for each entry and closed right after, so no
            // handle stays open between writes.
            if (m_objTextWriter == null)
            {
                m_objTextWriter = new StreamWriter(m_strlogPath, true);
            }
            // Entries look like "[time] text," with no line break, unlike WriteLine.
            m_objTextWriter.Write("[" + DateTime.Now + "] " + str + ",");
            m_objTextWriter.Close();
            m_objTextWriter = null;
        }

        /// <summary>
        /// 寫入
        /// </summary>
        /// <param name="str"></param>
        public override void WriteLine(string str)
        {
            if (!m_IsDebug)
                return;
            if (m_objTextWriter == null)
            {
                m_objTextWriter = new StreamWriter(m_strlogPath, true);
            }
            // Each line starts with the local time in brackets.
            m_objTextWriter.WriteLine("[" + DateTime.Now + "] " + str);
            m_objTextWriter.Close();
            m_objTextWriter = null;
        }
    }
}
