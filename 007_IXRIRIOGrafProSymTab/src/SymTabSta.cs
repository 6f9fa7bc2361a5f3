using System;
using System.Collections.Generic;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.SymTab
{
    /// <summary>
    /// Klasse zum Übertragen der Statischen SymTab
    /// </summary>
    public class SymTabSta : SymTabIO
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public SymTabSta()
            : base((int)Registry.Daten.SymTab_Timeout)
        {

            ReadCommand = 2;
            WriteCommand = 3;
        }

        /// <summary>
        /// Overload that uses the default timeout passed to the base class from
        /// Daten.SymTab_Timeout.
        /// </summary>
        public int ReadSymtab(List<uint> uiStationen)
        {
            return ReadSymtab(uiStationen, stdTimeout);
        }

        /// <summary>
        /// Liest die statischen SymTabs der angegeben Stationen aus
        /// </summary>
        /// <param name="uiStationen">Liste der ausgelesenen Stationen</param>
        /// <param name="timeout">Timeaout in Millisekunden</param>
        /// <returns>Anzahl Empfangene SymTabs</returns>
        public int ReadSymtab(List<uint> uiStationen, int timeout)
        {
            foreach (uint station in uiStationen)
            {
                // A transaction number of 0 means the send failed, so that station gets no status
                // entry and is never polled.
                m_tn = hwKommUtil.SendCommand("", ReadCommand, station);

                if (m_tn != 0)
                {
                    SymTabStatus ts = new SymTabStatus(station);
                    ts.m_status = 0;
                    ts.m_tn = m_tn;
                    // A station already in tnTab gets its entry replaced, so the new transaction
                    // number is polled for it.
                    tnTab[station] = ts;
                }
            }

            long timeOut = DateTime.Now.Ticks;
            int nRec = 0;
            bool bRec = false;
            // Polls every 200 ms until every pending station has answered or the timeout runs out.
            // A timeout of 1000 ms allows about five polls.
            do
            {
                // Ticks are 100 ns units, so dividing by 10000 gives milliseconds.
                if (((DateTime.Now.Ticks - timeOut) / 10000L) > timeout)
                {
                    break;
                }
                byte[] bin_data = null;
                System.Threading.Thread.Sleep(200);
                bRec = false;
                foreach (SymTabStatus ts in tnTab.Values)
                {
                    // Only entries still at status 0 are polled. Status 1 marks a received table.
                    if (ts.m_status != 0) continue;

                    bRec = true;
                    int laenge = hwKommUtil.CheckReceiveData(ts.m_tn, out bin_data, ReadCommand);
                    if (laenge <= 0) continue;

                    ts.bin_data = bin_data;
                    List<string> symtabDaten = new List<string>();
                    // The text list is filled but then dropped. Only the property list and the raw
                    // bytes are kept on the status entry.
                    CreateSymTab.ConvertStaticSymTabToGP(symtabDaten, out ts.m_pList, bin_data);
                    ts.m_status = 1;
                    nRec++;
                }
            } while (bRec);

            return nRec;
        }
    }
}
