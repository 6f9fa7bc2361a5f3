/*
 * Keeps the register map of one Modbus slave area (holding registers, coils or schedules), which
 * is chosen when the list is built. Each data point ID is entered once in a hashtable that points
 * at its first register entry. A second, sorted list holds one CModbusSlaveDpkt per occupied
 * register, so every array element and the second half of an extended value each get their own
 * key. IsValid checks whether a start register and its whole span fit the area and are free or
 * already owned by the same ID; creation, update and the free-register search all depend on it.
 * UpdateModDpkt moves a search hint, m_NextReg, just past the range it placed, and GetNextFreeReg
 * starts its search from there. Static helpers map BACnet object types and ID kinds to an area.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using GPRO_DPKT_ID = System.UInt32;

using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DbUtils;

namespace IXRIRIO.GrafPro.HwUtils
{
    public class CModSlaveRegList
    {
        /// <summary>
        /// Both collections are built before Init runs, and Init runs last because it reads
        /// m_DpktTyp to pick the area limits.
        /// </summary>
        public CModSlaveRegList(DpktTyp a_Typ)
        {
            m_DpktTab = new Hashtable();
            m_Reglist = new SaSortedList<int, CModbusSlaveDpkt>();
            m_DpktTyp = a_Typ;
            Init();
        }

        private void Init()
        {
            // UNDEF matches no case, so the limits and the hint stay 0. IsValid then rejects every
            // start of zero or more, because a_Reg + count >= 0 is always true.
            switch ( m_DpktTyp )
            {
                case DpktTyp.Holding:
                    m_MinReg = MIN_HOLDING;
                    m_MaxReg = MAX_HOLDING;
                    // The holding search hint starts at 40001, which is above MIN_HOLDING (30001).
                    // Registers between the two are still reached by the later passes of
                    // GetNextFreeReg.
                    m_NextReg = 40001;
                    break;
                case DpktTyp.Coil:
                    m_MinReg = MIN_COIL;
                    m_MaxReg = MAX_COIL;
                    m_NextReg = 1;
                    break;
                case DpktTyp.Zeitprogramm:
                    m_MinReg = 1;
                    m_MaxReg = MAX_ZPNUM;
                    m_NextReg = 1;
                    break;
            }
        }
        //-----
        public void Clear()
        {
            m_DpktTab.Clear();
            m_Reglist.Clear();
            // Init also restores the search hint that UpdateModDpkt may have moved.
            Init();
        }
        //-----
        public int Count
        {
            // Counts occupied registers, not data points: an extended value of length 3 counts as
            // 6.
            get { return m_Reglist.Count; }
        }
        //-----
        public int GetRegisterFromDpktID(uint a_uIDDpkt)
        {
            // 0 means the ID is not in this area, and CModbusSlaveInfo relies on that to try the
            // next area. For an array, the register of its first element is returned, since only
            // that entry is in m_DpktTab.
            if (m_DpktTab.ContainsKey(a_uIDDpkt))
            {
                CModbusSlaveDpkt mod = m_DpktTab[a_uIDDpkt] as CModbusSlaveDpkt;
                return mod.Register;
            }
            else
                return 0;
        }
        //-----
        public bool CreateModDpkt(uint a_uiDpkt, int a_Register, bool a_Extended, bool a_IsSignal)
        {
            return CreateModDpkt(a_uiDpkt, a_Register, a_Extended, a_IsSignal, 1);
        }
        public bool CreateModDpkt(uint a_uiDpkt, int a_Register, bool a_Extended, bool a_IsSignal, int a_Laenge)
        {
            // An ID that is already present is reported as success without being checked or moved
            // to a_Register; moving an existing ID goes through UpdateModDpkt.
            if (m_DpktTab.ContainsKey(a_uiDpkt) == true)
                return true;

            // The whole span is validated before anything is added, so a failing call leaves both
            // collections unchanged.
            if (IsValid(a_uiDpkt, a_Register, a_Extended, a_Laenge) != true)
                return false;

            int regNr = a_Register;

            // regNr advances once per element here and once more inside for the second half of an
            // extended element. Example: register 100, extended, length 2 gives 100 TYP1 item 1,
            // 101 TYP2 item 1, 102 TYP1 item 2, 103 TYP2 item 2.
            for (int cnt = 0; cnt < a_Laenge; cnt++, regNr++)
            {
                CModbusSlaveDpkt dpkt1 = new CModbusSlaveDpkt(a_uiDpkt, regNr, CModbusSlaveDpkt.DPErw.SINGLE, a_IsSignal);
                if (a_Extended == true)
                    dpkt1.Erw = CModbusSlaveDpkt.DPErw.TYP1;
                // Item numbers are set only for arrays. DeleteModDpkt treats a non-zero ItemNum on
                // the first entry as the sign that it must scan for all elements.
                if (a_Laenge != 1)
                    dpkt1.ItemNum = cnt + 1;
                // Only the first element is indexed by ID, so GetRegisterFromDpktID and
                // DeleteModDpkt start from it.
                if (cnt == 0)
                    m_DpktTab.Add(a_uiDpkt, dpkt1);
                m_Reglist.Add(regNr, dpkt1);
                if (a_Extended == true)
                {
                    regNr++;
                    CModbusSlaveDpkt dpkt2 = new CModbusSlaveDpkt(a_uiDpkt, regNr, CModbusSlaveDpkt.DPErw.TYP2, a_IsSignal);
                    if (a_Laenge != 1)
                        dpkt2.ItemNum = cnt + 1;
                    m_Reglist.Add(regNr, dpkt2);
                }
            }
            return true;
        }
        //-----
        public void UpdateModDpkt(uint a_uIDDpkt, int a_Register, bool a_Extended, bool a_IsSignal)
        {
            UpdateModDpkt(a_uIDDpkt, a_Register, a_Extended, a_IsSignal, 1);
        }
        public void UpdateModDpkt(uint a_uIDDpkt, int a_Register, bool a_Extended, bool a_IsSignal, int a_Laenge)
        {
            // This check covers the whole length a_Laenge. The new range is
            // checked before the old entry is deleted, and registers the ID already holds count as
            // free.
            if (IsValid(a_uIDDpkt, a_Register, a_Extended, a_Laenge) != true)
                return;
            // Deleting first frees the old registers and removes the ID, so CreateModDpkt does not
            // return early on a known ID.
            if (m_DpktTab.ContainsKey(a_uIDDpkt))
            {
                DeleteModDpkt(a_uIDDpkt);
            }
            CreateModDpkt(a_uIDDpkt, a_Register, a_Extended, a_IsSignal, a_Laenge);

            // The hint points just past the new span: register 40010, extended, length 3 gives
            // 40016; not extended, it gives 40013.
            if (a_Extended)
                m_NextReg = a_Register + 2 * a_Laenge;
            else
                m_NextReg = a_Register + a_Laenge;
        }
        //-----
        public void SyncDpkt(Hashtable a_idTab)
        {
            // IDs are collected first and deleted afterwards, because removing hashtable keys
            // while its Keys collection is being enumerated throws InvalidOperationException.
            List<GPRO_DPKT_ID> dellist = new List<GPRO_DPKT_ID>();
            foreach (GPRO_DPKT_ID id in m_DpktTab.Keys)
            {
                // Only whether the key is in a_idTab counts; its values are ignored.
                if (a_idTab.ContainsKey(id) == false)
                    dellist.Add(id);
            }
            foreach (GPRO_DPKT_ID id in dellist)
                DeleteModDpkt(id);
        }
        //-----
        public void DeleteModDpkt(uint a_uIDDpkt)
        {
            if (m_DpktTab.ContainsKey(a_uIDDpkt) == false)
                return;
            CModbusSlaveDpkt dpkt = m_DpktTab[a_uIDDpkt] as CModbusSlaveDpkt;
            // ItemNum 0 marks a single element, which occupies only its own register and, when
            // extended, register + 1.
            if (dpkt.ItemNum == 0)
            {
                int regNr = dpkt.Register;
                int regNr2 = 0;
                if (dpkt.Erw != CModbusSlaveDpkt.DPErw.SINGLE)
                    regNr2 = regNr + 1;
                m_Reglist.Remove(regNr);
                if (regNr2 != 0)
                    m_Reglist.Remove(regNr2);
            }
            else
            {
                // For an array, every entry carrying this ID is gathered from the register list
                // first, and the keys are removed after the loop, so Values is not changed while
                // it is being enumerated.
                List<int> dellist = new List<int>();
                foreach ( CModbusSlaveDpkt d in m_Reglist.Values )
                {
                    if ( d.DpktID == a_uIDDpkt )
                        dellist.Add(d.Register);
                }
                foreach ( int r in dellist )
                    m_Reglist.Remove(r);
            }
            // The ID index is dropped last, after the entry found through it has been used.
            m_DpktTab.Remove(a_uIDDpkt);
        }
        //-----
        public enum SPFilter
        {
            ALLE,
            SIGNALE,
            PARAMETER
        }
        /// <summary>
        /// Returns one entry per occupied register in the list's key order, so both halves of an
        /// extended value appear. ALLE takes all entries, SIGNALE only signal entries and PARAMETER
        /// the rest.
        /// </summary>
        public List<CModbusSlaveDpkt> Register(SPFilter a_filter)
        {
            List<CModbusSlaveDpkt> arr = new List<CModbusSlaveDpkt>();
            foreach (CModbusSlaveDpkt mod in m_Reglist.Values)
            {
                if (a_filter == SPFilter.ALLE)
                    arr.Add(mod);
                else if (a_filter == SPFilter.SIGNALE && mod.IsSignal == true)
                    arr.Add(mod);
                else if (a_filter == SPFilter.PARAMETER && mod.IsSignal != true)
                    arr.Add(mod);
            }
            return arr;
        }
        //-----
        public int _GetNextFreeReg(uint a_DpktID, int a_RegNum, bool a_bErw)
        {
            return GetNextFreeReg(a_DpktID, a_RegNum, a_bErw, 1);
        }
        /// <summary>
        /// Gibt alle Register, die der Dpkt ggf. belegt. Alle Register der Arrayelemente und bei 
        ///     ModBus erweitert noch Register + 1, hier die Berechnung mit Erweiterung
        /// </summary>
        public int GetNextFreeReg(uint a_DpktID, int a_RegNum, bool a_bErw, int a_Laenge)
        {
            // The requested register wins when its whole span is usable. Callers passing 0 always
            // fall through to the search, since 0 is below every area minimum.
            if (IsValid(a_DpktID, a_RegNum, a_bErw, a_Laenge) == true)
                return a_RegNum;
            int newReg = m_NextReg;

            // First pass: at most 200 candidates starting at the hint m_NextReg, for example 40001
            // to 40200 for a fresh holding list.
            for (int i = 0; i < 200 && newReg <= m_MaxReg; newReg++, i++)
            {
                if (IsValid(a_DpktID, newReg, a_bErw, a_Laenge) == true)
                    return newReg;
            }

            //  noch nicht gefunden, dann nach dem letzten verwendeten Register suchen
            int last = m_Reglist.Count - 1;
            // Resumes just after the highest register in use, or at the area minimum when the
            // list is empty.
            newReg = (last >= 0) ? m_Reglist.Keys[last] : m_MinReg - 1;
            // Second pass: the pre-increment tests from highest used + 1 upward. The last test, at
            // m_MaxReg + 1, fails the range check and ends the loop.
            while (newReg <= m_MaxReg)          // Schleife über die restlichen Register
            {
                if (IsValid(a_DpktID, ++newReg, a_bErw, a_Laenge) == true)
                    return newReg;
            }
            // noch nicht gefunden, dann vom kleinsten Register bis zum letzten verwendeten Register suchen
            int first = (last >= 0) ? m_Reglist.Keys[last] : m_MinReg - 1;
            // first holds the same highest used register, so this third pass scans from m_MinReg
            // up to one above it and reaches gaps left below the used range.
            newReg = m_MinReg - 1;
            while (newReg <= first)
            {
                if (IsValid(a_DpktID, ++newReg, a_bErw, a_Laenge) == true)
                    return newReg;
            }
            //  gibt's nicht mehr;
            return 0;
        }
        public bool IsValid(uint a_uIDDpkt, int a_Reg, bool a_bErw)
        {
            return IsValid(a_uIDDpkt, a_Reg, a_bErw, 1);
        }
        public bool IsValid(uint a_uIDDpkt, int a_Reg, bool a_bErw, int a_Laenge)
        {
            try
            {
                bool used = false;
                // An extended value takes two registers per element, so length 3 extended spans 6
                // registers.
                int reg_cnt = a_bErw ? (2 * a_Laenge) : a_Laenge;
                // The end of the span must stay below m_MaxReg. With holding limits, a single
                // register at 59997 passes (59998 < 59999), while one at 59998 does not.
                if (a_Reg < m_MinReg || a_Reg + reg_cnt >= m_MaxReg)
                    return false;

                // This loop only answers whether any register of the span is taken; a fully free
                // span is valid at once.
                for (int cnt = 0; cnt < reg_cnt; cnt++)
                {
                    if (m_Reglist.ContainsKey(a_Reg + cnt))
                    {
                        used = true;
                        break;
                    }
                }

                if (used == false)
                    return true;
                // ist das Register von dem DpKt selbst verwendet ?
                for (int cnt = 0; cnt < reg_cnt; cnt++)
                {
                    if (m_Reglist.ContainsKey(a_Reg + cnt))
                    {
                        // Registers held by the same ID count as free, so an ID can be placed
                        // again over its own span. Any other owner rejects the span.
                        CModbusSlaveDpkt dp = m_Reglist[a_Reg + cnt];
                        if (dp.DpktID != a_uIDDpkt)
                            return false;
                    }
                }
                return true;
            }
            catch (SystemException)
            {
                // Any SystemException raised during the check makes the register count as invalid
                // instead of propagating.
                return false;
            }
        }
        // ------
        public enum DpktTyp
        {
            UNDEF,
            Holding,//holding register
            Coil,//coils
            Zeitprogramm
        }

        /// <summary>
        /// Analog objects and the loop go to holding registers; binary, multi-state and the other
        /// special objects go to coils; SCHEDULE goes to schedules. Every other type stays UNDEF.
        /// </summary>
        public static DpktTyp GetDpktTyp(BACnet_Object_Type a_otype)
        {
            DpktTyp dpType = DpktTyp.UNDEF;
            switch (a_otype)
            {
                case BACnet_Object_Type.ANALOG_INPUT:        // = 0,
                case BACnet_Object_Type.ANALOG_OUTPUT:       // = 1,
                case BACnet_Object_Type.ANALOG_VALUE:        // = 2,
                case BACnet_Object_Type.OBJECT_LOOP:                // Sonderobjekt
                    dpType = DpktTyp.Holding;
                    break;
                case BACnet_Object_Type.BINARY_INPUT:        // = 3,
                case BACnet_Object_Type.BINARY_OUTPUT:       // = 4,
                case BACnet_Object_Type.BINARY_VALUE:        // = 5,
                case BACnet_Object_Type.MULTISTATE_INPUT:   // = 13,
                case BACnet_Object_Type.MULTISTATE_OUTPUT:  // = 14,
                case BACnet_Object_Type.MULTISTATE_VALUE:   // = 19,
                case BACnet_Object_Type.OBJECT_LGLOOP:              // Sonderobjekt
                case BACnet_Object_Type.OBJECT_MINIPID:             // Sonderobjekt
                case BACnet_Object_Type.OBJECT_MLGLOOP:             // Sonderobjekt
                    dpType = DpktTyp.Coil;
                    break;
                case BACnet_Object_Type.SCHEDULE:
                    dpType = DpktTyp.Zeitprogramm;
                    break;
            }
            return dpType;
        }

        /// <summary>
        /// Only the ASTERMINAL kind yields ANALOG_VALUE; the other listed kinds and every unlisted
        /// kind give OBJECT_INVALID.
        /// </summary>
        public static BACnet_Object_Type GetDpktOType(GPRO_DPKT_ID a_dpktID)
        {
            BACnet_Object_Type otype = BACnet_Object_Type.OBJECT_INVALID;
            IDKenner idKenner = IdMgr.GetKennerFromID(a_dpktID);
            switch (idKenner)
            {
                case IDKenner.KENNER_META_TERMINAL:          // ORDIG_METAD_CONST = 0x09, // 9
                case IDKenner.KENNER_ND_TERMINAL:            // ORDIG_ND_CONST =0x0B,     // 11
                case IDKenner.KENNER_NDMETA_TERMINAL:        // ORDIG_NDM_CONST =0x0D,    // 13
                case IDKenner.KENNER_ANALOG_CONST:           // ORDIG_ANALOG_CONST = 0x56, //86
                    break;
                case IDKenner.KENNER_ASTERMINAL:             // ORDIG_AS_CONST= 0x15,     // 21
                    otype = BACnet_Object_Type.ANALOG_VALUE;
                    break;
            }
            return otype;
        }
        // -----
        public static CModSlaveRegList.DpktTyp GetDpktTyp(uint a_uID)
        {
            CModSlaveRegList.DpktTyp dpType = CModSlaveRegList.DpktTyp.UNDEF;
            // The area follows from the kind that IdMgr reads out of the ID. Unlisted kinds give
            // UNDEF, which GetDpktTypExt then resolves through the property.
            IDKenner idKenner = IdMgr.GetKennerFromID(a_uID);

            switch (idKenner)
            {
                case IDKenner.KENNER_META_TERMINAL:          // ORDIG_METAD_CONST = 0x09, // 9
                case IDKenner.KENNER_ND_TERMINAL:            // ORDIG_ND_CONST =0x0B,     // 11
                case IDKenner.KENNER_NDMETA_TERMINAL:        // ORDIG_NDM_CONST =0x0D,    // 13
                case IDKenner.KENNER_ASTERMINAL:             // ORDIG_AS_CONST= 0x15,     // 21
                case IDKenner.KENNER_VA_TERMINAL:            // VALID_ARMAT_WIDEST = 22,  // 22
                case IDKenner.KENNER_ANALOG_CONST:           // ORDIG_ANALOG_CONST = 0x56, //86
                    dpType = DpktTyp.Holding;
                    break;
                case IDKenner.KENNER_DIG_TERMINAL:           // DIGITAL_CONST = 0x0A, // 10
                case IDKenner.KENNER_BDG_TERMINAL:           // ORDIG_BDG_CONST = 0x0C, // 12
                case IDKenner.KENNER_NXOR_TERMINAL:          // ORDIG_NXOR_CONST = 0x0E, // 14
                case IDKenner.KENNER_DSCONST:                // ORDIG_DSCONST= 0x18,//24  //DS Konstante
                case IDKenner.KENNER_DSHHCONST:              // ORDIG_DSHHCONST= 0x19,//25  //DS HHKonstante
                case IDKenner.KENNER_DM_CONST:               // ORDIG_DM_CONST= 0x57,//87  //DM Konstante
                case IDKenner.KENNER_NGTERMINAL:             // ORDIG_NGTERMINAL = 0x5a,//90  //NextGenTerminal
                    dpType = DpktTyp.Coil;
                    break;
                // These HH, DP and S kinds default to coils here; GetDpktTypExt can move them to
                // holding registers based on ModbusUseRegCL.
                case IDKenner.KENNER_AS_HH_TERMINAL:         // ORDIG_AS_HH_CONST = 0x39,//57  //AS-HH Konstante
                case IDKenner.KENNER_AM_HH_TERMINAL:         // ORDIG_AM_HH_CONST = 0x3B,//59  //AM-HH Konstante
                case IDKenner.KENNER_AM_DP_TERMINAL:         // ORDIG_AM_DP_CONST = 0x3C,//60  //AM-DP Konstante
                case IDKenner.KENNER_ADMS_TERMINAL:          // ORDIG_ADMS_CONST = 0x3D,//61  //AM-S Konstante
                case IDKenner.KENNER_DM_HHCONST:             // ORDIG_DM_HHCONST= 0x59,//89  //DM HH_Konstante
                    dpType = DpktTyp.Coil;
                    break;
                case IDKenner.KENNER_DMTERMINAL:             // ORDIG_DMTERMINAL = 0x1C,//28  //DM Terminal
                    dpType = DpktTyp.Zeitprogramm;
                    break;
            }
            return dpType;
        }
        // -----
        public static CModSlaveRegList.DpktTyp GetDpktTypExt(uint a_uID, SaProperty a_prop)
        {
            // The result starts from the ID kind. The property only decides when that gives UNDEF
            // or when the ID is one of the kinds in the switch below.
            CModSlaveRegList.DpktTyp dpType = GetDpktTyp(a_uID);
            // The signals, parameters and schedules of the plant carry no terminal kind: the BACnet
            // type of their properties (the element name) names the area; a multi-state value goes
            // by ModbusUseRegCL as the HH terminals below.
            BACnet_Object_Type oTyp;
            if (dpType == DpktTyp.UNDEF && a_prop != null && Enum.TryParse(a_prop.Name, out oTyp))
            {
                dpType = GetDpktTyp(oTyp);
                string strCL = a_prop.GetItemString("ModbusUseRegCL");
                if (dpType == DpktTyp.Coil && !string.IsNullOrWhiteSpace(strCL) && (oTyp == BACnet_Object_Type.MULTISTATE_VALUE ||
                    oTyp == BACnet_Object_Type.MULTISTATE_INPUT || oTyp == BACnet_Object_Type.MULTISTATE_OUTPUT))
                    dpType = GpConvert.ToBool(strCL) ? DpktTyp.Coil : DpktTyp.Holding;
            }

            // For the HH, DP and S kinds, a non-blank ModbusUseRegCL overrides the area: true
            // keeps coils and false selects holding registers. A blank value keeps the result from
            // above.
            if (a_prop != null)
            {
                IDKenner idKenner = IdMgr.GetKennerFromID(a_uID);
                switch (idKenner)
                {
                    case IDKenner.KENNER_AS_HH_TERMINAL:         // ORDIG_AS_HH_CONST = 0x39,//57  //AS-HH Konstante
                    case IDKenner.KENNER_AM_HH_TERMINAL:         // ORDIG_AM_HH_CONST = 0x3B,//59  //AM-HH Konstante
                    case IDKenner.KENNER_AM_DP_TERMINAL:         // ORDIG_AM_DP_CONST = 0x3C,//60  //AM-DP Konstante
                    case IDKenner.KENNER_ADMS_TERMINAL:          // ORDIG_ADMS_CONST = 0x3D,//61  //AM-S Konstante
                    case IDKenner.KENNER_DM_HHCONST:             // ORDIG_DM_HHCONST= 0x59,//89  //DM HH_Konstante
                        {
                            string str = a_prop.GetItemString("ModbusUseRegCL");
                            if (string.IsNullOrWhiteSpace(str) == false)
                                dpType = GpConvert.ToBool(str) ? DpktTyp.Coil : DpktTyp.Holding;
                        }
                        break;
                }
            }
            return dpType;
        }


        // ------
        public const int MIN_COIL = 1;
        /// <summary>
        /// These are the area limits, and IsValid keeps the end of a span below the maximum. The
        /// string codes below let CModbusSlaveInfo select a list by name.
        /// </summary>
        public const int MAX_COIL = 29999;
        public const int MIN_HOLDING = 30001;
        public const int MAX_HOLDING = 59999;
        public const int MIN_ZPNUM = 1;
        public const int MAX_ZPNUM = 1000;
        public const string STR_HR = "HR";
        public const string STR_CL = "CL";
        public const string STR_ZP = "ZP";
        //-----

        private Hashtable m_DpktTab = null;
        /// <summary>
        /// m_DpktTab maps a data point ID to the entry of its first register. This list maps every
        /// occupied register number to its entry, and its last key is the highest register in use.
        /// </summary>
        private SaSortedList<int, CModbusSlaveDpkt> m_Reglist = null;
        private DpktTyp m_DpktTyp = DpktTyp.UNDEF;
        private int m_MinReg = 0;
        private int m_MaxReg = 0;
        /// <summary>
        /// Search start for GetNextFreeReg, set by Init and by UpdateModDpkt.
        /// </summary>
        private int m_NextReg = 0;

    }
}
