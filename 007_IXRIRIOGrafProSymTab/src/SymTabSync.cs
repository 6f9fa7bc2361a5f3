/*
 * Reads and writes the online-sync section "0x01000002" of controller stations, which carries a
 * CRC_32 value and optionally a ZEIT timestamp. The parameterless ReadSyncSections collects
 * stations from CpuInfoList, and the list overload retries once if fewer replies come back than
 * stations were asked. The timed overload sends a text request to each station and polls tnTab
 * until each reply is parsed into a SaPropertyList or the timeout passes. GetSyncProp and
 * Online_CRC read the parsed section from tnTab, so they return data only after a read.
 * WriteSyncSection is static and sends a new section without instance state and without waiting
 * for a reply.
 */
using System;
using System.Collections.Generic;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.SymTab
{
    public class SymTabSync : SymTabIO
    {
        /// <summary>
        /// The base receives the registry sync timeout; reads use command 8 and writes use 23,
        /// which the static writer repeats as a literal.
        /// </summary>
        public SymTabSync()
            : base((int)Registry.Daten.SyncSymTab_Timeout)
        {
            ReadCommand = 8;
            WriteCommand = 23;
        }

        public int ReadSyncSections()
        {
            CpuInfoList cpuInfoList = new CpuInfoList();
            List<CpuInfo> cpuInfoListe = cpuInfoList.CpuListe;
            List<uint> stationsListe = new List<uint>();
            foreach (CpuInfo cpuInfo in cpuInfoListe)
            {
                // Stations flagged KommSperre are skipped. The return value is the number of
                // stations asked, not the number that answered, and 0 when none remain.
                if (cpuInfo.KommSperre)
                    continue;
                stationsListe.Add(cpuInfo.Station);
            }

            if (stationsListe.Count == 0)
                return 0;

            ReadSyncSections(stationsListe);
            return stationsListe.Count;
        }

        public int ReadSyncSections(List<uint> uiStationen)
        {
            int retVal = 0;
            retVal = ReadSyncSections(uiStationen, stdTimeout);
            // Retries once after 200 ms when fewer replies came than stations were asked. The
            // retry requests all stations again and its count replaces the first, so 2 of 3
            // followed by 3 of 3 returns 3.
            if (retVal < uiStationen.Count)
            {
                System.Threading.Thread.Sleep(200);
                retVal = ReadSyncSections(uiStationen, stdTimeout);
            }
            return retVal;
        }

        /// <summary>
        /// Liest die Synchronisierbaren-Sektionen, zB die online.sync aus von Stationen
        /// zB 0x010000002 ("[0x01000002]", "CRC_32=0x.....")
        /// </summary>
        /// <param name="uiStationen">Liste der zu untersuchenden Stationen</param>
        /// <param name="timeout">Timeaout beim Lesen in Millisekunden</param>
        /// <returns>Anzahl Empfangene SymTabs</returns>
        public int ReadSyncSections(List<uint> uiStationen, int timeout)
        {
            foreach (uint station in uiStationen)
            {
                // Removing the old entry first gives each station a fresh status-0 entry, so
                // earlier results are discarded even if the new send fails and leaves the station
                // without an entry.
                if (tnTab.ContainsKey(station))
                    tnTab.Remove(station);
                string ReadText = "[0x01000002]\r\n";
                // The request text names the section to read.
                m_tn = hwKommUtil.SendCommand(ReadText, ReadCommand, station);

                if (m_tn != 0)
                {
                    SymTabStatus ts = new SymTabStatus(station);
                    ts.m_status = 0;
                    ts.m_tn = m_tn;
                    if (!tnTab.ContainsKey(station))
                        tnTab.Add(station, ts);
                }
            }

            // The timeout check sits at the end of the loop, so at least one polling round runs
            // after the first 200 ms sleep.
            long timeStart = DateTime.Now.Ticks;
            int nRec = 0;
            bool bRec = false;
            do
            {
                byte[] binData = null;
                System.Threading.Thread.Sleep(200);
                bRec = false;
                // bRec stays true while any tnTab entry is still at status 0, including entries
                // left by other calls.
                foreach (SymTabStatus ts in tnTab.Values)
                {
                    if (ts.m_status != 0)
                        continue;

                    bRec = true;

                    int dataSize = hwKommUtil.CheckReceiveData(ts.m_tn, out binData, ReadCommand);
                    if (dataSize <= 0) continue;

                    ts.bin_data = binData;
                    // If decoding or parsing throws a SystemException, the entry stays at status 0
                    // and is not counted, so it is polled again each round until the timeout.
                    try
                    {
                        // The reply is decoded to text and CRLF is turned into LF so the property
                        // list can split on "\n" alone.
                        string downloadText = GpConvert.FromByteArray(ts.bin_data);
                        if (downloadText.Length > 0)
                            downloadText = downloadText.Replace("\r\n", "\n");

                        ts.m_pList = new SaPropertyList(downloadText, "\n");
                        ts.m_status = 1;
                        nRec++;
                    }
                    catch (System.SystemException)
                    {
                    }
                }

                if ((DateTime.Now.Ticks - timeStart) / 10000L > timeout)
                {
                    break;
                }
            } while (bRec);

            return nRec;
        }

        /// <summary>
        /// Liefert den Online.Sync Prop aus dem empfangenen Online.Sync Sektion passende Station
        /// zb 0x10000002
        /// </summary>
        /// <param name="uiStation">Zu suchende Station</param>
        /// <returns>Die gefundene Property-Liste</returns>
        public SaProperty GetSyncProp(uint uiStation)
        {
            // Returns null when the station has no entry or its property list is null; otherwise
            // returns whatever Find gives for the name "0x01000002".
            if (tnTab.ContainsKey(uiStation))
            {
                SymTabStatus ts = tnTab[uiStation] as SymTabStatus;
                if (ts.PropList != null)
                    return ts.PropList.Find("0x01000002");
            }
            return null;
        }

        /// <summary>
        /// Sucht nach dem CRC_32-Wert der Section "0x01000002"
        /// </summary>
        /// <param name="uiStation">zu untersuchende Station</param>
        /// <returns>Gefundene CRC in der Section</returns>
        public uint Online_CRC(uint uiStation)
        {
            SaProperty proOnlineSync = GetSyncProp(uiStation);

            // 0 is returned when no section exists, so that case cannot be told apart from a
            // section whose CRC_32 is 0.
            if (proOnlineSync != null)
                return proOnlineSync.GetItemUInt("CRC_32");
            return 0;
        }

        /// <summary>
        /// Schreibt eine Online.Sync-Section
        /// zB 0x01000002, [Checksum, Zeit]
        /// </summary>
        /// <param name="uiStation">Zu schreibende Station</param>
        /// <param name="CRC">CRC-Wert der zu schreibene Section</param>
        /// <param name="bTimeStamp">Zeigt an, ob mit zeitstempel geschrieben werden muss (true- geschrieben ; false - nicht geschrieben)</param>
        /// <returns></returns>
        public static int WriteSyncSection(uint uiStation, uint CRC, bool bTimeStamp)
        {
            // Passes a fixed timeout of 1500 to the full overload.
            return WriteSyncSection(uiStation, CRC, bTimeStamp, 1500);
        }

        public static int WriteSyncSection(uint uiStation, uint CRC, bool bTimeStamp, int timeout)
        {

            HwKommUtil hwKommUtil = new HwKommUtil();

            ulong tn = 0;
            uint WriteCommand = 23;

            // Builds text such as "[0x01000002]\nCRC_32=<hex of CRC>\n", plus "ZEIT=<Unix
            // seconds>\n" when bTimeStamp is set; every line ends in LF only.
            string writeText = "[0x01000002]\n";
            writeText += "CRC_32=" + E33_Utils.GpConvert.ToHex(CRC) + "\n";

            if (bTimeStamp)
            {
                uint unixTimestamp = E33_Utils.TimeUtils.GetUnixTimeStamp(DateTime.Now);
                writeText += "ZEIT=" + unixTimestamp.ToString() + "\n";
            }

            // The transaction number is returned as int right after sending and no reply is
            // polled; the read methods elsewhere treat a nonzero number as a successful send.
            tn = hwKommUtil.SendCommand(writeText, WriteCommand, uiStation);
            return (int)tn;
        }
    }
}
