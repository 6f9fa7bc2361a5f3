/*
 * Lets plugin dialogs and other plugins work with a BACnet object from the current project through
 * the plugin interfaces. Each instance wraps one object, usually a working copy, and most
 * properties and property-bag methods forward straight to it. The unit, range, text and
 * device-type lookups find the linked project object by IdGPro and branch on whether it is a
 * native BACnet object or an IfEaInfo item. Editing follows one sequence: create a working copy,
 * wrap it in a new container, show the modal dialog from the plugin DLL, and on Yes copy the
 * result back, store the project and raise a change notification.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Collections;

using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.TurboDataSet;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.Exception;

using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;


namespace IXRIRIO.GrafPro
{
    public partial class SaBACnetGrafProContainer : SaInterface.IBACnetGrafPro, SaInterface.IBACnetDeviceObject, SaInterface.IBACnetAnalogObject, SaInterface.IBACnetDpObject, SaInterface.IBACnetBinaerObject
    {
        /// <summary>
        /// Fixed connection IDs returned by InConnectionID and OutConnectionID; the Ethernet value
        /// serves both directions, the MSTP pair is split into in and out.
        /// </summary>
        private const uint BACNET_MSTP_IN  = 0x70000002u;
        private const uint BACNET_MSTP_OUT = 0x70000003u;
        private const uint BACNET_ETHERNET = 0x70000005u;

        /// <summary>
        /// The wrapped object; every delegating property and ItemProperties method reads and writes
        /// this instance, so dialog edits land here and not in the project until copied back.
        /// </summary>
        private SaInterface.IItemBACnetObject   m_oBACnet = null;
        private bool        _bIsApplyButtonEnabled = false;

        /// <summary>
        /// Stores the reference as given; a null object is accepted here, but the delegating
        /// members then fail on first use.
        /// </summary>
        public SaBACnetGrafProContainer(SaInterface.IItemBACnetObject oBACnet) { m_oBACnet = oBACnet; }

        public SaInterface.IItemBACnetObject WorkingCopy { get { return m_oBACnet; } }

        public void EnableApplyButton() { }
        /// <summary>
        /// Copies the wrapped working copy back into the project object with the same IdBACnet; a
        /// zero ID, a missing project or a missing original yields false, and any exception is
        /// swallowed into false.
        /// </summary>
        public bool ApplyButtonUpdate()
        {
            try
            {
                Anlage oProjekt = Daten.CurrentProjekt;
                if (oProjekt != null && m_oBACnet != null && m_oBACnet.IdBACnet != 0)
                {
                    CSaGPItemBACnetObject oExistierenderBACnet = oProjekt.BACnet.GetBACnetObject(m_oBACnet.IdBACnet);
                    CSaGPItemBACnetObject oWCopyBACnetObj      = m_oBACnet as CSaGPItemBACnetObject;
                    if (oExistierenderBACnet != null)
                    {
                        // The project is stored only when UpdateWithWorkingCopy returns a nonzero
                        // value, yet true is returned whenever the original was found.
                        uint u32_oEnumBACnetError = oExistierenderBACnet.UpdateWithWorkingCopy(oWCopyBACnetObj);
                        if (u32_oEnumBACnetError != 0) Daten.CurrentProjekt.store("EditBACnetObject");
                        return true;
                    }
                }
            }
            catch (Exception) { }

            return false;
        }

		/// <summary>
		/// Returns the project's full BACnet object list, or null when no project is open, so
		/// callers must check for null rather than an empty list.
		/// </summary>
		public List<SaInterface.IItemBACnetObject>ListBACnetObject()
		{
			// Liste aller BACnetObject erstellen
			Anlage oProjekt = Daten.CurrentProjekt;
			if (oProjekt != null)
			{
				List<SaInterface.IItemBACnetObject> oList = oProjekt.BACnet.GetListAllBACnetObjects();
				return oList;
			}
			return null;
		}
        /// <summary>
        /// Opens the edit dialog for an existing project BACnet object and commits only on
        /// DialogResult.Yes; any other outcome, a wrong ID group or an unknown ID returns false and
        /// leaves the project untouched.
        /// </summary>
        public bool EditBACnetObject(uint uiIdDP)
        {
            Anlage oProjekt = Daten.CurrentProjekt;
            if (oProjekt != null)
            {
                string strKenner = IdMgr.GetKennerGroupFromID(uiIdDP);
                // Only IDs whose Kenner group is "BAC" are handled; other datapoint IDs fall
                // through to false.
                if (strKenner == "BAC")
                {
                    CSaGPItemBACnetObject oBACnet = oProjekt.BACnet.GetBACnetObject(uiIdDP);
                    if (oBACnet != null)
                    {
                        // The dialog gets a container around a fresh working copy, not around the
                        // project object, so cancelling discards every change made in the dialog.
                        SaBACnetGrafProContainer oTyphBACnet = new SaBACnetGrafProContainer(oBACnet.CreateWorkingCopy());
                        SaPluginInterface.IFfrmTypBacnet iFfrmTypBacnet = 
                                SFU.GetInterfaceFromDLL("SaPluginInterface.IFfrmTypBacnet", DriveUtil.PluginPfad(), "GProFrmBacnetTypSil.dll") as SaPluginInterface.IFfrmTypBacnet;
                        Form oForm = iFfrmTypBacnet.FrmModalDialogBacnetTyp(oTyphBACnet);
                        if (oForm != null)
                        {
	                        oForm.StartPosition = FormStartPosition.CenterScreen;
	                        DialogResult resDL = oForm.ShowDialog();

	                        if (resDL == DialogResult.Yes)
	                        {
			                    // Reads the edited copy back through the dialog's container, since
			                    // the dialog may have changed it only through that wrapper.
			                    CSaGPItemBACnetObject oBACnetOld = oTyphBACnet.WorkingCopy as CSaGPItemBACnetObject;
			                    oBACnet.UpdateWithWorkingCopy(oBACnetOld);
		                    	// Projekt sichern
	                        	Daten.CurrentProjekt.store("EditBACnetObject");
	                            // Other plugins are told through the messenger that a BACnet
	                            // object changed, after the project has been stored.
	                            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.BACnetObjChanged));

	                            return true;
			                }
                        }
                        else MessageBoxSa.Show("Editierdialog für BACnet-Objekt nicht verfügbar !");    
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a new project BACnet object of the given type and uses this container's own
        /// object as a template for device ID and last station; without that template, or without a
        /// project, null is returned.
        /// </summary>
        public SaInterface.IItemBACnetObject CreateNewBACnetObject(SaInterface.InterfaceType typ, bool bShowEditDialog)
        {
            Anlage oProjekt = Daten.CurrentProjekt;
            if (oProjekt != null) 
            {
                if (m_oBACnet != null)
                {
                    CSaGPItemBACnetObject oBACnetObj = oProjekt.BACnet.CreateNewBACnetObj(typ);
                    if (oBACnetObj != null)
                    {
                        oBACnetObj.IdDevice = m_oBACnet.IdDevice;
                        oBACnetObj.LastUsingInStation = m_oBACnet.LastUsingInStation;
                        
                        // Without the dialog the new object is returned as created by
                        // CreateNewBACnetObj, already carrying the copied device and station
                        // values.
                        if (bShowEditDialog)
                        {
                            SaBACnetGrafProContainer oTyphBACnet = new SaBACnetGrafProContainer(oBACnetObj.CreateWorkingCopy());
                            SaPluginInterface.IFfrmTypBacnet iFfrmTypBacnet = 
                                    SFU.GetInterfaceFromDLL("SaPluginInterface.IFfrmTypBacnet", DriveUtil.PluginPfad(), "GProFrmBacnetTypSil.dll") as SaPluginInterface.IFfrmTypBacnet;
                            Form oForm = iFfrmTypBacnet.FrmModalDialogBacnetTyp(oTyphBACnet);
                            if (oForm != null)
                            {
                                oForm.StartPosition = FormStartPosition.CenterScreen;
                                DialogResult resDL = oForm.ShowDialog();
	                            if (resDL == System.Windows.Forms.DialogResult.Yes)
					            {
					                CSaGPItemBACnetObject oBACnetOld = oTyphBACnet.WorkingCopy as CSaGPItemBACnetObject;
					                oBACnetObj.UpdateWithWorkingCopy(oBACnetOld);
					                Daten.CurrentProjekt.store("EditBACnetObject");
					            }
					            else
					            {
		                            // BACNET-Objekt aus dem Projekt neu holen
		                            oBACnetObj = oProjekt.BACnet[oBACnetObj.IdBACnet];
					            }
	                        }
	                        else MessageBoxSa.Show("Editierdialog nicht verfügbar !");
                        }
                        // The notification is raised both after a confirmed edit and when no
                        // dialog was shown.
                        if (oBACnetObj != null) Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.BACnetObjChanged));						
                        return oBACnetObj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Hands the object to the project's BACnet store with the second argument true; an object
        /// that is not a CSaGPItemBACnetObject is passed as null by the as-cast.
        /// </summary>
        public bool SaveBACnetObject(SaInterface.IItemBACnetObject obj)
        {
            Anlage oProjekt = Daten.CurrentProjekt;
            if (oProjekt != null) return oProjekt.BACnet.SetBACnetObject(obj as CSaGPItemBACnetObject, true);
            return false;
        }

        /// <summary>
        /// Maps the BACnet ID to its PDF help file name and delegates to the string overload of
        /// ShowHelp.
        /// </summary>
        public void ShowHelp(uint uiBACnetID)
        {
            ShowHelp(BACnetObjectHelpFile.GetFileNamePDF(uiBACnetID));
        }

        /// <summary>
        /// The "BACNET" tag tells the application form which PDF export to run for the CSV file.
        /// </summary>
        public bool MakePDFfromCSVfile(string strCSVfilename, SaInterface.CSVTyp typ)
        {
            SaPluginInterface.IAppFormFunc iAppForm = (SaPluginInterface.IAppFormFunc)Globals.AppForm;
            return iAppForm.MakePDFfromCSVfile("BACNET", strCSVfilename, typ);
        }

        /// <summary>
        /// Builds a short status text from the weekly and exception schedules; only those two
        /// inputs affect the result.
        /// </summary>
        public string GetBACnetScheduleString(string strEffectivePeriod, string strWeeklySchedule, string strExceptionSchedule, string strScheduleDefault)
        {
            try
            {
                TimeprogrammEditor.TimePgmComparer oComparer = new TimeprogrammEditor.TimePgmComparer();
                // A weekly schedule counts as present when it differs from the literal with seven
                // empty groups; the exception schedule is compared with the literal of one empty
                // group.
                bool bWochenprogrammVorhanden = !oComparer.IsEqual_WeeklySchedule(strWeeklySchedule ,"((),(),(),(),(),(),())||W");
                bool bAusnahmeprogrammVorhanden = !oComparer.IsEqual_ExceptionSchedule(strExceptionSchedule, "()||W");

                string str1 = (bWochenprogrammVorhanden)  ? " " + LangUtils.Translate("DlgEditSchedule.State_WP") +" " : "";
                str1       += (bAusnahmeprogrammVorhanden) ? " " + LangUtils.Translate("DlgEditSchedule.State_A") + " " : "";
                // Both parts present give " WP-text  A-text " with padding spaces kept; only the
                // weekly part gives " WP-text "; neither gives the State_Kein text, which is also
                // returned after any exception.
                return (str1.Trim().Length > 0) ? str1 : LangUtils.Translate("DlgEditSchedule.State_Kein");
            }
            catch (Exception) { }
            return LangUtils.Translate("DlgEditSchedule.State_Kein");
        }

		public string GetBACnetCalendarString(string strDateList)
		{
			// The date list is counted by the schedule helper; for example 3 entries yield "3",
			// while 0 yields the translated State_Keine text.
			uint uiAnzahl = TimeprogrammEditor.ScheduleInfo.CountItemDateList(strDateList);

            return (uiAnzahl > 0) ? uiAnzahl.ToString() : LangUtils.Translate("DlgEditSchedule.State_Keine");
		}

		/// <summary>
        /// Editieren eines BACnet-Schedule Objektes
        /// </summary>
        /// <param name="uiScheduleID">BACnet-Schedule ID</param>
        /// <param name="strEffectivePeriod">Wirksamkeit im File (Date1~Date2 ! !)</param>
        /// <param name="strWeeklySchedule">Wochenprogramm im File (x.x.x.x.x.x.x||W)</param>
        /// <param name="strExceptionSchedule">Ausnahmeprogramm im File (DAY,xxx~DAY,xxx~...||W)</param>
        /// <param name="strScheduleDefault">Default-Wert im File</param>
        /// <param name="tabCalendarName">Calendar Referenz Name und BACnet-Object-ID</param>
        /// <param name="tabCalendarDateList">Calendar DateList und BACnet-Object-ID</param>
        /// <param name="strName">nur zur Anzeige bzw im File-Parameter einfügen wenn nicht "" !!</param>
        /// <param name="strDescription">nur zur Anzeige bzw im File-Parameter einfügen wenn nicht "" !!</param>
        /// <returns>false wenn editieren nicht erfolgreich waren</returns>
        public bool EditBACnetSchedule(uint uiScheduleID, ref string strEffectivePeriod, ref string strWeeklySchedule, 
                                       ref string strExceptionSchedule, ref string strScheduleDefault, 
                                       Hashtable tabCalendarName, Hashtable tabCalendarDateList,
                                       string strName, string strDescription)
        {
            // The schedule variant has no date list, so an empty string fills the ref slot that
            // the calendar variant uses for its dates.
            string     strOLE_Values = "";

            SaPluginInterface.IAppFormFunc iAppForm = (SaPluginInterface.IAppFormFunc)Globals.AppForm;
            // The application form edits the ref strings in place; the caller sees the new values
            // only through those refs, and the return value reports success.
            return iAppForm.EditBACnetZpgmObject(uiScheduleID, strName, strDescription, ref strEffectivePeriod, ref strWeeklySchedule,
                                                 ref strExceptionSchedule, ref strScheduleDefault, ref strOLE_Values,
                                                 tabCalendarName, tabCalendarDateList);
        }

        /// <summary>
        /// Uses the same application-form editor as schedules, passing the date list through the
        /// slot that follows the default value and null for both calendar tables.
        /// </summary>
        public bool EditBACnetCalendar(uint uiCalendarID, ref string strDateList,
                                       string strName, string strDescription)
        {
            // Editieren eines  BACnet-Calendar Objektes
            strDateList               = strDateList ?? "";
            // Placeholders that fill the schedule ref parameters; their edited values are dropped.
            string     eff_per        = "";   // unbenutzt
            string     weekly_sched   = "";   // unbenutzt
            string     except_sched   = "";   // unbenutzt
            string     sched_default  = "";   // unbenutzt

            SaPluginInterface.IAppFormFunc iAppForm = (SaPluginInterface.IAppFormFunc)Globals.AppForm;
            return iAppForm.EditBACnetZpgmObject(uiCalendarID, strName, strDescription, 
                                                 ref eff_per, ref weekly_sched, ref except_sched, ref sched_default,
                                                 ref strDateList, null, null);
        }

        /// <summary>
        /// Returns the backing flag, which starts as false; its setter is private, so outside
        /// callers can only read it.
        /// </summary>
        public bool IsApplyButtonEnabled
        {
            get { return _bIsApplyButtonEnabled; }
            private set { _bIsApplyButtonEnabled = value; }
        }

        /// <summary>
        /// Online mode and the configuration-error colour come from global settings, not from the
        /// wrapped object.
        /// </summary>
        public bool OnlineBetrieb { get { return IXRIRIO.E33_Utils.GrafPro.Globals.OnlineBetrieb; } }
        public Color ColCfgErr { get { return Registry.Daten.ColCfgErr; } }
        public SaInterface.InterfaceType Typ { get { return m_oBACnet.Typ; } }
        public uint IdBACnet { get { return m_oBACnet.IdBACnet; } }
        public string ObjectName { get { return m_oBACnet.ObjectName; }  set { m_oBACnet.ObjectName = value; } }
        public string ObjectDescription { get { return m_oBACnet.ObjectDescription; } set { m_oBACnet.ObjectDescription = value; } }

        #region "ItemProperties"

        /// <summary>
        /// Everything in this region delegates to the wrapped object, so changes go into the
        /// working copy and reach the project only through ApplyButtonUpdate or the edit dialogs.
        /// </summary>
        public bool Commandable { get { return m_oBACnet.IsCommandable; } }

        public bool GetBACnetObjectInitProperties(out string strValue, string strNameProperty)
        { return m_oBACnet.GetBACnetObjectInitProperties(out strValue, strNameProperty); }

        public bool GetObjectProperties(out string strVal, string strName)
        { return m_oBACnet.GetObjectProperties(out strVal, strName); }

        /// <summary>
        /// Convenience overload that drops the success flag and returns whatever the out parameter
        /// received.
        /// </summary>
        public string GetObjectProperties(string strName)
        { string strVal; GetObjectProperties(out strVal, strName); return strVal; }

        public void SetObjectProperties(string strName, string strValue)
        { m_oBACnet.SetObjectProperties(strName, strValue); }

        public void RemoveObjectProperties(string strName)
        { m_oBACnet.RemoveObjectProperties(strName); }

        #endregion ItemProperties

        public uint IdDevice
        {
            get { return m_oBACnet.IdDevice; }
            set { m_oBACnet.IdDevice = value; }
        }

        /// <summary>
        /// Looks up the project parameter by its GrafPro ID and returns its name and current value.
        /// </summary>
        public bool GetParaInfo(out string strPresentValue, out string strOrgName, uint idGPro)
        {
            // Outputs start empty so callers get empty strings, not undefined values, when no
            // project or no parameter is found.
            strPresentValue = "";
            strOrgName = "";

            Anlage oProjekt = Daten.CurrentProjekt;
            if (oProjekt != null)
            {
                CSaGPItemParameter oPara = oProjekt.FbCfg.DP(idGPro) as CSaGPItemParameter;
                if (oPara != null)
                {
					strOrgName = oPara.Name;
					strPresentValue = oPara.Wert;
					return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds one template entry per row of the TabDimensionVorlage table with ID,
        /// conditionally translated text and the raw Specification string; returns null without a
        /// project and an empty list for an empty table.
        /// </summary>
        public List<SaInterface.ItemTabDimensionVorlage> CreateTabDimensionVorlage()
        {
            List<SaInterface.ItemTabDimensionVorlage> oDimVorlage = null;
            Anlage oProjekt = Daten.CurrentProjekt;
            if (oProjekt != null)  
            {
                oDimVorlage = new List<SaInterface.ItemTabDimensionVorlage>();
                TurboDataTableGP    oTabDim = oProjekt.DataSetProjekt.getTable("TabDimensionVorlage");
                // Row count and string items are read through the CUndoTurboDataTable view of the
                // table, while the ID uses the GP table's getItemUInt.
                for (int i = 0; i < ((CUndoTurboDataTable)oTabDim).rowCount; ++i)
                {
                    uint   uiDimID      = oTabDim.getItemUInt("ID", i);
                    string strDimText   = ((CUndoTurboDataTable)oTabDim).getItem("Text", i);
                    string str_oValList = ((CUndoTurboDataTable)oTabDim).getItem("Specification", i);
                    oDimVorlage.Add(new SaInterface.ItemTabDimensionVorlage(uiDimID, LangUtils.TranslateCond(strDimText), str_oValList));  
                }
            }
            return oDimVorlage;
        }

        /// <summary>
        /// For Ethernet, InConnectionID and OutConnectionID return the same constant; any other
        /// connection type gives the separate MSTP in and out constants.
        /// </summary>
        public uint InConnectionID  {  get {  return (ConnectionTyp == SaInterface.ModemTyp.ETHERNET) ? BACNET_ETHERNET : BACNET_MSTP_IN;  } }
        public uint OutConnectionID {  get {  return (ConnectionTyp == SaInterface.ModemTyp.ETHERNET) ? BACNET_ETHERNET : BACNET_MSTP_OUT;  } }
        public uint IdLink          {  get {  return m_oBACnet.IdLink; } }

        /// <summary>
        /// Resolves the linked project object by IdGPro; a native BACnet object and an unresolved
        /// ID both give null, and only an IfEaInfo item supplies a device type.
        /// </summary>
        public SaInterface.BAC_DEVICE_TYPE DeviceType() 
        {
            Anlage oProjekt = Daten.CurrentProjekt;
            object oEaObj = oProjekt.GetObjectFromID(out _, m_oBACnet.IdGPro);
            if (oEaObj != null)
            {
                IBACnet_Object bact_obj = oEaObj as IBACnet_Object;
                if (bact_obj != null) return null;   // keine Devicetyp für nativem BACNet-Objekt vorhanden !!

                IfEaInfo oFbEaObj = oEaObj as IfEaInfo;
                if (oFbEaObj != null) return (SaInterface.BAC_DEVICE_TYPE)oFbEaObj.DeviceTyp(); 
            }
            return null;
        }

        /// <summary>
        /// Native BACnet objects and unresolved IDs give a factor of 1.0, so values stay unscaled;
        /// only IfEaInfo items provide their own factor.
        /// </summary>
        public double ResolutionFactor  
        { 
            get
            {
                Anlage oProjekt = Daten.CurrentProjekt;
                object oEaObj = oProjekt.GetObjectFromID(out _, m_oBACnet.IdGPro);
                if (oEaObj != null)
                {
                    IBACnet_Object bact_obj = oEaObj as IBACnet_Object;
                    if (bact_obj != null) return 1.0;     // kein resolution-attribute für nativem BACNet-Objekt vorhanden !!

                    IfEaInfo oFbEaObj = oEaObj as IfEaInfo;
                    if (oFbEaObj != null) return oFbEaObj.ResolutionFactor;
                }
                return 1.0;
            
            }
        }

        /// <summary>
        /// For a native BACnet object the minimum is parsed from its Min_Pres_Value XML property;
        /// an IfEaInfo item supplies its own Min, and anything else gives 0.
        /// </summary>
        public float Min
        {
            get
            {
                Anlage oProjekt = Daten.CurrentProjekt;
                object oEaObj = oProjekt.GetObjectFromID(out _, m_oBACnet.IdGPro);
                if (oEaObj != null)
                {
                    IBACnet_Object oBactObj = oEaObj as IBACnet_Object;
                    if (oBactObj != null) 
                    {
                        // The XML attribute wrapper is rebuilt from the object's property string
                        // on each read, so every access reparses the current properties.
                        Ixririo_BACnetXmlAtt   oBactProp = new Ixririo_BACnetXmlAtt( oBactObj.Properties );
                        Func.CHECK( oBactProp == null, 20415u, "get Min fails (BACnetObj referenced null)");
                        return GpConvert.ToFloat( oBactProp.GetBACnetProp("Min_Pres_Value" ) );
                    }

                    IfEaInfo oFbEaObj = oEaObj as IfEaInfo;
                    if (oFbEaObj != null) 
                    {
                        return oFbEaObj.Min();
                    }
                }
                return 0.0f;
            }
        }

        /// <summary>
        /// Same lookup order as Min, reading Max_Pres_Value for native BACnet objects.
        /// </summary>
        public float Max
        {
            get
            {
                Anlage oProjekt = Daten.CurrentProjekt;
                object oEaObj = oProjekt.GetObjectFromID(out _, m_oBACnet.IdGPro);
                if (oEaObj != null)
                {
                    IBACnet_Object oBactObj = oEaObj as IBACnet_Object;
                    if (oBactObj != null) 
                    {
                        Ixririo_BACnetXmlAtt oBactProp = new Ixririo_BACnetXmlAtt(oBactObj.Properties);
                        Func.CHECK(oBactProp == null, 20415u, "get Max fails (BACnetObj referenced null)");
                        return GpConvert.ToFloat( oBactProp.GetBACnetProp("Max_Pres_Value" ) );
                    }

                    IfEaInfo oFbEaObj = oEaObj as IfEaInfo;
                    if (oFbEaObj != null) 
                    {
                        return oFbEaObj.Max();
                    }
                }

                return 0.0f;
            }
        }

        /// <summary>
        /// Finds the dimension whose text matches UnitText and keeps the low 16 bits of its
        /// BACnetID; for example 0x10062 becomes 0x62, which is 98. If no dimension matches, the
        /// fixed value 95 is returned.
        /// </summary>
        public uint UnitBACnetId
        {
            get
            {
                SaDimensionListe    DimensionList = Globals.DimensionList as SaDimensionListe;
                SaDimension         oDim          = DimensionList.Find( UnitText );
                if (oDim != null) return (uint)(ushort.MaxValue & oDim.BACnetID);
                return 95u;
            }
        }

        /// <summary>
        /// For native BACnet objects the Units property is checked and translated through the
        /// global dimension list; IfEaInfo items give their own unit text; anything else gives an
        /// empty string, which then drives UnitBACnetId's fallback.
        /// </summary>
        public string UnitText
        {
            get
            {
                Anlage oProjekt = Daten.CurrentProjekt;
                object oEaObj = oProjekt.GetObjectFromID(out _, m_oBACnet.IdGPro);
                if (oEaObj != null)
                {
                    IBACnet_Object oBactObj = oEaObj as IBACnet_Object;
                    if (oBactObj != null) 
                    {
                        Ixririo_BACnetXmlAtt oBactProp = new Ixririo_BACnetXmlAtt( oBactObj.Properties );
                        Func.CHECK( oBactProp == null, 20415u, "get UnitText fails (BACnetObj referenced null)");
                        SaDimensionListe    DimensionList = Globals.DimensionList as SaDimensionListe;
                        return DimensionList.ChkAndTranslateDim( oBactProp.GetBACnetProp("Units" ) );
                    }

                    IfEaInfo oFbEaObj = oEaObj as IfEaInfo;
                    if (oFbEaObj != null) 
                    {
                        return oFbEaObj.UnitText();
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Collects the replacement state texts, each translated with mode 2; the list is empty
        /// when the object cannot be resolved or is a native object of another type.
        /// </summary>
        public List<string> ListErsatztexte
        { 
            get 
            {
                List<string> oList = new List<string>();
                Anlage oProjekt = Daten.CurrentProjekt;
                object oEaObj = oProjekt.GetObjectFromID(out _, m_oBACnet.IdGPro);
                if (oEaObj != null)
                {
                    IBACnet_Object oBactObj = oEaObj as IBACnet_Object;
                    if (oBactObj != null) 
                    {
                        Ixririo_BACnetXmlAtt oBactProp = new Ixririo_BACnetXmlAtt(oBactObj.Properties);
                        Func.CHECK( oBactProp == null, 20415u, "get ListErsatztexte fails (BACnetObj referenced null)");
                        // A binary value gives exactly two entries, txt0 then txt1, so the list
                        // index matches the binary state.
                        if (oBactProp.GetBACnetTyp() == BACnet_Object_Type.BINARY_VALUE)
                        {
                            oList.Add( LangUtils.Translate(oBactProp.GetBACnetProp("txt0"), 2) );
                            oList.Add( LangUtils.Translate(oBactProp.GetBACnetProp("txt1"), 2) );
                        }
                        else if (oBactProp.GetBACnetTyp() == BACnet_Object_Type.MULTISTATE_VALUE)
                        {
                            // A multistate value contributes one entry per item of its state text
                            // list, in list order.
                            BACnetAttList oAttList = oBactProp.GetBACnetPropMultiStateTxtList();
                            for (uint i=0; i < (uint)oAttList.Size; ++i) oList.Add( LangUtils.Translate(oAttList[i], 2) );            
                        }
                    }
                    else if (oEaObj as IfEaInfo != null) 
                    {
                        // Non-native IfEaInfo items always give two entries, Text0 then Text1,
                        // like the binary case.
                        oList.Add( LangUtils.Translate( ((IfEaInfo)oEaObj).Text0, 2)); 
                        oList.Add( LangUtils.Translate( ((IfEaInfo)oEaObj).Text1, 2)); 
                    }
                }
                return oList;
            }
        }

    }
}
