/*
 * Holds six values as a data contract, each a public property over a private field, with no logic
 * or checks, so any value is stored and returned unchanged and the serializer reads and writes
 * only the properties.
 */
using System;
using System.Runtime.Serialization;

namespace CyvoVio
{
    /// <summary>
    /// Only the members marked DataMember are serialized, so renaming a property changes the
    /// serialized names and breaks data already written.
    /// </summary>
    [DataContract]
    public class OnlineUpdateData
    {
        private string m_ProductCode;
        private bool m_isAutoUpdate;
        /// <summary>
        /// Stays DateTime.MinValue until set.
        /// </summary>
        private DateTime m_NextUpdateTime;
        private bool m_isNextInstall;
        private string m_strFilePath;

        [DataMember]
        public string ProductCode
        {
            get { return m_ProductCode; }
            set { m_ProductCode = value; }
        }

        [DataMember]
        public bool isAutoUpdate
        {
            get { return m_isAutoUpdate; }
            set { m_isAutoUpdate = value; }
        }
        
        [DataMember]
        public DateTime NextUpdateTime
        {
            get { return m_NextUpdateTime; }
            set { m_NextUpdateTime = value; }
        }

        [DataMember]
        public bool isNextInstall
        {
            get { return m_isNextInstall; }
            set { m_isNextInstall = value; }
        }

        [DataMember]
        public string strFilePath
        {
            get { return m_strFilePath; }
            set { m_strFilePath = value; }
        }

        /// <summary>
        /// No range check, so negative values or zero are kept as given.
        /// </summary>
        private int m_RandMillisecond;
        [DataMember]
        public int RandMillisecond
        {
            get { return m_RandMillisecond; }
            set { m_RandMillisecond = value; }
        }
    }
}
