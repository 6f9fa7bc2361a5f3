using System.Collections;
using System.Windows.Forms;
using IXRIRIO.MSGrid;
using IXRIRIO.E33_Utils.GrafPro;

namespace GrafPro2
{
    /// <summary>
    /// Klasse speichert Informationen des Operatorendialogs(FBView) auf dem Manager zwischen.
    /// </summary>
    class RowInfo
    {
        public uint m_uiStation = 0;
        public CGridRow m_Row = null;
        public bool m_bEnabled = false;
        public ulong m_lWait = 0;

        internal RowInfo(uint uiStation, CGridRow row, bool enabled, int iWait)
        {
            m_uiStation = uiStation;
            m_Row = row;
            m_bEnabled = enabled;
            // A negative wait value wraps to a large unsigned number, e.g. -1 becomes
            // 18446744073709551615.
            m_lWait = (ulong)iWait;
        }

        internal bool Enabled
        {
            // Station 0 marks a placeholder or a row without a default command, so the getter
            // reports false regardless of the stored flag.
            get => m_uiStation > 0 ? m_bEnabled : false; //Default-Kommandos besitzen manche Zeilen nicht -> Muss false zurück geben im Falle der Abfrage.
            set
            {
                if (m_uiStation != 0) m_bEnabled = value;
                // The grid row is enabled or disabled even for station 0, where the stored flag
                // stays unchanged; m_Row must be non-null here.
                if (value)
                    MsGridUtils.Enable(m_Row);
                else
                    MsGridUtils.Disable(m_Row);
            }
        }
    }

    /// <summary>
    /// Klasse speichert die Informationen zu den Kommandos. Information auf dem Task.RemShare sind hier hinterlegt.
    /// Ziel ist die Infomationen auslesen zu können.
    /// </summary>
    class GridInfo : Hashtable
    {
        
        public new RowInfo this[uint index]
        {
            get
            {
                // A missing station yields a fresh placeholder with station 0 and a null row
                // instead of null, so callers test m_uiStation != 0 before touching m_Row; the
                // placeholder is not stored in the table.
                return (this.ContainsKey(index)) ? (RowInfo)base[index] : new RowInfo(0, null, false, 0);
            }
        }

        /// <summary>
        /// Gibt an ob ein Kommando bzw. die Zeile aktiv ist. 
        /// </summary>
        /// <returns>false, wenn Kommando nicht gefunden wird.</returns>
        public bool GetEnabled(uint uiStation)
        {
            RowInfo r = this[uiStation];
            if (r.m_uiStation != 0)
                return r.m_bEnabled;
            return false;
        }

        /// <summary>
        /// Setzt den Wert ob ein Kommando bzw. die Zeile aktiv ist. 
        /// </summary>
        public void SetEnabled(uint uiStation, bool bEnabled)
        {
            RowInfo r = this[uiStation];
            // Only the stored flag changes; unlike the Enabled property, the grid row itself is
            // not enabled or disabled.
            if (r.m_uiStation != 0)
                r.m_bEnabled = bEnabled;
        }

        /// <summary>
        /// Gibt den Wert wieder ob ein Kommando bzw. die Zeile markiert ist. 
        /// </summary>
        /// <returns>false, wenn Kommando nicht gefunden wird.</returns>
        public bool GetChecked(uint uiStation)
        {
            RowInfo r = this[uiStation];
            if (r.m_uiStation != 0)
            {
                // The check mark is expected in the first cell of the row; any other cell type
                // there makes cb null.
                CGridCheckBoxCell cb = r.m_Row.cells[0] as CGridCheckBoxCell;
                return cb.Value;
            }
            return false;
        }

        /// <summary>
        /// Setzt den Wert wieder ob ein Kommando bzw. die Zeile markiert ist. 
        /// </summary>
        public void SetChecked(uint uiStation, bool bEnabled)
        {
            RowInfo r = this[uiStation];
            if (r.m_uiStation != 0)
            {
                CGridCheckBoxCell cb = r.m_Row.cells[0] as CGridCheckBoxCell;
                cb.Value = bEnabled;
            }
        }


        /// <summary>
        /// Informationscontainer für eine einzelne Tasks-Zeile.
        /// </summary>
        /// <returns>null, wenn Zeile nicht gefunden wird.</returns>
        public RowInfo FindRow(CGridRow row)
        {
            // Linear search over all entries, compared by reference; the first match wins.
            foreach (RowInfo r in this.Values)
            {
                if (r.m_Row == row)
                    return r;
            }
            return null;
        }
    }
}
