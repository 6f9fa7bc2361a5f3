/*
 * Looks up a symbol-table ID through dpInfo and returns the value of the data object found; dpInfo
 * must be assigned before GetObjectFromID is called.
 */
using System.Collections;
using IXRIRIO.GrafPro.DataBase;
using static IXRIRIO.GrafPro.DataBase.DpInfo;
using SaPluginInterface;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.HwUtils
{
    public class SymTabHwAccelerator
    {
        public Hashtable tabDiagM = null;
        public Hashtable tabModbusObjects = null;
        public IDpInfo dpInfo = null;
        
        public SymTabHwAccelerator()
		{
        }
        
        /// <summary>
        /// Returns the Value of a DpData, FbData, ModbusData or ZpRefData entry; returns null when
        /// the ID has no entry or the entry has any other type.
        /// </summary>
        public object GetObjectFromID(uint uiID)
        {
            object raw = dpInfo.GetTabInfoObject(uiID);
            if (raw != null)
            {
                if (raw is DpData)
                {
                    DpData DpData1 = (DpData)raw;
                    return DpData1.Value;
                }
                else if (raw is FbData)
                {
                    FbData FbData1 = (FbData)raw;
                    return FbData1.Value;
                }
                else if (raw is ModbusData)
                {
                    ModbusData ModbusData1 = (ModbusData)raw;
                    return ModbusData1.Value;
                }
                else if (raw is ZpRefData)
                {
                    ZpRefData ZpRefData1 = (ZpRefData)raw;
                    return ZpRefData1.Value;
                }
            }
            else
            {
                return null;
            }

            return null;
        }
	}
}
