/*
 * Holds one node row of the hardware model, including its sequence number and the chain of ids in
 * its path string. Init reads the row, and PfadExtract and PfadCombine convert between the path
 * string and lfdNr and depends.
 */
using System;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.DataBase
{
    class cHwModell
    {
        public UInt32 idHW;
        public UInt32 idHwNew;
        public string nameKnoten;
        public string typeKnoten;
        public string idOrt;
        public string kommentar;
        public string extDaten;
        public string strPfad;
        public int lfdNr;
        public List<uint> depends;

        public string[] rawData;

        public cHwModell()
        {
        }

        public bool Init(uint newID, int lfdnrOffset, string[] data, string strPrefix)
        {
            rawData = data;
            if (data.GetLength(0) < 7)
                return false;

            idHW = GpConvert.ToUInt(data[0]);
            // The 0x40000000 offset keeps new ids apart from old ones while
            // cHwModellListe.UpdateIDs remaps paths; that method removes the offset afterwards.
            idHwNew = newID + 0x40000000;

            nameKnoten = data[1];
            typeKnoten = data[2];
            idOrt = data[3];
            kommentar = data[4];
            extDaten = data[5];
            strPfad = data[6];

            // Only nodes whose extDaten is exactly "AutoStat" get the name prefix.
            if (extDaten == "AutoStat")
                nameKnoten = strPrefix + nameKnoten;

            PfadExtract(strPfad, out lfdNr, out depends);
            lfdNr += lfdnrOffset;
            return true;
        }

        /// <summary>
        /// Splits on "=" and "-". For example, "00012=5-7" gives LfdNr 12 and dep from "5" and "7".
        /// An empty path still yields one entry for LfdNr and an empty list.
        /// </summary>
        public void PfadExtract(string strText, out int LfdNr, out List<UInt32> dep)
        {
            char[] sep = { '=', '-' };
            string[] strPfade = strText.Split(sep);

            LfdNr = GpConvert.ToInt(strPfade[0]);
            dep = new List<UInt32>();

            for (int iCount = 1; iCount < strPfade.GetLength(0); iCount++)
                dep.Add(GpConvert.ToUInt(strPfade[iCount]));
        }

        /// <summary>
        /// Writes lfdNr as five digits, then the ids in hex joined by "-". depends must hold at
        /// least one id, or depends[0] throws.
        /// </summary>
        public void PfadCombine()
        {
            string sHelper = lfdNr.ToString("d5") + "=";
            sHelper += GpConvert.ToHex(depends[0]);

            for (int iId = 1; iId < depends.Count; iId++)
                sHelper += "-" + GpConvert.ToHex(depends[iId]);

            strPfad = sHelper;
        }

    }
}
