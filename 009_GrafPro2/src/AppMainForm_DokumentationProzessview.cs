/*
 * Builds a plain-text or semicolon-separated report of the current project's process view and
 * opens it in Notepad. doDokumentationProzessview loads the single visualization hierarchy, its
 * table of data sheets and an optional map of visibility dependencies. In text mode it then writes
 * a project heading and the dashboard graphics, and in both modes it hands the tree to
 * WalkThroughProcessViewConfiguration. That method recurses through the hierarchy, writing a path
 * heading for each entry and, for leaves, one row per datapoint, graphic or characteristic curve
 * with its comment, role, archive and monitoring flags, visibility dependency, type and
 * type-specific properties. Both methods append to one shared StringBuilder, which is saved to the
 * project's LIST folder as UTF-8 without a byte order mark.
 */
#region Using directives

using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using SaPluginInterface;
using IXRIRIO;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using static IXRIRIO.E33_Utils.EventLog.SaErrorMessageBox;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.Properties;

using Northwoods.Go;
using GProFormAnlageVisualization;
using static GProFormAnlageVisualization.TreeViewVisuPMHierarchie;

using ICSharpCode.SharpZipLib.Zip;

using IXRIRIO.E33_Utils.GrafPro.Interface;

using System.Runtime.Serialization.Json;

using System.Windows.Markup;
using System.Windows;

using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using IXRIRIO.E33_Utils.GrafPro.Text;


#endregion


namespace GrafPro2
{
    public partial class AppMainForm : Form, IEventLogNotiy,
                                                     IMessengerNotify,
                                                     IProjektDaten,
                                                     ISaPluginHost,
                                                     IAppForm,
                                                     IAppForm_Base,
                                                     IAppFormFunc,
                                                     ISplashWindow,
                                                     IFrmGpErrorText

    {
        /// <summary>
        /// Appends the report section for one level of the hierarchy and recurses into child nodes.
        /// bIsCSVformatted selects padded columns or semicolon-terminated cells, and iSlideIn is
        /// the width handed to PadLeft. tabDatenblaetter maps data-sheet GUIDs to data sheets,
        /// dicVisibilityDependencies may be null, and strPrevPath is the heading path of the parent
        /// level.
        /// </summary>
        private void WalkThroughProcessViewConfiguration(bool bIsCSVformatted, IXRIRIO.GrafPro.DataBase.Anlage anlage, StringBuilder sbDokument, int iSlideIn, Hashtable tabDatenblaetter, Dictionary<uint, IXRIRIO.GrafPro.DataBase.DpInfo.SourceDpVisibilityDependency> dicVisibilityDependencies, ArrayList listHierarchie, string strPrevPath = "")
        {
            foreach (ItemVisuHierarchie item in listHierarchie)
            {
                // An item whose GUID is missing from the table, or maps to an object of another
                // type, yields null here; it is skipped entirely, along with any children it has.
                CSaGPItemVisuObjektData data = tabDatenblaetter[item.DatenBlattGUID] as CSaGPItemVisuObjektData;
                // The path joins the parent path and this data sheet's plan name with " | ". A
                // parent path "Custom" and plan name "Heating" give "Custom | Heating", while an
                // empty parent path gives just "Heating".
                string strCurrPath = (string.IsNullOrEmpty(strPrevPath) ? "" : strPrevPath + " | ") + (data != null ? data.NamePlan : "");

                if (data != null)
                {
                    // A graphic entry gets a column header and one row for the graphic itself,
                    // with no path heading and no recursion.
                    if (data.IsGrafik)
                    {
                        sbDokument.AppendLine();
                        if (!bIsCSVformatted)
                        {
                            // Each PLIN pair holds a column width and its cell text. The header
                            // names six columns, although the graphic row below fills only the
                            // first three.
                            sbDokument.AppendLine(WriteLineProcessViewConfiguration(
                               new List<KeyValuePair<int, string>>()
                        {
                            PLIN(40, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Name"]+")"),
                            PLIN(80, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Kommentar"]+")"),
                            PLIN(20, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Benutzerrolle"]+")"),
                            PLIN(25, "("+LangUtils.Manager["GrafPro.FormVisuGrid.HistData"]+")"),
                            PLIN(25, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Ueberwachung"]+")"),
                            PLIN(40, "("+LangUtils.Manager["GrafPro.FormVisuGrid.SichtbarkeitsAbhaengigkeit"]+")")
                        }));
                        }
                        else
                        {
                            // In CSV mode every width is 0 and each cell text ends in a semicolon,
                            // so the cells are separated by the semicolons they carry.
                            sbDokument.AppendLine(WriteLineProcessViewConfiguration(
                               new List<KeyValuePair<int, string>>()
                        {
                            PLIN(0, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Name"]+");"),
                            PLIN(0, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Kommentar"]+");"),
                            PLIN(0, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Benutzerrolle"]+");"),
                            PLIN(0, "("+LangUtils.Manager["GrafPro.FormVisuGrid.HistData"]+");"),
                            PLIN(0, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Ueberwachung"]+");"),
                            PLIN(0, "("+LangUtils.Manager["GrafPro.FormVisuGrid.SichtbarkeitsAbhaengigkeit"]+");")
                        }));
                        }

                        // If no graphic is found for IdGrafik, only the blank line and the header
                        // row remain in the output for this entry.
                        CSaGPItemVisuObjektGrafik grafik = anlage.VISUAL_ENUM.GetItemGrafik(data.IdGrafik);
                        if (grafik != null)
                        {
                            string itemGrafik = "";

                            if (!bIsCSVformatted)
                            {
                                itemGrafik = WriteLineProcessViewConfiguration(
                                    new List<KeyValuePair<int, string>>()
                                {
                                    PLIN(40, grafik.Name),
                                    PLIN(80, grafik.Text.GetFromJsonStringEx("DefaultKommentar", "", LangUtils.Language)),
                                    PLIN(20, LangUtils.Translate(grafik.SecurityRole.Key).PadRight(20))
                                });
                            }
                            else
                            {
                                itemGrafik = WriteLineProcessViewConfiguration(
                                                                new List<KeyValuePair<int, string>>()
                                {
                                    PLIN(0,grafik.Name+";"),
                                    PLIN(0, grafik.Text.GetFromJsonStringEx("DefaultKommentar", "", LangUtils.Language)+";"),
                                    PLIN(0,LangUtils.Translate(grafik.SecurityRole.Key)+";")
                                });
                            }

                            // PadLeft pads to a total width, so a row that is already at least
                            // iSlideIn + 1 characters long is written unchanged.
                            sbDokument.AppendLine(itemGrafik.PadLeft(iSlideIn + 1, ' '));

                            sbDokument.AppendLine();
                        }
                    }
                    else
                    {
                        // Non-graphic entries, both nodes and leaves, get a heading showing their
                        // full path; in text mode it is underlined with one dash per path
                        // character.
                        if (!bIsCSVformatted)
                        {
                            sbDokument.AppendLine();
                            sbDokument.AppendLine(strCurrPath.PadLeft(iSlideIn, ' '));
                            sbDokument.AppendLine((new string('-', strCurrPath.Length)).PadLeft(iSlideIn, ' '));
                            sbDokument.AppendLine();
                        }
                        else
                        {
                            sbDokument.AppendLine();
                            // In CSV mode the path becomes a single semicolon-terminated cell
                            // framed by blank lines.
                            sbDokument.AppendLine(strCurrPath.PadLeft(iSlideIn, ' ') + ";");
                            sbDokument.AppendLine();
                        }

                        // Child nodes are walked with the same iSlideIn, so depth shows only in
                        // the growing path, not in extra indentation. The node itself lists no
                        // rows.
                        if (item is ItemNodeVisuHierarchie)
                        {
                            WalkThroughProcessViewConfiguration(bIsCSVformatted, anlage, sbDokument, iSlideIn, tabDatenblaetter, dicVisibilityDependencies, ((ItemNodeVisuHierarchie)item).SubHierarchie, strCurrPath);
                        }
                        else
                        {
                            // A leaf gets an eight-column header and then one row for each entry
                            // of its stored visualization grid.
                            if (item != null)
                            {
                                if (!bIsCSVformatted)
                                {
                                    sbDokument.AppendLine(WriteLineProcessViewConfiguration(
                                        new List<KeyValuePair<int, string>>()
                                {
                                    PLIN(40, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Name"]+")"),
                                    PLIN(80, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Kommentar"]+")"),
                                    PLIN(20, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Benutzerrolle"]+")"),
                                    PLIN(25, "("+LangUtils.Manager["GrafPro.FormVisuGrid.HistData"]+")"),
                                    PLIN(25, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Ueberwachung"]+")"),
                                    PLIN(40, "("+LangUtils.Manager["GrafPro.FormVisuGrid.SichtbarkeitsAbhaengigkeit"]+")"),
                                    PLIN(30, "("+LangUtils.Manager["GrafPro.DpAllgm_Typ"]+")"),
                                    PLIN(120, "("+LangUtils.Manager["$STL_Properties"]+")"),
                                }));
                                }
                                else
                                {
                                    sbDokument.AppendLine(WriteLineProcessViewConfiguration(
                                        new List<KeyValuePair<int, string>>()
                                {
                                    PLIN(0,"("+LangUtils.Manager["GrafPro.FormVisuGrid.Name"]+");"),
                                    PLIN(0,"("+LangUtils.Manager["GrafPro.FormVisuGrid.Kommentar"]+");"),
                                    PLIN(0,"("+LangUtils.Manager["GrafPro.FormVisuGrid.Benutzerrolle"]+");" ),
                                    PLIN(0,"("+LangUtils.Manager["GrafPro.FormVisuGrid.HistData"]+");"),
                                    PLIN(0,"("+LangUtils.Manager["GrafPro.FormVisuGrid.Ueberwachung"]+");"),
                                    PLIN(0,"("+LangUtils.Manager["GrafPro.FormVisuGrid.SichtbarkeitsAbhaengigkeit"]+");"),
                                    PLIN(0,"("+LangUtils.Manager["GrafPro.DpAllgm_Typ"]+");"),
                                    PLIN(0,"("+LangUtils.Manager["$STL_Properties"]+");")
                                }));
                                }

                                // VisuCfgValue holds the serialized grid of the leaf. A null
                                // result leaves the leaf with its header but no rows and no
                                // closing blank line.
                                ArrayList listVisuRowItems = FormVisuGrid.DeserializeVisuData(data.VisuCfgValue);
                                if (listVisuRowItems != null)
                                {
                                    foreach (object item1 in listVisuRowItems)
                                    {
                                        // Each stored row is converted to ItemDpVisuGrid so that
                                        // its ID can be resolved. The ID is first tried as a
                                        // datapoint of the function block configuration.
                                        ItemDpVisuGrid item2 = ItemDpVisuGrid.ConvertTo(item1, typeof(ItemDpVisuGrid)) as ItemDpVisuGrid;
                                        IXRIRIO.GrafPro.BACnet.IBACnet_Object bo = anlage.FbCfg.DP(item2.ID) as IXRIRIO.GrafPro.BACnet.IBACnet_Object;
                                        // Only IDs that resolve to a BACnet object get the full
                                        // eight-column row; all other IDs go to the graphic and
                                        // curve lookup in the else branch.
                                        if (bo != null)
                                        {
                                            string prop = "";
                                            string arch = "";
                                            string limit = "";

                                            IXRIRIO.GrafPro.BACnet.Ixririo_BACnetXmlAtt att = new IXRIRIO.GrafPro.BACnet.Ixririo_BACnetXmlAtt(bo.Properties);
                                            // The archive column reads "Arch" from the object's
                                            // property attributes. The value "1" gives the
                                            // translated yes text, and any other value or a lookup
                                            // returning false gives the no text.
                                            if (att.GetBACnetProp(out prop, "Arch")) { arch = LangUtils.Translate(prop == "1" ? "$PDF_Flag_Ja" : "$PDF_Flag_Nein"); }
                                            else { arch = LangUtils.Translate("$PDF_Flag_Nein"); }

                                            // Limit_Enable takes precedence. Alarm_Value_Enable is
                                            // consulted only when the lookup of Limit_Enable
                                            // returns false, and when both lookups fail the column
                                            // shows the no text.
                                            if (att.GetBACnetProp(out prop, "Limit_Enable")) { limit = LangUtils.Translate(prop == "1" ? "$PDF_Flag_Ja" : "$PDF_Flag_Nein"); }
                                            else if (att.GetBACnetProp(out prop, "Alarm_Value_Enable")) { limit = LangUtils.Translate(prop == "1" ? "$PDF_Flag_Ja" : "$PDF_Flag_Nein"); }
                                            else { limit = LangUtils.Translate("$PDF_Flag_Nein"); }

                                            string sVisibilityDependencyName = "";
                                            // The dependency map is keyed by the object's
                                            // identifier. The entry's ID is resolved to a second
                                            // datapoint whose object name fills the column; the
                                            // column stays empty when there is no entry or the ID
                                            // does not resolve to a BACnet object.
                                            if (dicVisibilityDependencies != null && dicVisibilityDependencies.ContainsKey(bo.Object_Identifier))
                                            {
                                                IXRIRIO.GrafPro.BACnet.IBACnet_Object boVisDependency = anlage.FbCfg.DP(dicVisibilityDependencies[bo.Object_Identifier].ID) as IXRIRIO.GrafPro.BACnet.IBACnet_Object;
                                                if (boVisDependency != null) sVisibilityDependencyName = boVisDependency.Object_Name;
                                            }

                                            string properties = "";
                                            // The properties column depends on the object type.
                                            // Types without their own case, including
                                            // DIGITAL_VALUE and IXRIRIO_ANALOG_T, leave it empty.
                                            switch (bo.Object_Type)
                                            {
                                                case IXRIRIO.GrafPro.BACnet.BACnet_Object_Type.BINARY_INPUT:
                                                case IXRIRIO.GrafPro.BACnet.BACnet_Object_Type.BINARY_OUTPUT:
                                                case IXRIRIO.GrafPro.BACnet.BACnet_Object_Type.BINARY_VALUE:
                                                    {
                                                        // Binary objects list the translated texts of both
                                                        // states, for example "0=Off,1=On".
                                                        properties = "0=" + LangUtils.TranslateCond(att.txt0) + ",1=" + LangUtils.TranslateCond(att.txt1);
                                                        break;
                                                    }
                                                case IXRIRIO.GrafPro.BACnet.BACnet_Object_Type.ANALOG_INPUT:
                                                case IXRIRIO.GrafPro.BACnet.BACnet_Object_Type.ANALOG_OUTPUT:
                                                case IXRIRIO.GrafPro.BACnet.BACnet_Object_Type.ANALOG_VALUE:
                                                    {
                                                        // Analog objects show both limits with three
                                                        // decimals, followed by the translated unit. For
                                                        // limits 0 and 100 the text starts with
                                                        // "min=0.000,max=100.000,unit=".
                                                        properties = "min=" + att.Min_Pres_Value.ToString("f3") + ",max=" + att.Max_Pres_Value.ToString("f3") + ",unit=" + LangUtils.TranslateCond(att.Units);
                                                        break;
                                                    }
                                                case IXRIRIO.GrafPro.BACnet.BACnet_Object_Type.MULTISTATE_INPUT:
                                                case IXRIRIO.GrafPro.BACnet.BACnet_Object_Type.MULTISTATE_OUTPUT:
                                                case IXRIRIO.GrafPro.BACnet.BACnet_Object_Type.MULTISTATE_VALUE:
                                                    {
                                                        // Each state text is numbered from 0 and followed by
                                                        // a comma, so three texts give "0=Off,1=On,2=Auto,".
                                                        // The final comma is then cut off, and an empty list
                                                        // leaves the column empty.
                                                        List<string> lText = att.GetBACnetPropMultiStateTxtList().ToStringList();
                                                        for (int n = 0; n < lText.Count; n++) properties += n.ToString() + "=" + LangUtils.TranslateCond(lText[n]) + ",";
                                                        if (properties.Length > 1) properties = properties.Substring(0, properties.Length - 1);
                                                        break;
                                                    }
                                                case IXRIRIO.GrafPro.BACnet.BACnet_Object_Type.DIGITAL_VALUE:
                                                    break;
                                                case IXRIRIO.GrafPro.BACnet.BACnet_Object_Type.IXRIRIO_ANALOG_T:
                                                    break;
                                                default:
                                                    break;
                                            }

                                            string itemDp = "";

                                            // Text-mode cells use the same widths as the leaf
                                            // header above them, and the role text is also
                                            // right-padded to 20 characters.
                                            if (!bIsCSVformatted)
                                            {
                                                itemDp = WriteLineProcessViewConfiguration(
                                                   new List<KeyValuePair<int, string>>()
                                                    {
                                                    PLIN(40, bo.Object_Name),
                                                    PLIN(80, bo.Object_Description),
                                                    PLIN(20, LangUtils.Translate((bo as IRoleDP).SecurityRole.Key).PadRight(20)),
                                                    PLIN(25, arch),
                                                    PLIN(25, limit),
                                                    PLIN(40, sVisibilityDependencyName),
                                                    PLIN(30, bo.Object_Type.ToString()),
                                                    PLIN(120, properties)
                                                });
                                            }
                                            else
                                            {
                                                itemDp = WriteLineProcessViewConfiguration(
                                                   new List<KeyValuePair<int, string>>()
                                                    {
                                                    PLIN(0,bo.Object_Name+";"),
                                                    PLIN(0, bo.Object_Description+";"),
                                                    PLIN(0, LangUtils.Translate((bo as IRoleDP).SecurityRole.Key)+";"),
                                                    PLIN(0, arch+";"),
                                                    PLIN(0, limit+";"),
                                                    PLIN(0, sVisibilityDependencyName+";"),
                                                    PLIN(0, bo.Object_Type.ToString()+";"),
                                                    PLIN(0, properties+";")
                                                });
                                            }

                                            // The datapoint row is added with the same PadLeft
                                            // width as graphic rows, so the padding rule noted for
                                            // graphic rows applies here as well.
                                            sbDokument.AppendLine(itemDp.PadLeft(iSlideIn + 1, ' '));
                                        }
                                        else
                                        {
                                            // The kind of object is read from the ID itself. Only
                                            // graphics and characteristic curves are listed; an ID
                                            // of any other kind, or one that does not resolve,
                                            // adds nothing.
                                            switch (IdMgr.GetKennerFromID(item2.ID))
                                            {
                                                case IDKenner.Grafik:
                                                    // Graphics and curves fill only the name, comment
                                                    // and role columns. The comment is the
                                                    // "DefaultKommentar" entry of the JSON text in the
                                                    // current language, with an empty string as
                                                    // fallback.
                                                    CSaGPItemVisuObjektGrafik grafik = anlage.VISUAL_ENUM.GetItemGrafik(item2.ID);
                                                    if (grafik != null)
                                                    {
                                                        string itemGrafik = "";

                                                        if (!bIsCSVformatted)
                                                        {
                                                            itemGrafik = WriteLineProcessViewConfiguration(
                                                                new List<KeyValuePair<int, string>>()
                                                                {
                                                                    PLIN(40, grafik.Name),
                                                                    PLIN(80, grafik.Text.GetFromJsonStringEx("DefaultKommentar", "", LangUtils.Language)),
                                                                    PLIN(20, LangUtils.Translate(grafik.SecurityRole.Key).PadRight(20))
                                                                });
                                                        }
                                                        else
                                                        {
                                                            itemGrafik = WriteLineProcessViewConfiguration(
                                                                                                            new List<KeyValuePair<int, string>>()
                                                                {
                                                                    PLIN(0,grafik.Name+";"),
                                                                    PLIN(0, grafik.Text.GetFromJsonStringEx("DefaultKommentar", "", LangUtils.Language)+";"),
                                                                    PLIN(0,LangUtils.Translate(grafik.SecurityRole.Key)+";")
                                                                });
                                                        }

                                                        sbDokument.AppendLine(itemGrafik.PadLeft(iSlideIn + 1, ' '));
                                                    }
                                                    break;
                                                case IDKenner.Kennlinie:
                                                    // Curves are looked up by the row's ID through the
                                                    // Kennlinie indexer of the function block
                                                    // configuration; a null result adds no row.
                                                    CSaGProItemKennlinie kennlinie = anlage.FbCfg.Kennlinie[item2.ID];
                                                    if (kennlinie != null)
                                                    {
                                                        string itemKennlinie = "";

                                                        if (!bIsCSVformatted)
                                                        {
                                                            itemKennlinie = WriteLineProcessViewConfiguration(
                                                                new List<KeyValuePair<int, string>>()
                                                                {
                                                                    PLIN(40, kennlinie.Name),
                                                                    PLIN(80, kennlinie.Text.GetFromJsonStringEx("DefaultKommentar", "", LangUtils.Language)),
                                                                    PLIN(20, LangUtils.Translate(kennlinie.SecurityRole.Key).PadRight(20))
                                                                });
                                                        }
                                                        else
                                                        {
                                                            itemKennlinie = WriteLineProcessViewConfiguration(
                                                                                                            new List<KeyValuePair<int, string>>()
                                                                {
                                                                    PLIN(0,kennlinie.Name+";"),
                                                                    PLIN(0, kennlinie.Text.GetFromJsonStringEx("DefaultKommentar", "", LangUtils.Language)+";"),
                                                                    PLIN(0,LangUtils.Translate(kennlinie.SecurityRole.Key)+";")
                                                                });
                                                        }

                                                        sbDokument.AppendLine(itemKennlinie.PadLeft(iSlideIn + 1, ' '));
                                                    }

                                                    break;
                                            }

                                        }
                                    }
                                    // A blank line closes the rows of each leaf whose grid could
                                    // be read.
                                    sbDokument.AppendLine();
                                }
                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Entry point of the report. bIsCSVformatted chooses a .csv file without the project
        /// heading and dashboard, or an indented .txt file. Exceptions raised inside the try block
        /// are shown in a message box and do not reach the caller.
        /// </summary>
        private void doDokumentationProzessview(bool bIsCSVformatted = false)
        {
            IXRIRIO.GrafPro.DataBase.Anlage anlage = IXRIRIO.GrafPro.Daten.CurrentProjekt;

            // Without a current project, nothing is written and no message appears.
            if (anlage != null)
            {
                try
                {
                    List<CSaGPItemVisuObjektEnum> listHierarchies = anlage.VISUAL_ENUM.GetListVisuObjects();
                    // The report is produced only when the project has exactly one visualization
                    // hierarchy; with none or several, the method ends silently.
                    if (listHierarchies.Count == 1)
                    {
                        // Data sheets are keyed by GUID, and the walk looks up each hierarchy item
                        // in this table.
                        Hashtable tabDatenblaetter = listHierarchies[0].GetTabDatenBlaetter();
                        Dictionary<uint, IXRIRIO.GrafPro.DataBase.DpInfo.SourceDpVisibilityDependency> dicVisibilityDependencies = null;

                        CSaGPItemVisuObjektEnum itemEnumVisuObjekt = listHierarchies[0];
                        if (itemEnumVisuObjekt != null)
                        {
                            // These settings are used to read the visibility dependency map. Null
                            // values are kept, and with TypeNameHandling.None the result is built
                            // only as the dictionary type that is requested.
                            Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings()
                            {
                                NullValueHandling = Newtonsoft.Json.NullValueHandling.Include,
                                TypeNameHandling = Newtonsoft.Json.TypeNameHandling.None,
                                TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple
                            };

                            IXRIRIO.GrafPro.BACnet.Ixririo_BACnetXmlAtt att = new IXRIRIO.GrafPro.BACnet.Ixririo_BACnetXmlAtt(itemEnumVisuObjekt.Eigenschaften);

                            // The VisibilityDependency property of the hierarchy's attributes
                            // holds the dependency map as a hex-encoded JSON string. When the
                            // property is empty or blank, the map stays null and every dependency
                            // cell stays empty.
                            string sAttValue17 = att.GetBACnetProp("VisibilityDependency");

                            if (!string.IsNullOrWhiteSpace(sAttValue17))
                            {
                                // The hex string is decoded first and then deserialized into a map
                                // from object identifier to dependency entry. The as cast yields
                                // null if the result has another type.
                                string sAttValue17Decoded = SFU.DecodeFromHexString(sAttValue17);
                                dicVisibilityDependencies = Newtonsoft.Json.JsonConvert.DeserializeObject(sAttValue17Decoded, typeof(Dictionary<uint, IXRIRIO.GrafPro.DataBase.DpInfo.SourceDpVisibilityDependency>), settings) as Dictionary<uint, IXRIRIO.GrafPro.DataBase.DpInfo.SourceDpVisibilityDependency>;
                            }
                        }

                        // The stored hierarchy is deserialized into its top-level items. A null or
                        // empty list ends the method without writing a file.
                        ArrayList listHierarchie = TreeViewVisuPMHierarchie.DeserializeVisuHierarchie(listHierarchies[0].Hierachie);
                        if (listHierarchie != null && listHierarchie.Count > 0)
                        {
                            // iSlideIn stays 0 in CSV mode and becomes 2 in text mode once the
                            // project heading has been written.
                            int iSlideIn = 0;
                            StringBuilder sbDokument = new StringBuilder();

                            if (!bIsCSVformatted)
                            {
                                // With iSlideIn at 0 these PadLeft calls change nothing. The
                                // heading is the project name, underlined with one '=' for each
                                // character.
                                sbDokument.AppendLine(anlage.Name.PadLeft(iSlideIn, ' '));
                                sbDokument.AppendLine((new string('=', anlage.Name.Length)).PadLeft(iSlideIn, ' '));
                                sbDokument.AppendLine();

                                iSlideIn += 2;
                            }

                            // The dashboard is the data sheet of this configuration that carries
                            // the fixed GUID. It is written only in text mode; in CSV mode it is
                            // skipped entirely.
                            CSaGPItemVisuObjektData itemDataDashboard = anlage.VISUAL_ENUM.GetDatenBlatt(listHierarchies[0].KonfigurationsGuid, "4E7D691A-DA56-465A-A2F9-16705E615ABC");
                            if (itemDataDashboard != null)
                            {
                                if (!bIsCSVformatted)
                                {
                                    // PadLeft applies only to the trailing literal, which is
                                    // longer than iSlideIn, so the dashboard heading starts at
                                    // column zero.
                                    sbDokument.AppendLine("Dashboard (" + LangUtils.Manager["$ProzView_WebGrafiken"] + ") =======================================".PadLeft(iSlideIn, ' '));
                                    sbDokument.AppendLine();

                                    ArrayList listVisuRowItems = FormVisuGrid.DeserializeVisuData(itemDataDashboard.VisuCfgValue);
                                    if (listVisuRowItems != null && listVisuRowItems.Count > 0)
                                    {
                                        sbDokument.AppendLine(WriteLineProcessViewConfiguration(
                                            new List<KeyValuePair<int, string>>()
                                            {
                                            PLIN(40, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Name"]+")"),
                                            PLIN(80, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Kommentar"]+")"),
                                            PLIN(20, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Benutzerrolle"]+")"),
                                            PLIN(25, "("+LangUtils.Manager["GrafPro.FormVisuGrid.HistData"]+")"),
                                            PLIN(25, "("+LangUtils.Manager["GrafPro.FormVisuGrid.Ueberwachung"]+")"),
                                            PLIN(40, "("+LangUtils.Manager["GrafPro.FormVisuGrid.SichtbarkeitsAbhaengigkeit"]+")")
                                            }));
                                        // Every dashboard row is treated as a graphic. A row whose
                                        // ID does not resolve to a graphic is left out.
                                        foreach (object item1 in listVisuRowItems)
                                        {
                                            ItemDpVisuGrid data = ItemDpVisuGrid.ConvertTo(item1, typeof(ItemDpVisuGrid)) as ItemDpVisuGrid;

                                            CSaGPItemVisuObjektGrafik grafik = anlage.VISUAL_ENUM.GetItemGrafik(data.ID);
                                            if (grafik != null)
                                            {
                                                string itemGrafik = WriteLineProcessViewConfiguration(
                                                    new List<KeyValuePair<int, string>>()
                                                {
                                                    PLIN(40, grafik.Name),
                                                    PLIN(80, grafik.Text.GetFromJsonStringEx("DefaultKommentar", "", LangUtils.Language)),
                                                    PLIN(20, LangUtils.Translate(grafik.SecurityRole.Key).PadRight(20))
                                                });

                                                sbDokument.AppendLine(itemGrafik.PadLeft(iSlideIn + 1, ' '));
                                            }
                                        }

                                        sbDokument.AppendLine();
                                    }
                                }
                            }

                            // The custom-hierarchy heading follows in both modes; in CSV mode it
                            // is a single semicolon-terminated cell. As with the dashboard
                            // heading, the PadLeft applies only to the trailing literal.
                            sbDokument.AppendLine();
                            if (!bIsCSVformatted) sbDokument.AppendLine(LangUtils.Manager["$ProzView_CoustomHierarchy"] + " =====================================================".PadLeft(iSlideIn + 1, ' '));
                            else sbDokument.AppendLine(LangUtils.Manager["$ProzView_CoustomHierarchy"] + ";");

                            // The heading text is also passed as the starting path, so every path
                            // heading in the walk begins with it, for example "<heading> |
                            // Heating".
                            WalkThroughProcessViewConfiguration(bIsCSVformatted, anlage, sbDokument, iSlideIn, tabDatenblaetter, dicVisibilityDependencies, listHierarchie, LangUtils.Manager["$ProzView_CoustomHierarchy"]);

                            // The report goes into the LIST subfolder of the project path, which
                            // is created when missing. The file is named after the project, so a
                            // project named Plant gives "Plant_ProcessViewDoc.txt" or
                            // "Plant_ProcessViewDoc.csv".
                            string sPath = Path.Combine(DriveUtil.ProjektPfad(), "LIST");
                            if (!Directory.Exists(sPath)) DriveUtil.CreateDirectoryGP(sPath);

                            string sExtension = (bIsCSVformatted ? ".csv" : ".txt");
                            string sDateiName = Path.Combine(sPath, anlage.Name + "_ProcessViewDoc" + sExtension);

                            try
                            {
                                // BOM wird per Default unterdrückt
                                System.Text.Encoding utf8WithoutBomEncoding = new System.Text.UTF8Encoding(false);
                                // Opening the StreamWriter with append set to false replaces any
                                // earlier report of the same name.
                                TextWriter tw = new StreamWriter(sDateiName, false, utf8WithoutBomEncoding);
                                // WriteLine adds one more line break after the builder's text,
                                // which already ends with the line breaks from AppendLine.
                                tw.WriteLine(sbDokument.ToString());
                                tw.Close();

                                // Notepad is started with the file path as its argument, so the
                                // user sees the result at once.
                                Process.Start("notepad.exe", sDateiName);
                            }
                            catch (Exception ex)
                            {
                                // The exception is passed on to the outer handler, which shows its
                                // message.
                                throw ex;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while collecting, formatting, writing or opening the report ends
                    // in a message box showing the exception text, and the method then returns
                    // normally.
                    System.Windows.MessageBox.Show(ex.Message, LangUtils.Manager["$GrafPro.SvgVektorEditor"]);
                }
            }
        }
    }
}
