/*
 * Keeps symbol-table state for each station and moves it between the project and the field bus.
 * Each instance holds a table from station number to SymTabStatus. SetData fills that table, and
 * WriteSymtab sends one station's binary data with WriteCommand through HwKommUtil, then polls for
 * a reply until its timeout runs out. The static methods work on a property list read from a
 * station: CheckParameters counts entries whose value or timestamp differ from the current
 * project, and UpdateParameters writes those entries into the project, clamping or rejecting
 * invalid values and building log lines. WriteLog appends the collected lines to the station's log
 * file, and the two internal helpers give rounding and limits for list parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.TimeprogrammEditor;
using SaPluginInterface;


namespace IXRIRIO.GrafPro.SymTab {

	/// <summary>Utility-Klasse zum Schreiben, Vergleichen etc von Symbol-Tabellen</summary>
	public class SymTabIO {
		/// <summary>
		/// Sends commands and checks for replies. It is created once per instance in the
		/// constructor and shared by every WriteSymtab call.
		/// </summary>
		internal HwKommUtil hwKommUtil = null;          //Hardware-Kommunikation
		/// <summary>
		/// Keys are boxed uint station numbers, so a lookup with another integer type such as int
		/// finds no entry. Entries are created only by SetData, and Clear empties the table.
		/// </summary>
		internal Hashtable tnTab = null;                //Hashtable mit IXRIRIO.GrafPro.SymTab.SymTabStatus (mapped StationsNr -> SymTabStatus)
		/// <summary>
		/// Set by the constructor. WriteSymtab takes its wait time from its own argument, not from
		/// this field.
		/// </summary>
		internal int stdTimeout;                        //Timeout für die Hardware-Kommunikation SymTabSpecs.SYMTAB_WRITE_TIMEOUT

		/// <summary>
		/// Holds the result of the most recent SendCommand, including 0 when sending failed. The
		/// copy in SymTabStatus is updated only for a nonzero value.
		/// </summary>
		internal ulong m_tn = 0;                        //Transaction-Number der aktuellen Schreib-Operation, Wert von hwKommUtil.SendCommand()

		public uint ReadCommand = 0;                    //Kommando zum Lesen
		/// <summary>
		/// WriteSymtab uses this both to send the data and to match the reply in CheckReceiveData,
		/// so it must be set before writing. It starts as 0.
		/// </summary>
		public uint WriteCommand = 0;                   //Kommando zum Schreiben

		//---Konstruktor----
		internal SymTabIO( int timeout ) {              //Konstruktor
			// Each instance gets its own communication helper and an empty station table.
			stdTimeout = timeout;
			hwKommUtil = new HwKommUtil();
			tnTab = new Hashtable();
		}

		/// <summary>Löscht alle Listen und Inhalte</summary>
		public virtual void Clear() {
			// Resets only the station table and the last transaction number. ReadCommand and
			// WriteCommand keep their values.
			tnTab.Clear();
			m_tn = 0;
		}
		/// <summary>Liefert für Stationsnummer die Eigenschaftsliste der Symboltabelle</summary>
		/// <param name="uiStation">Stationsnummer</param>
		/// <returns>Eigenschaftsliste der Symboltabelle falls vorhanden sonst null</returns>
		public SaPropertyList GetPropList(uint uiStation) {
			// An unknown station gives null rather than an exception, so callers can test for
			// absence.
			if( !tnTab.ContainsKey( uiStation ) ) return null;
			SymTabStatus symTabStatus = (SymTabStatus)tnTab[ uiStation ];
			return symTabStatus.PropList;
		}

		/// <summary>Liefert für Stationsnummer die Daten der Symboltabelle</summary>
		/// <param name="uiStation">Stationsnummer</param>
		/// <returns>Daten der Symboltabelle falls vorhanden sonst null</returns>
		public byte[] GetData(uint uiStation) {
			// Same lookup as GetPropList, but returns the entry's Data property.
			if( !tnTab.ContainsKey( uiStation ) ) return null;
			SymTabStatus symTabStatus = (SymTabStatus)tnTab[ uiStation ];
			return symTabStatus.Data;
		}

		/// <summary>Setzen der Datensymboltabelle für Station </summary>
		/// <param name="uiStation">Stationsnummer</param>
		public void SetData(uint uiStation, byte[] bin_data) {
			// Looks up the station entry or creates and registers a new one, so a later
			// WriteSymtab for this station finds it. A second call replaces the data set before.
			SymTabStatus symTabStatus = null;
			if( tnTab.ContainsKey( uiStation ) ) {
				symTabStatus = (SymTabStatus)tnTab[ uiStation ];
			}
			else {
				symTabStatus = new SymTabStatus( uiStation );
				tnTab.Add( uiStation, symTabStatus );
			}
			// Null data is stored as well. WriteSymtab then sends nothing and only polls with the
			// entry's existing status.
			if( symTabStatus != null ) symTabStatus.bin_data = bin_data;
		}

		//-------------------------------------------------
		// Daten in die Station laden
		// timeout: maximale Wartezeit auf die Antwort in ms
		// return Zahl der erfolgreich geschriebenen Stationen (bis Ende Timeout)
		//-------------------------------------------------
		public virtual int WriteSymtab(uint uiStation, int timeout) {
			// A station that was never passed to SetData counts as zero written.
			if( !tnTab.ContainsKey( uiStation ) ) return 0;
			SymTabStatus symTabStatus = (SymTabStatus)tnTab[ uiStation ];
			// The entry is reset to pending (status 0) with the new number only when data exists
			// and SendCommand returns a nonzero transaction number. Otherwise the earlier status
			// and number stay, and the loop below works with them.
			if( symTabStatus.bin_data != null ) {
				m_tn = hwKommUtil.SendCommand( symTabStatus.bin_data, WriteCommand, symTabStatus.m_Station );
				if( m_tn != 0 ) {
					symTabStatus.m_status = 0;
					symTabStatus.m_tn = m_tn;
				}
			}
			//-- auf Empfang der Aktion warten (Timeout)
			long tmStart = DateTime.Now.Ticks;
			int ok = 0;
			bool bContinue = false;
			byte[] rxBufer = null;
			// The sleep comes before the first check, so even a timeout of 0 waits 200 ms and
			// polls once before the elapsed time exceeds it.
			do {
				if( (DateTime.Now.Ticks - tmStart) / 10000 > timeout ) {	//-- Timeout bestimmen
					break;
				}
				System.Threading.Thread.Sleep( 200 );
				bContinue = false;
				// A status other than 0 ends the loop. Either the entry was already done before
				// the call, or the previous pass has just marked it.
				if( symTabStatus.m_status != 0 ) continue;		//Bereits erledigt
				bContinue = true;
				// A negative result means no reply has come yet, so the loop keeps polling until
				// the timeout.
				if( hwKommUtil.CheckReceiveData( symTabStatus.m_tn, out rxBufer, WriteCommand ) < 0 ) {
					continue;
				}
				// The next pass sees status 1 and leaves the loop, so the method returns at most
				// 1. For example, a pending entry whose reply arrives on the third poll returns 1.
				symTabStatus.m_status = 1;		//Aktion erfolgreich (das heißt für uns: der Driver hat was zurückgegeben)
				ok++;
				continue;
			} while( bContinue );
			return ok;
		}
		#region Static Methods

		/// <summary>Vergleichen der Paramter im Feldbus mit denen im Projekt</summary>
		/// <returns>Anzahl der Parameter im Feldbus, die im Projekt anders sind</returns>
		public static int CheckParameters(uint uiStation, SaPropertyList pList, SortedIdList IdList, SpeedUpParameterUebernahme tabSpeedUpParaU) {
			// A null list gives -1, which callers can tell apart from a count of 0 differences.
			if( pList == null ) return -1;
			ISaIdMgr iAnl = Globals.IdMgr as ISaIdMgr;
			//--------------------
			SaProperty aProperty;
			int diffs = 0;
			// Inside this loop, continue skips a property as equal or not comparable. A break out
			// of the second switch falls through to diffs++, so each property adds at most one
			// difference.
			for( int i = 0; i < pList.Count; i++ ) {
				aProperty = pList[ i ] as SaProperty;
				uint id = GpConvert.ToUInt( aProperty.Name );
				// IDs contained in IdList are left out of the comparison.
				if( IdList.ContainsKey( id ) ) continue;
				IDKenner kennerID = iAnl.KennerFromID( id );
				// This first switch only filters by kind. Any kind not listed here goes on to the
				// next property.
				switch( kennerID ) {
					case IDKenner.ParameterAnalog:				//0x15:	//Parameter Value Floating
					case IDKenner.HistorieAnalog:			//0x17:	//Paramterliste Value Floating
					case IDKenner.ParameterBinaer:				//0x18:	//Parameter Value Integer (ohne Listen-Parameter)
					case IDKenner.HistorieBinaer:			//0x1A:	//Paramterliste Value Integer
					case IDKenner.Schedule:			//0x1C:	//Zeitprogramm (Schedule Object)
					case IDKenner.ParameterMultiState:				//0x3B:	//BI-Parameter Value
					case IDKenner.Page:		    //0x3D:	//BI-Paramterliste Value
					case IDKenner.Calendar: {		//0x5E: Calendar Object
						break;
					}
					default: {
						//Nur die oben sind vergleichsrelevant
						continue;
					}
				}
				Anlage anl = Daten.CurrentProjekt;
				CSaGPItemParameter item = null;
				TabParaFieldItem hPara = null;
				uint index = 0;
				string hValue, jValue;

				// Each parameter kind is looked up first as a single parameter and, if that finds
				// nothing, as an element of a list parameter. The speed-up table replaces the
				// project lookup when it is given.
				switch(kennerID) {
					case IDKenner.ParameterAnalog:		//0x15:	//Parameter Value Floating
					case IDKenner.HistorieAnalog: {	//0x17:	//Paramterliste Value Floating
						if( tabSpeedUpParaU != null ) item = tabSpeedUpParaU.TabPara[id] as CSaGPItemParameter;
						else item = anl.FbCfg.PARA.GetParameter( id );
						if( item != null ) {
							hValue = aProperty.GetItemString( "PWA" );
							jValue = aProperty.GetItemString( "ZEIT" );
							// A missing value or timestamp from the station counts as no
							// difference.
							if( hValue == "" || jValue == "" ) {
								continue;
							}
							// A station timestamp equal to the project's change timestamp counts
							// as equal, whatever the values are.
							if( jValue == item.WertGeaendert ) continue;
							// Analog values are compared with CmpFloatStringEx and the argument 3
							// rather than as strings. A result of 0 means equal.
							if(GpConvert.CmpFloatStringEx( hValue, item.Wert, 3 ) == 0) continue;
							break;
						}
						// GetParameterListe also returns the position within the list through
						// index, and that position selects the value in WerteFeld.
						if( tabSpeedUpParaU != null ) item = tabSpeedUpParaU.GetParameterListe( id, ref index ) as CSaGPItemListenParameter;
						else item = anl.FbCfg.PARA.GetParameterListe( id, ref index );
						if( !(item is CSaGPItemListenParameter) ) continue;
						hPara = ((CSaGPItemListenParameter)item).WerteFeld[ index ] as TabParaFieldItem;
						hValue = aProperty.GetItemString( "PWA" );
						jValue = aProperty.GetItemString( "ZEIT" );
						if( hValue != "" && jValue != "" && hPara != null ) {
							if( jValue == hPara.WertGeaendert ) continue;
							// The list element is compared with CmpFloatString, without the extra
							// argument used for single analog parameters.
							if(GpConvert.CmpFloatString(hValue, hPara.Wert) == 0) continue;
							break;
						}
						continue;
					}
					case IDKenner.ParameterBinaer:		//0x18:	//Parameter Value Integer (ohne Listen-Parameter)
					case IDKenner.HistorieBinaer: {	//0x1A:	//Paramterliste Value Integer
						if( tabSpeedUpParaU != null ) item = tabSpeedUpParaU.TabPara[id] as CSaGPItemParameter;
						else item = anl.FbCfg.PARA.GetParameter( id );
						if( item != null ) {
							// Binary values are read from the PWB item and compared as exact
							// strings, so "1" and "1.0" count as different.
							hValue = aProperty.GetItemString( "PWB" );
							jValue = aProperty.GetItemString( "ZEIT" );
							if( hValue == "" || jValue == "" ) {
								continue;
							}
							if( jValue == item.WertGeaendert ) continue;
							if( hValue == item.Wert ) continue;
							break;
						}
						if( tabSpeedUpParaU != null ) item = tabSpeedUpParaU.GetParameterListe( id, ref index ) as CSaGPItemListenParameter;
						else item = anl.FbCfg.PARA.GetParameterListe( id, ref index );
						if( item == null ) continue;
						hPara = ((CSaGPItemListenParameter)item).WerteFeld[ index ] as TabParaFieldItem;
						hValue = aProperty.GetItemString( "PWB" );
						jValue = aProperty.GetItemString( "ZEIT" );
						if( hValue != "" && jValue != "" && hPara != null ) {
							if( jValue == hPara.WertGeaendert ) continue;
							if( hValue == hPara.Wert ) continue;
							break;
						}
						continue;
					}
					case IDKenner.ParameterMultiState:		//0x3B:	//BI-Parameter Value
					case IDKenner.Page: {	//0x3D:	//BI-Paramterliste Value
						if( tabSpeedUpParaU != null ) item = tabSpeedUpParaU.TabPara[id] as CSaGPItemParameter;
						else item = anl.FbCfg.PARA.GetParameter( id );
						if( item != null ) {
							// Multistate values come from the PWM item and are also compared as
							// exact strings.
							hValue = aProperty.GetItemString( "PWM" );
							jValue = aProperty.GetItemString( "ZEIT" );
							if( hValue == "" || jValue == "" ) {
								continue;
							}
							if( jValue == item.WertGeaendert ) continue;
							if( hValue == item.Wert ) continue;
							break;
						}
						if( tabSpeedUpParaU != null ) item = tabSpeedUpParaU.GetParameterListe( id, ref index ) as CSaGPItemListenParameter;
						else item = anl.FbCfg.PARA.GetParameterListe( id, ref index );
						if( item == null ) continue;
						hPara = ((CSaGPItemListenParameter)item).WerteFeld[ index ] as TabParaFieldItem;
						hValue = aProperty.GetItemString( "PWM" );
						jValue = aProperty.GetItemString( "ZEIT" );
						if( hValue != "" && jValue != "" && hPara != null ) {
							if( jValue == hPara.WertGeaendert ) continue;
							if( hValue == hPara.Wert ) continue;
							break;
						}
						continue;
					}
					case IDKenner.Calendar: { //0x5E Calendar Object!
						// Calendars and schedules are compared by timestamp only. Their contents
						// are not looked at here.
						CSaGPItemCalendar itmCll = anl.FbCfg.Calendar[id] as CSaGPItemCalendar;
						if (itmCll == null) continue;

						jValue = aProperty.GetItemString( "ZEIT" );
						if( jValue == itmCll.WertGeaendert ) continue;
						break;
					}
					case IDKenner.Schedule: { //0x1C Schedule Object!
						CSaGPItemSchedule itmSchd = anl.FbCfg.Schedule[id] as CSaGPItemSchedule;
						if (itmSchd == null) continue;

						jValue = aProperty.GetItemString( "ZEIT" );
						if( jValue == itmSchd.WertGeaendert ) continue;
						break;
					}
					default: {//Nothing (wir haben die oben schon rausgefiltert!!
						continue;
					}
				}
				//Etwas ist anders (nur gezählt)
				diffs++;
			}
			return diffs;
		}


		/// <summary>Übernehmen der geänderten Parameter im Feldbus in das Projekt</summary>
		/// <returns>Anzahl der übernommenen Parameter plus Anzahl der fehlerhaften Parameter</returns>
		public static int UpdateParameters(uint uiStation, SaPropertyList pList, StrList logList, StrList logErrList,
					SortedIdList dynListe, SpeedUpParameterUebernahme tabSpeedUpParaU) {
			// As in CheckParameters, a null list returns -1. Otherwise the result adds logged
			// updates and rejected entries, so 3 updated parameters and 1 invalid one give 4.
			if( pList == null ) return -1;
			string strLog;
			ISaIdMgr iAnl = Globals.IdMgr as ISaIdMgr;
			Anlage anl = Daten.CurrentProjekt;

			//--- für Kalender und Schedule-Logging ---
			List<CSaGPItemCalendar> lstCallAll = anl.FbCfg.Calendar.GetListAllCalendar();
			// The table of all calendars is built once before the loop. It is needed only to
			// validate schedule exception lists.
			Hashtable tabCallAll = anl.FbCfg.Calendar.ConvertListCalendarToTabCal(lstCallAll);

			//--- normale Statistik ---
			SaProperty aProperty;
			int repaired = 0;
			int errcount = 0;
			string errmsg;
			for( int i = 0; i < pList.Count; i++ ) {
				aProperty = pList[ i ] as SaProperty;
				uint id = GpConvert.ToUInt( aProperty.Name );
				// IDs in dynListe are not taken over.
				if( dynListe.ContainsKey( id ) ) continue;
				IDKenner kennerID = iAnl.KennerFromID( id );
				switch( kennerID ) {
					case IDKenner.ParameterAnalog:		//0x15:	//Parameter Value Floating
					case IDKenner.HistorieAnalog:	//0x17:	//Paramterliste Value Floating
					case IDKenner.ParameterBinaer:		//0x18:	//Parameter Value Integer (ohne Listen-Parameter)
					case IDKenner.HistorieBinaer:	//0x1A:	//Paramterliste Value Integer
					case IDKenner.Schedule:	//0x1C:	//Zeitprogramm (Schedule Object)
					case IDKenner.ParameterMultiState:		//0x3B:	//BI-Parameter Value
					case IDKenner.Page:	//0x3D:	//BI-Paramterliste Value
					case IDKenner.Calendar: {	//0x5E: Calendar Object
						break;
					}
					default: {
						continue;
					}
				}
				// strLog collects the log text for this property. It stays empty, or is emptied
				// again, when nothing visible changed, and only non-empty text counts as an update
				// at the end.
				strLog = "";
				string zeitItem = "";
				// The ZEIT item, read as a Unix timestamp, becomes the readable time prefix of
				// each log line. If several ZEIT items exist the last one wins, and without one
				// the prefix is empty.
				foreach( SaPropertyItem aItem in aProperty.Items ) {
					if( aItem.Bezeichnung == "ZEIT" ) {					//Zeitstempel für das Protokoll
						zeitItem = TimeUtils.GetWindowsDateTimeFromUnixTimestamp( aItem.Wert ).ToString();
					}
				}
				CSaGPItemParameter param = null;
				CSaGPItemParameter listenParam = null;
				CSaGPItemCalendar itmCll = null;
				CSaGPItemSchedule itmSch = null;
				uint wertIndex = 0;
				string hValue, jValue;
				errmsg = "";
				TabParaFieldItem hParaItem = null;
				switch( kennerID ) {
					case IDKenner.ParameterAnalog:		//0x15:	//Parameter Value Floating
					case IDKenner.HistorieAnalog: {	//0x17:	//Paramterliste Value Floating
						if( tabSpeedUpParaU != null ) param = tabSpeedUpParaU.TabPara[id] as CSaGPItemParameter;
						else param = anl.FbCfg.PARA.GetParameter( id );

						if( param != null ) {
							Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(param.Eigenschaften);
							strLog += GpConvert.ToHex( id ) + ":" + param.Name + " ";
							hValue = aProperty.GetItemString( "PWA" );
							jValue = aProperty.GetItemString( "ZEIT" );
							//-----

							errmsg = AnlagenSymtabs.CheckParameterWithTimestampIsValid(new Ixririo_BACnetXmlAtt( param.Eigenschaften ), hValue, jValue);
							if( errmsg != null ) {
								strLog += errmsg;
								logErrList.Add( zeitItem + " - *ERROR* " + strLog );
								++errcount;
								continue;
							}
							//-----
							if( jValue == param.WertGeaendert ) continue;
							// Equal values clear the log text, but SetValue still runs below, so
							// the new timestamp is stored without counting as an update.
							if( GpConvert.CmpFloatString(hValue, param.Wert) == 0 ) {
								strLog = "";
							}
							else {
								// Values outside the range are clamped and marked in the log. With
								// Max_Pres_Value 100, a station value of 120 is stored as 100 and
								// logged as "! >>> ! old unit --> 100 unit".
								if(GpConvert.CmpFloatString(hValue, att.Max_Pres_Value.ToString())==1) {
									hValue = att.Max_Pres_Value.ToString();
									strLog += "! >>> ! ";
								} else if(GpConvert.CmpFloatString(hValue, att.Min_Pres_Value.ToString())==-1) {
									hValue = att.Min_Pres_Value.ToString();
									strLog += "! <<< ! ";
								}
								string unit = " " + param.Einheit;
								strLog += param.Wert + unit + " --> " + hValue + unit;		//! Anpassung im Protokoll speichern
							}
							// If the regular setter refuses the value, SetValueForce is called
							// with the same value and timestamp.
							if( !param.SetValue( hValue, jValue ) ) {
								// Wert ließ sich nicht regulär setzen: Übernahme erzwingen
								param.SetValueForce( hValue, jValue );
							}
							break;
						}
						if( tabSpeedUpParaU != null ) listenParam = tabSpeedUpParaU.GetParameterListe( id, ref wertIndex ) as CSaGPItemListenParameter;
						else listenParam = anl.FbCfg.PARA.GetParameterListe( id, ref wertIndex );
						// The single-parameter lookup found nothing, so the ID is treated as an
						// element of a list parameter. wertIndex gives its position and appears in
						// the log with two digits, for example [03].
						if( listenParam is CSaGPItemListenParameter ) {
							strLog += GpConvert.ToHex( id ) + ":" + listenParam.Name + "[" + wertIndex.ToString( "D2" ) + "] ";
							CSaGPItemListenParameter lItem = (CSaGPItemListenParameter)listenParam;
							hParaItem = lItem.WerteFeld[ wertIndex ] as TabParaFieldItem;
							if( hParaItem == null ) continue;
							hValue = aProperty.GetItemString( "PWA" );
							jValue = aProperty.GetItemString( "ZEIT" );

							Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(listenParam.Eigenschaften);
							// For binary or multistate elements of an analog list, the value is
							// rounded to a whole number before validation, so 1.6 becomes 2.
							hValue = CheckAndPrepareChangeValue( listenParam.Eigenschaften, hParaItem.Eigenschaften, hValue );

							// Prüfung nach neuem Muster vornehmen
							Ixririo_BACnetXmlAtt defAtt = AnlagenSymtabs.CreateRelevantBACnetXmlAttFromLPara(listenParam.Eigenschaften, hParaItem.Eigenschaften);
							errmsg = AnlagenSymtabs.CheckParameterWithTimestampIsValid(defAtt, hValue, jValue);
							if( errmsg != null ) {
								strLog += errmsg;
								logErrList.Add( zeitItem + " - *ERROR* " + strLog );
								++errcount;
								continue;
							}

							//-----
							if( hParaItem != null ) {
								if( jValue == hParaItem.WertGeaendert ) continue;
								if(GpConvert.CmpFloatString(hValue, hParaItem.Wert) == 0) {
									strLog = "";
								}
								else {
									string strMax_Pres_Value, strMin_Pres_Value;
									// The limits from GetLimits depend on the element type. When
									// it returns false, the list's own Max_Pres_Value and
									// Min_Pres_Value are used.
									if(!GetLimits(out strMax_Pres_Value, out strMin_Pres_Value, listenParam.Eigenschaften, hParaItem.Eigenschaften)) {
										strMax_Pres_Value = att.Max_Pres_Value.ToString();
										strMin_Pres_Value = att.Min_Pres_Value.ToString();
									}
									if(GpConvert.CmpFloatString(hValue, strMax_Pres_Value)==1) {
										hValue = strMax_Pres_Value;
										strLog += "! >>> ! ";
									}
									else if(GpConvert.CmpFloatString(hValue, strMin_Pres_Value) == -1) {
										hValue = strMin_Pres_Value;
										strLog += "! <<< ! ";
									}
									string unit = " " + listenParam.Einheit;
									strLog += hParaItem.Wert + unit + " --> " + hValue + unit;
								}
								// As for single parameters, the value and timestamp are written
								// even when the value itself is unchanged.
								lItem.SetIndexValue( wertIndex, hValue, jValue );
							}
							break;
						}
						continue;
					}
					case IDKenner.ParameterBinaer:		//0x18:	//Parameter Value Integer (ohne Listen-Parameter)
					case IDKenner.HistorieBinaer: {	//0x1A:	//Paramterliste Value Integer
						if( tabSpeedUpParaU != null ) param = tabSpeedUpParaU.TabPara[id] as CSaGPItemParameter;
						else param = anl.FbCfg.PARA.GetParameter( id );
						if( param != null ) {
							strLog += GpConvert.ToHex( id ) + ":" + param.Name + " ";
							hValue = aProperty.GetItemString( "PWB" );
							jValue = aProperty.GetItemString( "ZEIT" );
							//-----
							errmsg = AnlagenSymtabs.CheckParameterWithTimestampIsValid(new Ixririo_BACnetXmlAtt(param.Eigenschaften), hValue, jValue);
							if( errmsg != null ) {
								strLog += errmsg;
								logErrList.Add( zeitItem + " - *ERROR* " + strLog );
								++errcount;
								continue;
							}
							//-----
							if( jValue == param.WertGeaendert ) continue;
							// A binary value other than the strings "0" and "1" is not taken over.
							// The old value is kept and the log shows "???", which still counts as
							// an update.
							if( hValue == param.Wert ) {
								strLog = "";
							}
							else if( hValue != "0" && hValue != "1" ) {
								strLog += param.Wert + " --> ???";				//! Anpassung im Protokoll speichern
								hValue = param.Wert;
							}
							else {
								strLog += param.Wert + " --> " + hValue;		//! Anpassung im Protokoll speichern
							}
							if( !param.SetValue( hValue, jValue ) ) {
								// Wert ließ sich nicht regulär setzen: Übernahme erzwingen
								param.SetValueForce( hValue, jValue );
							}
							break;
						}
						if( tabSpeedUpParaU != null ) listenParam = tabSpeedUpParaU.GetParameterListe( id, ref wertIndex ) as CSaGPItemListenParameter;
						else listenParam = anl.FbCfg.PARA.GetParameterListe( id, ref wertIndex );
						if( listenParam != null ) {
							strLog += GpConvert.ToHex( id ) + ":" + listenParam.Name + "[" + wertIndex.ToString( "D2" ) + "] ";
							CSaGPItemListenParameter lItem = (CSaGPItemListenParameter)listenParam;
							hParaItem = lItem.WerteFeld[ wertIndex ] as TabParaFieldItem;
							if( hParaItem == null ) continue;
							hValue = aProperty.GetItemString( "PWB" );
							jValue = aProperty.GetItemString( "ZEIT" );
							// Prüfung nach neuem Muster vornehmen
							errmsg = AnlagenSymtabs.CheckParameterWithTimestampIsValid(AnlagenSymtabs.CreateRelevantBACnetXmlAttFromLPara(listenParam.Eigenschaften, hParaItem.Eigenschaften), hValue, jValue);
							if( errmsg != null ) {
								strLog += errmsg;
								logErrList.Add( zeitItem + " - *ERROR* " + strLog );
								++errcount;
								continue;
							}

							if( hParaItem != null ) {
								if( jValue == hParaItem.WertGeaendert ) continue;
								// List elements follow the same rule: only "0" or "1" replaces the
								// stored value.
								if( hValue == hParaItem.Wert ) {
									strLog = "";
								}
								else if( hValue != "0" && hValue != "1" ) {
									strLog += hParaItem.Wert + " --> ???";		//! Anpassung im Protokoll speichern
									hValue = hParaItem.Wert;
								}
								else {
									strLog += hParaItem.Wert + " --> " + hValue;		//! Anpassung im Protokoll speichern
								}
								lItem.SetIndexValue( wertIndex, hValue, jValue );
							}
							break;
						}
						continue;
					}
					case IDKenner.ParameterMultiState:		//0x3B:	//BI-Parameter Value
					case IDKenner.Page: {	//0x3D:	//BI-Paramterliste Value
						if( tabSpeedUpParaU != null ) param = tabSpeedUpParaU.TabPara[id] as CSaGPItemParameter;
						else param = anl.FbCfg.PARA.GetParameter( id );
						if( param != null ) {
							Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(param.Eigenschaften);
							strLog += GpConvert.ToHex( id ) + ":" + param.Name + " ";
							hValue = aProperty.GetItemString( "PWM" );
							jValue = aProperty.GetItemString( "ZEIT" );
							//-----
							errmsg = AnlagenSymtabs.CheckParameterWithTimestampIsValid(new Ixririo_BACnetXmlAtt(param.Eigenschaften), hValue, jValue);
							if( errmsg != null ) {
								strLog += errmsg;
								logErrList.Add( zeitItem + " - *ERROR* " + strLog );
								++errcount;
								continue;
							}
							//-----
							if( jValue == param.WertGeaendert ) continue;
							// A multistate value is accepted only from 0 up to, but not including,
							// M_States, as compared by CmpFloatString. With M_States 3, the values
							// 0, 1 and 2 are taken, while 3 or -1 keeps the old value and logs
							// "???".
							if( hValue == param.Wert ) {
								strLog = "";
							}
							else if( GpConvert.CmpFloatString( hValue, att.M_States.ToString() ) == 1 ||
									GpConvert.CmpFloatString( hValue, att.M_States.ToString() ) == 0 ||
									GpConvert.CmpFloatString( hValue, "0" ) == -1 ) {
								strLog += param.Wert + " --> ???";				//! Anpassung im Protokoll speichern
								hValue = param.Wert;
							}
							else {
								strLog += param.Wert + " --> " + hValue;		//! Anpassung im Protokoll speichern
							}
							if( !param.SetValue( hValue, jValue ) ) {
								// Wert ließ sich nicht regulär setzen: Übernahme erzwingen
								param.SetValueForce( hValue, jValue );
							}
							break;
						}
						if( tabSpeedUpParaU != null ) listenParam = tabSpeedUpParaU.GetParameterListe( id, ref wertIndex ) as CSaGPItemListenParameter;
						else listenParam = anl.FbCfg.PARA.GetParameterListe( id, ref wertIndex );
						if( listenParam != null ) {
							strLog += GpConvert.ToHex( id ) + ":" + listenParam.Name + "[" + wertIndex.ToString( "D2" ) + "] ";
							Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(listenParam.Eigenschaften);
							CSaGPItemListenParameter lItem = (CSaGPItemListenParameter)listenParam;
							hParaItem = lItem.WerteFeld[ wertIndex ] as TabParaFieldItem;
							hValue = aProperty.GetItemString( "PWM" );
							jValue = aProperty.GetItemString( "ZEIT" );

							// Prüfung nach neuem Muster vornehmen
							errmsg = AnlagenSymtabs.CheckParameterWithTimestampIsValid(AnlagenSymtabs.CreateRelevantBACnetXmlAttFromLPara(listenParam.Eigenschaften, hParaItem.Eigenschaften), hValue, jValue);
							if( errmsg != null ) {
								strLog += errmsg;
								logErrList.Add( zeitItem + " - *ERROR* " + strLog );
								++errcount;
								continue;
							}

							if( hParaItem != null ) {
								if( jValue == hParaItem.WertGeaendert ) continue;
								if( hValue == hParaItem.Wert ) {
									strLog = "";
								}
								else if( GpConvert.CmpFloatString( hValue, att.M_States.ToString() ) == 1 ||
										GpConvert.CmpFloatString( hValue, att.M_States.ToString() ) == 0 ||
										GpConvert.CmpFloatString( hValue, "0" ) == -1 ) {
									strLog += hParaItem.Wert + " --> ???";		//! Anpassung im Protokoll speichern
									hValue = hParaItem.Wert;
								}
								else {
									strLog += hParaItem.Wert + " --> " + hValue;		//! Anpassung im Protokoll speichern
								}
								lItem.SetIndexValue( wertIndex, hValue, jValue );
							}
							break;
						}
						continue;
					}
					case IDKenner.Calendar: { //0x5E Calendar Object!
						itmCll = anl.FbCfg.Calendar[id] as CSaGPItemCalendar;
						if( itmCll != null ) {
							jValue = aProperty.GetItemString( "ZEIT" );
							if( jValue == itmCll.WertGeaendert ) continue;

							String bacForeignDateList = aProperty.GetItemString( "BAC_DATELIST" );
							TimePgmComparer tpComparer = new TimePgmComparer();

							// The calendar is taken over only when IsDateListOK returns an empty
							// string. The timestamp is then stored, and the log shows X when the
							// date list changed or - when it was already equal.
							if( tpComparer.IsDateListOK( bacForeignDateList, true ).Length == 0 ) {
								itmCll.WertGeaendert = jValue;

								bool dateListChanged = itmCll.DateList != bacForeignDateList;
								if( dateListChanged ) itmCll.DateList = bacForeignDateList;
								strLog += GpConvert.ToHex( id ) + ":" + itmCll.Name + " ";
								strLog += " DateList --> " + (dateListChanged ? "X" : "-");
							}
							else {
								// An invalid date list leaves the calendar untouched but still
								// writes a "???" line, which counts as an update.
								strLog += GpConvert.ToHex( id ) + ":" + itmCll.Name + " ";
								strLog += " DateList --> ???";
							}
						}
						else {
							continue; //!Calendar-Objekt nicht gefunden!
						}
						break;
					}
					case IDKenner.Schedule: { //0x1C Schedule Object!
						itmSch = anl.FbCfg.Schedule[id] as CSaGPItemSchedule;
						if( itmSch != null ) {
							jValue = aProperty.GetItemString( "ZEIT" );
							if( jValue == itmSch.WertGeaendert ) continue;

							String bacEffPeriod = aProperty.GetItemString( "BAC_EFFECTIVE_PERIOD" );
							String bacWeeklySchedule = aProperty.GetItemString( "BAC_WEEKLY_SCHEDULE" );
							String bacExceptionSchedule = aProperty.GetItemString( "BAC_EXCEPTION_SCHEDULE" );
							String bacReferenzList = aProperty.GetItemString( "BAC_OBJ_PROP_REFERENCES_LIST" );
							TimePgmComparer tpComparer = new TimePgmComparer();

							// All three schedule parts must pass their checks. The exception
							// schedule is checked against the table of all calendars built before
							// the loop.
							if( tpComparer.IsEffectivePeriodOK( bacEffPeriod, true ).Length == 0 &&
								tpComparer.IsWeeklyScheduleOK( bacWeeklySchedule, true ).Length == 0 &&
								tpComparer.IsExceptionScheduleOK( tabCallAll, bacExceptionSchedule, true ).Length == 0 ) {
								itmSch.WertGeaendert = jValue;

								// Each part is replaced only when its text differs, and the log
								// shows (X) or (-) for each part.
								bool effPeriodChanged = itmSch.EffectivePeriod != bacEffPeriod;
								if( effPeriodChanged ) itmSch.EffectivePeriod = bacEffPeriod;
								bool weeklyChanged = itmSch.WeeklySchedule != bacWeeklySchedule;
								if( weeklyChanged ) itmSch.WeeklySchedule = bacWeeklySchedule;
								bool exceptionChanged = itmSch.ExceptionSchedule != bacExceptionSchedule;
								if( exceptionChanged ) itmSch.ExceptionSchedule = bacExceptionSchedule;

								strLog += GpConvert.ToHex( id ) + ":" + itmSch.Name + " ";
								strLog += " EffectivePeriod" + (effPeriodChanged ? "(X)" : "(-)");
								strLog += " WeeklySchedule" + (weeklyChanged ? "(X)" : "(-)");
								strLog += " ExceptionSchedule" + (exceptionChanged ? "(X)" : "(-)");

								// The reference list is compared on its own and is not part of the
								// validation above.
								bool referenceChanged = itmSch.ListOfObjectPropertyReferences != bacReferenzList;
								strLog += " ReferenceList" + (referenceChanged ? "(X)" : "(-)");
								if( referenceChanged ) {
									//Referenzen auf nicht vorhandene Datenpunkte entfernen
									Hashtable tabRef = ItemScheduleRef.ParseScheduleRefString( bacReferenzList );
									if( tabRef != null && tabRef.Count > 0 ) {
										List<uint> notFoundRefIds = new List<uint>();
										IDictionaryEnumerator scheduleRefEnum = tabRef.GetEnumerator();
										while( scheduleRefEnum.MoveNext() ) {
											uint itemID = (uint)scheduleRefEnum.Key;
											uint refID = 0x5A000000u | itemID;		//Basis der Referenz-IDs
											object obj = anl.FbCfg.DP( refID );
											if( obj == null )
												notFoundRefIds.Add( itemID );
										}

										foreach( uint id1 in notFoundRefIds ) {
											tabRef.Remove( id1 );
											uint nId = 0x5A000000u | id1;
											strLog += "   !! Reference-ID: 0x" + nId.ToString( "X8" ) + " deleted";
										}

										// The list is rebuilt from the remaining entries even when
										// nothing was removed. A sync notification then reports
										// the changed schedule.
										itmSch.ListOfObjectPropertyReferences = ItemScheduleRef.CreateScheduleRefString( tabRef );
										Globals.GrafProMessenger.RaiseSyncNotify( itmSch, new SaPlugInEventArgs( (EventHint)EventHintsGrafp.ParametriereAnlageObjektDetails, (string)null ) );
									}
									else {
										// When parsing gives no entries, the station's text is
										// taken over unchanged.
										itmSch.ListOfObjectPropertyReferences = bacReferenzList;
									}
								}
							}
							else {
								// A failed check leaves the schedule untouched but logs "???",
								// which counts as an update.
								strLog += GpConvert.ToHex( id ) + ":" + itmSch.Name + " ???";
							}
						}
						else {
							continue; //!Schedule-Objekt nicht gefunden!
						}
						break;
					}
					default: {						//Nothing (wir haben die oben schon rausgefiltert!!
						continue;
					}
				}
				//Etwas wurde aktualisiert
				if( strLog.Length > 0 ) {
					// Only properties with log text count here. Rejected ones were already counted
					// in errcount.
					repaired++;
					logList.Add( zeitItem + " - " + strLog );
				}
			}
			return repaired + errcount;
		}
		#endregion

		/// <summary>
		/// Appends the collected lines to the station's log file. An optional separator line and a
		/// blank line are added to the list first, and the log directory is created before writing.
		/// </summary>
		public static void WriteLog(uint uiStation, StrList logListe, bool makeTrenner) {
			string pfad = DriveUtil.LogPfad( uiStation );
			string filename = DriveUtil.LogFilename( uiStation );
			if( makeTrenner ) {
				logListe.Trennzeile();              //-- Trennzeile
			}
			logListe.Leerzeile();       //-- Leerzeile
			DriveUtil.CreateDirectoryGP( pfad );
			// The second argument, true, opens the file for appending, so text from earlier runs
			// stays in the file.
			System.IO.StreamWriter sw = new System.IO.StreamWriter( filename, true );
			string logs = logListe.ToString();
			sw.Write( logs );
			sw.Close();
		}

		/// <summary>
		/// Rounds a value to a whole number when the list parameter is an analog list and its
		/// element is a binary or multistate value. In every other case, including blank property
		/// strings, the value is returned unchanged. For example, 0.7 on a binary element gives
		/// "1", while 0.7 on an analog element stays "0.7".
		/// </summary>
		internal static string CheckAndPrepareChangeValue(string a_strParaProp, string a_strItemParaPro, string a_strValue) {
			if( string.IsNullOrWhiteSpace( a_strParaProp ) || string.IsNullOrWhiteSpace( a_strItemParaPro ) )
				return a_strValue;

			Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt( a_strParaProp );
			Ixririo_BACnetXmlAtt attItem = new Ixririo_BACnetXmlAtt( a_strItemParaPro );
			if( att.GetBACnetTyp() == BACnet_Object_Type.ANALOG_LIST ) {
				// Binär- und Mehrstufenwerte werden ganzzahlig übernommen
				if( attItem.GetBACnetTyp() != BACnet_Object_Type.ANALOG_VALUE ) {
					if( attItem.GetBACnetTyp() == BACnet_Object_Type.BINARY_VALUE ) {
						// The format "f0" drops all decimals by rounding to the nearest whole
						// number.
						string ret = GpConvert.ToDouble( a_strValue ).ToString( "f0" );
						return ret;
					} else if( attItem.GetBACnetTyp() == BACnet_Object_Type.MULTISTATE_VALUE ) {
						string ret = GpConvert.ToDouble( a_strValue ).ToString( "f0" );
						return ret;
					}
				}
			}
			return a_strValue;
		}

		/// <summary>
		/// Supplies upper and lower limits as strings for an element of an analog list: 1 and 0 for
		/// binary, M_States and 0 for multistate, and the element's own limits for analog values.
		/// It returns false with both strings empty when a property string is blank, when the list
		/// is not an analog list, or when the element has another type. UpdateParameters then falls
		/// back to the list's limits.
		/// </summary>
		internal static bool GetLimits(out string strMax_Pres_Value, out string strMin_Pres_Value, string a_strParaProp, string a_strItemParaPro)
		{
			strMax_Pres_Value = strMin_Pres_Value = "";
			if( !string.IsNullOrWhiteSpace( a_strParaProp ) && !string.IsNullOrWhiteSpace( a_strItemParaPro ) ) {
				Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt( a_strParaProp );
				Ixririo_BACnetXmlAtt attItem = new Ixririo_BACnetXmlAtt( a_strItemParaPro );
				if( att.GetBACnetTyp() == BACnet_Object_Type.ANALOG_LIST &&
						attItem.GetBACnetTyp() != BACnet_Object_Type.ANALOG_VALUE ) {
					if( attItem.GetBACnetTyp() == BACnet_Object_Type.BINARY_VALUE ) {
						strMax_Pres_Value = "1";
						strMin_Pres_Value = "0";
						return true;
					}
					else if( attItem.GetBACnetTyp() == BACnet_Object_Type.MULTISTATE_VALUE ) {
						strMax_Pres_Value = attItem.M_States;
						strMin_Pres_Value = "0";
						return true;
					}
				} else if(att.GetBACnetTyp() == BACnet_Object_Type.ANALOG_LIST &&
						attItem.GetBACnetTyp() == BACnet_Object_Type.ANALOG_VALUE) {
					// Five decimals with any comma replaced by a dot, so a limit of 25.5 becomes
					// "25.50000" whatever the culture.
					strMax_Pres_Value = attItem.Max_Pres_Value.ToString( "f5" ).Replace( ",", "." );
					strMin_Pres_Value = attItem.Min_Pres_Value.ToString( "f5" ).Replace( ",", "." );
					return true;
				}
			}
			return false;
		}
	}
}
