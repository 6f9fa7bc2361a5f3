/*
 * Builds the hardware part of a symbol table for one CPU, given by its logical address, as a list
 * of INI-style text lines: bracketed section headers followed by key=value entries, with blank
 * lines between sections. GetSymTabHWList merges the I/O channels of all devices at that address
 * into one ordered list and walks that list several times. It writes a numbered address table, one
 * section per channel, link sections for counter and output helper IDs, a bus-controller list and
 * one section per device. It then hands the same output list to the Modbus, modem, CPU-list and
 * baud-rate writers. The static GetLinkedDp separately collects the Modbus data points of a device
 * and attaches the plan path of each linked I/O object.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.SymTab;
using System.Windows.Forms;
using System.Linq;
//
#region 'CLASS HwInfo'
//
namespace IXRIRIO.GrafPro.HwUtils
{
    //
    #region 'CLASS HwInfo'
    //
    public partial class HwInfo : IHwInfo
    {
        //
        public static List<ModbusDpkt> GetLinkedDp(XML_ModbusGeraet geraet)
        {
            // Da mehrere Slaves auf einem Modbusinterface arbeiten können, dürfen wir hier nicht nach Slave1 und nach OddAddr filtern!
            ModbusDpktRegList regList = new ModbusDpktRegList();
            // Both lists are fetched with a null second argument, so the result covers the whole
            // interface, not one slave. Coils and holding registers are merged into one collection
            // keyed by register number.
            ModbusCoilList coilList = GetLinkedCoilList(geraet,null);
            ModbusHoldingList holdList = GetLinkedHoldingList(geraet,null);

            // Each coil and holding register contributes its data point under dpkt.Register. The
            // returned list therefore follows the key order of ModbusDpktRegList, not the order of
            // the two source lists.
            foreach (ModbusCoil coil in coilList.Values)
            {
                ModbusDpkt dpkt = coil.ModbusDpkt;
                regList.Add(dpkt.Register, dpkt);
            }
            foreach (ModbusHolding hold in holdList.Values)
            {
                ModbusDpkt dpkt = hold.ModbusDpkt;
                regList.Add(dpkt.Register, dpkt);
            }

            // A single InfoPM instance is created per call and serves every IDLink lookup in the
            // loop below.
            InfoPM InfoPm = new InfoPM();
            List<ModbusDpkt> dpktList = new List<ModbusDpkt>();
            // Regliste aufbauen und LinkedPlan mit Pfad (bom1.bomb2...) initialisieren
            foreach (uint reg in regList.Keys)
            {
                ModbusDpkt dpkt = regList[reg];
                // An IDLink of 0 means the point is unlinked, and its LinkedPlan is left as it
                // was. A link whose ID is not found is also left without a path.
                if (dpkt.IDLink != 0)
                {
                    SaObjectInfo ioInfo = InfoPm.FindIoByID(dpkt.IDLink);
                    if (ioInfo != null)
                    {
                        String fullpath = ioInfo.Pfad;
                        dpkt.LinkedPlan = fullpath;
                    }
                }
                // Every data point is returned, linked or not. Only LinkedPlan is changed on the
                // objects taken from the coil and holding lists.
                dpktList.Add(dpkt);
            }

            return dpktList;
        }
        //
        public StrList GetSymTabHWList(out uint uiNumPiotab, uint uiLogAdr, Hashtable tabZuordnungEAstatus, SymTabHwAccelerator stHwAccel)
        {

            // Fills the section list in a fixed order, and the caller gets the count of
            // address-table entries through uiNumPiotab. Sections: 0x92000000 address table,
            // channel sections, counter/output link sections, 0x92000001 bus controllers, device
            // sections, Modbus, modem, CPU list, 0x92000003 baud rate.
            StrList stSymtabHWList = new StrList();

            Anlage CurrentProjekt = Daten.CurrentProjekt;
            SaProjektInfo ProjektInfo = Globals.ProjektInfo as SaProjektInfo;

            AsInfo asInfo = FindAsByCpuAdr(uiLogAdr);

            // The order of this device list decides the order of channels, bus-controller entries
            // and device sections below. The last central device in it becomes cpu.
            List<XML_Geraet> geraetteInfoList = FindGeraeteListe(uiLogAdr);

            // die 5 Übetypen zusammenführen...............................
            XML_EAList ioPortEAList = new XML_EAList();
            XML_EAList counterEAList = new XML_EAList();
            XML_EAList frequenzEAList = new XML_EAList();
            XML_EAList frequenzgeberEAList = new XML_EAList();
            XML_EAList impulsgeberEAList = new XML_EAList();

            XML_Zentralgeraet cpu = null;

            foreach (XML_Geraet geraet in geraetteInfoList)
            {
                XML_EAList ioPList = geraet.EaListe.FindCategory((uint)EAKEYS.IOPORT, (USED_MASK)0, (LINK_MASK)0);
                XML_EAList cList = geraet.EaListe.FindCategory((uint)EAKEYS.COUNTERTYPE, (USED_MASK)0, (LINK_MASK)0);
                XML_EAList fqList = geraet.EaListe.FindCategory((uint)EAKEYS.FREQUENZ, (USED_MASK)0, (LINK_MASK)0);
                XML_EAList fqgList = geraet.EaListe.FindCategory((uint)EAKEYS.FREQUENZGEBER, (USED_MASK)0, (LINK_MASK)0);
                XML_EAList igList = geraet.EaListe.FindCategory((uint)EAKEYS.IMPULSGEBER, (USED_MASK)0, (LINK_MASK)0);

                // The channel lists are filled as follows: COUNTERTYPE goes into
                // frequenzgeberEAList, FREQUENZ into counterEAList and FREQUENZGEBER into
                // frequenzEAList. IOPORT and IMPULSGEBER go into their namesake lists.
                ioPortEAList.AddRange(ioPList);
                frequenzgeberEAList.AddRange(cList);
                counterEAList.AddRange(fqList);
                frequenzEAList.AddRange(fqgList);
                impulsgeberEAList.AddRange(igList);
            }
            // Die Reihenfolge der Übetypen ist wohl wichtig!
            XML_EAList tabEAList = new XML_EAList(frequenzgeberEAList);
            // Merge order for tabEAList is COUNTERTYPE, IOPORT, FREQUENZ, FREQUENZGEBER,
            // IMPULSGEBER channels. Every later loop over tabEAList, and so the numbering and
            // section order, follows this sequence.
            tabEAList.AddRange(ioPortEAList);
            tabEAList.AddRange(counterEAList);
            tabEAList.AddRange(frequenzEAList);
            tabEAList.AddRange(impulsgeberEAList);

            int iNumPiotab=0;

            // Example: 3 IOPORT channels and one channel of each other category give 7 in
            // tabEAList. Adding 2*(1+1)=4 gives 11, and the 3 IOPORT channels bring it to 14.
            iNumPiotab = tabEAList.Count;           // incl KOZ und FOUT
            iNumPiotab += 2 * (frequenzEAList.Count + impulsgeberEAList.Count);   // incl zwangshand und internes Signal
            // noch freq outputs dazuzählen
            iNumPiotab += ioPortEAList.Count; // Der EA-Status berücksichtigt auch die outputs von EAList

            uiNumPiotab = (uint)iNumPiotab;

            // PioTab Section-Header..........................
            stSymtabHWList.Add(GpConvert.ToSection("0x92000000"));

            int n = 0;
            // The header value 0= is the channel-based count plus the number of entries in
            // tabZuordnungEAstatus, counted before any of those entries is checked for zero.
            int nMax = iNumPiotab + tabZuordnungEAstatus.Count;
            String sLine = "0=" + nMax.ToString();
            stSymtabHWList.Add(sLine);

            // Erst alle Counteradressen ausgeben
            foreach (XML_EA xmlEA in tabEAList)
            {
                // By default a channel contributes its PIO address to the table.
                uint uiEAAdr = xmlEA.PIO;

                // A counter channel contributes two entries instead of its PIO address:
                // rawcounterID, then countereinwertID.
                if (xmlEA.IsCounter)
                {
                    n++;
                    uiEAAdr = xmlEA.rawcounterID;
                    sLine = n.ToString() + "=" + GpConvert.ToHex(uiEAAdr);
                    stSymtabHWList.Add(sLine);

                    uiEAAdr = xmlEA.countereinwertID;
                    n++;
                    sLine = n.ToString() + "=" + GpConvert.ToHex(uiEAAdr);
                    stSymtabHWList.Add(sLine);
                }
                else
                {
                    n++;
                    sLine = n.ToString() + "=" + GpConvert.ToHex(uiEAAdr);
                    stSymtabHWList.Add(sLine);
                }

                // EA-Metwert
                if (xmlEA.IsOutput)
                {
                    // An output channel adds two more entries after its own: zwangshandID, then
                    // internID. A counter output therefore takes four consecutive numbers.
                    n++;
                    uiEAAdr = xmlEA.zwangshandID;
                    sLine = n.ToString() + "=" + GpConvert.ToHex(uiEAAdr);
                    stSymtabHWList.Add(sLine);

                    n++;
                    uiEAAdr = xmlEA.internID;
                    sLine = n.ToString() + "=" + GpConvert.ToHex(uiEAAdr);
                    stSymtabHWList.Add(sLine);
                }
            }



            // Numbering continues from the channel entries. Hashtable enumeration order is not
            // insertion order. Unboxing ee.Value to uint throws InvalidCastException if the stored
            // value is not a boxed uint, and a value of 0 writes no line.
            IDictionaryEnumerator ee = tabZuordnungEAstatus.GetEnumerator();
            while (ee.MoveNext())
            {
                // Die verknüpften Adressen kommen hier zuerst (für den internen Mechanismus notwendig)
                uint uiEAAdr = (uint)ee.Value;
                if (uiEAAdr != 0)
                {
                    n++;
                    sLine = n.ToString() + "=" + GpConvert.ToHex(uiEAAdr);
                    stSymtabHWList.Add(sLine);
                }
            }

            // The blank line ends the 0x92000000 section. This blank-line separator follows every
            // section written here.
            stSymtabHWList.Add("");

            String sISect;
            // IO_PORT Sections................
            sISect = "POOL=1";
            // One section per channel, headed by xmlEA.ToString(), holds channel number, hardware
            // type, parent device ID, name and optional link, init, range and process values.
            foreach (XML_EA xmlEA in tabEAList)
            {
                // EA-Sections..................
                sLine = "[" + xmlEA.ToString() + "]";
                stSymtabHWList.Add(sLine);

                // EAKanal
                sLine = "KANAL=" + xmlEA.Kanalnummer;
                stSymtabHWList.Add(sLine);

                // HWTYP
                sLine = "HWTYP=" + xmlEA.IOPTyp;
                stSymtabHWList.Add(sLine);

                // Modulnr
                uint modulnr = xmlEA.Parent.IdGeraet;
                // MODUL is the hex ID of the channel's parent device, the same ID that heads that
                // device's section further down.
                sLine = "MODUL=" + GpConvert.ToHex(modulnr);
                stSymtabHWList.Add(sLine);

                // eigener Text
                if (xmlEA.Eigenname.Length > 0)
                    sLine = "NAME=" + xmlEA.Eigenname;
                else
                    sLine = "NAME=" + xmlEA.FixName;
                stSymtabHWList.Add(sLine);

                // FIXQU
                /// Dies ist ein schwieriger Part!
                if (tabZuordnungEAstatus.ContainsKey(xmlEA.Id))
                {
                    // LINK is written only when the table holds a uint for this channel's Id.
                    // Other value types and null values produce no line.
                    Object obj = tabZuordnungEAstatus[xmlEA.Id];
                    if (obj != null && obj is uint)
                    {
                        sLine = "LINK=" + GpConvert.ToHex((uint)obj);
                        stSymtabHWList.Add(sLine);
                    }
                }

                //Initialisierung
                String sIniwert = xmlEA.Iniwert;
                // An empty Iniwert falls back to the lower end of the measuring range. The cast to
                // SaZahlenwert throws InvalidCastException if Messbereich is another type.
                if (sIniwert == "")
                {
                    sIniwert = ((SaZahlenwert)xmlEA.Messbereich).sMin;
                }
                // Analog channels write the init value as a double under INIA. All others write it
                // as an int under INIB.
                if (xmlEA.IsAnalog)
                {
                    sLine = SymbTabValue.IsDefaultOrCreateNewItem("INIA", GpConvert.ToDouble(sIniwert));
                }
                else
                {
                    sLine = SymbTabValue.IsDefaultOrCreateNewItem("INIB", GpConvert.ToInt(sIniwert));
                }
                // An empty string from IsDefaultOrCreateNewItem is not added, so such entries can
                // be absent from a section.
                if (sLine.Length > 0)
                    stSymtabHWList.Add(sLine);

                // Analog channels also get measuring range start MBAA, end MBEA and the DIM unit
                // text, all from the same SaZahlenwert.
                if (xmlEA.IsAnalog)
                {
                    // Messbereich
                    sLine = SymbTabValue.IsDefaultOrCreateNewItem("MBAA", GpConvert.ToDouble(((SaZahlenwert)xmlEA.Messbereich).sMin));
                    if (sLine.Length > 0)
                        stSymtabHWList.Add(sLine);

                    sLine = SymbTabValue.IsDefaultOrCreateNewItem("MBEA", GpConvert.ToDouble(((SaZahlenwert)xmlEA.Messbereich).sMax));
                    if (sLine.Length > 0)
                        stSymtabHWList.Add(sLine);

                    // Dimension
                    sLine = "DIM=" + ((SaZahlenwert)xmlEA.Messbereich).sDim;
                    stSymtabHWList.Add(sLine);
                }

                if (xmlEA.Parent != null)
                {
                    

                    // Parents that report Use_AO_FAILSAFE take this branch. A parent of type
                    // XML_6620 only reaches the next branch when this condition is false.
                    if (xmlEA.Parent is I_XML_GeraeteProperties && (xmlEA.Parent as I_XML_GeraeteProperties).Use_AO_FAILSAFE)
                    {
                        SaProperty safeProp = xmlEA.FindProp(ELEM_NAME.AO_FAILSAFE);
                        SaProperty safeCheckProp=xmlEA.FindProp(ELEM_NAME.AO_FAILSAFE_Check);
                        // IO_FAILSAFE is written only when both properties exist and the check
                        // property holds exactly "$1=Sicherheitswert". Otherwise only the process
                        // values below are written.
                        if (safeProp != null && safeCheckProp != null && safeCheckProp.Wert== "$1=Sicherheitswert")
                        {
                            // hier muss die Umrechnung aus Messbereichsangabe nach Prozentwert erfolgen.
                            double dblMbMin = GpConvert.ToDouble(((SaZahlenwert)xmlEA.Messbereich).sMin);
                            double dblMbMax = GpConvert.ToDouble(((SaZahlenwert)xmlEA.Messbereich).sMax);
                            double dblSW=GpConvert.ToDouble(safeProp.Wert);
                            if (dblSW < dblMbMin)
                                dblSW = dblMbMin;
                            else if (dblSW > dblMbMax)
                                dblSW = dblMbMax;
                            // The safe value is clamped into the measuring range, turned into a
                            // percentage, then mapped onto the process range. Example: range
                            // 0..10, safe value 2.5 gives 25%, and process range 0..200 gives 50.
                            // Equal range ends divide by zero, which for double gives NaN or
                            // infinity, not an exception.
                            double dblProz=100*(dblSW-dblMbMin)/(dblMbMax-dblMbMin);
                            // jetzt noch einmal PCS rückwärts
                            double dbPcsMin = GpConvert.ToDouble(xmlEA.Prozesswert.sMin);
                            double dbPcsMax = GpConvert.ToDouble(xmlEA.Prozesswert.sMax);

                            double wertFailsave=dblProz * (dbPcsMax - dbPcsMin) / 100 + dbPcsMin;

                            // ToString("F5") uses the current culture, which may produce a decimal
                            // comma. Replacing it keeps a dot, as is done for every number written
                            // below.
                            sLine = "IO_FAILSAFE=" + wertFailsave.ToString("F5").Replace(',', '.');
                            stSymtabHWList.Add(sLine);
                        }

                        {
                            // Prozesswert
                            sLine = "IO_PW_MIN=" + xmlEA.Prozesswert.sMin.Replace(',', '.');
                            // In this branch the process minimum and maximum are always written.
                            // Switching channels and limit values are written only when non-empty.
                            stSymtabHWList.Add(sLine);
                            sLine = "IO_PW_MAX=" + xmlEA.Prozesswert.sMax.Replace(',', '.');
                            stSymtabHWList.Add(sLine);

                            // Schaltkanäle
                            if (xmlEA.Prozesswert.sSK_A.Length > 0)
                            {
                                sLine = "IO_SK_A=" + xmlEA.Prozesswert.sSK_A.Replace(',', '.');
                                stSymtabHWList.Add(sLine);
                            }
                            if (xmlEA.Prozesswert.sSK_B.Length > 0)
                            {
                                sLine = "IO_SK_B=" + xmlEA.Prozesswert.sSK_B.Replace(',', '.');
                                stSymtabHWList.Add(sLine);
                            }

                            // Grenzwerte
                            if (xmlEA.Prozesswert.sGwMin.Length > 0)
                            {
                                sLine = "IO_GW_MIN=" + xmlEA.Prozesswert.sGwMin.Replace(',', '.');
                                stSymtabHWList.Add(sLine);
                            }
                            if (xmlEA.Prozesswert.sGwMax.Length > 0)
                            {
                                sLine = "IO_GW_MAX=" + xmlEA.Prozesswert.sGwMax.Replace(',', '.');
                                stSymtabHWList.Add(sLine);
                            }
                        }
                    }
                    // ist der Parent eine A30
                    else if (xmlEA.Parent is XML_6620)
                    {
                        // nur die AI_6620 und AO_6620 übergehen die Werte
                        switch (xmlEA.Kanaltyp.uiBitmuster)
                        {
                            // Only these two channel types of an XML_6620 parent write process
                            // values. All other channel types of that parent write none.
                            case EA_6620_Kanaltypen.AI_6620:
                            case EA_6620_Kanaltypen.AO_6620:
                                SaProzesswert pw = xmlEA.Prozesswert;
                                // diese beiden Geräte können geroutet werden.
                                // Das geroutete Prozesswert-Objekt aus der Prozesswertliste besorgen
                                if (xmlEA.Parent.Prozesswerte != null)
                                {
                                    // If the parent holds a process-value list, the entry chosen
                                    // by the channel's Checked value replaces the channel's own.
                                    // When the lookup returns null, the channel's own values are
                                    // used.
                                    SaProzesswert pwz = xmlEA.Parent.GetFromProzesswerte((pw as SaZahlenwert).Checked);
                                    if (pwz != null)
                                        pw = pwz;
                                }

                                // Same line set as the failsafe branch, but taken from pw, which
                                // may be the routed process value.
                                sLine = "IO_PW_MIN=" + pw.sMin.Replace(',', '.');
                                stSymtabHWList.Add(sLine);
                                sLine = "IO_PW_MAX=" + pw.sMax.Replace(',', '.');
                                stSymtabHWList.Add(sLine);

                                // Schaltkanäle
                                if (pw.sSK_A.Length > 0)
                                {
                                    sLine = "IO_SK_A=" + pw.sSK_A.Replace(',', '.');
                                    stSymtabHWList.Add(sLine);
                                }
                                if (pw.sSK_B.Length > 0)
                                {
                                    sLine = "IO_SK_B=" + pw.sSK_B.Replace(',', '.');
                                    stSymtabHWList.Add(sLine);
                                }

                                // Grenzwerte
                                if (pw.sGwMin.Length > 0)
                                {
                                    sLine = "IO_GW_MIN=" + pw.sGwMin.Replace(',', '.');
                                    stSymtabHWList.Add(sLine);
                                }
                                if (pw.sGwMax.Length > 0)
                                {
                                    sLine = "IO_GW_MAX=" + pw.sGwMax.Replace(',', '.');
                                    stSymtabHWList.Add(sLine);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }

                // Pool
                sISect = SymbTabValue.IsDefaultOrCreateNewItem("POOL", 1);
                // Every channel section ends with its POOL entry, or with nothing when the helper
                // returns an empty string for value 1.
                if (sISect.Length > 0)
                    stSymtabHWList.Add(sISect);
            }

            // Each counter helper ID and output helper ID gets a section of its own, linking back
            // to the channel section name. Outputs write internID before zwangshandID, the reverse
            // of the address-table order.
            foreach (XML_EA xmlEA in tabEAList)
            {
                uint uiEAAdr = 0;
                if (xmlEA.IsCounter)
                {
                    uiEAAdr = xmlEA.rawcounterID;
                    sLine = GpConvert.ToSection(uiEAAdr);
                    stSymtabHWList.Add(sLine);
                    sLine = "LINK=" + xmlEA.ToString();
                    stSymtabHWList.Add(sLine);
                    uiEAAdr = xmlEA.countereinwertID;
                    sLine = GpConvert.ToSection(uiEAAdr);
                    stSymtabHWList.Add(sLine);
                    sLine = "LINK=" + xmlEA.ToString();
                    stSymtabHWList.Add(sLine);
                }

                if (xmlEA.IsOutput)
                {
                    uiEAAdr = xmlEA.internID;
                    sLine = GpConvert.ToSection(uiEAAdr);
                    stSymtabHWList.Add(sLine);
                    sLine = "LINK=" + xmlEA.ToString();
                    stSymtabHWList.Add(sLine);

                    uiEAAdr = xmlEA.zwangshandID;
                    sLine = GpConvert.ToSection(uiEAAdr);
                    stSymtabHWList.Add(sLine);
                    sLine = "LINK=" + xmlEA.ToString();
                    stSymtabHWList.Add(sLine);
                }
            }

            // jetzt die IO_BUSCONTROLLER-Liste aufbauen
            List<string> zentralgerateListe = new List<string>();
            // bcIndex numbers the controller entries from 1 and at the end equals their count,
            // which becomes the 0= header of section 0x92000001.
            int bcIndex = 0;
            foreach (XML_Geraet geraet in geraetteInfoList)
            {
                if (geraet.IsZentralgeraet || geraet.IsIoGeraet)
                {
                    // A central device with zero or negative Kanaele is left out of the controller
                    // list. It still gets a device section below.
                    if (geraet is XML_Zentralgeraet && (GpConvert.ToInt((geraet as XML_Zentralgeraet).Kanaele) <= 0))
                    {
                        // do nothing, es ist ein G26 Zentralgeraet !!! Angaben ignorieren!
                        continue;
                    }

                    bcIndex++;
                    zentralgerateListe.Add(bcIndex.ToString() + "=" + GpConvert.ToHex(geraet.IdGeraet));
                }
            }

            stSymtabHWList.Add(GpConvert.ToSection("0x92000001"));
            stSymtabHWList.Add("0=" + bcIndex.ToString());
            foreach (string sLine1 in zentralgerateListe)
                stSymtabHWList.Add(sLine1);

            stSymtabHWList.Add("");

            // HW_DEF Section...........................
            foreach (XML_Geraet geraet in geraetteInfoList)
            {
                // Only central and I/O devices get a section headed by their hex ID. Other device
                // types are skipped.
                String sID = GpConvert.ToHex(geraet.IdGeraet);
                String sIO_ADDR = GpConvert.ToHex(geraet.m_PropListStd.GetValue(ELEM_NAME.Io_Adr));
                String sNr;

                // mögliche Geraetetypen: XML_Zentralgeraet, XML_C360 und XML_IoGeraet
                if (geraet.IsZentralgeraet)
                {
                    sNr = geraet.LogAdr;
                    // With several central devices, cpu ends up as the last one in list order. If
                    // there is none, cpu stays null for the Modbus and modem steps.
                    cpu = (XML_Zentralgeraet)geraet;
                }
                else if (geraet.IsIoGeraet)
                    sNr = geraet.LogAdr;
                else
                    continue;

                // Sectionkopf
                sLine = "[" + sID + "]";
                stSymtabHWList.Add(sLine);

                // Geraetetyp
                sLine = "TYP=" + geraet.Geraetetyp;
                stSymtabHWList.Add(sLine);

                if (geraet.IsZentralgeraet)
                {
                    // IP_ADDR
                    sLine = "IP_ADDR=" + geraet.IpAdr;
                    stSymtabHWList.Add(sLine);
                }

                // Nr
                sLine = "NR=" + sNr;
                stSymtabHWList.Add(sLine);

                // IO_ADDR
                sLine = "IO_ADDR=" + sIO_ADDR;
                stSymtabHWList.Add(sLine);

                // für die G26-Sysmon
                if (geraet.IsZentralgeraet)
                {
                    // prüfen, ob dem XML_Zentralgeraet ein Modem zugeordnet ist.
                    // Hierzu die Modemliste nach einem passenden CpuID der Zentralen durchsuchen

                    XML_Modem modem = FindModem(cpu.CpuID);
                    // A modem whose CpuID matches this central device adds its phone numbers, in
                    // braces, as BAC_PTP_REMOTE_NET.
                    if (modem != null)
                    {
                        string sRufnummern = modem.Rufnummern.ToStringWithBraces();
                        sLine = "BAC_PTP_REMOTE_NET=" + sRufnummern;
                        stSymtabHWList.Add(sLine);
                    }
                }
            }

            stSymtabHWList.Add("");


            // The CPU entry is looked up by logical address. Its flags choose which Modbus writer
            // runs, and its properties supply the baud rate.
            CpuInfo info = CpuInfoTab[uiLogAdr] as CpuInfo;
            // Devices with the new property format use AddModbusDefEx. Otherwise the slave flag
            // picks AddModbusSlave or AddModbusDef, each receiving cpu, which may be null.
            if (info.Geraet.SupportNewModbusPropertyFormat)
            {
                AddModbusDefEx(cpu, info.ModbusStateUI, stSymtabHWList, stHwAccel);
            }
            else
            {
                // Alle Modbusdefinitionen werden immer ausgegeben. Auch der state 0 macht Sinn, wenn in der 3050 gar kein Modbus konfiguriert ist.
                if (info.ModbusSlave)
                    AddModbusSlave(cpu, stSymtabHWList, stHwAccel);
                else
                    AddModbusDef(cpu, info.ModbusStateUI, stSymtabHWList, stHwAccel);
            }

            // Modem ist nur unter bestimmten Bedingungen konfigurierbar
            if (cpu!=null)
            {
                // The modem section is written only when a central device exists and a modem
                // matches its CpuID.
                XML_Modem mymodem = FindModem(cpu.CpuID);

                if (mymodem != null)
                    AddModemDef(cpu, stSymtabHWList);
            }

            AddCpuList(stSymtabHWList);

            // The baud rate is written to 0x92000003 as given by the CPU properties, and this
            // section always closes the output.
            string sIOBaud = info.Eigenschaften.GetValue(ELEM_NAME.IOBaud);
            // bei jedem Projekt muss auch die Baudrate der e. Schnittstelle angegeben sein!!!
            stSymtabHWList.Add(GpConvert.ToSection("0x92000003"));
            stSymtabHWList.Add("TTY_BAUD_RATE=" + sIOBaud);
            stSymtabHWList.Add("");

            return stSymtabHWList;
        }
        /// <summary>
        /// Writes the Modbus interface section. State 3 selects 0x1F000001, and every other state
        /// selects 0x1E000001. The section gets the device port and then one line per CPU Modbus
        /// property that carries a Symtab name.
        /// </summary>
        private void AddModbusInterfaceDef(XML_Zentralgeraet cpu, StrList List, uint uiModbusState, bool bSlaveMode)
        {
            List.Add(GpConvert.ToSection((uiModbusState==3) ?"0x1F000001":"0x1E000001"));
            List.Add("TTY_DEV_PORT=" + cpu.DevPort);

            if (cpu.m_PListModbus != null)
            {
                foreach (SaProperty up in cpu.m_PListModbus)
                {
                    // The slave address is written only in slave mode.
                    if (up.Name == ELEM_NAME.SlaveAdr && !bSlaveMode)
                        continue;
                    string symtab = up.GetItemString(ELEM_NAME.Symtab);
                    // Properties without a Symtab name are not written. The others are written as
                    // symtab=value, keeping the property list order.
                    if (symtab == null || symtab.Length == 0)
                    {
                        continue;
                    }
                    string wert = up.Wert;
                    string line = symtab + "="+wert;
                    List.Add(line);
                }
            }

            List.Add("");   // Trennzeichen
        }
        private void AddModbusSlave(XML_Zentralgeraet cpu, StrList List, SymTabHwAccelerator stHwAccel)
        {
            // Without a central device, both slave data sections are written with a count of 0,
            // and no interface section is written.
            if (cpu == null)
            {
                List.Add(GpConvert.ToSection("0x96000000"));
                List.Add("0=0");
                List.Add("");

                List.Add(GpConvert.ToSection("0x9B000000"));
                List.Add("0=0");
                List.Add("");


                return;
            }
            // The interface section is written in slave mode before the slave data is looked up,
            // so it is present even when that lookup fails.
            AddModbusInterfaceDef(cpu, List,(uint)MODBUS_STATES_RS485.SLAVE_MODE,true);

            // Datenbasis laden
            
            CModbusSlaveInfo modbusInfo = ModbusSlaveInfoList.GetModbusCpu(cpu.IdGeraet);
            // With no slave info for this device ID, the same two empty sections are written after
            // the interface section.
            if (modbusInfo == null)
            {
                List.Add(GpConvert.ToSection("0x96000000"));
                List.Add("0=0");
                List.Add("");

                List.Add(GpConvert.ToSection("0x9B000000"));
                List.Add("0=0");
                List.Add("");
                return;
            }

            List.Add("");
            // The slave data points are written by AddModbusSlaveDpkt in slave mode, using the
            // accelerator passed in.
            AddModbusSlaveDpkt(modbusInfo, List, (uint)MODBUS_STATES_RS485.SLAVE_MODE, stHwAccel);
           
            return;
        }


    }
    //
    #endregion 'CLASS HwInfo'
    //
}
//
#endregion 'CLASS HwInfo'
