/*
 * Collects the current values of a plant's parameters, schedules and calendars into one property
 * list per station, with each property named by a hex object ID. The constructor only stores the
 * plant. BuildTabs reads station numbers from the hardware configuration. For each station it
 * fetches parameters and schedules, plus all calendars, from the function-block configuration and
 * turns each item into an SaProperty. The finished lists are stored in m_tabStation, which
 * TabStation exposes, so BuildTabs must run before that table is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace IXRIRIO.GrafPro.SymTab
{

	public class AnlagenParameterUebernahmeInSymTabFormat
	{
		#region Felder

		/// <summary>
		/// The plant whose configuration is read. It may be null, in which case BuildTabs builds
		/// nothing and returns false.
		/// </summary>
		protected IXRIRIO.GrafPro.DataBase.AnlageRO m_oAnlage = null;
		/// <summary>
		/// Maps a station number (boxed UInt32) to its SaPropertyList. Only BuildTabs fills it and
		/// nothing clears it, so a station already present keeps its first list on later calls.
		/// </summary>
		protected Hashtable		m_tabStation = new Hashtable();

		#endregion

		#region Konstruktor, Destruktor,...

		/// <summary>
		/// Only stores the plant; no table is built until BuildTabs is called.
		/// </summary>
		public AnlagenParameterUebernahmeInSymTabFormat( IXRIRIO.GrafPro.DataBase.AnlageRO oAnlage )
		{
			m_oAnlage = oAnlage;
		}

		#endregion

		#region öffentliche Methoden

		/// <summary>
		/// Within each station's list, parameters come first, then schedules, then calendars. If
		/// two CPU IDs map to the same station number, a list is built for each, but only the first
		/// one is stored.
		/// </summary>
		public bool BuildTabs()
		{
			/// Anlage vorhanden -> bearbeiten
			if ( null != m_oAnlage )
			{
				/// Erzeugen TabelleStationsnummern-zu-CpuIDs aus der HW-Konfiguration
				Hashtable tabStaNrZuCpuIDs = m_oAnlage.HwCfg.CreateTabCpuIdToStationsNr();

				/// Erzeugen eines Tabelle_StationID=>Stationsnummer aus der aktuellen Applikation
				Hashtable tabStationen_App = m_oAnlage.FbCfg.PM.CreateTabPlanIDtoStationNr( tabStaNrZuCpuIDs );

				/// durchlaufen der Stationsnummern
				System.Collections.IDictionaryEnumerator enu = tabStaNrZuCpuIDs.GetEnumerator();
				while( enu.MoveNext() )
				{
					// Keys of the hardware table are CPU IDs and its values are station numbers;
					// both casts throw if another type is stored.
					UInt32 iCpuID = (UInt32)enu.Key;
					UInt32 iStaNr = (UInt32)enu.Value;

					// A fresh list is made for each station, so items never carry over from one
					// station to the next.
					IXRIRIO.E33_Utils.SaPropertyList pl = new IXRIRIO.E33_Utils.SaPropertyList();

					Hashtable tabPara = null;							///<Zwischentabelle für eine Station jeweie ItemId als key und als value CSaGPItemParameter

					/// Zwischentabelle besorgen
					Hashtable tabStationParameterZiele = m_oAnlage.FbCfg.PARA.GetTabAllParaFromStationWithZiele( iStaNr, tabStationen_App, true );

					/// Applikation für die Station ist vorhanden
					if ( null != tabStationParameterZiele && 0 < tabStationParameterZiele.Count )
						tabPara = m_oAnlage.FbCfg.PARA.GetAllParaFromTab( tabStationParameterZiele );

					// tabPara stays null when the station has no parameter targets, and then the
					// whole parameter block is skipped.
					if( null != tabPara && 0 < tabPara.Count )
					{
						System.Collections.IDictionaryEnumerator enuPara = tabPara.GetEnumerator();
						while( enuPara.MoveNext() )
						{
							UInt32 iKey = (UInt32)enuPara.Key;

							Datentypen.CSaGPItemParameter item = (Datentypen.CSaGPItemParameter)enuPara.Value;
							if ( null != item )
							{
								if( BACnet.BACnet_Object_Type.ANALOG_VALUE == item.Object_Type )
								{
									// The property name is the item ID as eight uppercase hex
									// digits; for example, ID 255 gives "0x000000FF".
									IXRIRIO.E33_Utils.SaProperty p = new IXRIRIO.E33_Utils.SaProperty( "0x" + item.ID.ToString("X8") );

									Object oPwa = item.Present_Value;
									// Only a double present value is formatted; null or any other
									// type is written as a formatted 0.0f.
									if ( null != oPwa && oPwa is double )
										p.SetItemValue( "PWA", item.FormatToString(oPwa) );
									else
										p.SetItemValue( "PWA", item.FormatToString(0.0f) );

									p.SetItemValue( "ZEIT", item.WertGeaendert );
									pl.Add( p );
								}
								else if( BACnet.BACnet_Object_Type.BINARY_VALUE == item.Object_Type )
								{
									IXRIRIO.E33_Utils.SaProperty p = new IXRIRIO.E33_Utils.SaProperty( "0x" + item.ID.ToString("X8") );
									// Binary and multistate values are converted through their
									// string form and stored as unsigned integer text.
									UInt32 iValue = (UInt32)IXRIRIO.E33_Utils.GpConvert.ToUInt( item.Present_Value.ToString() );
									p.SetItemValue( "PWB", iValue.ToString() );
									p.SetItemValue( "ZEIT", item.WertGeaendert );
									pl.Add( p );
								}
								else if( BACnet.BACnet_Object_Type.MULTISTATE_VALUE == item.Object_Type )
								{
									IXRIRIO.E33_Utils.SaProperty p = new IXRIRIO.E33_Utils.SaProperty( "0x" + item.ID.ToString("X8") );
									UInt32 iValue = (UInt32)IXRIRIO.E33_Utils.GpConvert.ToUInt( item.Present_Value.ToString() );
									p.SetItemValue( "PWM", iValue.ToString() );
									p.SetItemValue( "ZEIT", item.WertGeaendert );
									pl.Add( p );
								}
								else if( BACnet.BACnet_Object_Type.ANALOG_LIST == item.Object_Type )
								{
									Datentypen.CSaGPItemListenParameter childItemA = item as Datentypen.CSaGPItemListenParameter;
									if( null != childItemA )
									{
										Datentypen.TabParaField tabA = childItemA.WerteFeld;
										// The value field is indexed from 1 to NumItem inclusive.
										// Each element becomes its own property, named after the
										// element's ItemId rather than the list's ID.
										for( UInt32 p=1; p <= tabA.NumItem; p++ )
										{
											Datentypen.TabParaFieldItem itemTabA = tabA[p] as Datentypen.TabParaFieldItem;
											IXRIRIO.E33_Utils.SaProperty pA = new IXRIRIO.E33_Utils.SaProperty( "0x" + itemTabA.ItemId.ToString("X8") );
											// An empty Wert is written as a formatted 0.0f;
											// otherwise Wert is formatted with the list item's
											// format.
											pA.SetItemValue( "PWA", 0 < itemTabA.Wert.Length ? item.FormatToString(itemTabA.Wert) : item.FormatToString(0.0f) );
											pA.SetItemValue( "ZEIT", itemTabA.WertGeaendert );
											pl.Add( pA );
										}
									}
								}
								else if( BACnet.BACnet_Object_Type.BINARY_LIST == item.Object_Type )
								{
									Datentypen.CSaGPItemListenParameter childItemB =  item as Datentypen.CSaGPItemListenParameter;
									if( null != childItemB )
									{
										Datentypen.TabParaField tabB = childItemB.WerteFeld;
										for( UInt32 p=1; p <= tabB.NumItem; p++ )
										{
											Datentypen.TabParaFieldItem itemTabB = tabB[p] as Datentypen.TabParaFieldItem;
											IXRIRIO.E33_Utils.SaProperty pB = new IXRIRIO.E33_Utils.SaProperty( "0x" + itemTabB.ItemId.ToString("X8") );
											// An empty Wert becomes "0"; otherwise the string form
											// of Wert is used unchanged.
											pB.SetItemValue( "PWB", 0 < itemTabB.Wert.Length ? itemTabB.Wert.ToString() : "0" );
											pB.SetItemValue( "ZEIT", itemTabB.WertGeaendert );
											pl.Add( pB );
										}
									}
								}
								else if( BACnet.BACnet_Object_Type.MULTISTATE_LIST == item.Object_Type )
								{
									Datentypen.CSaGPItemListenParameter childItemM = item as Datentypen.CSaGPItemListenParameter;
									if( null != childItemM )
									{
										Datentypen.TabParaField tabM = childItemM.WerteFeld;
										for( UInt32 p=1; p <= tabM.NumItem; p++ )
										{
											Datentypen.TabParaFieldItem itemTabM = tabM[p] as Datentypen.TabParaFieldItem;
											IXRIRIO.E33_Utils.SaProperty pM = new IXRIRIO.E33_Utils.SaProperty( "0x" + itemTabM.ItemId.ToString("X8") );
											// As with binary lists, an empty Wert becomes "0".
											pM.SetItemValue( "PWM", 0 < itemTabM.Wert.Length ? itemTabM.Wert.ToString() : "0" );
											pM.SetItemValue( "ZEIT", itemTabM.WertGeaendert );
											pl.Add( pM );
										}
									}
								}
							}
						}
					}

					// Schedules are fetched per station. Each becomes one property holding its
					// effective period, weekly and exception schedules, referenced object
					// properties and change time.
					Hashtable tabSchedule = m_oAnlage.FbCfg.Schedule.GetTabAllScheduleFromStation( iStaNr, true );

					if( null != tabSchedule && 0 < tabSchedule.Count )
					{
						System.Collections.IDictionaryEnumerator enuSchedule = tabSchedule.GetEnumerator();
						while( enuSchedule.MoveNext() )
						{
							UInt32 iKeySchedule = (UInt32)enuSchedule.Key;

							Datentypen.CSaGPItemSchedule itemSchedule = (Datentypen.CSaGPItemSchedule)enuSchedule.Value;
							IXRIRIO.E33_Utils.SaProperty p = new IXRIRIO.E33_Utils.SaProperty( "0x" + itemSchedule.ID.ToString("X8") );

							p.SetItemValue( "BAC_EFFECTIVE_PERIOD", itemSchedule.EffectivePeriod );
							p.SetItemValue( "BAC_WEEKLY_SCHEDULE", itemSchedule.WeeklySchedule );
							p.SetItemValue( "BAC_EXCEPTION_SCHEDULE", itemSchedule.ExceptionSchedule );
							p.SetItemValue( "BAC_OBJ_PROP_REFERENCES_LIST", itemSchedule.ListOfObjectPropertyReferences );
							p.SetItemValue( "ZEIT", itemSchedule.WertGeaendert );

							pl.Add( p );		
						}
					}

					// Calendars are fetched without a station number, and the calendars returned
					// are appended to every station's list.
					List<Datentypen.CSaGPItemCalendar> ltabCal = m_oAnlage.FbCfg.Calendar.GetListAllCalendar();

					if( null != ltabCal && 0 < ltabCal.Count )
					{
						foreach( Datentypen.CSaGPItemCalendar itemCalendar in ltabCal )
						{
							IXRIRIO.E33_Utils.SaProperty pCal = new IXRIRIO.E33_Utils.SaProperty( "0x" + itemCalendar.ID.ToString("X8") );

							pCal.SetItemValue( "BAC_DATELIST", itemCalendar.DateList );
							pCal.SetItemValue( "ZEIT", itemCalendar.WertGeaendert );

							pl.Add( pCal );		
						}
					}

					/// Tabellen hinzufuegen
					if ( !m_tabStation.ContainsKey( iStaNr ) )
						m_tabStation.Add( iStaNr, pl );
				}

				// Reached once all stations are processed, however many entries were added.
				return true;
			}
			else
				return false;
		}

		#endregion

		#region öffentliche Eigenschaften

		/// <summary>
		/// Holds the results of BuildTabs; it stays empty until BuildTabs has run with a plant set.
		/// </summary>
		public Hashtable TabStation
		{
			get
			{
				return m_tabStation;
			}
		}

		#endregion
	
	}/// end class
}
