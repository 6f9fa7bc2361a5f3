/*
 * Runs migration checks on the current project and returns how many changes each made. One check
 * fills empty graphic names and comments from the single visualisation's hierarchy, and another
 * deletes graphics that visualisation no longer references. A third adds default external
 * reference data to signals used in the plan table. A fourth marks Modbus slave multistate
 * parameters and signals and writes a PDF listing the objects that need manual attention. The
 * check methods report failures through an out error text instead of throwing, so a caller can
 * still save the partial changes. Graphics editor results are written back to the plant named in
 * the result, and two small helpers build fixed-width configuration lines.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Lifetime;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using System.Text;
using System.Timers;
using System.Windows.Controls;
using System.Windows.Forms;

using ICSharpCode.SharpZipLib.Zip;

using iTextSharp.text;
using iTextSharp.text.pdf;

using SaPluginInterface;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using static IXRIRIO.E33_Utils.EventLog.SaErrorMessageBox;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using IXRIRIO.E33_Utils.GrafPro.Text;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using ManageMultiDisplayFormatObjectGrafik = IXRIRIO.GrafPro.Bibliothek.ManageMultiDisplayFormatObjectGrafik;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.DbUtils;

namespace GrafPro2
{
    public partial class AppMainForm : System.Windows.Forms.Form, IEventLogNotiy, IMessengerNotify, IProjektDaten,
        ISaPluginHost, IAppForm, IAppForm_Base, IAppFormFunc, ISplashWindow, IFrmGpErrorText
    {
        /// <summary>
        /// inserts missing names and comments of the visu grafik items (18.01.2016)
        /// </summary>
        /// <param name="strErrorText">error text</param>
        private KeyValuePair<int, int> ConvertNameAndCommentToTabVisuObjekte_Grafik( out string strErrorText )
        {
            // The return pair carries the names filled as Key and the comments filled as Value.
            // After an exception, the counts reached so far are still returned, and those edits
            // stay on the graphic objects.
            int iChangeName = 0;
            int iChangeComment = 0;

            strErrorText = "";
            try
            {
                // The reverse lookup table covers all supported languages. It is built once and
                // passed to ConvertCommentToText for every graphic whose comment gets filled.
                Dictionary<string, Dictionary<string, object>> dictTabFindReverse =
                    LangUtils.CreateTabFindReverse( GrafProDpTextProperties.EnumSupportedLanguage );

                Anlage project = Daten.CurrentProjekt;
                // Maps a graphic ID to the grid row found for it in the hierarchy. These rows are
                // the source for names and comments below.
                Dictionary<uint, ItemDpVisuGrid> dictVisuGrifik = new Dictionary<uint, ItemDpVisuGrid>();

                //  1. get all grafik
                List<CSaGPItemVisuObjektEnum> listVisuObjekte = project.VISUAL_ENUM.GetListVisuObjects();

                // With zero or several visualisation objects the map stays empty. Every empty name
                // then gets a generated name, and no comment is changed.
                if ( listVisuObjekte.Count == 1 )
                {
                    //  get all grafik items from hierarchie

                    //  get all SIG references
                    ArrayList listReferenzen = GProFormAnlageVisualization.TreeViewVisuPMHierarchie.DeserializeVisuHierarchie(
                        listVisuObjekte[0].Hierachie );

                    Hashtable tabDatenbloecke = listVisuObjekte[0].GetTabDatenBlaetter();

                    List<KeyValuePair<string, ItemDpVisuGrid>> listVisuObjectOhneReferenzen =
                        new List<KeyValuePair<string, ItemDpVisuGrid>>();

                    // Fills the list with the rows found by walking the deserialized references
                    // against the data blocks.
                    GProFormAnlageVisualization.ProxyDataGrafikEditor.CreateListVisuObjectFromHierachie(
                        listVisuObjectOhneReferenzen, tabDatenbloecke, listReferenzen, "" );

                    foreach ( var item in listVisuObjectOhneReferenzen )
                    {
                        IDKenner idKenner = IdMgr.GetKennerFromID( item.Value.ID );
                        // Only rows whose ID is of kind VisuGrafik are kept, and a repeated ID
                        // keeps the first row seen.
                        if ( idKenner == IDKenner.VisuGrafik )
                        {
                            if ( !dictVisuGrifik.ContainsKey( item.Value.ID ) )
                                dictVisuGrifik.Add( item.Value.ID, item.Value );
                        }
                    }
                }

                //  2. check grafik items
                List<KeyValuePair<uint, CSaGPItemVisuObjektGrafik>> listVisuObjektGrafik =
                    project.VISUAL_ENUM.GetListVisuObjektGrafik( true );

                foreach ( KeyValuePair<uint, CSaGPItemVisuObjektGrafik> itemGrafik in listVisuObjektGrafik )
                {
                    uint uiID = itemGrafik.Key;
                    CSaGPItemVisuObjektGrafik grafik = itemGrafik.Value;

                    //  find corresponding grafik item
                    ItemDpVisuGrid visuGrid = null;
                    // A graphic missing from the map leaves visuGrid null, which forces the
                    // generated name and leaves the comment as it is.
                    if ( dictVisuGrifik.ContainsKey( uiID ) )
                        visuGrid = dictVisuGrifik[uiID];

                    //  insert new name if it is invalid (16.01.2016)
                    if ( grafik.Name.Trim().Length <= 0 )
                    {
                        // A name of only whitespace counts as empty. The grid row's name is copied
                        // untrimmed. Otherwise the lower 24 bits of the ID are appended in
                        // decimal, so ID 0x05000123 gives "Grafik291". Either branch counts one
                        // name change.
                        if ( visuGrid != null &&
                            visuGrid.Name.Trim().Length > 0 )
                            grafik.Name = visuGrid.Name;
                        else
                            grafik.Name = "Grafik" + ( grafik.ID & 0xFFFFFF );

                        iChangeName++;
                    }

                    //  insert new comment if it is invalid (19.01.2016)
                    if ( grafik.Text.Trim().Length <= 0 )
                    {
                        // A comment is counted only when the converted text differs from the
                        // current one, so a conversion that returns the same text leaves the
                        // counter alone.
                        if ( visuGrid != null &&
                            visuGrid.Kommentar.Trim().Length > 0 )
                        {
                            string strNewText = ConvertCommentToText( dictTabFindReverse,
                                visuGrid.Kommentar, grafik.Text );
                            if ( grafik.Text != strNewText )
                            {
                                grafik.Text = strNewText;
                                iChangeComment++;
                            }
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                // Only the message is passed out, so the caller sees partial counts together with
                // a non-empty error text.
                strErrorText = ex.Message;
            }

            return new KeyValuePair<int, int>( iChangeName, iChangeComment );
        }

        /// <summary>
        /// check project grafik and delete the unused (22.01.2016)
        /// </summary>
        /// <param name="strErrorText">error text</param>
        /// <returns>number of deleted grafik items, msut be saved</returns>
        private int CheckUnusedGrafikInProjekt( out string strErrorText )
        {
            // Counts deleted graphics, one per DeleteItemGrafik call.
            int iChange = 0;

            strErrorText = "";
            try
            {
                Anlage project = Daten.CurrentProjekt;

                List<uint> listUseGrafik = new List<uint>();
                // Collects every graphic ID that the single visualisation still references, from
                // its hierarchy and from two data sheets. Any graphic not in this map is removed
                // later.
                Dictionary<uint, ItemDpVisuGrid> dictVisuGrifik = new Dictionary<uint, ItemDpVisuGrid>();

                //  1. get grafik from hierarchie and visu datablocks
                List<CSaGPItemVisuObjektEnum> listVisuObjekte = project.VISUAL_ENUM.GetListVisuObjects();

                // If there is no visualisation object, nothing is marked as used, so every graphic
                // returned below is deleted. With more than one, nothing is deleted.
                if ( listVisuObjekte.Count == 1 )
                {
                    ArrayList arlistReferenzen = GProFormAnlageVisualization.TreeViewVisuPMHierarchie.DeserializeVisuHierarchie(
                        listVisuObjekte[0].Hierachie );

                    Hashtable tabDatenbloecke;

                    // The hierarchy is walked only when it yields at least one reference. The data
                    // sheets below are read either way.
                    if ( arlistReferenzen != null && arlistReferenzen.Count > 0 )
                    {
                        tabDatenbloecke = listVisuObjekte[0].GetTabDatenBlaetter();

                        List<KeyValuePair<string, ItemDpVisuGrid>> listVisuObjectOhneReferenzen =
                            new List<KeyValuePair<string, ItemDpVisuGrid>>();

                        GProFormAnlageVisualization.ProxyDataGrafikEditor.CreateListVisuObjectFromHierachie(
                            listVisuObjectOhneReferenzen, tabDatenbloecke, arlistReferenzen, "" );

                        foreach ( var item in listVisuObjectOhneReferenzen )
                        {
                            // Rows whose ID is not of kind VisuGrafik are ignored, and a repeated
                            // ID keeps the first row.
                            IDKenner idKenner = IdMgr.GetKennerFromID( item.Value.ID );
                            if ( idKenner == IDKenner.VisuGrafik )
                            {
                                if ( !dictVisuGrifik.ContainsKey( item.Value.ID ) )
                                    dictVisuGrifik.Add( item.Value.ID, item.Value );
                            }
                        }
                    }

                    ArrayList arlistVisuGridDataTables = new ArrayList();

                    // Both data sheets are looked up by this configuration GUID together with a
                    // fixed sheet identifier.
                    string strKonfiguration = listVisuObjekte[0].KonfigurationsGuid;

                    //  new version (26.02.2016)
                    CSaGPItemVisuObjektData vohItem = project.VISUAL_ENUM.GetDatenBlatt( strKonfiguration,
                        "4E7D691A-DA56-465A-A2F9-16705E615ABC" );
                    if ( vohItem != null )
                    {
                        // The sheet's stored configuration is deserialized into grid entries. A
                        // null or empty result adds nothing.
                        var arReferenzen = GProFormAnlageVisualization.FormVisuGrid.DeserializeVisuData(
                            vohItem.VisuCfgValue );

                        if ( arReferenzen != null && arReferenzen.Count > 0 )
                            arlistVisuGridDataTables.AddRange( arReferenzen );
                    }

                    CSaGPItemVisuObjektData vopItem = project.VISUAL_ENUM.GetDatenBlatt( strKonfiguration,
                        "DBF3B77F-D0B1-41ED-B576-941584FD984D" );
                    if ( vopItem != null )
                    {
                        // Entries from both sheets go into one list, so a graphic referenced by
                        // either sheet counts as used.
                        var arReferenzen = GProFormAnlageVisualization.FormVisuGrid.DeserializeVisuData(
                            vopItem.VisuCfgValue );

                        if ( arReferenzen != null && arReferenzen.Count > 0 )
                            arlistVisuGridDataTables.AddRange( arReferenzen );
                    }

                    if ( arlistVisuGridDataTables.Count > 0 )
                    {
                        foreach ( var item in arlistVisuGridDataTables )
                        {
                            // Entries that do not convert to ItemDpVisuGrid, or whose ID is not of
                            // kind VisuGrafik, are skipped. A duplicate ID keeps the entry from
                            // the hierarchy or the earlier sheet.
                            ItemDpVisuGrid visuGrid = ItemDpVisuGrid.ConvertTo( item, typeof( ItemDpVisuGrid ) ) as
                                ItemDpVisuGrid;

                            if ( visuGrid != null && IdMgr.GetKennerFromID( visuGrid.ID ) 
                                == IDKenner.VisuGrafik )
                            {
                                if ( !dictVisuGrifik.ContainsKey( visuGrid.ID ) )
                                    dictVisuGrifik.Add( visuGrid.ID, visuGrid );
                            }
                        }
                    }
                }

                //  2. check all grafik items with definied grafik items
                List<KeyValuePair<uint, CSaGPItemVisuObjektGrafik>> listVisuObjektGrafik =
                    project.VISUAL_ENUM.GetListVisuObjektGrafik( false );

                foreach ( KeyValuePair<uint, CSaGPItemVisuObjektGrafik> itemGrafik in listVisuObjektGrafik )
                {
                    // IDs to delete are gathered first and removed in a separate pass. For
                    // example, graphics 10, 11 and 12 with only 11 referenced gives deletions of
                    // 10 and 12 and a return value of 2.
                    if ( listVisuObjekte.Count <= 1 && !dictVisuGrifik.ContainsKey( itemGrafik.Key ) )
                        listUseGrafik.Add( itemGrafik.Key );
                }

                foreach ( uint uiID in listUseGrafik )
                {
                    project.VISUAL_ENUM.DeleteItemGrafik( uiID );

                    iChange++;
                }
            }
            catch ( Exception ex )
            {
                // A failure in the delete pass leaves earlier deletions in place, and iChange
                // still counts them.
                strErrorText = ex.Message;
            }

            return iChange;
        }

        /// <summary>
        /// check project for using only external references (07.11.2016)
        /// </summary>
        /// <param name="strErrorText">error text</param>
        /// <returns>number external references, msut be saved</returns>
        private int CheckSignalExternReferenceInProjekt( out string strErrorText )
        {
            // Counts signals that received a new default external reference block.
            int iChange = 0;

            strErrorText = "";
            try
            {
                Anlage project = Daten.CurrentProjekt;

                List<uint> listUseSignal = new List<uint>();

                //  1. find all used signals
                var dictExtRefPlanTable =
                    project.FbCfg.AdminObj.GetAllExternObjectsInPlanTable( null, false );

                // Every plan table entry with a non-zero GProDpID contributes that signal ID. The
                // same ID may be added more than once when several entries point to it.
                foreach ( KeyValuePair<uint, CSaGProAdminObjekte.ItemExternObjects> kvp in dictExtRefPlanTable )
                {
                    //  extern/intern signal reference (07.12.2016)
                    if ( kvp.Value.GProDpID != 0 )
                        listUseSignal.Add( kvp.Value.GProDpID );
                }

                //  2. check all signals for using external reference
                if ( listUseSignal.Count > 0 )
                {
                    foreach ( uint uiSigID in listUseSignal )
                    {
                        //  find signal (07.12.2016)
                        CSaGPItemDatenpunkt item = project.FbCfg.SIG.GetDP( (int)uiSigID );

                        // An ID without a matching signal is skipped and not counted.
                        if ( item != null )
                        {
                            // Reads the existing external reference from the signal's
                            // Eigenschaften. Only when none is present is a default block written
                            // into Properties and counted, so signals that already carry the data
                            // are left as they are.
                            SaProperty external = ExternReferenceFunc.GetExternalReferenceData( item.Eigenschaften );

                            //  if no external reference was found, it will create a new one
                            if ( external == null )
                            {
                                external = ExternReferenceFunc.InitializeDefaultData();
                                item.Properties = ExternReferenceFunc.SetExternalReferenceData( external,
                                    item.Properties );

                                iChange++;
                            }
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                strErrorText = ex.Message;
            }

            return iChange;
        }

        /// <summary>
        /// check all signals and parameters with modbus slave mode (28.05.2014)
        /// </summary>
        /// <param name="strErrorText">error text</param>
        /// <returns>number of signals with using manual change of setup - Reg, must be saved</returns>
        private int CheckModbusSlaveDPInProjekt( out string strErrorText )
        {
            // Counts objects whose Modbus attributes were rewritten.
            int iChange = 0;

            strErrorText = "";
            try
            {
                Anlage project = Daten.CurrentProjekt;

                // Maps an object ID to flag bits. 0x1 marks every Modbus slave multistate object
                // found, 0x2 marks three or four states with ModbusErw missing or 0, and 0x4 marks
                // more than four states. Parameters and signals share this map, so the flags for
                // one ID merge.
                Dictionary<uint, uint> dictMbsObjIds = new Dictionary<uint, uint>();

                // 1. search for modbus slave signals

                //  1.1   parameter
                List<CSaGPItemParameter> listParas = project.FbCfg.PARA.GetListAllPara();

                foreach ( CSaGPItemParameter item in listParas )
                {
                    // The attributes are parsed from the parameter's Eigenschaften, and only
                    // objects that carry a ModbusSlave property are considered.
                    Ixririo_BACnetXmlAtt mbsAtt = new Ixririo_BACnetXmlAtt( item.Eigenschaften );

                    if ( mbsAtt.IsBACnetPropAvailable( "ModbusSlave" ) )
                    {
                        // Parameters accept MULTISTATE_VALUE or type code 402, while the signal
                        // loop below accepts MULTISTATE_VALUE only.
                        if ( mbsAtt.GetBACnetTyp() == BACnet_Object_Type.MULTISTATE_VALUE ||
                            (int)mbsAtt.GetBACnetTyp() == 402 )
                        {
                            if ( !dictMbsObjIds.ContainsKey( item.ID ) )
                                dictMbsObjIds.Add( item.ID, 1 );

                            //  get number of states          (29.07.2016)
                            int iNumberStates = GpConvert.ToInt( mbsAtt.M_States );

                            // Worked values: 5 states gives 0x1|0x4 = 5; 3 states with no
                            // ModbusErw gives 0x1|0x2 = 3; 3 states with ModbusErw 1 stays at 1; 2
                            // states or fewer also stays at 1.
                            if ( iNumberStates > 4 )
                            {
                                //  setting bit to object flag
                                dictMbsObjIds[item.ID] |= 0x4;
                            }
                            else if ( iNumberStates > 2 )
                            {
                                int iErw = 0;

                                // A missing ModbusErw property counts as 0, the same as an
                                // explicit 0.
                                if ( mbsAtt.IsBACnetPropAvailable( "ModbusErw" ) ) 
                                    iErw = GpConvert.ToInt( mbsAtt.GetBACnetProp( "ModbusErw" ) );

                                //  setting bit to object flag
                                if ( iErw == 0 )
                                    dictMbsObjIds[item.ID] |= 0x2;
                            }
                        }
                    }
                }

                //  1.2   signal
                List<CSaGPItemDatenpunkt> listSignals = project.FbCfg.SIG.GetListAllSig();

                foreach ( CSaGPItemDatenpunkt item in listSignals )
                {
                    Ixririo_BACnetXmlAtt mbsAtt = new Ixririo_BACnetXmlAtt( item.Eigenschaften );

                    if ( mbsAtt.IsBACnetPropAvailable( "ModbusSlave" ) )
                    {
                        if ( mbsAtt.GetBACnetTyp() == BACnet_Object_Type.MULTISTATE_VALUE )
                        {
                            // Signal IDs are cast to uint so they share keys with the parameter
                            // IDs.
                            if ( !dictMbsObjIds.ContainsKey( (uint)item.ID ) )
                                dictMbsObjIds.Add( (uint)item.ID, 1 );

                            int iNumberStates = GpConvert.ToInt( mbsAtt.M_States );

                            if ( iNumberStates > 4 )
                            {
                                //  setting bit to object flag
                                dictMbsObjIds[(uint)item.ID] |= 0x4;
                            }
                            else if ( iNumberStates > 2 )
                            {
                                int iErw = 0;

                                if ( mbsAtt.IsBACnetPropAvailable( "ModbusErw" ) ) 
                                    iErw = GpConvert.ToInt( mbsAtt.GetBACnetProp( "ModbusErw" ) );

                                //  setting bit to object flag
                                if ( iErw == 0 )
                                    dictMbsObjIds[(uint)item.ID] |= 0x2;
                            }
                        }
                    }
                }

                if ( dictMbsObjIds.Count > 0 )
                {
                    List<string> listRegDPs = new List<string>();
                    List<string> listErwDPs = new List<string>();

                    //  change MBS attributes
                    foreach ( var kvp in dictMbsObjIds )
                    {
                        // Each ID is looked up in the configuration. An ID that does not resolve
                        // to an IBACnet_Object is skipped, neither counted nor listed.
                        IBACnet_Object objDP = project.FbCfg.DP( kvp.Key ) as IBACnet_Object;

                        if ( objDP != null )
                        {
                            Ixririo_BACnetXmlAtt mbsAtt = new Ixririo_BACnetXmlAtt( objDP.Properties );

                            // 1.   update MBS attributes
                            if ( ( kvp.Value & 0x1 ) != 0x0 )
                            {
                                // Bit 0x1 is set for every collected entry, so each resolved
                                // object gets ModbusUseRegCL set to "1" and is counted. The
                                // rebuilt property string is then written back.
                                mbsAtt.SetBACnetProp( "1", "ModbusUseRegCL" );
                                objDP.Properties = mbsAtt.BuildPropertyString();

                                iChange++;
                            }

                            // 2.   update DP list with ERW flag
                            if ( ( kvp.Value & 0x2 ) != 0x0 )
                                listErwDPs.Add( objDP.Object_Name + " [0x" +
                                    objDP.Object_Identifier.ToString( "X8" ) + "] - " +
                                    objDP.Object_Description );
                            
                            // 3.   update DP list with change reg
                            if ( ( kvp.Value & 0x4 ) != 0x0 )
                                listRegDPs.Add( objDP.Object_Name + " [0x" +
                                    objDP.Object_Identifier.ToString( "X8" ) + "] - " +
                                    objDP.Object_Description );
                        }
                    }

                    #region  show information message

                    //  update DP list with change reg and ERW flag
                    if ( listRegDPs.Count > 0 || listErwDPs.Count > 0 )
                    {
                        // The PDF is produced only when at least one object carries the 0x2 or 0x4
                        // flag.
                        string strFilename = "";
                        // The page is A4 in landscape, with left, right, top and bottom margins of
                        // 50, 20, 30 and 30 points.
                        Document doc = new Document( PageSize.A4.Rotate(), 50, 20, 30, 30 );

                        //  pdf file with dps
                        try
                        {
                            string strPathTemp = Path.GetTempPath();
                            // The report uses a fixed name in the temp folder. FileMode.Create
                            // overwrites an earlier report but throws when that file is still held
                            // open, which the catch below reports.
                            strFilename = strPathTemp + "GrafProModbusSlaveInfo.pdf";
                            PdfWriter.GetInstance( doc, new FileStream( strFilename, FileMode.Create ) );

                            doc.AddTitle( "Information - " + LangUtils.Translate( "GrafPro.FullTitle" ) );
                            doc.AddKeywords( "" );
                            doc.AddCreator( LangUtils.Translate( "GrafPro.FullTitle" ) );
                            doc.AddAuthor( "E3 - " + LangUtils.Translate( "GrafPro.FullTitle" ) );
                            doc.AddSubject( "" );

                            string strHeaderFooter = LangUtils.Translate( "GrafPro.FullTitle" );

                            HeaderFooter header = new HeaderFooter( new Phrase( strHeaderFooter ), false );
                            doc.Header = header;

                            // The second argument true numbers the footer, so each page shows the
                            // translated label followed by its page number.
                            HeaderFooter footer = new HeaderFooter( new Phrase( LangUtils.Translate( "$STL_FooterPage" ) + ": " ), true );
                            doc.Footer = footer;

                            // Metadata, header and footer are set before Open so that they apply
                            // from the first page.
                            doc.Open();

                            if ( listRegDPs.Count > 0 )
                            {
                                doc.Add( new Paragraph( LangUtils.Translate( "$MODBUS_CHECK_DP_SLAVE_MANUALLY_CHANG_REG" ) + ":\r\n",
                                    FontFactory.GetFont( "Courier", 10, iTextSharp.text.Font.BOLD ) ) );
                                doc.Add( new Paragraph( "\r\n",
                                    FontFactory.GetFont( "Courier", 10, iTextSharp.text.Font.NORMAL ) ) );

                                // Each list is numbered from 1 on its own.
                                int i = 1;

                                foreach ( string str in listRegDPs )
                                {
                                    doc.Add( new Paragraph( " " + ( i++ ) + ". " + str + "\r\n",
                                        FontFactory.GetFont( "Courier", 10, iTextSharp.text.Font.NORMAL ) ) );
                                }

                                // Two blank lines separate the register list from the ERW list,
                                // and only when both lists have entries.
                                if ( listErwDPs.Count > 0 )
                                {
                                    doc.Add( new Paragraph( "\r\n",
                                        FontFactory.GetFont( "Courier", 10, iTextSharp.text.Font.NORMAL ) ) );
                                    doc.Add( new Paragraph( "\r\n",
                                        FontFactory.GetFont( "Courier", 10, iTextSharp.text.Font.NORMAL ) ) );
                                }
                            }

                            if ( listErwDPs.Count > 0 )
                            {
                                doc.Add( new Paragraph( LangUtils.Translate( "$MODBUS_CHECK_DP_SET_ERW_FLAG" ) + ":\r\n",
                                    FontFactory.GetFont( "Courier", 10, iTextSharp.text.Font.BOLD ) ) );
                                doc.Add( new Paragraph( "\r\n",
                                    FontFactory.GetFont( "Courier", 10, iTextSharp.text.Font.NORMAL ) ) );

                                int i = 1;

                                foreach ( string str in listErwDPs )
                                {
                                    doc.Add( new Paragraph( " " + ( i++ ) + ". " + str + "\r\n",
                                        FontFactory.GetFont( "Courier", 10, iTextSharp.text.Font.NORMAL ) ) );
                                }
                            }

                            // Close finishes the document and writes it out to the file.
                            doc.Close();
                        }
                        catch ( Exception )
                        {
                            // The document is also closed on failure, and a message names the file
                            // that could not be written.
                            doc.Close();

                            // Datei ist allready open ...
                            MessageBoxSa.Show(
                                LangUtils.Translate( "$PDFExceptionFileIsAllreadyOpen", Path.GetFileName( strFilename ) ),
                                LangUtils.Translate( "GrafPro.FullTitle" ) );
                        }


                        //  show result form
                        ShowExtPdfViewer( "HELP", strFilename );
                    }


                    #endregion
                }
            }
            catch ( Exception ex )
            {
                // The Modbus attribute changes already made stay on the objects, and their count
                // is still returned.
                strErrorText = ex.Message;
            }

            return iChange;
        }

        /// <summary>
        /// saves the data stream of GrafikEditor to the selected plant (23.01.2017)
        /// </summary>
        /// <param name="result">requested result of GrafikEditor</param>
        /// <returns>data must be store or not</returns>
        private bool SaveGrafikDataStreamToAnlage( SVGLibEditor.DlgXamlVecEditor.DataVecEditor result,
        GProFormAnlageVisualization.ProxyDataGrafikEditor proxyData )
        {
            // The project is looked up by the plant name in the editor result, not taken as the
            // current project. An unknown plant or graphic ID returns false with nothing changed.
            Anlage project = Daten.GetProjekt( result.AnlagenName );
            if ( project != null )
            {
                CSaGPItemVisuObjektGrafik item = project.VISUAL_ENUM.GetItemGrafik( (uint)result.ID );
                if ( item != null )
                {
                    //  change visu data
                    bool bVisuInDataTable = item.IsVisuGrafikInDataTable();
                    // Only graphics whose visualisation lives in a data table are written back.
                    // For any other graphic the method returns false.
                    if ( bVisuInDataTable )
                    {
                        int iChange = 0;

                        //  grafik format (23.01.2017)
                        string strGrafikFormatTag = result.IdGrafikFormat.Trim();
                        // A non-empty format tag stores the data in that display format's entry,
                        // compressed by SetUncompressedData. It counts only when
                        // SetMultiDisplayFormatObjectGrafik reports a change.
                        if ( strGrafikFormatTag.Length > 0 )
                        {
                            //  get grafik item
                            ManageMultiDisplayFormatObjectGrafik.ItemMultiDisplayFormatObjectGrafik formatItem =
                                item.VisuCfgExt.GetMultiDisplayFormatObjectGrafik( result.IdGrafikFormat );

                            //  set and compress data
                            formatItem.SetUncompressedData( result.Data );

                            if ( item.VisuCfgExt.SetMultiDisplayFormatObjectGrafik( formatItem, false ) > 0 )
                            {
                                item.Update();
                                iChange++;
                            }
                        }
                        else
                        {
                            // Without a format tag, VisuCfg is replaced directly and counted only
                            // when the data differs.
                            if ( item.VisuCfg != result.Data )
                            {
                                item.VisuCfg = result.Data;
                                iChange++;
                            }
                        }

                        //  change DP references and MultiLang Ids

                        int iRefChange = 0;

                        // Both values stay null without proxy data, so the stored references and
                        // multilingual IDs are kept.
                        string strCfg = null, strMulLang = null;

                        //  datapoints
                        if ( proxyData != null )
                            proxyData.GetEditorManagerData( out strCfg, out strMulLang );

                        // Any non-null value from the editor is written and counted, even when it
                        // equals the stored one.
                        if ( strCfg != null )
                        {
                            item.VisuConfiguredDP = strCfg;
                            iRefChange++;
                        }

                        //  mulitlang ids
                        if ( strMulLang != null )
                        {
                            item.VisuMultiLang = strMulLang;
                            iRefChange++;
                        }

                        //  change general information with link to VOH

                        int iInfoChange = 0;
                        // Name and comment come from the proxy by item ID and are counted only
                        // when they differ from the stored ones.
                        if ( proxyData != null )
                        {
                            string str = proxyData.GetName( item.ID );
                            if ( item.Name != str )
                            {
                                item.Name = str;
                                iInfoChange++;
                            }

                            string strComment = proxyData.GetComment( item.ID );
                            if ( item.Text != strComment )
                            {
                                item.Text = strComment;
                                iInfoChange++;
                            }
                        }

                        // Other listeners are notified only for reference or info changes; a
                        // change to the graphic data alone is stored without a notification. The
                        // table maps the ID, cast to int, to the item.
                        if ( iRefChange > 0 || iInfoChange > 0 )
                        {
                            Hashtable tabIds = new Hashtable();
                            tabIds.Add( (int)item.ID, item );

                            //  send update event (09.12.2016)
                            Globals.GrafProMessenger.RaiseSyncNotify( this,
                                new SaPlugInEventArgs( EventHint.UpdateItemVisuGrafik,
                                result.AnlagenName, 0, tabIds ) );
                        }

                        // One store call covers all three kinds of change, and true tells the
                        // caller the data was saved.
                        if ( iChange > 0 || iInfoChange > 0 || iRefChange > 0 )
                        {
                            project.store( "Data Grafik" );

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// wrap function for KeyValue pair init (17.03.2017)
        /// </summary>
        /// <param name="iVal">integer value</param>
        /// <param name="strVal">string value</param>
        /// <returns>init data: int/string pair for list</returns>
        private static KeyValuePair<int, string> PLIN( int iVal, string strVal )
        {
            // For example, PLIN(10, "Name") yields the pair (10, "Name"), read by
            // WriteLineProcessViewConfiguration as column width and text.
            return new KeyValuePair<int, string>( iVal, strVal );
        }

        /// <summary>
        /// writes line processview interlock configuration (17.03.2017)
        /// </summary>
        /// <param name="listPartsLine">contents of each line</param>
        /// <returns>configuration line with each part padded to its width</returns>
        private string WriteLineProcessViewConfiguration(
        List<KeyValuePair<int, string>> listPartsLine )
        {
            StringBuilder dataLine = new StringBuilder();

            foreach ( KeyValuePair<int, string> kvp in listPartsLine )
            {
                // Each part is padded with spaces to its key's width. Longer text is not cut, so
                // (5, "AB") followed by (3, "CDEF") gives "AB   CDEF", and every later column
                // shifts right.
                dataLine.Append( kvp.Value.PadRight( kvp.Key ) );
            }

            return dataLine.ToString();
        }
    }  //  class
}  //  namespace
