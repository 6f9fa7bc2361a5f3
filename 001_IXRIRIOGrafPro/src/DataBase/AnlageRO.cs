using System;
using System.Reflection;
namespace IXRIRIO.GrafPro.DataBase
{
	using IXRIRIO.E33_Utils;
	using IXRIRIO.E33_Utils.Exception;
	using IXRIRIO.E33_Utils.GrafPro;
	using IXRIRIO.E33_Utils.Trace;
	using IXRIRIO.E33_Utils.EventLog;
	using IXRIRIO.GrafPro;
	using IXRIRIO.GrafPro.Bibliothek;
	using IXRIRIO.GrafPro.DbUtils;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using IXRIRIO.GrafPro.Datentypen;
	using IXRIRIO.TurboDataSet;

	/// <summary>
	/// Klasse für das Verwalten der PM- und HW- Daten aller Geräte
	/// der aktueller GProBAsis-Datei. Nur Read Only
	/// </summary>
	[Serializable]
	public class AnlageRO : IAnlageData
	{
		#region Events
		public enum NameScope { PM, HW, BOTH };

		public delegate void OnUpdateDataSet(TurboDataSetGP dsAllgmCfg);
		public event OnUpdateDataSet doUpdateDataSet;
		#endregion

		#region Attribute

		#region Private
		private string				m_strNameDB			= "";
		private string				m_Name				= "";
		private string				m_strXMLBasisName	= "";
		private string				m_strProjektPfad	= "";
		private SaPropertyList		m_projInfo			= new SaPropertyList();
		private TurboDataSetGP      m_oProjektDS		= null;
		private SaProjektEvents		m_projectEvents		= null;
		private CSaGProInfoObjekte	m_IOte				= null;
		private CSaGProBACnet		m_BACnetObjects		= null;
		private AnlageFbCfgRO		m_oAFbCfg			= null;
		private AnlageHwCfgRO		m_oAHwCfg			= null;
		private string				m_strTrenner		= "\\";
		private Dictionary<string,int> m_tabProgramEvents = new Dictionary<string,int>();
		#endregion Private
		#endregion Attribute

		#region Konstruktor
		public AnlageRO(string strNameDB)
		{
			m_oProjektDS        = new TurboDataSetGP();
			Init(strNameDB);
			// Init must run before this line so that m_Name is filled.
			m_oProjektDS.ProjektName = m_Name;
		}
		#endregion


		#region Methoden

        protected virtual void Init(string strNameDB)
        {
            m_strNameDB        = strNameDB;

            int iposProj     = -1;
            int iposPunkt       = -1;
            // Projektnamee ermitteln
            iposProj = m_strNameDB.LastIndexOfAny(new char[] { '\\', '/' }, m_strNameDB.Length-1);
            if(iposProj >= 0)
            {
                m_strProjektPfad = m_strNameDB.Substring(0, iposProj);
                // The search for the dot starts at the last separator, so a dot in a folder name
                // is ignored. A file name with several dots is cut at the first one: "a.b.xml"
                // gives "a".
                iposPunkt = m_strNameDB.IndexOf('.', iposProj);
            }
			if(iposPunkt >= 0)
				m_Name = m_strNameDB.Substring( iposProj+1, iposPunkt - iposProj-1 );
			else
				m_Name = strNameDB;

            m_strXMLBasisName = strNameDB;

            m_oAFbCfg = new AnlageFbCfgRO(this);
            m_oAHwCfg = new AnlageHwCfgRO(this);

			// Only the hardware configuration gets an Init call here; the function-block
			// configuration is only constructed at this point. Both of them receive this instance
			// before Name is set on the data set in the constructor.
			m_oAHwCfg.Init();
        }

		public virtual bool LoadFromDB()
		{
			return LoadFromDB( m_strXMLBasisName );
		}

		/// <summary>
		/// ruft die Datenbankdatei auf und laed die Projektdaten
		/// </summary>
		/// <param name="strXmlBasisFile"></param>
		/// <returns></returns>
		public virtual bool LoadFromDB(string strXmlBasisFile)
		{
			int		iTick, iEnd;
			int iStart = Environment.TickCount;

			try
			{
				try
				{
					m_oProjektDS.readXml( strXmlBasisFile );

					// Projektevents einlocsen...
					m_projectEvents = new SaProjektEvents(DataSetProjekt);

					// ID-Manager analysieren. Kenner einträge bburch neue austauschen...
					bool				bChangeKenner = false;

					TurboDataTableGP table =  m_oProjektDS.getTable("IDManager");
					// Rows whose Kenner already holds the replacement value are left as they are,
					// so loading the same file twice changes nothing more. The table is changed
					// only in the in-memory data set; this class never writes it back.
					for(int i=0; i < table.rowCount; i++)
					{
						string strName = table.getItem("Name", i);
						int nKenner = table.getItemInt("Kenner", i);

						if(strName == "BINAER_PARAMETER")
						{
							if(nKenner == 0x17)
							{
								table.setItem("Kenner", i, "24");
								bChangeKenner = true;
							}
						}
						else
							if(strName == "INFO_OBJEKTE")
						{
							if(nKenner == 0x30)
							{
								table.setItem("Kenner", i, "69");
								bChangeKenner = true;
							}
						}
					}

					if(bChangeKenner == true)
						MessageBoxSa.Show("Kenner Id-Manager BINAER_PARAMETER 0x17 => 0x18 / INFO_OBJEKTE 0x30 => 0x45 geändert");

                    // Projektinfo in eigene Datenstruktur übertragen...
                    table = m_oProjektDS.getTable("TabProjektInfo");
                    for(int i=0; i < table.rowCount; i++)
                    {
                        SaProperty	log = new SaProperty();
                        // A row that throws while being read is skipped, so ProjektInfo may hold
                        // fewer entries than TabProjektInfo has rows. Whether a half-filled entry
                        // can remain depends on the SaProperty calls; if Add itself is the call
                        // that throws, the entry is not added.
                        try
                        {
                            log.Name = table.getItem("Name",i );
                            log.Items.Add( new SaPropertyItem( "Bezeichnung", table.getItem("Bezeichnung" , i) ) );
                            log.Items.Add( new SaPropertyItem( "Wert",        table.getItem("Wert"        , i) ) );
                            log.Items.Add( new SaPropertyItem( "Typ",         table.getItem("Typ"         , i) ) );
                            log.Items.Add( new SaPropertyItem( "Format",      table.getItem("Format"      , i) ) );
                            log.Items.Add( new SaPropertyItem( "Change",      table.getItem("Change"      , i) ) );

                            m_projInfo.Add( log );
                        }
                        catch (Exception )
                        {}
                    }
				}
				catch(Exception e)
				{
					GPException ex = GPException.CastException(e);
					SaEventLog.Do.WriteToErrLog( MethodBase.GetCurrentMethod(), ex);
					// Rethrowing the cast exception replaces the original stack trace. The outer
					// catch logs it a second time, so one failure shows up twice in the error log.
					throw ex;
				}
				//*****************************************************************

				try // allg. Infoobjekte
				{
					iEnd = Environment.TickCount;

					// Info objects and BACnet objects are built before the function-block and
					// hardware configurations load. Keep this order if those loaders go through
					// INFO or BACnet on this instance.
					m_IOte          = new CSaGProInfoObjekte(ImagePfad, m_oProjektDS );
					m_BACnetObjects = new CSaGProBACnet(this, m_oProjektDS);

					iTick = Environment.TickCount - iEnd;
					GProTraceMsg.Debug.Send("RO Load ALLGM: " + iTick.ToString() + " ms");

					//**********************************************************

					iEnd = Environment.TickCount;
					m_oAFbCfg.LoadFromDB();
					iTick = Environment.TickCount - iEnd;
					GProTraceMsg.Debug.Send("RO Load PM: " + iTick.ToString() + " ms");

					//*******************************************************
					iEnd = Environment.TickCount;
					m_oAHwCfg.LoadFromDB();
					iTick = Environment.TickCount - iEnd;
					GProTraceMsg.Debug.Send("Load HW: " + iTick.ToString() + " ms");
				}
				catch(Exception e)
				{
					GPException ex = GPException.CastException(e);
					SaEventLog.Do.WriteToErrLog( MethodBase.GetCurrentMethod(), ex);
					throw ex;
				}

				// This call forces a full collection once, after loading finishes. It costs time
				// on every load, but it is not counted in the per-section times logged above.
				GC.Collect();

				iTick = Environment.TickCount - iStart;

				GProTraceMsg.Debug.Send("RO Load Anlage: " + Name + "(" + iTick.ToString() + " ms)");
			}
			catch(Exception e)
			{
				GPException ex = GPException.CastException(e);
				SaEventLog.Do.WriteToErrLog( MethodBase.GetCurrentMethod(), ex);
				throw ex;
			}

			return true;
		}

		/// <summary>
		/// Sucht in der entsprechender Onject-Liste nach der eindeutigen Namen, also
		/// mehreren Objekten mit gleichen Namen.
		/// </summary>
		/// <param name="strSearchUniqueName">eindeutiger Name</param>
		/// <param name="ns">Bereich</param>
		/// <returns></returns>
		public UInt32 FindUniqueName(string strSearchUniqueName, NameScope ns)
		{
			// Only PM is searched. HW and BOTH always return 0, the same value as "not found" from
			// the PM search.
			switch(ns)
			{
				case NameScope.PM:
					return FbCfg.FindUniqueName(strSearchUniqueName);
			}

			return 0;
		}


		/// <summary>
		/// Bei MT-Objekten wird ein komplettes MT-Object übergeben, braucht hier
		/// dann aber nicht ausgewertet werden.
		/// </summary>
		/// <param name="uiID"></param>
		/// <returns></returns>
		public object GPObj(UInt32 uiID)
		{
			// The id's Kenner decides which list is indexed. The full id, not a stripped index, is
			// the key used for each list. Any other Kenner returns null.
			IDKenner kenner = IdMgr.GetKennerFromID(uiID );

			switch(kenner)
			{
				case IDKenner.Admin_Objekt:
					return FbCfg.AdminObj[ (int)uiID ];

				case IDKenner.FUNKTIONSBAUSTEIN:
					return FbCfg.FB[ (int)uiID ];

                case IDKenner.INFO_OBJEKTE:	// Info-Objekte
					return INFO[(int)uiID];
			}

			return null;
		}

		#endregion Methoden


		#region Properties

		/// <summary>
		/// Anlagen-Projektname gibt die Projektinformation zurueck...
		/// </summary>
		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		/// <summary>
		/// Name der Datenbank mit allen PM- und HW- Formationen (ohne Extension)
		/// </summary>
		public string FileName
		{
			get	{return m_strNameDB;}
		}

		/// <summary>
		/// Name der Datenbank mit allen PM- und HW- Formationen (mit Extension)
		/// </summary>
		public string XMLBasisFileName
		{
			get	{return m_strXMLBasisName;}
		}

		/// <summary>
		/// Arbeitsverzeichnis des aktuellen Projekts
		/// </summary>
		public string ProjektPfad
		{
			get {return m_strProjektPfad;}
		}

		/// <summary>
		/// Pfad des Image Verzeichnisses
		/// </summary>
		public string ImagePfad
		{
			get
			{
				string	sDir = Registry.Daten.PathDef.GetXmlProp("Image", "ProjectImage", "Path");

				// The folder is joined with a fixed "\\", not with Trenner. An empty ProjektPfad
				// yields a path that starts with the separator.
				return m_strProjektPfad + "\\" + sDir;
			}
		}

		/// <summary>
		/// Pfad des EDE Verzeichnisses im Projektpfad
		/// </summary>
		public string EDEPfad
		{
			get
			{
				string	sDir = Registry.Daten.PathDef.GetXmlProp("EDE", "ProjectBACnetEDE", "Path");

				return m_strProjektPfad + "\\" +sDir;
			}
		}

		/// <summary>
		/// Pfad des BACnet Refernzen Verzeichnisses im Projektpfad
		/// </summary>
		public string BACnetReferenzPfad
		{
			get
			{
				string	sDir = Registry.Daten.PathDef.GetXmlProp("BACnetRefPath", "ProjectBACnetRefPath", "Path");

				return m_strProjektPfad + "\\" +sDir;
			}
		}

		public string ArchievePfad
		{
			get
			{
				string	sDir = Registry.Daten.PathDef.GetXmlProp("Arch", "ProjectArchieve", "Path");

				return m_strProjektPfad + "\\" +sDir;
			}
		}



		/// <summary>
		/// Projektinfo
		/// </summary>
		public SaPropertyList ProjektInfo
		{
			// Returns a new list on every call, so changes by the caller do not reach the stored
			// project info.
			get {return new SaPropertyList(m_projInfo) ;}
		}

		/// <summary>
		/// Info-Objekte
		/// </summary>
		public CSaGProInfoObjekte INFO
		{
			get	{return m_IOte;}
		}

		/// <summary>
		/// Bacnetobjecte
		/// </summary>
		public CSaGProBACnet BACnet
		{
			get	{return m_BACnetObjects;}
		}


		/// <summary>
		/// Alg. Funkionsbausteine-Konfiguration
		/// </summary>
		public AnlageFbCfgRO FbCfg
		{
			get	{return m_oAFbCfg;}
		}

		/// <summary>
		/// Hardware-Konfiguration
		/// </summary>
		public AnlageHwCfgRO HwCfg
		{
			get	{return m_oAHwCfg;}
		}

		/// <summary>
		/// TurboDataSet des Projekts (Basis.xml) nur bedingt für das GrafTool nutzbar!!!
		/// </summary>
		public TurboDataSetGP DataSetProjekt
		{
			get	{return m_oProjektDS;}
		}

        /// <summary>
        /// Zugriff für TableRW
        /// </summary>
        public TurboDataSetGP TurboDS
        {
            get { return m_oProjektDS; }
        }

        /// <summary>
		/// Trennerzeichten für Unterverzeichniss
		/// </summary>
		public string Trenner
		{
			get { return m_strTrenner; }
		}

		/// <summary>
		/// muss in den Basisklassen IAnlageData existieren, da dort noch
		/// schreibende Objekte angelegt werden können
		/// </summary>
		public CSaGProBACnet BACnetData
		{
			get
			{
				// CHECK is called with true as its condition. What that does depends on
				// Func.CHECK; the null after it is returned only if CHECK comes back.
				Func.CHECK( true, 20900, "AnlageRO::BACnetData(): Property not supported");
				return null;
			}
		}

		/// <summary>
		/// muss in den Basisklassen IAnlageData existieren, da dort noch
		/// schreibende Objekte angelegt werden können
		/// </summary>
		public object GProInfo(UInt32 uiIdGPro)
		{
			Func.CHECK( true, 20900, "AnlageRO::GProInfo(): Function not supported");
			return null;
		}

		/// <summary>
		/// muss in den Basisklassen IAnlageData existieren, da dort noch
		/// schreibende Objekte angelegt werden können
		/// </summary>
		public SaInterface.IBACnetGrafPro CreateIBACnetGrafPro(UInt32 uiIdGPro)
		{
			Func.CHECK( true, 20900, "AnlageRO::CreateIBACnetGrafPro(): Function not supported");
			return null;
		}

		/// <summary>
		/// Prüft, ob der Projektevent bereits ins Protokoll eingetragen ist...
		/// </summary>
		/// <param name="strKennerEvent"></param>
		/// <returns></returns>
		public bool IsProgEventHandled(string strKennerEvent)
		{
			// This looks only in the saved event log. Events counted by SetProgEvent but not yet
			// handled do not count as handled here.
			SaProjektEvents.ItemEvent item = m_projectEvents.GetItem(strKennerEvent);
			return (item != null);
		}
		
		/// <summary>
		/// Setzt einen Programmevent an...
		/// </summary>
		/// <param name="strKennerEvent"></param>
		public void SetProgEvent(string strKennerEvent)
		{
			lock(m_tabProgramEvents)
			{
				// This is a count, not a flag: each call adds one. ProgEventHandled clears the
				// whole count at once.
				if(m_tabProgramEvents.ContainsKey(strKennerEvent) == false)
					m_tabProgramEvents.Add(strKennerEvent, 1);
				else
					m_tabProgramEvents[strKennerEvent]++;
			}
		}
		
		/// <summary>
		/// Prüft, ob der Programev aktiv ist...
		/// </summary>
		/// <param name="strKennerEvent"></param>
		/// <returns></returns>
		public int IsProgEventActive(string strKennerEvent)
		{
			// -1 means there is no pending entry. A key that is present always has a count of at
			// least 1.
			int nCount = -1;
			
			lock(m_tabProgramEvents)
			{
				if(m_tabProgramEvents.ContainsKey(strKennerEvent) == true)
					nCount = m_tabProgramEvents[strKennerEvent];
			}
			
			return nCount;
		}
		
		/// <summary>
		/// Programmevenr abgearbeitet...
		/// </summary>
		/// <param name="strKennerEvent"></param>
		/// <param name="strResult"></param>
		/// <param name="strComment"></param>
		/// <param name="strMoreData"></param>
		/// <returns></returns>
		public bool ProgEventHandled(string strKennerEvent, string strResult = null, string strComment = null, string strMoreData = null)
		{
			bool			bResult = false;
			
			lock(m_tabProgramEvents)
			{
				if(m_tabProgramEvents.ContainsKey(strKennerEvent) == true)
				{
					// The counter is removed before the log is updated, so a failure further down
					// still leaves the event marked as no longer active.
					m_tabProgramEvents.Remove(strKennerEvent);
					SaProjektEvents.ItemEvent item = m_projectEvents.GetItem(strKennerEvent);
					string strUser = "";
					// If the identity cannot be read, the user is recorded as "UNDEF". The entry
					// is otherwise written as normal.
					try{strUser =	System.Security.Principal.WindowsIdentity.GetCurrent().Name + " [" + Environment.MachineName + "]";}
					catch(Exception ){strUser="UNDEF";}
					
					if(item == null)
					{
						item                = new SaProjektEvents.ItemEvent();
						item.IdentEvent     = strKennerEvent;
						item.User           = strUser;
						// The timestamp is local time, in the current culture's text format.
						item.DateTime       = DateTime.Now.ToString();
						item.Result         = (strResult            != null) ? strResult    : "";
						item.Comment        = (strComment           != null) ? strComment   : "";
						item.MoreData       = (strMoreData          != null) ? strMoreData  : "";
						
						m_projectEvents.SetItem(item);
					}
					else
					{
						item.User	= strUser;
						item.DateTime	= DateTime.Now.ToString();
						// On a repeat, the earlier Result, Comment and MoreData are overwritten,
						// and null arguments become empty strings. IdentEvent is kept.
						item.Result	= (strResult	!= null)	? strResult : "";
						item.Comment	= (strComment	!= null)	? strComment : "";
						item.MoreData   = (strMoreData  != null)    ? strMoreData : "";
						
						m_projectEvents.SetItem(item);
					}
					bResult = true;
				}
			}
			
			// This returns false, and writes nothing, when the event was never set with
			// SetProgEvent.
			return bResult;
		}


		#endregion Properties
	}
	
	public class EaLinkInfo
	{
		public int			Current			= 0;
		public int			ParentAS		= 0;
		public Hashtable	ChildAS			= new Hashtable();
		public ArrayList	FreeEA			= new ArrayList();
		public ArrayList	UnlinkedEA		= new ArrayList();
		public Hashtable	LinkedEA		= new Hashtable();
		
		public EaLinkInfo(){}
	}

	public class ModLinkInfo
	{
		public Hashtable	LinkedModbus	= new Hashtable();

		public ModLinkInfo(){}
	}

	public class BACnetLinkInfo
	{
		public Hashtable	LinkedBACnet	= new Hashtable();
		
		public BACnetLinkInfo(){}
	}
	
	public class ZpgmLinkInfo
	{
		public Hashtable	LinkedZpgm		= new Hashtable();
		
		public ZpgmLinkInfo(){}
	}
}
