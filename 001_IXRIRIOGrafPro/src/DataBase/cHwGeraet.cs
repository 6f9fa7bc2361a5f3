/*
 * Holds one hardware device row and can reset its address options. The constructor reads fields
 * only from rows of exactly ten entries. CheckOptions changes options only for central or I/O
 * devices.
 */
using System;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.DataBase;

namespace IXRIRIO.GrafPro.DataBase
{
    class cHwGeraet
    {
        public string[] rawData;

        public UInt32 idHW;
        public UInt32 idHW_Neu;
        public string nameHw;
        public UInt32 idPlan;
        public string nameBibl;
        public UInt32 extDaten;
        public string options;

        public cHwGeraet(string[] data)
        {
            rawData = data;
            if (data.GetLength(0) != 10)
                return;

            idHW = GpConvert.ToUInt(data[0]);
            idHW_Neu = 0;
            nameHw = data[1];
            idPlan = GpConvert.ToUInt(data[2]);
            nameBibl = data[4];
            extDaten = GpConvert.ToUInt(data[7]);
            options = data[8];
        }

        public void CheckOptions(uint uiStation)
        {
            if (!WmBibliothek.XML_Geraet.NameIsZentralgeraet( nameBibl ) &&
                !WmBibliothek.XML_Geraet.NameIsIoGeraet(nameBibl) )
                return;

            SaPropertyList plOld = new SaPropertyList();
            plOld.FromXmlString(options);

            SaProperty prop = null;
            prop = plOld.Find("Io_Adr");
            if (prop != null)
                prop.SetItemString("Wert", "0");

            if (WmBibliothek.XML_Geraet.NameIsZentralgeraet( nameBibl ))
            {
                prop = plOld.Find("Station");
                if (prop != null)
                    prop.SetItemString("Wert", uiStation.ToString());

                prop = plOld.Find("IpAdr");
                if (prop != null)
                    prop.SetItemString("Wert", "0.0.0.0");

                prop = plOld.Find("BACnetDevice");
                if (prop != null)
                    prop.SetItemString("Wert", "0");

                prop = plOld.Find("BACnetID");
                if (prop != null)
                    prop.SetItemString("Wert", "0");
            }

            // Re-serialised even when none of the properties was found.
            options = plOld.ToXmlString();
        }
    }
}
