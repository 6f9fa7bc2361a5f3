/*
 * Holds state for one station: its number, an empty property list created at construction, and
 * public status, count, 64-bit and raw byte fields.
 */
using System;
using IXRIRIO.E33_Utils;


namespace IXRIRIO.GrafPro.SymTab
{    
    internal class SymTabStatus
    {
        internal SymTabStatus(UInt32 station)
        {
            m_Station = station;
            m_pList = new SaPropertyList();
        }

        public SaPropertyList m_pList;
        public UInt32 m_Station = 0;
        public int m_status = 0;
        public int num_Entries = 0;
        public UInt64 m_tn = 0;
        /// <summary>
        /// This is null until set, so Data can return null.
        /// </summary>
        public Byte[] bin_data = null;

        public SaPropertyList PropList
        {
            get { return m_pList; }
        }

        public Byte[] Data
        {
            get { return bin_data; }
        }
    }
}
