/*
 * Builds the display texts for one node of the current project's hardware model: a node type name
 * and a tooltip. The constructor reads the model item for the ID from Daten.CurrentProjekt and
 * looks up the node under Globals.HwRoot. Both must be available before an instance is created.
 * ToolTipInfo chooses by node type. A device level node gets GetKnotenInfo, which lists AS station
 * numbers and plan infos along the node's list. A mounting location gets GetPlanInfo, which names
 * the devices in that plan. The model's comment is then appended.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IXRIRIO.GrafPro.HwUtils
{
    /// <summary>
    /// Information über den Geräteaufbau eines Knotens
    /// </summary>
    public class HwModellInfo
    {
        /// <summary>
        /// Node ID. 0 stands for the root of the hardware tree.
        /// </summary>
        int m_ID = 0;
        GrafPro.WmBibliothek.HwModellItem m_SaHwModell = null;
        /// <summary>
        /// Stays null for ID 0, because the root itself is used there.
        /// </summary>
        GrafPro.WmBibliothek.HwNode m_HwNode = null;
        GrafPro.WmBibliothek.HwNodeList m_HwNodeList = null;
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="iID">ID des Knotens</param>
        public HwModellInfo(int iID)
        {
            // Read before m_ID is set. It depends only on the argument and the current project.
            m_SaHwModell = GetHwModell(iID);
            m_ID = iID;
            GrafPro.WmBibliothek.HwNode nd = E33_Utils.GrafPro.Globals.HwRoot as GrafPro.WmBibliothek.HwNode;
            // For a nonzero ID the node list starts at the found node; for 0 it covers the whole
            // root.
            if (m_ID != 0)
            {
                m_HwNode = nd.FindId(m_ID);
                m_HwNodeList = new GrafPro.WmBibliothek.HwNodeList(m_HwNode);
            }
            else
                m_HwNodeList = new GrafPro.WmBibliothek.HwNodeList(nd);
        }
        /// <summary>
        /// zum Testen
        /// </summary>
        public GrafPro.WmBibliothek.HwModellItem SaHwModell
        {
            get { return m_SaHwModell; }
        }
        public string Knotentyp
        {
            get
            {
                // Without a model item the type is an empty string.
                if (m_SaHwModell == null) return "";
                return GetKnotentyp(m_SaHwModell.TypeKnoten);
            }
        }
        /// <summary>
        /// ToolTipInfo-Eigenschaft
        /// </summary>
        public string ToolTipInfo
        {
            get
            {
                string s = "";
                try
                {
                    // Without a model item, for example for the project root, the tooltip is the
                    // node info alone, with no comment appended.
                    if (m_SaHwModell == null)
                        return GetKnotenInfo();
                    if (m_SaHwModell.TypeKnoten == GrafPro.WmBibliothek.TypeKnotenHardwareModell.Geraetebene)
                        s = GetKnotenInfo();
                    else if (m_SaHwModell.TypeKnoten == GrafPro.WmBibliothek.TypeKnotenHardwareModell.Einbauort)
                        s = GetPlanInfo(m_ID);
                    else
                        return "";
                    // The comment is added only when it has more than one character. It goes on
                    // its own line when text already exists: "X" plus comment "Y" gives "X\r\nY".
                    if (m_SaHwModell.Kommentar.Length > 1)
                    {
                        if (s.Length > 0)
                            s += "\r\n";
                        s += m_SaHwModell.Kommentar; ;
                    }
                    return s;
                }
                catch (Exception ex)
                {
                    // Any exception while building the text yields the fixed text "Daten ungültig"
                    // instead of propagating out of the property.
                    string dummy = ex.Message;
                    return "Daten ungültig";
                }
            }
        }
        /// <summary>
        /// erweiterte Information über den Knoten
        /// </summary>
        private string GetKnotenInfo()
        {
            E33_Utils.StrList strList = new E33_Utils.StrList();
            HwModellNode hwId = new HwModellNode(m_ID);
            HwModellNodeListe hwIdListe = new HwModellNodeListe(hwId);
            // The list's first entry is the node itself, so an empty list means there is nothing
            // to show.
            int c = hwIdListe.Count;
            if (c < 1)
            {
                return strList.ToString();
            }

            GrafPro.DataBase.Anlage aktPrj = Daten.CurrentProjekt;
            if (aktPrj == null)
                return "";

            HwModellNode nd = hwIdListe[0];    // zuerst die Knotendaten lesen (am höchsten abgelegt)
            // ermitteln, ob auf einem Knoten (schon bzw. auch) Topologie vorhanden ist
            // AS
            HwInfo hwInfo = new HwInfo();
            string sDummy = "";
            string sDummy1 = "0";
            // For the root (ID 0 or less), one line per AS from HwInfo.AsListe is added, with the
            // station as two digits, e.g. 3 gives "03".
            if (m_ID <= 0)  // beim Projektinfo alle Info (ueber die Knoten) sammeln
                {
                List<AsInfo> asList = HwInfo.AsListe;
                foreach (AsInfo asId in asList)
                {
                    sDummy1 = asId.m_Station.ToString("d2");
                    sDummy = E33_Utils.GrafPro.LangUtils.Translate("HW_ToolTip_ASNR", sDummy1);
                    strList.Add(sDummy);
                }

            }
            else if (nd.Data == null)
            {
                // Missing node data only shows a message for 1500 ms, and the method then returns
                // the still empty list text.
                E33_Utils.MessageBoxTimer.Show("Fehler bei Knoteninfo", 1500);
            }
            else
            {
                bool AsInfoDa = false;
                // If the node itself is an AS, its CPU station is shown unpadded, or "0" when no
                // CPU is found.
                if (nd.Data.IsAS)
                {
                    CpuInfo cpuInfo = HwInfo.FindCpuByAsId(nd.Data.ID);
                    if (cpuInfo != null)
                        sDummy1 = cpuInfo.Station.ToString();
                    else
                        sDummy1 = "0";

                    sDummy = E33_Utils.GrafPro.LangUtils.Translate("HW_ToolTip_ASNR", sDummy1);
                    strList.Add(sDummy);
                }
                // The remaining entries are visited in list order starting from the second one.
                for (int i = 1; i < c; ++i) // die Startinfo zu 1. auslassen, (wurde ja am Anfang angegeben)
                {
                    HwModellNode hwModIL = hwIdListe[i];
                    if (hwModIL.Data.IsAS)
                    {
                        // "0" is prefixed to the station as text: station 7 gives "07", station 12
                        // gives "012", and no CPU gives "0".
                        sDummy1 = "0";
                        CpuInfo cpuId = HwInfo.FindCpuByAsId(hwModIL.Data.ID);
                        if (cpuId != null)
                            sDummy1 += cpuId.Station;

                        sDummy = E33_Utils.GrafPro.LangUtils.Translate("HW_ToolTip_ASNR", sDummy1);
                        strList.Add(sDummy);
                        AsInfoDa = true;
                    }

                    else
                    {
                        // Once an AS entry has been seen, later non-AS entries add nothing;
                        // mounting locations before it add their plan info. Other node types are
                        // ignored.
                        if (AsInfoDa) continue;     // nach einer AS ist nichts mehr im Tooltip gefordert
                        if (hwModIL.Data.TypeKnoten == GrafPro.WmBibliothek.TypeKnotenHardwareModell.Einbauort)
                        {
                            int iPlanID = hwModIL.Data.ID;
                            string sPlanInfo = GetPlanInfo(iPlanID);
                            strList.Add(sPlanInfo);
                            continue;
                        }
                    }
                }   // for
            }

            // Drops the empty lines, such as those from plan infos with no devices.
            strList.RemoveEmptyLines();
            return strList.ToString();
        }
        /// <summary>
        /// Returns one line per device that HwInfo.GeraeteInPlan reports for the plan, in the order
        /// of that list. An empty plan gives the empty list text.
        /// </summary>
        private string GetPlanInfo(int planID)
        {
            E33_Utils.StrList strList = new E33_Utils.StrList();
            string sGeraeteName;
            // das Geraet holen
            // aus der planID das Geraet herausholen
            List<GrafPro.WmBibliothek.XML_Geraet> xmlGeraeteInPlan = HwInfo.GeraeteInPlan(planID);
            foreach (GrafPro.WmBibliothek.XML_Geraet geraet in xmlGeraeteInPlan)
            {
                // The type tests run in this order and the first match picks the label. Central
                // devices are numbered by Station, IO devices by LogAdr, Modbus devices by their
                // two-digit station number and modems by their designation.
                if (geraet is GrafPro.WmBibliothek.XML_Zentralgeraet)
                    sGeraeteName = E33_Utils.GrafPro.LangUtils.Translate(((GrafPro.WmBibliothek.XML_Zentralgeraet)geraet).TextToTranslate()) + " " + E33_Utils.GrafPro.LangUtils.Translate("$LfdNr") + geraet.Station;
                else if (geraet is GrafPro.WmBibliothek.XML_IoGeraet)
                    sGeraeteName = E33_Utils.GrafPro.LangUtils.Translate(((GrafPro.WmBibliothek.XML_IoGeraet)geraet).TextToTranslate()) + " " + E33_Utils.GrafPro.LangUtils.Translate("$LfdNr") + geraet.LogAdr;

                else if (geraet is GrafPro.WmBibliothek.XML_ModbusGeraet)
                {
                    GrafPro.WmBibliothek.XML_ModbusGeraet mGeraet = (GrafPro.WmBibliothek.XML_ModbusGeraet)geraet;
                    sGeraeteName = E33_Utils.GrafPro.LangUtils.Translate("Modbus.Geraet") + " " + E33_Utils.GrafPro.LangUtils.Translate("$LfdNr") + mGeraet.StationsNrUInt.ToString("d2");
                }
                else if (geraet is GrafPro.WmBibliothek.XML_Modem)
                {
                    GrafPro.WmBibliothek.XML_Modem mod = (GrafPro.WmBibliothek.XML_Modem)geraet;
                    sGeraeteName = E33_Utils.GrafPro.LangUtils.Translate("Modem.Geraet") + " " + mod.Bezeichnung;
                }
                else if (geraet is GrafPro.WmBibliothek.XML_Bediengeraet)
                {
                    sGeraeteName = E33_Utils.GrafPro.LangUtils.Translate(((GrafPro.WmBibliothek.XML_Bediengeraet)geraet).TextToTranslate());
                }

                else
                    sGeraeteName = "unbekannt";

                strList.Add(sGeraeteName);
            }
            return strList.ToString();
        } // private string GetPlanInfo
        public string GetKnotentyp(GrafPro.WmBibliothek.TypeKnotenHardwareModell typ)
        {
            string sTyp = "";
            // Without a model item the result is empty for any typ.
            if (m_SaHwModell == null) return sTyp;

            switch (typ)
            {
                case GrafPro.WmBibliothek.TypeKnotenHardwareModell.Geraetebene:
                    sTyp = "Geräteebene";
                    // A device level node whose extra data is exactly "AutoStat" is reported as an
                    // automation station.
                    if (m_SaHwModell.extDaten == "AutoStat")
                        sTyp = "Automationsstation";
                    break;
                case GrafPro.WmBibliothek.TypeKnotenHardwareModell.Einbauort:
                    sTyp = "Einbauort";
                    break;
                default:
                    sTyp = "unbekannt";
                    break;
            }
            return sTyp;
        }
        public string GetKnotentyp(string sTyp)
        {
            string s = "";
            // Maps a one-letter code to a German type name. Any other value, including null, gives
            // "unbekannt".
            switch (sTyp)
            {
                case "K": s = "Geräteebene";
                    break;
                case "P": s = "Einbauort";
                    break;
                case "A": s = "Automationsstation";
                    break;
                case "Z": s = "Zentralgerät";
                    break;
                case "U": s = "Unterstation";
                    break;
                case "B": s = "Bedienstation";
                    break;
                default: s = "unbekannt";
                    break;
            }
            return s;

        }
        public static GrafPro.WmBibliothek.HwModellItem GetHwModell(int iID)
        {
            // Indexes the current project's hardware configuration by ID, so a project must be
            // loaded.
            return Daten.CurrentProjekt.HwCfg.HW[iID];
        }

    }
}
