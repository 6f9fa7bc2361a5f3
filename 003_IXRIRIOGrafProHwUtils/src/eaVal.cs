using System;
using System.Windows.Forms;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// Holds grid cell references for one input or output so live values can be written into them.
    /// </summary>
    public class eaVal
    {
        public IXRIRIO.GrafPro.WmBibliothek.XML_EA m_ea = null;
        // pointers auf die celle des grid, wo diese infos angezeigt werden.
        // wir brauchen entweder value oder status, behmen aber alles mit um
        // für evtl. spätere Erweiterungen gerüstet zu sein.
        public IXRIRIO.MSGrid.CGridCell value_cell = null;
        public IXRIRIO.MSGrid.CGridCell status_cell = null;
        public IXRIRIO.MSGrid.CGridCell hand_cell = null;
        public IXRIRIO.E33_Utils.SaProperty prop = null; // cache für die Zwangshand Eigenschaften.

        public eaVal(IXRIRIO.GrafPro.WmBibliothek.XML_EA ea)
        {
            m_ea = ea;
        }
        public UInt32 stdID { get { return m_ea.PIO; } }
        public UInt32 zwhID { get { return m_ea.zwangshandID; } }
        /// <summary>
        /// For outputs the calculated value is kept under the internal ID. For inputs it is kept
        /// under the PIO.
        /// </summary>
        public UInt32 calcID
        {
            get
            {
                if (m_ea.IsOutput)
                    return m_ea.internID;
                return m_ea.PIO;
            }
        }
        public UInt32 rawcntID
        {
            // liefert die ID für den Counterrohwert,
            // gibtg 0 zurück, falls es kein Counter ist.
            get
            {
                return m_ea.rawcounterID;
            }
        }
    }
}
