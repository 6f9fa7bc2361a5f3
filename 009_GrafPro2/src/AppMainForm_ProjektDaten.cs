/*
 * Provides the project-data services that the main form offers to plugins. CheckProjektDaten runs
 * the one-shot conversions that the loaded project reports as pending, and NavigateTo turns an
 * object ID into messenger notifications that open the matching plan. SendParaToStation and
 * SendParaToPlanStation hand parameters to m_mgrRWpara with WriteParaComplete as callback, and
 * that callback moves to the UI thread before writing returned values into the parameter model.
 * The remaining methods build station lookup tables and advise lists for online monitoring from
 * HwInfo and Daten.CurrentProjekt, and they fall back to false, null or "" when no project is
 * loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Northwoods.Go;

using ICSharpCode.SharpZipLib.Zip;

using GProProgrammInfo;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using IXRIRIO.E33_Utils.EventLog;
using static IXRIRIO.E33_Utils.EventLog.SaErrorMessageBox;

using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.GoObjects;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.WmBibliothek;


namespace GrafPro2
{
	public partial class AppMainForm : System.Windows.Forms.Form,
		IEventLogNotiy,
		IMessengerNotify,
		SaPluginInterface.IProjektDaten,
		SaPluginInterface.ISaPluginHost,
		SaPluginInterface.IAppForm,
		IAppForm_Base,
		SaPluginInterface.IAppFormFunc,
		SaPluginInterface.ISplashWindow,
		IFrmGpErrorText
	{
		/// <summary>
		/// Runs each program event that the current project reports as active, one conversion per
		/// event, and reports each outcome back through ProgEventHandled. Conversion errors go to
		/// the event log, a message box or the ProgEventHandled text; on every path that completes,
		/// the method returns true.
		/// </summary>
		public bool CheckProjektDaten()
		{
			// Pauses the calling thread for 300 ms before the current project is read.
			Thread.Sleep(300);
			Anlage oProj = Daten.CurrentProjekt;
			if (oProj != null)
			{
				//TopvertreterPrioFBsfromGPAnlage2021129
				CheckAndReOrgPrioFBsFromAnlage(oProj);
				string strTextAlleStationsnummer = "";
				List<CpuInfo> lstCpuInfos = HwInfo.CpuListe;
				// The Hashtable works as a set of the station numbers seen so far. ContainsKey is
				// checked before Add because Hashtable.Add throws ArgumentException on a key that
				// is already present, so two CPUs with station 5 make the second pass find the
				// key.
				Hashtable tabStationsnummern = new System.Collections.Hashtable();
				foreach (CpuInfo oCpu in lstCpuInfos)
				{
					bool blValueAddedToTable = tabStationsnummern.ContainsKey(oCpu.Station);
					IXRIRIO.E33_Utils.Exception.Func.CHECK(blValueAddedToTable, 21100, LangUtils.Translate("GrafPro.ErrorInvalidStationnumber"));
					tabStationsnummern.Add(oCpu.Station, null);
					strTextAlleStationsnummer += "" + oCpu.Station.ToString() + "\r\n";
				}
				//
				int iEreignisActive = 0;
				// Every event block that follows uses the same pattern: a value above zero means
				// the event is pending. The block runs the conversion, builds a log text, appends
				// the revision line when version info exists, and passes "OK" or "ERROR: " plus
				// the message to ProgEventHandled.
				iEreignisActive = oProj.IsProgEventActive("EVT_AddTabTextField");  //z->Kommentarmigration->V0.1.0.x->210129
				if (iEreignisActive > 0)
				{
					StringBuilder sbLog = new StringBuilder();
					bool blPmReportConversion = true;
					string strExitMsg;
					// Key counts the comments that were taken over or converted, and Value counts
					// the descriptions that were updated, as the log lines below label them.
					KeyValuePair<int, int> kvAnzahlConvertedComment2Tab = CheckAndConvertToTextExtObject_OnlyTextEmpty(out strExitMsg, true, blPmReportConversion);
					// An empty exit message means success. A non-empty one is written to the event
					// log as an Error and shown with the Hand icon instead of the counts.
					if (strExitMsg.Length <= 0)
					{
						//ShowMessage
						if ((kvAnzahlConvertedComment2Tab.Key > 0) || (kvAnzahlConvertedComment2Tab.Value > 0))
						{
							// With the develop flag set, the English detail lines are logged;
							// otherwise a single translated notice is used. For example, Key 3 and
							// Value 0 give "convert/take Comments: 3" and "update Description:
							// -/-".
							if (blPmReportConversion && Registry.Daten.DevelopFlag)
							{
								sbLog.AppendLine("text acquisition/conversion process");
								sbLog.AppendLine();
								sbLog.AppendLine("convert/take Comments: " + (kvAnzahlConvertedComment2Tab.Key > 0 ? kvAnzahlConvertedComment2Tab.Key.ToString() : "-/-"));
								sbLog.AppendLine("update Description: " + (kvAnzahlConvertedComment2Tab.Value > 0 ? kvAnzahlConvertedComment2Tab.Value.ToString() : "-/-"));
							}
							else sbLog.AppendLine(LangUtils.Translate("$ConvertCommentToNew"));
						}
						else
						{
							// When nothing was converted outside develop mode, sbLog stays empty,
							// so neither a log entry nor a message box follows.
							if (blPmReportConversion && Registry.Daten.DevelopFlag) sbLog.AppendLine("no acquisition/conversion needed");
						}
						if (sbLog.Length > 0)
						{
							SaEventLog.Do.WriteLog(null, EventLogEntryType.Information, sbLog.ToString());
							MessageBox.Show(sbLog.ToString(), LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
					}
					else
					{
						SaEventLog.Do.WriteLog(null, EventLogEntryType.Error, strExitMsg);
						MessageBox.Show(strExitMsg, LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					// The revision line is appended after the message box was shown, so it appears
					// only in the text stored through ProgEventHandled.
					if (GProProgrammInfo.VersionDef.CurrentSubVersionInfo != null) sbLog.Append("[GrafPro-Revision: " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevVersionString + " | " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevModifikations + " | " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevDateString + "]");
					string strResult = (strExitMsg.Length <= 0 ? "OK" : "ERROR: " + strExitMsg);
					oProj.ProgEventHandled("EVT_AddTabTextField", strResult, sbLog.ToString());
				}
				iEreignisActive = oProj.IsProgEventActive("EVT_AddTabTextField_To_Prozessmodell"); //z->Kommentarmigration->V0.1.0.x->pm->210129
				if (iEreignisActive > 0)
				{
					StringBuilder sbLog = new StringBuilder();
					string strExitMsg;
					// Unlike the first event, this conversion shows no message box; its count and
					// result are only recorded on the project.
					int iAnzahlConverted = ConvertCommentToTabProzessmodell(out strExitMsg);
					sbLog.AppendLine("text acquisition/conversion process: convert comment: " + iAnzahlConverted.ToString());
					if (GProProgrammInfo.VersionDef.CurrentSubVersionInfo != null) sbLog.Append("[GrafPro-Revision: " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevVersionString + " | " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevModifikations + " | " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevDateString + "]");
					string strResult = (strExitMsg.Length <= 0 ? "OK" : "ERROR: " + strExitMsg);
					oProj.ProgEventHandled("EVT_AddTabTextField_To_Prozessmodell", strResult, sbLog.ToString());
				}
				iEreignisActive = oProj.IsProgEventActive("EVT_AddTabTextField_To_Grafik"); //z->NameCommentMigration->V0.1.0.x->g->210129
				if (iEreignisActive > 0)
				{
					StringBuilder sbLog = new StringBuilder();
					string strExitMsg;
					// Key counts converted names and Value counts converted comments; a zero count
					// prints as "-/-".
					KeyValuePair<int, int> kvAnzahlConverted = ConvertNameAndCommentToTabVisuObjekte_Grafik(out strExitMsg);
					sbLog.Append("text acquisition/conversion process: convert ");
					sbLog.Append("Name: " + (kvAnzahlConverted.Key > 0 ? kvAnzahlConverted.Key.ToString() : "-/-"));
					sbLog.Append(" | ");
					sbLog.AppendLine("Comment: " + (kvAnzahlConverted.Value > 0 ? kvAnzahlConverted.Value.ToString() : "-/-"));
					if (GProProgrammInfo.VersionDef.CurrentSubVersionInfo != null) sbLog.Append("[GrafPro-Revision: " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevVersionString + " | " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevModifikations + " | " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevDateString + "]");
					string strResult = (strExitMsg.Length <= 0 ? "OK" : "ERROR: " + strExitMsg);
					oProj.ProgEventHandled("EVT_AddTabTextField_To_Grafik", strResult, sbLog.ToString());
				}
				iEreignisActive = oProj.IsProgEventActive("EVT_CheckUnusedGrafik_in_Projekt"); //z->Check_Unused Graphics_in_Project->V0.1.0.x->211027
				if (iEreignisActive > 0)
				{
					StringBuilder sbLog = new StringBuilder();
					string strExitMsg;
					// The returned number is the count of graphics removed from the project, and
					// it goes into the log text.
					int iAnzahlDeleted = CheckUnusedGrafikInProjekt(out strExitMsg);
					sbLog.AppendLine("check unused graphic process: deleted (" + iAnzahlDeleted.ToString() + ") ");
					if (GProProgrammInfo.VersionDef.CurrentSubVersionInfo != null) sbLog.Append("[GrafPro-Revision: " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevVersionString + " | " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevModifikations + " | " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevDateString + "]");
					string strResult = (strExitMsg.Length <= 0 ? "OK" : "ERROR: " + strExitMsg);
					oProj.ProgEventHandled("EVT_CheckUnusedGrafik_in_Projekt", strResult, sbLog.ToString()); //z->Check_Unused Graphics_in_Project->V0.1.0.x->211027
				}
				iEreignisActive = oProj.IsProgEventActive("EVT_CheckSignalExternReference_in_Projekt"); //z->Check_Signal_ExternReference_in_Projekt->V0.1.0.x->220628
				if (iEreignisActive > 0)
				{
					StringBuilder sbLog = new StringBuilder();
					string strExitMsg;
					// The count of signals that received the ExternRefErw attribute is what gets
					// logged.
					int iAnzahlAdd = CheckSignalExternReferenceInProjekt(out strExitMsg);
					sbLog.AppendLine("add Attribute ExternRefErw: " + iAnzahlAdd.ToString() + " ");

					if (GProProgrammInfo.VersionDef.CurrentSubVersionInfo != null) sbLog.Append("[GrafPro-Revision: " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevVersionString + " | " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevModifikations + " | " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevDateString + "]");
					string strResult = (strExitMsg.Length <= 0 ? "OK" : "ERROR: " + strExitMsg);
					oProj.ProgEventHandled("EVT_CheckSignalExternReference_in_Projekt", strResult, sbLog.ToString());
				}
				iEreignisActive = oProj.IsProgEventActive("EVT_CheckMultistateParaSig_ModbusSlaveDP_in_Projekt"); //z->Check_Multistate_ParaSig_ModbusSlaveDP_in_Projekt->V0.1.0.x->240623
				if (iEreignisActive > 0)
				{
					StringBuilder sbLog = new StringBuilder();
					string strExitMsg;
					// The count of objects that received the ModbusUseRegCL attribute is what gets
					// logged.
					int iAnzahlAdd = CheckModbusSlaveDPInProjekt(out strExitMsg);
					sbLog.AppendLine("add Attribute ModbusUseRegCL: " + iAnzahlAdd.ToString() + " ");

					if (GProProgrammInfo.VersionDef.CurrentSubVersionInfo != null) sbLog.Append("[GrafPro-Revision: " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevVersionString + " | " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevModifikations + " | " + GProProgrammInfo.VersionDef.CurrentSubVersionInfo.RevDateString + "]");
					string strResult = (strExitMsg.Length <= 0 ? "OK" : "ERROR: " + strExitMsg);
					oProj.ProgEventHandled("EVT_CheckMultistateParaSig_ModbusSlaveDP_in_Projekt", strResult, sbLog.ToString());
				}
			}
			return true;
		}

		/// <summary>
		/// Finds out from IdMgr what kind of object the ID names, then builds navigation data for
		/// that kind. It raises an async notify that opens the target plan and a sync notify that
		/// brings the window back. It returns true only when both notifications were raised;
		/// otherwise it shows an error and returns false.
		/// </summary>
		public bool NavigateTo(uint uiID)
		{
			Anlage oProj = Daten.CurrentProjekt;
			if (oProj != null)
			{
				IDKenner oKenner = IdMgr.GetKennerFromID(uiID);
				switch (oKenner)
				{
					case (IDKenner.Bibliothek):
						try
						{
							bool blFound = true;
							// For library objects, the navigation data is a fresh
							// ItemSortByIdPlan, and the ID itself travels in the event arguments.
							IGoObjectNavigateData oNaviInfo = new ItemSortByIdPlan() as IGoObjectNavigateData;
							Globals.GrafProMessenger.RaiseAsyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.EH_APP_ZoomPreView_Bibliothek, Globals.AnlageName, (int)uiID, oNaviInfo));
							Globals.GrafProMessenger.RaiseSyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.EH_IL_ShowWindowNormal));
							return true;
						}
						catch
						{
						}
					break;
					case (IDKenner.GrafProObjekt):
					case (IDKenner.FUNKTIONSBAUSTEIN):
						try
						{
							// The ID, cast to int, indexes the function-block table; a null block
							// skips to the error message after the switch.
							CSaGPItemFunktionsbaustein oFB = oProj.FbCfg.FB[(int)uiID];
							if (oFB != null)
							{
								IGoObjectNavigateData oNaviInfo = (IGoObjectNavigateData)new ItemFBObject(oFB);
								if (oNaviInfo != null)
								{
									// The plan to open comes from the navigation data's IdPlan
									// rather than from uiID.
									Globals.GrafProMessenger.RaiseAsyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.EH_SaApp_BlätterNaviHide, Globals.AnlageName, (int)oNaviInfo.IdPlan, oNaviInfo));
									Globals.GrafProMessenger.RaiseSyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.EH_IL_ShowWindowRestore));    // needed so that the appmainform window doesn't fall behind the target form
									return true;
								}
							}
						}
						catch
						{
						}
					break;
					case (IDKenner.PararameterVerbindung):
					case (IDKenner.ParameterObjekt):
					case (IDKenner.ListenParameterObjekt):
					case (IDKenner.ListenParameterItem):
					case (IDKenner.ParameterKalender):
					case (IDKenner.ParameterSchedule):
						try
						{
							// A parameter can have several connections; only the first one in the
							// list decides which process model is opened, and an empty or null
							// list leads to the error message.
							List<CSaGPItemParameterConnection> lstSubItemParaConnection = oProj.FbCfg.PARA.GetAllConnectionFromParameter(uiID);	//V102.0.8.11
							if (lstSubItemParaConnection != null)
							{
								if (lstSubItemParaConnection.Count > 0)
								{
									CSaGPItemParameterConnection oPara = lstSubItemParaConnection[0];	// only first!
									if (oPara != null)
									{
										ItemParaObjectWithVerbData oNaviInfo = new ItemParaObjectWithVerbData(oPara);
										Globals.GrafProMessenger.RaiseAsyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.EH_SaApp_BlätterNaviHide, Globals.AnlageName, (int)oPara.IdPM, oNaviInfo));
										Globals.GrafProMessenger.RaiseSyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.EH_IL_ShowWindowRestore));    // needed so that the appmainform window doesn't fall behind the target form
										return true;
									}
								}
							}
						}
						catch
						{
						}
					break;
					case (IDKenner.DatenpunktObjekt):
					case (IDKenner.DatenpunktObjektMeister):
					case (IDKenner.DatenpunktObjektSklave):
					case (IDKenner.AnbaugruppeObjekt):
						try
						{
							// Data points, master/slave points and add-on groups are all read from
							// the signal table; a failed cast throws and is caught, which ends in
							// the error message.
							CSaGPItemDatenpunkt oSig = (CSaGPItemDatenpunkt)oProj.FbCfg.SIG[(int)uiID];
							{
								IGoObjectNavigateData oNaviInfo = new ItemDPObjectWithVerbData(oSig);
								if (oNaviInfo != null)
								{
									Globals.GrafProMessenger.RaiseAsyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.EH_SaApp_BlätterNaviHide, Globals.AnlageName, (int)oNaviInfo.IdPlan, oNaviInfo));
									Globals.GrafProMessenger.RaiseSyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.EH_IL_ShowWindowRestore));    // needed so that the appmainform window doesn't fall behind the target form
									return true;
								}
							}
						}
						catch
						{
						}
					break;
					case (IDKenner.AdminObj):
						try
						{
							// Admin objects are looked up by ID in the same way as signals; an
							// exception here also ends in the error message.
							CSaGPItemAdminObjekt oSig = (CSaGPItemAdminObjekt)oProj.FbCfg.AdminObj[(int)uiID];
							{
								IGoObjectNavigateData oNaviInfo = new ItemAdminObjectWithVerbData(oSig);
								if (oNaviInfo != null)
								{
									Globals.GrafProMessenger.RaiseAsyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.EH_SaApp_BlätterNaviHide, Globals.AnlageName, (int)oNaviInfo.IdPlan, oNaviInfo));
									Globals.GrafProMessenger.RaiseSyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.EH_IL_ShowWindowRestore));    // needed so that the appmainform window doesn't fall behind the target form
									return true;
								}
							}
						}
						catch
						{
						}
					break;
				}
				// Reached by every case that did not return, including unknown kinds. The ID is
				// shown as eight hex digits, so 0x1A2B appears as "00001A2B".
				MessageBoxSa.ShowError(LangUtils.Translate("DataConsistencyCheck.TextErrNav", uiID.ToString("X8")));
			}
			else MessageBoxSa.ShowError(LangUtils.Translate("GrafPro.Meldung.KeineAnlage"));
			return false;
		}

		public bool RepairProject(object obj)
		{
			Anlage oProj = Daten.CurrentProjekt;
			// Repair is delegated to the project; without a loaded project, nothing is repaired
			// and false is returned.
			if (oProj != null)	return oProj.Repair(obj);
			return false;
		}

		/// <summary>
		/// wird von interpret aufgerufen, wenn para neue werte von Dp-liste geliefert hat.
		/// hier existieren mehrere spezialbehandlungen
		/// </summary>
		protected void WriteParaComplete(bool bComplete, uint uiID, Object oError, Object oResult)
		{
			// should always run in the 1. created thread from formupdate!!, or we need locks...
			if (InvokeRequired)
			{
				// Invoke runs this method again on the form's thread and blocks the caller until
				// it finishes, so the project model is only changed from that thread.
				Invoke(new AccessHandleManagerRWpara.OnCallComplete(WriteParaComplete), new object[] {bComplete, uiID, oError, oResult});
			}
			else
			{
				if (oResult != null)
				{
					if (oResult is string)
					{
						Anlage oProj = Daten.CurrentProjekt;
						if (oProj != null)
						{
							// The project is marked as changed online as soon as a string result
							// arrives, even if no entry matches a parameter.
							oProj.OnlineParamChanged = true;
                            // The result text is a property list with one entry per line; each
                            // entry is found by its ID in hex, and item "t" carries the new value.
                            SaPropertyList plProps = new SaPropertyList((string) oResult, "\n");
							//
							object o = oProj.FbCfg.GetParameter(uiID);
							if (o != null)
							{
								if (o is CSaGPItemListenParameter)
								{
									CSaGPItemListenParameter olstPara = (CSaGPItemListenParameter) o;
									TabParaField tWerteFeld = olstPara.WerteFeld;
									int iChanges = 0;
									// List-parameter items use uint keys from 1 to NumItem. Each
									// item's own ID in hex selects its entry, and a value counts
									// as a change only when it differs from WertGeaendert.
									for (uint k = 1; k <= tWerteFeld.NumItem; k++)
									{
										TabParaFieldItem vItem = ((Hashtable)tWerteFeld)[k] as TabParaFieldItem;
										SaProperty pp = plProps.Find(GpConvert.ToHex(vItem.ItemId));
										if (pp != null)
										{
											string strWert = pp.GetItemString("t");
											if (vItem.WertGeaendert != strWert)
											{
												vItem.WertGeaendert = strWert;
												iChanges++;
											}
										}
									}
									// The field is written back only when at least one item
									// changed; with 4 items of which 2 differ, iChanges is 2 and
									// SetParameterWerteFeld runs once.
									if (iChanges > 0) oProj.FbCfg.PARA.SetParameterWerteFeld(tWerteFeld);
								}
								else if (o is CSaGPItemParameter)
								{
									CSaGPItemParameter oPara = (CSaGPItemParameter) o;
									// Single parameters, calendars and schedules are keyed by uiID
									// itself, and a missing entry leaves their value untouched.
									SaProperty pp = plProps.Find(GpConvert.ToHex(uiID));
									if (pp != null) oPara.WertGeaendert = pp.GetItemString("t");
								}
									//200729_ComfortIS_ParaKalender
								else if (o is CSaGPItemCalendar)
								{
									CSaGPItemCalendar oCal = (CSaGPItemCalendar)o;
									SaProperty pp = plProps.Find(GpConvert.ToHex(uiID));
									if (pp != null) oCal.WertGeaendert = pp.GetItemString("t");
								}
								else if (o is CSaGPItemSchedule)
								{
									CSaGPItemSchedule oSch = (CSaGPItemSchedule)o;
									SaProperty pp = plProps.Find(GpConvert.ToHex(uiID));
									if (pp != null) oSch.WertGeaendert = pp.GetItemString("t");
								}
							}
						}
					}
				}
				
				// needed to update views (e.g. ppr), fill RWpara etc.
				if (bComplete) Globals.GrafProMessenger.RaiseAsyncNotify(this, new IXRIRIO.E33_Utils.GrafPro.SaPlugInEventArgs(EventHint.EH_GP_WriteParaCompleted, uiID));
			}
		}

		// **********************************************************************************
		#region SaPluginInterface.IProjektDaten

		public object GetAccessHandleManagerRWpara()
		{
			// Exposes the parameter read/write manager as a plain object to plugin code.
			return m_mgrRWpara;
		}

		/// <summary>
		/// The plan variant passes station 0 and the plan ID, while SendParaToStation passes the
		/// station and plan 0. Both return false without a manager or outside online mode, and both
		/// register WriteParaComplete as the completion callback.
		/// </summary>
		public bool SendParaToPlanStation(object obj,
											uint uiPlanID,
											uint uiTimeout,
											SaPluginInterface.SendParaToStation oAction,
											object sender)
		{
			if (m_mgrRWpara != null)
			{
				if (!Globals.OnlineBetrieb) return false;
				return (m_mgrRWpara.GP_SendParaToStation(obj, 0, uiPlanID, uiTimeout, oAction, this.WriteParaComplete));
			}
			return false;
		}

		public bool SendParaToStation(object obj,
										uint uiStation,
										uint uiTimeout,
										SaPluginInterface.SendParaToStation oAction,
										object sender)
		{
			if (m_mgrRWpara != null)
			{
				if (!Globals.OnlineBetrieb) return false;
				return (m_mgrRWpara.GP_SendParaToStation(obj, uiStation, 0, uiTimeout, oAction, this.WriteParaComplete));
			}
			return false;
		}

		//201127: own hash table -> else rwpara is incomplete
		public Hashtable CreateTabPlanIDtoStationNr(string strAnlagenName)
		{
			// An unknown project name gives null. Otherwise CPU IDs are first mapped to logical
			// stations, where the first CPU with a given ID wins, and the project's process model
			// turns that map into plan ID to station.
			Anlage oProj = Daten.GetProjekt(strAnlagenName);
			if (oProj == null) return null;
			//
			List<CpuInfo> lstCpus = HwInfo.CpuListe;
			Hashtable tabCpuID2Station = new Hashtable();
			// 1. hashtable with cpuid to logical station
			foreach (CpuInfo oCpu in lstCpus)
			{
				if (!tabCpuID2Station.ContainsKey((uint)oCpu.ID)) tabCpuID2Station.Add((uint)oCpu.ID, oCpu.Station);
			}
			// 2. hashtable with planid to logical station
			return oProj.FbCfg.PM.CreateTabPlanIDtoStationNr(tabCpuID2Station);
		}

		public string GetCurrentAnlageName()
		{
			Anlage oProj = Daten.CurrentProjekt;
			// An empty string stands for "no project loaded".
			if (oProj != null) return oProj.Name;
			else return "";
		}

		public bool GetLogAdrCpuDP(out uint uiLogAdr, uint uiIdDP)
		{
			// The station is derived from the data point ID; station 0 is treated as not found and
			// gives false.
			AnzeigeDpkt oDp = new AnzeigeDpkt(uiIdDP);
			uiLogAdr = oDp.Station;
			return uiLogAdr != 0;
		}

		public string GetIpAdrFromLogAdr(uint uiLogAdr)
		{
			// Returns "" when no CPU has that logical address or when the lookup throws.
			string strIpAdr = "";
			try
			{
				CpuInfo oCpu = HwInfo.FindCpuByAdr(uiLogAdr);
				if (oCpu != null) strIpAdr = oCpu.IpAdr;
			}
			catch (Exception) { strIpAdr = ""; }
			return strIpAdr;
		}

		/// <summary>
		/// Fills tabAdvise step by step: parameters, then the schedule stations, then signals, then
		/// the IO stations. The schedule scan therefore sees only the entries added so far. Any
		/// exception returns false and leaves whatever was added in the tables.
		/// </summary>
		public bool PrepareAdviseList(int iNumPara, int iNumSig, int iNumIO, int iNumZpgm,
			Hashtable tabAdvise, Hashtable tabPlanIDtoLogAdr)
		{
			try
			{
				Anlage oProj = Daten.CurrentProjekt;
				if (oProj == null) return false;
				if (iNumPara > 0) oProj.FbCfg.PARA.PrepareAdviseList(tabAdvise, tabPlanIDtoLogAdr);
				// Schedule entries get their station from the schedule object; time-plan entries
				// get no station here.
				if (iNumZpgm > 0)
				{
					IDictionaryEnumerator myEnumerator = tabAdvise.GetEnumerator();
					while (myEnumerator.MoveNext())
					{
						SaPluginInterface.IItemAdvisedDP oAdviseInfo = myEnumerator.Value as SaPluginInterface.IItemAdvisedDP;
						if (oAdviseInfo != null)
						{
							if (oAdviseInfo.TypDP == TypItemAdvised.Schedule)
							{
								CSaGPItemSchedule oSch = oProj.FbCfg.Schedule[oAdviseInfo.ID];
								// apply new plc cmd structure (HBT41217_Statusnummer)
								if (oSch != null) oAdviseInfo.TabLogAdr.Add(oSch.Station, oAdviseInfo.CreateEmptyResultForAvisedDP());
							}
							else if (oAdviseInfo.TypDP == TypItemAdvised.ZeitPlan)
							{
								// no station, delta task automatically
							}
						}
					}
				}
				if (iNumSig > 0) oProj.FbCfg.SIG.PrepareAdviseList(tabAdvise, tabPlanIDtoLogAdr);
				// This scan walks every advised entry but acts only on ZEAL inputs and Modbus
				// displays; the others keep the stations they already have.
				if (iNumIO > 0)
				{
					IDictionaryEnumerator myEnumerator = tabAdvise.GetEnumerator();
					while (myEnumerator.MoveNext())
					{
						SaPluginInterface.IItemAdvisedDP oAdviseInfo = myEnumerator.Value as SaPluginInterface.IItemAdvisedDP;
						if (oAdviseInfo != null)
						{
							if (oAdviseInfo.TypDP == TypItemAdvised.ZEALEingang)
							{
								AnzeigeDpkt oAnzeigeDpkt = new AnzeigeDpkt(oAdviseInfo.ID);
								oAdviseInfo.TabLogAdr.Add(oAnzeigeDpkt.Station, oAdviseInfo.CreateEmptyResultForAvisedDP());
							}
							else if (oAdviseInfo.TypDP == TypItemAdvised.ModbusAnzeige)
							{
								// A Modbus display is mapped to the station of the CPU that its
								// device names. Station 0 is skipped, and ContainsKey keeps a
								// station from being added twice.
								ModInfo oModInfo = HwInfo.Modbus_GetInfo(oAdviseInfo.ID);
								CpuInfo oCpi = HwInfo.FindCpuById(oModInfo.XML_ModbusGeraet.CpuID);
								if (oCpi.Station != 0)
								{
									if (! oAdviseInfo.TabLogAdr.ContainsKey(oCpi.Station)) oAdviseInfo.TabLogAdr.Add(oCpi.Station, oAdviseInfo.CreateEmptyResultForAvisedDP());
								}
							}
						}
					}
				}
			}
			catch (Exception) { return false; }
			return true;
		}

		public SaPluginInterface.IRegDaten RegDaten
		{
			// Hands out the registry data through the plugin interface type.
			get { return Registry.Daten; }
		}

		public SaPluginInterface.ITabModbusObjects CreateTabModbusObjects()
		{
			try
			{
				Anlage oProj = Daten.CurrentProjekt;
				// Returns null when no project is loaded or when building the table throws.
				if (oProj != null)  return oProj.FbCfg.AdminObj.CreateTabModbusObjects();
			}
			catch (Exception) {}
			return null;
		}

		/// <summary>
		/// Shows the error dialog at most once for an IGPException, because ExceptionDisplayed is
		/// set after the first showing. Any other object is shown every time. The result is None
		/// when nothing was shown or showing failed.
		/// </summary>
		public DialogResult ShowGpErrorText(object obj)
		{
			DialogResult dlgResult = DialogResult.None;
			try
			{
				bool bIsException = true;
				if (obj is IXRIRIO.E33_Utils.Exception.IGPException) bIsException = ! ((IXRIRIO.E33_Utils.Exception.IGPException)obj).ExceptionDisplayed;
				if (bIsException)
				{	// components internal exception proceeded as common and system states can be useful information
					FrmGpErrorText oErrorForm = new FrmGpErrorText(LangUtils.Translate("GrafPro.FullTitle"), "OK", obj);
					dlgResult = oErrorForm.ShowDialog();
					// A form shown with ShowDialog is not disposed when it closes, so it is
					// disposed here explicitly.
					oErrorForm.Dispose();
					if (obj is IXRIRIO.E33_Utils.Exception.IGPException) ((IXRIRIO.E33_Utils.Exception.IGPException)obj).ExceptionDisplayed = true;
				}
			}
			catch (Exception) {}
			return dlgResult;
		}

		#endregion SaPluginInterface.IProjektDaten

		// **********************************************************************************
		#region public

		#endregion public

		#region protected
		protected override void Dispose(bool disposing)
		{
			// Releases the designer's component container before the base form disposes itself; on
			// the finalizer path (disposing false), only the base call runs.
			if (disposing && (components != null)) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion protected
	}
}
