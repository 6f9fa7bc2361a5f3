/*
 * Builds the Modbus and modem sections of a HwInfo text output list, and filters Modbus data
 * points, holdings and coils against the project's Modbus objects. AddModbusDefEx walks the
 * controller's Modbus configurations and writes one section per interface kind. It then writes the
 * per-register mapping sections gathered across instances, merging those that several interface
 * tables share and leaving out registers whose merged values conflict. AddModemDef writes an index
 * section of active modem connections, then one section per supported connection, using
 * GetConnectSection for the section numbers; the CheckFb overloads and the block helpers prepare
 * Modbus entries and block strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.WmBibliothek;
using SaEx = IXRIRIO.E33_Utils.Exception.Func;

namespace IXRIRIO.GrafPro.HwUtils
{
    public partial class HwInfo : IXRIRIO.E33_Utils.GrafPro.IHwInfo
    {
        // encapsulation statement with two different lists [First of all the Modbus-Definitions for all Modbus-Interfaces, second the Mapping Symtabs]
        private void AddModbusDefEx(XML_Zentralgeraet cpu, uint uiModbusState, StrList List, SymTabHwAccelerator stHwAccel)
        {
            // Dictionary<SymtabName, Dictionary<InstanceName, Dictionary<uiReg, StrList>>>
            Dictionary<string, Dictionary<string, Dictionary<UInt32, StrList>>> dicSymSym = new Dictionary<string, Dictionary<string, Dictionary<uint, StrList>>>();

            // Dictionary<InstanceName, Dictionary<Register, object>>
            Dictionary<string, Dictionary<uint, object>> tabIdead = new Dictionary<string, Dictionary<uint, object>>();
            // Dictionary<Register, Dictionary< rtyp >> same rtyp in the SymTable will result in an Error
            List<uint> iExceptSymtabKng3 = new List<uint>();

            // Only state 0x100 with a present and valid extension produces real interface
            // sections; any other case goes to the else branch at the end, which writes all four
            // interface sections empty.
            if (uiModbusState == 0x100 && cpu.m_oModbusExt != null && cpu.m_oModbusExt.IsValid)
            {
                // These are running ids handed to AddModbusInterfaceDefEx: the two RTU branches
                // share uiRtuMaster and the two TCP branches share uiTcpClient, and each is raised
                // after an interface's lines are written, so the next interface of that family
                // gets the next id, e.g. 0x1E000001 then 0x1E000002.
                uint uiRtuMaster = GpConvert.ToUInt("0x1E000001"); // [Fs] len 1
                uint uiTcpClient = GpConvert.ToUInt("0x1F000001"); // [Fs] len 1

                // An item writes one section if its upper-cased name matches one of the four known
                // kinds; items with any other name write nothing, whether in use or not.
                foreach (ModbusExtension.Configuration.Item itm in cpu.m_oModbusExt.Configurations.ListConfigurations)
                {
                    // Both sides of each comparison are upper-cased, so names match regardless of
                    // case; the upper-cased name is also the key into tabIdead and the name passed
                    // to the master and slave helpers.
                    string strName = itm.Name.ToUpper();
                    // Using is looked up with the name as configured, not upper-cased; a
                    // configured interface missing from Using goes to the else branch and gets an
                    // empty section.
                    if (cpu.m_oModbusExt.Using.ContainsKey(itm.Name))
                    {
                        if (strName == "Modbus_RTU_Master".ToUpper())
                        {
                            // 96: interface
                            StrList lstInterface = new StrList();
                            // One table per interface kind; it is handed to the master or slave
                            // helper, and whatever register keys it holds afterwards are counted
                            // in iExceptSym further down.
                            if (!tabIdead.ContainsKey(strName)) tabIdead.Add(strName, new Dictionary<uint, object>()); // create new tabIdead

                            // create new interface definition
                            int iMasterInterface = AddModbusInterfaceDefEx(cpu, 0, lstInterface, out StrList lstMapList, uiRtuMaster, itm);

                            // MasterDef, master definition will be written to lstInterface in AddModbusMasterDef()
                            KeyValuePair<int, int> kvpAnzDevices = AddModbusMasterDefEx("$0=RTU", strName, cpu, iMasterInterface, lstInterface, tabIdead[strName], dicSymSym, stHwAccel);

                            // test whether kvpAnzDevices > 0 and add master def to Dev Lists
                            List<string> lstOut = List;

                            // The section header is written before the count line, the interface
                            // lines and the mapping lines, in that order.
                            lstOut.Add(GpConvert.ToSection("0x96000000")); // [Vs]

                            // Add counted Devices to OUT (+1, cause RTU-Def has to be as well as MasterDef)
                            if (kvpAnzDevices.Value <= 0)
                            {
                                // With no devices the section is only "0=0" and a blank line, the
                                // interface and mapping lines built above are dropped, and
                                // removing the tabIdead entry keeps its registers out of the later
                                // count.
                                lstOut.Add("0=0"); // no modbus device defined
                                lstOut.Add(""); // spacer
                                tabIdead.Remove(strName); // remove the modbus interface's def from "stash"
                            }
                            else // at least one slave addr
                            {
                                // The count line uses Key of the pair returned by the helper,
                                // while the choice of branch above tested its Value.
                                lstOut.Add("0=" + kvpAnzDevices.Key.ToString()); // RTU Index
                                lstOut.AddRange(lstInterface);
                                lstOut.AddRange(lstMapList);

                                // Raised only when a section with devices was written, so an empty
                                // RTU master does not use up an id.
                                uiRtuMaster++;
                            }

                            // Modbus_RTU_Slave 
                        }
                        else if (strName == "Modbus_RTU_Slave".ToUpper())
                        {
                            // 9C: interface
                            StrList lstInterface = new StrList();
                            if (!tabIdead.ContainsKey(strName)) tabIdead.Add(strName, new Dictionary<uint, object>()); // create new tabIdead

                            // Uses the same counter as the RTU master, so the id this interface
                            // gets depends on how many RTU interfaces were written earlier in the
                            // loop.
                            int iSlaveInterface = AddModbusInterfaceDefEx(cpu, 0, lstInterface, out StrList lstMapList, uiRtuMaster, itm);

                            // SlaveDef, slave definition will be written to lstInterface in AddModbusSlaveDef()
                            KeyValuePair<int, int> kvpAnzDevices = AddModbusSlaveDefEx(strName, cpu, iSlaveInterface, lstInterface, tabIdead[strName], dicSymSym, stHwAccel);

                            // test whether kvpAnzDevices > 0 and add master def to Dev Lists
                            List<string> lstOut = List;

                            lstOut.Add(GpConvert.ToSection("0x9C000000")); // [Vs]

                            // Add counted Devices to OUT (-1, cause RTU-Def has to be as well as MasterDef)
                            if (kvpAnzDevices.Value <= 0)
                            {
                                // Unlike the master, a slave with no devices still writes its
                                // interface and mapping lines with the count line fixed at "0=1",
                                // keeps its tabIdead entry and raises the counter.
                                lstOut.Add("0=1"); // no modbus device defined
                                lstOut.AddRange(lstInterface);
                                lstOut.AddRange(lstMapList);

                                uiRtuMaster++;
                            }
                            else // at least one slave addr
                            {
                                // With devices, the count line takes Key of the returned pair, as
                                // in the master branch.
                                lstOut.Add("0=" + kvpAnzDevices.Key.ToString());
                                lstOut.AddRange(lstInterface);
                                lstOut.AddRange(lstMapList);

                                uiRtuMaster++;
                            }

                            // Modbus_TCP_Client 
                        }
                        else if (strName == "Modbus_TCP_Client".ToUpper())
                        {
                            // 9B: interface
                            StrList lstInterface = new StrList();
                            if (!tabIdead.ContainsKey(strName)) tabIdead.Add(strName, new Dictionary<uint, object>()); // create new tabIdead

                            // Same steps as the RTU master, but with the TCP counter and "$1=TCP"
                            // passed to the helper in place of "$0=RTU".
                            int iMasterInterface = AddModbusInterfaceDefEx(cpu, 0, lstInterface, out StrList lstMapList, uiTcpClient, itm);

                            KeyValuePair<int, int> kvpAnzDevices = AddModbusMasterDefEx("$1=TCP", strName, cpu, iMasterInterface, lstInterface, tabIdead[strName], dicSymSym, stHwAccel);

                            // test whether kvpAnzDevices > 0 and add master def to Dev Lists
                            List<string> lstOut = List;

                            lstOut.Add(GpConvert.ToSection("0x9B000000")); // [Vs]

                            // Add counted Devices to OUT (kvpAnzDevices.Key.ToString(), cause TCP-Def has not to be as well as MasterDef)
                            if (kvpAnzDevices.Value <= 0)
                            {
                                // As for the RTU master: an empty section, interface lines dropped
                                // and its tabIdead entry removed.
                                lstOut.Add("0=0"); // no modbus device defined
                                lstOut.Add(""); // spacer
                                tabIdead.Remove(strName); // remove the modbus interface's def from "stash"
                            }
                            else // at least one slave addr
                            {
                                lstOut.Add("0=" + kvpAnzDevices.Key.ToString());
                                lstOut.AddRange(lstInterface);
                                lstOut.AddRange(lstMapList);

                                uiTcpClient++;
                            }

                            // Modbus_TCP_Server 
                        }
                        else if (strName == "Modbus_TCP_Server".ToUpper())
                        {
                            // 9D: interface
                            StrList lstInterface = new StrList();
                            if (!tabIdead.ContainsKey(strName)) tabIdead.Add(strName, new Dictionary<uint, object>()); // create new tabIdead

                            // Uses the same counter as the TCP client, so its id depends on how
                            // many TCP interfaces were written before it.
                            int iSlaveInterface = AddModbusInterfaceDefEx(cpu, 0, lstInterface, out StrList lstMapList, uiTcpClient, itm);

                            // SlaveDef, slave definition will be written to lstInterface in AddModbusSlaveDef()
                            KeyValuePair<int, int> kvpAnzDevices = AddModbusSlaveDefEx(strName, cpu, iSlaveInterface, lstInterface, tabIdead[strName], dicSymSym, stHwAccel);

                            // test whether kvpAnzDevices > 0 and add master def to Dev Lists
                            List<string> lstOut = List;

                            lstOut.Add(GpConvert.ToSection("0x9D000000")); // [Vs]

                            // Add counted Devices to OUT (-1, cause RTU-Def has to be as well as MasterDef)
                            if (kvpAnzDevices.Value <= 0)
                            {
                                // Like the RTU slave, a server without devices still writes "0=1"
                                // with its interface and mapping lines and raises the counter.
                                lstOut.Add("0=1"); // no modbus device defined
                                lstOut.AddRange(lstInterface);
                                lstOut.AddRange(lstMapList);
                                uiTcpClient++;
                            }
                            else // at least one slave addr
                            {
                                lstOut.Add("0=" + kvpAnzDevices.Key.ToString());
                                lstOut.AddRange(lstInterface);
                                lstOut.AddRange(lstMapList);
                                uiTcpClient++;
                            }
                        }
                    }
                    else
                    {
                        // interface not in use, don't create interface definitions

                        if (strName == "Modbus_RTU_Master".ToUpper())
                        {
                            // Unused interfaces write only the header, "0=0" and a blank line.
                            List<string> lstOut = List;

                            lstOut.Add(GpConvert.ToSection("0x96000000")); // [Vs]

                            // no modbus devices
                            lstOut.Add("0=0");
                            lstOut.Add(""); // empty value, utils wants it that way
                        }
                        else if (strName == "Modbus_RTU_Slave".ToUpper())
                        {
                            List<string> lstOut = List;

                            lstOut.Add(GpConvert.ToSection("0x9C000000")); // [Vs]

                            lstOut.Add("0=0");
                            lstOut.Add(""); // empty value, utils wants it that way
                        }
                        else if (strName == "Modbus_TCP_Client".ToUpper())
                        {
                            List<string> lstOut = List;

                            lstOut.Add(GpConvert.ToSection("0x9B000000")); // [Vs]

                            lstOut.Add("0=0");
                            lstOut.Add(""); // empty value, utils wants it that way
                        }
                        else if (strName == "Modbus_TCP_Server".ToUpper())
                        {
                            List<string> lstOut = List;

                            lstOut.Add(GpConvert.ToSection("0x9D000000")); // [Vs]

                            lstOut.Add("0=0");
                            lstOut.Add(""); // empty value, utils wants it that way
                        }
                    }

                }

                // iExceptSym counts, per register, how many interface tables hold it; iExceptKeys
                // collects the merged key/value pairs of registers held by more than one table.
                Dictionary<UInt32, UInt32> iExceptSym = new Dictionary<uint, uint>();
                Dictionary<UInt32, Dictionary<string, string>> iExceptKeys = new Dictionary<uint, Dictionary<string, string>>();

                // Example: a register R held by both the RTU master and the TCP client tables gets
                // a count of 2 and its lines are merged below; a register held by one table gets a
                // count of 1 and its lines are copied unchanged.
                foreach (KeyValuePair<string, Dictionary<uint, object>> itmtabIdead in tabIdead)
                {
                    foreach (KeyValuePair<uint, object> itmObj in itmtabIdead.Value)
                    {
                        if (!iExceptSym.ContainsKey(itmObj.Key))
                            iExceptSym.Add(itmObj.Key, 0);
                        iExceptSym[itmObj.Key]++;
                    }
                }

                // Walks every mapping list, grouped by symtab name and then instance name, and
                // looks at each register in turn.
                foreach (KeyValuePair<string, Dictionary<string, Dictionary<uint, StrList>>> itmdicSymSym in dicSymSym)
                {
                    foreach (KeyValuePair<string, Dictionary<uint, StrList>> itmdicSym in itmdicSymSym.Value)
                    {
                        foreach (KeyValuePair<uint, StrList> itmdicSllst in itmdicSym.Value)
                        {
                            // Registers missing from the count, such as those of interfaces
                            // removed from tabIdead, are skipped here.
                            if (iExceptSym.ContainsKey(itmdicSllst.Key))
                            {
                                // With a count of 1 the list is appended as it stands and the
                                // register is removed from the count, so any later list for the
                                // same register finds no entry and is skipped.
                                if (iExceptSym[itmdicSllst.Key] == 1)
                                {
                                    List.AddRange(itmdicSllst.Value);
                                    iExceptSym.Remove(itmdicSllst.Key);
                                }
                                else if (iExceptSym[itmdicSllst.Key] > 1)
                                {
                                    // list has to be examined one by one, and join mapping lines, if any value (with same key) of two differs -> don't add to OUT (crash util)
                                    uint uiReg = itmdicSllst.Key;
                                    // Every list for a shared register is parsed into iExceptKeys,
                                    // so the lines of all its instances end up in one section.
                                    StrList lstMap = itmdicSllst.Value;

                                    foreach (string strMap in lstMap)
                                    {
                                        // Lines that do not split into exactly two parts on '=',
                                        // such as blank lines, section headers or values that
                                        // themselves contain '=', are left out of the merge.
                                        string[] strMapline = strMap.Trim().Split('=');
                                        if (strMapline.Length == 2)
                                        {
                                            string strKey = strMapline[0].Trim();
                                            string strValue = strMapline[1].Trim();
                                            if (!iExceptKeys.ContainsKey(itmdicSllst.Key))
                                                iExceptKeys.Add(itmdicSllst.Key, new Dictionary<string, string>());
                                            // The first value seen for a key is stored; later
                                            // values are only compared against it.
                                            if (!iExceptKeys[itmdicSllst.Key].ContainsKey(strKey))
                                                iExceptKeys[itmdicSllst.Key].Add(strKey, strValue);
                                            else
                                            {
                                                // Values compare in upper case, so "abc" and "ABC"
                                                // count as the same and record no conflict.
                                                string strCachedValue = iExceptKeys[itmdicSllst.Key][strKey].ToUpper();
                                                string strRealValue = strValue.ToUpper();
                                                if (strCachedValue != strRealValue)
                                                {
                                                    // A register whose merged key has two different
                                                    // values is collected in iExceptSymtabKng3; the
                                                    // first value stays in iExceptKeys, and the section
                                                    // is left out at the end.
                                                    iExceptSymtabKng3.Add(itmdicSllst.Key);
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }


                // add symtab def at the end
                foreach (KeyValuePair<uint, Dictionary<string, string>> itmSym in iExceptKeys)
                {
                    // A register marked with a conflict gets no merged section at all.
                    if (iExceptSymtabKng3.Contains(itmSym.Key))
                        continue;
                    // The header is the register as eight upper-case hex digits, e.g. register
                    // 0x1A gives "[0x0000001A]".
                    List.Add("[" + ("0x" + itmSym.Key.ToString("X8")) + "]");
                    foreach (KeyValuePair<string, string> itmSymEntry in itmSym.Value)
                    {
                        // One line per merged key, followed by a blank spacer line after the
                        // section.
                        List.Add(itmSymEntry.Key + "=" + itmSymEntry.Value);
                    }
                    List.Add(""); // spacer
                }
            }
            else
            {
                // All four interface sections are written with "0=0" and a blank line, in the
                // order 0x96, 0x9C, 0x9B, 0x9D used by the branches above.
                List<string> lstOut = List;

                lstOut.Add(GpConvert.ToSection("0x96000000")); // [Vs]
                lstOut.Add("0=0"); // no modbus device defined
                lstOut.Add(""); // spacer

                lstOut.Add(GpConvert.ToSection("0x9C000000")); // [Vs]
                lstOut.Add("0=0"); // no modbus device defined
                lstOut.Add(""); // spacer

                lstOut.Add(GpConvert.ToSection("0x9B000000")); // [Vs]
                lstOut.Add("0=0"); // no modbus device defined
                lstOut.Add(""); // spacer

                lstOut.Add(GpConvert.ToSection("0x9D000000")); // [Vs]
                lstOut.Add("0=0"); // no modbus device defined
                lstOut.Add(""); // spacer
            }
        }

        // add Modem def
        private bool AddModemDef(XML_Zentralgeraet cpu, StrList List)
        {
            // Without a modem for this controller nothing is written and false is returned.
            XML_Modem mdm = FindModem(cpu.IdGeraet);
            if (mdm == null)
                return false;

            // The first pass counts connections whose Aktiv property is "1"; this count becomes
            // the "0=" line of the index section.
            int iIndex = 0;
            foreach (ListObject itm in mdm.Verbindungen.Listen)
            {
                string xmlKey = itm.MyName;
                SaPropertyList lstParam = (SaPropertyList)itm.MyObject;
                if (lstParam.GetValue("Aktiv") != "1")
                {
                    continue;
                }
                else
                    iIndex++;
            }

            // The header and count are written before the zero check, so a modem with no active
            // connection still leaves "[0x90000002]" and "0=0" in the output while the method
            // returns false.
            string strAdd = "[0x90000002]";
            List.Add(strAdd);
            strAdd = "0=" + iIndex.ToString();
            List.Add(strAdd);

            if(iIndex == 0)
                return false;

            // Numbering restarts at 1, and only active connections that GetConnectSection maps get
            // a line and a number; e.g. active PPP_DIAL_IN, an unmapped name and PPP_DIAL_OUT give
            // "1=" with the hex of 0x70000000 and "2=" with the hex of 0x70000001.
            iIndex = 1;

            foreach (ListObject item in mdm.Verbindungen.Listen)
            {
                string XmlName = item.MyName;
                SaPropertyList pList = (SaPropertyList)item.MyObject;
                if (pList.GetValue("Aktiv") != "1")
                    continue;

                uint section = GetConnectSection(XmlName);
                if (section == 0) // not supported
                    continue;

                strAdd = iIndex.ToString() + "=" + GpConvert.ToHex(section);
                List.Add(strAdd);
                iIndex++;
            }

            // The third pass writes one section per active connection that has a section number,
            // in the same order as the index lines.
            foreach (ListObject item in mdm.Verbindungen.Listen)
            {
                string XmlName = item.MyName;
                SaPropertyList pList = (SaPropertyList)item.MyObject;
                if (pList.GetValue("Aktiv") != "1") continue;

                uint section = GetConnectSection(XmlName);
                // For PPP_DIAL_OUT the Link value is set to the controller id in hex before the
                // properties are written, so if Link has a Symtab name that id is what gets
                // written; the modem's own property list is changed as well.
                if (XmlName == "PPP_DIAL_OUT")
                { // pList.GetValue("Link") needed?! see function GetHwDef()
                    pList.SetValue("Link", GpConvert.ToHex(cpu.IdGeraet)); // Der Link zum Modem kommt aus dem grph Objekt.
                }

                if (section == 0) // not supported
                    continue;

                // The section header uses the number from GetConnectSection for this connection.
                strAdd = GpConvert.ToSection(section);
                List.Add(strAdd);

                string value = "";
                // Only properties with a non-empty Symtab item become lines, written as Symtab
                // name, "=", then Wert.
                foreach (SaProperty prp in pList)
                {
                    XmlName = prp.GetItemString("Symtab");

                    if (XmlName == "")
                        continue;

                    value = prp.Wert;
                    strAdd = XmlName + "=" + value;

                    List.Add(strAdd);
                }
            }
            // True means the index section and at least its count of connections were written.
            return true;
        }

        // map copesys section numbers to xml configuration names of modem
        private uint GetConnectSection(string strName)
        {
            // Unknown names give 0, which both callers treat as unsupported and skip; e.g.
            // "BACNET_PTP_DIAL_IN" gives 0x70000002.
            uint value = 0;
            switch (strName)
            {
                case "BACNET_PTP_DIAL_IN": value = 0x70000002; break;
                case "BACNET_PTP_DIAL_OUT": value = 0x70000003; break;
                case "BACNET_PTP_DIRECT_CONNECTION": value = 0x70000005; break;
                case "PPP_DIAL_IN": value = 0x70000000; break;
                case "PPP_DIAL_OUT": value = 0x70000001; break;
                case "PPP_DIRECT_CONNECTION": value = 0x70000004; break;
                default: break;
            }
            return value;
        }


        /// <summary>
        /// Returns the data points that link to a Modbus object with a data point, with dpLink and
        /// Kng taken from that object; entries whose data point is a list parameter are dropped.
        /// </summary>
        public static List<ModbusDpkt> CheckFb(List<ModbusDpkt> DpktListe)
        {
            // The table of Modbus objects is built from the current project on every call.
            Hashtable    tabIdead    = Daten.CurrentProjekt.FbCfg.AdminObj.CreateTabModbusObjects ();
            List<ModbusDpkt>  neueDpktListe = new List<ModbusDpkt>();

            Anlage projekt = Daten.CurrentProjekt;

            uint dbgHt = 0;

            foreach (ModbusDpkt holding in DpktListe)
            {
                // Entries with no link, or with a link missing from the table, are dropped.
                if (holding.IDLink == 0)
                    continue;
                if (!tabIdead.ContainsKey(holding.IDLink))
                    continue;

                object obj1 = tabIdead[holding.IDLink];
                ItemModbusObject modObj = (ItemModbusObject)obj1;

                if (modObj.IdLinkDP == 0)
                    continue;

                // The fields are set on the input objects themselves, so an entry dropped further
                // down still carries the new dpLink and Kng.
                holding.dpLink = modObj.IdLinkDP;
                holding.Kng = (uint)modObj.Kng;

                object obj3 = projekt.GetObjectFromID(out dbgHt, holding.dpLink);

                // A list parameter drops the entry, a plain parameter sets Kng to 1, and any other
                // object keeps the Kng from the Modbus object.
                if (obj3 is CSaGPItemListenParameter)
                {
                    continue;
                }
                else if (obj3 is CSaGPItemParameter)
                    holding.Kng = 1;

                neueDpktListe.Add(holding);
            }

            return neueDpktListe;
        }

        /// <summary>
        /// Returns the holdings that link to a Modbus object with a data point, keyed by register;
        /// a list parameter link is replaced by the id of the entry chosen by Option_LfdNr.
        /// </summary>
        public static ModbusHoldingList CheckFb(ModbusHoldingList tmpHoldings, SymTabHwAccelerator stHwAccel)
        {
            // When the accelerator carries a Modbus object table, both that table and its
            // GetObjectFromID are used; otherwise the table is built from the project and objects
            // are looked up in the project.
            Hashtable tabIdead = null;
            if(stHwAccel != null && stHwAccel.tabModbusObjects != null)
                tabIdead = stHwAccel.tabModbusObjects;
            else
                tabIdead = Daten.CurrentProjekt.FbCfg.AdminObj.CreateTabModbusObjects();

            ModbusHoldingList newHoldings = new ModbusHoldingList();

            Anlage projekt = Daten.CurrentProjekt;

            uint dbgHt = 0;

            foreach (ModbusHolding holding in tmpHoldings.Values)
            {
                if (holding.IDLink == 0)
                    continue;
                if (!tabIdead.ContainsKey(holding.IDLink))
                    continue;

                object obj1 = tabIdead[holding.IDLink];
                ItemModbusObject modObj = (ItemModbusObject)obj1;

                if (modObj.IdLinkDP == 0)
                    continue;

                holding.dpLink = modObj.IdLinkDP;
                holding.Kng = (uint)modObj.Kng;

                object obj2				= null;
                if (stHwAccel != null && stHwAccel.tabModbusObjects != null)
                    obj2				= stHwAccel.GetObjectFromID(holding.dpLink);
                else
                    obj2				= projekt.GetObjectFromID (out dbgHt, holding.dpLink);

                // For a list parameter the holding is pointed at one entry of its value field, and
                // Kng becomes 1.
                if(obj2 is CSaGPItemListenParameter)
                {
                    // welcher richtige selektierte Eintrag im Listenparameter zugeordnet wird
                    CSaGPItemListenParameter item = (CSaGPItemListenParameter)obj2;
                    // An index of 0 selects no entry, so the holding is dropped.
                    if(holding.Option_LfdNr == 0)
                        continue;

                    // "if" necessary; holding.Option_LfdNr could be higher than anzPara.Number (cause crash)
                    try
                    {
                        // If CHECK or the lookup throws, the catch logs and shows the message and
                        // the holding is still added below, keeping the dpLink and Kng taken from
                        // the Modbus object.
                        SaEx.CHECK(holding.Option_LfdNr > item.WerteFeld.Count, 10000, "IXRIRIO.GrafPro.HwUtils.HwInfo.CheckFb(): Wertefeld-Index (hold.Option_LfdNr= " + holding.Option_LfdNr + ") ist größer als die Elemente (" + item.WerteFeld.Count + ") des Listenparameters <" + item.Name + ">" );

                        TabParaFieldItem obj = item.WerteFeld[holding.Option_LfdNr] as TabParaFieldItem;

                        holding.dpLink = obj.ItemId; // Register wird spaeter mit der Startregister-Adresse verrechnet

                        holding.Kng				= 1;
                    }
                    catch (Exception localException)
                    {
                        // The exception is cast to GPException for the error log, while the
                        // message box shows the original message.
                        GPException gex = GPException.CastException(localException);
                        SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gex);
                        MessageBoxSa.ShowException(localException.Message);
                    }
                }
                else if (obj2 is CSaGPItemParameter)
                    holding.Kng = 1;

                // The holding is stored under its own Register value in the new list.
                newHoldings.Add(holding.Register, holding);
            }

            return newHoldings;
        }

        /// <summary>
        /// Same filtering as the holding overload, but for coils: list parameter links are replaced
        /// by the selected entry's id and plain parameters set Kng to 1.
        /// </summary>
        public static ModbusCoilList CheckFb(ModbusCoilList tmpCoils, SymTabHwAccelerator stHwAccel)
        {
            Hashtable tabIdead = null;
            if (stHwAccel != null && stHwAccel.tabModbusObjects != null)
                tabIdead = stHwAccel.tabModbusObjects;
            else
                tabIdead = Daten.CurrentProjekt.FbCfg.AdminObj.CreateTabModbusObjects();

            ModbusCoilList newCoils = new ModbusCoilList();

            Anlage projekt = Daten.CurrentProjekt;

            uint dbgHt = 0;

            foreach (ModbusCoil coil in tmpCoils.Values)
            {
                if (coil.IDLink == 0)
                    continue;
                if (!tabIdead.ContainsKey(coil.IDLink))
                    continue;

                
                object obj1 = tabIdead[coil.IDLink];
                ItemModbusObject modObj = (ItemModbusObject)obj1;

                if (modObj.IdLinkDP == 0)
                    continue;

                coil.dpLink = modObj.IdLinkDP;
                coil.Kng = (uint)modObj.Kng;

                object obj2 = null;
                if(stHwAccel != null && stHwAccel.tabModbusObjects != null)
                    obj2 = stHwAccel.GetObjectFromID(coil.dpLink);
                else
                    obj2= projekt.GetObjectFromID(out dbgHt, coil.dpLink);

                if(obj2 is CSaGPItemListenParameter)
                {
                    // welcher richtige selektierte Eintrag im Listenparameter zugeordnet wird
                    CSaGPItemListenParameter item = (CSaGPItemListenParameter)obj2;
                    // An index of 0 selects no entry, so the coil is dropped.
                    if(coil.Option_LfdNr == 0)
                        continue;

                    uint uiIndex = coil.Option_LfdNr;

                    // Unlike the holding case, this index is not inside try; a coil whose entry
                    // is missing is left out.
                    TabParaFieldItem obj = item.WerteFeld[uiIndex] as TabParaFieldItem;
                    // An entry that is not a TabParaFieldItem gives null through the as cast, and
                    // the coil is then dropped.
                    if (obj == null)
                        continue;

                    coil.dpLink				= obj.ItemId;
                    coil.Kng				= 1;
                }
                else if(obj2 is CSaGPItemParameter)
                    coil.Kng				= 1;

                // dpLink set from the list parameter is kept; other coils link to the Modbus object's data point.
                if (!(obj2 is CSaGPItemListenParameter))
                    coil.dpLink = modObj.IdLinkDP; // Register wird spaeter mit der Startregister-Adresse verrechnet

                // The coil is stored under its own Register value in the new list.
                newCoils.Add(coil.Register, coil);
            }

            return newCoils;
        }

        /// <summary>
        /// Gives the analog read block string of a Modbus device: "()" when the device is unknown
        /// or has no analog read blocks, otherwise the string of a BlockListe with every holding
        /// register marked.
        /// </summary>
        private static string GetRblockHr(uint geraeteID, ModbusHoldingList hList)
        {
            XML_ModbusGeraet cpu = SaHwTabUtils.GetModbusGeraet (geraeteID);
            if(cpu == null)
                return "()";
            if(cpu.m_AnaR_Blocks == null || cpu.m_AnaR_Blocks.Count == 0)
                return "()";

            // The Zwingend value of AnaBlockTab, converted to bool, is passed to BlockListe with
            // the device's blocks.
            string zwingend			= cpu.Eigenschaftswert("AnaBlockTab", "Zwingend");
            bool   bZwingend		= GpConvert.ToBool(zwingend);

            BlockListe    bvl		= new BlockListe(cpu.m_AnaR_Blocks, bZwingend);

            // Every holding register is marked before the string is built, so ToString reflects
            // the full list.
            foreach(ModbusHolding holding in hList.Values)
                bvl.SetRegister(holding.Register);

            string rBlock			= bvl.ToString();
            return rBlock;
        }

        /// <summary>
        /// Same steps as GetRblockHr for binary read blocks, using the BinBlockTab Zwingend value
        /// and the coil registers.
        /// </summary>
        private static string GetRblockCl(uint geraeteID, ModbusCoilList cList)
        {
            XML_ModbusGeraet cpu = SaHwTabUtils.GetModbusGeraet(geraeteID);
            if (cpu == null)
                return "()";
            if (cpu.m_BinR_Blocks == null || cpu.m_BinR_Blocks.Count == 0)
                return "()";

            string zwingend = cpu.Eigenschaftswert("BinBlockTab", "Zwingend");
            bool bZwingend = GpConvert.ToBool(zwingend);

            BlockListe bvl = new BlockListe(cpu.m_BinR_Blocks, bZwingend);

            foreach (ModbusCoil coil in cList.Values)
                bvl.SetRegister(coil.Register);

            string rBlock = bvl.ToString();
            return rBlock;
        }

        /// <summary>
        /// Same steps as GetRblockHr for analog write blocks, using the AnaWBlockTab Zwingend value
        /// and the holding registers.
        /// </summary>
        private static string GetWblockHr(uint geraeteID, ModbusHoldingList hList)
        {
            XML_ModbusGeraet cpu = SaHwTabUtils.GetModbusGeraet(geraeteID);
            if (cpu == null)
                return "()";
            if (cpu.m_AnaW_Blocks == null || cpu.m_AnaW_Blocks.Count == 0)
                return "()";

            string zwingend = cpu.Eigenschaftswert("AnaWBlockTab", "Zwingend");
            bool bZwingend = GpConvert.ToBool(zwingend);

            BlockListe bvl = new BlockListe(cpu.m_AnaW_Blocks, bZwingend);

            foreach (ModbusHolding holding in hList.Values)
                bvl.SetRegister(holding.Register);

            string rBlock = bvl.ToString();
            return rBlock;
        }
    }
}
