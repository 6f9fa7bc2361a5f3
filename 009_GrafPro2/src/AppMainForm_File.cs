/*
 * Runs the main form's project commands from the File menu: creating a project from a template
 * XML, opening one from a dialog or a given path, closing it, saving it into a new directory,
 * zipping it and restoring it from a zip. Creating, opening and restoring share one sequence. Each
 * refuses while the current project has unsaved changes and rejects an XML path already among the
 * loaded projects. It then closes the current project without saving, loads the file through
 * PrepareAndLoadProject and checks the licence. If that passes it hooks undo/redo notifications,
 * checks the project data and broadcasts ProjektChanged before refreshing title, connection
 * manager, registry data and plan selection. A load failure removes the half-loaded project from
 * Daten, then logs and shows the error. Closing goes through menuFileClose_Click and
 * CleanUpAnlage, which release hardware, undo states and global ID and clipboard state.
 */
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;

namespace GrafPro2
{
	/// <summary>
	/// Zusammenfassung für AppMainForm.
	/// </summary>
	public partial class AppMainForm : Form, IEventLogNotiy, IMessengerNotify, SaPluginInterface.IProjektDaten, SaPluginInterface.ISaPluginHost, SaPluginInterface.IAppForm, IAppForm_Base, SaPluginInterface.IAppFormFunc, SaPluginInterface.ISplashWindow, SaErrorMessageBox.IFrmGpErrorText
	{
		#region Verschiedene Menü-Ereignisbehandler

		// New File  ----------------------------------------------------------------------
		private void menuFileNew_Click(object sender, System.EventArgs e)
		{
            // An unsaved current project blocks the whole command (message DialogNeueAnlageText4),
            // so the later close-without-save cannot lose changes; a null current project lets it
            // proceed.
            Anlage an = Daten.CurrentProjekt;
            if (!(an != null && an.IsChanged))
            {
                // Maske zur Anlagenanlage öffnen
                FormNeueAnlage fna = new FormNeueAnlage(DriveUtil.ProjektDirectoryVorlage(""));
                // A non-empty m_defaultName is prefilled into the dialog; because cancel and the
                // existing-file case set it to "-", which is non-empty, the next call prefills
                // "-".
                if(m_defaultName != "")
                    fna.AnlagenName = m_defaultName;

                if (fna.ShowDialog(this) == DialogResult.OK)
                {
                    // Prüfungsform schließen
                    CloseDlgConsistencyCheck();
                    // The new project starts as a file copy of the template XML; if the template
                    // is missing, nothing is created and DialogNeueAnlageText2 is shown.
                    string vorlageFileName = DriveUtil.DbVorlageNameXML();

                    string projektDirectory = DriveUtil.ProjektDirectoryVorlage(fna.AnlagenName);
                    // Example: the name Werk1 gives <projektDirectory>\Werk1.xml, one file per
                    // project folder, named like the project.
                    string fullFileName = projektDirectory + @"\" + fna.AnlagenName + ".xml";

                    // An existing XML at the target path is never overwritten; the user gets
                    // DialogNeueAnlageText3 instead.
                    if (!File.Exists(fullFileName))
                    {
                        if (File.Exists(vorlageFileName))
                        {
                            // The directory must exist before File.Copy, which does not create
                            // folders.
                            DriveUtil.CreateDirectoryGP(projektDirectory);

                            File.Copy(vorlageFileName, fullFileName);

                            // Geladene Projekte abfragen
                            bool isAlreadyLoaded = false;
                            // Enumerates every loaded project regardless of state, so a match with
                            // any of them blocks reloading the same file.
                            ArrayList anlageList = Daten.EnumProjekte(Daten.State.All);
                            foreach (Anlage anlageTemp in anlageList)
                            {
                                // The string comparison is exact and case-sensitive, so the same
                                // file reached by a path differing only in case or form counts as
                                // not loaded.
                                isAlreadyLoaded = (anlageTemp.XMLBasisFileName == fullFileName);
                                if (isAlreadyLoaded)
                                {
                                    break;
                                }
                            }

                            if (!isAlreadyLoaded)
                            {
                                Anlage anl = null;
                                System.Exception anlException = null;
                                try
                                {
                                    // The current project is known to be unchanged here, so
                                    // closing it without saving discards nothing.
                                    CloseOpenProjectWithoutSave(an);

                                    anl = PrepareAndLoadProject(null, fullFileName, false, true);

                                    // On a failed licence check the method returns at once,
                                    // skipping the title, connection manager, registry and plan
                                    // steps below.
                                    if (CheckUserLicenceForProject(anl, fullFileName))
                                    {
                                        //##GP_UNDO_REDO##
                                        OnUndoRedoStatesChanged("", 0, 0, 0);
                                        TurboDataSetGP dataset = anl.DataSetProjekt;
                                        // Subscribes the form to the new dataset's undo/redo
                                        // events after first resetting the displayed state to zero
                                        // counts.
                                        dataset.doUndoRedoStatesChanged += new TurboDataSetGP.OnUndoRedoStatesChanged(this.OnUndoRedoStatesChanged);

                                        // Projekt-Daten überprüfen, ggf. neu erstellen
                                        CheckProjektDaten();

                                        // Anlage geladen
                                        Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ProjektChanged, anl));

                                        // ToolBox hinzufügen
                                        UpdateToolButton(null);
                                    }
                                    else
                                    {
                                        return; // gleich raus damit
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    // The exception is kept and handled after the try block, so
                                    // the title and registry steps below still run after a failed
                                    // load.
                                    anlException = ex;
                                }

                                if (anlException != null)
                                {
                                    // Wraps the exception into a GPException with
                                    // DialogOpenAnlageText1 as context text for logging and
                                    // display.
                                    GPException excp = GPException.CastException(anlException, LangUtils.Manager["GrafPro.DialogOpenAnlageText1"]);
                                    try
                                    {
                                        // Removes the partially loaded project by its file name;
                                        // errors from that removal are swallowed so the original
                                        // load error is the one reported.
                                        Daten.RemoveProjekt(fullFileName, true);
                                    }
                                    catch
                                    {
                                        // ungültiges Projekt: Keine weiteren Fehler ausgeben 
                                    }
                                    SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), excp);
                                    SaErrorMessageBox.DisplayError(excp);
                                }

                                // Titel setzen
                                SetMainTitle(Daten.CurrentProjektName);
                                // Connection-Manager-Daten aktualisieren
                                UpdateConnectionManager();
                                // Zuletztbenutztinfo speichern
                                SaveDataInRegistry();
                                // Runs after success and after a handled failure, leaving no plan
                                // selected.
                                SelectPlan(null);
                            }
                            else
                            {
                                // The freshly copied file already belongs to a loaded project;
                                // DialogNeueAnlageText1 is shown and nothing is loaded.
                                MessageBoxSa.Show(LangUtils.Manager["GrafPro.DialogNeueAnlageText1"], LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                        }
                        else
                        {
                            MessageBoxSa.Show(LangUtils.Manager["GrafPro.DialogNeueAnlageText2"], LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        MessageBoxSa.Show(LangUtils.Manager["GrafPro.DialogNeueAnlageText3"], LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        m_defaultName = "-";
                    }
                }
                else
                {
                    m_defaultName = "-";
                }
                // Disposes the dialog on every path except the licence-failure return.
                fna.Dispose();
            }
            else
            {
                MessageBoxSa.Show(LangUtils.Manager["GrafPro.DialogNeueAnlageText4"], LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
		}

		// Open File  ----------------------------------------------------------------------
		private void menuFileOpen_Click(object sender, System.EventArgs e)
		{
            // Same unsaved-changes guard as for a new project: a changed current project blocks
            // opening.
            Anlage an = Daten.CurrentProjekt;
            if (!(an != null && an.IsChanged))
            {
                // Anlage öffnen: Dialog
                FormOpenAnlage fna = new FormOpenAnlage(DriveUtil.AnlagenPfad());
                // Unlike the new-project dialog, this one is shown without an owner window.
                if (fna.ShowDialog() == DialogResult.OK)
                {
                    // Prüfungsform schließen
                    CloseDlgConsistencyCheck();

                    // Geladene Projekte abfragen
                    bool isAlreadyLoaded = false;
                    ArrayList anlageList = Daten.EnumProjekte(Daten.State.All);
                    foreach (Anlage anlageTemp in anlageList)
                    {
                        // Same exact, case-sensitive path comparison as in menuFileNew_Click.
                        isAlreadyLoaded = (anlageTemp.XMLBasisFileName == fna.FullFileName);
                        if (isAlreadyLoaded)
                        {
                            break;
                        }
                    }

                    // Repaints the form right after the dialog closes, before the long blocking
                    // load starts.
                    this.Update();

                    // Anlage ist noch nicht geladen
                    if (!isAlreadyLoaded)
                    {
                        Anlage anl = null;
                        try
                        {
                            try
                            {
                                CloseOpenProjectWithoutSave(an);

                                // The wait cursor and status text are reset in the finally block
                                // below, including on the licence-failure return and on
                                // exceptions.
                                this.Cursor = Cursors.WaitCursor;
                                WriteStatusMessage(LangUtils.Translate("GrafPro.Txt_ProjektdatenLaden"));
                                // An empty file name skips loading, but the tool buttons, title,
                                // connection manager, registry and plan steps still run.
                                if (fna.FullFileName != "")
                                {
                                    anl = PrepareAndLoadProject(null, fna.FullFileName, false, false);

                                    if (CheckUserLicenceForProject(anl, fna.FullFileName))
                                    {
                                        //##GP_UNDO_REDO##
                                        OnUndoRedoStatesChanged("", 0, 0, 0);
                                        TurboDataSetGP dataset = anl.DataSetProjekt;
                                        dataset.doUndoRedoStatesChanged += new TurboDataSetGP.OnUndoRedoStatesChanged(this.OnUndoRedoStatesChanged);

                                        // Projekt-Daten überprüfen, ggf. neu erstellen
                                        CheckProjektDaten();

                                        // Anlage geladen
                                        Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ProjektChanged, anl));
                                    }
                                    else
                                    {
                                        // Returns from inside the try, so the finally block still
                                        // resets status text and cursor, but the title and
                                        // registry steps are skipped.
                                        return; // gleich raus damit
                                    }
                                }

                                // ToolBox hinzufügen
                                UpdateToolButton(null);
                            }
                            finally
                            {
                                WriteStatusMessage("");
                                this.Cursor = Cursors.Default;
                            }

                            // Projektnamen setzen
                            SetMainTitle(Daten.CurrentProjektName);
                            // Connection-Manager-Daten aktualisieren
                            UpdateConnectionManager();
                            // Zuletztbenutztinfo speichern
                            SaveDataInRegistry();
                            SelectPlan(null);
                        }
                        catch (System.Exception ex)
                        {
                            // Any exception from loading or from the title/registry steps ends up
                            // here.
                            GPException excp = GPException.CastException(ex, LangUtils.Manager["GrafPro.DialogOpenAnlageText1"]);
                            try
                            {
                                // Unlike the other load paths, plugins are told to close the
                                // failed project first; anl may still be null if the load itself
                                // threw.
                                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ProjektCloseLevel1, anl));
                                Daten.RemoveProjekt(fna.FullFileName, true);
                            }
                            catch
                            {
                                // ungültiges Projekt: Keine weiteren Fehler ausgeben 
                            }
                            // Logging comes after the cleanup attempt, whose own errors are
                            // swallowed.
                            SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), excp);
                            SaErrorMessageBox.DisplayError(excp);
                        }
                    }
                    else
                    {
                        MessageBoxSa.Show(LangUtils.Manager["GrafPro.DialogNeueAnlageText1"], LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                fna.Dispose();
            }
            else
            {
                MessageBoxSa.Show(LangUtils.Manager["GrafPro.DialogNeueAnlageText4"], LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Opens a project from a path given by code instead of a dialog, as used after a zip
        /// restore, with the same guards and load sequence as menuFileOpen_Click; it does not close
        /// the consistency-check form.
        /// </summary>
        private void ProgFileOpen(string strFullFileName)
        {
            Anlage an = Daten.CurrentProjekt;
            // Still refuses when the current project has unsaved changes.
            if(!(an != null && an.IsChanged))
            {
                bool isAlreadyLoaded = false;
                ArrayList anlageList = Daten.EnumProjekte(Daten.State.All);
                foreach (Anlage anlageTemp in anlageList)
                {
                    isAlreadyLoaded = (anlageTemp.XMLBasisFileName == strFullFileName);
                    if (isAlreadyLoaded)
                    {
                        break;
                    }
                }

                // Repaints before the blocking load, as in menuFileOpen_Click.
                this.Update();
                if (!isAlreadyLoaded)
                {
                    Anlage anl = null;
                    try
                    {
                        try
                        {
                            CloseOpenProjectWithoutSave(an);

                            this.Cursor = Cursors.WaitCursor;
                            WriteStatusMessage(LangUtils.Translate("GrafPro.Txt_ProjektdatenLaden"));
                            // There is no empty-path check here; an empty or invalid path surfaces
                            // as an exception handled by the outer catch.
                            anl = PrepareAndLoadProject(null, strFullFileName, false, false);
                            if (CheckUserLicenceForProject(anl, strFullFileName))
                            {
                                //##GP_UNDO_REDO##
                                OnUndoRedoStatesChanged("", 0, 0, 0);
                                TurboDataSetGP dataset = anl.DataSetProjekt;
                                dataset.doUndoRedoStatesChanged += new TurboDataSetGP.OnUndoRedoStatesChanged(this.OnUndoRedoStatesChanged);

                                // Projekt-Daten überprüfen, ggf. neu erstellen
                                CheckProjektDaten();

                                // Anlage geladen
                                Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ProjektChanged, anl));

                                // ToolBox hinzufügen
                                UpdateToolButton(null);
                            }
                            else
                            {
                                // Returns through the finally block, which resets status and
                                // cursor.
                                return; // gleich raus damit
                            }
                        }
                        finally
                        {
                            WriteStatusMessage("");
                            this.Cursor = Cursors.Default;
                        }

                        // Projektnamen setzen
                        SetMainTitle(Daten.CurrentProjektName);
                        // Connection-Manager-Daten aktualisieren
                        UpdateConnectionManager();
                        // Zuletztbenutztinfo speichern
                        SaveDataInRegistry();
                        SelectPlan(null);
                    }
                    catch (System.Exception ex)
                    {
                        GPException excp = GPException.CastException(ex, LangUtils.Manager["GrafPro.DialogOpenAnlageText1"]);
                        try
                        {
                            // Removes the failed project by its path; removal errors are ignored
                            // so the load error is reported.
                            Daten.RemoveProjekt(strFullFileName, true);
                        }
                        catch
                        {
                            // ungültiges Projekt: Keine weiteren Fehler ausgeben 
                        }
                        SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), excp);
                        SaErrorMessageBox.DisplayError(excp);
                    }
                }
                else
                {
                    MessageBoxSa.Show(LangUtils.Manager["GrafPro.DialogNeueAnlageText1"], LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                MessageBoxSa.Show(LangUtils.Manager["GrafPro.DialogNeueAnlageText4"], LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        // ----------------------------------------------------------------------
        private void menuFileClose_Click(object sender, System.EventArgs e)
		{
			// Closes the current project after confirmation, optionally saving changes first, then
			// tears it down through CleanUpAnlage.
			try
			{
                DialogResult res = DialogResult.None;
                // Passing a boxed true as sender (as menuFileZipRestore_Click does) skips the
                // close confirmation; any other sender asks the user.
                bool bf = (sender is bool) && ((bool)sender == true);
                if(bf)
                {
                    res = DialogResult.Yes;
                }

				Anlage anlage = Daten.CurrentProjekt;
				// Guards the missing-project case before anlage.Name is read below.
				Func.CHECK(anlage == null, 10000);

				string str = LangUtils.Manager["GrafPro.DialogCloseAnlageText1a"] + " " + anlage.Name + " " + LangUtils.Manager["GrafPro.DialogCloseAnlageText1b"];
                // The question is only shown when no forced close was requested.
                if(res != DialogResult.Yes)
                {
                    res = MessageBoxEx.Show(str, LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                }
				
                if (res == DialogResult.Yes)
				{
					// Prüfungsform schließen
					CloseDlgConsistencyCheck();

					// A changed project triggers a second question; answering No discards the
					// changes and the close continues.
					if (anlage.IsChanged)
					{
						string strChanged = LangUtils.Manager["GrafPro.Speichern1a"] + " " + anlage.Name + " " + LangUtils.Manager["GrafPro.Speichern1b"] + "\n\n" + LangUtils.Manager["GrafPro.Speichern1c"];
						DialogResult result = MessageBoxEx.Show(strChanged, LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
						if (result == DialogResult.Yes)
						{
							try
							{
								Update();
								this.Cursor = Cursors.WaitCursor;
								WriteStatusMessage(LangUtils.Manager["GrafPro.Txt_ProjektdatenSpeichern"]);
								// The project is saved first and its file-tab info objects cleaned
								// up afterwards; if saving throws, the outer catch reports it and
								// CleanUpAnlage is never reached, so the project stays open.
								anlage.SaveToDB();
								anlage.DoCleanUpFilesTabInfoObjekte();
							}
							finally
							{
								// Runs even when saving throws, so status text and cursor never
								// stay in the busy state.
								WriteStatusMessage("");
								this.Cursor = Cursors.Default;
							}
						}
					}
					// Hardware Geräte löschen

					CleanUpAnlage( anlage);
				}
			}
			catch (System.Exception excp)
			{
				// Errors during close are logged and shown to the user; callers can check
				// Daten.CurrentProjekt to see whether the project was actually closed.
				GPException	gpe = GPException.CastException(excp);
				SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpe);
				SaErrorMessageBox.DisplayError(gpe);
			}
			finally
			{
			}
		}

		/// <summary>
		/// Releases everything tied to a project in a fixed order: hardware, undo states, plugin
		/// close notice, global IDs, project list entry, clipboard and open forms, then refreshes
		/// the UI. Errors are only logged, not shown, and a failure midway leaves the remaining
		/// steps undone.
		/// </summary>
		private void CleanUpAnlage( Anlage objAnl)
		{
			try 
			{
				// Hardware Geräte löschen
				objAnl.HwCfg.ReleaseHwGeraete();
				// Undo/redo history is dropped before the plugins are notified, so no undo state
				// survives the close.
				objAnl.DataSetProjekt.deleteAllStates();
				// Projekt schließen
				Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ProjektCloseLevel1, objAnl));
                // The global ID manager and ID list are reset after plugins have handled
                // ProjektCloseLevel1, while the project is still registered in Daten.
                Globals.IdMgr = null;
                ((IdListe)Globals.Dpkt_ID_Liste).Clear();
                // Removes the project by its name, whereas failed loads elsewhere remove by file
                // path.
                Daten.RemoveProjekt(objAnl.Name);
		        GlobalClipboard.Clear();
                FrmManager.RemoveAllFrmFromAnlage(objAnl.Name);
				// Title, connection manager and tool buttons are refreshed from whatever project
				// Daten now reports as current, which may be none.
				SetMainTitle(Daten.CurrentProjektName);
				UpdateConnectionManager();
				UpdateToolButton(null);
				// A BACnet project flag is cleared and plugins are notified with a null project so
				// they drop their BACnet state.
				if(Globals.BACnetProject)
				{
					Globals.BACnetProject = false;
					Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.GrafProBACnetSetProject, null));
				}
				toolStripStatusUndoManager.Text = "";
                // Forces a full garbage collection across all generations to reclaim the closed
                // project's memory at once.
                GC.Collect(GC.MaxGeneration);
			}
			catch (System.Exception excp)
			{
				GPException	gpe = GPException.CastException(excp);
				// Logged only; the caller decides what to show, and menuFileZipRestore_Click
				// checks Daten.CurrentProjekt afterwards.
				SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpe);
			}
		}
	
		// Save As  ----------------------------------------------------------------------
		private void menuFileSaveAs_Click(object sender, System.EventArgs e)
		{
			DoSaveAs();
		}

		// Save As - New Project -------------------------------------------------------------
		private void menuFileSaveAsNewProject_Click(object sender, System.EventArgs e)
		{
			// Aktuelles Projekt sichern
			Anlage anl = Daten.CurrentProjekt;

			// Guards the missing-project case before anl.Name is read.
			Func.CHECK(anl == null, 10000);

			// Liste der existierenden Verzeichnisse erzeugen
			string sDir = DriveUtil.AnlagenPfad();
			string sProjektName = anl.Name;

			// The projects folder is created if missing so Directory.GetDirectories does not
			// throw.
			if(!Directory.Exists(sDir))
				DriveUtil.CreateDirectoryGP(sDir);

			string []dirs1 = Directory.GetDirectories(sDir);
			List<string> dirListe = new List<string>();

			string dp = sDir + @"\";
			foreach(string dir in dirs1)
			{
				// Strips the folder prefix to get the subfolder name; example: <sDir>\Werk1
				// becomes Werk1.
				string secDir = dir.Replace(dp,"");
				string contains = dir + @"\GrafPro\" + secDir + ".xml";
				// Only subfolders holding <name>\GrafPro\<name>.xml count as projects, which is
				// the layout this method produces for the copy.
				if(File.Exists(contains))
				{
					dirListe.Add(secDir);
				}
			}

			string tempDir="";
			// Finds the first free numbered name: with Werk1_1 and Werk1_2 present the proposal is
			// Werk1_3; if 1 to 998 are all taken, the last assigned Werk1_998 remains.
			for( int i = 1; i < 999; i++)
			{
				tempDir = sProjektName + "_" + i.ToString();
				if(!dirListe.Contains(tempDir))
					break;
			}

			// Dialog zum Umsetzen anzeigen
			DlgSaveAsNewProject dlg = new DlgSaveAsNewProject();
			dlg.ProjektName = sProjektName;
			// The dialog gets the existing project names, presumably to check the user's choice
			// against them.
			dlg.DirListe = dirListe;
			dlg.Directory = tempDir;
			dlg.Ueberschreiben = false;

			DialogResult res = dlg.ShowDialog();
			if(res == DialogResult.OK)
			{
				this.Cursor = Cursors.WaitCursor;
				try
				{
					string dirUebernommen = dlg.Directory;
					// Example: choosing Werk1_3 gives <sDir>\Werk1_3\GrafPro\ as target and
					// <sDir>\Werk1\GrafPro\ as source.
					string dirNeu = Path.Combine(sDir, dirUebernommen + @"\GrafPro\");
					string dirOrig = Path.Combine(sDir, sProjektName + @"\GrafPro\");

					DriveUtil.CreateDirectoryGP(dirNeu);
					// Copies the whole project folder, so files next to the XML move along with
					// it.
					IXRIRIO.E33_Utils.SFU.CopyDir(dirOrig,dirNeu);

					// Renames the copied XML to the new folder name so the copy matches the
					// <name>\GrafPro\<name>.xml layout.
					File.Move(Path.Combine(dirNeu, sProjektName + ".xml"),Path.Combine(dirNeu, dirUebernommen + ".xml"));
					WriteStatusMessage(LangUtils.Manager["GrafPro.Txt_ProjektdatenSpeichern"]);
					// Writes the in-memory data, including unsaved changes, into the renamed copy.
					anl.SaveToNewDB(Path.Combine(dirNeu, dirUebernommen + ".xml"));
					WriteStatusMessage("");

					// The original is closed without saving, so its files on disk keep their last
					// saved state.
					CloseOpenProjectWithoutSave(anl);

					WriteStatusMessage(LangUtils.Translate("GrafPro.Txt_ProjektdatenLaden"));
					string neu = Path.Combine(dirNeu, dirUebernommen + ".xml");
					// Reloads from the new file so the application continues working on the copy.
					Anlage anlneu = PrepareAndLoadProject(null, neu, false, false);

                    if (CheckUserLicenceForProject(anlneu, neu))
                    {
                        //##GP_UNDO_REDO##
                        OnUndoRedoStatesChanged("", 0, 0, 0);
                        TurboDataSetGP dataset = anlneu.DataSetProjekt;
                        dataset.doUndoRedoStatesChanged += new TurboDataSetGP.OnUndoRedoStatesChanged(this.OnUndoRedoStatesChanged);

                        // Projekt-Daten überprüfen, ggf. neu erstellen
                        CheckProjektDaten();

                        // Anlage geladen
                        Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ProjektChanged, anlneu));

                        UpdateToolButton(null);
                        WriteStatusMessage("");
                        SetMainTitle(Daten.CurrentProjektName);
                        UpdateConnectionManager();
                        SaveDataInRegistry();
                        SelectPlan(null);
                    }
                    else
                    {
                        // Returns through the finally block, so ProjektSaveAs is still raised and
                        // the cursor reset.
                        return; // gleich raus damit
                    }
				}
				catch (System.Exception excp)
				{
					GPException	gpe = GPException.CastException(excp);
					SaEventLog.Do.WriteToErrLog(MethodBase.GetCurrentMethod(), gpe);
					// A failure leaves whatever was already copied or closed in that state;
					// nothing is rolled back.
					SaErrorMessageBox.DisplayError(gpe);
				}
				finally
				{
					// Handle bestimmte Events
					Globals.GrafProMessenger.RaiseSyncNotify(this, new SaPlugInEventArgs(EventHint.ProjektSaveAs, null));
					this.Cursor = Cursors.Default;
				}
			}
		}

		// Zip Save   ----------------------------------------------------------------------
		private void menuFileZipSave_Click(object sender, System.EventArgs e)
		{
			// Aktuelles Projekt sichern
			Anlage anl = Daten.CurrentProjekt;
			// Before zipping, changes must be saved; answering No aborts the zip entirely.
			if (anl.IsChanged)
			{
				string str = LangUtils.Manager["GrafPro.Speichern1a"] + " " + anl.Name + " " + LangUtils.Manager["GrafPro.Speichern1b"] + "\n\n" + LangUtils.Manager["GrafPro.Speichern1c"];
				DialogResult result = MessageBoxSa.Show(str, LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
				{
					// Yes runs the save-as routine before zipping.
					DoSaveAs();
				}
                else
                    return;
			}

			this.Cursor = Cursors.WaitCursor;

			// The returned text is shown to the user as the result message.
			string sZIP = anl.DoZIP("", "", true);

			this.Cursor = Cursors.Default;

			MessageBoxSa.Show(sZIP, LangUtils.Translate("GrafPro.FullTitle"));
		}

		// Zip Save As  ----------------------------------------------------------
		private void menuFileZipSaveAs_Click(object sender, System.EventArgs e)
		{
			// Aktuelles Projekt sichern
			Anlage anl = Daten.CurrentProjekt;
			if (anl.IsChanged)
			{
				string str = LangUtils.Manager["GrafPro.Speichern1a"] + " " + anl.Name + " " + LangUtils.Manager["GrafPro.Speichern1b"] + "\n\n" + LangUtils.Manager["GrafPro.Speichern1c"];
				DialogResult result = MessageBoxSa.Show(str, LangUtils.Manager["GrafPro.FullTitle"], MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
				{
					DoSaveAs();
				}
                else
                    return;
			}

			this.Cursor = Cursors.WaitCursor;

			// The save-as variant returns a message that is shown only when it is not blank.
			string encodeOK = anl.DoZIPAs();

			this.Cursor = Cursors.Default;

		 	if(encodeOK.Trim().Length > 0)MessageBoxSa.Show(encodeOK, LangUtils.Translate("GrafPro.FullTitle"));
		}

		// Zip Restore   ----------------------------------------------------------
		private void menuFileZipRestore_Click(object sender, System.EventArgs e)
		{
			// Connection Manager schließen, falls er offen ist
			CloseDlgConsistencyCheck();

			string sPath = Registry.Daten.TransportPath;

			ZipRestore	fsr      = new ZipRestore();
			// An empty result means no zip was chosen, and the restore stops before anything
			// changes.
			string sFullPathName = fsr.SelectProject();

			if(sFullPathName == "")
				return;

			string srcPath       = Path.GetDirectoryName(sFullPathName);
			// Stores the folder of the selected zip in Registry.Daten.TransportPath.
			Registry.Daten.TransportPath = srcPath;

			// The target is checked before the current project is closed, so a refused destination
			// leaves it untouched.
			if(!fsr.CheckDestination())
				return;

			// vorhandene Anlage schließen (speichern falls geändert)
			Anlage anl = Daten.CurrentProjekt;
			if ( anl != null &&  anl.Name != "")
			{
                // Forced close: the close confirmation is skipped, but a changed project still
                // gets the save question.
                this.menuFileClose_Click(true, null);
                // The same project still being current means the close failed, so the restore
                // stops before extracting.
                if (Daten.CurrentProjekt == anl)
                    return;
			}

			string strZip  = sFullPathName;
			// Extraction reports success as a bool; on false nothing is opened.
			bool sStat = fsr.Extract(strZip);
			if(sStat)
			{
				// Builds the extracted project's XML path from the ZipRestore results, in the same
				// <folder>\<name>.xml form used when creating projects.
				string fName = fsr.ProjektPfad + @"\" + fsr.ProjektName + ".xml";
				// prüfen, ob dieses Projekt geladen ist

                ProgFileOpen(fName);
			}
		}
		#endregion
	}
}
