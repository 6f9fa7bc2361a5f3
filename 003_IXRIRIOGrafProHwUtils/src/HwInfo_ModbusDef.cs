/*
 * Turns the Modbus devices of a CPU into sectioned key=value configuration text: a list section
 * numbering the device, data point and diagnostic IDs, one section per device with station number,
 * check data point and read/write block strings, and one section per data point with link, device,
 * register, analog bounds and access code. AddModbusDef writes everything into one list for a CPU
 * on /dev/ttyS2 and otherwise writes the 0x96000000 and 0x9B000000 sections empty.
 * AddModbusMasterDefEx collects only the devices of one assignment value, appends numbered entries
 * from a running counter and caches the sections per source in dictionaries shared across calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.WmBibliothek;


namespace IXRIRIO.GrafPro.HwUtils
{
	public partial class HwInfo : IHwInfo
	{



    //    +------------------------------------------------------------------+
    //    | Modbus Definitionen
    //    +------------------------------------------------------------------+



        // --- add Modbus definitions as "hard code" to List -----------------------------------------------
        private void AddModbusDef(XML_Zentralgeraet cpu, uint uiModbusState, StrList List, SymTabHwAccelerator stHwAccel)
        {
            // Without a CPU no device table can be looked up, so both Modbus sections are written
            // empty: each gets a section header, a zero count "0=0" and a blank line.
            if (cpu == null)
            {
                List.Add(GpConvert.ToSection("0x96000000"));
                List.Add("0=0");
                List.Add("");
                List.Add(GpConvert.ToSection("0x9B000000"));
                List.Add("0=0");
                List.Add("");
            }
            else if (cpu.DevPort != "/dev/ttyS2")
            {
                // Only a CPU whose DevPort is exactly "/dev/ttyS2" gets Modbus content; any other
                // port, including a null DevPort, yields the same two empty sections as the no-CPU
                // case.
                List.Add(GpConvert.ToSection("0x96000000"));
                List.Add("0=0");
                List.Add("");
                List.Add(GpConvert.ToSection("0x9B000000"));
                List.Add("0=0");
                List.Add("");
            }
            else
            {
                string strLine;
                
                int iCntList = 0;
                int iCntDpkt = 0;

                // Devices with station number 0 or with communication blocked (KommSperre) are
                // dropped here, so every later loop in this method works on lstFiltered only.
                List<XML_ModbusGeraet> tablModbusGeraet = SaHwTabUtils.FindModbusList(cpu.IdGeraet);
                List<XML_ModbusGeraet> lstFiltered = new List<XML_ModbusGeraet>();
                foreach (XML_ModbusGeraet ModGeraet in tablModbusGeraet)
                {
                    if (ModGeraet.StationsNrUInt > 0 && !ModGeraet.KommSperre) lstFiltered.Add(ModGeraet);
                }

                iCntList = lstFiltered.Count;
                // If the filter leaves no device, the output is identical to the no-CPU case.
                if (iCntList == 0)
                {
                    List.Add(GpConvert.ToSection("0x96000000"));
                    List.Add("0=0");
                    List.Add("");
                    List.Add(GpConvert.ToSection("0x9B000000"));
                    List.Add("0=0");
                    List.Add("");
                }
                else
                {
                    ModbusHoldingList lstModbusHolding = null;
                    ModbusCoilList lstModbusCoil = null;
                    ModbusDpktIDList dpktAll = new ModbusDpktIDList();
                    
                    // Per-device results keyed by IdGeraet; Hashtable.Add throws ArgumentException
                    // if two filtered devices share the same IdGeraet, which aborts the whole
                    // build.
                    Hashtable tabRblockHr = new Hashtable();
                    Hashtable tabRblockCl = new Hashtable();
                    Hashtable tabWblockHr = new Hashtable();
                    Hashtable tabWblockCl = new Hashtable();
                    Hashtable tabCheckDP = new Hashtable();
                    
                    foreach (XML_ModbusGeraet ModGeraet in lstFiltered)
                    {
                        // Each device gets its own holding register and coil lists; both are
                        // merged into dpktAll further down, so dpktAll ends up holding the data
                        // points of all filtered devices.
                        lstModbusHolding = GetLinkedHoldingList(ModGeraet, stHwAccel);
                        lstModbusCoil = GetLinkedCoilList(ModGeraet, stHwAccel);
                        uint iModGeraetCheckReg = ModGeraet.CheckDpReg;
                        uint iModGeraetCheckDP = 0;
                        // A nonzero CheckDpReg is looked up as a key first in the holding list and
                        // then in the coil list; when one matches, that entry's ID becomes the
                        // device's check data point.
                        if (iModGeraetCheckReg != 0)
                        {
                            if (lstModbusHolding.ContainsKey(iModGeraetCheckReg))
                                iModGeraetCheckDP = ((ModbusDpkt)lstModbusHolding[iModGeraetCheckReg]).ID;
                            else if (lstModbusCoil.ContainsKey(iModGeraetCheckReg))
                                iModGeraetCheckDP = ((ModbusDpkt)lstModbusCoil[iModGeraetCheckReg]).ID;
                        }

                        // For Romutec devices SaRomutecDpkt.MakeBlockList runs before the block
                        // strings below are built.
                        if (ModGeraet.IsRomutec) SaRomutecDpkt.MakeBlockList(ModGeraet);
                        
                        
                        // The read and write block strings are taken from the lists as they are at
                        // this point, before any synthetic check data point is added below, so
                        // such a point is not part of these strings.
                        string strModRblockHr = GetRblockHr(ModGeraet.IdGeraet, lstModbusHolding);
                        string strModRblockCl = GetRblockCl(ModGeraet.IdGeraet, lstModbusCoil);
                        
                        
                        tabRblockHr.Add(ModGeraet.IdGeraet, strModRblockHr);
                        tabRblockCl.Add(ModGeraet.IdGeraet, strModRblockCl);

                        string strModWblockHr = GetWblockHr(ModGeraet.IdGeraet, lstModbusHolding);
                        string strModWblockCl = GetWblockCl(ModGeraet.IdGeraet, lstModbusCoil);
                        
                        tabWblockHr.Add(ModGeraet.IdGeraet, strModWblockHr);
                        tabWblockCl.Add(ModGeraet.IdGeraet, strModWblockCl);

                        // A check register is configured but no list entry matched it: a data
                        // point is built from CheckDpID and the register and added to the holding
                        // list if analog, otherwise to the coil list, keyed by its ID, and that ID
                        // becomes the check data point.
                        if (iModGeraetCheckReg > 0 && iModGeraetCheckDP == 0)
                        {
                            ModbusDpkt ModGeraetCheckDP = new ModbusDpkt(ModGeraet, ModGeraet.IdGeraet, ModGeraet.CheckDpID, iModGeraetCheckReg, ModGeraet.CheckDpID, "");
                            if (ModGeraetCheckDP.IsAnalog)
                            {
                                ModbusHolding ModCheckHolding = new ModbusHolding(ModGeraetCheckDP);
                                lstModbusHolding.Add(ModGeraetCheckDP.ID, ModCheckHolding);
                                iModGeraetCheckDP = ModGeraetCheckDP.ID;
                            }
                            else
                            {
                                ModbusCoil ModCheckCoil = new ModbusCoil(ModGeraetCheckDP);
                                lstModbusCoil.Add(ModGeraetCheckDP.ID, ModCheckCoil);
                                iModGeraetCheckDP = ModGeraetCheckDP.ID;
                            }
                        }
                        
                        // Merging after the check point is added makes it show up in dpktAll, and
                        // with that in the numbered entries and in the data point sections.
                        dpktAll.Merge(lstModbusHolding);
                        dpktAll.Merge(lstModbusCoil);

                        // Only devices that ended up with a nonzero check data point get a
                        // MOD_CHECK_DP line in their section.
                        if (iModGeraetCheckReg > 0 && iModGeraetCheckDP != 0)
                        {
                            tabCheckDP.Add(ModGeraet.IdGeraet, iModGeraetCheckDP);
                        }
                        
                    }
           
                    
                    // iCntDpkt starts at 0 and is only set here, so it equals dpktAll.Count.
                    iCntDpkt += dpktAll.Count;

                    // Extra IDs for this CPU come from tabDiagM keyed by its station number; a
                    // missing accelerator, table or key just means no extra entries and nothing
                    // added to the count.
                    List<uint> lFramCfg = null;
                    if (stHwAccel != null && stHwAccel.tabDiagM != null && stHwAccel.tabDiagM.ContainsKey(cpu.StationUInt))
                        lFramCfg = (List<uint>)stHwAccel.tabDiagM[cpu.StationUInt];
                    
                    // State 3 makes 0x9B000000 the filled section and writes 0x96000000 empty
                    // first; any other state does the reverse. The header written last is left
                    // open so the count and entries below land in it.
                    if (uiModbusState == 3)
                    {
                        List.Add(GpConvert.ToSection("0x96000000"));
                        List.Add("0=0");
                        List.Add("");
                        List.Add(GpConvert.ToSection("0x9B000000"));
                    }
                    else
                    {
                        List.Add(GpConvert.ToSection("0x9B000000"));
                        List.Add("0=0");
                        List.Add("");
                        List.Add(GpConvert.ToSection("0x96000000"));
                    }
                    
                    // The count covers entry 1 plus all numbered IDs; for example 2 devices, 5
                    // data points and 1 diagnostic ID give 2 + 5 + 1 + 1 = 9, written as "0=9",
                    // with entry 1 and entries 2 through 9.
                    int lenAll = iCntList + iCntDpkt + 1;
                    lenAll += lFramCfg != null ? lFramCfg.Count : 0;
                    strLine = "0=" + lenAll.ToString();
                    List.Add(strLine);
                    // Entry 1 depends only on the state, 0x1F000001 for state 3 and 0x1E000001
                    // otherwise, in step with the section chosen above.
                    List.Add("1=" + (uiModbusState == 3 ? "0x1F000001" : "0x1E000001"));
                    
                    // Starting at 1 and pre-incrementing numbers the IDs from 2, right after entry
                    // 1: devices first, then data points in dpktAll order, then diagnostic IDs.
                    int i = 1;

                    foreach (XML_ModbusGeraet ModGeraet in lstFiltered)
                    {
                        strLine = Convert.ToString(++i) + "=" + GpConvert.ToHex(ModGeraet.IdGeraet);
                        List.Add(strLine);
                    }
                    foreach (ModbusDpkt dpkt in dpktAll.Values)
                    {
                        strLine = Convert.ToString(++i) + "=" + GpConvert.ToHex(dpkt.ID);
                        List.Add(strLine);
                    }
                    if (lFramCfg != null)
                    {
                        foreach (uint uiIdLFram in lFramCfg)
                        {
                            strLine = Convert.ToString(++i) + "=" + GpConvert.ToHex(uiIdLFram);
                            List.Add(strLine);
                        }
                    }
                    
                    List.Add("");
                    
                    // The interface definition is written after the list section's closing blank
                    // line and before the per-device sections.
                    AddModbusInterfaceDef(cpu, List, uiModbusState, false);

                    foreach (XML_ModbusGeraet ModGeraet in lstFiltered)
                    {
                        if (ModGeraet.StationsNrUInt == 0)
                        {
                            continue;
                        }
                        // Each device section carries the station number, an optional check data
                        // point and four block strings; "()" is written when a table has no entry
                        // for the device.
                        List.Add(GpConvert.ToSection(ModGeraet.IdGeraet));
                        strLine = "MOD_STATION=" + ModGeraet.StationsNrUInt;
                        List.Add(strLine);

                        if (tabCheckDP.ContainsKey(ModGeraet.IdGeraet))
                        {
                            uint uiModGeraetCheckDP = (uint)tabCheckDP[ModGeraet.IdGeraet];
                            strLine = "MOD_CHECK_DP=" + GpConvert.ToHex(uiModGeraetCheckDP);
                            List.Add(strLine);
                        }

                        if (tabRblockHr.ContainsKey(ModGeraet.IdGeraet))
                            strLine = "MOD_RBLOCK_HR=" + tabRblockHr[ModGeraet.IdGeraet];
                        else
                            strLine = "MOD_RBLOCK_HR=()";
                        List.Add(strLine);

                        if (tabRblockCl.ContainsKey(ModGeraet.IdGeraet))
                            strLine = "MOD_RBLOCK_CL=" + tabRblockCl[ModGeraet.IdGeraet];
                        else
                            strLine = "MOD_RBLOCK_CL=()";
                        List.Add(strLine);

                        if (tabWblockHr.ContainsKey(ModGeraet.IdGeraet))
                            strLine = "MOD_WBLOCK_HR=" + tabWblockHr[ModGeraet.IdGeraet];
                        else
                            strLine = "MOD_WBLOCK_HR=()";
                        List.Add(strLine);

                        if (tabWblockCl.ContainsKey(ModGeraet.IdGeraet))
                            strLine = "MOD_WBLOCK_CL=" + tabWblockCl[ModGeraet.IdGeraet];
                        else
                            strLine = "MOD_WBLOCK_CL=()";
                        List.Add(strLine);
                    }


                    Hashtable tabModbusObjects = 
                        Daten.CurrentProjekt.FbCfg.AdminObj.CreateTabModbusObjects();
                    
                    foreach (ModbusDpkt mod in dpktAll.Values)
                    {
                        // A data point with ID 0 gets no section here, although it is still
                        // counted in the "0=" value and listed among the numbered entries above.
                        if (mod.ID == 0)
                        {
                            continue;
                        }
                        List.Add(GpConvert.ToSection(mod.ID));
                        // LINK is written only when dpLink refers to a nonzero data point other
                        // than this one.
                        if( mod.dpLink > 0 && mod.dpLink != mod.ID )
                            List.Add("LINK=" + GpConvert.ToHex(mod.dpLink));
                        List.Add("MOD_STAT=" + GpConvert.ToHex(mod.IDGeraet));
                        string strLenspEntry = "MOD_DPNR";

                        List.Add(strLenspEntry + "=" + mod.RegisterString);

                        // Analog points also get lower and upper register and ID bounds, taken
                        // from a ModInfo built on the data point.
                        if (mod.IsAnalog)
                        {
                            ModInfo modInfo = new ModInfo(mod);
                            strLine = "MOD_DPNR_UG=" + modInfo.DPNR_UG;
                            List.Add(strLine);
                            strLine = "MOD_DPNR_OG=" + modInfo.DPNR_OG;
                            List.Add(strLine);
                            strLine = "MOD_ID_UG=" + modInfo.ID_UG;
                            List.Add(strLine);
                            strLine = "MOD_ID_OG=" + modInfo.ID_OG;
                            List.Add(strLine);
                        }
                        // Write-only points are forced to Kng 2 before output; this changes the
                        // data point object itself, not just the written text.
                        if (mod.IsWriteOnly) mod.Kng = 2;
                        List.Add("MOD_KNG=" + mod.Kng.ToString());
                    }
                }
            }
        }
        // --- add Modbus definitions as "hard code" to List -----------------------------------------------



        private KeyValuePair<int, int> AddModbusMasterDefEx(string strZuordnung, string strSource, XML_Zentralgeraet cpu, int iStartNumListDef, StrList ListDef, Dictionary<uint, object> tabModbusCfgUsedObj, Dictionary<string, Dictionary<string, Dictionary<uint, StrList>>> tabModbusCfgObj, SymTabHwAccelerator stHwAccel)
        {
            // Needs a non-null cpu. Returns the last entry number used and the number of entries
            // this call added; with no matching device it returns the start number and 0 and
            // changes neither ListDef nor the dictionaries.
            string strLine;

            int iCntList = 0;
            int iCntDpkt = 0;

            List<XML_ModbusGeraet> tablModbusGeraet = SaHwTabUtils.FindModbusList(cpu.IdGeraet);
            List<XML_ModbusGeraet> lstFiltered = new List<XML_ModbusGeraet>();
            foreach (XML_ModbusGeraet ModGeraet in tablModbusGeraet)
            {
                if (ModGeraet.StationsNrUInt > 0 && !ModGeraet.KommSperre)
                {
                    // Besides the station and KommSperre filter, a device with a Zuordnung
                    // property is kept only if the raw text of its value equals strZuordnung; a
                    // device without that property is kept for every strZuordnung, so several
                    // calls can each collect it.
                    SaProperty prop = ModGeraet.Kennwerte.Find("Zuordnung");
                    SaZahlenwert propZone = prop != null ? new SaZahlenwert(prop) : null;
                    if (propZone != null)
                    {
                        SaWerteliste valueTable = new SaWerteliste(propZone);
                        string valueText = valueTable.ValueToRawText(propZone.Wert);
                        if (valueText == strZuordnung)
                        {
                            lstFiltered.Add(ModGeraet);
                        }
                    }
                    else lstFiltered.Add(ModGeraet);
                }
            }

            iCntList = lstFiltered.Count;
            if (iCntList == 0)
            {
                return new KeyValuePair<int, int>(iStartNumListDef, 0);
            }
            else
            {
                // tabModbusCfgObj is keyed first by source, then by "GERAET" or "DPKT", then by
                // ID; the source entry is created only once a call has at least one device to add.
                if (!tabModbusCfgObj.ContainsKey(strSource)) tabModbusCfgObj.Add(strSource, new Dictionary<string, Dictionary<uint, StrList>>());
                
                ModbusHoldingList lstModbusHolding = null;
                ModbusCoilList lstModbusCoil = null;
                ModbusDpktIDList dpktAll = new ModbusDpktIDList();

                Hashtable tabRblockHr = new Hashtable();
                Hashtable tabRblockCl = new Hashtable();
                Hashtable tabWblockHr = new Hashtable();
                Hashtable tabWblockCl = new Hashtable();
                Hashtable tabCheckDP = new Hashtable();

                // The per-device collection works as in AddModbusDef: check point lookup, block
                // strings built before any synthetic check point is added, then merging into
                // dpktAll.
                foreach (XML_ModbusGeraet ModGeraet in lstFiltered)
                {
                    lstModbusHolding = GetLinkedHoldingList(ModGeraet, stHwAccel);
                    lstModbusCoil = GetLinkedCoilList(ModGeraet, stHwAccel);
                    uint iModGeraetCheckReg = ModGeraet.CheckDpReg;
                    uint iModGeraetCheckDP = 0;
                    if (iModGeraetCheckReg != 0)
                    {
                        if (lstModbusHolding.ContainsKey(iModGeraetCheckReg))
                            iModGeraetCheckDP = ((ModbusDpkt)lstModbusHolding[iModGeraetCheckReg]).ID;
                        else if (lstModbusCoil.ContainsKey(iModGeraetCheckReg))
                            iModGeraetCheckDP = ((ModbusDpkt)lstModbusCoil[iModGeraetCheckReg]).ID;
                    }

                    if (ModGeraet.IsRomutec) SaRomutecDpkt.MakeBlockList(ModGeraet);
                    
                    string strModRblockHr = GetRblockHr(ModGeraet.IdGeraet, lstModbusHolding);
                    string strModRblockCl = GetRblockCl(ModGeraet.IdGeraet, lstModbusCoil);

                    // As in AddModbusDef, a repeated IdGeraet among the filtered devices makes
                    // Hashtable.Add throw.
                    tabRblockHr.Add(ModGeraet.IdGeraet, strModRblockHr);
                    tabRblockCl.Add(ModGeraet.IdGeraet, strModRblockCl);

                    string strModWblockHr = GetWblockHr(ModGeraet.IdGeraet, lstModbusHolding);
                    string strModWblockCl = GetWblockCl(ModGeraet.IdGeraet, lstModbusCoil);

                    tabWblockHr.Add(ModGeraet.IdGeraet, strModWblockHr);
                    tabWblockCl.Add(ModGeraet.IdGeraet, strModWblockCl);

                    if (iModGeraetCheckReg > 0 && iModGeraetCheckDP == 0)
                    {
                        ModbusDpkt ModGeraetCheckDP = new ModbusDpkt(ModGeraet, ModGeraet.IdGeraet, ModGeraet.CheckDpID, iModGeraetCheckReg, ModGeraet.CheckDpID, "");
                        if (ModGeraetCheckDP.IsAnalog)
                        {
                            ModbusHolding ModCheckHolding = new ModbusHolding(ModGeraetCheckDP);
                            lstModbusHolding.Add(ModGeraetCheckDP.ID, ModCheckHolding);
                            iModGeraetCheckDP = ModGeraetCheckDP.ID;
                        }
                        else
                        {
                            ModbusCoil ModCheckCoil = new ModbusCoil(ModGeraetCheckDP);
                            lstModbusCoil.Add(ModGeraetCheckDP.ID, ModCheckCoil);
                            iModGeraetCheckDP = ModGeraetCheckDP.ID;
                        }
                    }
                    
                    dpktAll.Merge(lstModbusHolding);
                    dpktAll.Merge(lstModbusCoil);

                    if (iModGeraetCheckReg > 0 && iModGeraetCheckDP != 0)
                    {
                        tabCheckDP.Add(ModGeraet.IdGeraet, iModGeraetCheckDP);
                    }
                }


                iCntDpkt += dpktAll.Count;

                List<uint> lFramCfg = null;
                if (stHwAccel != null && stHwAccel.tabDiagM != null && stHwAccel.tabDiagM.ContainsKey(cpu.StationUInt))
                    lFramCfg = (List<uint>)stHwAccel.tabDiagM[cpu.StationUInt];

                // No +1 here, because this method writes neither a "0=" count nor entry 1.
                // Example: start 1, 2 devices, 3 data points and no diagnostic IDs give entries 2
                // through 6 and a return value of (6, 5).
                int lenAll = iCntList + iCntDpkt;
                lenAll += lFramCfg != null ? lFramCfg.Count : 0;

                // Numbering continues from iStartNumListDef, so feeding the returned number into
                // the next call continues the same ListDef without gaps or repeats.
                foreach (XML_ModbusGeraet ModGeraet in lstFiltered)
                {
                    strLine = Convert.ToString(++iStartNumListDef) + "=" + GpConvert.ToHex(ModGeraet.IdGeraet);
                    ListDef.Add(strLine);
                }
                foreach (ModbusDpkt dpkt in dpktAll.Values)
                {
                    strLine = Convert.ToString(++iStartNumListDef) + "=" + GpConvert.ToHex(dpkt.ID);
                    ListDef.Add(strLine);
                }
                if (lFramCfg != null)
                {
                    foreach (uint uiIdLFram in lFramCfg)
                    {
                        strLine = Convert.ToString(++iStartNumListDef) + "=" + GpConvert.ToHex(uiIdLFram);
                        ListDef.Add(strLine);
                    }
                }

                // A blank line closes the entries written by this call.
                ListDef.Add("");

                foreach (XML_ModbusGeraet ModGeraet in lstFiltered)
                {
                    if (ModGeraet.StationsNrUInt == 0)
                    {
                        continue;
                    }
                    // tabModbusCfgUsedObj works as a set: each device and data point ID written by
                    // any call is recorded once, with a null value.
                    if (!tabModbusCfgUsedObj.ContainsKey(ModGeraet.IdGeraet)) tabModbusCfgUsedObj.Add(ModGeraet.IdGeraet, null);

                    if (!tabModbusCfgObj[strSource].ContainsKey("GERAET")) tabModbusCfgObj[strSource].Add("GERAET", new Dictionary<uint, StrList>());
                    // A device section is built only the first time its ID appears under this
                    // source; later calls leave the cached text unchanged even if their data
                    // differ.
                    if (!tabModbusCfgObj[strSource]["GERAET"].ContainsKey(ModGeraet.IdGeraet))
                    {
                        StrList strGeraetList = new StrList();

                        strGeraetList.Add(GpConvert.ToSection(ModGeraet.IdGeraet));
                        strLine = "MOD_STATION=" + ModGeraet.StationsNrUInt;
                        strGeraetList.Add(strLine);

                        if (tabCheckDP.ContainsKey(ModGeraet.IdGeraet))
                        {
                            uint uiModGeraetCheckDP = (uint)tabCheckDP[ModGeraet.IdGeraet];
                            strLine = "MOD_CHECK_DP=" + GpConvert.ToHex(uiModGeraetCheckDP);
                            strGeraetList.Add(strLine);
                        }

                        if (tabRblockHr.ContainsKey(ModGeraet.IdGeraet))
                            strLine = "MOD_RBLOCK_HR=" + tabRblockHr[ModGeraet.IdGeraet];
                        else
                            strLine = "MOD_RBLOCK_HR=()";
                        strGeraetList.Add(strLine);

                        if (tabRblockCl.ContainsKey(ModGeraet.IdGeraet))
                            strLine = "MOD_RBLOCK_CL=" + tabRblockCl[ModGeraet.IdGeraet];
                        else
                            strLine = "MOD_RBLOCK_CL=()";
                        strGeraetList.Add(strLine);

                        if (tabWblockHr.ContainsKey(ModGeraet.IdGeraet))
                            strLine = "MOD_WBLOCK_HR=" + tabWblockHr[ModGeraet.IdGeraet];
                        else
                            strLine = "MOD_WBLOCK_HR=()";
                        strGeraetList.Add(strLine);

                        if (tabWblockCl.ContainsKey(ModGeraet.IdGeraet))
                            strLine = "MOD_WBLOCK_CL=" + tabWblockCl[ModGeraet.IdGeraet];
                        else
                            strLine = "MOD_WBLOCK_CL=()";
                        strGeraetList.Add(strLine);

                        // Each cached section ends with its own blank line.
                        strGeraetList.Add("");
                        tabModbusCfgObj[strSource]["GERAET"].Add(ModGeraet.IdGeraet, strGeraetList);
                    }
                }


                foreach (ModbusDpkt mod in dpktAll.Values)
                {
                    if (mod.ID == 0)
                    {
                        continue;
                    }

                    // The ID is marked as used even when its section is already cached from an
                    // earlier call.
                    if (!tabModbusCfgUsedObj.ContainsKey(mod.ID)) tabModbusCfgUsedObj.Add(mod.ID, null);

                    if (!tabModbusCfgObj[strSource].ContainsKey("DPKT")) tabModbusCfgObj[strSource].Add("DPKT", new Dictionary<uint, StrList>());
                    // Only data points not yet cached under this source get a section, so the Kng
                    // change for write-only points also happens only in that case.
                    if (!tabModbusCfgObj[strSource]["DPKT"].ContainsKey(mod.ID))
                    {
                        StrList strDpktList = new StrList();

                        strDpktList.Add(GpConvert.ToSection(mod.ID));
                        if (mod.dpLink > 0 && mod.dpLink != mod.ID)
                            strDpktList.Add("LINK=" + GpConvert.ToHex(mod.dpLink));
                        strDpktList.Add("MOD_STAT=" + GpConvert.ToHex(mod.IDGeraet));
                        string strLenspEntry = "MOD_DPNR";

                        strDpktList.Add(strLenspEntry + "=" + mod.RegisterString);

                        if (mod.IsAnalog)
                        {
                            ModInfo modInfo = new ModInfo(mod);
                            strLine = "MOD_DPNR_UG=" + modInfo.DPNR_UG;
                            strDpktList.Add(strLine);
                            strLine = "MOD_DPNR_OG=" + modInfo.DPNR_OG;
                            strDpktList.Add(strLine);
                            strLine = "MOD_ID_UG=" + modInfo.ID_UG;
                            strDpktList.Add(strLine);
                            strLine = "MOD_ID_OG=" + modInfo.ID_OG;
                            strDpktList.Add(strLine);
                        }
                        if (mod.IsWriteOnly) mod.Kng = 2;
                        strDpktList.Add("MOD_KNG=" + mod.Kng.ToString());
                        strDpktList.Add("");
                        tabModbusCfgObj[strSource]["DPKT"].Add(mod.ID, strDpktList);
                    }
                }

                // The first value is the last number assigned; the second counts the devices, data
                // points and diagnostic IDs listed by this call, including data points with ID 0
                // that get no cached section.
                return new KeyValuePair<int, int>(iStartNumListDef, lenAll);
            }
        }

	}
}
