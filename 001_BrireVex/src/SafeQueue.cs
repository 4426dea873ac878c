using System.Collections.Generic;

namespace BrireVex
{
    /// <summary>
    /// A queue shared by the pen's message thread and the drawing worker.
    /// </summary>
    public class SafeQueue<T> where T : class
    {
        private readonly Queue<T> m_Queue = new Queue<T>();

        public void Enqueue(T item)
        {
            lock (m_Queue)
            {
                m_Queue.Enqueue(item);
            }
        }

        /// <summary>
        /// null when the queue is empty.
        /// </summary>
        public T Dequeue()
        {
            lock (m_Queue)
            {
                return m_Queue.Count > 0 ? m_Queue.Dequeue() : null;
            }
        }

        public void Clear()
        {
            lock (m_Queue)
            {
                m_Queue.Clear();
            }
        }

        public int Count()
        {
            lock (m_Queue)
            {
                return m_Queue.Count;
            }
        }
    }
}
