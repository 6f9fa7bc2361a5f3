/*
 * Reads and writes SarTab data for each station in one of two formats, text or binary, using
 * separate command pairs on hwKommUtil. ReadSartab sends a text read request (27) to each station
 * and polls until every pending tnTab entry answers or the timeout passes. It records in
 * m_tnTabDataTyp whether a station delivered text or answered -2, which marks it as binary.
 * Stations marked binary are then asked again with the binary read command (15) and polled a
 * second time. WriteSymtab looks up the recorded type to choose the text (28) or binary (16) write
 * command, and SetDataBIN/SetDataTXT set that type when data is supplied locally.
 */
using System;
using System.Collections.Generic;
using IXRIRIO.GrafPro.HwUtils;
using System.Collections;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.SymTab
{
    public class SarTab : SymTabIO
    {
        /// <summary>
        /// Command numbers for the binary format; the text format uses ReadCommand and
        /// WriteCommand, which the constructor sets.
        /// </summary>
        public uint ReadCommand_BIN = 15;
        public uint WriteCommand_BIN = 16;

        /// <summary>
        /// Maps a station number to the string "BIN" or "TXT" so a later write picks the matching
        /// command; Clear empties it.
        /// </summary>
        private Hashtable m_tnTabDataTyp = null;

        /// <summary>
        /// The base receives the registry SarTab timeout; the text commands are 27 for read and 28
        /// for write.
        /// </summary>
        public SarTab()
            : base((int)Registry.Daten.SarTab_Timeout)
        {

            ReadCommand = 27;
            WriteCommand = 28;
            m_tnTabDataTyp = new Hashtable();

        }

        public int ReadSartab(List<uint> uiStationen)
        {
            return ReadSartab(uiStationen, stdTimeout);
        }

        /// <summary>
        /// Liest die SarTabs der angegebenen Stationen aus
        /// </summary>
        /// <param name="uiStationen">Liste der ausgelesenen Stationen</param>
        /// <returns>Anzahl empfangene SarTabs</returns>
        public int ReadSartab(List<uint> uiStationen, int timeout)
        {
            int retVal = 0;

            // Only stations whose SendCommand returned a nonzero transaction number get an entry;
            // an existing entry for the station is kept, not replaced.
            foreach (uint station in uiStationen)
            {
                m_tn = hwKommUtil.SendCommand("", ReadCommand, station);

                if (m_tn != 0)
                {
                    SymTabStatus ts = new SymTabStatus(station);
                    ts.m_status = 0;
                    ts.m_tn = m_tn;
                    if (!tnTab.ContainsKey(station)) tnTab.Add(station, ts);
                }
            }

            // Elapsed ticks are 100 ns units, so dividing by 10000 gives milliseconds: 30,000,000
            // ticks is 3000 ms, which is compared with timeout.
            long timeOut = DateTime.Now.Ticks;
            bool bRec = false;
            do
            {
                if (((DateTime.Now.Ticks - timeOut) / 10000L) > timeout)
                {
                    break;
                }
                byte[] bin_data = null;
                System.Threading.Thread.Sleep(200);
                bRec = false;
                // Every tnTab entry still at status 0 is polled, including entries left from
                // earlier calls. bRec stays true while any entry is pending, so the loop ends when
                // all have answered or the time runs out.
                foreach (SymTabStatus ts in tnTab.Values)
                {
                    if (ts.m_status != 0) continue;

                    bRec = true;
                    int laenge = hwKommUtil.CheckReceiveDataSarTab(ts.m_tn, out bin_data, ReadCommand);
                    // A result of -2 marks the station for the binary read and is counted only if
                    // the second phase delivers data; a positive length is text data and counts at
                    // once.
                    if (laenge == -2 || laenge > 0)
                    {
                        if (laenge == -2)
                        {
                            // SarTab-BIN verwenden!!
                            m_tnTabDataTyp.Add(ts.m_Station, "BIN");
                            ts.m_status = 1;
                        }
                        else
                        {
                            m_tnTabDataTyp.Add(ts.m_Station, "TXT");
                            ts.bin_data = bin_data;
                            ts.m_status = 1;
                            retVal++;
                        }
                    }
                    else continue;
                }
            } while (bRec);

            uint currSta = 0;
            int anzBIN = 0;
            // Walks every recorded type, so a station marked BIN by an earlier call that was not
            // followed by Clear is requested again as well.
            IDictionaryEnumerator enumerator = m_tnTabDataTyp.GetEnumerator();
            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    currSta = (uint)enumerator.Key;
                    string typ = (string)enumerator.Value;
                    if (typ == "BIN")
                    {
                        m_tn = hwKommUtil.SendCommand("", ReadCommand_BIN, currSta);
                        if (m_tn != 0)
                        {
                            SymTabStatus ts = new SymTabStatus(currSta);
                            ts.m_status = 0;
                            ts.m_tn = m_tn;
                            // The old entry, already at status 1, is replaced so that the binary
                            // transaction number is polled at status 0.
                            if (tnTab.ContainsKey(currSta))
                                tnTab.Remove(currSta);
                            tnTab.Add(currSta, ts);
                            anzBIN++;
                        }
                    }
                }
                if (anzBIN > 0)
                {
                    long timeOut1 = DateTime.Now.Ticks;
                    bool bRecBIN = false;
                    do
                    {
                        if (((DateTime.Now.Ticks - timeOut1) / 10000L) > timeout)
                        {
                            break;
                        }
                        byte[] bin_data = null;
                        System.Threading.Thread.Sleep(200);
                        bRecBIN = false;
                        foreach (SymTabStatus ts in tnTab.Values)
                        {
                            if (ts.m_status != 0) continue;

                            bRecBIN = true;
                            // Binary replies are fetched with CheckReceiveData and the binary read
                            // command; a length of zero or less leaves the entry pending.
                            int laenge = hwKommUtil.CheckReceiveData(ts.m_tn, out bin_data, ReadCommand_BIN);
                            if (laenge <= 0) continue;

                            ts.bin_data = bin_data;
                            ts.m_status = 1;
                            retVal++;
                        }
                    } while (bRecBIN);
                }
            }

            // Counts text replies plus binary replies: three stations with one TXT answer and two
            // BIN answers give 3. Stations that never answered are not counted.
            return retVal;
        }

        public override void Clear()
        {
            m_tnTabDataTyp.Clear();
            base.Clear();
        }

        /// <summary>
        /// Returns an empty string for a station that was never read or set.
        /// </summary>
        public string DataTyp(uint uiStation)
        {
            if (!m_tnTabDataTyp.ContainsKey(uiStation)) return "";
            else return (string)(m_tnTabDataTyp[uiStation]);
        }

        /// <summary>
        /// Replaces any recorded type before storing the data, so a later WriteSymtab uses the
        /// binary write command.
        /// </summary>
        public void SetDataBIN(uint uiStation, byte[] bin_data)
        {
            if (m_tnTabDataTyp.ContainsKey(uiStation)) m_tnTabDataTyp.Remove(uiStation);
            m_tnTabDataTyp.Add(uiStation, "BIN");
            SetData(uiStation, bin_data);
        }

        public void SetDataTXT(uint uiStation, byte[] bin_data)
        {
            if (m_tnTabDataTyp.ContainsKey(uiStation)) m_tnTabDataTyp.Remove(uiStation);
            m_tnTabDataTyp.Add(uiStation, "TXT");
            SetData(uiStation, bin_data);
        }

        /// <summary>
        /// Returns 0 if the station has no tnTab entry, and writes a station with no recorded type
        /// as binary. When data is present, the entry is reset to status 0 under the new
        /// transaction number and polled; the method returns 1 once the write is acknowledged,
        /// otherwise 0.
        /// </summary>
        public override int WriteSymtab(uint uiStation, int timeout)
        {
            if (!tnTab.ContainsKey(uiStation)) return 0;
            string typ = "BIN";
            if (m_tnTabDataTyp.ContainsKey(uiStation)) typ = (string)(m_tnTabDataTyp[uiStation]);

            SymTabStatus sts = (SymTabStatus)(tnTab[uiStation]);
            if (sts.bin_data != null)
            {
                m_tn = hwKommUtil.SendCommand(sts.bin_data, (typ == "TXT" ? WriteCommand : WriteCommand_BIN), sts.m_Station);
                if (m_tn != 0)
                {
                    sts.m_status = 0;
                    sts.m_tn = m_tn;
                }
            }

            long timeOut = DateTime.Now.Ticks;
            int nRec = 0;
            bool bRec = false;
            do
            {
                if (((DateTime.Now.Ticks - timeOut) / 10000L) > timeout)
                {
                    break;
                }

                byte[] dummy_data = null;
                System.Threading.Thread.Sleep(200);
                bRec = false;

                // If nothing was sent and the entry is not pending, continue jumps to the loop
                // test with bRec false, so the method returns 0 after one 200 ms sleep.
                if (sts.m_status != 0) continue;

                bRec = true;
                int laenge = hwKommUtil.CheckReceiveData(sts.m_tn, out dummy_data, typ == "TXT" ? WriteCommand : WriteCommand_BIN);
                // Unlike the reads, a length of zero counts as acknowledged; only negative values
                // keep waiting.
                if (laenge < 0) continue;

                sts.m_status = 1;
                nRec++;
            } while (bRec);

            return nRec;
        }

    }
}
