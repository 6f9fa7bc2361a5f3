/*
 * Holds one info row; fields are read only when the row has exactly five entries, otherwise just
 * rawData is kept.
 */
using System;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.DataBase;

namespace IXRIRIO.GrafPro.DataBase
{
    class cHwInfo
    {
        public string[] rawData;

        public UInt32 idObj;
        public string nameObj;
        public UInt32 idPM;
        public string obauPlan;

        public cHwInfo(string[] data)
        {
            rawData = data;
            if (data.GetLength(0) != 5)
                return;

            idObj = GpConvert.ToUInt(data[0]);
            nameObj = data[1];
            idPM = GpConvert.ToUInt(data[2]);
            obauPlan = data[3];
        }
    }
}
