/*
 * Keeps one status record per CPU from HwInfo.CpuListe, held both in StatusListe and in the
 * Stationen hashtable keyed by station number, and keeps those records current from
 * connection-manager and messenger notifications. The constructor builds the records with Init and
 * then registers this object as messenger client and status-manager client; the finalizer
 * unregisters both. Online asks the status manager to advise the stations collected in
 * StationsListe, and each changed station reported to StatusManagerNotify has its raw data
 * fetched, applied by Refresh and announced with a StatusChange message. Project-load and
 * CPU-config events rebuild the records when not in online operation, and GetModulStatus and the
 * Find methods read them for callers.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.E33_Utils.Trace;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.Socket;


namespace IXRIRIO.GrafPro.HwUtils
{
	#region --> HwStationStatus

	public class HwAnlagenStatus : IMessengerNotify, IStatusManagerNotify
	{
		/// <summary>
		/// Holds the same HwStationStatus objects as the values of Stationen; it also serves as the
		/// lock object in Init and in the finalizer.
		/// </summary>
		public List<HwStationStatus> StatusListe;
		/// <summary>
		/// Station numbers handed to AdviseStation by Online: only CPUs with a valid IP address and
		/// KommSperre false are added here.
		/// </summary>
		private List<uint> StationsListe = new List<uint>();
		/// <summary>
		/// Maps station number to its HwStationStatus. Hashtable.Add throws on a key that is
		/// already present, so a station number that appears twice in the CPU list makes Init stop
		/// at that entry.
		/// </summary>
		public Hashtable Stationen = new Hashtable();
		private AccessHandleStatusManager m_StatusMgr = null;
		GpMessengerClient m_mCli = null;

		#region 

		/// <summary>
		/// The records are built before the notify clients are created, so a notification for a
		/// configured station finds its entry in Stationen.
		/// </summary>
		public HwAnlagenStatus()
		{
			StatusListe = new List<HwStationStatus>();
			Init();
			AddNotify();
		}

		/// <summary>
		/// Runs on the finalizer thread; RemoveNotify includes the configured sleep, so
		/// finalization blocks for that wait.
		/// </summary>
		~HwAnlagenStatus()
		{
			RemoveNotify();
			if (StatusListe != null)
			{
				lock (StatusListe)
				{
					StatusListe.Clear();
				}
			}
		}
		#endregion

		#region save "Init"

		/// <summary>
		/// Rebuilds all three collections from the current CPU list. For example, a CPU with a
		/// valid IP and no lock becomes AS_UNDEFINED and is advised later; a valid IP with
		/// KommSperre set is also AS_UNDEFINED but is not advised; an invalid IP gives AS_CFG_ERROR
		/// and is never advised.
		/// </summary>
		public void Init()
		{
			List<CpuInfo> CpuListe = HwInfo.CpuListe;
			if (StatusListe == null) StatusListe = new List<HwStationStatus>();
			lock (StatusListe)
			{
				StatusListe.Clear();
				StationsListe.Clear();
				Stationen.Clear();
				foreach (CpuInfo CpuDaten in CpuListe)
				{
					HwStationStatus Modul = new HwStationStatus(CpuDaten);
					StatusListe.Add(Modul);
					Stationen.Add(CpuDaten.Station, Modul);
					if (TypeCheck.IsIpAddr(CpuDaten.IpAdr))
					{
						Modul.m_AsStatus = HwStationStatus.CAsStatus.AS_UNDEFINED;
						if (!CpuDaten.KommSperre)
						{
							StationsListe.Add(CpuDaten.Station);
						}
					}
					else
					{
						Modul.m_AsStatus = HwStationStatus.CAsStatus.AS_CFG_ERROR;
				  }
				}
			}
		}

		/// <summary>
		/// Copies the logical address and IO address from each project module's device into its
		/// status entry. An unknown station is ignored. Called for CpuConfig events during online
		/// operation.
		/// </summary>
		void UpdateCfgModStat(uint Station)
		{
			HwStationStatus modul = FindModul(Station);
			if (modul == null) return;
			foreach (ModulStatus item in modul.m_ProjektModule)
			{
				item.uiNum = item.geraet.LogAdrUInt;
				item.io_addr_UI = item.geraet.io_addr_UI;
			}
		}

		/// <summary>
		/// Needs m_StatusMgr from AddNotify. The config check runs for every record, but with an
		/// empty StationsListe no advise is made and RequestStatus is left unchanged.
		/// </summary>
		public void Online()
		{
			#region StatusListe online holen
			foreach (HwStationStatus modul in Stationen.Values)
			{
				modul.CheckCfgStatus();
			}
			#endregion

			#region Adviseverbindung mit Online-CPUs aufbauen
			if (StationsListe.Count > 0)
			{
				m_StatusMgr.AdviseStation(StationsListe);
				CpuConnectionManager.ModulConnectionManager.RequestStatus = true;
			}
			#endregion
		}

		/// <summary>
		/// Drops every advise connection; the records keep whatever state they last had.
		/// </summary>
		public void Offline()
		{
			#region Adviseverbindung unterbrechen
			m_StatusMgr.UnAdviseAll();
			#endregion
		}

		public void ClearCRC()
		{
		}

		public bool TestCRC()
		{
			return true;
		}

		#endregion

		#region GetModulStatus

		/// <summary>
		/// Returns false for an unknown station, or for a busy module, which is the only case that
		/// reports MOD_BUSY. A station with an invalid IP returns true with AS_IP_ERROR, and
		/// bKommSperre stays false. The property outputs are new SaProperty objects built from
		/// p_Control and p_Projekt, or null when those are null.
		/// </summary>
		public bool GetModulStatus(out HwStationStatus ms, 
															 out bool bKommSperre,
															 out HwStationStatus.CAsStatus asStatus,
															 out HwStationStatus.CModStatus modStatus,
															 out SaProperty propControl,
															 out SaProperty propAnlage,
															 uint uiStation)
		{
			bKommSperre = false;
			asStatus = HwStationStatus.CAsStatus.AS_UNDEFINED;
			modStatus = HwStationStatus.CModStatus.MOD_UNDEFINED;
			propControl = null;
			propAnlage = null;

			ms = FindModul(uiStation);
			if (ms != null)
			{
				#region IpAdr ist gültig
				if (TypeCheck.IsIpAddr(ms.m_Cpu.IpAdr))
				{
					if (ms.m_ModStatus == HwStationStatus.CModStatus.MOD_BUSY)
					{
						modStatus = HwStationStatus.CModStatus.MOD_BUSY;
						return false;
					}
					else
					{
						if (ms.m_AsStatus == HwStationStatus.CAsStatus.AS_CFG_ERROR)
						{
						}

						if (ms.m_AsStatus == HwStationStatus.CAsStatus.AS_CFG_NAME)
						{
						}

						if (ms.m_AsStatus == HwStationStatus.CAsStatus.AS_ONLINE)
						{
							#region "Online" Stat in Projektjson
							// This writes AS_CFG_NAME into the record itself, so later calls and
							// the Find methods no longer treat the station as online. Example:
							// Cfg_Station 5 and Onl_Station 7, with an online plant name that is
							// neither default name, turn AS_ONLINE into AS_CFG_NAME.
							if ((ms.Cfg_Station != ms.Onl_Station) ||
								  (ms.Cfg_AnlagenName != ms.Onl_AnlagenName))
							{
								if (ms.Onl_AnlagenName != "Werkseinstellungen" &&
									  ms.Onl_AnlagenName != "Default")
								{
									ms.m_AsStatus = HwStationStatus.CAsStatus.AS_CFG_NAME;
								}
							}

							#endregion
						}
						else
						{
						}

						bKommSperre = ms.m_Cpu.KommSperre;
						asStatus = ms.m_AsStatus;
						propControl = ms.p_Control != null ? new SaProperty(ms.p_Control) : null;
						propAnlage = ms.p_Projekt != null ? new SaProperty(ms.p_Projekt) : null;
						return true;
					}
				}
				#endregion
				else
				{
					#region IpAdr ist ungültig (im projekt)
					asStatus = HwStationStatus.CAsStatus.AS_IP_ERROR;
					propControl = ms.p_Control != null ? new SaProperty(ms.p_Control) : null;
					propAnlage = ms.p_Projekt != null ? new SaProperty(ms.p_Projekt) : null;
					return true;
					#endregion
				}
			}
			return false;
		}

		#endregion


		public HwStationStatus.CAsStatus TestSystemStart(HwStationStatus modStatusList)
		{
			if (modStatusList.m_AsStatus != HwStationStatus.CAsStatus.AS_ONLINE)
				return modStatusList.m_AsStatus;



			foreach (ModulStatus pModul in modStatusList.m_ProjektModule)
			{
				if (pModul.geraet.IsZentralgeraet)
				{
					if (pModul.io_addr_UI == 0) return HwStationStatus.CAsStatus.AS_CFG_ERROR;
					
					foreach (ModulStatus oModul in modStatusList.m_OnlineModule)
					{
						if (oModul.geraet == null) continue;
						if (!oModul.geraet.IsZentralgeraet) continue;
					}
				}
			}

			return HwStationStatus.CAsStatus.AS_CFG_ERROR;
			

		}

		#region Module finden

		/// <summary>
		/// Returns null for a station with no record, and also if the lookup throws.
		/// </summary>
		public HwStationStatus FindModul(uint station)
		{
			try
			{
				if (Stationen.ContainsKey(station)) return (HwStationStatus)Stationen[station];
				return null;
			}
			catch (System.SystemException)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the first AS_ONLINE station in hashtable enumeration order, which is not
		/// insertion order. A result of 0 means no station is online or enumeration failed, so it
		/// cannot be told apart from a station numbered 0.
		/// </summary>
		public uint FindFirstModulOnline()
		{
			try
			{
				IDictionaryEnumerator enumI = Stationen.GetEnumerator();  
				while (enumI.MoveNext())
				{ 
					if ((((HwStationStatus)enumI.Value).m_AsStatus) == (HwStationStatus.CAsStatus.AS_ONLINE))
						return ((HwStationStatus)enumI.Value).m_Cpu.Station; 				
				}

				return 0;
			}
			catch (System.Exception)
			{
				return 0;
			}
		}

		/// <summary>
		/// The result is used as a set: online station numbers are the keys and every value is
		/// null. It is empty when nothing is online and null when enumeration throws.
		/// </summary>
		public Hashtable FindAllModulOnline()
		{
			Hashtable list = new Hashtable();
			try
			{
				IDictionaryEnumerator enumI = Stationen.GetEnumerator();
				while (enumI.MoveNext())
				{
					if ((((HwStationStatus)enumI.Value).m_AsStatus) == (HwStationStatus.CAsStatus.AS_ONLINE))
					{
						uint key = ((HwStationStatus)enumI.Value).m_Cpu.Station;
						if (!list.ContainsKey(key))
							list.Add(key, null);
					}
				}
			}
			catch (System.Exception)
			{
				list = null;
			}
			return list;
		}

		/// <summary>
		/// Returns without doing anything when the database has no CPU for the station or Stationen
		/// has no record for it.
		/// </summary>
		void UpdateStation(uint station)
		{
			// Neu lesen aus der Datenbank
			CpuInfo cpuInfo = HwInfo.FindCpuByAdr(station);
			if (cpuInfo == null) return;

			HwStationStatus oldModul = FindModul(station);
			if (oldModul == null) return;

			HwStationStatus newModul = new HwStationStatus(cpuInfo);
			newModul.CheckStatus();
		}

		#endregion

		#region Notify

		/// <summary>
		/// Each client is created only once, so repeated calls do not register twice.
		/// </summary>
		private void AddNotify()
		{
			if (m_mCli == null) 
			{
				m_mCli = Globals.GrafProMessenger.CreateClient(this);
			}
			if (m_StatusMgr == null) m_StatusMgr = CpuConnectionManager.ModulConnectionManager.CreateAccessStatusManager(this);

		}

		/// <summary>
		/// Unadvising comes before the manager is deleted. Nulling m_StatusMgr makes
		/// StatusManagerNotify and Refresh return at once for any late notification.
		/// </summary>
		private void RemoveNotify()
		{
			if (m_mCli != null)
			{
				m_mCli.Terminate();
				m_mCli = null;
			}

		  if (m_StatusMgr != null)
		  {
		    m_StatusMgr.UnAdviseAll();
		    CpuConnectionManager.ModulConnectionManager.DeleteAccessManager(m_StatusMgr);
		    m_StatusMgr = null;
		  }
		  //Ein kurzes warten, da der Thread noch einen TaskMessage in die Mailbox schaufeln kann.
		  System.Threading.Thread.Sleep(Registry.Daten.WaitAfterDeleteAccessManager);
		}

		#endregion
		#region StatusManagerNotify

		/// <summary>
		/// The raw data is fetched before Refresh so that parsing and the BUSY check see the
		/// current data. The StatusChange message is sent even when Refresh changes nothing.
		/// </summary>
		public void StatusManagerNotify(uint uiStation, TcpProtData.Status StatusData, bool bStatusChanged)
				{
					// Wir wollen nur das KommStatus der Station anzeigen, das in der Projekt-Liste eingetragen oder über´s Netz gefunden wurde
					if (m_StatusMgr == null) return;
					if (!bStatusChanged) return;
					uint station = uiStation;
					if (!Stationen.ContainsKey(station)) return;
					HwStationStatus Modul = Stationen[station] as HwStationStatus;
					GProTraceMsg.Debug.Send("HwRawAnlagenStatus::StatusManagerNotify() - Station=" + uiStation.ToString());
					Modul.rawData = m_StatusMgr.Status(station);
					Refresh(Modul, uiStation, StatusData);
					HwMsgUtils.SendMessage(EventHint.StatusChange, uiStation);
		}
		#endregion


		#region Refresh

		/// <summary>
		/// KommSperre marks the station disabled. Offline, connected and disconnected all mark it
		/// offline; these cases clear the raw data and the property list. The raw-data-received
		/// case label must be a constant of the Status type; it marks the station online, parses
		/// and checks. StatusData sets AS_BUSY only when the raw data starts with "BUSY". The
		/// remaining cases leave the record unchanged. Exceptions are swallowed, including a null
		/// rawData in the StartsWith call.
		/// </summary>
		internal void Refresh(HwStationStatus Modul, uint station, TcpProtData.Status StatusData)
		{
			if (m_StatusMgr == null) return;
			try
			{
				switch (StatusData)
				{
					case TcpProtData.Status.KommSperre:
						Modul.m_AsStatus = HwStationStatus.CAsStatus.AS_DISABLED;
						Modul.m_ModStatus = HwStationStatus.CModStatus.MOD_DISABLED;
						Modul.m_KomprStatus = HwStationStatus.CModStatus.MOD_DISABLED;
						Modul.rawData = "";
						Modul.PropList.Clear();
						break;

					case TcpProtData.Status.ModulOffline:
					case TcpProtData.Status.ModulConnected:
					case TcpProtData.Status.ModulDisconnected:
						Modul.m_AsStatus = HwStationStatus.CAsStatus.AS_OFFLINE;
						Modul.m_ModStatus = HwStationStatus.CModStatus.MOD_OFFLINE;
						Modul.m_KomprStatus = HwStationStatus.CModStatus.MOD_OFFLINE;
						Modul.rawData = "";
						Modul.PropList.Clear();
						break;

					case ModulConnectionManager.RawDataReceivedStatus:
						Modul.m_AsStatus = HwStationStatus.CAsStatus.AS_ONLINE;
						Modul.m_ModStatus = HwStationStatus.CModStatus.MOD_ONLINE;
						Modul.Parse();
						Modul.CheckStatus();
						break;
						
					case TcpProtData.Status.StatusData:
						if (Modul.rawData.StartsWith("BUSY"))
						{
							Modul.m_AsStatus = HwStationStatus.CAsStatus.AS_BUSY;
						}
						else
						{
							return;
						}
						break;						

					case TcpProtData.Status.StatusNichtVergleichbar:
						break;					

					case TcpProtData.Status.NotOnline:
						break;
					
					case TcpProtData.Status.Stop:
						break;
					
					case TcpProtData.Status.NotConnected:
						break;
					
					case TcpProtData.Status.UnknownType:
						break;
					
					case TcpProtData.Status.Busy:
						break;
				} // switch
			}
			catch (System.Exception exc)
			{
				string msg = exc.Message;
			}
		}
		
		#endregion


		#region IApp Messanger

		/// <summary>
		/// Returns UInt32.MaxValue without handling anything when bUseInvokeRequired is set;
		/// otherwise it returns 0. The project and CPU-config events rebuild the tables and records
		/// only when not in online operation.
		/// </summary>
		public uint ClientMessengerNotify(object source, SaPlugInEventArgs args, bool bUseInvokeRequired)
		{
			if (bUseInvokeRequired) return UInt32.MaxValue;

			switch (args.Hint)
			{
				#region case EventHint.Fremdprojekt
				case EventHint.ProjektChanged: // the program has loaded a plant (009 after LoadProjekt)
				case EventHint.Fremdprojekt:   // 1500
					if (!Globals.OnlineBetrieb)
					{
				    HwInfo.UpdateTables();
            Init();
            new HwInfo().InitModbusSlaveTables();

						#region Maximale Zeichenanzahl für Datenpunktnamen
						// nach Projektladen Eigenschaft des Zeichensatzes setzen
						SaZeichensatzListe zsList = Globals.Zeichensaetze as SaZeichensatzListe;

						// ZS_NAME_PROJ is created once as a copy of ZS_NAME. When
						// MaxLenNameDatenpunkt or ValidChrNameDatenpunkt is missing from the
						// project info, it is seeded from ZS_NAME and the project is marked
						// modified; the project value is then copied into ZS_NAME_PROJ. Example:
						// with no entry and a ZS_NAME MaxLen of 32, the project info gets "32" and
						// ZS_NAME_PROJ's MaxLen becomes 32.
						if (zsList["ZS_NAME"] != null)
						{
							SaZeichensatz zsItem = zsList["ZS_NAME"] as SaZeichensatz;
							SaZeichensatz zsItemProj = zsList["ZS_NAME_PROJ"];

							if (zsItemProj == null)
							{
								zsItemProj = new SaZeichensatz(zsItem);
								zsItemProj.Name = "ZS_NAME_PROJ";
								zsList.Add(zsItemProj);
							}

							Anlage anlage = Daten.CurrentProjekt;
							if (anlage != null)
							{
								#region Projektinfodaten für die maximale Zeichenanzahl des Datenpunktnamens
								SaProjektInfo projInfo = Globals.ProjektInfo as SaProjektInfo;

								// Wenn die Zeichenanzahl für Datenpunktnamen nicht vorhanden ist, diese in die Projektinfodaten schreiben.
								string maxZeichenAnzahlDatenpunktName = AnlageHwCfg.ReadPropertyFromProjektInfo(anlage, "MaxLenNameDatenpunkt");
								if (maxZeichenAnzahlDatenpunktName == null)
								{
									projInfo.SetEigenschaft("MaxLenNameDatenpunkt", zsItem.MaxLen.ToString());
									anlage.Modified = true;
								}

								// Eigenschaft aus den Projektinfos in die Zeichensatzliste zurückschreiben
								SaProperty pr = projInfo.GetEigenschaft("MaxLenNameDatenpunkt");
								int MaxLengthDpName = GpConvert.ToInt(pr.Wert);
								if (zsItemProj.MaxLen != MaxLengthDpName)
									zsItemProj.SetItemValue("MaxLen", MaxLengthDpName.ToString());

								// Wenn die Zeichen für Datenpunktnamen nicht vorhanden sind, diese in die Projektinfodaten schreiben.
								maxZeichenAnzahlDatenpunktName = AnlageHwCfg.ReadPropertyFromProjektInfo(anlage, "ValidChrNameDatenpunkt");
								if (maxZeichenAnzahlDatenpunktName == null)
								{
									projInfo.SetEigenschaft("ValidChrNameDatenpunkt", zsItem.Text);
									anlage.Modified = true;
								}

								// Eigenschaft aus den Projektinfos in die Zeichensatzliste zurückschreiben
								pr = projInfo.GetEigenschaft("ValidChrNameDatenpunkt");
								string validChars = pr.Wert;
								if (zsItemProj.Text != validChars)
									zsItemProj.SetItemValue("Wert", validChars);
								#endregion
							}
						}
						#endregion
					}
					break;
				#endregion

				#region case EventHint.NoProjekt
				case EventHint.NoProjekt:   // 1504
					if (!Globals.OnlineBetrieb)
					{
            HwInfo.UpdateTables();
            Init();
					}
					break;
				#endregion

				#region case EventHint.CpuConfig
				// In online operation only the station passed as a boxed uint in args.Daten is
				// updated; any other payload is ignored.
				case EventHint.CpuConfig:   // 1505
					if (!Globals.OnlineBetrieb)
          {
            HwInfo.UpdateTables();
            Init();
          }
          else
          {
            if ((args.Daten != null) &&
              (args.Daten is UInt32))
            {
              uint Station = (uint)args.Daten;
              UpdateCfgModStat(Station);
            }
          }
          break;
				#endregion

				#region case EventHint.BezugParameterWechseln:  // 1303, 1304
				case EventHint.BezugParameterWechseln:  // 1303
				case EventHint.BezugParameterWechselnBaugruppen: // 1304
					// Re-advises when online operation or online status is set; otherwise it drops
					// all advise connections.
					if (Globals.OnlineBetrieb || Globals.OnlineStatus) Online(); else Offline();
					break;
				#endregion
			}
			return 0;
		}

		#endregion
	}
	#endregion
}
