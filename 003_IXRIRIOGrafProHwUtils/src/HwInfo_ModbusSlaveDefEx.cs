/*
 * Builds the Modbus slave configuration for one CPU from its holding registers, coils and
 * poll/schedule entries. AddModbusSlaveDefEx looks up the CPU's slave info and appends one
 * numbered "n=hexid" definition entry per register to ListDef. It then fills
 * tabModbusCfgObj[strSource]["SECTION"] with one string list per register id and records each id
 * in tabModbusCfgUsedObj. Data points come from stHwAccel when it is given, otherwise from the
 * current project. AddModbusInterfaceDefEx appends one definition entry for an interface and
 * builds that interface's section from the configuration attributes. Both methods return the last
 * definition number they used, so a caller can chain them to keep numbering continuous.
 */
using System;
using System.Windows.Forms;

namespace IXRIRIO.GrafPro.HwUtils
{
    public partial class HwInfo : IXRIRIO.E33_Utils.GrafPro.IHwInfo
    {
        /// <summary>
        /// Returns a pair whose key is the last definition number used and whose value is the
        /// number of holdings, coils and schedule entries. If the CPU has no slave info, it returns
        /// iStartNumListDef and 0 and changes none of the lists or tables. Section lists are only
        /// added, never replaced, so calling this again for the same strSource keeps earlier
        /// sections for any id that is already present.
        /// </summary>
        private System.Collections.Generic.KeyValuePair<int, int> AddModbusSlaveDefEx(string strSource,  IXRIRIO.GrafPro.WmBibliothek.XML_Zentralgeraet cpu, int iStartNumListDef, IXRIRIO.E33_Utils.StrList ListDef, System.Collections.Generic.Dictionary<uint, object> tabModbusCfgUsedObj, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<uint, IXRIRIO.E33_Utils.StrList>>> tabModbusCfgObj, SymTabHwAccelerator stHwAccel)
        {
            // A null result means this CPU has no Modbus slave definition, which is the early-exit
            // case below.
            CModbusSlaveInfo slaveInfo = ModbusSlaveInfoList.GetModbusCpu(cpu.IdGeraet);

            if (slaveInfo == null)
                return new System.Collections.Generic.KeyValuePair<int, int>(iStartNumListDef,  0);

            // Creates the per-source table before any indexing by strSource, because the indexer
            // would throw KeyNotFoundException on a missing key.
            if (!tabModbusCfgObj.ContainsKey(strSource))
                tabModbusCfgObj.Add(strSource, new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<uint,IXRIRIO.E33_Utils.StrList>>());

            // Maps an IDKenner kind plus a register address to the uint id that serves as the
            // ListDef value and as the key of both tables.
            IXRIRIO.E33_Utils.GrafPro.ISaIdMgr id = IXRIRIO.E33_Utils.GrafPro.Globals.IdMgr as IXRIRIO.E33_Utils.GrafPro.ISaIdMgr;
            // The project is read only when stHwAccel is null, to resolve signals and parameters.
            IXRIRIO.GrafPro.DataBase.Anlage ap = Daten.CurrentProjekt;

            string s, strRet, sEigenschaften;
            // Holding Register      -> Input Reg
            var list = slaveInfo.Holdings(CModSlaveRegList.SPFilter.ALLE);
            // Coils                 -> Discret Inputs
            var coils = slaveInfo.Coils(  CModSlaveRegList.SPFilter.ALLE);
            // POll & Schedule       ->  Discret Outputs
            var sched = slaveInfo.Sched();

            // The returned count is taken from the unfiltered lists here, so it does not depend on
            // how many sections are created below; for example, 4 holdings, 2 coils and 1 schedule
            // entry give 7.
            int iCountRegs = list.Count;
            int iCountColis = coils.Count;
            // The schedule part of the count comes from CountSched(), not from sched.Count.
            int iCountSched = slaveInfo.CountSched();

            int iCount = iCountRegs + iCountColis + iCountSched;
            int iRegAdr;
            uint item;

            /// Def list foreach Slave-Device

            foreach (var dp in list)
            {
                // Entries are numbered in the order holdings, coils, schedule, so that order fixes
                // which ListDef number each register gets.
                iRegAdr = dp.Register;
                item = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.InputReg, iRegAdr);
                // The number is pre-incremented, so starting at 5 with three holdings gives
                // entries 6, 7 and 8, and the returned key is the last of them.
                strRet = (++iStartNumListDef) + "=" + IXRIRIO.E33_Utils.GpConvert.ToHex(item);
                ListDef.Add(strRet); // ID
            }

            foreach (var dp in coils)
            {
                iRegAdr = dp.Register;
                item = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.DiscreteInput, iRegAdr);
                strRet = (++iStartNumListDef) + "=" + IXRIRIO.E33_Utils.GpConvert.ToHex(item);
                ListDef.Add(strRet); // ID
            }

            foreach (var dp in sched)
            {
                iRegAdr = dp.Register;
                item = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.DiscreteOutput, iRegAdr);
                strRet = (++iStartNumListDef) + "=" + IXRIRIO.E33_Utils.GpConvert.ToHex(item);
                ListDef.Add(strRet); // ID
            }

            // XInit
            if (!tabModbusCfgObj[strSource].ContainsKey("SECTION"))
                tabModbusCfgObj[strSource].Add("SECTION", new System.Collections.Generic.Dictionary<uint,IXRIRIO.E33_Utils.StrList>());

            /// XInit from signals
            list = slaveInfo.Holdings(CModSlaveRegList.SPFilter.SIGNALE);
            // TYP2 entries are skipped because the TYP1 entry of the same value already creates
            // the section for its second register at Register+1.
            foreach (var dp in list)
            {
                if (dp.Erw == CModbusSlaveDpkt.DPErw.TYP2)
                    continue;

                IXRIRIO.GrafPro.Datentypen.CSaGPItemDatenpunkt anySigItem = null;

                // With an accelerator, the data point is looked up by DpktID in its table; an
                // entry that is missing or of another type leaves anySigItem null.
                if (stHwAccel != null)
                {
                    SaPluginInterface.IDpData anySigData = stHwAccel.dpInfo.GetTabInfoObject(dp.DpktID) as SaPluginInterface.IDpData;
                    if (anySigData != null && anySigData.Value is IXRIRIO.GrafPro.Datentypen.CSaGPItemDatenpunkt)
                        anySigItem = (IXRIRIO.GrafPro.Datentypen.CSaGPItemDatenpunkt)anySigData.Value;
                }
                else
                    anySigItem = ap.FbCfg.SIG.GetDP((int)dp.DpktID);

                // Every signal holding must resolve to a data point, because Eigenschaften is read
                // here without a check.
                sEigenschaften = anySigItem.Eigenschaften;
                // AddSkal receives both the raw property string and its parsed form.
                IXRIRIO.E33_Utils.SaProperty attrs = GetProperty(sEigenschaften);

                iRegAdr = dp.Register;
                item = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.InputReg, iRegAdr);

                // The id is recorded as used even when its section already exists; only the keys
                // of this table are written here.
                if (!tabModbusCfgUsedObj.ContainsKey(item))
                    tabModbusCfgUsedObj.Add(item,  null);

                // The first section created for an id is kept, and the check also keeps
                // Dictionary.Add from throwing on a duplicate key.
                if (!tabModbusCfgObj[strSource]["SECTION"].ContainsKey(item))
                {
                    IXRIRIO.E33_Utils.StrList lst = new IXRIRIO.E33_Utils.StrList();
                    // Each section list holds, in order, the header from ToSection, a LINK line
                    // with the data point id, the scaling lines from AddSkal, and an optional
                    // MOD_KNG line.
                    s = IXRIRIO.E33_Utils.GpConvert.ToSection(item);
                    lst.Add(s);

                    s = "LINK=" + IXRIRIO.E33_Utils.GpConvert.ToHex(dp.DpktID);
                    lst.Add(s);

                    AddSkal(dp.Erw, sEigenschaften, attrs, lst);

                    // A TYP1 value spans two registers: Register gets MOD_KNG=1 and Register+1
                    // gets its own section with the same LINK, TYP2 scaling and MOD_KNG=2; for
                    // example, register 100 yields sections for the InputReg ids of 100 and 101.
                    if (dp.Erw == CModbusSlaveDpkt.DPErw.TYP1)
                    {
                        // Kennung TYP1 (Low)
                        lst.Add("MOD_KNG=1");

                        // + TYP2 (High)
                        uint item2 = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.InputReg, iRegAdr + 1);
                        // The high register is recorded as used on its own, so it counts as
                        // occupied even though no TYP2 entry is processed for it.
                        if (!tabModbusCfgUsedObj.ContainsKey(item2))
                            tabModbusCfgUsedObj.Add(item2,  null);

                        if (!tabModbusCfgObj[strSource]["SECTION"].ContainsKey(item2))
                        {
                            IXRIRIO.E33_Utils.StrList lst2 = new IXRIRIO.E33_Utils.StrList();
                            s = IXRIRIO.E33_Utils.GpConvert.ToSection(item2);
                            lst2.Add(s);

                            s = "LINK=" + IXRIRIO.E33_Utils.GpConvert.ToHex(dp.DpktID);
                            lst2.Add(s);

                            AddSkal(CModbusSlaveDpkt.DPErw.TYP2, sEigenschaften, attrs, lst2);

                            lst2.Add("MOD_KNG=2");
                            // The high-register section is inserted before the low-register
                            // section at the end of this block.
                            tabModbusCfgObj[strSource]["SECTION"].Add(item2, lst2);
                        }
                    }

                    tabModbusCfgObj[strSource]["SECTION"].Add(item, lst);
                }
            }

            /// XInit from Parameter / Listenparam
            list = slaveInfo.Holdings(CModSlaveRegList.SPFilter.PARAMETER);

            foreach (var dp in list)
            {
                // The high part of a two-register parameter is already produced by the TYP1 branch
                // below.
                if (dp.Erw == CModbusSlaveDpkt.DPErw.TYP2)
                {
                    // INT or REAL in 2 reg's
                    continue;
                }

                IXRIRIO.GrafPro.Datentypen.CSaGPItemParameter anyParaItem = null;

                // Parameters are resolved the same way as signals, but against the parameter type
                // and the project's parameter table.
                if (stHwAccel != null)
                {
                    SaPluginInterface.IDpData anyParaData = stHwAccel.dpInfo.GetTabInfoObject(dp.DpktID) as SaPluginInterface.IDpData;
                    if (anyParaData != null && anyParaData.Value is IXRIRIO.GrafPro.Datentypen.CSaGPItemParameter)
                        anyParaItem = (IXRIRIO.GrafPro.Datentypen.CSaGPItemParameter)anyParaData.Value;
                }
                else
                    anyParaItem = ap.FbCfg.PARA.GetParameter(dp.DpktID);

                // As with signals, each parameter holding must resolve here, because its
                // properties are read without a check.
                sEigenschaften = anyParaItem.Eigenschaften;
                IXRIRIO.E33_Utils.SaProperty attrs = GetProperty(sEigenschaften);

                // ItemNum 0 is a plain parameter; ItemNum 1 is handled as a list parameter; any
                // larger ItemNum is skipped.
                if (dp.ItemNum == 0)
                {
                    /// Normal INT or REAL
                    iRegAdr = dp.Register;
                    item = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.InputReg, iRegAdr);

                    if (!tabModbusCfgUsedObj.ContainsKey(item))
                        tabModbusCfgUsedObj.Add(item,  null);
    
                    if (!tabModbusCfgObj[strSource]["SECTION"].ContainsKey(item))
                    {
                        IXRIRIO.E33_Utils.StrList lst = new IXRIRIO.E33_Utils.StrList();
                        s = IXRIRIO.E33_Utils.GpConvert.ToSection(item);
                        lst.Add(s);

                        s = "LINK=" + IXRIRIO.E33_Utils.GpConvert.ToHex(dp.DpktID);
                        lst.Add(s);

                        AddSkal(dp.Erw, sEigenschaften, attrs, lst);

                        if (dp.Erw == CModbusSlaveDpkt.DPErw.TYP1)
                        {
                            // Kennung TYP1 (Low)
                            lst.Add("MOD_KNG=1");

                            // + TYP2 (High)
                            uint item2 = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.InputReg, iRegAdr + 1);
                            if (!tabModbusCfgUsedObj.ContainsKey(item2))
                                tabModbusCfgUsedObj.Add(item2,  null);

                            if (!tabModbusCfgObj[strSource]["SECTION"].ContainsKey(item2))
                            {
                                IXRIRIO.E33_Utils.StrList lst2 = new IXRIRIO.E33_Utils.StrList();
                                s = IXRIRIO.E33_Utils.GpConvert.ToSection(item2);
                                lst2.Add(s);

                                s = "LINK=" + IXRIRIO.E33_Utils.GpConvert.ToHex(dp.DpktID);
                                lst2.Add(s);

                                AddSkal(CModbusSlaveDpkt.DPErw.TYP2, sEigenschaften, attrs, lst2);

                                lst2.Add("MOD_KNG=2");
                                tabModbusCfgObj[strSource]["SECTION"].Add(item2, lst2);
                            }
                        }

                        // The section is added after its TYP1 partner, in the same order as in the
                        // signal loop.
                        tabModbusCfgObj[strSource]["SECTION"].Add(item, lst);
                    }
                }
                else if (dp.ItemNum <= 1)
                {
                    /// Test if listenParameter
                    if (!(anyParaItem is IXRIRIO.GrafPro.Datentypen.CSaGPItemListenParameter))
                        continue;

                    /// Field MD
                    IXRIRIO.GrafPro.Datentypen.CSaGPItemListenParameter item2 = (IXRIRIO.GrafPro.Datentypen.CSaGPItemListenParameter)anyParaItem;
                    // WerteFeld is indexed from 1 up to Count inclusive by the loop below.
                    IXRIRIO.GrafPro.Datentypen.TabParaField field = item2.WerteFeld;

                    iRegAdr = dp.Register;

                    // Each field element takes the next register. When a TYP1 element's section is
                    // new, the extra increment inside the branch makes the stride two, so Register
                    // 200 with three elements gives 200/201, 202/203 and 204/205.
                    for( uint i = 1 ; i <= field.Count ; i++, iRegAdr++)
                    {
                        // Each element is linked by its own ItemId, not by the parameter's DpktID.
                        IXRIRIO.GrafPro.Datentypen.TabParaFieldItem fitem = field[i] as IXRIRIO.GrafPro.Datentypen.TabParaFieldItem;

                        item = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.InputReg, iRegAdr);

                        if (!tabModbusCfgUsedObj.ContainsKey(item))
                            tabModbusCfgUsedObj.Add(item,  null);

                        if (!tabModbusCfgObj[strSource]["SECTION"].ContainsKey(item))
                        {
                            IXRIRIO.E33_Utils.StrList liste = new IXRIRIO.E33_Utils.StrList();
                            s = IXRIRIO.E33_Utils.GpConvert.ToSection(item);
                            liste.Add(s);

                            s = "LINK=" + IXRIRIO.E33_Utils.GpConvert.ToHex(fitem.ItemId);
                            liste.Add(s);

                            // Every element uses the parent parameter's scaling properties.
                            AddSkal(dp.Erw , sEigenschaften, attrs, liste);

                            if (dp.Erw == CModbusSlaveDpkt.DPErw.TYP1)
                            {
                                // Kennung TYP1 (Low)
                                liste.Add("MOD_KNG=1");

                                //Besonderheit: Listenparameter belegen zwei ereichen eines Register
                                // + TYP2 (High)
                                iRegAdr++;
                                // iRegAdr has already been advanced to the high register, so the
                                // loop's own increment then moves on to the next element's low
                                // register.
                                uint item22 = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.InputReg, iRegAdr);
                                if (!tabModbusCfgUsedObj.ContainsKey(item22))
                                    tabModbusCfgUsedObj.Add(item22,  null);

                                if (!tabModbusCfgObj[strSource]["SECTION"].ContainsKey(item22))
                                {
                                    IXRIRIO.E33_Utils.StrList lst2 = new IXRIRIO.E33_Utils.StrList();
                                    s = IXRIRIO.E33_Utils.GpConvert.ToSection(item22);
                                    lst2.Add(s);

                                    s = "LINK=" + IXRIRIO.E33_Utils.GpConvert.ToHex(fitem.ItemId);
                                    lst2.Add(s);

                                    AddSkal(CModbusSlaveDpkt.DPErw.TYP2, sEigenschaften, attrs, lst2);

                                    lst2.Add("MOD_KNG=2");
                                    tabModbusCfgObj[strSource]["SECTION"].Add(item22, lst2);
                                }
                            }

                            // Each element's low section is added after its high section.
                            tabModbusCfgObj[strSource]["SECTION"].Add(item, liste);
                        }
                    }
                }
                else
                {
                    /// skip
                    continue;
                }
            }

            /// XInit from Coils  (Discret Inputs)
            coils = slaveInfo.Coils(CModSlaveRegList.SPFilter.SIGNALE);
            // Coil signals get no property lookup and no scaling lines; their sections hold only
            // the header, the LINK line and an optional MOD_KNG line.
            foreach (var dp in coils)
            {
                // TYP2 coils are skipped because their TYP1 partner creates the section at
                // Register+1.
                if (dp.Erw == CModbusSlaveDpkt.DPErw.TYP2)
                {
                    // Immer nur ein DP pro Register
                    continue; 
                }

                iRegAdr = dp.Register;
                // Coils use DiscreteInput ids, so they are keyed separately from the InputReg ids
                // of the holdings.
                item = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.DiscreteInput, iRegAdr);

                if (!tabModbusCfgUsedObj.ContainsKey(item))
                    tabModbusCfgUsedObj.Add(item,  null);

                if (!tabModbusCfgObj[strSource]["SECTION"].ContainsKey(item))
                {
                    IXRIRIO.E33_Utils.StrList lst = new IXRIRIO.E33_Utils.StrList();
                    s = IXRIRIO.E33_Utils.GpConvert.ToSection(item);
                    lst.Add(s);

                    s = "LINK=" + IXRIRIO.E33_Utils.GpConvert.ToHex(dp.DpktID);
                    lst.Add(s);

                    // A TYP1 coil is paired with the DiscreteInput id of Register+1 in the same
                    // way as a holding register, but without scaling.
                    if (dp.Erw == CModbusSlaveDpkt.DPErw.TYP1)
                    {
                        // Kennung TYP1 (Low)
                        lst.Add("MOD_KNG=1");

                        // + TYP2 (High)
                        uint item2 = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.DiscreteInput, iRegAdr + 1);
                        if (!tabModbusCfgUsedObj.ContainsKey(item2))
                            tabModbusCfgUsedObj.Add(item2,  null);

                        if (!tabModbusCfgObj[strSource]["SECTION"].ContainsKey(item2))
                        {
                            IXRIRIO.E33_Utils.StrList lst2 = new IXRIRIO.E33_Utils.StrList();
                            s = IXRIRIO.E33_Utils.GpConvert.ToSection(item2);
                            lst2.Add(s);

                            s = "LINK=" + IXRIRIO.E33_Utils.GpConvert.ToHex(dp.DpktID);
                            lst2.Add(s);

                            lst2.Add("MOD_KNG=2");
                            tabModbusCfgObj[strSource]["SECTION"].Add(item2, lst2);
                        }
                    }

                    tabModbusCfgObj[strSource]["SECTION"].Add(item, lst);
                }
            }

            /// XInit from Output-Parameter / Listenparam
            coils = slaveInfo.Coils(CModSlaveRegList.SPFilter.PARAMETER);

            // Here the TYP2 check sits inside the ItemNum branches, so the parameter is looked up
            // even for entries that are then skipped.
            foreach (var dp in coils)
            {
                IXRIRIO.GrafPro.Datentypen.CSaGPItemParameter anyParameter = null;

                // The resolved parameter is used below for the list-parameter type test.
                if (stHwAccel != null)
                {
                    SaPluginInterface.IDpData acd = stHwAccel.dpInfo.GetTabInfoObject(dp.DpktID) as SaPluginInterface.IDpData;
                    if (acd != null && acd.Value is IXRIRIO.GrafPro.Datentypen.CSaGPItemParameter)
                        anyParameter = (IXRIRIO.GrafPro.Datentypen.CSaGPItemParameter)acd.Value;
                }
                else
                    anyParameter = ap.FbCfg.PARA.GetParameter(dp.DpktID);
                
                s = anyParameter.Eigenschaften;

                // The ItemNum split matches the holding-parameter loop: 0 is a plain value, 1 is a
                // list parameter, and anything else is skipped.
                if (dp.ItemNum == 0)
                {
                    /// Normal BOOL
                    if (dp.Erw == CModbusSlaveDpkt.DPErw.TYP2)
                        continue; // Immer nur ein DP pro Register


                    iRegAdr = dp.Register;
                    // From here the structure matches the coil-signal loop, with DiscreteInput ids
                    // and no scaling.
                    item = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.DiscreteInput, iRegAdr);

                    if (!tabModbusCfgUsedObj.ContainsKey(item))
                        tabModbusCfgUsedObj.Add(item,  null);

                    if (!tabModbusCfgObj[strSource]["SECTION"].ContainsKey(item))
                    {
                        IXRIRIO.E33_Utils.StrList lst = new IXRIRIO.E33_Utils.StrList();
                        s = IXRIRIO.E33_Utils.GpConvert.ToSection(item);
                        lst.Add(s);

                        s = "LINK=" + IXRIRIO.E33_Utils.GpConvert.ToHex(dp.DpktID);
                        lst.Add(s);

                        if (dp.Erw == CModbusSlaveDpkt.DPErw.TYP1)
                        {
                            // Kennung TYP1 (Low)
                            lst.Add("MOD_KNG=1");

                            // + TYP2 (High)
                            uint item2 = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.DiscreteInput, iRegAdr + 1);
                            if (!tabModbusCfgUsedObj.ContainsKey(item2))
                                tabModbusCfgUsedObj.Add(item2,  null);

                            if (!tabModbusCfgObj[strSource]["SECTION"].ContainsKey(item2))
                            {
                                IXRIRIO.E33_Utils.StrList lst2 = new IXRIRIO.E33_Utils.StrList();
                                s = IXRIRIO.E33_Utils.GpConvert.ToSection(item2);
                                lst2.Add(s);

                                s = "LINK=" + IXRIRIO.E33_Utils.GpConvert.ToHex(dp.DpktID);
                                lst2.Add(s);

                                lst2.Add("MOD_KNG=2");
                                tabModbusCfgObj[strSource]["SECTION"].Add(item2, lst2);
                            }
                        }

                        tabModbusCfgObj[strSource]["SECTION"].Add(item, lst);
                    }
                }
                else if (dp.ItemNum <= 1)
                {
                    // A TYP2 list entry is skipped before the type test.
                    if (dp.Erw == CModbusSlaveDpkt.DPErw.TYP2)
                        continue; // Immer nur ein DP pro Register

                    /// Test if listenParameter
                    if (!(anyParameter is IXRIRIO.GrafPro.Datentypen.CSaGPItemListenParameter))
                        continue;

                    /// Field MD
                    IXRIRIO.GrafPro.Datentypen.CSaGPItemListenParameter item2 = (IXRIRIO.GrafPro.Datentypen.CSaGPItemListenParameter)anyParameter;
                    // The field is walked exactly as in the holding list-parameter loop, but with
                    // DiscreteInput ids and without AddSkal.
                    IXRIRIO.GrafPro.Datentypen.TabParaField field = item2.WerteFeld;

                    iRegAdr = dp.Register;

                    // When a TYP1 element's section is new, the inner iRegAdr++ makes the stride
                    // two registers per element, as above.
                    for (uint i = 1; i <= field.Count; i++, iRegAdr++)
                    {
                        IXRIRIO.GrafPro.Datentypen.TabParaFieldItem fitem = field[i] as IXRIRIO.GrafPro.Datentypen.TabParaFieldItem;

                        item = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.DiscreteInput, iRegAdr);

                        if (!tabModbusCfgUsedObj.ContainsKey(item))
                            tabModbusCfgUsedObj.Add(item,  null);

                        if (!tabModbusCfgObj[strSource]["SECTION"].ContainsKey(item))
                        {
                            IXRIRIO.E33_Utils.StrList liste = new IXRIRIO.E33_Utils.StrList();
                            s = IXRIRIO.E33_Utils.GpConvert.ToSection(item);
                            liste.Add(s);

                            s = "LINK=" + IXRIRIO.E33_Utils.GpConvert.ToHex(fitem.ItemId);
                            liste.Add(s);

                            if (dp.Erw == CModbusSlaveDpkt.DPErw.TYP1)
                            {
                                // Kennung TYP1 (Low)
                                liste.Add("MOD_KNG=1");

                                //Besonderheit: Listenparameter belegen zwei ereichen eines Register
                                // + TYP2 (High)
                                iRegAdr++;
                                // This is the high register of the current element; each element's
                                // LINK uses its own ItemId.
                                uint item22 = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.DiscreteInput, iRegAdr);
                                if (!tabModbusCfgUsedObj.ContainsKey(item22))
                                    tabModbusCfgUsedObj.Add(item22,  null);

                                if (!tabModbusCfgObj[strSource]["SECTION"].ContainsKey(item22))
                                {
                                    IXRIRIO.E33_Utils.StrList lst2 = new IXRIRIO.E33_Utils.StrList();
                                    s = IXRIRIO.E33_Utils.GpConvert.ToSection(item22);
                                    lst2.Add(s);

                                    s = "LINK=" + IXRIRIO.E33_Utils.GpConvert.ToHex(fitem.ItemId);
                                    lst2.Add(s);

                                    lst2.Add("MOD_KNG=2");
                                    tabModbusCfgObj[strSource]["SECTION"].Add(item22, lst2);
                                }
                            }

                            tabModbusCfgObj[strSource]["SECTION"].Add(item, liste);
                        }
                    }
                }
                else
                {
                    /// skip
                    continue;
                }
            }

            /// XInit from Poll or Schedule entries
            foreach (var dp in sched)
            {
                // Schedule entries have no TYP or ItemNum handling; each gets one DiscreteOutput
                // section with only the header and the LINK line.
                iRegAdr = dp.Register;
                item = id.GetId(IXRIRIO.E33_Utils.GrafPro.IDKenner.DiscreteOutput, iRegAdr);

                if (!tabModbusCfgUsedObj.ContainsKey(item))
                    tabModbusCfgUsedObj.Add(item,  null);

                if (!tabModbusCfgObj[strSource]["SECTION"].ContainsKey(item))
                {
                    IXRIRIO.E33_Utils.StrList lst = new IXRIRIO.E33_Utils.StrList();
                    s = IXRIRIO.E33_Utils.GpConvert.ToSection(item);
                    lst.Add(s);

                    s = "LINK=" + IXRIRIO.E33_Utils.GpConvert.ToHex(dp.DpktID);
                    lst.Add(s);

                    tabModbusCfgObj[strSource]["SECTION"].Add(item, lst);
                }
            }

            // The key lets the caller continue numbering ListDef from the last entry added.
            return new System.Collections.Generic.KeyValuePair<int, int>(iStartNumListDef,  iCount);
        }


        /// <summary>
        /// Appends one definition entry numbered iNum+1 and returns that number. The value is
        /// written as "0x" plus eight upper-case hex digits, so 0x1A2B becomes 0x00001A2B, and the
        /// same text heads the interface section.
        /// </summary>
        private int AddModbusInterfaceDefEx(IXRIRIO.GrafPro.WmBibliothek.XML_Zentralgeraet cpu, int iNum, IXRIRIO.E33_Utils.StrList ListDef, out IXRIRIO.E33_Utils.StrList ListInterface, uint uiMODBUS_DEF, IXRIRIO.GrafPro.WmBibliothek.ModbusExtension.Configuration.Item config)
        {
            // The out list is assigned first, because C# requires it to be set before the method
            // returns.
            ListInterface = new IXRIRIO.E33_Utils.StrList();

            string s;

            // DefTab - Einfügen
            ListDef.Add((++iNum) + "=0x" + uiMODBUS_DEF.ToString("X8"));

            // Section einfügen
            ListInterface.Add(IXRIRIO.E33_Utils.GpConvert.ToSection("0x" + uiMODBUS_DEF.ToString("X8")));

            // Records whether a DiagFlags attribute was found, so that a default line is added
            // after the loop only when it was not.
            bool bDiagFlag = false;

            // Each attribute that has a non-empty Symtab item becomes one "Symtab=value" line, in
            // attribute order; attributes without it are left out.
            foreach (IXRIRIO.E33_Utils.SaProperty prop in config.ListItemAttribute)
            {
                s = prop.GetItemString("Symtab");
                if (s == null || s.Length == 0)
                    continue;

                string sPar = prop.Wert;

                // The Symtab key is compared without regard to case; a value of "0" for this key
                // is written as "1", and any other value is kept as it is.
                if (s.ToUpper() == "TTY_ECHO_RESPONSE")
                {
                    if (sPar == "0")
                        sPar = "1";
                }

                // This check matches the attribute's Name, not its Symtab key, and ignores case.
                if (prop.Name.ToUpper() == "DiagFlags".ToUpper())
                {
                    uint diagFlags = IXRIRIO.E33_Utils.GpConvert.ToUInt(sPar);
                    // Bit 31 is set on every DiagFlags value; for example, "5" becomes 0x80000005.
                    diagFlags |= 0x80000000;
                    sPar = "0x" + diagFlags.ToString("X8");
                    bDiagFlag = true;
                }

                s = s + "=" + sPar;

               ListInterface.Add(s);
            }

            // The default has only bit 31 set, which is what a DiagFlags value of 0 would produce
            // after the OR above.
            if(!bDiagFlag)
                ListInterface.Add("MOD_DIAG_FLAGS=0x80000000");

            // The empty string is always added as the last line of the interface list.
            ListInterface.Add("");

            // iNum now equals the number of the single definition entry added above.
            return iNum;
        }
    }
}
