/*
 * Groups the three register areas of one Modbus slave (holding registers, coils and schedules),
 * each a CModSlaveRegList, and routes every call to one of them. The area is derived from the data
 * point ID together with its property through CModSlaveRegList.GetDpktTypExt, or from an HR/CL/ZP
 * code or a DpktTyp. Calls based on a property read the start register from ModbusReg and the
 * two-register form from IsExtended, then hand over to the chosen list. That list checks range and
 * occupancy itself. Counts and ID lookups combine or search all three areas.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using TraceTool;

using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.DbUtils;

using IXRIRIO.GrafPro.BACnet;

namespace IXRIRIO.GrafPro.HwUtils
{
    public class CModbusSlaveInfo
    {
        /// <summary>
        /// Each area is created once with its type, which fixes its register limits.
        /// </summary>
        private CModSlaveRegList m_HoldingList = new CModSlaveRegList(CModSlaveRegList.DpktTyp.Holding);
        private CModSlaveRegList m_CoilList = new CModSlaveRegList(CModSlaveRegList.DpktTyp.Coil);
        private CModSlaveRegList m_SchedList = new CModSlaveRegList(CModSlaveRegList.DpktTyp.Zeitprogramm);
        //-----
        public void Clear()
        {
            m_HoldingList.Clear();
            m_CoilList.Clear();
            m_SchedList.Clear();
        }
        //-----
        public int CountModDpkt()
        {
            // Sums occupied registers, so an extended value counts twice.
            return CountHoldings() + CountCoils() + CountSched();
        }
        //-----
        public int CountHoldings()
        {
            return m_HoldingList.Count;
        }
        //-----
        public int CountCoils()
        {
            return m_CoilList.Count;
        }
        //-----
        public int CountSched()
        {
            return m_SchedList.Count;
        }
        //-----
        public List<CModbusSlaveDpkt> Holdings(CModSlaveRegList.SPFilter a_filter)
        {
            return m_HoldingList.Register( a_filter );
        }
        //-----
        public List<CModbusSlaveDpkt> Coils(CModSlaveRegList.SPFilter a_filter)
        {
            return m_CoilList.Register(a_filter);
        }
        //-----
        public List<CModbusSlaveDpkt> Sched()
        {
            // Schedules are not split into signals and parameters.
            return m_SchedList.Register(CModSlaveRegList.SPFilter.ALLE);
        }
        //-----
        public int GetRegisterFromDpktID(uint a_uIDDpkt)
        {
            try
            {
                // Areas are tried in the order holding, coil, schedule, and the first positive
                // register wins. 0 means the ID is in none of them; any SystemException also gives
                // 0.
                int reg = 0;
                reg = m_HoldingList.GetRegisterFromDpktID(a_uIDDpkt);
                if (reg > 0)
                    return reg;
                reg = m_CoilList.GetRegisterFromDpktID(a_uIDDpkt);
                if (reg > 0)
                    return reg;
                reg = m_SchedList.GetRegisterFromDpktID(a_uIDDpkt);
                if (reg > 0)
                    return reg;
                return 0;
            }
            catch (SystemException)
            {
                return 0;
            }
        }
        //-----
        public void SyncDpkt(Hashtable a_idTab)
        {
            // Empty areas are skipped. In the others, every ID missing from a_idTab is deleted.
            if ( m_HoldingList != null && m_HoldingList.Count > 0 )
                 m_HoldingList.SyncDpkt( a_idTab );
            if ( m_CoilList != null && m_CoilList.Count > 0 )
                m_CoilList.SyncDpkt( a_idTab );
            if ( m_SchedList != null && m_SchedList.Count > 0 )
                m_SchedList.SyncDpkt(a_idTab);
        }
        //-----
        public bool DeleteModDpkt( string strRegListe, uint a_uIDDpkt, string a_prop, int a_Reg)
        {
            CModSlaveRegList regList = null;
            // Only HR, CL and ZP select an area, and any other code returns false. A known code
            // returns true even when the ID was not in that area.
            switch (strRegListe)
            {
                case CModSlaveRegList.STR_HR:
                    regList = m_HoldingList;
                    break;
                case CModSlaveRegList.STR_CL:
                    regList = m_CoilList;
                    break;
                case CModSlaveRegList.STR_ZP:
                    regList = m_SchedList;
                    break;
            }
            if ( regList == null)
                return false;
            regList.DeleteModDpkt(a_uIDDpkt);
            return true;
        }
        //-----
        public int GetNextFreeReg(uint a_IDDpkt, SaProperty a_prop, int a_defReg, BACnet_Object_Type a_oType)
        {
            int reg = 0;
            // 0 comes back when the ID and property map to no area or when the area has no free
            // span. a_defReg itself is returned when it is usable.
            CModSlaveRegList rl = RegListe(a_IDDpkt, a_prop);
            if (rl != null)
            {
                bool bExt = IsExtended(a_prop, a_oType);
                reg = rl.GetNextFreeReg(a_IDDpkt, a_defReg, bExt, 1);
            }
            return reg;
        }
        //-----
        public int GetNextFreeHolding(uint a_IDDpkt, bool a_bErw, int a_Laenge)
        {
            // The null check rebuilds the holding area before the search.
            if (m_HoldingList == null)
                m_HoldingList = new CModSlaveRegList(CModSlaveRegList.DpktTyp.Holding);
            // Passing 0 as the wanted register makes IsValid reject it at once, so the search
            // always runs from the hint.
            int reg = m_HoldingList.GetNextFreeReg(a_IDDpkt, 0, a_bErw, a_Laenge);
            return reg;
        }
        //-----
        public int GetNextFreeCoil(uint a_IDDpkt, bool a_bErw, int a_Laenge)
        {
            if (m_CoilList == null)
                m_CoilList = new CModSlaveRegList(CModSlaveRegList.DpktTyp.Coil);
            int reg = m_CoilList.GetNextFreeReg(a_IDDpkt, 0, a_bErw, a_Laenge);
            return reg;
        }
        //-----
        public bool IsValid(uint a_uIDDpkt, SaProperty a_prop, int a_Reg, bool a_bErw)
        {
            return IsValid( a_uIDDpkt, a_prop, a_Reg, a_bErw, 1);
        }
        public bool IsValid(uint a_uIDDpkt, SaProperty a_prop, int a_Reg, bool a_bErw, int a_Laenge)
        {
            // Without an area, the register counts as invalid.
            CModSlaveRegList rl = RegListe(a_uIDDpkt, a_prop);
            if (rl == null)
                return false;
            return rl.IsValid(a_uIDDpkt, a_Reg, a_bErw, a_Laenge);
        }
        //-----
        public bool CreateModDpkt(uint a_IDDpkt, string a_strProp, BACnet_Object_Type a_oType, bool a_IsSignal)
        {
            return CreateModDpkt(a_IDDpkt, a_strProp, a_oType, a_IsSignal, 1);
        }
        public bool CreateModDpkt(uint a_IDDpkt, CModSlaveRegList.DpktTyp a_Typ, int a_modReg, bool a_bErw, bool a_IsSignal, int a_Laenge)
        {
            // The DpktTyp picks the area directly, without looking at the ID or a property.
            CModSlaveRegList rl = RegListe(a_Typ);
            bool val = rl.CreateModDpkt(a_IDDpkt, a_modReg, a_bErw, a_IsSignal, a_Laenge);
            return val;
        }
        public bool CreateModDpkt(uint a_IDDpkt, string a_strProp, BACnet_Object_Type a_oType, bool a_IsSignal, int a_Laenge )
        {
            // The property is looked up by name. The register and the extended form come from it,
            // so a_Laenge is the only size the caller supplies.
            SaProperty prop = CModbusSlaveDpkt.GetProperty(a_strProp);
            if (prop == null)
                return false;
            CModSlaveRegList rl = RegListe(a_IDDpkt, prop);
            if (rl == null)
                return false;
            int modReg = prop.GetItemInt("ModbusReg");
            bool bExt = IsExtended(prop, a_oType);
            // The list returns true without any change when the ID is already present in it.
            bool val = rl.CreateModDpkt(a_IDDpkt, modReg, bExt, a_IsSignal, a_Laenge);
            return val;
        }
        //-----
        public void UpdateModDpkt(uint a_IDDpkt, string a_strProp, BACnet_Object_Type a_oType, bool a_IsSignal)
        {
            UpdateModDpkt(a_IDDpkt, a_strProp, a_oType, a_IsSignal, 1);
        }
        public void UpdateModDpkt(uint a_IDDpkt, string a_strProp, BACnet_Object_Type a_oType, bool a_IsSignal, int a_Laenge)
        {
            SaProperty prop = CModbusSlaveDpkt.GetProperty(a_strProp);
            if (prop == null)
                return;
            CModSlaveRegList rl = RegListe(a_IDDpkt, prop);
            if (rl == null)
                return;

            // Only a ModbusSlave value of "1" keeps the point on the slave, which then moves it to
            // the register in ModbusReg. Any other value, empty included, removes it from its
            // area.
            bool bSlave = prop.GetItemString("ModbusSlave") == "1";
            int reg = prop.GetItemInt("ModbusReg");
            bool bExt = IsExtended(prop, a_oType);
            if (bSlave)
            {
                // If the range check inside UpdateModDpkt fails, the point stays where it was and
                // no error is reported.
                rl.UpdateModDpkt(a_IDDpkt, reg, bExt, a_IsSignal, a_Laenge);
            }
            else
            {
                rl.DeleteModDpkt(a_IDDpkt);
            }
        }
        //-----
        private CModSlaveRegList RegListe(uint a_idDpkt, SaProperty prop)
        {
            CModSlaveRegList rl = null;
            // UNDEF gives null, which callers treat as no area.
            switch (CModSlaveRegList.GetDpktTypExt(a_idDpkt, prop))
            {
                case CModSlaveRegList.DpktTyp.Holding:
                    rl = this.m_HoldingList;
                    break;
                case CModSlaveRegList.DpktTyp.Coil:
                    rl = this.m_CoilList;
                    break;
                case CModSlaveRegList.DpktTyp.Zeitprogramm:
                    rl = this.m_SchedList;
                    break;
            }
            return rl;
        }
        private CModSlaveRegList RegListe(string a_strRegTyp)
        {
            CModSlaveRegList rl = null;
            // These are the same codes that DeleteModDpkt accepts.
            switch (a_strRegTyp)
            {
                case CModSlaveRegList.STR_HR:
                    rl = this.m_HoldingList;
                    break;
                case CModSlaveRegList.STR_CL:
                    rl = this.m_CoilList;
                    break;
                case CModSlaveRegList.STR_ZP:
                    rl = this.m_SchedList;
                    break;
            }
            return rl;
        }
        private CModSlaveRegList RegListe(BACnet_Object_Type a_otype)
        {
            CModSlaveRegList rl = null;

            switch (CModSlaveRegList.GetDpktTyp(a_otype))
            {
                case CModSlaveRegList.DpktTyp.Holding:
                    rl = this.m_HoldingList;
                    break;
                case CModSlaveRegList.DpktTyp.Coil:
                    rl = this.m_CoilList;
                    break;
                case CModSlaveRegList.DpktTyp.Zeitprogramm:
                    rl = this.m_SchedList;
                    break;
            }
            return rl;
        }
        private CModSlaveRegList RegListe(CModSlaveRegList.DpktTyp a_dpktTyp)
        {
            CModSlaveRegList rl = null;

            switch (a_dpktTyp)
            {
                case CModSlaveRegList.DpktTyp.Holding:
                    rl = this.m_HoldingList;
                    break;
                case CModSlaveRegList.DpktTyp.Coil:
                    rl = this.m_CoilList;
                    break;
                case CModSlaveRegList.DpktTyp.Zeitprogramm:
                    rl = this.m_SchedList;
                    break;
            }
            return rl;
        }
        //-----
        private bool IsExtended(SaProperty a_prop, BACnet_Object_Type a_otype)
        {
            bool bExt = false;
            // Multi-state objects and LGLOOP use two registers when ModbusUseRegCL is true; analog
            // objects and LOOP use two when ModbusErw is true. Any other type uses one.
            switch (a_otype)
            {
                case BACnet_Object_Type.MULTISTATE_INPUT:   // = 13,
                case BACnet_Object_Type.MULTISTATE_OUTPUT:  // = 14,
                case BACnet_Object_Type.MULTISTATE_VALUE:   // = 19,
                case BACnet_Object_Type.OBJECT_LGLOOP:              // Sonderobjekt
                    {
                        bool useCL = GpConvert.ToBool(a_prop.GetItemString("ModbusUseRegCL"));
                        if (useCL) bExt = true; else bExt = false;
                    }
                    break;
                case BACnet_Object_Type.ANALOG_INPUT:        // = 0,
                case BACnet_Object_Type.ANALOG_OUTPUT:       // = 1,
                case BACnet_Object_Type.ANALOG_VALUE:        // = 2,
                case BACnet_Object_Type.OBJECT_LOOP:                // Sonderobjekt
                    bExt = GpConvert.ToBool(a_prop.GetItemString("ModbusErw"));
                    break;
            }
            return bExt;
        }

        public static void GetMinMaxReg(uint a_IDDpkt, SaProperty a_Prop, out int a_regMin, out int a_regMax )
        {
            // The defaults of 1 to 59999 span all areas and stay in place when the ID and property
            // give UNDEF. Otherwise the area constants apply, for example 30001 to 59999 for
            // holding registers.
            a_regMin = 1;
            a_regMax = 59999;
            switch (CModSlaveRegList.GetDpktTypExt( a_IDDpkt, a_Prop))
            {
                case CModSlaveRegList.DpktTyp.Holding:
                    a_regMin = CModSlaveRegList.MIN_HOLDING;
                    a_regMax = CModSlaveRegList.MAX_HOLDING;
                    break;
                case CModSlaveRegList.DpktTyp.Coil:
                    a_regMin = CModSlaveRegList.MIN_COIL;
                    a_regMax = CModSlaveRegList.MAX_COIL;
                    break;
                case CModSlaveRegList.DpktTyp.Zeitprogramm:
                    a_regMin = CModSlaveRegList.MIN_ZPNUM;
                    a_regMax = CModSlaveRegList.MAX_ZPNUM;
                    break;
            }
        }
    }
}
