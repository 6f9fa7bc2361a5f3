/*
 * Loads an Anlage's hardware configuration from the tables of its TurboDataSetGP into in-memory
 * objects, writes those objects back, and checks the result for consistency. The objects cover
 * project info, Ersatztexte, dimensions, devices, channels (XML_EA), Modbus data points and the
 * data point ID list. LoadHWFromDB reads the tables in a fixed order and publishes the results
 * through Globals. SaveHWToDB writes the same areas, mostly by clearing each table and refilling
 * it, and then stores the Anlage. Init must run first so that Geraete exists; the Rebuild methods
 * then derive the station list, the PIO-to-channel map and the hardware tree from the loaded
 * devices. DataConsistencyCheck gathers warnings and info items into CheckGroups, and all
 * per-station Modbus checks share one group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using Newtonsoft.Json;
using SaInterface;
using IXRIRIO.TurboDataSet;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Bibliothek.DATABASE;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.Trace;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.Consistence;

namespace IXRIRIO.GrafPro.DataBase
{
    [Serializable()]
    public partial class AnlageHwCfg
    {
        /// <summary>
        /// MergeModbusExtension compares the stored TCP server port with this text: any other value
        /// resets the UseNewDefaultPort flag to "0".
        /// </summary>
        public const string MODBUS_TCP_SERVER_NEW_DEFAULT_PORT  = "8502";
        /// <summary>
        /// Identifier of the one CheckGroup that every per-station Modbus check shares;
        /// GetModbusDeviceCheckGroup looks it up by this text, ignoring case.
        /// </summary>
        public const string CHECK_GROUP_MODBUS_DEVICES          = "DataConsistencyCheck.GroupModbusDevices";

        /// <summary>
        /// The Anlage whose dataset, name, separator, ID generator and store operation this class
        /// uses throughout.
        /// </summary>
        protected Anlage m_oAnlage = null;
        /// <summary>
        /// Hardware model, created from m_tds in LoadHWFromDB; FullPathFromPlanID,
        /// IsHierarchieIdValid and RebuildHwTreeEx read plan nodes from it.
        /// </summary>
        private SaHwModellDs m_HW = null;
        /// <summary>
        /// Device list created by Init and also published as Globals.Geraete_Liste, so other code
        /// sees the same instance this class fills and deletes from.
        /// </summary>
        private HwGeraete m_Geraete = null;
        /// <summary>
        /// Dataset that every table helper here reads and writes; a null value makes IsChanged and
        /// modified report false.
        /// </summary>
        private TurboDataSetGP m_tds = null;
        /// <summary>
        /// Root of the hardware tree; it stays null until RebuildHwTreeEx runs and is replaced by a
        /// new root on each rebuild.
        /// </summary>
        private HwNode m_HwNode = null;

        /// <summary>
        /// This method can be used to update (expand) the modbus extension with all undocumented information.
        /// Normally it should not be used! Because after the new features are released, added as properties into the Xml and the project will be saved again 
        /// then it will merge the extension automatically while new modifications are written into the model.
        /// </summary>
        /// <param name="modExt"> The loaded modbus extension of the project</param>
        /// <param name="modExtVorlage">The loaded vorlage modbus extension from database</param>
        protected virtual void MergeModbusExtension(ModbusExtension modExt, ModbusExtension modExtVorlage)
        {
            // The CPU's current extension (modExtVorlage) keeps its own object and configuration
            // list; it takes the stored Options, slave stations, Using map and then the remaining
            // values through Update.
            modExtVorlage.Options = modExt.Options;
            // The slave station list is cleared before copying, so no entries from the current
            // extension survive alongside the stored ones.
            modExtVorlage.StationModbusSlave.Clear();
            foreach (int item in modExt.StationModbusSlave)
            {
                modExtVorlage.StationModbusSlave.Add(item);
            }
             // Using decides which Modbus roles count as active; the IsRTUMasterActive,
             // IsTCPClientActive and similar checks test its keys.
             modExtVorlage.Using = modExt.Using;
             modExtVorlage.Update(modExt);
            // Only configuration index 3 is examined. A stored ServerPort of "502" sets its
            // UseNewDefaultPort attribute to "0"; "8502" leaves that attribute as it was. Lists
            // with three or fewer configurations skip this step.
            if(modExtVorlage.Configurations.ListConfigurations.Count > 3)
            {
                ModbusExtension.Configuration.Item config = modExtVorlage.Configurations.ListConfigurations[3];
                // The ServerPort attribute is read without a null check, while UseNewDefaultPort
                // is set only if it exists.
                if(config.ListItemAttribute["ServerPort"].Wert != MODBUS_TCP_SERVER_NEW_DEFAULT_PORT)
                {
                    if (config.ListItemAttribute["UseNewDefaultPort"] != null)
                        config.ListItemAttribute["UseNewDefaultPort"].Wert = "0";
                }
            }
        }

        /// <summary>
        /// Returns true for any index; the argument is not examined.
        /// </summary>
        private static bool DeleteIndex(int i)
        {
            return true;
        }

        /// <summary>
        /// Copies the value of lstItem into the first attribute of the same name in any
        /// configuration, compared ignoring case, and returns true. Returns false when no
        /// configuration has such an attribute. Later matches in other configurations are left
        /// unchanged.
        /// </summary>
        private bool UpdateModExtVorlageListItem(ModbusExtension modExtVorlage, SaProperty lstItem)
        {
            bool bReturn = false;
            foreach (ModbusExtension.Configuration.Item itm in modExtVorlage.Configurations.ListConfigurations)
            {
                foreach (SaProperty att in itm.ListItemAttribute)
                {
                    // The search stops at the first hit, so a name that appears in two
                    // configurations updates only the earlier one.
                    if (att.Name.Equals(lstItem.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        att.Wert = lstItem.Wert;
                        return true;
                    }
                }

            }
            return bReturn;
        }

        /// <summary>
        /// Loads the whole hardware configuration from m_tds in dependency order. Geraete must
        /// exist, so Init must run first. After Init the device list is empty, so every device row
        /// goes through the new-device branch of LoadHardwaremodell, and LoadAllEA then fills in
        /// the channels. Any exception is wrapped as a GPException, logged and rethrown.
        /// </summary>
        protected virtual void LoadHWFromDB()
        {
            try
            {
                // A fresh hardware model over the same dataset; IDs it needs come from the
                // Anlage's own generator through the event hooked on the next line.
                m_HW = new SaHwModellDs(m_tds);
                m_HW.doGetNextFreeID += new SaHwModellDs.OnGetNextFreeID(m_oAnlage.GetNextFreeID);
                
                // These Globals are set before the table loaders run, because later steps and
                // other subscribers read the Anlage name, the project path and the library from
                // Globals.
                Globals.AnlageName = m_oAnlage.Name;
                Globals.ProjektPfad = m_oAnlage.ProjektPfad;
                Globals.BackupDlgResult = DialogResult.None;

                CSaHwBibliothek hwLib = Daten.HwLibrary;
                Globals.HwLib = hwLib;
                Globals.ShowOnlineWarning = true;                              
                // Subscribers hear about the Modbus library only when LoadModbusPro reports that
                // it was loaded.
                bool bModbus = CSaHwBibliothek.LoadModbusPro(hwLib);
                if(bModbus)
                    Globals.GrafProMessenger.RaiseSyncNotify(null, new SaPlugInEventArgs(EventHint.ModbusProLibLoaded, null));
                
                // Shows a warning for each core table that is missing but does not stop loading;
                // each loader below checks its own table again and returns early.
                HwTabExist();
                // Project info and dimensions come first, so later steps see the BACnet flag and
                // the dimension IDs already set.
                LoadProjektInfo();
                LoadErsatztexte();
                LoadDimensions();
                int tick1 = Environment.TickCount;
                // Devices must exist before LoadAllEA, which looks up channels through Geraete,
                // and before LoadModbus, which finds Modbus devices by ID.
                LoadHardwaremodell(hwLib);
                int dt1 = Environment.TickCount - tick1;
                tick1 = Environment.TickCount;
                LoadAllEA();
                dt1 = Environment.TickCount - tick1;
                // InitGeraeteListen runs after the devices and channels are in place and before
                // the Modbus points are registered.
                SaHwTabUtils.InitGeraeteListen();
                // LoadModbus clears the Modbus register and then fills it from TabModbusDpkt.
                LoadModbus();
                // The data point ID list comes last; if its table is missing it is created empty
                // without asking.
                LoadDpktIDListe();
            }
            catch(Exception e)
            {
                // CastException turns any exception into a GPException; it is logged with this
                // method and thrown again, so callers see the failure.
                GPException gPe = GPException.CastException(e);
                SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gPe);
                throw gPe;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Builds Globals.ProjektInfo from a copy of the XML template and overwrites the values of
        /// properties that have a row of the same Name in TabProjektInfo. If the table is missing,
        /// Globals.ProjektInfo keeps whatever it held before.
        /// </summary>
        private void LoadProjektInfo()
        {
            string strTabName = "TabProjektInfo";
            if (!GpTabExists(strTabName, false)) return;

            TurboDataTableGP tab = m_tds.getTable(strTabName);
            // The template copy defines which properties exist; table rows whose Name matches no
            // property are ignored here, and SaveProjektInfo removes them later.
            SaProjektInfo eigenschaft = new SaProjektInfo(Globals.XML_ProjektInfo as SaProjektInfo);
            Globals.ProjektInfo = eigenschaft;

            // Both timestamps start as the load time; a table row for Created or Modified then
            // replaces them in the loop below.
            string dtNow = DateTime.Now.ToString();
            eigenschaft.SetEigenschaft("Created", dtNow);
            eigenschaft.SetEigenschaft("Modified", dtNow);

            foreach (SaProperty item in eigenschaft.Eigenschaften)
            {
                string strName = item.Name;

                // A property without a matching row keeps its template value, except Created and
                // Modified, which keep the load time.
                int row = tab.findRowIndex("Name", strName);
                if (row < 0)
                {
                    continue;
                }

                string strWert = tab.getItem("Wert", row);
                item.SetItemValue("Wert", strWert);
            }
            // Saves the current bacnetproject property
            SaProperty bacnetProjPro = eigenschaft.GetEigenschaft("BACnetProjekt");
            // Globals.BACnetProject changes, and ChangeBACnet is raised, only when the loaded
            // value differs from the current flag.
            if(bacnetProjPro != null)
            {
                bool isBACnetProject = GpConvert.ToBool(bacnetProjPro.Wert);
                if(isBACnetProject != Globals.BACnetProject)
                {
                    Globals.BACnetProject = isBACnetProject;
                    Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ChangeBACnet, null));
                }
            }
            // ProjektInfoChanged is raised on every load, whether or not a value changed, with the
            // new object as payload.
            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ProjektInfoChanged, Globals.ProjektInfo));
        }

        /// <summary>
        /// Reads one value by Name from TabProjektInfo of the given Anlage, without loading the
        /// full project info. Returns null for a null Anlage, a missing table or an unknown name;
        /// otherwise returns the raw text from the Wert column.
        /// </summary>
        public static string ReadPropertyFromProjektInfo(Anlage oAnlage, string strNameProperty)
        {
            if (oAnlage == null) return null;

            string strTabName = "TabProjektInfo";
            TurboDataSetGP dataset = oAnlage.DataSetProjekt;
            // Unlike the instance loaders, this method reads the Anlage's own DataSetProjekt, not
            // m_tds.
            TurboDataTableGP tab = dataset.getTable(strTabName);
            if(tab != null)
            {
                int row = tab.findRowIndex("Name", strNameProperty);
                if (row < 0) 
                {
                    return null;
                }
                else
                {
                    string strWert = tab.getItem("Wert", row);
                    return strWert;
                }
            }
            return null;
        }

        /// <summary>
        /// Resets Ersatztexte templates 0 to 2 from their XML versions and then adds the texts
        /// stored in TabErsatztextVorlage. Templates of type ErsatztexteExt also get their
        /// multilingual text from TabErsatztextVorlage_ML.
        /// </summary>
        private void LoadErsatztexte()
        {
            //Die neue Vorlage in die Globals schreiben
            for (int i = 0; i < 3; i++)
            {
                // The direct cast throws if Globals returns another type for indices 0 to 2; the
                // loop further down uses "as" and skips such entries instead.
                Ersatztexte erstTempl = (Ersatztexte)Globals.Ersatztexte(i);
                erstTempl.Init((Ersatztexte)Globals.XML_Ersatztexte(i));
            }
            //Jetzt Sondermitteilungen aus der Datenbank
            string strTabName = "TabErsatztextVorlage";
            if (!GpTabExists(strTabName, false)) return;

            //Load extended mltl dict
            Dictionary<string, string> tab_Ml = new Dictionary<string, string>();
            // The _ML table is optional; without it every extended text is added with an empty
            // multilingual text.
            TurboDataTableGP tab_Ml_Tmp = m_tds.getTable("TabErsatztextVorlage_ML");
            if (tab_Ml_Tmp != null && tab_Ml_Tmp.rowCount > 0)
            {
                for (int i = 0; i < tab_Ml_Tmp.rowCount; i++)
                {
                    string ident = tab_Ml_Tmp.getItem("ident", i);
                    string text = tab_Ml_Tmp.getItem("text", i);
                    if (!string.IsNullOrWhiteSpace(ident))
                    {
                        // Blank idents are skipped, and for duplicate idents the first row wins.
                        if (!tab_Ml.ContainsKey((ident))) tab_Ml.Add(ident, text);
                    }
                }
            }

            TurboDataTableGP tab = m_tds.getTable(strTabName);
            // Rows are grouped by their Wert column, which holds the template index as text; this
            // loop asks for templates 0 to 3, and any index for which Globals.Ersatztexte does not
            // return an Ersatztexte is skipped.
            for (int i = 0; i < 4; i++)
            {
                string strSpalte = "Wert";
                string strTempl = i.ToString();
                // All rows of one template are added in table order, so the template keeps the
                // order in which SaveErsatztexte wrote them.
                List<int> rows = tab.findRowIndexes(strSpalte, strTempl);
                Ersatztexte erstTempl = Globals.Ersatztexte(i) as Ersatztexte;
                if(erstTempl != null)
                {
                    foreach(int row in rows)
                    {
                        string strErsatztext = tab.getItem("Ersatztext", row);
                        if(strErsatztext != null)
                        {
                            if (erstTempl is ErsatztexteExt)
                            {
                                string mltText = "";
                                // The lookup key is the template index padded to five digits, an
                                // underscore and the text: template 2 with text "Aus" looks for
                                // "00002_Aus". SaveErsatztexte writes the same format.
                                string key = i.ToString("D5") + "_" + strErsatztext;
                                if(tab_Ml.ContainsKey(key)) mltText = tab_Ml[key];
                                ((ErsatztexteExt)erstTempl).AddValueExt(strErsatztext, mltText);
                            }
                            else erstTempl.AddValue(strErsatztext);

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds Globals.DimensionList from a copy of the XML list and gives each entry an ID
        /// from IdMgr based on its BACnetID. It then appends dimensions from TabDimensionVorlage
        /// whose Text is not in the list yet.
        /// </summary>
        private void LoadDimensions()
        {
            IdMgr IM = Globals.IdMgr as IdMgr;
            
            SaDimensionListe dimListe = (SaDimensionListe)Globals.XML_DimensionList;
            // The copy keeps the XML template list itself unchanged when IDs are assigned and rows
            // are appended.
            SaDimensionListe dims = new SaDimensionListe(dimListe);
            Globals.DimensionList = dims;

            // The same BACnet ID passed to IdMgr under IDK_DIMENSION yields the ID used for
            // template and table entries alike.
            foreach (SaDimension dim in dims)
            {
                int bacnetId = dim.BACnetID;
                uint xtsid = IM.GetId(IDKenner.IDK_DIMENSION, bacnetId);

                dim.ID = xtsid;
            }

            string strTabName = "TabDimensionVorlage";
            // Without the table, only the template dimensions, with their IDs, are available.
            if (!GpTabExists(strTabName, false)) return;
            TurboDataTableGP tab = m_tds.getTable(strTabName);
            if (tab == null) return;

            int rowCount = tab.rowCount;

            for (int row = 0; row < rowCount; row++)
            {
                try
                {
                    int nBacnetId = tab.getItemInt("ID", row);
                    string strName = tab.getItem("Text", row);
                    string strSpez = tab.getItem("Specification", row);
                    uint xtsid = IM.GetId(IDKenner.IDK_DIMENSION, nBacnetId);

                    // The entry's name is the Text with "$dim_" removed ("$dim_abc" becomes
                    // "abc"), while Text keeps the full string that FindText compares against.
                    string strDimName = strName.Replace("$dim_", "");
                    SaDimension dimItem = new SaDimension(strDimName);
                    dimItem.ID = xtsid;
                    dimItem.BACnetID = nBacnetId;
                    dimItem.Text = strName;
                    dimItem.Specification = strSpez;
                    // A template entry with the same Text takes precedence, so the stored row is
                    // dropped and the template's specification stays.
                    if(dims.FindText(strName) == null)
                        dims.Add(dimItem);                    
                    
                }
                catch(SystemException e)
                {
                    // A row that fails to read or convert is skipped; the remaining rows still
                    // load.
                    string txt = e.Message;
                }
            }
        }

        /// <summary>
        /// Brings Geraete in line with TabHardwareGeraete. Devices with a row are built from the
        /// library or updated in place, and devices without a row are removed. Options carries the
        /// standard properties or modem phone numbers; Options2 carries CPU Modbus settings, Modbus
        /// device types or modem connections, depending on the device kind.
        /// </summary>
        private void LoadHardwaremodell(CSaHwBibliothek hwLib)
        {
            //Zuerst überprüfen, ob die Tabelle überhaupt vorhanden ist.
            string strTabName = "TabHardwareGeraete";
            if (!GpTabExists(strTabName, false)) return;

            // Snapshot of the IDs known before loading; each updated device is removed from it,
            // and the leftovers are deleted at the end.
            List<uint> listId = new List<uint>();
            foreach (HwGeraeteItem item in Geraete)
            {
                listId.Add(item.ID);
            }

            // Lade die Geräte
            TurboDataTableGP tab = m_tds.getTable(strTabName);
            int rowCount = tab.rowCount;
            if (rowCount > 0)
            {
                // The columns are added only to a non-empty table, so getItem on "Options" and
                // "Options2" below finds them even in a table created without them.
                if (!tab.containsColumn("Options")) tab.addColumn("Options");
            }
            if (rowCount > 0)
            {
                if (!tab.containsColumn("Options2")) tab.addColumn("Options2");
            }

            // An empty table leaves listId full, so the final loop deletes every existing device.
            for (int row = 0; row < rowCount; row++)
            {
                uint idHW = tab.getItemUInt("idHW", row);
                string strNameHW = tab.getItem("nameHW", row);
                string obauPlan = tab.getItem("obauPlan", row);
                string strExtDaten = tab.getItem("extDaten", row);
                string strOptions = tab.getItem("Options", row);
                string strOptions2 = tab.getItem("Options2", row);
                // The station list is needed only when a CPU has station number 0 and no logical
                // address, to draw the next free CPU address.
                Automationsstationen as_Liste = (Automationsstationen)Globals.AS_Liste;
                // A null entry means the ID is new, so a device object is built; otherwise the
                // existing object is updated in place and keeps its identity.
                HwGeraeteItem item = Geraete[idHW];
                
                if (item == null)
                {
                    item = new HwGeraeteItem(idHW, strNameHW);
                    item.IdBibl = tab.getItem("idBibl", row);
                    item.NameBibl = tab.getItem("nameBibl", row);
                    item.ID_Plan = tab.getItemInt("idPlan", row);
                    item.Name = strNameHW;
                    item.BauPlan = obauPlan;
                    item.extDaten = strExtDaten;

                    // extDaten holds the ID of the station that owns the device, stored as IdAS on
                    // the device.
                    uint uiIdAs = GpConvert.ToUInt(strExtDaten);

                    // Das Gerät erzeugen
                    XML_Geraet geraet = hwLib.Find(item.IdBibl);
                    // A library ID not found in hwLib skips the row, so the device is not added to
                    // Geraete.
                    if (geraet == null)
                    {
                        Geraete.DeleteItem(idHW);
                        continue;
                    }

                    if (geraet != null)
                    {
                        // The first matching type in this order decides which copy is made; each
                        // branch stores a new object, so changes to the device never reach the
                        // library entry.
                        if (geraet is XML_Zentralgeraet)
                        {
                            XML_Zentralgeraet clone = ((XML_Zentralgeraet)geraet).Clone() as XML_Zentralgeraet;
                            item.Geraet = clone;
                        }
                        else if (geraet is XML_IoGeraet)
                        {
                            XML_IoGeraet clone = XML_IoGeraet.CreateFrom_XML_Geraet(geraet);
                            item.Geraet = clone;
                        }
                        else if (geraet is XML_Bediengeraet)
                        {
                            XML_Bediengeraet clone = XML_Bediengeraet.CreateFrom_XML_Geraet(geraet as XML_Bediengeraet);
                            item.Geraet = clone;
                        }
                        else if (geraet is XML_ModbusGeraet)
                        {                            
                            XML_ModbusGeraet clone = new XML_ModbusGeraet((XML_ModbusGeraet)geraet);
                            item.Geraet = clone;
                        } 
                        
                        else if (geraet is XML_Modem)
                        {
                            XML_Modem clone = new XML_Modem((XML_Modem)geraet);
                            item.Geraet = clone;
                        } 
                        else
                        {
                            XML_Geraet clone = new XML_Geraet(geraet);
                            item.Geraet = clone;

                        }
                        // Every device takes its ID from the table row and its station from
                        // extDaten, whatever its library defaults were.
                        item.Geraet.IdGeraet = idHW;
                        item.Geraet.IdAS = uiIdAs;

                        //The device is not a modem config
                        if (!(geraet is XML_Modem) && strOptions.Length > 0)
                        {
                            try
                            {
                                // For devices other than modems, Options is an XML property list
                                // merged into the standard properties with UpdateAdd. Parse errors
                                // are ignored and the library values stay.
                                SaPropertyList listOptions = new SaPropertyList();
                                listOptions.FromXmlString(strOptions);
                                item.m_Geraet.m_PropListStd.UpdateAdd(listOptions);
                            }
                            catch (SystemException)
                            {
                            }
                        }
                        else
                        {
                        }

                        if (item.Geraet is XML_Zentralgeraet )
                        {
                            XML_Zentralgeraet  cpu = (XML_Zentralgeraet)item.Geraet;
                            
                            if (strOptions2.Length > 0)
                            {
                                try
                                {
                                    // A CPU whose current extension is valid reads Options2 as
                                    // JSON for the Modbus extension; otherwise Options2 is an XML
                                    // property list for m_PListModbus. SaveHardwaremodell writes
                                    // Options2 under the same condition.
                                    if (cpu.m_oModbusExt != null && cpu.m_oModbusExt.IsValid)
                                    {
                                        ModbusExtension modExt = null;
                                        try
                                        {
                                            JsonSerializerSettings settings = new JsonSerializerSettings();
                                            settings.NullValueHandling = NullValueHandling.Include;
                                            settings.TypeNameHandling = Newtonsoft.Json.TypeNameHandling.None;
                                            settings.TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Full;
                                            // If the JSON cannot be read, modExt stays null and
                                            // the CPU keeps its current extension unchanged.
                                            modExt = Newtonsoft.Json.JsonConvert.DeserializeObject<ModbusExtension>(strOptions2, settings);
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        // If the stored Version equals the current one, the stored
                                        // object replaces the extension; if it differs,
                                        // MergeModbusExtension copies the stored settings into the
                                        // current object.
                                        if (modExt != null)
                                        {
                                            if (cpu.m_oModbusExt.Version != modExt.Version)
                                            {
                                                MergeModbusExtension(modExt, cpu.m_oModbusExt);                                                
                                            }
                                            else
                                                cpu.m_oModbusExt = modExt;
                                        }
                                    }
                                    else
                                    {
                                        // Updates the CPU's Modbus property list from the stored
                                        // XML; an exception here is caught by the surrounding
                                        // handler and leaves the list as it was.
                                        SaPropertyList listOptions = new SaPropertyList();

                                        listOptions.FromXmlString(strOptions2);
                                        cpu.m_PListModbus.Update(listOptions);
                                    }
                                }
                                catch (SystemException)
                                {
                                }
                            }
                            else
                            {
                            }

                            // A CPU with station number 0 takes its logical address as the
                            // station: LogAdr 5 gives station 5. With LogAdr also 0, the station
                            // list provides the next free CPU address.
                            uint uIStationNr = cpu.StationUInt;
                            uint uiDeviceId = cpu.LogAdrUInt;
                            // Since LogAdrUInt is set to 0 right after this block, a CPU that
                            // already has a station number is not renumbered on a later reload.
                            if (uIStationNr == 0)
                            {
                                if (uiDeviceId != 0)
                                    uIStationNr = uiDeviceId;
                                else
                                    uIStationNr = as_Liste.GetNextCpuAdr();

                                cpu.StationUInt=(uIStationNr);
                            }
                            //Disable 'Logische Adresse' in xml because otherwise old projects with a modified symtab (E2260.69037) will be idenified as changed
                            cpu.LogAdrUInt = 0;
                        }

                        // Modbus devices keep their device types in m_Typen, created on demand and
                        // updated from the Options2 XML.
                        if (item.Geraet is XML_ModbusGeraet)
                        {
                            if (strOptions2.Length > 0)
                            {
                                try
                                {
                                    SaPropertyList listOptions = new SaPropertyList();
                                    listOptions.FromXmlString(strOptions2);
                                    if (item.Geraet.m_Typen == null)
                                        item.Geraet.m_Typen = new SaPropertyList();
                                    item.Geraet.m_Typen.Update(listOptions);
                                }
                                catch (SystemException)
                                {
                                }
                            }
                            else
                            {
                            }
                            XML_ModbusGeraet m_item = (XML_ModbusGeraet)item.Geraet;
                            // TestCheckDpLink runs after the stored types are applied, so it works
                            // on the loaded configuration rather than on library defaults.
                            m_item.TestCheckDpLink();
                            // For devices whose flag is set, the block list is built from the
                            // device as just loaded.
                            if(m_item.IsRomutec)
                                SaRomutecDpkt.MakeBlockList(m_item);
                            
                        }                        

                        if (item.Geraet is XML_Modem) // Load Modemoptions into device
                        {
                            // Try to load the specific modem configuration
                            if (strOptions.Length > 0)
                            {
                                try
                                {
                                    // Modem phone numbers from Options replace the whole
                                    // Rufnummern list, while the connections from Options2 are
                                    // merged into the existing Verbindungen list with Update.
                                    SaPropertyListList listOptions = new SaPropertyListList("Rufnummern");
                                    listOptions.FromXmlString(strOptions);
                                    ((XML_Modem)item.Geraet).Rufnummern = listOptions;
                                }
                                catch (SystemException)
                                {
                                }
                            }

                            // Try to load the specific modem configuration
                            if (strOptions2.Length > 0)
                            {
                                try
                                {
                                    SaPropertyListList listOptions = new SaPropertyListList("Verbindungen");
                                    listOptions.FromXmlString(strOptions2);
                                    ((XML_Modem)item.Geraet).Verbindungen.Update(listOptions);
                                }
                                catch (SystemException)
                                {
                                }
                            }
                        }
                        // Only devices built in this branch are added; rows whose library entry
                        // was missing were skipped above.
                        Geraete.AddItem(item);
                    }
                }
                else
                {
                    // For an existing device the plan position, IDs, name, BauPlan and extDaten
                    // are overwritten from the row, and the device object itself stays.
                    item.ID_Plan = tab.getItemInt("idPlan", row);

                    // uiIdAs is read from the row's extDaten, so IdAS takes the stored value of
                    // this reload.
                    uint uiIdAs = GpConvert.ToUInt(strExtDaten);

                    item.Geraet.IdGeraet = idHW;
                    item.Geraet.IdAS = uiIdAs;
                    item.Name = strNameHW;
                    item.BauPlan = obauPlan;
                    item.extDaten = strExtDaten;
                    
                    //Das Geraet existiert schon, also benutze es
                    if (strOptions.Length > 0)
                    {
                        // As in the new-device branch, the stored options are merged into the
                        // standard properties, and parse errors keep the current values.
                        try
                        {
                            SaPropertyList listOptions = new SaPropertyList();
                            listOptions.FromXmlString(strOptions);
                            item.m_Geraet.m_PropListStd.UpdateAdd(listOptions);
                        }
                        catch (SystemException)
                        {
                        }
                    }
                    else
                    {
                    }

                    // Existing devices reload their channels here from TabHardwareEA. New devices
                    // get theirs from LoadAllEA, which LoadHWFromDB and RestoreHwModell call after
                    // this method.
                    LoadEA(item);

                    // Same Options2 handling and station-number rule as for new CPUs, so a reload
                    // leaves a CPU in the same state as a first load.
                    if (item.Geraet is XML_Zentralgeraet)
                    {
                        XML_Zentralgeraet cpu = (XML_Zentralgeraet)item.Geraet;
                        if (strOptions2.Length > 0)
                        {
                            try
                            {
                                if (cpu.m_oModbusExt != null && cpu.m_oModbusExt.IsValid)
                                {
                                    ModbusExtension modExt = null;
                                    try
                                    {
                                        JsonSerializerSettings settings = new JsonSerializerSettings();
                                        settings.NullValueHandling = NullValueHandling.Include;
                                        settings.TypeNameHandling = Newtonsoft.Json.TypeNameHandling.None;
                                        settings.TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Full;
                                        modExt = Newtonsoft.Json.JsonConvert.DeserializeObject<ModbusExtension>(strOptions2, settings);
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    if (modExt != null)
                                    {
                                        if (cpu.m_oModbusExt.Version != modExt.Version)
                                        {
                                            MergeModbusExtension(modExt, cpu.m_oModbusExt);
                                        }
                                        else
                                            cpu.m_oModbusExt = modExt;
                                    }
                                }
                                else
                                {
                                    SaPropertyList listOptions = new SaPropertyList();
                                    listOptions.FromXmlString(strOptions2);
                                    cpu.m_PListModbus.Update(listOptions);
                                }
                            }
                            catch (SystemException)
                            {
                            }
                        }
                        
                        uint uIStationNr = cpu.StationUInt;
                        uint uiDeviceId = cpu.LogAdrUInt;
                        if (uIStationNr == 0)
                        {
                            if (uiDeviceId != 0)
                                uIStationNr = uiDeviceId;
                            else
                                uIStationNr = as_Liste.GetNextCpuAdr();

                            cpu.StationUInt = (uIStationNr);
                        }
                        //Disable 'Logische Adresse' in xml because otherwise old projects with a modified symtab (E2260.69037) will be idenified as changed
                        cpu.LogAdrUInt = 0;                        
                    }
                    // Try to load the specific modbus configuration
                    if (item.Geraet.IsModbus)
                    {
                        // IsModbus selects the device, which is then cast to XML_ModbusGeraet to
                        // reach the block-list flag.
                        XML_ModbusGeraet mbus = (XML_ModbusGeraet)item.Geraet;
                        if (strOptions2.Length > 0)
                        {
                            try
                            {
                                SaPropertyList listOptions = new SaPropertyList();
                                listOptions.FromXmlString(strOptions2);
                                if (item.Geraet.m_Typen == null)
                                    item.Geraet.m_Typen = new SaPropertyList();
                                item.Geraet.m_Typen.Update(listOptions);
                            }
                            catch (SystemException)
                            {
                            }
                        }
                        if(mbus.IsRomutec)
                            SaRomutecDpkt.MakeBlockList(mbus);                        
                    }

                    // Modem options are reapplied the same way as for a new modem: Rufnummern is
                    // replaced and Verbindungen is merged.
                    if (item.Geraet is XML_Modem) // Load Modemoptions into device
                    {
                        // Try to load the specific modem configuration
                        if (strOptions.Length > 0)
                        {
                            try
                            {
                                SaPropertyListList listOptions = new SaPropertyListList("Rufnummern");
                                listOptions.FromXmlString(strOptions);
                                ((XML_Modem)item.Geraet).Rufnummern = listOptions;
                            }
                            catch (SystemException)
                            {
                            }
                        }

                        // Try to load the specific modem configuration
                        if (strOptions2.Length > 0)
                        {
                            try
                            {
                                SaPropertyListList listOptions = new SaPropertyListList("Verbindungen");
                                listOptions.FromXmlString(strOptions2);
                                ((XML_Modem)item.Geraet).Verbindungen.Update(listOptions);
                            }
                            catch (SystemException)
                            {
                            }
                        }
                    }
                    // Marks this device as still present; IDs left in listId after the loop belong
                    // to devices without a row and are deleted.
                    listId.Remove(idHW);
                }
            }

            // Deleting after the loop keeps Geraete unchanged while rows are being processed.
            foreach (uint id in listId)
            {
                Geraete.DeleteItem(id);
            }
        }

        /// <summary>
        /// Applies every row of TabHardwareEA to the matching channel of a loaded device. The match
        /// uses the key "device ID as hex - channel number", so channels must already exist through
        /// LoadHardwaremodell. Rows with no matching channel are skipped.
        /// </summary>
        private void LoadAllEA()
        {
            string tabEA = "TabHardwareEA";
            if (!GpTabExists(tabEA, false)) return;

            TurboDataTableGP tabEaDat = m_tds.getTable(tabEA);

            int rowCount = tabEaDat.rowCount;
            // PwMin and PwMax are added to a non-empty table that lacks them, so the process value
            // reads below find the columns.
            if (tabEaDat.rowCount > 0)
            {
                if(!tabEaDat.containsColumn("PwMin"))tabEaDat.addColumn("PwMin");
                if(!tabEaDat.containsColumn("PwMax"))tabEaDat.addColumn("PwMax");
            }

            // The initial capacity is the row count; the table holds one entry per channel of
            // every loaded device.
            Hashtable tableHwChannelEAs = new Hashtable(rowCount);

            List<uint> ids = Geraete.GetIdList();
            foreach (uint id in ids)
            {
                HwGeraeteItem gerItm = Geraete[id];
                foreach (XML_EA item in gerItm.m_Geraet.EaListe)
                {
                    try
                    {
                        // The key is the device ID as GpConvert.ToHex text, a hyphen and the
                        // channel number. A row matches only if its idHW text is exactly what
                        // ToHex produces. A duplicate key throws from Hashtable.Add; the exception
                        // is logged and rethrown, which ends the load.
                        string strName = GpConvert.ToHex(id) + "-" + item.Kanalnummer;
                        tableHwChannelEAs.Add(strName, item);
                    }
                    catch (Exception e)
                    {
                        GPException gpe = GPException.CastException(e);
                        SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpe);
                        throw gpe;
                    }
                }
            }

            string strSpalte_Idhw = "idHW";
            string strSplate_EANr = "EANr";

            // Rows are applied in table order; if two rows name the same channel, the later row's
            // values win.
            for (int row = 0; row < rowCount; row++)
            {
                string strIdHw = tabEaDat.getItem(strSpalte_Idhw, row);
                string strEaNr = tabEaDat.getItem(strSplate_EANr, row);
                // Built from the raw cell texts, so the row must store the ID in the same hex form
                // as the key built above.
                string strHashName = strIdHw + "-" + strEaNr;

                XML_EA item = (XML_EA)tableHwChannelEAs[strHashName];
                if (item == null)
                {
                    // Das sollte nicht vorkommen, wenn doch ist die Datei evtl. korrupt.
                    continue;
                }

                // The PIO ID is set before the channel type and ranges; UpdatePIO further down is
                // called only after all row values are applied.
                uint idPIO = tabEaDat.getItemUInt("idPIO", row);
                item.SetPIO(idPIO);
                {
                    uint uiTyp = 0;
                    uiTyp = tabEaDat.getItemUInt("Typ", row);
                }

                string wert = tabEaDat.getItem("Wert", row);
                string typ = tabEaDat.getItem("Typ", row);
                string strTyp = tabEaDat.getItem("StrTyp", row);

                // If the Wert text is a key of XML_EA.Kanaltypen, that type is used directly.
                // Otherwise a non-empty StrTyp is mapped back to a key with FindWert. If neither
                // works, the channel keeps its current type.
                SaProperty kanaltyp = XML_EA.Kanaltypen[wert];
                if (kanaltyp != null)
                {
                    item.InitKanal(wert);
                }
                else
                {
                    if (strTyp.Length > 0)
                    {
                        string kTyp = XML_EA.Kanaltypen.FindWert(strTyp);
                        if (kTyp != null)
                        {
                            item.InitKanal(kTyp);
                        }

                    }
                }
                string MbMin = tabEaDat.getItem("MbMin", row);
                string MbMax = tabEaDat.getItem("MbMax", row);
                string dim = tabEaDat.getItem("Dim", row);
                // Measuring range and process value take the stored text bounds; Prozesswert has
                // no dimension.
                item.Messbereich.Update(MbMin, MbMax, dim);

                string PwMin = tabEaDat.getItem("PwMin", row);
                string PwMax = tabEaDat.getItem("PwMax", row);
                item.Prozesswert.Update(PwMin, PwMax);

                uint idFB = tabEaDat.getItemUInt("idFB", row);
                item.FB = idFB;
                // After UpdatePIO, RemoveUnused is applied to the channel once its type, ranges
                // and FB are set.
                item.UpdatePIO();
                item.RemoveUnused();
              
                string strOptions = "";
                // Only properties that already exist on the channel take Bezeichnung and Wert from
                // the stored list; unknown names are ignored. A parse failure skips the rest of
                // this row's options.
                if (tabEaDat.containsColumn("Options"))
                {
                    try
                    {
                        strOptions = tabEaDat.getItem("Options", row);
                        SaPropertyList list = new SaPropertyList();
                        list.FromXmlString(strOptions);
                        foreach (SaProperty lstItem in list)
                        {
                            // FindProp returns null for names the channel's current type does not
                            // have, and those entries are skipped.
                            SaProperty prop = item.FindProp(lstItem.Name);
                            if (prop == null) continue;
                            prop.Bezeichnung = lstItem.Bezeichnung;
                            prop.Wert = lstItem.Wert;
                        }
                    }
                    catch (System.Exception e)
                    {
                        string txt = e.Message;
                        continue;
                    }
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// Reloads the channels of one existing device from TabHardwareEA, using the rows whose
        /// idHW equals the device ID in hex. It applies the same type, range, PIO, FB and option
        /// values as LoadAllEA but does not call RemoveUnused.
        /// </summary>
        private void LoadEA(HwGeraeteItem item)
        {
            uint iId = item.m_Geraet.IdGeraet;
            
            string tabEA = "TabHardwareEA";
            string strSpalte_Idhw = "idHW";
            // The filter value is the hex text of the device ID, the same form SaveHardwareEA
            // writes into idHW.
            string strSpalte_Id = GpConvert.ToHex(iId);

            if (!GpTabExists(tabEA, false)) return;
            
            string strTabName2 = "TabHardwareEaCfg";
            
            TurboDataTableGP tab2 = null;
            if (GpTabExists(strTabName2, false))
            {
                tab2 = m_tds.getTable(strTabName2);
            }

            TurboDataTableGP tabEaDat = m_tds.getTable(tabEA);

            // If the channel table is missing, the method returns earlier and the device keeps its
            // library channels.
            List<int> rows = tabEaDat.findRowIndexes(strSpalte_Idhw, strSpalte_Id);
            foreach (int row in rows)
            {
                uint idPIO = 0;
                
                int iEANr = tabEaDat.getItemInt("EANr", row);
                // Channels are looked up by EANr as text; Parent is set because SaveSingleEA and
                // the sort comparer read the owning device through it.
                XML_EA eaItem = item.Geraet.EaListe[iEANr.ToString()];
                eaItem.Parent = item.Geraet;

                {
                    uint uiTyp = 0;
                    uiTyp = tabEaDat.getItemUInt("Typ", row);
                    if (uiTyp == 0)
                    {
                    }

                    // The two listed codes are changed into their replacement values in the local
                    // uiTyp; any other code is left as read.
                    switch (uiTyp)
                    {
                        case 0x00008001: // HW - Ausgang
                            //Filtern, damit alte Liste auch funktioniert
                            uiTyp = 0x80000001;
                            break;
                        case 0x00008008:
                            uiTyp = 0x80000008;
                            break;
                    }
                }

                SaPropertyList propList;
                propList = eaItem.m_PropList;
                string strTyp = tabEaDat.getItem("StrTyp", row);
                string MbMin = tabEaDat.getItem("MbMin", row);
                string MbMax = tabEaDat.getItem("MbMax", row);
                string dim = tabEaDat.getItem("Dim", row);
                string PwMin = tabEaDat.getItem("PwMin", row);
                string PwMax = tabEaDat.getItem("PwMax", row);

                string wert = tabEaDat.getItem("Wert", row);
                string typ = tabEaDat.getItem("Typ", row);
                string strTypTemp = tabEaDat.getItem("StrTyp", row);

                // Same resolution as in LoadAllEA: a valid Wert key is used first, then the key
                // found for StrTyp, and otherwise the current type stays.
                SaProperty kanaltyp = XML_EA.Kanaltypen[wert];
                if (kanaltyp != null)
                {
                    eaItem.InitKanal(wert);
                }
                else
                {
                    if (strTypTemp.Length > 0)
                    {
                        string kTyp = XML_EA.Kanaltypen.FindWert(strTypTemp);
                        if (kTyp != null)
                        {
                            eaItem.InitKanal(kTyp);
                        }

                    }
                }
                // Ranges are applied before SetPIO and UpdatePIO, so the PIO step sees the row's
                // ranges and FB.
                eaItem.Messbereich.Update(MbMin, MbMax, dim);
                eaItem.Prozesswert.Update(PwMin, PwMax);

                idPIO = tabEaDat.getItemUInt("idPIO", row);
                eaItem.SetPIO(idPIO);
                uint idFB = tabEaDat.getItemUInt("idFB", row);
                eaItem.FB = idFB;
                eaItem.UpdatePIO();
                                
                // Only properties the channel already has are updated from the stored options;
                // other names are skipped.
                if (tabEaDat.containsColumn("Options"))
                {
                    string strOptions = tabEaDat.getItem("Options", row);
                    SaPropertyList list = new SaPropertyList();
                    list.FromXmlString(strOptions);
                    foreach (SaProperty lstItem in list)
                    {
                        SaProperty prop = eaItem.FindProp(lstItem.Name);
                        if (prop == null) continue;
                        prop.Bezeichnung = lstItem.Bezeichnung;
                        prop.Wert = lstItem.Wert;
                    }
                }
            }
        }

        /// <summary>
        /// Installs a new, empty IdListe in Globals and fills it with the IDs from DpktListe, so
        /// any earlier list is discarded. A missing table is created empty without asking, and
        /// loading continues with no IDs.
        /// </summary>
        private void LoadDpktIDListe()
        {
            string strTabName = "DpktListe";
            
            //A new project may not have this table!
            IdListe idl = new IdListe();
            // The empty list is published before the table check, so Globals.Dpkt_ID_Liste is set
            // even when no table can be read.
            Globals.Dpkt_ID_Liste = idl;
            if (!GpTabExists(strTabName, false))
            {
                // With ask false no dialog is shown, and GpCreateTab adds the table and returns
                // true.
                if (!GpCreateTab(strTabName, DATENPUNKTLISTE.FLD_LISTE, false)) return;
            }

            TurboDataTableGP tab = m_tds.getTable(strTabName);
            int rowCount = tab.rowCount;
            for (int row = 0; row < rowCount; row++ )
            {
                uint pId = tab.getItemUInt("DpktID", row);
                idl.AddRaw(pId);
            }
        }

        /// <summary>
        /// Clears the global Modbus register and rebuilds it with one ModbusDpkt per row of
        /// TabModbusDpkt. Each row is attached to the Modbus device with the row's idHW. Rows that
        /// fail to read, cast or construct are skipped.
        /// </summary>
        private void LoadModbus()
        {
            // The register is cleared before the table check, so a project without the table ends
            // with an empty register.
            SaHwTabUtils.ClearModbusReg();

            string tabName = "TabModbusDpkt";
            if (!GpTabExists(tabName, false)) return;

            TurboDataTableGP tab = m_tds.getTable(tabName);
            int rowCount = tab.rowCount;

            XML_ModbusGeraet modbusDev = null;
            for (int row = 0; row < rowCount; row++)
            {
                try
                {
                    uint idGeraet = tab.getItemUInt("idHW", row);
                    uint idDpkt = tab.getItemUInt("idDpkt", row);
                    uint register = tab.getItemUInt("Register", row);
                    uint idLink = tab.getItemUInt("idLink", row);
                    string strOptions = tab.getItem("Options", row);

                    // The device is looked up again only when idHW differs from the previous row,
                    // so rows grouped by device need one lookup and one CopyListen per group.
                    // Returning to a device later in the table calls CopyListen for it again.
                    if (modbusDev == null)
                    {
                        modbusDev = (XML_ModbusGeraet)SaHwTabUtils.FindXmlGeraet(idGeraet);
                        if (modbusDev == null) continue;
                        modbusDev.CopyListen();
                    }
                    else if (modbusDev.IdGeraet != idGeraet)
                    {
                        // A row whose ID belongs to no device leaves modbusDev null, so the next
                        // row repeats the lookup. A non-Modbus device throws InvalidCastException,
                        // which the catch below absorbs.
                        modbusDev = (XML_ModbusGeraet)SaHwTabUtils.FindXmlGeraet(idGeraet);
                        if (modbusDev == null) continue;
                        modbusDev.CopyListen();
                    }

                    // Each register entry keeps the device, point ID, register, link and options;
                    // SaveModbus reads these entries back through ModbusListe.
                    ModbusDpkt mbDp = new ModbusDpkt(modbusDev, idGeraet, idDpkt, register, idLink, strOptions);
                    SaHwTabUtils.AddModbusReg(mbDp);

                    if (mbDp.Xml_Prop == null)
                    {
                    }
                }
                catch (SystemException)
                {
                }

            }
        }

        /// <summary>
        /// Reloads the hardware from the tables when any tracked table is modified, for example
        /// after undo or redo, and then rebuilds everything derived from it. The sequence is
        /// devices, device lists, channels, station list, PIO map, tree and Modbus points, and it
        /// ends with the ProjektGeladen notification. Project info, Ersatztexte and dimensions are
        /// not reloaded here.
        /// </summary>
        public virtual void RestoreHwModell()
        {
            // HwTabChanged covers eight tables; when none of them is modified, nothing is reloaded
            // and no notification is sent.
            if (HwTabChanged())
            {
                // The channel table held by SaHwTabUtils is emptied before loading, and
                // SaHwTabUtils.ClearAll runs after loading.
                SaHwTabUtils.ClearEaTable();
                GProTraceMsg.Debug.Send("RestoreHwModell");
                CSaHwBibliothek hwLib = Daten.HwLibrary;
                HwGeraete hwGeraete = Geraete;
                // Existing devices are updated in place here and their channels reloaded by
                // LoadEA; devices without a row are deleted.
                LoadHardwaremodell(hwLib);
                SaHwTabUtils.InitGeraeteListen();
                LoadAllEA();
                RebuildAsListe();
                RebuildEaListe();
                RebuildHwTreeEx();
                LoadModbus();
                // SaHwTabUtils.ClearAll runs after LoadModbus and before subscribers are told the
                // project was loaded.
                SaHwTabUtils.ClearAll();
                Globals.GrafProMessenger.RaiseSyncNotify(null, new SaPlugInEventArgs(EventHint.ProjektGeladen, null));
            }

        }

        #region DB - Verwaltung

        /// <summary>
        /// Each listed table that is missing from m_tds produces its own warning box; the results
        /// are ignored, so loading goes on.
        /// </summary>
        private void HwTabExist()
        {
            GpTabExists("TabProjektInfo", true);
            GpTabExists("TabHardwareModellDaten", true);
            GpTabExists("TabHardwareGeraete", true);
            GpTabExists("TabHardwareEA", true);
            GpTabExists("TabErsatztextVorlage", true);
        }

        /// <summary>
        /// Returns whether m_tds holds the table. When showWarn is true and the table is missing, a
        /// translated warning is shown first, with the table name in place of $TABELLE$.
        /// </summary>
        private bool GpTabExists(string strTabName, bool showWarn)
        {
            TurboDataTableGP tdt = m_tds.getTable(strTabName);
            if (tdt == null)
            {
                // All loaders pass false, so only HwTabExist shows these warnings.
                if (showWarn)
                {
                    string strText = LangUtils.Translate("MsgBox.Warnung.TabelleFehlt");
                    strText = strText.Replace("$TABELLE$", strTabName);
                    string strCaption = LangUtils.Translate("MsgBox.Warnung.TitelDb");
                    MessageBoxSa.Show(strText, strCaption);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the table from m_tds; a failure is logged and rethrown as GPException.
        /// </summary>
        private void GpTabDelete(string strTabName)
        {
            try
            {
                m_tds.removeTable(strTabName);
            }
            catch (Exception e)
            {
                GPException gpe = GPException.CastException(e);
                SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpe);
                throw gpe;
            }
        }

        /// <summary>
        /// Reports whether any of the eight hardware-related tables has been modified.
        /// </summary>
        private bool HwTabChanged()
        {
            bool bReturn = false;
            bool p = TabChanged("TabProjektInfo");
            bool h = TabChanged("TabHardwareModellDaten");
            bool d = TabChanged("TabHardwareGeraete");
            bool e = TabChanged("TabHardwareEA");
            bool c = TabChanged("TabHardwareEaCfg");
            bool v = TabChanged("TabErsatztextVorlage");
            bool b = TabChanged("TabModbusDpkt");
            bool z = TabChanged("TabInfoObjekte");

            // The non-short-circuit | evaluates all eight checks; the result is true when any
            // table is modified or undo/redo-modified.
            bReturn = p | h | d | e | c | v | b | z;
            return bReturn;
        }

        /// <summary>
        /// A missing table counts as unchanged, so a project without, for example, TabInfoObjekte
        /// does not trigger a reload.
        /// </summary>
        private bool TabChanged(string strTabName)
        {
            TurboDataTableGP tabAs = m_tds.getTable(strTabName);
            if (tabAs == null)
                return false;
            // A table counts as changed when either its modified flag or its undoRedoModified flag
            // is set.
            return tabAs.modified || tabAs.undoRedoModified;
        }



        /// <summary>
        /// Writes every in-memory area back to m_tds in a fixed order, raises AfterSaveDatabase and
        /// then stores the Anlage. Any failure is logged and rethrown, and store is skipped in that
        /// case. Subscribers see the tables already filled but not yet stored.
        /// </summary>
        protected virtual void SaveHWToDB()
        {
            try
            {
                GProTraceMsg.Debug.Send("SaveHwToDb");
                CSaHwBibliothek hwLib = Daten.HwLibrary;
                // Each save step that needs a missing table may ask the user; a refusal skips only
                // that step, and the remaining steps still run.
                SaveProjektInfo();
                SaveErsatztexte();
                SaveDimensions();
                SaveHardwaremodell(true);
                SaveHardwareEA();
                SaveAnzeigeliste();
                SaveModbus();
                
                // The notification comes after all tables are written and before store, so
                // subscribers can still add to the dataset before it is persisted.
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.AfterSaveDatabase, null));
                // store passes through to the Anlage's own store method.
                store();
            }
            catch (Exception e)
            {
                GPException gpe = GPException.CastException(e);
                SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpe);
                throw gpe;
            }
            finally
            {
            }
        }
        /// <summary>
        /// Writes Globals.ProjektInfo into TabProjektInfo: it inserts or updates one row per
        /// property and then deletes rows whose Name no longer belongs to a property. Created is
        /// set only when it is empty; Modified gets the save time on every call.
        /// </summary>
        private void SaveProjektInfo()
        {
            // Die Tabelle lesen
            string strTabName = "TabProjektInfo";
            if (!GpTabExists(strTabName, false))
            {
                // ask is true here, so the user is asked before the table is created; answering No
                // or Cancel returns without saving project info.
                if (!GpCreateTab(strTabName, PROJEKTINFO.FLD_LISTE, true)) return;
            }
            TurboDataTableGP tab = m_tds.getTable(strTabName);
            List<string> ListNameProp = new List<string>();
            SaProjektInfo eigenschaft = Globals.ProjektInfo as SaProjektInfo;

            // Bestehende Datei aktuallisieren
            SaProperty spCreat = eigenschaft.GetEigenschaft("Created");
            string dtNow = DateTime.Now.ToString();
            // Created is filled only when empty, so the first save sets it; Modified is set to the
            // current time on each save.
            if (spCreat.Wert == "")
                spCreat.Wert = dtNow;
            
            SaProperty spModified = eigenschaft.GetEigenschaft("Modified");
            spModified.Wert= dtNow;
            
            foreach (SaProperty item in eigenschaft.Eigenschaften)
            {
                string strName = item.Name;
                ListNameProp.Add(strName);
                string strBezeichnung = item.GetItemString("Bezeichnung");
                string strWert = item.GetItemString("Wert");
                string strTyp = item.GetItemString("Typ");
                string strFormat = item.GetItemString("Format");
                string strChange = item.GetItemString("Change");

                // Rows are matched by Name, so a property keeps its row position, and a new
                // property is appended with the PROJEKTINFO columns.
                int row = tab.findRowIndex("Name", item.Name);                

                if (row < 0)
                    row = tab.addRow(PROJEKTINFO.FLD_LISTE);
                tab.setItem("Name", row, strName);
                tab.setItem("Bezeichnung", row, strBezeichnung);
                tab.setItem("Wert", row, strWert);
                tab.setItem("Typ", row, strTyp);
                tab.setItem("Format", row, strFormat);
                tab.setItem("Change", row, strChange);
            }
            // Equal counts skip the cleanup. This assumes the properties have distinct names, so
            // every row was matched or created above.
            if (tab.rowCount == eigenschaft.Eigenschaften.Count)
                return;
            // Stale names are collected first and each row is found again by Name before deletion,
            // so row positions that shift after a delete do not matter. Example: 12 rows and 10
            // properties leave 2 stale rows to delete.
            List<string> listDelProperties = new List<string>();
            for (int tabRow = 0; tabRow < tab.rowCount; tabRow++)
            {
                string tabName = tab.getItem("Name", tabRow);
                if (!ListNameProp.Contains(tabName))
                {
                    //  den Tabellen Eintrag entferenen
                    listDelProperties.Add(tabName);
                }

            }
            // Lösche die alten Einträge
            foreach (string item in listDelProperties)
            {
                // A row found under the same name again is deleted only once per collected name; a
                // name that appears twice in the table gets two entries in the list.
                int row = tab.findRowIndex("Name", item);
                if (row < 0) continue;
                tab.deleteRow(row);
            }
        }

        /// <summary>
        /// Rewrites TabErsatztextVorlage from templates 0 to 2 in Globals and rewrites
        /// TabErsatztextVorlage_ML from the multilingual texts of ErsatztexteExt templates. Both
        /// tables are cleared first, so removed texts disappear.
        /// </summary>
        public void SaveErsatztexte()
        {
            string strTabName = "TabErsatztextVorlage";
            if (!GpTabExists(strTabName, false))
            {
                if (!GpCreateTab(strTabName, ERSATZTEXTVORLAGE.FLD_LISTE, true)) return;
            }
            TurboDataTableGP tab = m_tds.getTable(strTabName);
            tab.Clear(); //Alle Einträge löschen, da der alte Code zuviele Probleme verursacht hat.

            // Row IDs are a running counter across all templates written as hex; the first text
            // gets 1, so IDs stay unique in the table.
            int id = 0;

            Dictionary<string, string> tab_Ml = new Dictionary<string, string>();

            for (int i = 0; i < 3; i++)
            {
                Ersatztexte erstTempl = Globals.Ersatztexte(i) as Ersatztexte;
                if(erstTempl == null) continue;

                foreach(string strET in erstTempl)
                {
                    // Each text becomes one row, and its Wert column holds the template index that
                    // LoadErsatztexte filters on.
                    int row = tab.addRow(ERSATZTEXTVORLAGE.FLD_LISTE);
                    tab.setItem("ID", row, GpConvert.ToHex(++id));
                    tab.setItem("Wert", row, i.ToString());
                    tab.setItem("Ersatztext", row, strET);

                    if (erstTempl is ErsatztexteExt) //Check if we have to store mltl Values
                    {
                        string txtMltl = ((ErsatztexteExt)erstTempl).GetTextML(strET);
                        // Same key format as LoadErsatztexte, for example "00001_Ein" for template
                        // 1. Blank multilingual texts are not stored, and for a duplicate key the
                        // first text wins.
                        string key = i.ToString("D5") + "_" + strET;
                        if (!tab_Ml.ContainsKey(key))
                        {
                            if(!string.IsNullOrWhiteSpace(txtMltl))
                                tab_Ml.Add(key, txtMltl);
                        }
                    }
                }
            }
            //extendedData
            if (tab_Ml != null)
            {
                string strTabName_Ml = "TabErsatztextVorlage_ML";
                if (!GpTabExists(strTabName_Ml, false))
                {
                    GpCreateTab(strTabName_Ml, ERSATZTEXTVORLAGE_EXT.FLD_LISTE, false);
                }
                // The _ML table is cleared and rewritten on every save, so it holds only the
                // current non-blank texts.
                TurboDataTableGP tabMl = m_tds.getTable(strTabName_Ml);
                tabMl.Clear();

                if (tab_Ml.Count > 0)
                {
                    foreach (KeyValuePair<string, string> entry in tab_Ml)
                    {
                        int row = tabMl.addRow(ERSATZTEXTVORLAGE_EXT.FLD_LISTE);
                        tabMl.setItem("ident", row, entry.Key);
                        tabMl.setItem("text", row, entry.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites TabDimensionVorlage from Globals.DimensionList. Template dimensions are
        /// included, so the table holds the full list.
        /// </summary>
        public void SaveDimensions()
        {
            string strTabName = "TabDimensionVorlage";
            if (!GpTabExists(strTabName, false))
            {
                // ask is true, so the user may decline creating the table, and then no dimensions
                // are saved.
                if (!GpCreateTab(strTabName, DIMENSIONVORLAGE.FLD_LISTE, true)) return;
            }

            TurboDataTableGP tab = m_tds.getTable(strTabName);
            SaDimensionListe dimListe = (SaDimensionListe)Globals.DimensionList;
            tab.Clear(); //Alle Einträge löschen, da der alte Code zuviele Probleme verursacht hat.
            foreach (SaDimension item in dimListe)
            {
                int row = tab.addRow(DIMENSIONVORLAGE.FLD_LISTE);

                // ID is written as BACnetID.ToString(), which LoadDimensions reads back with
                // getItemInt to assign the internal ID.
                tab.setItem("ID", row, item.BACnetID.ToString());
                tab.setItem("Text", row, item.Text);
                tab.setItem("Specification", row, item.Specification);
            }
        }

        /// <summary>
        /// Normalizes the idHW texts in TabHardwareModellDaten and rebuilds TabHardwareGeraete from
        /// Geraete in ascending ID order. The row layout matches what LoadHardwaremodell reads
        /// back. Modified devices are written with setItem and then marked unmodified; the others
        /// are written mostly through the _NC variants.
        /// </summary>
        public void SaveHardwaremodell(bool bSave)
        {
            TurboDataTableGP tab1 = m_tds.getTable("TabHardwareModellDaten");
            TurboDataTableGP tab;

            int aClean = tab1.rowCount;

            string strId;
            int n;
            bool modTemp;
            List<uint> ids;
            // Each idHW is parsed and rewritten in ToHex form when its text differs. FindASByHwId
            // relies on this, since it matches idPlan texts, written with ToHex, against these
            // cells.
            for (int row = 0; row < aClean; row++)
            {
                strId = tab1.getItem("idHW", row);
                n = GpConvert.ToInt(strId);
                strId = GpConvert.ToHex(n);
                if (!strId.Equals(tab1.getItem("idHW", row)))
                    tab1.setItem("idHW", row, strId);
            }
            tab = m_tds.getTable("TabHardwareGeraete");
            // The dataset's modified flag is saved before Clear and restored after it, so the
            // Clear alone leaves the flag as it was.
            modTemp = modified;

            tab.Clear();
            modified = modTemp;

            // Sorting makes the row order, and with it the stored table, independent of the device
            // list's internal order.
            ids = Geraete.GetIdList();
            ids.Sort();
            foreach (uint uiHw in ids)
            {
                HwGeraeteItem item = Geraete[uiHw];
                // Both branches write the same columns; only modified devices use setItem for
                // every column and have their flag reset afterwards.
                if (item.m_modified)
                {
                    int id = tab.addRow(HARDWAREGERAETE.FLD_LISTE);

                    tab.setItem("idHW", id, GpConvert.ToHex(uiHw));
                    tab.setItem("nameHW", id, item.Name);
                    tab.setItem("idPlan", id, GpConvert.ToHex(item.ID_Plan));
                    tab.setItem("idBibl", id, item.IdBibl.ToString());
                    tab.setItem("nameBibl", id, item.NameBibl);
                    tab.setItem("nrVersion", id, item.Geraet.Version);
                    tab.setItem("obauPlan", id, item.BauPlan);
                    tab.setItem("extDaten", id, item.extDaten);

                    // Options holds the list returned by GetDynData for the standard properties,
                    // which LoadHardwaremodell merges back with UpdateAdd.
                    SaPropertyList list = SaPropertyList.GetDynData(item.Geraet.m_PropListStd);
                    string strList = list.ToXmlString();
                    tab.setItem("Options", id, strList);

                    // CPUs write their valid Modbus extension as JSON, or otherwise the Modbus
                    // property list as XML, into Options2. If serialization fails, Options2 is not
                    // set for this row.
                    if (item.Geraet.IsZentralgeraet)
                    {
                        // This test must match the one in LoadHardwaremodell; otherwise stored
                        // JSON would be parsed as XML or the reverse.
                        if (item.Geraet.m_oModbusExt != null && item.Geraet.m_oModbusExt.IsValid)
                        {
                            try
                            {
                                JsonSerializerSettings settings = new JsonSerializerSettings();
                                settings.NullValueHandling = NullValueHandling.Include;
                                settings.TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All;
                                settings.TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Full;
                                strList = Newtonsoft.Json.JsonConvert.SerializeObject(item.Geraet.m_oModbusExt, settings);
                                tab.setItem("Options2", id, strList);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {

                            list = SaPropertyList.GetDynData(item.Geraet.m_PListModbus);
                            strList = list.ToXmlString();
                            tab.setItem("Options2", id, strList);
                        }
                    }
                    else if (item.Geraet.IsModbus && item.Geraet.m_Typen != null)
                    {
                        // Modbus devices store their types in Options2 only when m_Typen exists.
                        list = SaPropertyList.GetDynData(item.Geraet.m_Typen);
                        strList = list.ToXmlString();
                        tab.setItem("Options2", id, strList);
                    }
                    else if (item.Geraet.IsModem)
                    {
                        strList = "";
                        XML_Modem md = (XML_Modem)item.Geraet;
                        // For modems, Options is overwritten with the phone number list, replacing
                        // the standard properties written above.
                        strList = md.Rufnummern.ToXml(false);
                        tab.setItem("Options", id, strList);

                        strList = md.Verbindungen.ToXml(true);
                        tab.setItem("Options2", id, strList);
                    }
                    // The flag is cleared only after this device's row is fully written.
                    item.m_modified = false;

                }
                else
                {

                    // Unmodified devices are written through the _NC variants, except that CPU
                    // JSON and modem lists go through setItem.
                    int id = tab.addRow_NC(HARDWAREGERAETE.FLD_LISTE);

                    tab.setItem_NC("idHW", id, GpConvert.ToHex(uiHw));
                    tab.setItem_NC("nameHW", id, item.Name);
                    tab.setItem_NC("idPlan", id, GpConvert.ToHex(item.ID_Plan));
                    tab.setItem_NC("idBibl", id, item.IdBibl.ToString());
                    tab.setItem_NC("nameBibl", id, item.NameBibl);
                    tab.setItem_NC("nrVersion", id, item.Geraet.Version);
                    tab.setItem_NC("obauPlan", id, item.BauPlan);
                    tab.setItem_NC("extDaten", id, item.extDaten);

                    SaPropertyList list = SaPropertyList.GetDynData(item.Geraet.m_PropListStd);
                    string strList = list.ToXmlString();
                    tab.setItem_NC("Options", id, strList);

                    if (item.Geraet.IsZentralgeraet)
                    {
                        if (item.Geraet.m_oModbusExt != null && item.Geraet.m_oModbusExt.IsValid)
                        {
                            try
                            {
                                JsonSerializerSettings settings = new JsonSerializerSettings();
                                settings.NullValueHandling = NullValueHandling.Include;
                                settings.TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All;
                                settings.TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Full;
                                strList = Newtonsoft.Json.JsonConvert.SerializeObject(item.Geraet.m_oModbusExt, settings);
                                tab.setItem("Options2", id, strList);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {

                            list = SaPropertyList.GetDynData(item.Geraet.m_PListModbus);
                            strList = list.ToXmlString();
                            tab.setItem_NC("Options2", id, strList);
                        }
                    }
                    else if (item.Geraet.IsModbus && item.Geraet.m_Typen != null)
                    {
                        list = SaPropertyList.GetDynData(item.Geraet.m_Typen);
                        strList = list.ToXmlString();
                        tab.setItem_NC("Options2", id, strList);
                    }
                    else if (item.Geraet.IsModem)
                    {
                        strList = "";
                        XML_Modem md = (XML_Modem)item.Geraet;
                        strList = md.Rufnummern.ToXml(false);
                        tab.setItem("Options", id, strList);

                        strList = md.Verbindungen.ToXml(true);
                        tab.setItem("Options2", id, strList);
                    }                    
                }
            }
        }

        /// <summary>
        /// Rebuilds TabHardwareEA with one row per channel of every device, in ascending device ID
        /// order and channel list order. The columns written are those LoadAllEA and LoadEA read
        /// back.
        /// </summary>
        private void SaveHardwareEA()
        {
            string strTabName = "TabHardwareEA";
            if (!GpTabExists(strTabName, false))
            {
                if (!GpCreateTab(strTabName, HARDWARE_EA.FLD_LISTE, true)) return;
            }

            TurboDataTableGP tab = m_tds.getTable(strTabName);
            // Clearing first removes rows of deleted devices and channels.
            tab.Clear();

            List<uint> ids = Geraete.GetIdList();
            ids.Sort();
            foreach(uint id in ids)
            {
                HwGeraeteItem item = Geraete[id];
                // An empty channel list writes no rows for that device.
                for (int idx = 0; idx < item.m_Geraet.EaListe.Count; idx++)
                {
                    XML_EA eaItem = item.m_Geraet.EaListe[idx];

                    int row = tab.addRow(HARDWARE_EA.FLD_LISTE);

                    // The column checks sit inside the loop; once the columns exist the checks
                    // just pass, and with no channels nothing is added.
                    if (!tab.containsColumn("Options"))
                    {
                        tab.addColumn("Options");
                    }
                    if (!tab.containsColumn("PwMin")) tab.addColumn("PwMin");
                    if (!tab.containsColumn("PwMax")) tab.addColumn("PwMax");

                    tab.setItem("idHW", row, GpConvert.ToHex(item.ID));
                    tab.setItem("EANr", row, eaItem.Kanalnummer);

                    tab.setItem("Wert", row, eaItem.Kanaltyp.Wert);
                    // Typ stores the channel type's bit pattern as hex; the loaders choose the
                    // type from Wert or StrTyp instead.
                    tab.setItem("Typ", row, GpConvert.ToHex(eaItem.Kanaltyp.uiBitmuster));
                    tab.setItem("StrTyp", row, eaItem.Kanaltyp.StrTyp);
                    tab.setItem("Change", row, "true");

                    tab.setItem("MbMin", row, eaItem.Messbereich.sMin);
                    tab.setItem("MbMax", row, eaItem.Messbereich.sMax);
                    tab.setItem("Dim", row, eaItem.Messbereich.sDim);
                    
                    tab.setItem("PwMin", row, eaItem.Prozesswert.sMin);
                    tab.setItem("PwMax", row, eaItem.Prozesswert.sMax);

                    tab.setItem("idPIO", row, GpConvert.ToHex(eaItem.PIO));
                    tab.setItem("idFB", row, GpConvert.ToHex(eaItem.FB));
                    
                    // Options holds the channel's full property list, and on load only properties
                    // the channel already has are taken from it.
                    string strList = eaItem.m_PropList.ToXmlString();
                    
                    tab.setItem("Options", row, strList);
                }
            }
        }

        /// <summary>
        /// Deletes the Anzeigeliste table if present and rewrites DpktListe from
        /// Globals.Dpkt_ID_Liste, one hex ID per row.
        /// </summary>
        public void SaveAnzeigeliste()
        {
            string strTabName;

            strTabName = "Anzeigeliste";
            // Deleting a missing table is avoided by checking first, since GpTabDelete rethrows
            // errors.
            if (GpTabExists(strTabName, false))
            {
                GpTabDelete(strTabName); //Wird nicht mehr gebraucht!
            }

            strTabName = "DpktListe";
            if (!GpTabExists(strTabName, false))
            {
                if (!GpCreateTab(strTabName, DATENPUNKTLISTE.FLD_LISTE, false)) return;
            }

            // The cast assumes Globals holds an IdListe, which LoadDpktIDListe installs.
            IdListe idl = (IdListe)Globals.Dpkt_ID_Liste;
            TurboDataTableGP tab = m_tds.getTable(strTabName);
            tab.Clear();

            foreach(uint pId in idl)
            {
                int row = tab.addRow(DATENPUNKTLISTE.FLD_LISTE);

                tab.setItem("DpktID", row, GpConvert.ToHex(pId));
            }
        }

        /// <summary>
        /// Rewrites TabModbusDpkt from the Modbus register held by SaHwTabUtils. IDs and the link
        /// are written as hex and the register as RegisterString.
        /// </summary>
        public void SaveModbus()
        {
            string strTabName = "TabModbusDpkt";
            if (!GpTabExists(strTabName, false))
            {
                if (!GpCreateTab(strTabName, MODBUS_DPKT.FLD_LISTE, false)) return;                
            }

            TurboDataTableGP tab = m_tds.getTable(strTabName);
            tab.Clear();

            // Hier steht auch CpuID und StationsNr drin!
            List <ModbusDpkt> list = SaHwTabUtils.ModbusListe();

            // The table is cleared before this test, so an empty or null register leaves an empty
            // table.
            if (list == null || list.Count == 0) return;
            foreach(ModbusDpkt dpkt in list)
            {
                int row = tab.addRow(MODBUS_DPKT.FLD_LISTE);

                tab.setItem("idHW", row, GpConvert.ToHex(dpkt.IDGeraet));
                tab.setItem("idDpkt", row, GpConvert.ToHex(dpkt.ID));
                tab.setItem("Register", row, dpkt.RegisterString);
                tab.setItem("idLink", row, GpConvert.ToHex(dpkt.IDLink));

                // A point without options stores an empty string, which LoadModbus passes on to
                // the ModbusDpkt constructor.
                string strOptions = "";
                if (dpkt.Options != null)
                {
                    strOptions = dpkt.Options.ToXmlString();                    
                }
                tab.setItem("Options", row, strOptions);
            }
        }

        /// <summary>
        /// Updates the existing TabHardwareGeraete row of one device in place. It returns false
        /// when the device has no row or on any exception, which is logged. Modems write phone
        /// numbers and connections; other devices write standard properties to Options, and CPUs
        /// also write Options2.
        /// </summary>
        public bool SaveSingleHwCfg(XML_Geraet geraet)
        {
            try
            {
                HwGeraeteItem item = Geraete[geraet.IdGeraet];

                TurboDataTableGP tab = m_tds.getTable("TabHardwareGeraete");
                string strSpalte_Idhw = "idHW";
                string strSpalte_Id = GpConvert.ToHex(geraet.IdGeraet);
                // The row is found by the device ID in hex; a device never saved by
                // SaveHardwaremodell has no row, and nothing is written.
                int rows = tab.findRowIndex(strSpalte_Idhw, strSpalte_Id);
                
                // Geraete is read above for properties; a device missing from Geraete throws there
                // and is reported as false by the catch.
                if (rows < 0)
                    return false;

                tab.setItem("idHW", rows, strSpalte_Id);
                tab.setItem("nameHW", rows, item.Name);
                tab.setItem("idPlan", rows, GpConvert.ToHex(item.ID_Plan));
                tab.setItem("idBibl", rows, item.IdBibl.ToString());
                tab.setItem("nameBibl", rows, item.NameBibl);
                tab.setItem("nrVersion", rows, item.Geraet.Version);
                tab.setItem("obauPlan", rows, item.BauPlan);
                tab.setItem("extDaten", rows, item.extDaten);

                SaPropertyList list;
                string strList="";
                // A modem's Options holds its phone numbers; every other device stores its
                // standard properties there.
                if(item.Geraet.IsModem)
                {
                    strList = "";
                    XML_Modem md = (XML_Modem)item.Geraet;
                    strList = md.Rufnummern.ToXml(false);
                    tab.setItem("Options", rows, strList);

                    strList = md.Verbindungen.ToXml(true);
                    tab.setItem("Options2", rows, strList);
                }
                else
                {
                    list = SaPropertyList.GetDynData(item.Geraet.m_PropListStd);                    
                    strList = list.ToXmlString();                    
                    tab.setItem("Options", rows, strList);
                }
                // The CPU branch uses the same JSON-or-XML rule as SaveHardwaremodell and
                // LoadHardwaremodell.
                if (item.Geraet.IsZentralgeraet)
                {
                    if (item.Geraet.m_oModbusExt != null && item.Geraet.m_oModbusExt.IsValid)
                    {
                        try
                        {
                            JsonSerializerSettings settings = new JsonSerializerSettings();
                            settings.NullValueHandling = NullValueHandling.Include;
                            settings.TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All;
                            settings.TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Full;
                            strList = Newtonsoft.Json.JsonConvert.SerializeObject(item.Geraet.m_oModbusExt, settings);
                            tab.setItem("Options2", rows, strList);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {

                        list = SaPropertyList.GetDynData(item.Geraet.m_PListModbus);
                        strList = list.ToXmlString();
                        tab.setItem("Options2", rows, strList);
                    }
                }
                
                return true;
            }
            catch (Exception e)
            {
                GPException gpe = GPException.CastException(e);
                SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpe);
                return false;
            }
        }

        /// <summary>
        /// Saves every channel of the device through SaveSingleEA and stops at the first failure.
        /// Channels written before that point stay written.
        /// </summary>
        public bool SaveHwEA(XML_Geraet geraet)
        {
            try
            {
                foreach (XML_EA item in geraet.EaListe)
                {
                    // A false result returns at once, so later channels are not saved in this
                    // call.
                    if (!SaveSingleEA(item)) return false;
                }
                return true;
            }
            catch (Exception e)
            {
                GPException gpe = GPException.CastException(e);
                SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpe);
                return false;
            }
        }

        /// <summary>
        /// Updates the TabHardwareEA rows that match both the parent device ID in hex and the
        /// channel number. It returns true even when no row matches, and false only on an
        /// exception, which is logged. Requires ea.Parent to be set, as LoadEA does.
        /// </summary>
        public bool SaveSingleEA(XML_EA ea)
        {
            try
            {
                XML_Geraet geraet = ea.Parent;
                TurboDataTableGP tab = m_tds.getTable("TabHardwareEA");
                TurboDataTableGP tab2 = m_tds.getTable("TabHardwareEaCfg");
                string[] strSpalte = {"idHW", "EANr"};
                if (!tab.containsColumn("Options"))
                {
                    tab.addColumn("Options");
                }
                if (!tab.containsColumn("PwMin")) tab.addColumn("PwMin");
                if (!tab.containsColumn("PwMax")) tab.addColumn("PwMax");
                string strId = GpConvert.ToHex(ea.Parent.IdGeraet);
                string[] strSplate = { strId, ea.Kanalnummer};
                // findRowIndexesAND requires every column to match its value; duplicate rows for
                // one channel all receive the same values.
                List<int> rows = tab.findRowIndexesAND(strSpalte, strSplate);
                foreach(int row in rows)
                {
                    tab.setItem("Wert", row, ea.Kanaltyp.Wert);
                    tab.setItem("Typ", row, GpConvert.ToHex(ea.Kanaltyp.uiBitmuster));
                    tab.setItem("StrTyp", row, ea.Kanaltyp.StrTyp);
                    tab.setItem("MbMin", row, ea.Messbereich.sMin);
                    tab.setItem("MbMax", row, ea.Messbereich.sMax);
                    tab.setItem("Dim", row, ea.Messbereich.sDim);
                    tab.setItem("PwMin", row, ea.Prozesswert.sMin);
                    tab.setItem("PwMax", row, ea.Prozesswert.sMax);
                    
                    tab.setItem("idPIO", row, GpConvert.ToHex(ea.PIO));

                    tab.setItem("idFB", row, GpConvert.ToHex(ea.FB));
                    
                    string strList = ea.m_PropList.ToXmlString();
                    tab.setItem("Options", row, strList);

                    bool b = tab.modified || tab.undoRedoModified;
                }
                
                return true;
            }
            catch (Exception e)
            {
                GPException gpe = GPException.CastException(e);
                SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpe);
                return false;
            }
        }

        /// <summary>
        /// Adds a table without columns. With ask true, the user confirms first; No or Cancel
        /// returns false and nothing is created.
        /// </summary>
        private bool GpCreateTab(string strTabName, bool ask)
        {
            if (ask)
            {
                string strText = LangUtils.Translate("MsgBox.Frage.TabelleErzeugen");
                strText = strText.Replace("$TABELLE$", strTabName);
                string strCaption = LangUtils.Translate("MsgBox.Warnung.TitelDb");
                DialogResult diaRes = MessageBoxSa.Show(strText, strCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Cancel and No are handled the same way; any other answer lets creation go on.
                if (diaRes == DialogResult.Cancel)
                {
                    return false;
                }
                if (diaRes == DialogResult.No)
                {
                    return false;
                }
            }
            // The new table has no columns; callers must add them before writing cells.
            TurboDataTableGP tabp = new TurboDataTableGP(strTabName);
            m_tds.addTable(tabp);
            return true;
        }

        /// <summary>
        /// Creates a table with the given columns. When ask is true the user is asked first; No or
        /// Cancel returns false. With ask false it returns true after adding the table.
        /// </summary>
        public bool GpCreateTab(string strTabName, string[] fields, bool ask)
        {
            if (ask)
            {
                string strText = LangUtils.Translate("MsgBox.Frage.TabelleErzeugen");
                strText = strText.Replace("$TABELLE$", strTabName);
                string strCaption = LangUtils.Translate("MsgBox.Warnung.TitelDb");
                DialogResult diaRes = MessageBoxSa.Show(strText, strCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (diaRes == DialogResult.Cancel)
                {
                    return false;
                }
                if (diaRes == DialogResult.No)
                {
                    return false;
                }
            }
            // The table is fetched again by name after addTable before its columns are added.
            TurboDataTableGP tabp = new TurboDataTableGP(strTabName);
            m_tds.addTable(tabp);
            TurboDataTableGP tab = m_tds.getTable(strTabName);
            // Columns are added in the order of fields; load and save address them by name.
            foreach (string s in fields)
                tab.addColumn(s);
            return true;
        }


        /// <summary>
        /// Hands persistence to the Anlage and returns true; an exception from the Anlage's store
        /// propagates to the caller.
        /// </summary>
        public bool store()
        {
            m_oAnlage.store();
            return true;

        }

        /// <summary>
        /// Resets the Anlage's symbol table modified state and then tells subscribers through
        /// ResetSymtabModified.
        /// </summary>
        public void ResetSymtabModified()
        {
            m_oAnlage.ResetSymtabModified();
            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ResetSymtabModified, null));
        }

        #endregion DB - Verwaltung

        public delegate void OnUpdateDataSet(System.Data.DataSet dsHwCfg);

        /// <summary>
        /// Stores only the Anlage; Init must be called before loading so that Geraete exists.
        /// </summary>
        public AnlageHwCfg(Anlage oAnlage)
        {
            m_oAnlage = oAnlage;
        }

        public void ToDoAfterLoad_GrafProChanged(string strProjektGrafProVersion, string strGrafProVersion)
        {
            //Diese Funktion ist leer, da explizitt noch keine Sonderbehandlung bei Hardware nötig ist.
        }

        /// <summary>
        /// Null until LoadHWFromDB creates the model.
        /// </summary>
        public SaHwModellDs HW
        {
            get
            {
                return m_HW;
            }
        }

        /// <summary>
        /// Null until Init runs; most loaders and checks dereference it without testing.
        /// </summary>
        public HwGeraete Geraete
        {
            get
            {
                return m_Geraete;
            }
        }

        /// <summary>
        /// Null until RebuildHwTreeEx runs.
        /// </summary>
        public HwNode HwNode
        {
            get
            {
                return m_HwNode;
            }
        }

        /// <summary>
        /// Reports the dataset's HasChanged, or false when there is no dataset.
        /// </summary>
        public bool IsChanged
        {
            get
            {
                if(m_tds != null) return m_tds.HasChanged;
                else return false;
            }
        }

        /// <summary>
        /// Passes through to the dataset's modified flag; without a dataset the getter returns
        /// false and the setter does nothing.
        /// </summary>
        public bool modified
        {
            get
            {
                if (m_tds != null) return m_tds.modified;
                else return false;
            }
            set
            {
                if (m_tds != null) m_tds.modified = value;                
            }
        }

        /// <summary>
        /// Creates a new, empty device list and publishes it in Globals; calling Init again
        /// replaces the list that Globals and this class share.
        /// </summary>
        public void Init()
        {
            m_Geraete = new HwGeraete();
            Globals.Geraete_Liste = m_Geraete;

            // New devices get their IDs from the Anlage's generator, the same source the hardware
            // model uses.
            m_Geraete.doGetNextFreeID += new HwGeraete.OnGetNextFreeID(m_oAnlage.GetNextFreeID);
        }

        /// <summary>
        /// Optionally saves everything and then rebuilds the station list, the PIO-to-channel map
        /// and the hardware tree from the current devices.
        /// </summary>
        public void UpdateData(bool bSave)
        {
            GProTraceMsg.Debug.Send("UpdateData");

            // SaveToDB already includes SaveModbus, so with bSave true the Modbus table is
            // rewritten a second time from the same register.
            if (bSave)
            {
                SaveToDB();
                SaveModbus();
            }

            // The rebuilds run whether or not anything was saved, so derived lists follow
            // in-memory edits even without saving.
            RebuildAsListe();
            RebuildEaListe();
            RebuildHwTreeEx();                     
        }

        /// <summary>
        /// Rewrites only the device table and then stores the Anlage; channels, Modbus points and
        /// other tables keep their current table contents.
        /// </summary>
        public void UpdateHardwareModell(bool bSave)
        {
            SaveHardwaremodell(bSave);
            store();
        }

        /// <summary>
        /// Rebuilds Globals.AS_Liste from TabHardwareModellDaten and attaches devices: CPUs first,
        /// then IO and Modbus devices to their station's CPU. A station is found by the device's
        /// IdAS, or otherwise by walking its plan path. Any SystemException ends the rebuild at
        /// that point; stations and attachments made before it remain.
        /// </summary>
        public void RebuildAsListe()
        {
            GProTraceMsg.Debug.Send("RebuildAsListe");
            try
            {
                Automationsstationen as_Liste = Globals.AS_Liste as Automationsstationen;
                //Wichtig: wenn Liste schon vorhanden, dann muss vorher gelöscht werden!
                as_Liste.Clear();

                //Normalerweiser muss in der Datenbank mindestens EINE AS vorhanden sein!
                string strTab_Hw_Modell = "TabHardwareModellDaten";
                TurboDataTableGP tab_Hw_Modell = m_tds.getTable(strTab_Hw_Modell);
                // Stations are the model rows whose extDaten equals "AutoStat"; each row's idHW
                // becomes the station ID and nameKnoten its name.
                List<int> indices = tab_Hw_Modell.findRowIndexes("extDaten", "AutoStat");
                //Lesen der Automationsstationen
                foreach (int row in indices)
                {
                    string strIdHw = tab_Hw_Modell.getItem("idHW", row);
                    string strNameKn = tab_Hw_Modell.getItem("nameKnoten", row);
                    // GpConvert.ToUInt parses the idHW text to the same number that devices store
                    // in IdAS.
                    uint uiIdAs = GpConvert.ToUInt(strIdHw);
                    Automationsstation newAS = new Automationsstation(strNameKn, uiIdAs);
                    as_Liste.Add(newAS);
                }

                TurboDataTableGP tab_Geraete = m_tds.getTable("TabHardwareGeraete");

                int rows = tab_Geraete.rowCount;
                // Damit später die Modbusgeräte richtig zugeordnet werden können, fangen wir hier mit den ZG
                for (int row = 0; row < rows; row++)
                {
                    string strIdHw = tab_Geraete.getItem("idHW", row);
                    uint idHW = GpConvert.ToUInt(strIdHw);
                    string strNameHW = tab_Geraete.getItem("nameHW", row);

                    // Device table rows without a loaded device are skipped, so the device table
                    // and Geraete may differ without failing.
                    if (Geraete[idHW] == null) continue;

                    XML_Geraet geraet = Geraete[idHW].m_Geraet;

                    if (geraet is XML_Zentralgeraet)
                    {
                        XML_Zentralgeraet zg = (XML_Zentralgeraet)geraet;

                        // CPUs are placed before IO and Modbus devices, so each station's
                        // Zentralgeraet is initialized before other devices are attached to it.
                        Automationsstation as1 = as_Liste.FindId(zg.IdAS) as Automationsstation;
                        // Ist kein Modbusgerät angeschlossen ist die ID <= 0, Wird dann mit der des ZG überschrieben und ist nicht eindeutig.
                        if (as1 == null)
                        {
                            // If IdAS names no station, the plan path of the device is used
                            // instead.
                            as1 = FindASByHwId(zg.IdGeraet);
                        }

                        if (as1 != null)
                        {
                            // The CPU's IdAS is set to the station found, so later lookups by IdAS
                            // reach the same station.
                            as1.Zentralgeraet.InitGeraet(zg);
                            zg.IdAS = as1.IdAS;
                        }
                    }
                }

                //Jetzt die restlichen Geräte lesen
                for (int row = 0; row < rows; row++)
                {
                    uint idHW = tab_Geraete.getItemUInt("idHW", row);
                    string strNameHW = tab_Geraete.getItem("nameHW", row);

                    if (Geraete[idHW] == null) continue;

                    XML_Geraet geraet = Geraete[idHW].m_Geraet;

                    // Only IO and Modbus devices are attached; other device kinds are looked up
                    // but not added to any station.
                    if (!(geraet is XML_Zentralgeraet))
                    {
                        uint uiAs = geraet.IdAS;

                        Automationsstation as1 = as_Liste.FindId(uiAs) as Automationsstation;
                        if (as1 == null)
                        {
                            as1 = FindASByHwId(geraet.IdGeraet);
                        }

                        // IO devices are placed under the CPU by their LogAdr parsed as a number;
                        // devices with no station found are left out.
                        if (geraet is XML_IoGeraet)
                        {
                            XML_IoGeraet ioger = (XML_IoGeraet)geraet;
                            uint ui_LogAdr = GpConvert.ToUInt(ioger.LogAdr);
                            if (as1 != null)
                                as1.Zentralgeraet.SetUst(ioger, ui_LogAdr);
                        }
                        else if (geraet is XML_ModbusGeraet)
                        {
                            XML_ModbusGeraet modbus = (XML_ModbusGeraet)geraet;
                            if (as1 != null)
                                as1.Zentralgeraet.AddMod(modbus);
                        }
                    }

                }
            }
            catch (SystemException e1)
            {
                // The message is read but not reported; the station list stays as far as it was
                // built.
                string txt = e1.Message;
            }
        }

        /// <summary>
        /// Builds a map from PIO ID to channel over all devices and installs it as XML_EA.eaTab. A
        /// duplicate PIO throws from Hashtable.Add, is logged and rethrown; eaTab is only assigned
        /// after the loop, so it keeps its previous map in that case.
        /// </summary>
        public void RebuildEaListe()
        {
            Hashtable tabEa = new Hashtable();

            List<uint> ids = Geraete.GetIdList();
            foreach (uint id in ids)
            {
                HwGeraeteItem gerItm = Geraete[id];
                foreach (XML_EA item in gerItm.m_Geraet.EaListe)
                {
                    try
                    {
                        // The channel's PIO is the key, so two channels with the same PIO stop the
                        // rebuild.
                        tabEa.Add(item.PIO, item);
                    }
                    catch (Exception e)
                    {
                        GPException gpe = GPException.CastException(e);
                        SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpe);
                        throw gpe;
                    }
                }
            }

            // The new map replaces the old one as a whole.
            XML_EA.eaTab = tabEa;
        }

        /// <summary>
        /// Empties the device list, unloads the Modbus library and notifies subscribers when the
        /// unload reports true.
        /// </summary>
        public void ReleaseHwGeraete()
        {
            GProTraceMsg.Debug.Send("Anlage schliessen - Geräteliste löschen");

            m_Geraete.Clear();
            CSaHwBibliothek hwLib = Daten.HwLibrary;
            // The same ModbusProLibLoaded hint is raised after an unload as after a load;
            // subscribers must check the library state themselves.
            bool bModbus = CSaHwBibliothek.UnloadModbusPro(hwLib);
            if (bModbus)
                Globals.GrafProMessenger.RaiseSyncNotify(null, new SaPlugInEventArgs(EventHint.ModbusProLibLoaded, null));
        }

        #region Hardware - Hierarchieeditor
        /// <summary>
        /// Builds a new hardware tree. The root has ID 0 and the Anlage name, the plan nodes of the
        /// hardware model hang below it, and each device sits under its plan node. Returns true in
        /// every case.
        /// </summary>
        public bool RebuildHwTreeEx()
        {
            GProTraceMsg.Debug.Send("RebuildHwTreeEx");

            // Globals.HwRoot is set to null before the new tree is built.
            Globals.HwRoot = null;
            m_HwNode = new HwNode(0, m_oAnlage.Name);
            Globals.HwRoot = m_HwNode;

            // Items come in sorted tree order, which must place every parent before its children,
            // since a node is attached only if its parent is already in the tree.
            ArrayList listHw = HW.SortTreePosList();

            foreach (HwModellItem itm in listHw)
            {
                int row = itm.LfdNrInTree;
                string path = itm.Pfad;
                // The last path segment is the parent's ID; for example, a Pfad of "0-12-23"
                // attaches the node under node 23.
                string[] aPath = path.Split('-');

                int len = aPath.Length;

                // A parent ID of 0 puts the node directly under the root.
                uint Parent = GpConvert.ToUInt(aPath[len - 1]);
                HwNode nodeParent = null;
                HwNode thisItem = new HwNode((uint)itm.ID, itm.Name, itm.TypeKnoten.ToString());
                thisItem.ExtDaten = itm.extDaten;

                if (Parent == 0)
                {
                    nodeParent = m_HwNode;
                }
                else
                {
                    nodeParent = m_HwNode.FindId(Parent);
                }
                // A node whose parent is not found is dropped, and with it any children that would
                // hang below it.
                if (nodeParent != null)
                    nodeParent.Nodes.Add(thisItem);
            }

            // Devices are attached after all plan nodes exist, under the node with their ID_Plan;
            // devices whose plan node is missing do not appear in the tree.
            foreach (HwGeraeteItem itm in m_Geraete)
            {
                uint idHw = itm.ID;
                int iPlanId = itm.ID_Plan;
                HwNode hwNode = m_HwNode.FindId(iPlanId);

                if (hwNode != null)
                {
                    string ext = string.Empty;
                    // The node type letter comes from the device kind, in the order central device
                    // Z, IO device U, operating device B, Modbus device M; other kinds get an
                    // empty text.
                    if (itm.m_Geraet.IsZentralgeraet) ext = "Z";
                    else if (itm.m_Geraet.IsIoGeraet) ext = "U";
                    else if (itm.m_Geraet.IsBedienGeraet) ext = "B";
                    else if (itm.m_Geraet is XML_ModbusGeraet) ext = "M";

                    HwNode node = new HwNode((uint)idHw, itm.Name, ext);
                    // Tag holds the device object, so tree consumers reach the device directly.
                    node.Tag = itm.m_Geraet;
                    hwNode.Add(node);
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Sucht die AS die zum Geraet gehört (ist evtl. nach MBS Bibliothek einfach).
        /// </summary>
        /// <param name="idHW"></param>
        /// <returns></returns>
        private Automationsstation FindASByHwId(uint idHW)
        {
            // Walks from the device's row through its idPlan to the plan node's Pfad and returns
            // the first station found among the path's IDs, going left to right. Returns null when
            // a row or plan node is missing or no path ID is a station.
            TurboDataTableGP tab_Geraete = m_tds.getTable("TabHardwareGeraete");
            int row = tab_Geraete.findRowIndex("idHW", GpConvert.ToHex(idHW));
            if (row < 0) return null;

            string tmpPlanId = tab_Geraete.getItem("idPlan", row);

            // An idPlan of 0 or less means the device has no plan position, so no station can be
            // derived.
            int iPlanId = GpConvert.ToInt(tmpPlanId);
            if (iPlanId <= 0) return null;

            TurboDataTableGP tab_Modell = m_tds.getTable("TabHardwareModellDaten");
            // The raw idPlan text is matched against the model's idHW cells; both are written in
            // ToHex form by SaveHardwaremodell.
            row = tab_Modell.findRowIndex("idHW", tmpPlanId);
            if (row < 0) return null;

            string path = tab_Modell.getItem("Pfad", row);
            string[] a_path = null;
            a_path = path.Split('-');
            int len = path.Length;

            Automationsstationen as_Liste = Globals.AS_Liste as Automationsstationen;

            // With a Pfad of "0-12-23", 0 is skipped, then 12 and 23 are tried in that order, so
            // the outermost station on the path wins.
            foreach (string str_ID in a_path)
            {
                uint new_id = GpConvert.ToUInt(str_ID);
                // ID 0 stands for the root and is never a station.
                if (new_id == 0) continue;
                Automationsstation as1 = as_Liste.FindId(new_id);
                if (as1 != null) return as1;
            }

            return null;

        }

        #region "HILFSFUNKTIONEN"

        /// <summary>
        /// Returns true when SaveHWToDB completes; any exception is logged and rethrown rather than
        /// reported through the return value.
        /// </summary>
        public bool SaveToDB()
        {
            try
            {
                SaveHWToDB();
                return true;
            }
            catch (Exception e)
            {
                GPException gpe = GPException.CastException(e);
                SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpe);
                throw gpe;
            }
        }

        /// <summary>
        /// Hilft einen Pfad wie 12-2-23 zu finden
        /// </summary>
        /// <returns></returns>
        public string FullPathFromPlanID(uint iIdHw) { return FullPathFromPlanID((int)iIdHw); }
        /// <summary>
        /// Builds a display path from the Anlage name and the names of the plan nodes in the item's
        /// ArrayIDs, all joined by the Anlage's Trenner, and ends with the item's own name. IDs
        /// missing from the model are left out.
        /// </summary>
        public string FullPathFromPlanID(int iIdHw)
        {
            // CHECK receives the failure condition and a code: the model must be loaded and iIdHw
            // must exist in it.
            Func.CHECK(m_HW == null, 20043);
            HwModellItem item = m_HW[iIdHw];
            Func.CHECK(item == null, 20044, iIdHw);

            // Example: Anlage "P" with Trenner "." and two ancestor IDs resolving to "F1" and "R2"
            // gives "P.F1.R2." before the item name is appended.
            string strPath = m_oAnlage.Name + m_oAnlage.Trenner;
            int[] ids = item.ArrayIDs;
            // Each ID is resolved against m_HW; an ID that resolves to nothing adds neither a name
            // nor a separator.
            foreach (int i_id in ids)
            {
                HwModellItem modell = m_HW[i_id];
                if (modell != null)
                    strPath += modell.Name + m_oAnlage.Trenner;
            }

            // The item is read again by ID before its name is appended to finish the path.
            item = m_HW[iIdHw];
            strPath += item.Name;

            return strPath;

        }
        #endregion
        #region Hardware - Austausch der Geräte

        /// <summary>
        /// Deletes the plan entries and every device whose ID_Plan is a key of tabDelPlanId, after
        /// first collecting and announcing all assignments those devices take with them. Info
        /// objects of the same plan IDs are deleted last. Returns true in every case.
        /// </summary>
        public bool DeleteAllInPlanIdTab(Hashtable tabDelPlanId)
        {
            //Jetzt alle zugehörigen Zordnungen löschen
            HW.DeleteAllInPlanTable(tabDelPlanId);

            //Wichtig!:
            //Normalerweise enumeriert "foreach" die Liste, alle müssen dann im selben Thread sein. Interne Sperre!
            //Siehe http://msdn.microsoft.com/de-de/library/7kaz5kbx%28VS.80%29.aspx
            ArrayList itmsCpy = new ArrayList();
            foreach (HwGeraeteItem itm in m_Geraete)
                itmsCpy.Add(itm);

            //Die Prüfung nach ZP GM muss hier erfolgen, da sie die Datenpunkte prüft, welche noch vorhanden sind
            HelperDeleteHwZuordnung tabHwZo = new HelperDeleteHwZuordnung();
            // Devices are collected first and deleted after the notification, so subscribers still
            // find them while handling BeforeDeleteHwTreeItem.
            List<HwGeraeteItem> listGeraeteToDel = new List<HwGeraeteItem>();
            foreach (HwGeraeteItem item in itmsCpy)
            {
                // Keys are compared as boxed ints against ID_Plan, so keys stored as another
                // numeric type, such as uint, do not match.
                if (tabDelPlanId.ContainsKey(item.ID_Plan))
                {
                    AddToTabHwZuordnungs(tabHwZo, item, m_oAnlage);
                    listGeraeteToDel.Add(item);
                }
            }

            //Alle HwZuordnungen zusammen melden
            if (tabHwZo.Count > 0)
            {
                // One notification carries all collected assignments; nothing is raised when the
                // devices had none.
                SaSubHint globSubHint = ((tabHwZo != null) && (tabHwZo.Count > 0)) ? new SaSubHint(EventHint.DeleteHwZuordnung, 0, tabHwZo) : null;
                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.BeforeDeleteHwTreeItem, globSubHint));
            }

            // Each device is removed from the station list and from Geraete.
            foreach (HwGeraeteItem item in listGeraeteToDel)
            {
                Automationsstationen as_Liste = Globals.AS_Liste as Automationsstationen;
                if (as_Liste != null) as_Liste.DeleteItem((uint)item.ID);
                m_Geraete.DeleteItem((uint)item.ID);
            }

            //Jetzt Infoobjekte löschen z.B. AzKnoten
            m_oAnlage.INFO.DeleteAllInPlanTable(tabDelPlanId);
            return true;
        }

        /// <summary>
        /// True only when the hardware model is loaded and contains the ID.
        /// </summary>
        public bool IsHierarchieIdValid(int iId)
        {
            if (m_HW != null)
            {
                HwModellItem item = m_HW[iId];
                return (item != null);
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Prüft ob es noch doppelte Namen gibt.
        /// </summary>
        /// <param name="strSearchUniqueName"></param>
        /// <returns></returns>
        public uint FindUniqueName(string strSearchUniqueName)
        {
            // The name map is rebuilt on each call from all channels, so the result reflects the
            // current device state.
            Hashtable eaTable = GetEaNames();

            // Names are compared in upper case, so "Pump1" finds a channel named "PUMP1". The
            // result is that channel's PIO, or 0 when no channel has the name.
            object o = eaTable[strSearchUniqueName.ToUpper()];

            if (o != null)
            {
                uint dpktID = (uint)o;
                return dpktID;
            }

            return 0;
        }

        /// <summary>
        /// Prüft eine Liste von neuen Datenpunktnamen all ob sie schon vorhanden sind.
        /// </summary>
        /// <param name="srList"></param>
        /// <returns></returns>
        public uint FindUniqueName(SearchReplaceList srList)
        {
            // Marks each entry flagged Unique whose NewText already names a channel: Dupl_ID gets
            // that channel's PIO, otherwise 0. Returns the number of such collisions.
            Hashtable mapAllDataPointnames = GetEaNames();

            // With no named channels at all, the method returns 0 at once and leaves every Dupl_ID
            // unchanged.
            if (mapAllDataPointnames.Count == 0) return 0;
            uint dpktID = 0;
            foreach (SearchReplaceItem srItem in srList)
            {
                // Entries not flagged Unique are skipped and keep their previous Dupl_ID.
                if (!srItem.Unique) continue; //Der prüft nur die Einzigartigkeit

                object o = mapAllDataPointnames[srItem.NewText.ToUpper()];

                if (o != null)
                {
                    uint uiFoundId = (uint)o;
                    srItem.Dupl_ID = uiFoundId;
                    // Example: three Unique entries of which two name existing channels return 2.
                    dpktID++; //to count
                }
                else
                {
                    srItem.Dupl_ID = 0;
                }
            }
            return dpktID;
        }

        /// <summary>
        /// Maps each non-empty channel name in upper case to the channel's PIO. For duplicate names
        /// the first channel in GetIdList order wins, because later Add calls throw and are
        /// ignored.
        /// </summary>
        private Hashtable GetEaNames()
        {
            Hashtable tabEa = new Hashtable();

            List<uint> ids = Geraete.GetIdList();
            foreach (uint id in ids)
            {
                HwGeraeteItem gerItm = Geraete[id];
                foreach (XML_EA item in gerItm.m_Geraet.EaListe)
                {
                    try
                    {
                        // An exception from one channel, such as a duplicate key, skips only that
                        // channel.
                        if (item.Eigenname != "")
                            tabEa.Add(item.Eigenname.ToUpper(), item.PIO);
                    }
                    catch (SystemException)
                    {
                    }
                }
            }
            return tabEa;
        }

        /// <summary>
        /// Adds to the helper the IDs that deleting this device affects. For a CPU these are its
        /// BACnet objects and its station's schedules; then the FBs of its channels, or, for a
        /// Modbus device without channels, the linked data points. Returns false when the item or
        /// its device is null, and true otherwise.
        /// </summary>
        public static bool AddToTabHwZuordnungs(HelperDeleteHwZuordnung tabDelHwZo, HwGeraeteItem itemHw, Anlage oAnlage)
        {
            if (itemHw != null && itemHw != null)
                if (itemHw.Geraet != null)
                {
                    //Wenn es ein ZG ist dann müssen zusätzlich Zpgms und BACnet Objekte gelöscht werden
                    if (itemHw.Geraet.IsZentralgeraet)
                    {
                        XML_Zentralgeraet zg = (XML_Zentralgeraet)(itemHw.Geraet as XML_Zentralgeraet);
                        // The station number selects the schedules below.
                        uint id = zg.StationUInt;
                        if (oAnlage != null)
                        {
                            // Only a BACnet device with a nonzero ID contributes BACnet objects.
                            if (zg.BACnetDevice && zg.BACnetID != 0)
                            {
                                uint addressBook = 0;

                                List<IItemBACnetObject> listObjects = oAnlage.BACnet.GetListAllBACnetObjects();
                                // The first object whose IdBACnet equals the CPU's BACnet ID gives
                                // the device ID, and all objects of that device are then
                                // collected.
                                foreach(IItemBACnetObject i in listObjects)
                                {
                                    if(zg.BACnetID == i.IdBACnet)
                                    {
                                        addressBook = i.IdDevice;
                                        break;
                                    }
                                }
                                // If no object matches the CPU's BACnet ID, no BACnet entries are
                                // added.
                                if (addressBook != 0)
                                {
                                    foreach(IItemBACnetObject o in listObjects)
                                    {
                                        if (o.IdDevice == addressBook)
                                        {
                                            // Objects with IdGPro 0 are not added to TabBACnet,
                                            // while every object's BACnet ID goes into
                                            // TabBACnetMBS.
                                            if (o.IdGPro != 0)
                                            {
                                                if (!tabDelHwZo.TabBACnet.ContainsKey(o.IdGPro))
                                                    tabDelHwZo.TabBACnet.Add(o.IdGPro, null);
                                            }

                                            // The ContainsKey guards keep each ID once, even when
                                            // several devices are collected into the same helper.
                                            if (!tabDelHwZo.TabBACnetMBS.ContainsKey(o.IdBACnet))
                                                tabDelHwZo.TabBACnetMBS.Add(o.IdBACnet, null);
                                        }
                                    }
                                }
                            }
                            // Schedule keys are cast to uint for TabZpgm, so the table must key
                            // its entries by uint.
                            Hashtable tabAllSchedule = oAnlage.FbCfg.Schedule.GetTabAllScheduleFromStation(id, false);
                            foreach (DictionaryEntry item in tabAllSchedule)
                            {
                                // The key is the schedule's PIO, stored once in TabZpgm.
                                uint idPIO = (uint)item.Key;
                                if (!tabDelHwZo.TabZpgm.ContainsKey(idPIO))
                                    tabDelHwZo.TabZpgm.Add(idPIO, null);
                            }
                        }
                    }

                    //Jetzt die Zuordung für EAs
                    if (itemHw.Geraet.EaListe.Count > 0)
                    {

                        // Only channels connected to an FB (FB not 0) add an entry.
                        XML_EAList eaList = itemHw.Geraet.EaListe;
                        foreach (XML_EA eaItem in eaList)
                        {
                            if (eaItem != null && eaItem.FB != 0)
                            {
                                if (!tabDelHwZo.TabEaAndModbus.ContainsKey(eaItem.FB))
                                    tabDelHwZo.TabEaAndModbus.Add(eaItem.FB, null);
                            }
                        }
                    }
                    //Jetzt die Zuordung für modbus
                    else if (itemHw.Geraet is XML_ModbusGeraet)
                    {
                        // Only devices without channels reach this branch, so a Modbus device with
                        // channels adds only its channel FBs.
                        List<XML_ModbusGeraet> tmpListModbusDev = new List<XML_ModbusGeraet>();
                        tmpListModbusDev.Add((XML_ModbusGeraet)itemHw.Geraet);

                        // The lookup takes a list, and this one holds only the current device.
                        List<ModbusDpkt> modbusDpktListe = SaHwTabUtils.ModbusListeLinkedDp(tmpListModbusDev);
                        foreach (ModbusDpkt dpktItem in modbusDpktListe)
                        {
                            // Points without a link (IDLink 0) are skipped.
                            if (dpktItem != null && dpktItem.IDLink != 0)
                            {
                                if (!tabDelHwZo.TabEaAndModbus.ContainsKey(dpktItem.IDLink))
                                    tabDelHwZo.TabEaAndModbus.Add(dpktItem.IDLink, null);
                            }
                        }

                    }

                    // Returns true once the device's assignments are collected, whatever was
                    // found.
                    return true;
                }

            return false;
        }

        /// <summary>
        /// Konsistenzprüfung in der Hardware
        /// </summary>
        public void DataConsistencyCheck(List<CheckGroup> listGroup, SaPluginInterface.IDpInfo dpInfo)
        {
            ((SaPluginInterface.IAppFormFunc)Globals.AppForm).SetProgressBar(0);
            // Runs three checks, each adding its group to listGroup only when it produced items:
            // Modbus devices missing their check data point, channels not connected to an FB but
            // named or commented, and per-station Modbus configuration checks. The progress bar is
            // set to 0 before and to 100 after, with short pauses.
            System.Threading.Thread.Sleep(100);
            #region Prüfung der fehlenden CFG Dateien
            // grpCheckSlave is created lazily, so a project with no findings adds no group for
            // this check.
            CheckGroup grpCheckSlave = null;
            foreach (HwGeraeteItem idlItem in this.Geraete)
            {
                if (!idlItem.Geraet.IsModbus) continue;

                uint uiId = idlItem.ID;
                XML_ModbusGeraet mb = (XML_ModbusGeraet)idlItem.Geraet;
                // A Modbus device whose CheckDpReg has no data point in its template gets a
                // warning.
                ModbusDpkt mbDpSlave = SaHwTabUtils.FindDpktInTemplate(mb, mb.CheckDpReg);
                if (mbDpSlave == null)
                {
                    if (grpCheckSlave == null) grpCheckSlave = new CheckGroup("DataConsistencyCheck.GroupModbusCheckDpkt");

                    string strText = LangUtils.Translate("DataConsistencyCheck.GroupModbusCheckDpktDetails1", mb.CheckDpReg.ToString());

                    //Wenn die ZG verwendet wird, dann anzeigen
                    HwGeraeteItem hwItmCpu = this.Geraete[mb.CpuID];
                    // The owning CPU is found by the device's CpuID and cast to read its station
                    // text for the message.
                    XML_Zentralgeraet xmlCpu = (XML_Zentralgeraet)hwItmCpu.Geraet;
                    string strCpuStationNr = xmlCpu.Station;
                    //Baue den Text
                    strText += LangUtils.Translate("DataConsistencyCheck.GroupModbusCheckDpktDetails2", strCpuStationNr, mb.Name, mb.StationsNr);

                    CheckItem ci = new CheckItem(CheckTyp.Warning, strText);
                    ci.ID = mb.IdGeraet;
                    ci.Do = WhatCanIDo.e_DoubleClick;
                    grpCheckSlave.Add(ci);
                }
            }
            // The group is added after all devices are examined, so it appears once with all its
            // items.
            if (grpCheckSlave != null) listGroup.Add(grpCheckSlave);
            #endregion

            #region Prüfung der unbenutzen EAs
            // The variable is reused for the second check's group.
            grpCheckSlave = null;
            List<XML_EA> listEaWithComment = new List<XML_EA>();
            List<XML_EA> listEaProject = new List<XML_EA>();

            // Only channels not connected to an FB (FB 0) qualify. A non-blank Eigenname puts a
            // channel in the project list; otherwise a non-blank Kommentar puts it in the comment
            // list.
            IDictionaryEnumerator ide = SaHwTabUtils.EaTable.GetEnumerator();
            while (ide.MoveNext())
            {
                XML_EA item = ide.Value as XML_EA;
                // Non-XML_EA values in the table are skipped by the "as" cast.
                if (item != null && item.FB == 0)
                {
                    if (item.Eigenname.Trim().Length > 0)
                        listEaProject.Add(item);
                    else if (item.Kommentar.Trim().Length > 0)
                        listEaWithComment.Add(item);
                }
            }
            // Commented channels are listed before named ones, each list sorted by station,
            // logical address and channel. SortById is turned off so this order stays.
            if (listEaProject.Count + listEaWithComment.Count > 0)
            {
                if (grpCheckSlave == null) grpCheckSlave = new CheckGroup("DataConsistencyCheck.GroupEACheck");
                grpCheckSlave.SortById = false;
                listEaWithComment.Sort(new ItemSortByEA());
                foreach (XML_EA item in listEaWithComment)
                {
                    // Example: station 3 with logical address 7 prints "03 / 07"; values of three
                    // or more digits print in full.
                    string strTemp = item.Parent.StationUInt.ToString("D2") + " / " + item.Parent.LogAdrUInt.ToString("D2");
                    string strText = LangUtils.Translate("DataConsistencyCheck.GroupEACheckDetails1", strTemp, item.Kanalnummer);
                    strText += " (" + item.FixName + " = " + item.Kommentar + ")";
                    CheckItem ci = new CheckItem(CheckTyp.Info, strText);
                    ci.ID = item.Id;
                    ci.Do = WhatCanIDo.e_DoubleClick;
                    grpCheckSlave.Add(ci);
                }

                listEaProject.Sort(new ItemSortByEA());
                foreach (XML_EA item in listEaProject)
                {
                    string strTemp = item.Parent.StationUInt.ToString("D2") + " / " + item.Parent.LogAdrUInt.ToString("D2");
                    string strText = LangUtils.Translate("DataConsistencyCheck.GroupEACheckDetails2", strTemp, item.Kanalnummer);
                    strText += " (" + item.FixName + " = " + item.Eigenname;
                    // The comment is appended only when it is non-blank and differs from the name,
                    // so a channel whose comment repeats its name shows the name once.
                    if (item.Kommentar.Trim().Length > 0 && item.Kommentar != item.Eigenname)
                    {
                        strText += " - " + item.Kommentar;
                    }
                    strText += ")";
                    CheckItem ci = new CheckItem(CheckTyp.Info, strText);
                    ci.ID = item.Id;
                    ci.Do = WhatCanIDo.e_DoubleClick;
                    grpCheckSlave.Add(ci);

                }
                if (grpCheckSlave != null) listGroup.Add(grpCheckSlave);
            }
            #endregion

#region Prüfung auf modbuszuordnung in den ZG
            // Each station's CPU gets four checks, and all of them write into the one group named
            // by CHECK_GROUP_MODBUS_DEVICES.
            Automationsstationen asList = Globals.AS_Liste as Automationsstationen;

            // The loop assumes Globals.AS_Liste is an Automationsstationen, as RebuildAsListe
            // builds it.
            foreach(Automationsstation asStation in asList)
            {
                CheckModbusDeviceTimeSync(asStation.Zentralgeraet, listGroup);
                CheckCPUModbusExtensions(asStation.Zentralgeraet, listGroup);
                CheckModbusRTUDeviceFrameSaving(asStation.Zentralgeraet, listGroup);
                CheckDpModbusSlaveDevice(asStation.Zentralgeraet, listGroup);
            }
#endregion
            ((SaPluginInterface.IAppFormFunc)Globals.AppForm).SetProgressBar(100);
            System.Threading.Thread.Sleep(200);
            ((SaPluginInterface.IAppFormFunc)Globals.AppForm).ResetProgressBar();
        }
#region Modbus checks
#region Extension_checks
        /// <summary>
        /// Adds an info item for each device that forbids time sync (UhrzeitsyncErlauben "0") on a
        /// side where the CPU broadcasts sync. RTU devices (Zuordnung "0") are checked against the
        /// RTU master; TCP devices (Zuordnung "1") against the TCP client. CPUs without a Modbus
        /// extension are skipped.
        /// </summary>
        private void CheckModbusDeviceTimeSync(Zentralgeraet centralDevice, List<CheckGroup> listGroup)
        {
            if (centralDevice.Cpu == null) return;

            ModbusExtension modExt = ((XML_Geraet)centralDevice.Cpu).m_oModbusExt;
            if (modExt == null) return;

            bool bIsPropertyActive;
            bool alreadyExists;
            bool bAdded = false;

            // The shared group is reused if an earlier check already added it; alreadyExists
            // prevents adding it twice.
            CheckGroup grp = GetModbusDeviceCheckGroup(listGroup, out alreadyExists);

            //Check only RTU if it is activ. We don't know how the modbus device is attached to CPU
            if ((IsRTUMasterActive(modExt, "sycBroadcast", out bIsPropertyActive)
                && bIsPropertyActive)
                || (IsTCPClientActive(modExt, "sycBroadcast", out bIsPropertyActive)
                && bIsPropertyActive))
            {
                //Checking devices of the station
                foreach (XML_ModbusGeraet dev in centralDevice.ModbusGeraete)
                {
                    // Devices without the UhrzeitsyncErlauben property are not checked.
                    if (dev.Eigenschaften["UhrzeitsyncErlauben"] != null)
                    {
                        string strPropertyWert = dev.Eigenschaften["UhrzeitsyncErlauben"].Wert;

                        // A device is reported only if its own link type matches a side with sync
                        // active: with only the RTU master broadcasting, a TCP device that forbids
                        // sync is not reported.
                        if ((strPropertyWert.Equals("0") && IsRTUMasterActive(modExt, "sycBroadcast", out bIsPropertyActive)
                        && bIsPropertyActive
                        && IsModbusDeviceTypeOfRTU(dev))
                        || (strPropertyWert.Equals("0") && IsTCPClientActive(modExt, "sycBroadcast", out bIsPropertyActive)
                        && bIsPropertyActive
                        && IsModbusDeviceTypeOfTCP(dev)))
                        {

                            AddCheckItem(listGroup, grp, "DataConsistencyCheck.GroupModbusCheckAllowTimeSync", dev.Name.ToString(),
                                ((XML_Geraet)centralDevice.Cpu).IdGeraet, this.Geraete[((XML_Geraet)centralDevice.Cpu).IdGeraet].ID_Plan, ref bAdded);
                        }
                    }
                }

                // The group is added only when this call added an item and the group is not yet in
                // the list.
                if (bAdded && !alreadyExists)
                    listGroup.Add(grp);
            }
        }

        /// <summary>
        /// Checks one CPU's Modbus roles against the devices assigned to it. It reports duplicate
        /// or zero RTU station numbers, slave addresses of 0 or less for the RTU slave and TCP
        /// server, and missing, redundant or gateway device setups for each role combination. CPUs
        /// without an extension are skipped.
        /// </summary>
        private void CheckCPUModbusExtensions(Zentralgeraet centralDevice, List<CheckGroup> listGroup)
        {
            if (centralDevice.Cpu == null)
                return;

            ModbusExtension modExt = ((XML_Geraet)centralDevice.Cpu).m_oModbusExt;
            if (modExt == null) return;
            bool alreadyExists;
            CheckGroup grp = GetModbusDeviceCheckGroup(listGroup, out alreadyExists);
            bool propIsActive;
            bool forcedWarn = false;

            // The CPU's entry in Geraete supplies the plan ID used for the message path; a CPU
            // missing from Geraete throws here.
            HwGeraeteItem cpuItm = this.Geraete[((XML_Geraet)centralDevice.Cpu).IdGeraet];
            // RTU station numbers must be distinct and nonzero, including the CPU's own first
            // slave station.
            if (!IsStationIDUnique(centralDevice))
            {
                AddCheckItem(listGroup, grp, "DataConsistencyCheck.GroupModbusRTUDeviceNotUnique", "",
                         ((XML_Geraet)centralDevice.Cpu).IdGeraet, cpuItm.ID_Plan, ref forcedWarn);
            }
            // The Modbus_RTU_Slave configuration is found by name, and a SlaveAdr of 0 or less
            // produces an error item.
            if (IsRTUSlaveActive(modExt))
            {
                //Check if modbus address is 0
                ModbusExtension.Configuration.Item itmConfig =
                   modExt.Configurations.ListConfigurations.Find(x => x.Name == "Modbus_RTU_Slave");

                if (itmConfig != null)
                {
                    SaProperty slaveAdr = itmConfig.ListItemAttribute.Find("SlaveAdr");
                    if (slaveAdr != null)
                    {
                        // Trimmed text such as " 0 " converts to 0 and is reported.
                        int iSlaveAddress = GpConvert.ToInt(slaveAdr.Wert.Trim());
                        if (iSlaveAddress <= 0)
                        {
                            AddCheckItemErr(listGroup, grp, "DataConsistencyCheck.GroupModbusRTUSlaveDevice_Invalid_ModbusAdr", "",
                               ((XML_Geraet)centralDevice.Cpu).IdGeraet, cpuItm.ID_Plan);
                            forcedWarn = true;
                        }
                    }
                }
            }
            // Same address check for the Modbus_TCP_Server configuration.
            if (IsTCPCServerActive(modExt))
            {
                //Check if modbus address is 0
                ModbusExtension.Configuration.Item itmConfig =
                   modExt.Configurations.ListConfigurations.Find(x => x.Name == "Modbus_TCP_Server");

                if (itmConfig != null)
                {
                    SaProperty slaveAdr = itmConfig.ListItemAttribute.Find("SlaveAdr");
                    if (slaveAdr != null)
                    {
                        int iSlaveAddress = GpConvert.ToInt(slaveAdr.Wert.Trim());
                        if (iSlaveAddress <= 0)
                        {
                            AddCheckItemErr(listGroup, grp, "DataConsistencyCheck.GroupModbusTCPServerDevice_Invalid_ModbusAdr", "",
                               ((XML_Geraet)centralDevice.Cpu).IdGeraet, cpuItm.ID_Plan);
                            forcedWarn = true;
                        }
                    }
                }
            }

            // RTU chain, first match wins: master and TCP server checks both device kinds through
            // CheckCPURole(true); master alone needs RTU devices; slave with TCP client goes to
            // CheckCPURole(false); slave alone must have no RTU devices; with neither role, RTU
            // devices mean the extension is missing.
            if (IsRTUMasterActive(modExt, "", out propIsActive)
                && IsTCPCServerActive(modExt))
            {
                CheckCPURole(true, centralDevice, cpuItm, listGroup, grp, ref forcedWarn);
            }
            else if (IsRTUMasterActive(modExt, "", out propIsActive))
            {
                // Master only: no device with Zuordnung "0" means nothing is attached for the
                // master to poll.
                if (!HasProjectModbusDevices(centralDevice.ModbusGeraete, true))
                {
                    AddCheckItem(listGroup, grp, "DataConsistencyCheck.GroupModbusRTUDeviceMissing", "",
                        ((XML_Geraet)centralDevice.Cpu).IdGeraet, cpuItm.ID_Plan, ref forcedWarn);
                }
            }
            else if (IsRTUSlaveActive(modExt) && IsTCPClientActive(modExt, "", out propIsActive))
            {
                CheckCPURole(false, centralDevice, cpuItm, listGroup, grp, ref forcedWarn);
            }
            else if (IsRTUSlaveActive(modExt))
            {
                // Slave only: RTU devices assigned to this CPU are reported as redundant.
                if (HasProjectModbusDevices(centralDevice.ModbusGeraete, true))
                {
                    AddCheckItem(listGroup, grp, "DataConsistencyCheck.GroupModbusRTUDeviceRedundant", "",
                        ((XML_Geraet)centralDevice.Cpu).IdGeraet, cpuItm.ID_Plan, ref forcedWarn);
                }
            }
            else if (!IsRTUMasterActive(modExt, "", out propIsActive) &&
                !IsRTUSlaveActive(modExt))
            {
                // No RTU role but RTU devices assigned: the RTU part of the extension is reported
                // as missing.
                if (HasProjectModbusDevices(centralDevice.ModbusGeraete, true))
                {
                    AddCheckItem(listGroup, grp, "DataConsistencyCheck.GroupModbusCPU_RTU_EXT_Missing", "",
                        ((XML_Geraet)centralDevice.Cpu).IdGeraet, cpuItm.ID_Plan, ref forcedWarn);
                }
            }

            // TCP chain: client without RTU slave needs TCP devices; server without RTU master
            // must have none; with neither TCP role, TCP devices mean the extension is missing.
            // Example: Using with RTU master and TCP server matches no branch here, so only
            // CheckCPURole's findings apply.
            if (IsTCPClientActive(modExt, "", out propIsActive)
                && !IsRTUSlaveActive(modExt))
            {
                if (!HasProjectModbusDevices(centralDevice.ModbusGeraete, false))
                {
                    AddCheckItem(listGroup, grp, "DataConsistencyCheck.GroupModbusTCPDeviceMissing", "",
                        ((XML_Geraet)centralDevice.Cpu).IdGeraet, cpuItm.ID_Plan, ref forcedWarn);
                }
            }
            else if (IsTCPCServerActive(modExt) && !IsRTUMasterActive(modExt, "", out propIsActive))
            {

                // Server without RTU master: TCP devices (Zuordnung "1") are reported as
                // redundant.
                if (HasProjectModbusDevices(centralDevice.ModbusGeraete, false))
                {
                    AddCheckItem(listGroup, grp, "DataConsistencyCheck.GroupModbusTCPDeviceRedundant", "",
                        ((XML_Geraet)centralDevice.Cpu).IdGeraet, cpuItm.ID_Plan, ref forcedWarn);
                }

            }
            else if (!IsTCPCServerActive(modExt) && !IsTCPClientActive(modExt, "", out propIsActive))
            {
                // Neither TCP role but TCP devices assigned: the TCP part of the extension is
                // reported as missing.
                if (HasProjectModbusDevices(centralDevice.ModbusGeraete, false))
                {
                    AddCheckItem(listGroup, grp, "DataConsistencyCheck.GroupModbusCPU_TCP_EXT_Missing", "",
                        ((XML_Geraet)centralDevice.Cpu).IdGeraet, cpuItm.ID_Plan, ref forcedWarn);
                }
            }

            // forcedWarn becomes true for every item added above, whether info or error.
            if (forcedWarn && !alreadyExists)
                listGroup.Add(grp);
        }



        /// <summary>
        /// Adds an info item for each RTU device that forbids frame saving (FramesicherungErlauben
        /// "0") while the RTU master has EnableFrame on. CPUs without an extension are skipped, and
        /// the group is added only for new findings.
        /// </summary>
        private void CheckModbusRTUDeviceFrameSaving(Zentralgeraet centralDevice, List<CheckGroup> listGroup)
        {
            if (centralDevice.Cpu == null) return;

            ModbusExtension modExt = ((XML_Geraet)centralDevice.Cpu).m_oModbusExt;
            if (modExt == null) return;

            bool bIsPropertyActive;
            bool alreadyExists;
            bool bAdded = false;

            CheckGroup grp = GetModbusDeviceCheckGroup(listGroup, out alreadyExists);

            // Without an active RTU master with EnableFrame set, no device is examined.
            if (IsRTUMasterActive(modExt, "EnableFrame", out bIsPropertyActive) && bIsPropertyActive)
            {
                //Checking devices of the station
                foreach (XML_ModbusGeraet dev in centralDevice.ModbusGeraete)
                {
                    if (dev.Eigenschaften["FramesicherungErlauben"] != null)
                    {
                        string strPropertyWert = dev.Eigenschaften["FramesicherungErlauben"].Wert;

                        // TCP devices are not reported even if they forbid frame saving, because
                        // only RTU devices are checked.
                        if (strPropertyWert.Equals("0") && IsRTUMasterActive(modExt, "EnableFrame", out bIsPropertyActive) && bIsPropertyActive
                            && IsModbusDeviceTypeOfRTU(dev))
                        {
                            AddCheckItem(listGroup, grp, "DataConsistencyCheck.GroupModbusCheckAllowFrameSaving", dev.Name.ToString(),
                                 ((XML_Geraet)centralDevice.Cpu).IdGeraet, this.Geraete[((XML_Geraet)centralDevice.Cpu).IdGeraet].ID_Plan, ref bAdded);
                        }
                    }
                }

                if (bAdded && !alreadyExists)
                    listGroup.Add(grp);
            }
        }
        /// <summary>
        /// Returns true when Using has Modbus_RTU_Master. The out flag is then true if the named
        /// attribute in configuration 0 is "1" or "true", ignoring case. Callers that need only the
        /// role pass an empty name and ignore the flag.
        /// </summary>
        private bool IsRTUMasterActive(ModbusExtension modbusExtension, string strPropertyTocheck, out bool bIsPropertyActive)
        {
            bIsPropertyActive = false;

            if (modbusExtension.Using.ContainsKey("Modbus_RTU_Master"))
            {
                // The RTU master settings are read from index 0 of the configuration list.
                ModbusExtension.Configuration.Item itmConfig =
                    modbusExtension.Configurations.ListConfigurations[0];

                // A missing attribute leaves the flag false while the role still counts as active.
                if (itmConfig.ListItemAttribute[strPropertyTocheck] != null)
                {
                    if (itmConfig.ListItemAttribute[strPropertyTocheck].Wert == "1"
                        || itmConfig.ListItemAttribute[strPropertyTocheck].Wert.Equals("true", StringComparison.OrdinalIgnoreCase))
                    {
                        bIsPropertyActive = true;
                    }
                }
                // The return value reflects only the Using key; the attribute value reaches the
                // caller through the out flag.
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when Using has the key Modbus_RTU_Slave; no configuration value is checked.
        /// </summary>
        private bool IsRTUSlaveActive(ModbusExtension modbusExtension)
        {
            if (modbusExtension.Using.ContainsKey("Modbus_RTU_Slave"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when Using has the key Modbus_TCP_Server; no configuration value is checked.
        /// </summary>
        private bool IsTCPCServerActive(ModbusExtension modbusExtension)
        {
            if (modbusExtension.Using.ContainsKey("Modbus_TCP_Server"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same as IsRTUMasterActive for the Modbus_TCP_Client key, reading the attribute from
        /// index 2 of the configuration list.
        /// </summary>
        private bool IsTCPClientActive(ModbusExtension modbusExtension, string strPropertyTocheck, out bool bIsPropertyActive)
        {
            bIsPropertyActive = false;

            if (modbusExtension.Using.ContainsKey("Modbus_TCP_Client"))
            {
                // The TCP client settings are read from index 2, whichever configuration is stored
                // there.
                ModbusExtension.Configuration.Item itmConfig =
                    modbusExtension.Configurations.ListConfigurations[2];

                if (itmConfig.ListItemAttribute[strPropertyTocheck] != null)
                {
                    if (itmConfig.ListItemAttribute[strPropertyTocheck].Wert == "1"
                        || itmConfig.ListItemAttribute[strPropertyTocheck].Wert.Equals("true", StringComparison.OrdinalIgnoreCase))
                    {
                        bIsPropertyActive = true;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when any device that reports IsModbus has Zuordnung "0" (asked with bModbusRTU
        /// true) or "1" (asked with false). Devices without a Zuordnung property are ignored.
        /// </summary>
        private bool HasProjectModbusDevices(ModbusGeraete modBusDevices, bool bModbusRTU)
        {
            // Zuordnung "0" marks an RTU device and "1" a TCP device, the same codes
            // IsModbusDeviceTypeOfRTU and IsModbusDeviceTypeOfTCP test.
            string strDeviceType = bModbusRTU ? "0" : "1";
            foreach (XML_ModbusGeraet dev in modBusDevices)
            {
                if (!dev.IsModbus)
                {
                    continue;
                }
                if (dev.Eigenschaften["Zuordnung"] != null)
                {
                    string strPropertyWert = dev.Eigenschaften["Zuordnung"].Wert;
                    if (strPropertyWert.Equals(strDeviceType))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only when Zuordnung exists and equals "0".
        /// </summary>
        private bool IsModbusDeviceTypeOfRTU(XML_ModbusGeraet modBusDevice)
        {
            if (modBusDevice.Eigenschaften["Zuordnung"] != null)
            {
                string strPropertyWert = modBusDevice.Eigenschaften["Zuordnung"].Wert;
                if (strPropertyWert.Equals("0"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when Zuordnung exists and equals "1".
        /// </summary>
        private bool IsModbusDeviceTypeOfTCP(XML_ModbusGeraet modBusDevice)
        {
            if (modBusDevice.Eigenschaften["Zuordnung"] != null)
            {
                string strPropertyWert = modBusDevice.Eigenschaften["Zuordnung"].Wert;
                if (strPropertyWert.Equals("1"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the shared Modbus group from listGroup if present (bCheckGroupAlreadyExists
        /// true), otherwise a new group that is not yet in the list. The caller adds it only if it
        /// produced items.
        /// </summary>
        private CheckGroup GetModbusDeviceCheckGroup(List<CheckGroup> listGroup, out bool bCheckGroupAlreadyExists)
        {
            bCheckGroupAlreadyExists = false;
            CheckGroup grpModbusDevices = TryGetCheckGroup(listGroup, AnlageHwCfg.CHECK_GROUP_MODBUS_DEVICES);

            if (grpModbusDevices == null)
                grpModbusDevices = new CheckGroup(CHECK_GROUP_MODBUS_DEVICES);
            else
                bCheckGroupAlreadyExists = true;
            return grpModbusDevices;
        }

        /// <summary>
        /// Collects RTU station numbers, starting with the CPU's first slave station if the list is
        /// not empty. It returns false at the first repeat or zero among RTU devices, and true
        /// otherwise. Example: slave station 1 with devices 2 and 3 is unique; devices 2 and 2, or
        /// a device with 1 or 0, are not.
        /// </summary>
        private bool IsStationIDUnique(Zentralgeraet centralCPU)
        {
            List<uint> listId = new List<uint>();
            // The extension is used without a null test; both callers return earlier when it is
            // null.
            if (((XML_Geraet)centralCPU.Cpu).m_oModbusExt.StationModbusSlave.Count > 0)
            {
                listId.Add((uint)((XML_Geraet)centralCPU.Cpu).m_oModbusExt.StationModbusSlave[0]);
            }

            foreach (XML_ModbusGeraet dev in centralCPU.ModbusGeraete)
            {
                if (!dev.IsModbus)
                {
                    continue;
                }

                // Only RTU devices (Zuordnung "0") take part, so TCP devices may share station
                // numbers.
                if (dev.Eigenschaften["Zuordnung"] != null
                    && dev.Eigenschaften["Zuordnung"].Wert.Equals("0", StringComparison.OrdinalIgnoreCase))
                {
                    // A zero station number fails the check just as a duplicate does.
                    if (listId.Contains(dev.StationsNrUInt))
                        return false;
                    else if (dev.StationsNrUInt != 0)
                        listId.Add(dev.StationsNrUInt);
                    else
                        return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Checks a CPU that has both an RTU role and a TCP role. With bIsTCPServer true (RTU
        /// master and TCP server) it needs RTU devices and reports TCP devices as gateway use. With
        /// false (RTU slave and TCP client) it needs TCP devices and reports RTU devices as gateway
        /// use.
        /// </summary>
        private void CheckCPURole(bool bIsTCPServer, Zentralgeraet centralDevice, HwGeraeteItem cpuItm,
            List<CheckGroup> listGroup, CheckGroup grpModbusDevices, ref bool bForceWarning)
        {

            // The option text "Modbus-TCP" or "Modbus-RTU" names the side whose devices the
            // gateway item reports.
            if (bIsTCPServer)
            {
                if (!HasProjectModbusDevices(centralDevice.ModbusGeraete, true))
                {
                    AddCheckItem(listGroup, grpModbusDevices, "DataConsistencyCheck.GroupModbusRTUDeviceMissing", "",
                        ((XML_Geraet)centralDevice.Cpu).IdGeraet, cpuItm.ID_Plan, ref bForceWarning);
                }
                if (HasProjectModbusDevices(centralDevice.ModbusGeraete, false))
                {
                    AddCheckItem(listGroup, grpModbusDevices, "DataConsistencyCheck.GroupModbusGatewayFunctionality", "Modbus-TCP",
                        ((XML_Geraet)centralDevice.Cpu).IdGeraet, cpuItm.ID_Plan, ref bForceWarning);

                }
            }
            else
            {

                if (!HasProjectModbusDevices(centralDevice.ModbusGeraete, false))
                {
                    AddCheckItem(listGroup, grpModbusDevices, "DataConsistencyCheck.GroupModbusTCPDeviceMissing", "",
                        ((XML_Geraet)centralDevice.Cpu).IdGeraet, cpuItm.ID_Plan, ref bForceWarning);
                }

                if (HasProjectModbusDevices(centralDevice.ModbusGeraete, true))
                {
                    AddCheckItem(listGroup, grpModbusDevices, "DataConsistencyCheck.GroupModbusGatewayFunctionality", "Modbus-RTU",
                        ((XML_Geraet)centralDevice.Cpu).IdGeraet, cpuItm.ID_Plan, ref bForceWarning);
                }
            }

        }

        /// <summary>
        /// Returns the first group whose GroupIdentifier equals the text, ignoring case, or null.
        /// </summary>
        private CheckGroup TryGetCheckGroup(List<CheckGroup> listGroup, string strCheckGroupTxt)
        {
            foreach (CheckGroup iGrp in listGroup)
            {
                if (iGrp.GroupIdentifier.Equals(strCheckGroupTxt, StringComparison.OrdinalIgnoreCase))
                    return iGrp;
            }
            return null;
        }

        /// <summary>
        /// Helper function to add a check message.
        /// </summary>
        /// <param name="listGroup"></param>
        /// <param name="grp"></param>
        /// <param name="strBlockErrText"></param>
        /// <param name="strOptionText"></param>
        /// <param name="uiCPUId"></param>
        /// <param name="iPlanId"></param>
        /// <param name="bForceWarning"></param>
        private void AddCheckItem(List<CheckGroup> listGroup, CheckGroup grp, string strBlockErrText,
            string strOptionText, uint uiCPUId, int iPlanId, ref bool bForceWarning)
        {
            // With a non-empty option text it goes before the device path among the translation
            // arguments; otherwise the path is the only argument.
            string strText = "";
            if (!string.IsNullOrEmpty(strOptionText))
                strText = LangUtils.Translate(strBlockErrText, strOptionText, this.FullPathFromPlanID(iPlanId));
            else
                strText = LangUtils.Translate(strBlockErrText, this.FullPathFromPlanID(iPlanId));

            CheckItem item = new CheckItem(CheckTyp.Info, strText);
            // Setting the flag tells the caller that the group now has an item and must be added
            // to the list.
            bForceWarning = true;
            item.Do = WhatCanIDo.e_DeviceConfigDialog;
            item.ID = uiCPUId;
            grp.Add(item);
        }

        /// <summary>
        /// Helper function to add a check error message.
        /// </summary>
        /// <param name="listGroup"></param>
        /// <param name="grp"></param>
        /// <param name="strBlockErrText"></param>
        /// <param name="strOptionText"></param>
        /// <param name="uiCPUId"></param>
        /// <param name="iPlanId"></param>
        private void AddCheckItemErr(List<CheckGroup> listGroup, CheckGroup grp, string strBlockErrText,
   string strOptionText, uint uiCPUId, int iPlanId)
        {
            // Same message format as AddCheckItem; the caller sets its own flag.
            string strText = "";
            if (!string.IsNullOrEmpty(strOptionText))
                strText = LangUtils.Translate(strBlockErrText, strOptionText, this.FullPathFromPlanID(iPlanId));
            else
                strText = LangUtils.Translate(strBlockErrText, this.FullPathFromPlanID(iPlanId));

            // The item is a Warning, whereas AddCheckItem creates Info items; both open the device
            // configuration dialog for the CPU.
            CheckItem item = new CheckItem(CheckTyp.Warning, strText);
            item.Do = WhatCanIDo.e_DeviceConfigDialog;
            item.ID = uiCPUId;
            grp.Add(item);
        }
        #endregion
#endregion
        /// <summary>
        /// Orders channels by owning device station, then logical address, then channel number, by
        /// comparing built strings.
        /// </summary>
        public class ItemSortByEA : IComparer<XML_EA>
        {
            int IComparer<XML_EA>.Compare(XML_EA x, XML_EA y)
            {
                // Station 3, logical address 1, channel 7 give "03 01 007". Because strings are
                // compared, a three-digit station such as 100 sorts before 20.
                string ex = x.Parent.StationUInt.ToString("D2") + " " + x.Parent.LogAdrUInt.ToString("D2");
                ex += " " + GpConvert.ToInt(x.Kanalnummer).ToString("D3");

                string ey = y.Parent.StationUInt.ToString("D2") + " " + y.Parent.LogAdrUInt.ToString("D2");
                ey += " " + GpConvert.ToInt(y.Kanalnummer).ToString("D3");

                // Plain string CompareTo decides the order, using the current culture's rules.
                return ex.CompareTo(ey);
            }
        }
    }
}
