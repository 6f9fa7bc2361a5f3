using System;
using System.Collections;
using IXRIRIO.GrafPro.DataBase;
namespace IXRIRIO.GrafPro
{
	public class SaObjectInfo
	{
        protected UInt32 m_uiID = 0;
        protected UInt32 m_uiPlanID = 0;

		protected string m_strName = "";
		protected string m_strPfad = "";
		protected string m_strKommentar = "";

		public SaObjectInfo(int id, int iPlanId, string strName, string strPfad, string strKommentar)
		{
			// Negative IDs are stored as wrapped uint values; ID and PlanID cast them back to the
			// same int.
			this.m_uiID = (uint)id;
            this.m_uiPlanID = (uint)iPlanId;

            this.m_strName = strName;
			this.m_strPfad = strPfad;
			this.m_strKommentar = strKommentar;
		}


		// Name
		public string Name
		{
			get { return m_strName; }
		}
		// Pfad
		public string Pfad
		{
			get { return m_strPfad; }
 		}
		// Kommentar
		public string Kommentar
		{
			get  { return m_strKommentar; }
 		}
		// id
		public int ID
		{
			get { return (int)m_uiID; }
		}

		// PlanId
		public int PlanID
		{
			get { return (int)m_uiPlanID; }
		}

	}


	/// <summary>
	/// Zusätzliche Infos zu IOs
	/// </summary>
	public class IoInfo : SaObjectInfo
	{
		private int m_iTakt;
		private int m_iPrioritaet;

		public IoInfo(int id, int PlanId, string strName, string strPfad, int iTakt, int iPrioritaet, string strKommentar)
			:base (id, PlanId, strName, strPfad, strKommentar)
		{
			m_iTakt = iTakt;
			m_iPrioritaet = iPrioritaet;

		}
		// Takt
		public int Takt
		{
			get
			{
				return m_iTakt;
			}
		}

		// Prioritaet
		public int Prioritaet
		{
			get
			{
				return m_iPrioritaet;
			}
		}


	}

	// Info für Projektmanagement
	public class InfoPM
	{
        /// <summary>
        /// The project is captured once at construction. A later change of the current project is
        /// not seen by this instance.
        /// </summary>
        private Anlage m_oAnl = null; 

		public InfoPM()
		{
            m_oAnl = Daten.CurrentProjekt;
        }

		/// <summary>
		/// für IOs und Logik
		/// </summary>
		public SaObjectInfo FindIoByID(UInt32 id)
		{
			if (m_oAnl != null)
			{
				// Only admin objects and function blocks are resolved. Any other ID type, or a
				// missing project, returns null.
				IXRIRIO.E33_Utils.GrafPro.IDKenner kenner = IXRIRIO.GrafPro.DbUtils.IdMgr.GetKennerFromID(id);

				if (kenner == E33_Utils.GrafPro.IDKenner.Admin_Objekt)
				{
					Bibliothek.CSaGPItemAdminObjekt gpObj = m_oAnl.FbCfg.AdminObj[(int)id];
					if (gpObj != null)
					{
						string strFName = gpObj.Name;
						string strPfad = m_oAnl.FbCfg.FullPathFromPlanID(gpObj.ID_Quelle);
						return new SaObjectInfo(gpObj.ID, gpObj.ID_Quelle, gpObj.Name, strPfad, gpObj.Kommentar);
					}
				}
				else if (kenner == E33_Utils.GrafPro.IDKenner.FUNKTIONSBAUSTEIN)
				{
					Bibliothek.CSaGPItemFunktionsbaustein gpFB = m_oAnl.FbCfg.FB[(int)id];
					if (gpFB != null)
					{
						string strFName = gpFB.Name;
						string strPfad = m_oAnl.FbCfg.FullPathFromPlanID(gpFB.ID_Quelle);
						// For function blocks an IoInfo is returned, which adds cycle and priority
						// to the basic info.
						return new IoInfo(gpFB.ID, gpFB.ID_Quelle, gpFB.Name, strPfad,
							gpFB.Takt, gpFB.Prioritaet, gpFB.Kommentar);
					}
				}
			}
			return null;
		}
	}




	/// <summary>
	/// Liste der im Speicher befindlichen Projekte
	/// </summary>
	public class ProjektListe : ArrayList
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ProjektListe():base()
		{}

		/// <summary>
		/// Projekt zur Liste hinzufügen
		/// </summary>
		/// <param name="oAnlage">Anlagenprojekt</param>
		public bool AddProjekt(Anlage oAnlage)
		{
			// Names must be unique. A null project or a name already in the list is rejected with
			// false, and the list is left unchanged.
			if (oAnlage == null)
				return (false);
			else
			{
				foreach(Anlage anl in this)
				{
					if (anl.Name == oAnlage.Name)
						return(false);
				}
				this.Add(oAnlage);
				return(true);
			}
		}

		/// <summary>
		/// Suche Projekt in Liste und entfernt es
		/// </summary>
		/// <param name="strName">Name des Projekts</param>
		public bool RemoveProjekt(string strName)
		{
			return (this.RemoveProjekt(strName, false));
		}

		/// <summary>
		/// Suche Projekt in Liste und entfernt es
		/// </summary>
		/// <param name="strName">Name des Projekts</param>
		public bool RemoveProjekt(string strName, bool UseFileName)
		{
			// Removes only the first match and then returns at once; the enumerator is not
			// advanced after the removal.
			foreach(Anlage anl in this)
			{
				if (UseFileName)
				{
					if (anl.FileName == strName)
					{
						this.Remove(anl);
						return (true);
					}
				}
				else
				{
					if (anl.Name == strName)
					{
						this.Remove(anl);
						return (true);
					}
				}
			}
			return (false);
		}

		/// <summary>
		/// gibt Projekt mit dem Namen strName zurück
		/// </summary>
		/// <param name="strName">Name des Anlagenprojekts</param>
		/// <returns>Anlage-Objekt</returns>
		public Anlage this[string strName]
		{
			get
			{
				// Returns the first project with an exactly equal name, or null if none matches.
				foreach(Anlage anl in this)
				{
					if (anl.Name == strName)
						return anl;
				}
				return null;
			}
		}
	}
}
