/*
 * Parses one hardware I/O row of at least 12 fields and adjusts its options XML. A non-empty
 * Eigenname gets strPrefix in front. A non-zero BACnetID becomes "0". Check is blanked. The
 * options are re-serialised only if one of these changed. Shorter rows set only rawData.
 */
using System;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.DataBase;

namespace IXRIRIO.GrafPro.DataBase
{
    class cHwEA
    {
        public string[] rawData;

        public UInt32 idHW;
        public UInt32 idPIO;
        public UInt32 idFB;
        public string options;

        public cHwEA( string[] data, string strPrefix )
        {
            rawData = data;
            if (data.GetLength( 0 ) < 12)
                return;

            idHW = GpConvert.ToUInt( data[0] );
            idPIO = GpConvert.ToUInt( data[9] );
            idFB = 0;
            options = data[11];

            SaPropertyList plOld = new SaPropertyList();
            plOld.FromXmlString( options );

            bool bChanged = false;
            SaProperty prop = plOld.Find( "Eigenname" );
            if (prop != null && prop.Wert != "")
            {
                prop.Wert = strPrefix + prop.Wert;
                bChanged = true;
            }

            prop = plOld.Find( "BACnetID" );
            if (prop != null)
            {
                // An id of 0 is left alone, so a row with BACnetID "0" and no other change keeps
                // its original options text.
                uint id = GpConvert.ToUInt(prop.Wert);
                if (id != 0)
                {
                    prop.Wert = "0";
                    bChanged = true;
                }
            }

            prop = plOld.Find( "Check" );
            if (prop != null)
            {
                prop.Wert = "";
                bChanged = true;
            }

            if (bChanged)
                options = plOld.ToXmlString();
        }
    }
}
