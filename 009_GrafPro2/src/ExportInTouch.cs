/*
 * Builds tag-import files from the current project's data points. The constructor calls Init,
 * which runs ExportInTouchFile first. That method reads section templates from the Globals
 * definition table and shows the export dialog. It then sorts the exported points into binary,
 * multistate and analog lists and writes one CSV file by filling @...@ placeholders in the
 * template lines. Only when the dialog set the aacfg flag does Init write a second file:
 * ExportAacfgFile (BACnet device XML) if the BACnet option was chosen, otherwise
 * ExportDAS6610File, which reuses the point lists, station list and access-name tables the first
 * step left in the fields. If the dialog is cancelled those fields stay null and the flags stay
 * false, so the call order matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Text;

using SaInterface;
using SaPluginInterface;

using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Datentypen;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace GrafPro2
{
	/// <summary>
	/// ExportInTouch: Liest die Exportdefinitionen und die Anlage aus
	///					- es werden nur kommunizierende Objekte exportiert 
	///					- pro Station wird ein Statusbaustein in den Export übernommen
	///					- Listenparameter werden im Namen um _L01 , _L02 .... ergänzt
	///					- Erstellen der Exportdatei für kommunizierende
	///						Parameter/Signale/Systemobjekte
	/// </summary>
	internal  class ExportInTouch
	{
		#region Attribute

		/// <summary>
		/// Encoding for the CSV file. ExportInTouchFile resolves it from the registry setting and
		/// falls back to iso-8859-9; ExportDAS6610File later overwrites it with UTF-8 for its own
		/// file.
		/// </summary>
		private Encoding m_encoder = null;
		/// <summary>
		/// Resolved from the alarm encoder setting with the same iso-8859-9 fallback; a failed
		/// lookup is also reported to the user in a message box.
		/// </summary>
		private Encoding m_encoderAlarming = null;

		/// <summary>
		/// Format for real values: fix point with 2 digits
		/// </summary>
		private const string RealFormat = "f2";

		/// <summary>
		/// Section lists of the CSV definition table. They start empty so that a missing section
		/// writes nothing, and ExportInTouchFile replaces them with the lists stored under the
		/// matching keys. props also supplies Pfad, which ExportDAS6610File reuses as its output
		/// folder.
		/// </summary>
		SaPropertyList props = new SaPropertyList();
		SaPropertyList head = new SaPropertyList();	
		SaPropertyList ioaccess = new SaPropertyList();	
		/// <summary>
		/// May be replaced by the GruppenReduziert section when the reduced form is chosen in the
		/// dialog.
		/// </summary>
		SaPropertyList groups = new SaPropertyList();	
		SaPropertyList foot = new SaPropertyList();	

		/// <summary>
		/// Project data, fetched in Init from Daten.CurrentProjekt and Globals.ProjektInfo before
		/// any export runs.
		/// </summary>
		IXRIRIO.GrafPro.DataBase.Anlage m_Anlage = null;
		string m_ProjektPfad = "";
		IXRIRIO.GrafPro.WmBibliothek.SaProjektInfo m_ProjektInfo = null;

		/// <summary>
		/// Project name cut to at most 12 characters. It is the prefix of every access name built
		/// by GetAccessName and GetCpuAccessName.
		/// </summary>
		string m_shortProjektName = "";

        /// <summary>
        /// Points chosen in the dialog. It stays null when the dialog is cancelled, and
        /// ExportDAS6610File checks for that.
        /// </summary>
        ExportDpktListe m_ExportListe = null;
        /// <summary>
        /// Stations that have at least one signal or parameter access name. ExportDAS6610File
        /// writes one device block per entry.
        /// </summary>
        CpuInfoList m_Stationen = null;
        /// <summary>
        /// Station number mapped to the signal access name, one entry per station that has a signal
        /// point. Being a SortedList, its values come out in station order.
        /// </summary>
        SortedList accNames_SIG = null;
		/// <summary>
		/// Station number mapped to the parameter access name. Each value becomes one IO access
		/// line in the CSV, and one device group in the DAS6610 file.
		/// </summary>
		SortedList accNames_PAR = null;

		/// <summary>
		/// Definition tables keyed by section name. They are null when the matching global is
		/// missing or is not a Hashtable.
		/// </summary>
		Hashtable m_ht = null;
		Hashtable m_DAS_ht = null;

		/// <summary>
		/// Points per template group: binary feeds IODisc, multistate feeds IOInt, analog feeds
		/// IOReal. A list parameter appears once per element, under a suffixed name.
		/// </summary>
		ExportDpktListe m_BinValues = null;
		ExportDpktListe m_MulValues = null;
		ExportDpktListe m_AnaValues = null;

		/// <summary>
		/// BACnet point and device lists taken from the dialog. They are only assigned when the
		/// BACnet option is chosen.
		/// </summary>
		ExportDpktBACListe m_BACListe = null;
		List<IItemBACnetObject> BACnetDeviceListe = null;
        /// <summary>
        /// Set from the dialog. It selects the DatenBACDA access template, the FileBACDA file name,
        /// the BACnet group lists and ExportAacfgFile as the second export.
        /// </summary>
        bool m_BACnetDASFlag = false;

        /// <summary>
        /// Set from the dialog. It decides whether Init writes a second configuration file after
        /// the CSV.
        /// </summary>
        bool m_AacfgFlag = false;

		#endregion
		#region Konstruktoren 
		/// <summary>
		/// 
		/// wird ein neues Objekt der Klasse ExportInTouch erstelt wird die klasse 
		/// initalisiert, folgende Daten werden gesetzt
		/// Hashtable der InTouch Definitionsdatei
		/// Hashtable der DAServer Definitionsdatei
		/// </summary>

		internal ExportInTouch()
		{
			// The as-casts leave the fields null when a global is not a Hashtable;
			// ExportInTouchFile and ExportDAS6610File then return without writing.
			m_ht = Globals.ExportInTouchDef as Hashtable;

			m_DAS_ht = Globals.ExportDAS6610 as Hashtable;

			// The whole export, dialog included, runs inside the constructor, so creating an
			// instance performs it.
			Init();
		}

		/// <summary>
		/// Initialisieren der Daten
		/// </summary>
		private void Init()
		{
			m_ProjektInfo = Globals.ProjektInfo as IXRIRIO.GrafPro.WmBibliothek.SaProjektInfo;
			m_Anlage = Daten.CurrentProjekt;
			m_ProjektPfad = m_Anlage.ProjektPfad;

			// Example: a 15-character project name keeps its first 12 characters, so station 3's
			// signal access name becomes those 12 characters followed by _03S.
			if (m_ProjektInfo.Projektname.Length > 12)
				m_shortProjektName = m_ProjektInfo.Projektname.Substring(0, 12);
			else
				m_shortProjektName = m_ProjektInfo.Projektname;

			// Must run first: it sets the flags, point lists, station list and access-name tables
			// that the follow-up exports read.
			ExportInTouchFile();
				
			// m_AacfgFlag stays false when the definition table is missing or the dialog is
			// cancelled, so no second file is written in those cases.
			if (m_AacfgFlag)
			{
				if (m_BACnetDASFlag)
					ExportAacfgFile();
				else
				ExportDAS6610File();
			}
		}
		
		/// <summary>
		/// Erstellt die InTouch Exportdatei
		/// </summary>
		private void ExportInTouchFile()
		{  
			// Without the definition table nothing is exported and the dialog is never shown.
			if (m_ht == null) return;

			// InTouchdatei vorhanden
			foreach (string key in m_ht.Keys)
			{
				// Each section key selects which template list to keep. GruppenReduziert is looked
				// up later, and only for the reduced form. An unknown key shows an error, but the
				// loop continues.
				switch (key)
				{
					case "Eigenschaften":
						props = m_ht[key] as SaPropertyList;
						break;

					case "Head":
						head = m_ht[key] as SaPropertyList;
						break;

					case "IOAccess":
						ioaccess = m_ht[key] as SaPropertyList;
						break;

					case "Gruppen":
						groups = m_ht[key] as SaPropertyList;
						break;

					case "GruppenReduziert":
						break;

					case "Foot":
						foot = m_ht[key] as SaPropertyList;
						break;
					default:
						MessageBox.Show("Fehler: falsche Section","Export für InTouch");
						break;
				} // switch
			} // foreach

            IXRIRIO.GrafPro.FormUtils.DlgExportDpkt dlg = new IXRIRIO.GrafPro.FormUtils.DlgExportDpkt();
			dlg.Text = "Export für InTouch";
			dlg.Hilfedatei = "DokuExportIntouch";

			SaProperty psCSVprefix, psCSVdatenpkPrefix, psCSVReducedForm, psCSVstationsname, psCSVKompGrKon;

			// The stored CSV options seed the dialog. They are compared with the dialog's result
			// afterwards, so only changed options are written back.
			psCSVprefix = m_ProjektInfo.GetEigenschaft("CSVprojektPrefix");
			psCSVdatenpkPrefix = m_ProjektInfo.GetEigenschaft("CSVdatenpunktPrefix"); 
			psCSVReducedForm = m_ProjektInfo.GetEigenschaft("CSVreduzierteForm"); 
			psCSVstationsname = m_ProjektInfo.GetEigenschaft("CSVknotenname");  
            psCSVKompGrKon = m_ProjektInfo.GetEigenschaft("CSVkompatibelGrafKon");

			// An empty prefix setting becomes a space, which later means no prefix in tag names.
			char prefix = psCSVprefix.Wert.Length > 0 ? psCSVprefix.Wert[0] : ' ';
			bool datenpunktPrefix = GpConvert.ToBool(psCSVdatenpkPrefix.Wert);
			bool reducedForm = GpConvert.ToBool(psCSVReducedForm.Wert);
			string stationsname = psCSVstationsname.Wert.Length > 0 ? psCSVstationsname.Wert : "";
            bool kompatibelGrKon = GpConvert.ToBool(psCSVKompGrKon.Wert);

            dlg.ActivateOptionsPrefixCSV(prefix, datenpunktPrefix, reducedForm, stationsname, kompatibelGrKon);
			dlg.ShowDialog(); 
			// Cancelling leaves the point lists and both flags unset, so Init writes no further
			// file.
			if (dlg.DialogResult != DialogResult.OK) return;

			m_BACnetDASFlag = dlg.BACnetDAServer;
			if (m_BACnetDASFlag)
			{
				BACnetDeviceListe = dlg.ExportBACnetDeviceListe;
				m_BACListe = dlg.ExportBACnetDpktListe;
			}

			m_AacfgFlag = dlg.AacfgFlag;
	
			// Receive the options as confirmed in the dialog through ref parameters. These are the
			// values used for naming; the original locals serve only for change detection.
			char m_prefix = default(char);
			bool m_datenpunktPrefix = false, m_reducedForm = false;
			string m_stationsname = null;
            bool m_kompatibelGrKon = false;

            dlg.GetOptionsPrefixCSV(ref m_prefix, ref m_datenpunktPrefix, ref m_reducedForm, ref m_stationsname, ref m_kompatibelGrKon);

			// jetzt muss geschaut werden ob wegen dem CSV - Dateinamen etwas geändert wurde 
			if (prefix != m_prefix)
			{
                // Each changed option is written back and marks the project modified so the choice
                // persists. Boolean options are stored as "1" or "0".
                m_ProjektInfo.SetEigenschaft("CSVprojektPrefix", m_prefix.ToString());
				m_Anlage.Modified=true;
			}               
            
			if (datenpunktPrefix != m_datenpunktPrefix)
			{
				m_ProjektInfo.SetEigenschaft("CSVdatenpunktPrefix", m_datenpunktPrefix?"1":"0");
				m_Anlage.Modified=true;
			}
       
			if (reducedForm != m_reducedForm)
			{
				m_ProjektInfo.SetEigenschaft("CSVreduzierteForm", m_reducedForm?"1":"0");
				m_Anlage.Modified=true;
			}
       
			if (stationsname != m_stationsname)
			{
				m_ProjektInfo.SetEigenschaft("CSVknotenname",m_stationsname);
				m_Anlage.Modified=true;
			}

            if (kompatibelGrKon != m_kompatibelGrKon)
            {
                m_ProjektInfo.SetEigenschaft("CSVkompatibelGrafKon", m_kompatibelGrKon ? "1" : "0");
                m_Anlage.Modified = true;
            }

            //Beim Export der Gruppen wird auf den Text GruppenReduziert umgeschaltet
            //der einen verkürzten Header enthält
			if (m_reducedForm && m_ht != null && m_ht.Contains("GruppenReduziert"))
			{
				// When the reduced section is absent, the normal Gruppen templates stay in use.
				groups = m_ht["GruppenReduziert"] as SaPropertyList;
			}
	                    
			// Vorbereitung der Datenpunktlisten
			m_BinValues = new IXRIRIO.GrafPro.HwUtils.ExportDpktListe();
			m_MulValues = new IXRIRIO.GrafPro.HwUtils.ExportDpktListe();
			m_AnaValues = new IXRIRIO.GrafPro.HwUtils.ExportDpktListe();

			// Every schedule and calendar of the field-bus configuration is wrapped as an export
			// point whose stations are those that use it. These points only feed the MemoryMsg
			// group.
			List<CSaGPItemSchedule> m_LitSchedule = m_Anlage.FbCfg.Schedule.GetListAllSchedule();
			List<CSaGPItemCalendar> m_LitCalendar = m_Anlage.FbCfg.Calendar.GetListAllCalendar();
            ExportDpktListe m_LitExportSchedule = new ExportDpktListe();
            ExportDpktListe m_LitExportCalendar = new ExportDpktListe();

			IDpInfo dpInfo = m_Anlage.FbCfg.CreateDpInfo();

			foreach (CSaGPItemSchedule scheduleItem in m_LitSchedule)
			{
				ExportDpkt dpkt = new ExportDpkt(scheduleItem);
				dpkt.SetStationen(dpInfo.UsedAtStationList(dpkt.uID));
				m_LitExportSchedule.Add(dpkt);
			}

			foreach (CSaGPItemCalendar calendarItem in m_LitCalendar)
			{
				ExportDpkt dpkt = new ExportDpkt(calendarItem);
				dpkt.SetStationen(dpInfo.UsedAtStationList(dpkt.uID));

				m_LitExportCalendar.Add(dpkt);
			}

			// Liste aller exportierten Datenpunkte
			m_ExportListe = dlg.ExportListe;

			// Liste der Stationen, an die gesendet wird
			accNames_SIG = new SortedList();
			accNames_PAR = new SortedList();

			// Sorts each selected point into a group list and records one access name per station
			// and kind. Points with station 0 are skipped completely.
			foreach (ExportDpkt dpkt in m_ExportListe) 
			{
				// Ungenutzte Datenpunkte auch nicht in die Signalliste eintragen
				if (dpkt.Station == 0) continue;

                // The object type decides the target list. Types not handled here produce no tag
                // line but can still contribute an access name further down.
                BACnet_Object_Type bt = dpkt.ParseObjectType;
				switch (bt)
				{
					case BACnet_Object_Type.BINARY_INPUT:
					case BACnet_Object_Type.BINARY_OUTPUT:
					case BACnet_Object_Type.BINARY_VALUE:
					case BACnet_Object_Type.IXRIRIO_REF_BINARY_T:
						m_BinValues.Add(dpkt);
						break;

					case BACnet_Object_Type.ANALOG_INPUT:
					case BACnet_Object_Type.ANALOG_OUTPUT:
					case BACnet_Object_Type.ANALOG_VALUE:
						m_AnaValues.Add(dpkt);
						break;

					case BACnet_Object_Type.MULTISTATE_INPUT:
					case BACnet_Object_Type.MULTISTATE_OUTPUT:
					case BACnet_Object_Type.MULTISTATE_VALUE:
						// Multistate-Werte mit zwei Zuständen werden in die Binlist übernommen
						if (m_kompatibelGrKon)
						{
							// With the compatibility option, a MULTISTATE_VALUE whose property set
							// declares exactly 2 states goes to the binary list. Any other state
							// count or property name stays in the multistate list.
							SaProperty pr = new SaProperty(dpkt.Properties);
							if (pr != null && pr.Name.CompareTo("MULTISTATE_VALUE") == 0)
							{
								int states = pr.GetItemInt("states");
								if (states == 2)
								{
									m_BinValues.Add(dpkt);
								}
								else
									m_MulValues.Add(dpkt);
							}
							else
							m_MulValues.Add(dpkt);
						}
						else
							m_MulValues.Add(dpkt);
						break;

					case (BACnet_Object_Type.BINARY_LIST):
					case (BACnet_Object_Type.ANALOG_LIST):
					case (BACnet_Object_Type.MULTISTATE_LIST):
						object o = dpkt.Obj;
						// Only list parameters are expanded; other objects of these three types
						// produce no tag lines.
						if (o is CSaGPItemListenParameter)
						{
							CSaGPItemListenParameter lp = (CSaGPItemListenParameter)o;
                            int nWerte = lp.WerteFeld.Count;

                            // Each element becomes its own point named after the 1-based index in
                            // two digits, e.g. element 3 of "Temp" becomes "Temp_L03". It carries
                            // that element's item id and value.
                            for (uint n = 1; n <= lp.WerteFeld.Count; ++n)
							{
								string nn = dpkt.Name + "_L" + n.ToString("d2");
                                TabParaFieldItem item = (TabParaFieldItem)lp.WerteFeld[n];
								ExportDpkt newdpkt = new ExportDpkt(dpkt);
								newdpkt.LParID = item.ItemId;
								newdpkt.Name = nn;
								newdpkt.LParaWert = item.Wert;

								// The list type of the parent decides which group the expanded
								// element joins.
								if ((int)bt == (int)BACnet_Object_Type.ANALOG_LIST) 
								{
									m_AnaValues.Add(newdpkt);
								}
								else if ((int)bt == (int)BACnet_Object_Type.BINARY_LIST)
								{
									m_BinValues.Add(newdpkt);
								}
								else if ((int)bt == (int)BACnet_Object_Type.MULTISTATE_LIST)
								{
									m_MulValues.Add(newdpkt);
								}
							}
						}
						break;
				}

				// Namensgebung der Points und Tags: Projektname kürzen (wg. 40-Zeichen Platzbeschänkung in Intouch)
				// "_", Stationsnr (zwei Ziffern), "P" for parameter /"S" for signal, Name
				uint station = dpkt.Station;
				// Only the first point of each station and kind creates an access name. The
				// continue statements only skip the rest of this loop body, which ends here
				// anyway.
				if (dpkt.IsSignal == true) 
				{
					if (accNames_SIG.ContainsKey(station)) 
					{
						continue;
					}
					string accName = GetAccessName(dpkt, station);
					accNames_SIG.Add(station, accName);
				} 
				else if (dpkt.IsParameter == true) 
				{
					if (accNames_PAR.ContainsKey(station)) 
					{
						continue;
					}
					string accName = GetAccessName(dpkt, station);
					accNames_PAR.Add(station, accName);
				} 
				else 
				{
					continue;
				}
			} // foreach dpkt

			// Die Stationsliste bestimmen
			m_Stationen = new IXRIRIO.GrafPro.HwUtils.CpuInfoList();
	  
			// Jetzt aus der Stationsliste die Stationen entfernen, die keine DPKT haben
			List<CpuInfo> removeList = new List<CpuInfo>();
			// Collected first and removed in a second pass, so CpuListe is not changed while it is
			// being enumerated. Stations with neither a signal nor a parameter access name are
			// dropped.
			foreach (CpuInfo info in m_Stationen.CpuListe)
			{
				if (!accNames_SIG.ContainsKey(info.Station) && !accNames_PAR.ContainsKey(info.Station))
					removeList.Add(info);
			}
			foreach (CpuInfo info in removeList)
				m_Stationen.CpuListe.Remove(info);
            
			try
			{
				// An encoding name that GetEncoding rejects throws, and the catch turns that into
				// the iso-8859-9 fallback below.
				m_encoder = System.Text.Encoding.GetEncoding(Registry.Daten.WebCtrlEncoder);
			}
			catch 
			{
				m_encoder = null;
			}

			if (m_encoder == null)
				m_encoder = System.Text.Encoding.GetEncoding("iso-8859-9");

			try
			{
				m_encoderAlarming = System.Text.Encoding.GetEncoding(Registry.Daten.WebCtrlEncoderAlarm);
			}
			catch 
			{
				m_encoderAlarming = null;
			}

			if (m_encoderAlarming == null)
			{
				m_encoderAlarming = System.Text.Encoding.GetEncoding("iso-8859-9");

				// In the translated text, $LF$ stands for a line break.
				string msg = LangUtils.Translate("GrafPro.Meldung.EncoderNotAvailable",
					Registry.Daten.WebCtrlEncoderAlarm, m_encoderAlarming.HeaderName);
				msg = msg.Replace("$LF$", "\r\n");
				MessageBox.Show(msg, LangUtils.Translate("GrafPro.FullTitle"));
			}

			
			// CSV Datei erstellen

			try
			{
				// Datei erstellen
				string expAbsPath = m_ProjektPfad;
				// Projekt relativer Pfad wird im Eigenschaft-Datensatz abgelegt
				string expRelPath = props.GetValue("Pfad");
				// A relative path from the Eigenschaften section is appended to the project folder
				// and created if missing. When it is empty, the file goes straight into the
				// project folder.
				if (expRelPath != "")
				{
					expAbsPath = expAbsPath + "\\" + expRelPath;
					// Falls der Pfad nicht existiert, erzeugen
					DriveUtil.CreateDirectoryGP(expAbsPath);
				}
				
				string expFileName;
				// In the file name template, @Projekt@ becomes the full project name, not the
				// shortened one. An empty template falls back to Export.csv, or Export_bac.csv for
				// BACnet.
				if (m_BACnetDASFlag == false)
				{
				expFileName = props.GetValue("File");
				expFileName = expFileName.Replace("@Projekt@", m_ProjektInfo.Projektname);
				if (expFileName == "")
				{
					expFileName = "Export.csv";
				}
				}

				else
				{
				expFileName = props.GetValue("FileBACDA");
				expFileName = expFileName.Replace("@Projekt@", m_ProjektInfo.Projektname);
				if (expFileName == "")
				{
					expFileName = "Export_bac.csv";
				}
				}

				string exportPath = expAbsPath + "\\" + expFileName;
				// The false argument means an existing file of the same name is overwritten.
				StreamWriter sw = new StreamWriter(exportPath, false, m_encoder);

				// Header kopieren
				foreach (SaProperty prop in head)
				{
					// Header lines are copied without placeholder replacement.
					sw.WriteLine(prop.Wert);
				}

				// IO-Access

				// Header
				SaProperty siokopf = ioaccess.FindBezeichnung("Header");
				// The access header is written only when present and not empty.
				if (siokopf != null && siokopf.Wert != "")
					sw.WriteLine(siokopf.Wert);

				SaProperty siodaten = ioaccess.FindBezeichnung(m_BACnetDASFlag ? "DatenBACDA" : "Daten");
				string siotext = siodaten.Wert;
                string knotenname;
				// Station number mapped to the device access name for BACnet. It also decides
				// which stations get status tags and which access name each BACnet item uses.
				SaSortedList<uint, string> accNamesBACnet = new SaSortedList<uint, string>();

                // An empty access template writes no access lines, but the groups still follow.
                if (siotext != "") 
				{
					//Stations List aus den Parametern holen
					IXRIRIO.GrafPro.HwUtils.CpuInfoList stationList = new IXRIRIO.GrafPro.HwUtils.CpuInfoList();

					// Plain export: first one signal-style access line for every station the fresh
					// CpuInfoList reports, then one line per parameter access name. With node name
					// HMI1, @Knotenname@ becomes \\HMI1\; otherwise it is removed.
					if (m_BACnetDASFlag == false)
					{				 
						// Schaltern der Stationen
						foreach (CpuInfo info in stationList.CpuListe)
						{
							// GetCpuAccessName gives the same text GetAccessName gives a signal
							// point of that station, so signal tags refer to these access lines.
							string line = siotext.Replace("@AccessName@", GetCpuAccessName(info.Station));
							// NodeName is set (although intouch does not specify an access name for XMLWIT files
							if (m_stationsname.Length > 0)
							{
								knotenname = "\\\\" + m_stationsname + "\\";
							}
							else
								knotenname = "";
							line = line.Replace("@Knotenname@", knotenname);
								sw.WriteLine(line);
 						} 

						foreach (string hwName in accNames_PAR.Values)
						{
							string line = siotext.Replace("@AccessName@", hwName);
                            // NodeName is set (although intouch does not specify an access name for XMLWIT files
							if (m_stationsname.Length > 0)
							{
								knotenname = "\\\\" + m_stationsname + "\\";
							}
							else
								knotenname = "";
							line = line.Replace("@Knotenname@", knotenname);
							sw.WriteLine(line);
 						} 
					}
					else
					{
						// DataAccess auf BACnet / pro Device
						foreach (IItemBACnetObject deviceObject in BACnetDeviceListe)
						{
							// in accNamesBACnet wird zur benutzenden Station der Devicename abgelegt
							string deviceName = "Dev"+ deviceObject.IdDevice.ToString();
							// The list is keyed by station, so each station can hold only one
							// device name. If two devices report the same using station, the
							// first one is kept.
							string existingName;
							if (!accNamesBACnet.TryGetValue(deviceObject.LastUsingInStation, out existingName))
								accNamesBACnet.Add(deviceObject.LastUsingInStation, deviceName);
						}

						foreach (KeyValuePair<uint, string> item in accNamesBACnet)
						{
							string line = siotext.Replace("@AccessName@", item.Value);
							// NodeName is set (although intouch does not specify an access name for XMLWIT files
							if (m_stationsname.Length > 0)
							{
								knotenname = "\\\\" + m_stationsname + "\\";
							}
							else
								knotenname = "";
							line = line.Replace("@Knotenname@", knotenname);
							sw.WriteLine(line);
						} 
					}
				}
		
				// Die Gruppen schreiben
				foreach (SaProperty grp in groups)
				{
					// Header entries are copied as they are. Only entries named Daten are point
					// templates; any other entry is ignored.
					if (grp.Bezeichnung == "Header")
					{
						sw.WriteLine(grp.Wert);
						continue;
					}

					// relevant
					if (grp.Bezeichnung != "Daten")
					{
						continue;
					}

					string grdata = grp.Wert;
					string line = "";

					ExportDpktListe dpktListe = null;
					ExportDpktBACListe baclist = null;

					// The group name picks the list. Names other than IODisc, IOInt and IOReal
					// leave both lists null, so for them only the MemoryMsg branch below can write
					// lines.
					if(m_BACnetDASFlag == false )
					{
						switch (grp.Name)
						{
						case "IODisc" :   dpktListe = m_BinValues;break;
						case "IOInt"  :   dpktListe = m_MulValues;break;
						case "IOReal" :	  dpktListe = m_AnaValues;break;
						}
						
					}
					else 
					{
						switch (grp.Name)
						{
							case "IODisc" :   baclist = m_BACListe.Binary;break;
							case "IOInt"  :   baclist = m_BACListe.Multistate;break;
							case "IOReal" :	  baclist = m_BACListe.Analog;break;
						}
					}   

					// The IODisc group first gets one status tag per station. For example, prefix
					// A and station 5 give tag A_CPU05_Status with item $SYS$Status and initial
					// value 1.
					if (grp.Name == "IODisc")
					{
						//Stations List aus den Parametern holen
						IXRIRIO.GrafPro.HwUtils.CpuInfoList stationsList = new IXRIRIO.GrafPro.HwUtils.CpuInfoList();

						// Statusbausteine schreiben
						foreach (CpuInfo cpuInfo in stationsList.CpuListe)
						{
							string accessName = GetCpuAccessName(cpuInfo.Station);
							// With BACnet, a station that has no device access name gets no status
							// tag.
							if (m_BACnetDASFlag == true )
							{
								string convAccessName;
								if (accNamesBACnet.TryGetValue(cpuInfo.Station, out convAccessName))
								{
									accessName = convAccessName;
								}
								else
								{
									continue;
								}
							}

							line = grdata.Replace("@Text0@", LangUtils.Translate("CSV.Ausgefallen"));
							line = line.Replace("@Text1@", "OK");
							// A space prefix means no prefix; any other prefix is followed by an
							// underscore.
							StringBuilder newName = new StringBuilder((m_prefix != ' ') ? m_prefix.ToString() + "_" : "");
							line = line.Replace("@TagName@", newName.ToString() + "CPU" + cpuInfo.Station.ToString("d2") + "_Status");

							line = line.Replace("@Comment@", "CPU_" + cpuInfo.Station.ToString("d2") + "_IP" + cpuInfo.IpAdr);

							line = line.Replace("@AccessName@", accessName);

							line = line.Replace("@AlarmComment@", "CPU_" + cpuInfo.Station.ToString("d2") + "_IP" + cpuInfo.IpAdr);

							line = line.Replace("@ArchieveFlag@", "Yes");
							line = line.Replace("@InitialValue@", "1");
							line = line.Replace("@AlarmState@", "Off");
							line = line.Replace("@ItemName@", "$SYS$Status");
	
							sw.WriteLine(line);
						}
					}


					if (dpktListe != null) 
					{
						//Bausteine schreiben			
						foreach (ExportDpkt dpkt in dpktListe)
						{
							// Tag name is the optional prefix, then S_ or P_ when the data-point
							// prefix option is on, then the point name, e.g. A_S_Temp. Any point
							// that is not a signal takes its access name from the parameter table.
							StringBuilder newName = new StringBuilder((m_prefix != ' ') ? m_prefix.ToString() + "_" : "");
							
							if (dpkt.IsSignal == true) 
							{
								line = grdata.Replace("@AccessName@", (string)accNames_SIG[dpkt.Station]);
								newName.Append(m_datenpunktPrefix ? "S_" : "");
							} 
							else 
							{
								line = grdata.Replace("@AccessName@", (string)accNames_PAR[dpkt.Station]);
								newName.Append(m_datenpunktPrefix ? "P_" : "");
							}

							newName.Append(dpkt.Name);

							line = line.Replace("@TagName@", newName.ToString());
							line = line.Replace("@ItemName@", dpkt.Name);
							line = line.Replace("@Comment@", dpkt.Kommentar);
							line = line.Replace("@AlarmComment@", dpkt.Kommentar);
							line = line.Replace("@ArchieveFlag@", dpkt.ArchieveGLTFlag > 0 ? "Yes" : "No");

							// Signals use IniValue, parameters their current value, and expanded
							// list elements the element value stored during expansion.
							// ToInTouchFormat then normalizes the number format.
							if (dpkt.IsSignal == true)
								line = line.Replace("@InitialValue@", ToInTouchFormat(dpkt, dpkt.IniValue));
							else
							{
								string iniList;
								if (dpkt.IsListenParameter) iniList = dpkt.LParaWert; else iniList = dpkt.Wert;
								line = line.Replace("@InitialValue@", ToInTouchFormat(dpkt, iniList));
							}

							if (grp.Name == "IODisc") 
							{
								line = line.Replace("@Text0@", dpkt.Text0);
								line = line.Replace("@Text1@", dpkt.Text1);
								string alarmState = "None";
								// Alarm state is None without an alarm; otherwise it is Off when
								// AlarmValueD(1) is 0 and On for any other value.
								if (dpkt.AlarmFlag > 0) 
								{
									if (dpkt.AlarmValueD(1) == 0)
										alarmState = "Off";
									else
										alarmState = "On";
								}
								line = line.Replace("@AlarmState@", alarmState);
							}

							if (grp.Name == "IOReal") 
							{
								line = line.Replace("@Unit@", dpkt.Einheit);

								line = line.Replace("@MinVal@", ToInTouchRealFormat(dpkt.MinVal));
								line = line.Replace("@MaxVal@", ToInTouchRealFormat(dpkt.MaxVal));

								string loAlarmValue = "";
								string hiAlarmValue = "";
								string alarmFlag = "Off";
								// Alarm limits are filled only when the point has an alarm.
								// Otherwise they stay empty, which ToInTouchRealFormat passes
								// through unchanged.
								if (dpkt.AlarmFlag > 0) 
								{
									//1=GWMin (Val), 2=GW_MAX(Val), 4=MinMax  
									alarmFlag = "On";
									loAlarmValue = dpkt.GwMin;
									hiAlarmValue = dpkt.GwMax;
								}
								line = line.Replace("@AlarmFlag@", alarmFlag);
								line = line.Replace("@LoAlarmValue@", ToInTouchRealFormat(loAlarmValue));
								line = line.Replace("@HiAlarmValue@", ToInTouchRealFormat(hiAlarmValue));
								// A decimal comma in the dead-band value is turned into a dot
								// before the value is reformatted.
								line = line.Replace("@ArchiveTotZone@", ToInTouchRealFormat(dpkt.ArchiveTotZone.Replace(",", ".")));
							}
							sw.WriteLine(line);
						}
					}

					if (baclist != null)
					{
						foreach (ExportDpktBAC item in baclist)
						{
							StringBuilder newName = new StringBuilder((m_prefix != ' ') ? m_prefix.ToString() + "_" : "");

							// The ?? operator substitutes an empty access name when the station
							// lookup returns null.
							line = grdata.Replace("@AccessName@", accNamesBACnet[item.Station] ?? "");

							newName.Append(item.BACName);

							line = line.Replace("@TagName@", newName.ToString());
							line = line.Replace("@ItemName@", item.BACnetItemName);
							line = line.Replace("@Comment@", item.Kommentar);
							line = line.Replace("@AlarmComment@", item.Kommentar);
							line = line.Replace("@ArchieveFlag@", item.ArchieveGLTFlag > 0 ? "Yes" : "No");

							// IsEA items and signals take IniValue. All others are treated like
							// parameters: the list element value or their current value.
							if (item.IsEA == true )
							{
								line = line.Replace("@InitialValue@", ToInTouchFormat(item, item.IniValue));
							}
							else if (item.IsSignal == true)
								line = line.Replace("@InitialValue@", ToInTouchFormat(item, item.IniValue));
							else
							{
								line = line.Replace("@InitialValue@", 
									ToInTouchFormat(item, item.IsListenParameter ? item.LParaWert : item.Wert));
							}

							if (grp.Name == "IODisc") 
							{
								line = line.Replace("@Text0@", item.Text0);
								line = line.Replace("@Text1@", item.Text1);
								string alarmState = "None";
								if (item.AlarmFlag > 0) 
								{
									if (item.AlarmValueD(1) == 0)
										alarmState = "Off";
									else
										alarmState = "On";
								}
								line = line.Replace("@AlarmState@", alarmState);
							}

							if (grp.Name == "IOReal") 
							{
								line = line.Replace("@Unit@", item.Einheit);

								line = line.Replace("@MinVal@", ToInTouchRealFormat(item.MinVal));
								line = line.Replace("@MaxVal@", ToInTouchRealFormat(item.MaxVal));

								string loAlarmValue = "";
								string hiAlarmValue = "";
								string alarmFlag = "Off";
								// IsEA items never carry alarm limits, so their flag stays Off and
								// the limits stay empty.
								if ( !item.IsEA )
								{
									if (item.AlarmFlag > 0) 
									{
										//1=GWMin (Val), 2=GW_MAX(Val), 4=MinMax
										alarmFlag = "On";
										loAlarmValue = item.GwMin;
										hiAlarmValue = item.GwMax;
									}
								}
								line = line.Replace("@AlarmFlag@", alarmFlag);
								line = line.Replace("@LoAlarmValue@", ToInTouchRealFormat(loAlarmValue));
								line = line.Replace("@HiAlarmValue@", ToInTouchRealFormat(hiAlarmValue));
								line = line.Replace("@ArchiveTotZone@", ToInTouchRealFormat(item.ArchiveTotZone.Replace(",", ".")));
							}
							sw.WriteLine(line);
						}
					}

                    // MemoryMsg group, plain export only: one line per schedule with its own
                    // placeholders. @ZPAufruf@ becomes the CPU's IP address, a space and the
                    // object ID in hex. Points whose station matches no CPU are skipped.
                    if (grp.Name == "MemoryMsg" && m_BACnetDASFlag == false) 
                    {
                        /*
                         * Scheduledaten als Message im InTouch anbieten
                        */
                        foreach (ExportDpkt m_dpkt in m_LitExportSchedule)    
                        {
                            uint station = m_dpkt.Station;
                            CpuInfo item = HwInfo.FindCpuByAdr(station);
                            
                            if(item==null)
                                continue;

                            CSaGPItemSchedule obj = m_dpkt.Obj as CSaGPItemSchedule;
                            
                            StringBuilder newName = new StringBuilder((m_prefix != ' ') ? m_prefix.ToString() + "_" : "");
                            
                            newName.Append(obj.Name);

                            line = grdata;
                            line = line.Replace("@Name@", newName.ToString());
                            line = line.Replace("@Comment@", obj.Kommentar);
                            line = line.Replace("@ZPAufruf@", item.IpAdr + " " + GpConvert.ToHex(obj.ID));
                            
                            sw.WriteLine(line);

                        }
                    }
                    // Same template and placeholders as the schedule loop, now for calendars,
                    // written after all schedules.
                    if (grp.Name == "MemoryMsg" & m_BACnetDASFlag == false) 
                    {
                        /*
                         * Kalenderdaten als Message im InTouch anbieten
                        */
                        foreach (ExportDpkt m_dpkt in m_LitExportCalendar)    
                        {
                            uint station = m_dpkt.Station;
                            CpuInfo item = HwInfo.FindCpuByAdr(station);
                            if(item==null)
                                continue;

                            CSaGPItemCalendar obj = m_dpkt.Obj as CSaGPItemCalendar;
                            
                            StringBuilder newName = new StringBuilder((m_prefix != ' ') ? m_prefix.ToString() + "_" : "");
                            
                            newName.Append(obj.Name);

                            line = grdata;
                            line = line.Replace("@Name@", newName.ToString());
                            line = line.Replace("@Comment@", obj.Kommentar);
                            line = line.Replace("@ZPAufruf@", item.IpAdr + " " + GpConvert.ToHex(obj.ID));
                            
                            sw.WriteLine(line);

                        }
                    }
				}

				// Footer kopieren
				foreach (SaProperty prop in foot)
				{
					// Footer lines are copied without placeholder replacement.
					sw.WriteLine(prop.Wert);
				}
        
				// Datei schliessen
				sw.Close();

				// Meldung
				string msg = LangUtils.TranslateMsgBoxText("MSG_ExportIntouch", expFileName, expAbsPath);
				// Reported only after the file has been closed successfully.
				MessageBox.Show(msg, "InTouchExport");
			} 
			catch(System.SystemException ex) 
			{
				// Any system exception while writing, I/O errors included, ends the export with
				// its message in a message box.
				MessageBox.Show(ex.Message, "InTouch Export");
			}
		}

		/// <summary>
		/// Writes the DAS6610 configuration from the station list and point lists left by
		/// ExportInTouchFile. For each station it writes a device block from the Device template,
		/// then three lines per point in analog, binary, multistate order, then the DeviceEnde
		/// lines. It then copies the file into the folder of the server's registered configuration
		/// file when one is found.
		/// </summary>
		private void ExportDAS6610File()
		{
			// kann nur aufgerufen werden, wenn InTouch csv - Datei erzeugt wurde
			if (m_ExportListe == null || m_DAS_ht == null) return;

			try
			{
				// DAServer - Datei vorhanden
				SaPropertyList eigenschaften = new SaPropertyList();
				// These locals hide the fields of the same name, so this file uses the DAS
				// definition's head and foot, not the CSV ones.
				SaPropertyList head = new SaPropertyList();	
				SaPropertyList device = new SaPropertyList();	
				SaPropertyList item = new SaPropertyList();	
				SaPropertyList deviceEnde = new SaPropertyList();	
				SaPropertyList foot = new SaPropertyList();	

				foreach (string key in m_DAS_ht.Keys)
				{
					switch (key)
					{
						case "Eigenschaften":
							eigenschaften = m_DAS_ht[key] as SaPropertyList;
							break;

						case "Head":
							head = m_DAS_ht[key] as SaPropertyList;
							break;

						case "Device":
							device = m_DAS_ht[key] as SaPropertyList;
							break;

						case "Item":
							item = m_DAS_ht[key] as SaPropertyList;
							break;

						case "DeviceEnde":
							deviceEnde = m_DAS_ht[key] as SaPropertyList;
							break;

						case "Foot":
							foot = m_DAS_ht[key] as SaPropertyList;
							break;
						default:
							MessageBox.Show("Fehler: falsche Section","Export für DA Server");
							break;
					} // switch
				} // foreach "

					// Datei erstellen
				string expAbsPath = m_ProjektPfad;
					// Projekt relativer Pfad wird im Eigenschaft-Datensatz abgelegt
				string expRelPath = props.GetValue("Pfad");
				if (expRelPath != "")
				{
					expAbsPath = expAbsPath + "\\" + expRelPath;
					// Falls der Pfad nicht existiert, erzeugen
					DriveUtil.CreateDirectoryGP(expAbsPath);
				}
				
				string expFileName;
					// Same @Projekt@ rule as the CSV; an empty name falls back to
					// DAS6610Eth.aacfg.
					expFileName = eigenschaften.GetValue("File");
					expFileName = expFileName.Replace("@Projekt@", m_ProjektInfo.Projektname);
				if (expFileName == "")
				{
					expFileName = "DAS6610Eth.aacfg";
				}

				string exportPath = expAbsPath + "\\" + expFileName;
				// Overwrites the shared encoder field with UTF-8; the CSV was already written with
				// the earlier encoding.
				m_encoder = System.Text.Encoding.GetEncoding("utf-8");
				StreamWriter sw = new StreamWriter(exportPath, false, m_encoder);

				// Header kopieren
				foreach (SaProperty prop in head)
				{
					sw.WriteLine(prop.Wert);
				}


				// One device block per remaining station, in the order of CpuListe.
				foreach (CpuInfo entry in m_Stationen.CpuListe)
				{
		            // Device
					foreach (SaProperty prop in device)
					{
						string hwName = null;
						string line = prop.Wert;
						string bez = prop.Name;
                        string pVal = null;

						// Template entries are matched by Name, and entries with unknown names are
						// copied unchanged. For example, AS_NUMMER for station 4 gives STATION_4,
						// without zero padding.
						switch (prop.Name)
						{
							case "AS_NAME":
								line = line.Replace("@AS_Name@", entry.AS_Name);break;
							case "AS_IP" :
								line = line.Replace("@AS_IP@", entry.IpAdr);break; 
							case "AS_NUMMER" :
								line = line.Replace("@CPU_AS_Nummer@", "STATION_" + entry.Station);break;
							case "DeviceNo":
								line = line.Replace("@AS_Nummer@", entry.Station.ToString());break;
							case "DeviceGroupP":
                                // A station without parameter points gets null from the
                                // SortedList, and string.Replace with null removes the
                                // placeholder.
                                hwName = (string)accNames_PAR[entry.Station];

                                // Update intervals and timeouts come from project properties, so
                                // they apply the same to every station.
                                pVal = m_ProjektInfo.GetEigenschaft("DAS6610_Par_UPDATEINTERVAL").Wert;
				 
								line =  line.Replace("@AccessName@", hwName);
                                line = line.Replace("@UPDATE@", pVal);
                                break;
							case "DeviceGroupS":
                                hwName = (string)accNames_SIG[entry.Station];

                                pVal = m_ProjektInfo.GetEigenschaft("DAS6610_Sig_UPDATEINTERVAL").Wert;

								line = line.Replace("@AccessName@", hwName);
                                line = line.Replace("@UPDATE@", pVal);
                                break;
                            case "ReplyTimeout":
                                pVal = m_ProjektInfo.GetEigenschaft("DAS6610_ReplyTimeout").Wert;
								line =  line.Replace("@ReplyTimeout@", pVal);
								break;
                            case "ConnectionTimeout":
                                pVal = m_ProjektInfo.GetEigenschaft("DAS6610_ConnectionTimeout").Wert;
								line =  line.Replace("@ConnectionTimeout@", pVal);
								break;
						} // switch

						sw.WriteLine(line);
					} // foreach

					// Item
					string m_tagName = item[0].Wert;
					string m_Description = item[1].Wert;
					string m_CouplingReference = item[2].Wert;

					// Three lines per point of this station. A nonzero LParID, set on expanded
					// list elements, is written in hex instead of the point's uID.
					foreach (ExportDpkt dpkt in m_AnaValues)  
					{
						if (dpkt.Station != entry.Station)
						{
							continue;
						}
						string line = m_tagName.Replace("@TagName@", dpkt.Name);
					    sw.WriteLine(line);
						if (dpkt.LParID != 0)
							line = m_Description.Replace("@ID@", GpConvert.ToHex(dpkt.LParID));
						else
							line = m_Description.Replace("@ID@", GpConvert.ToHex(dpkt.uID));
						sw.WriteLine(line);
						sw.WriteLine(m_CouplingReference);
						
					} // foreach dpkt

					foreach (ExportDpkt dpkt in m_BinValues)  
					{
						if (dpkt.Station != entry.Station)
						{
							continue;
						}
						string line = m_tagName.Replace("@TagName@", dpkt.Name);
						sw.WriteLine(line);
						if (dpkt.LParID != 0)
							line = m_Description.Replace("@ID@", GpConvert.ToHex(dpkt.LParID));
						else
							line = m_Description.Replace("@ID@", GpConvert.ToHex(dpkt.uID));
						sw.WriteLine(line);
						sw.WriteLine(m_CouplingReference);
						
					} // foreach dpkt
					foreach (ExportDpkt dpkt in m_MulValues)  
					{
						if (dpkt.Station != entry.Station)
						{
							continue;
						}
						string line = m_tagName.Replace("@TagName@", dpkt.Name);
						sw.WriteLine(line);
						if (dpkt.LParID != 0)
							line = m_Description.Replace("@ID@", GpConvert.ToHex(dpkt.LParID));
						else
							line = m_Description.Replace("@ID@", GpConvert.ToHex(dpkt.uID));
						sw.WriteLine(line);
						sw.WriteLine(m_CouplingReference);
						
					} // foreach dpkt

					// DeviceEnde
					foreach (SaProperty prop in deviceEnde)
					{
						sw.WriteLine(prop.Wert);
					}
				} // foreach entry

				// Footer kopieren
				foreach (SaProperty prop in foot)
				{
					sw.WriteLine(prop.Wert);
				}
        
				// Datei schliessen
				sw.Close();

				// Konfigurationsverzeichnis des DAServers aus der Registry lesen
				QuickRegistry quickReg = new QuickRegistry();
				string app = @"[LW:]\Programme\IXRIRIO\DAServer\DAS6610Eth\Bin";
				// The key is opened read-only. Its ConfigurationFile value names the file whose
				// folder receives a copy of the export.
				bool openKey = quickReg.OpenKey("HKEY_LOCAL_MACHINE", @"SOFTWARE\Classes\CLSID\{10417A14-4A8C-4C5E-0082-E7C7D64EED61}",false);
				if (openKey == true)
				{
					const string key = "ConfigurationFile";
					object o = quickReg.GetValue(key);
					if (o != null && o is string) 
					{
						string val = o.ToString();
						// Keeps everything up to and including the last backslash; for example,
						// C:\A\B\cfg.aacfg gives C:\A\B\. The copy overwrites any file of the same
						// name there.
						int p = val.LastIndexOf('\\');
						app = val.Remove(p + 1, val.Length - p - 1);

						string filename = app + expFileName;
						try
						{
							File.Copy(exportPath, filename, true);
							string msg_local = LangUtils.TranslateMsgBoxText("MSG_ExportDAS6610Kop", expFileName, expAbsPath, app);
							MessageBox.Show(msg_local, "DAS6610 Export");
						}
						catch 
						{
							// A failed copy is not an error for the export. The message just
							// reports the file in the project folder.
							string msg_local = LangUtils.TranslateMsgBoxText("MSG_ExportDAS6610", expFileName, expAbsPath);
							MessageBox.Show(msg_local, "DAS6610 Export");
						}

					}
					else
					{
						string msg_local = LangUtils.TranslateMsgBoxText("MSG_ExportDAS6610", expFileName, expAbsPath);
						MessageBox.Show(msg_local, "DAS6610 Export");
					}
				}
				else
				{
					// Meldung
					string msg = LangUtils.TranslateMsgBoxText("MSG_ExportDAS6610ohneKop", expFileName, expAbsPath);
					MessageBox.Show(msg, "DAS6610 Export");
				}
			} 
			catch(System.SystemException ex) 
			{
				// Exceptions are caught and only their message is stored in a local, so a failure
				// here shows nothing to the user.
				string msg = ex.Message;
			}
		}

		/// <summary>
		/// Builds the BACnet server configuration XML from a template. It loads the file named by
		/// Template_aacfg from the XML folder and detaches the template child node. For every
		/// device it fills NAME, DeviceID and DeviceGroup and appends a clone, then saves the
		/// result under the Export_aacfg name. A missing entry or node, or any XML or system
		/// exception, ends it without a message; only a missing definition table is reported.
		/// </summary>
		private void ExportAacfgFile()
		{
			try
			{
				SaPropertyList outProps = (SaPropertyList) Globals.ExportDASBACnet;
				if (outProps == null)
				{
					MessageBox.Show("DAS BACnet Definitionsdatei nicht vorhanden");
					return;
				}

				XmlDocument doc = new XmlDocument();

				SaProperty val = outProps.FindBezeichnung("Template_aacfg");
				if(val == null)
				{
					return;
				}

				string file = DriveUtil.XMLPfad() + "\\" + val.Wert;
				doc.Load(file);

				string devnodepath = outProps.GetValue("NodePath");
				// Without a configured path, /DASConfiguration/DeviceNode is used; without a child
				// path, DeviceNode.
				if (devnodepath == "")
					devnodepath = "/DASConfiguration/DeviceNode";
				XmlNode docNode = doc.SelectSingleNode(devnodepath);
				if (docNode == null)
					return;

				string childpath = outProps.GetValue("NodePathChild");
				if (childpath == "")
					childpath = "DeviceNode";
				XmlNode devNode = docNode.SelectSingleNode(childpath);
				if (devNode == null)
					return;

				// Detached before the loop so the unfilled template does not stay in the output.
				// The detached node is then reused as the template.
				docNode.RemoveChild(devNode);
				//Die Vorlage wurde entfernt und wird pro Device geklont wieder angehängt

				foreach (IItemBACnetObject deviceObject in BACnetDeviceListe)
				{
					string devicename = deviceObject.ObjectName;

					string id = deviceObject.IdDevice.ToString();

					//Device Gruppe für die Values -- Entspricht der BACnet Instance "Dev0815"
					string devId = "Dev" + id;

					XmlAttributeCollection devNodeColl = devNode.Attributes;

					// Only the NAME attribute is changed; it receives the device's object name.
					foreach(XmlAttribute devnode in devNodeColl)
					{
						if (devnode.Name == "NAME")
						{
							devnode.Value = devicename;
							break;
						}
					}

					// DeviceGroup's NAME becomes DEV plus the id, in upper case, unlike the Dev
					// prefix of the CSV access names. The clone taken after each fill keeps that
					// device's values while the template is overwritten for the next device.
					foreach(XmlElement fibu in devNode.ChildNodes)
					{
						switch (fibu.Name)
						{
							case "DeviceID" :
								fibu.InnerText = id;
								break;
							case "DeviceGroup" :
								fibu.Attributes["NAME"].Value = "DEV" + id;
								break;
						}
					}
					// neues Klon + AppendChild in DeviceNode
					docNode.AppendChild(devNode.Clone());
				}


				string expAbsPath = m_ProjektPfad;
				// This Pfad comes from the BACnet definition, not from the CSV table.
				string expRelPath = outProps.GetValue("Pfad");
				if (expRelPath != "")
				{
					expAbsPath = expAbsPath + "\\" + expRelPath;
					// Falls der Pfad nicht existiert, erzeugen
					DriveUtil.CreateDirectoryGP(expAbsPath);
				}
				//Dateiname für Export
				string expFileName = "";
				SaProperty expProp = outProps.FindBezeichnung("Export_aacfg");
				if (expProp != null) expFileName = expProp.Wert;

				if (expFileName != "")
				{
					expFileName = expFileName.Replace("@Projekt@", m_ProjektInfo.Projektname);
				}
				else
				{
					// Used when Export_aacfg is missing or empty; a non-empty name gets its
					// @Projekt@ replaced instead.
					expFileName = "DASBACnet.aacfg";
				}
				string exportPath = expAbsPath + "\\" + expFileName;

				// Save then writes indented output rather than keeping the template's original
				// whitespace.
				doc.PreserveWhitespace = false;
				doc.Save(exportPath);

				// Meldung
				string message = LangUtils.TranslateMsgBoxText("MSG_ExportBACDAS", expFileName, expAbsPath);

				MessageBox.Show(message, "DASBACnet Export");
			} 
			catch (System.Xml.XmlException) 
			{
				// A template that fails to load or parse ends the export without a message.
				return;
			}
			catch(System.SystemException ) 
			{
				return;
			}
		}
		#endregion
		#region Hilfsfunktionen

		/// <summary>
		/// Ermittelt den Accessname für einen Datenpunkt
		/// </summary>
		/// <param name="dpkt"></param>
		/// <param name="uiStation"></param>
		/// <returns></returns>
		private string GetAccessName(ExportDpkt dpkt, uint uiStation)
		{
			// A signal gives shortname_NNS and a parameter shortname_NNP; for example, station 7
			// gives shortname_07P. A point that is neither gives an empty string. Stations above
			// 99 keep all their digits.
			string sResult = "";

			if (dpkt.IsSignal == true) 
			{
				sResult = m_shortProjektName + "_" + uiStation.ToString("d2") + "S";
			} 
			else if (dpkt.IsParameter == true) 
			{
				sResult = m_shortProjektName + "_" + uiStation.ToString("d2") + "P";
			}
			return sResult;
		}

		private string GetCpuAccessName(uint uiStation)
		{
			string sResult = "";

			// Always the signal form, so it matches GetAccessName for a station's signal points.
			sResult = m_shortProjektName + "_" + uiStation.ToString("d2") + "S";
		
			return sResult;
		}
		private string ToInTouchRealFormat(string strVal)
		{
			// Blank input is returned unchanged, which keeps empty alarm limits empty. Otherwise
			// the value is parsed and written with two decimals and a dot, so 3.14159 becomes 3.14
			// even under a comma culture.
			if (strVal.Trim().Length <= 0) return strVal;
			return GpConvert.ToDouble(strVal).ToString(RealFormat).Replace(',', '.');
		}

		/// <summary>
		/// InTouch akzeptiert numerische Werte nur im englischen Format.
		/// Die werden deshalb auf das Format xxxx.xxx gebracht.
		/// </summary>
		/// <param name="strVal">der zu formatierende Wert</param>
		/// <returns>im Intouch-Format formatierter Wert</returns>
		private string ToInTouchFormat(ExportDpkt dpkt, string strVal)
		{
			// Analog points become two-decimal reals. Binary, multistate and time-reference points
			// become integers through GpConvert.ToInt. Any other kind is returned unchanged.
			if (dpkt.IsAnalog)
			{
				return ToInTouchRealFormat(strVal);
			}
			else if (dpkt.IsBinary)
			{
				return GpConvert.ToInt(strVal).ToString();
			}
			else if (dpkt.IsMultistate)
			{
				return GpConvert.ToInt(strVal).ToString();
			}
			else if (dpkt.IsTimeRef)
			{
				return GpConvert.ToInt(strVal).ToString();
			}
			
			return strVal;
		}
		#endregion
	}
}
