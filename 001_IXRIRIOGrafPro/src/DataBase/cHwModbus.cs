/*
 * Holds one Modbus row; fields are read only for exactly five entries, and idLink always starts at
 * 0.
 */
using System;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.DataBase;

namespace IXRIRIO.GrafPro.DataBase
{
    class cHwModbus
    {
        public string[] rawData;

        public UInt32 idHW;
        public UInt32 idDpkt;
        public UInt32 idLink;
        public string options;

        public cHwModbus(string[] data)
        {
            rawData = data;
            if (data.GetLength(0) != 5)
                return;

            idHW = GpConvert.ToUInt(data[0]);
            idDpkt = GpConvert.ToUInt(data[1]);
            idLink = 0;
            options = data[4];
        }
    }
}
