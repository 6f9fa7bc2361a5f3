/*
 * Static helpers over the device list returned by HwInfo.Geraeteliste. They count Modbus devices
 * in the project or in one automation station, decide whether a central device is a CPU with
 * Modbus devices or a Modbus slave, and count those slaves. One more helper enables or disables a
 * menu item tree. Each counting call fetches the list anew and walks it once. isCPUModbusSlave and
 * countModbusSlavesInProject apply the same slave rule, so a change to one has to be made in the
 * other too.
 */
namespace IXRIRIO.GrafPro.GProPDFUtils
{
    using IXRIRIO.E33_Utils.GrafPro;
    using IXRIRIO.GrafPro.HwUtils;
    using IXRIRIO.GrafPro.WmBibliothek;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public static class CCommonFormFunctions
    {

        /// <summary>
        /// Counts every device in the list whose IsModbus flag is set; an empty list gives 0.
        /// </summary>
        public static Int32 countModbusDevicesInProject()
        {
            List<XML_Geraet> oDevices = HwInfo.Geraeteliste();
            Int32 result = 0;
            foreach (XML_Geraet a_Device in oDevices)
            {
                if (a_Device.IsModbus) result++;
            }
            return result;
        }

        /// <summary>
        /// Counts devices whose IdAS matches the given station and whose IsModbus is set. The
        /// station's own central device counts too if it carries the Modbus flag.
        /// </summary>
        public static Int32 countModbusDevicesInAS(UInt32 a_nAutomationStationID)
        {
            List<XML_Geraet> oDevices = HwInfo.Geraeteliste();
            Int32 result = 0;
            foreach (XML_Geraet a_Device in oDevices)
            {
                if (a_Device.IdAS == a_nAutomationStationID && a_Device.IsModbus) result++;
            }
            return result;
        }

        /// <summary>
        /// Children are handled before the parent. Only ToolStripDropDownItem children are
        /// handled; a separator or other non-drop-down child in the menu is skipped.
        /// </summary>
        public static void recursiveEnableOrDisableToolstripDropDownItem(ToolStripDropDownItem a_Item, Boolean a_bEnable)
        {
            if (a_Item.HasDropDownItems)
            {
                foreach (ToolStripItem a_SubItem in a_Item.DropDownItems)
                {
                    ToolStripDropDownItem oDropDownSubItem = a_SubItem as ToolStripDropDownItem;
                    if (oDropDownSubItem != null)
                        recursiveEnableOrDisableToolstripDropDownItem(oDropDownSubItem, a_bEnable);
                }
            }
            a_Item.Enabled = a_bEnable;
        }

        /// <summary>
        /// True only for a non-null central device whose automation station has at least one Modbus
        /// device; every other device gives false.
        /// </summary>
        public static Boolean isCPUWithModbusDevices(XML_Geraet a_Device)
        {
            if (a_Device != null)
            {
                if (a_Device.IsZentralgeraet)
                {
                    int modDeviceCount = countModbusDevicesInAS(a_Device.IdAS);

                    if (modDeviceCount > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// When a CpuInfo exists, a ModbusStateUI of 1 to 255 means slave only when it is 2. A
        /// value of 0x100 or more defers to m_oModbusExt.IsModbusSlave and gives false if that is
        /// null, and 0 gives false. Without a CpuInfo, the device's Schnittstelle3 value must be
        /// the string 2. Null and non-central devices give false.
        /// </summary>
        public static Boolean isCPUModbusSlave(XML_Geraet a_Device)
        {
            if (a_Device != null)
            {
                if (a_Device != null)
                {
                    if (a_Device is XML_Zentralgeraet)
                    {
                        CpuInfo aCPUInfo = HwInfo.FindCpuByGeraeteId(a_Device.IdGeraet);
                        if (aCPUInfo != null)
                        {
                            UInt32 nState = aCPUInfo.ModbusStateUI;
                            if (nState > 0 && nState <= 0xFF) // Legacy mode (value 0 to 255)
                            {
                                if (nState == 2)
                                    return true;
                            }
                            else if (nState >= 0x100) // Extended mode (ModbusConnect structure)
                            {
                                if (((XML_Zentralgeraet)a_Device).m_oModbusExt != null)
                                    return ((XML_Zentralgeraet)a_Device).m_oModbusExt.IsModbusSlave;
                            }
                        }
                        else
                        {
                            String strValue = a_Device.Kennwerte.Find("Schnittstelle3").Wert;
                            if (strValue == "2")
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counts central devices that meet the same slave rule as isCPUModbusSlave. For example,
        /// CPUs with states 2, 5 and 0x100, where the last has IsModbusSlave true, give a count of
        /// 2.
        /// </summary>
        public static Int32 countModbusSlavesInProject()
        {
            List<XML_Geraet> oDevices = HwInfo.Geraeteliste();
            Int32 result = 0;
            foreach (XML_Geraet a_Device in oDevices)
            {
                if (a_Device is XML_Zentralgeraet)
                {
                    CpuInfo aCPUInfo = HwInfo.FindCpuByGeraeteId(a_Device.IdGeraet);
                    if (aCPUInfo != null)
                    {
                        UInt32 nState = aCPUInfo.ModbusStateUI;
                        if (nState > 0 && nState <= 0xFF) // Legacy mode (value 0 to 255)
                        {
                            if (nState == 2)
                                result++;
                        }
                        else if (nState >= 0x100) // Extended mode (ModbusConnect structure)
                        {
                            if (((XML_Zentralgeraet)a_Device).m_oModbusExt != null)
                                if (((XML_Zentralgeraet)a_Device).m_oModbusExt.IsModbusSlave)
                                    result++;
                        }
                    }
                    else
                    {
                        String strValue = a_Device.Kennwerte.Find("Schnittstelle3").Wert;
                        if (strValue == "2")
                        {
                            result++;
                        }
                    }
                }
            }
            return result;
        }
    }
}
