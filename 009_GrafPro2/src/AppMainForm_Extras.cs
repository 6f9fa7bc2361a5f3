/*
 * Menu and toolbar handlers of the main form, each run when its item is picked and each working on
 * the open project from Daten.CurrentProjekt, the global flags in Globals and the user settings in
 * Registry.Daten. Several handlers write a setting and then tell listeners through
 * Globals.GrafProMessenger.RaiseSyncNotify, so plug-ins and views learn of online state, path,
 * timeout or list changes. Dialog-based editors hand the dialog a copy or an array, compare its
 * values after OK with the stored ones, and write back only what differs, marking the project
 * modified. Other handlers toggle a global flag and mirror it in the menu check mark.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Properties;
using IXRIRIO.GrafPro.WmBibliothek;


namespace GrafPro2
{
	public partial class AppMainForm : Form, IEventLogNotiy, IMessengerNotify, SaPluginInterface.IProjektDaten
	{
        /// <summary>Schaltet zwischen Online/Offline um</summary>
        private void menuToggleOnlinebetrieb_Click(object sender, EventArgs e)
        {
            // ConsistencyCheck offen ??
            if (m_dlgConsistencyCheck != null) m_dlgConsistencyCheck.Close();

            // The new state is the opposite of OnlineBetrieb. Going online while OnlineRequest is
            // already set skips both blocks, so a second click during a pending request does
            // nothing.
            bool bOnlineNew = ! Globals.OnlineBetrieb;
            if  ( bOnlineNew && ! Globals.OnlineRequest )
            {
                // Going online needs an open project; with none the handler returns before any
                // flag is touched.
                Anlage atc = Daten.CurrentProjekt;
                if  (atc == null) return;
                // The project is saved before the online flags are raised; the result is not
                // checked, so the switch goes ahead even if saving reports failure.
                bool bOk = atc.SaveToDBExCond(true); 
                
                // Only the request and status flags are set here; OnlineBetrieb itself is not
                // changed by this handler, and the form manager is told through a posted message.
                Globals.OnlineRequest = Globals.OnlineStatus = true;                
                OnlineStatus(true, true);
                IXRIRIO.GrafPro.HwUtils.HwMsgUtils.PostMessage(EventHint.FormManager_SetOnlineMode);
                // Clearing this flag starts tracking of online parameter changes afresh, so the
                // offline branch can tell whether anything must be written back.
                atc.OnlineParamChanged = false;
            }
            if (! bOnlineNew)
            {
                // All three flags are cleared together, so a later click starts again from the
                // going-online branch.
                Globals.OnlineBetrieb = Globals.OnlineStatus =  Globals.OnlineRequest = false;   
                OnlineMode(false);

                Anlage anlage = Daten.CurrentProjekt;
                // Parameters changed while online are saved only when the project flagged them,
                // avoiding a database write when nothing changed.
                if (anlage.OnlineParamChanged)
                {
                    bool bOk = anlage.SaveToDBPar(true);
                }

                // Listeners are told of the switch to offline; the going-online branch relies on
                // the posted message instead.
                Globals.GrafProMessenger.RaiseSyncNotify(this,  new SaPlugInEventArgs(EventHint.EH_OnlineStatusChanged, null));
            }
        }

      
        public void Profile_Export_Command(object sender, EventArgs e)
		{        
            // Only a return of 1 is confirmed to the user; any other return leaves the export
            // silent.
            int ret = IXRIRIO.GrafPro.HwUtils.AdrConfig.Export();
			if (ret == 1)
				MessageBoxSa.Show(LangUtils.Translate("Profil_exp1"));
		}

        public void Profile_Import_Command(object sender, EventArgs e)
		{            
            // The return code chooses the message: 1 refreshes the connection manager and
            // confirms, -1 and the pair -2 or -5 have their own texts, and any other value, 0
            // included, shows the general text.
            int ret = IXRIRIO.GrafPro.HwUtils.AdrConfig.Import();
			if (ret == 1)
			{
                // The connection manager is refreshed before the confirmation so the imported
                // addresses are already in use when the user sees the message.
                UpdateConnectionManager();
				MessageBoxSa.Show(LangUtils.Translate("Profil_imp1"));
			}
            else if (ret == -1)
            {  
                MessageBoxSa.Show(LangUtils.Translate("Profil_imp2"));
            }
            else if (ret == -2 || ret == -5)
            {  
                string Msg = LangUtils.Translate("Profil_imp4");
                MessageBoxSa.Show(Msg);
            }
			else
			{                
                string Msg = LangUtils.Translate("Profil_imp3");
                MessageBoxSa.Show(Msg);
			}
		}

                
        public void Para_Export_Command(object sender, EventArgs e)
		{       
            //Aktuelle Anlage holen
            Anlage anl = Daten.CurrentProjekt;
            // Without an open project no dialog is shown; the project name tells the dialog which
            // station to export from.
            if(anl != null)
			{		
				Dlg.FormParaExportFromStation dlg = new Dlg.FormParaExportFromStation (anl.Name);
				dlg.ShowDialog();
			}	
		}

		public void Para_Import_Command(object sender, EventArgs e)
		{
            //Aktuelle Anlage holen
            Anlage anl = Daten.CurrentProjekt;
			// The import dialog takes no project argument, but is still offered only while a
			// project is open.
			if(anl != null)
			{
				Dlg.FormParaImport dlg = new Dlg.FormParaImport();
				dlg.ShowDialog();
			}
		}

		private void menuConsistency_Click(object sender, System.EventArgs e)
		{
            // Any failure in the steps below is turned into a GPException, written to the error
            // log with this method as origin, and shown to the user.
            try
            {
                Anlage anlage = Daten.CurrentProjekt;

                // Online-Mode soll ausgeschaltet sein
                Globals.OnlineBetrieb = Globals.OnlineStatus = Globals.OnlineRequest = false;

                // Online mode is switched off first, then the data layer is removed and the tree
                // redrawn, so the check sees the project in its offline state.
                IXRIRIO.GrafPro.HwUtils.HwMsgUtils.SendMessage(EventHint.EH_DeleteDLayer, null);
                IXRIRIO.GrafPro.HwUtils.HwMsgUtils.SendMessage(EventHint.EH_ReDrawTree, true);

                // An existing check dialog is brought back when possible; only if none can be
                // restored is a new report built for the current project.
                if (!RestoreDlgConsistencyCheck())
                {
                    {
                        ConsistencyCheckReport(anlage,false);
                    }
                }
            }
            catch (Exception ex)
            {
                GPException gpEx = GPException.CastException(ex);
                SaEventLog.Do.WriteToErrLog (System.Reflection.MethodBase.GetCurrentMethod(), gpEx);
                SaErrorMessageBox.DisplayError(gpEx);
            }
		}

		private void ExportWebCtrl( object sender, System.EventArgs e )
		{ 
            // Without web control settings there is nothing to export, and the cursor is left
            // unchanged.
            if (Globals.WebCtrlProperties == null)
                return;

            Cursor = Cursors.WaitCursor;
  
			// The export object is built while the wait cursor is shown; the cursor is reset once
			// construction returns.
			WebCtrl web = new WebCtrl(Globals.WebCtrlProperties, true);

            Cursor = Cursors.Default;
		}
        
        private void ExportInTouch( object sender, System.EventArgs e )
        {
            ExportInTouch exIntouch = null;

            // The `is` test also fails for null, so the export only runs when a definition table
            // of that type exists.
            if ( Globals.ExportInTouchDef is System.Collections.Hashtable)
            {

                Cursor = Cursors.WaitCursor;
  
			    exIntouch = new ExportInTouch();

                Cursor = Cursors.Default ;
            }
        }

        private void ExportModbusSlaveProfil(object sender, System.EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            // Any exception in the export is caught here without a message, and the cursor is
            // still reset after the try block.
            try
            {
                Anlage anla = Daten.CurrentProjekt;
                // Stops the export when no project is open, passing the code 10000 on.
                Func.CHECK(anla == null, 10000);

                SaPropertyList srcPL = ReadRevisionInfo(this);
                SaProperty Prop = srcPL["_GRAFPRO_HEADER_INFO_"];
                // Each build identifier is looked up in the header info property; the width
                // argument is the length of a blank string.
                KeyValuePair<string, string>? sppStlRelease = FindPropertyItem("$STL_Release", "                         ".Length, Prop);
                KeyValuePair<string, string>? sppStlTest = FindPropertyItem("$STL_Testversion", "                         ".Length, Prop);
                KeyValuePair<string, string>? sppStlDevel = FindPropertyItem("$STL_Entwicklungsversion", "                         ".Length, Prop);
                // Preference is release, then test build with prefix "T", then development build
                // with prefix "E"; with none found the text stays "-//-". Example: only a test
                // entry "3.1" gives "T3.1".
                string stlText = "-//-";
                if (sppStlRelease.HasValue && sppStlRelease.HasValue)
                    stlText = sppStlRelease.Value.Value;
                else if (sppStlTest.HasValue && sppStlTest.HasValue)
                    stlText = "T" + sppStlTest.Value.Value;
                else if (sppStlDevel.HasValue && sppStlDevel.HasValue)
                    stlText = "E" + sppStlDevel.Value.Value;

                // The mode defaults to Extended and is replaced only by a registry value that
                // parses as an integer from 0 to 2; "5" or "abc" keeps Extended.
                var mode = GrafPro2.ExportModbusSlaveProfil.tagMode.Extended;
                string val = Registry.AppSettings("ModeModbusSlaveExport");
                if (!String.IsNullOrWhiteSpace(val))
                {
                    int result;
                    if (Int32.TryParse(val, out result))
                    {
                        try
                        {
                            if (result >= 0 && result <= 2)
                                mode = (ExportModbusSlaveProfil.tagMode)Enum.ToObject(typeof(ExportModbusSlaveProfil.tagMode), result);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // UTF-8 is the fallback encoding. An unknown name in the registry makes
                // GetEncoding throw before the assignment, so the caught exception leaves UTF-8 in
                // place.
                var encoding = System.Text.Encoding.GetEncoding("utf-8");
                var sEncoding = Registry.AppSettings("CodingModeModbusSlaveExport");
                if (!String.IsNullOrWhiteSpace(sEncoding))
                {
                    try
                    {
                        encoding = System.Text.Encoding.GetEncoding(sEncoding);
                        if (encoding == null)
                            encoding = System.Text.Encoding.GetEncoding("utf-8");
                    }
                    catch (Exception)
                    {
                    }
                }

                // The project, the build text and the chosen encoding and mode are all the export
                // needs; the third constructor argument is null here.
                var ex = new ExportModbusSlaveProfil(anla, stlText, null);
                ex.DoIt(encoding, mode);
            }
            catch (Exception)
            {
            }

            Cursor = Cursors.Default;
        }

		private void OnLanguage_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tsmi = null;

			// Only menu items are handled; the item's Tag must be a TALtag, and its ID string
			// carries the language code after its last dot.
			if( sender is ToolStripMenuItem )
			{
				tsmi = (ToolStripMenuItem)sender;
				
				if( tsmi != null )
				{
					TALtag ttag = (TALtag)tsmi.Tag;
					string strNewLang = GetLangFromLangID(ttag.IdTalStr());

					// Choosing the current language does nothing. A new one is stored in the
					// registry settings and the user is told with a message; this handler does not
					// retranslate the open form.
					if (LangUtils.Language != strNewLang)
					{
						Registry.Daten.Language = strNewLang;
						MessageBoxSa.Show(LangUtils.Translate("Language.UmschaltungSprache"),LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				}
			}
		}

		/// <summary>
		/// Returns the part after the last dot, or an empty string when the ID is null, empty or
		/// has no dot. Example: "A.B.de" gives "de"; a trailing dot also gives "".
		/// </summary>
		private string GetLangFromLangID(string strLangID)
		{
			string strReturn = "";

			if(!String.IsNullOrEmpty(strLangID))
			{ 
				int pos = strLangID.LastIndexOf(".");
				if(pos > -1)
				{
					strReturn = strLangID.Substring(pos+1);
				}
			}
			return strReturn;
		}

		private void OnProjektVerz_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tsmi;

			tsmi = sender as ToolStripMenuItem;

			// The menu text is the selected drive, stored first; the three directory values are
			// read back from the registry settings after it and passed on to DriveUtil.
			if( tsmi != null )
			{
                Registry.Daten.ApplicationLW = tsmi.Text;
                DriveUtil.SetUserBibPfad(Registry.Daten.ApplicationUserDirectory);
                DriveUtil.SetAnlagenPfad(Registry.Daten.ApplicationDirectory);
                DriveUtil.SetUserProzessviewBibPfad(Registry.Daten.ApplicationUserProzessviewBibDirectory);
				// The item's Tag holds the menu item whose check mark is updated to show the new
				// selection.
				UpdateCheckMenueItem( tsmi.Tag as ToolStripMenuItem);

				// inform miniApp
				Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs( EventHint.EH_PathChanged, null ));
			}
		}

		private void OnBibVerz_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tsmi;

			tsmi = sender as ToolStripMenuItem;

			if( tsmi != null )
			{
                // The dialog starts at the current library folder; nothing changes unless the user
                // confirms a different path.
                FormChangeBibPath dlg = new FormChangeBibPath(Registry.Daten.ApplicationLibraryDirectory);
                DialogResult result = dlg.ShowDialog();
                if (result == DialogResult.OK)
                {
                    string strNewBibDir = dlg.SelectedPath;
                    if (Registry.Daten.ApplicationLibraryDirectory != strNewBibDir)
                    {
                        // alter Directory sichern
                        string oldPath = Registry.Daten.ApplicationLibraryDirectory;

                        // Wert in Registry setzen
                        Registry.Daten.ApplicationLibraryDirectory = strNewBibDir;

                        // inform miniApp
                        SaPlugInSyncEventResult res = new SaPlugInSyncEventResult();
                        // Listeners answer through the result object; if any sets Result to false,
                        // the old path is written back and a second notice without a result object
                        // lets them follow the restored path.
                        Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.EH_PathChanged,res));
                        if (! res.Result)
                        {
                            // alten Pfad zurückschreiben
                            Registry.Daten.ApplicationLibraryDirectory = oldPath;
                            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.EH_PathChanged,null));
                        }
                    }
                }
			}
		}
		
		/// <summary>
		/// Works on the project info of the open project; without a project nothing is shown.
		/// </summary>
		private void EditPasswordList ( object sender, System.EventArgs e )
		{
            Anlage anlage = Daten.CurrentProjekt;
            if ( anlage == null )
                return;

            SaProjektInfo ini = Globals.ProjektInfo as SaProjektInfo;
			// Five slots are made but only 1 to 4 are used, so slot numbers match the PWD1 to PWD4
			// keys; the dialog changes the array in place.
			string[] pwd = new string[5];

			pwd[1] =  ini.GetEigenschaft ("PWD1").Wert;
			pwd[2] =  ini.GetEigenschaft ("PWD2").Wert;
			pwd[3] =  ini.GetEigenschaft ("PWD3").Wert;
			pwd[4] =  ini.GetEigenschaft ("PWD4").Wert;

			FormPasswordDlg dlg = new FormPasswordDlg (pwd);
			DialogResult res = dlg.ShowDialog();
     
			if (res == DialogResult.OK)
			{
				// Each password is written and the project marked modified only when it differs
				// from the stored value, so confirming without edits leaves the project
				// unmodified.
				if ( pwd[1] != ini.GetEigenschaft ("PWD1").Wert )
				{
					ini.SetEigenschaft ("PWD1", pwd[1]);
                    anlage.Modified = true ;
				}
				if ( pwd[2] != ini.GetEigenschaft ("PWD2").Wert )
				{
					ini.SetEigenschaft ("PWD2", pwd[2]);
                    anlage.Modified = true ;
				}
				if ( pwd[3] != ini.GetEigenschaft ("PWD3").Wert )
				{
					ini.SetEigenschaft ("PWD3", pwd[3]);
                    anlage.Modified = true ;
				}
				if ( pwd[4] != ini.GetEigenschaft ("PWD4").Wert )
				{
					ini.SetEigenschaft ("PWD4", pwd[4]);
                    anlage.Modified = true ;
				}
			}
		}

		private void EditTimeout ( object sender, System.EventArgs e )
		{
            Anlage anlage = Daten.CurrentProjekt;
            if ( anlage == null )
                return;

            SaProjektInfo ini = Globals.ProjektInfo as SaProjektInfo;
			// Twenty read-only copies are handed to the dialog, so the stored values stay as they
			// were until the comparison after OK. Each slot number is tied to one key, and the
			// write-back block below must use the same number for the same key.
			SaProperty[] property = new SaProperty[ 20 ];

			property[ 0 ] =  ini.GetEigenschaft ("CmdM_SendCmdTimeout").CopyRO();
			property[ 1 ] =  ini.GetEigenschaft ("DpM_SendCmdTimeout").CopyRO();
			property[ 2 ] =  ini.GetEigenschaft ("DpM_WriteCmdTimeout").CopyRO();
			property[ 3 ] =  ini.GetEigenschaft ("Para_WriteCmdTimeout").CopyRO();
			property[ 4 ] =  ini.GetEigenschaft ("Zp_ReadCmdTimeout").CopyRO();
			property[ 5 ] =  ini.GetEigenschaft ("SymTab_Timeout").CopyRO();
			property[ 6 ] =  ini.GetEigenschaft ("DynSymTab_Timeout").CopyRO();
			property[ 7 ] =  ini.GetEigenschaft ("SarTab_Timeout").CopyRO();
			property[ 8 ] =  ini.GetEigenschaft ("SyncSymTab_Timeout").CopyRO();
			property[ 9 ] =  ini.GetEigenschaft ("UpLoadSymTab_Timeout").CopyRO();
			property[ 10 ] =  ini.GetEigenschaft ("ConM_RequestDPCycle").CopyRO();
		
			property[ 11 ] =  ini.GetEigenschaft ("TcpSocketSendTimeout").CopyRO();
			property[ 12 ] =  ini.GetEigenschaft ("TcpSocketReceiveTimeout").CopyRO();
			property[ 13 ] =  ini.GetEigenschaft ("TcpSocketReceiveBuffSizeInKB").CopyRO();
			property[ 14 ] =  ini.GetEigenschaft ("TcpSocketSendBuffSizeInKB").CopyRO();

            property[15] = ini.GetEigenschaft("DAS6610_Par_UPDATEINTERVAL").CopyRO();
            property[16] = ini.GetEigenschaft("DAS6610_Sig_UPDATEINTERVAL").CopyRO();
            property[17] = ini.GetEigenschaft("DAS6610_ConnectionTimeout").CopyRO();
            property[18] = ini.GetEigenschaft("DAS6610_ReplyTimeout").CopyRO();

            property[19] = ini.GetEigenschaft("FTPtransmissionTimeout").CopyRO();

			FormTimeoutDlg dlg = new FormTimeoutDlg (property);
			DialogResult res = dlg.ShowDialog();

			if (res == DialogResult.OK)
			{
                bool timeoutChanged = false;

				// Every slot is compared with the value still stored under its key; only differing
				// values are written and set timeoutChanged.
				if ( property[ 0 ].Wert != ini.GetEigenschaft ("CmdM_SendCmdTimeout").Wert )
				{
					ini.SetEigenschaft ("CmdM_SendCmdTimeout",property[ 0 ].Wert);
					timeoutChanged = true;
				}
				if ( property[ 1 ].Wert != ini.GetEigenschaft ("DpM_SendCmdTimeout").Wert )
				{
					ini.SetEigenschaft ("DpM_SendCmdTimeout",property[ 1 ].Wert);
                    timeoutChanged = true ;
				}
				if ( property[ 2 ].Wert != ini.GetEigenschaft ("DpM_WriteCmdTimeout").Wert )
				{
					ini.SetEigenschaft ("DpM_WriteCmdTimeout",property[ 2 ].Wert);
                    timeoutChanged = true ;
				}
				if ( property[ 3 ].Wert != ini.GetEigenschaft ("Para_WriteCmdTimeout").Wert )
				{
					ini.SetEigenschaft ("Para_WriteCmdTimeout",property[ 3 ].Wert);
                    timeoutChanged = true ;
				}
				if ( property[ 4 ].Wert != ini.GetEigenschaft ("Zp_ReadCmdTimeout").Wert )
				{
					ini.SetEigenschaft ("Zp_ReadCmdTimeout",property[ 4 ].Wert);
                    timeoutChanged = true ;
				}
				if ( property[ 5 ].Wert != ini.GetEigenschaft ("SymTab_Timeout").Wert )
				{
					ini.SetEigenschaft ("SymTab_Timeout",property[ 5 ].Wert);
                    timeoutChanged = true ;
				}
				if ( property[ 6 ].Wert != ini.GetEigenschaft ("DynSymTab_Timeout").Wert )
				{
					ini.SetEigenschaft ("DynSymTab_Timeout",property[ 6 ].Wert);
                    timeoutChanged = true ;
				}
				if ( property[ 7 ].Wert != ini.GetEigenschaft ("SarTab_Timeout").Wert )
				{
					ini.SetEigenschaft ("SarTab_Timeout",property[ 7 ].Wert);
                    timeoutChanged = true;
				}
				if ( property[ 8 ].Wert != ini.GetEigenschaft ("SyncSymTab_Timeout").Wert )
				{
					ini.SetEigenschaft ("SyncSymTab_Timeout",property[ 8 ].Wert);
                    timeoutChanged = true ;
				}
				if ( property[ 9 ].Wert != ini.GetEigenschaft ("UpLoadSymTab_Timeout").Wert )
				{
					ini.SetEigenschaft ("UpLoadSymTab_Timeout",property[ 9 ].Wert);
                    timeoutChanged = true ;
				}

				if ( property[ 10 ].Wert != ini.GetEigenschaft ("ConM_RequestDPCycle").Wert )
				{
					ini.SetEigenschaft ("ConM_RequestDPCycle",property[ 10 ].Wert);
                    timeoutChanged = true ;
				}

				if ( property[ 11 ].Wert != ini.GetEigenschaft ("TcpSocketSendTimeout").Wert )
				{
					ini.SetEigenschaft ("TcpSocketSendTimeout",property[ 11 ].Wert);
                    timeoutChanged = true;
				}
				if ( property[ 12 ].Wert != ini.GetEigenschaft ("TcpSocketReceiveTimeout").Wert )
				{
					ini.SetEigenschaft ("TcpSocketReceiveTimeout",property[ 12 ].Wert);
                    timeoutChanged = true;
				}
				if ( property[ 13 ].Wert != ini.GetEigenschaft ("TcpSocketReceiveBuffSizeInKB").Wert )
				{
					ini.SetEigenschaft ("TcpSocketReceiveBuffSizeInKB",property[ 13 ].Wert);
                    timeoutChanged = true;
				}
				if ( property[ 14 ].Wert != ini.GetEigenschaft ("TcpSocketSendBuffSizeInKB").Wert )
				{
					ini.SetEigenschaft ("TcpSocketSendBuffSizeInKB",property[ 14 ].Wert);
                    timeoutChanged = true;
				}

                if (property[15].Wert != ini.GetEigenschaft("DAS6610_Par_UPDATEINTERVAL").Wert)
                {
                    ini.SetEigenschaft("DAS6610_Par_UPDATEINTERVAL", property[15].Wert);
                    timeoutChanged = true;
                }

                if (property[16].Wert != ini.GetEigenschaft("DAS6610_Sig_UPDATEINTERVAL").Wert)
                {
                    ini.SetEigenschaft("DAS6610_Sig_UPDATEINTERVAL", property[16].Wert);
                    timeoutChanged = true;
                }

                if (property[17].Wert != ini.GetEigenschaft("DAS6610_ConnectionTimeout").Wert)
                {
                    ini.SetEigenschaft("DAS6610_ConnectionTimeout", property[17].Wert);
                    timeoutChanged = true;
                }

                if (property[18].Wert != ini.GetEigenschaft("DAS6610_ReplyTimeout").Wert)
                {
                    ini.SetEigenschaft("DAS6610_ReplyTimeout", property[18].Wert);
                    timeoutChanged = true;
                }

                if (property[19].Wert != ini.GetEigenschaft("FTPtransmissionTimeout").Wert)
                {
                    ini.SetEigenschaft("FTPtransmissionTimeout", property[19].Wert);
                    timeoutChanged = true;
                }

                // The project is marked modified and listeners receive the updated project info
                // only when at least one value changed.
                if (timeoutChanged)
                    anlage.Modified = true;

                if (timeoutChanged)
                    Globals.GrafProMessenger.RaiseSyncNotify(this,new SaPlugInEventArgs (EventHint.EH_TimeoutChanged, ini));
			}
		}

        private void EditModbusGeraete(object sender, System.EventArgs e)
        {
            IXRIRIO.GrafPro.HwForms.FormModbusProCfg dlg = new IXRIRIO.GrafPro.HwForms.FormModbusProCfg();
            DialogResult res = dlg.ShowDialog();

            // On OK the Modbus device data in the hardware library is unloaded and loaded again,
            // so the edits take effect, before listeners are notified without a sender.
            if (res == DialogResult.OK)
            {
                CSaHwBibliothek blib = Daten.HwLibrary;
                CSaHwBibliothek.UnloadModbusPro(blib);
                CSaHwBibliothek.LoadModbusPro(blib);
                Globals.GrafProMessenger.RaiseSyncNotify(null, new SaPlugInEventArgs(EventHint.EH_ChangedModbusProAdr, null));
            }
        }

        private void EditDimList(object sender, System.EventArgs e)
        {
            // The dialog result is not used; any changes are made inside the dialog.
            IXRIRIO.GrafPro.FormUtils.DlgDimVerwaltung dlg = new IXRIRIO.GrafPro.FormUtils.DlgDimVerwaltung();
            DialogResult res = dlg.ShowDialog();
        }

        private void EditErsatztextList(object sender, System.EventArgs e)
        {
            // As with the dimension list, all work happens inside the dialog and its result is
            // ignored.
            IXRIRIO.GrafPro.FormUtils.DlgErsatztextVerwaltung dlg = new IXRIRIO.GrafPro.FormUtils.DlgErsatztextVerwaltung();
            DialogResult res = dlg.ShowDialog();
        }

        private void menuOnlineLabel(object sender, System.EventArgs e)
        {
            // Flips the global flag and sets the menu check mark to the new value, so both stay in
            // step; the sender must be a menu item.
            if (!Globals.ShowOnlineLabel)
            {
                ToolStripMenuItem mi = (ToolStripMenuItem)sender;
                bool val = Globals.ShowOnlineLabel = true;
                mi.Checked = val;
            }
            else
            {
                ToolStripMenuItem mi = (ToolStripMenuItem)sender;
                bool val = Globals.ShowOnlineLabel = false;
                mi.Checked = val;
            }
        }

        /// <summary>Programmeigenschaften anpassen</summary>
        private void OnProgAnpassen(object sender, System.EventArgs e)
        {
            // The dialog edits a clone, so Cancel leaves the stored settings untouched; only OK
            // replaces them with the edited copy.
            SaGProPropertiesEx setting = Registry.Daten.GProProp.Clone() as SaGProPropertiesEx;

            FormProgEigenschaften dlg = new FormProgEigenschaften(setting);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                Registry.Daten.GProProp = setting;
            }
            dlg.Dispose();
        }

        /// <summary>Digital Signatur installieren</summary>
        private void LicenceInstall(object sender, System.EventArgs e)
        {
            // A major OS version above 5 takes the else branch, where a user without administrator
            // rights is only told and the handler returns.
            bool isVistaOrBetter = System.Environment.OSVersion.Version.Major > 5;
            if (!isVistaOrBetter)
            {
                bool isAdmin = IXRIRIO.E33_Utils.GrafPro.Security.CheckUser.IsUser(System.Security.Principal.WindowsBuiltInRole.Administrator);
                // On the older systems a user without administrator rights is asked for other
                // credentials; an administrator skips the loop and installs directly at the end.
                if (!isAdmin)
                {
                    MessageBox.Show(LangUtils.TranslateMsgBoxText("GrafPro.LicenceInstall_InfoText1"), LangUtils.Translate("GrafPro.FullTitle"));

                    // The loop repeats until an administrator logon succeeds; cancelling the login
                    // dialog leaves it through the return after the if.
                    while (true)
                    {
                        // Admingruppenangehöriger einloggen 
                        IXRIRIO.E33_Utils.GrafPro.Security.FormLoginUser FormLogin = new IXRIRIO.E33_Utils.GrafPro.Security.FormLoginUser();
                        if (FormLogin.ShowDialog() == DialogResult.OK)
                        {
                            IXRIRIO.E33_Utils.GrafPro.Security.ImpersonateUser Client = new IXRIRIO.E33_Utils.GrafPro.Security.ImpersonateUser();
                            if (Client != null)
                            {
                                bool isLogon = Client.impersonateValidUser(FormLogin.SelectedUser, FormLogin.SelectedDomain, FormLogin.SelectedPassword);
                                if (isLogon)
                                {
                                    // Rights are checked again under the new logon; a
                                    // non-administrator account is logged off and the login is
                                    // offered again.
                                    bool isAdmin2 = IXRIRIO.E33_Utils.GrafPro.Security.CheckUser.IsUser(System.Security.Principal.WindowsBuiltInRole.Administrator);
                                    if (!isAdmin2)
                                    {
                                        // Admingruppenangehöriger ausloggen 
                                        Client.undoImpersonation();
                                        MessageBox.Show(LangUtils.TranslateMsgBoxText("GrafPro.LicenceInstall_InfoText2"), LangUtils.Translate("GrafPro.FullTitle"));
                                        continue;
                                    }

                                    // The licence is installed under the impersonated
                                    // administrator, whose logon is undone before returning, so
                                    // the final install call is not reached on this path.
                                    DoInstallLicence();

                                    // Admingruppenangehöriger ausloggen 
                                    Client.undoImpersonation();
                                    return;
                                }
                                else
                                {
                                    // A failed logon shows a message and offers the login again.
                                    MessageBox.Show(LangUtils.TranslateMsgBoxText("GrafPro.LicenceInstall_InfoText3"), LangUtils.Translate("GrafPro.FullTitle"));
                                    continue;
                                }
                            }
                            else
                            {
                                MessageBox.Show("ERROR LicenceInstall(): ImpersonateUser is null");
                                return;
                            }
                        }
                        return;
                    }
                }
            }
            else
            { 
                bool isAdmin = IXRIRIO.E33_Utils.GrafPro.Security.CheckUser.IsUser(System.Security.Principal.WindowsBuiltInRole.Administrator);
                if (!isAdmin)
                {
                    MessageBox.Show(LangUtils.TranslateMsgBoxText("GrafPro.LicenceInstall_InfoText4"), LangUtils.Translate("GrafPro.FullTitle"));
                    return;
                }
            }

            DoInstallLicence();
        }

        private void menuShowBACnetExplorer_Click(Object sender, EventArgs e)
        {
            // Nothing happens when the explorer instance is missing or not valid.
            if (m_instBAcnetExperience != null && m_instBAcnetExperience.IsValid)
            {
                System.Windows.Forms.Form form = m_instBAcnetExperience.GetProperty("Form") as System.Windows.Forms.Form;
                // A missing or disposed window is opened anew through ShowDialog; an existing one
                // is only shown again.
                if (form == null || (form != null && form.IsDisposed))
                    m_instBAcnetExperience.CallFunc("ShowDialog", null);
                else
                    form.Show();
            }

        }

        private void menuAddDpToList(Object sender, EventArgs e)
        {
            Anlage anlage = Daten.CurrentProjekt;   
            if (anlage != null)
            {
                // The global ID list is created on first use and kept; later calls add to it.
                if (Globals.Dpkt_ID_Liste == null)
                    Globals.Dpkt_ID_Liste = new IdListe();

                // über alle Signalbausteine und Parameterbausteine
                int Cs, Ms, Ss , Os;
                int OutsideGeometry, OutsidePosition;

                // Only the ID keys of the returned tables are used; the counts from the out
                // parameters are discarded.
                Hashtable tbl = anlage.FbCfg.SIG.CountAllSigInPlanListe(out Cs, out Ms, out Ss, out Os,null);
                foreach (uint id in tbl.Keys)
                    ((IdListe)Globals.Dpkt_ID_Liste).Add(id);

                Hashtable tblM = anlage.FbCfg.PARA.CountAllParaInPlanListe(out Cs, out Ms, out Ss, out Os,out OutsideGeometry,out OutsidePosition, null, true);
                foreach (uint idM in tblM.Keys)
                    ((IdListe)Globals.Dpkt_ID_Liste).Add(idM);
            }
            // Listeners are told the list was updated even when no project is open and nothing was
            // added.
            Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.EH_DLayerListUpdated, null));
        }

        private void menuShowFill(Object sender, EventArgs e)
        {
            // Shows the ID usage dialog; no project check is made here.
            IXRIRIO.GrafPro.FormUtils.IdVerbrauchEx dlg = new IXRIRIO.GrafPro.FormUtils.IdVerbrauchEx();
            dlg.ShowDialog();
        }

        /// <summary>Trace of TCP/IP communication with PLC</summary>
        private void menuTraceTcpIP(Object sender, EventArgs e)
        {
            // Toggles TCP/IP tracing and sets the menu check mark to the same value; the sender
            // must be a menu item.
            if (!Trace.Trace_TcpIp)
                ((ToolStripMenuItem)sender).Checked  = Trace.Trace_TcpIp = true;
            else
                ((ToolStripMenuItem)sender).Checked  = Trace.Trace_TcpIp = false;
        }

        private void menuManageLanguageDatabase(Object sender, EventArgs e)
        {
            Anlage anlage = Daten.CurrentProjekt;
            // The language database dialog is offered only while a project is open.
            if (anlage != null)
            {
                //DatenBank öffnen
                GrafPro2.Dlg.FormManageLangDB dlg = new GrafPro2.Dlg.FormManageLangDB();
                dlg.ShowDialog();
            }
        }
    }
}
