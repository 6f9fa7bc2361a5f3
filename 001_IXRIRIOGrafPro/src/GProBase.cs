using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Soap;
using System.ComponentModel;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.XmlFB;
using IXRIRIO.GrafPro.Bibliothek;
using SaInterface;

namespace IXRIRIO.GrafPro
{
  /// <summary>
  /// Normale Benutzung  :
  /// Daten.CurrentProjekt gibt einen Zeiger auf das aktuelle Projekt 
  /// oder null wenn kein aktuelles Projekt existiert.
  /// Mit Hilfe dieses Zeigers kann dann direkt auf die Methoden 
  /// der jeweiligen Projekte zugegriffen werden.
  /// </summary>
  public class Daten
  {
    #region privates Membervariablen
    private static ProjektListe m_listProjekte = null;
    private static string m_strSelProjekt = "";
    // hier meine Projekte
    private static CSaDescriptionFbObjectTree m_oFBCfgObjektTree = null;
    private static CSaLibFBCfgObjekte m_oFBCfgObjekte = null;
    private static CSaAppLibObjectTree m_oAppLibObjektTree = null;
    private static CSaHwBibliothek m_oHwBib = null;
    private static BACnetInfo m_BACnetInfoDaten = null;
    protected static Hashtable TmpEaChanged = null;
    #endregion privates Membervariablen

    #region öffentliche Methoden

    /// <summary>
    /// Trägt bei jedem ändern eine EA-Id in die HasTabelle ein um später die 
    /// geänderten EA zu ermitteln und einen Sync-Event auszulösen 
    /// </summary>
    /// <param name="uiIdEA">EA-Id des geänderten EA</param>
    public static void AddToTmpEaChanged(UInt32 uiIdEA)
    {
      if (TmpEaChanged == null)
        TmpEaChanged = new Hashtable();
      // Each I/O id is stored only once, however often it changes. The value is unused, so the
      // table works as a set of ids.
      if (!TmpEaChanged.ContainsKey(uiIdEA))
        TmpEaChanged.Add(uiIdEA, null);
    }

    /// <summary>
    /// Löscht alle Einträge der geänderten EAs um neue zu aufzunehmen.
    /// </summary>
    /// <returns>Hashtblle mit den geänderte Ea-Id's</returns>
    public static Hashtable ResetTmpEaChanged()
    {
      Hashtable listResult = null;
      if (TmpEaChanged != null && TmpEaChanged.Count > 0)
      {
        // The table is cloned before it is cleared, so the caller gets its own copy of the changed
        // I/O ids. Clearing the original first would hand back an empty table.
        listResult = (Hashtable)TmpEaChanged.Clone();
        TmpEaChanged.Clear();
        // The field is set to null so the next AddToTmpEaChanged starts a fresh table. The method
        // returns null rather than an empty table when nothing has changed, so callers must check
        // for null.
        TmpEaChanged = null;
      }
      return listResult;
    }

    /// <summary>
    /// Die beiden Methoden InitProjektliste und InitDaten werden auf unterschiedlichen Wegen im
    /// Sa-Startprocess aufgerufen
    /// </summary>
    public static void InitProjektliste()
    {
      if (m_listProjekte == null)
        m_listProjekte = new ProjektListe();
    }

    /// <summary>
    /// in InitDaten werden noch für alle Fbs die XML-Bibliotheken geladen
    /// </summary>
    public static void InitDaten()
    {
      // The project list is created here as well, because the startup sequence can reach either
      // init method first. InitProjektliste keeps an existing list, so calling it twice is
      // harmless.
      InitProjektliste();

      // hier meine Penta-Daten
      m_oFBCfgObjektTree = new CSaDescriptionFbObjectTree();
      // The object tree is loaded before FBCfgObjekte is built, because that constructor receives
      // the tree. The BACnet table further down also depends on the FBCfgObjekte loaded here.
      m_oFBCfgObjektTree.Load(DriveUtil.XMLPfad() + "\\FBCfgObjektBaum.xml");
      m_oFBCfgObjekte = new CSaLibFBCfgObjekte(m_oFBCfgObjektTree, Registry.Daten.FBExpert, Registry.Daten.ObjLibExpert);
      m_oFBCfgObjekte.Load(DriveUtil.XMLPfad() + "\\FBCfgObjekte.xml");
      // The result of the revision check is not used in this method.
      List<String> listFbRev = m_oFBCfgObjekte.IsRevisionBlockValid();

      // alle Library-Einträge aller Fbs aller Module einlesen
      String strLibPath = Registry.Daten.ApplicationLibraryDirectory;
      m_oAppLibObjektTree = new CSaAppLibObjectTree();
      m_oAppLibObjektTree.LoadBib(strLibPath);
      m_oAppLibObjektTree.LoadUserBib();
      m_oAppLibObjektTree.LoadVisuElemBib();

      //Man kann zur Lauffzeit noch Aufträge vergeben 
      Ersatztexte Ersatztexte_0 = new ErsatztexteExt();
      //Mi kann nur Ereignisse,Lauffähige Mod.,Melda. parametierten
      Ersatztexte Ersatztexte_1 = new ErsatztexteExt();
      // Nur die Anlagenkonfig gerakt -system hat alle Aufträge vergeben
      Ersatztexte Ersatztexte_x = new ErsatztexteExt();

      Globals.Ersatztexte_0 = Ersatztexte_0;  //Anlagenkonfig.offline
      Globals.Ersatztexte_1 = Ersatztexte_1;    //Anlagenkonfig.online
      Globals.Ersatztexte_x = Ersatztexte_x;  //GrafPro.System

      // die Hardwarebibliothek
      m_oHwBib = null;
      // The hardware library is replaced by whatever Load returns.
      m_oHwBib = CSaHwBibliothek.Load();

      m_BACnetInfoDaten = null;
      m_BACnetInfoDaten = new BACnetInfo();
      m_BACnetInfoDaten.TabBACnetFilterOffsetTyp = new BACnetFilterTabOffsetTyp();
      m_BACnetInfoDaten.TabBACnetFBs = new BACnetFbTab();

      // alle Fbs mit BACnet-Offset die in der FBCfgObjekte.XML vorhanden sind
      List<XML_Fb> listFBs = m_oFBCfgObjekte.GetListAllFbsWithBACnetOffset();
      // Only blocks that have a BACnet offset get an entry in the BACnet table.
      foreach (XML_Fb oFb in listFBs)
      {
        AutoBuildDescriptionDP oDescDPFb = new AutoBuildDescriptionDP(oFb.BACnetObjectTyp);
        IDKenner oKenner = IdMgr.GetKennerFromString(oDescDPFb.GetPropDP("TYP"));
        // die Bit für DP_TYP_DIGITAL_WERT (de Wert für Bit0) == 186 (0xba) manfest !!!!!
        // jeder weitere Type Inkrementiert 
        m_BACnetInfoDaten.TabBACnetFBs.Add(oFb.ID, oFb.Text, (UInt32)oKenner - 186);
      }
    }

    /// <summary>
    /// Laden eines Projektes
    /// </summary>
    /// <param name="strRestoreFileName">wenn strRestoreFilename != null dort von laden, sonst von der Anlage.s3db</param>
    /// <param name="strDBName">Dateiname inkl. Pfad der s3db</param>
    /// <param name="bReadOnly">Projekt im ReadOnly-Mode laden</param>
    /// <returns></returns>
    public static Anlage LoadProjekt(string strRestoreFileName, string strDBName, bool bReadOnly)
    {
      return LoadProjekt(strRestoreFileName, strDBName, bReadOnly, false);
    }

    /// <summary>
    /// Laden eines Projektes
    /// </summary>
    /// <param name="strRestoreFileName">wenn strRestoreFilename != null dort von laden, sonst von der Anlage.s3db</param>
    /// <param name="strDBName">Dateiname inkl. Pfad der s3db</param>
    /// <param name="bReadOnly">Projekt im ReadOnly-Mode laden</param>
    /// <param name="bCreateNew">Bei true ist Projekt ein neues Anlagenprojekt</param>
    /// <returns></returns>
    public static Anlage LoadProjekt(string strRestoreFileName, string strDBName, bool bReadOnly, Boolean bCreateNew)
    {
      if (File.Exists(strDBName))
      {
        Anlage oProjekt = new Anlage(strDBName, bReadOnly);
        oProjekt.CreateNew = bCreateNew;
        // The project is added to the list before its data is loaded. If loading throws, it stays
        // in the list in a partly loaded state.
        m_listProjekte.AddProjekt(oProjekt);
        
        if (strRestoreFileName != null)
        {
          // A restore first calls DoZIP and only then loads from the restore file; the two steps
          // run in this order.
          oProjekt.DoZIP("", "", true);
          oProjekt.LoadFromDB(strRestoreFileName);
        }
        else
          oProjekt.LoadFromDB();

        // Projekt wurde geladen
        Globals.GrafProMessenger.RaiseSyncNotify(null, new SaPlugInEventArgs(EventHint.ProjektIsLoaded, null));

        // The project is looked up again by name rather than returned directly. If the list
        // already held a project with the same name, that one may be returned instead.
        return m_listProjekte[oProjekt.Name];
      }
      // A missing database file yields null without an exception, and no project is added or
      // announced.
      return null;
    }

    /// <summary>
    /// Löschen eines Projektes
    /// </summary>
    /// <param name="strName">Name des Projektes</param>
    /// <returns>true wenn Projekt gefunden</returns>
    public static bool RemoveProjekt(string strName)
    {
      return m_listProjekte.RemoveProjekt(strName);
    }

    /// <summary>
    /// Löschen eines Projektes
    /// </summary>
    /// <param name="strName">Name des Projektes bzw. Filename</param>
    /// <param name="bUseFilename">Bei true strName als Filename verwenden</param>
    /// <returns>true wenn Projekt gefunden</returns>
    public static bool RemoveProjekt(string strName, bool bUseFilename)
    {
      return m_listProjekte.RemoveProjekt(strName, bUseFilename);
    }

    /// <summary>
    /// Projekt suchen
    /// </summary>
    /// <param name="strName">Name des Projektes</param>
    /// <returns>Ptr of Anlage oder null wenn strName leer oder nicht gefunden</returns>
    public static Anlage GetProjekt(string strName)
    {
      return m_listProjekte[strName];
    }
    #endregion öffentliche Methoden

    #region öffentliche Eigenschaftsmember

    /// <summary>
    /// Name des aktuellen Projektes
    /// </summary>
    public static string CurrentProjektName
    {
      get
      {
        Anlage oA = CurrentProjekt;
        return oA != null ? oA.Name : "";
      }
    }

    /// <summary>
    /// Zeiger auf das aktuelle Projekt
    /// </summary>
    public static Anlage CurrentProjekt
    {
      get
      {
        if (m_listProjekte != null)
        {
          // The current project is the first project in list order that is not read-only.
          // Read-only projects are skipped entirely, so the result is null when only read-only
          // projects are open.
          foreach (Anlage oA in m_listProjekte)
          {
            if (oA != null && !oA.ReadOnly)
              return oA;
          }
        }
        return null;
      }
    }
    #endregion öffentliche Eigenschaftsmember

    #region öffentliche Methoden

    /// <summary>
    /// Enum für die EnumProjekte - Methode
    /// (names 009 uses: Read, Opened and InScnOrConf are all plants in the list, Loaded the changed
    /// ones, those the program offers to save at its end)
    /// </summary>
    public enum State { Changed, ReadWrite, ReadOnly, All, Read = All, Opened = All, InScnOrConf = All, Loaded = Changed }

    /// <summary>
    /// Enumeratoren für die Projektliste
    /// </summary>
    /// <param name="state">Status</param>
    /// <returns>Liste</returns>
    public static ArrayList EnumProjekte(State state)
    {
      ArrayList list = new ArrayList();
      // InitProjektliste or InitDaten must have run before this, because the list is used without
      // a null check.
      foreach (Anlage oProjekt in m_listProjekte)
      {
        if (state == State.All)
        {
          list.Add(oProjekt);
        }
        else if (state == State.Changed)
        {
          // For read-only projects IsChanged is always false, so Changed never returns them.
          if (oProjekt.IsChanged) // das ist bei ReadOnly immer false
            list.Add(oProjekt);
        }
        else if (state == State.ReadOnly)
        {
          if (oProjekt.ReadOnly)
            list.Add(oProjekt);
        }
        else if (state == State.ReadWrite)
        {
          if (!oProjekt.ReadOnly)
            list.Add(oProjekt);
        }
      }
      return list;
    }

    #endregion öffentliche Methoden

    #region öffentliche Eigenschaftsmember

    /// <summary>
    /// Penta-Penta-Baum
    /// </summary>
    public static CSaDescriptionFbObjectTree FBCfgObjektBaum
    {
      get
      {
        return m_oFBCfgObjektTree;
      }
    }
  
    /// <summary>
    /// Library-Ebene-Baum
    /// </summary>
    public static CSaAppLibObjectTree AppLibObjectTree
    {
      get
      {
        return m_oAppLibObjektTree;
      }
    }

    /// <summary>
    /// Penta-Daten
    /// </summary>
    public static CSaLibFBCfgObjekte FBCfgObjekte
    {
      get
      {
        return m_oFBCfgObjekte;
      }
    }

    /// <summary>
    /// Hardware-Bibliothek
    /// </summary>
    public static CSaHwBibliothek HwLibrary
    {
      get
      {
        return m_oHwBib;
      }
    }

    /// <summary>
    /// BACnet-Info-Daten
    /// </summary>
    public static BACnetInfo BACnetInfoDaten
    {
      get
      {
        return m_BACnetInfoDaten;
      }
    }
    #endregion öffentliche Eigenschaftsmember
  }


  //------------------------------------------------------------------------------
  /// <summary>
  /// Basisklasse für XML-Daten aus GrafProReg.xml
  /// </summary>
  public class XmlRegDaten
  {
    #region privates Methoden

    /// <summary>
    /// Clamps the value into the range [iMinValue, iMaxValue], for example 150 in the range 0..100
    /// becomes 100. If min is greater than max, a value below min returns min.
    /// </summary>
    private Int32 CheckValueToLimits(Int32 iVal, Int32 iMinValue, Int32 iMaxValue)
    {
      if (iVal < iMinValue)
        return iMinValue;
      else if (iVal > iMaxValue)
        return iMaxValue;
      else
        return iVal;
    }

    private UInt32 CheckUIValueToLimits(UInt32 uiVal, UInt32 uiMinValue, UInt32 uiMaxValue)
    {
      if (uiVal < uiMinValue)
        return uiMinValue;
      else if (uiVal > uiMaxValue)
        return uiMaxValue;
      else
        return uiVal;
    }

    #endregion privates Methoden

    #region privates Member
    private SaPropertyList m_listPropXml = null;
    #endregion privates Member

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="listPropXml">Property-Liste aus GrafProReg</param>
    public XmlRegDaten(SaPropertyList listPropXml)
    {
      this.m_listPropXml = listPropXml;
    }

    #region öffentliche Methoden

    /// <summary>
    /// Holt aus der Liste einen boolschen Wert als Int abgelegten Wert
    /// </summary>
    /// <param name="bDefault">default wert</param>
    /// <param name="strSection">Sektion im GrafproReg</param>
    /// <param name="strBez">Bezeichner im GrafproReg</param>
    /// <returns></returns>
    public bool GetXmlPropFlag(bool bDefault, string strSection, string strBez)
    {
      if (m_listPropXml != null)
      {
        SaProperty oSec = m_listPropXml.Find(strSection);
        if (oSec != null)
        {
          SaPropertyItem oItem = oSec.GetItem(strBez);
          if (oItem != null)
            return GpConvert.ToInt(oItem.Wert.Trim()) > 0;
        }
      }
      return bDefault;
    }

    /// <summary>
    /// Holt aus der Liste einen Integer.
    /// </summary>
    /// <param name="iDefault">default wert</param>
    /// <param name="iMinValue">minimaler wert</param>
    /// <param name="iMaxValue">maximaler wert</param>
    /// <param name="strSection">Sektion im GrafproReg</param>
    /// <param name="strBez">Bezeichner im GrafproReg</param>
    /// <returns></returns>
    public Int32 GetXmlPropInt(Int32 iDefault, Int32 iMinValue, Int32 iMaxValue, string strSection, string strBez)
    {
      if (m_listPropXml != null)
      {
        SaProperty oSec = m_listPropXml.Find(strSection);
        if (oSec != null)
        {
          SaPropertyItem oItem = oSec.GetItem(strBez);
          if (oItem != null)
            return CheckValueToLimits(GpConvert.ToInt(oItem.Wert.Trim()), iMinValue, iMaxValue);
        }
      }
      // The default is clamped as well, so a default outside the range is also forced into it.
      return CheckValueToLimits(iDefault, iMinValue, iMaxValue);
    }

    /// <summary>
    /// Holt aus der Liste einen UInteger.
    /// </summary>
    /// <param name="uiDefault">default wert</param>
    /// <param name="uiMinValue">minimaler wert</param>
    /// <param name="uiMaxValue">maximaler wert</param>
    /// <param name="strSection">Sektion im GrafproReg</param>
    /// <param name="strBez">Bezeichner im GrafproReg</param>
    /// <returns></returns>
    public UInt32 GetXmlPropUint(UInt32 uiDefault, UInt32 uiMinValue, UInt32 uiMaxValue, string strSection, string strBez)
    {
      if (m_listPropXml != null)
      {
        SaProperty oSec = m_listPropXml.Find(strSection);
        if (oSec != null)
        {
          SaPropertyItem oItem = oSec.GetItem(strBez);
          if (oItem != null)
            return CheckUIValueToLimits(GpConvert.ToUInt(oItem.Wert.Trim()), uiMinValue, uiMaxValue);
        }
      }
      return CheckUIValueToLimits(uiDefault, uiMinValue, uiMaxValue); ;
    }

    /// <summary>
    /// Holt aus der Liste einen String.
    /// </summary>
    /// <param name="strDefault">default wert</param>
    /// <param name="strSection">Sektion im GrafproReg</param>
    /// <param name="strBez">Bezeichner im GrafproReg</param>
    /// <returns></returns>
    public string GetXmlProp(string strDefault, string strSection, string strBez)
    {
      if (m_listPropXml != null)
      {
        SaProperty oSec = m_listPropXml.Find(strSection);
        if (oSec != null)
        {
          SaPropertyItem oItem = oSec.GetItem(strBez);
          if (oItem != null)
            return oItem.Wert.Trim();
        }
      }
      return strDefault;
    }

    /// <summary>
    /// Holt aus der Liste einen String.
    /// </summary>
    /// <param name="strDefault">default wert</param>
    /// <param name="strSection">Sektion im GrafproReg</param>
    /// <param name="strBez">Bezeichner im GrafproReg</param>
    /// <param name="bTrim">Bei True wird getrimmt</param>
    /// <returns></returns>
    public string GetXmlProp(string strDefault, string strSection, string strBez, Boolean bTrim)
    {
      if (m_listPropXml != null)
      {
        SaProperty oSec = m_listPropXml.Find(strSection);
        if (oSec != null)
        {
          SaPropertyItem oItem = oSec.GetItem(strBez);
          if (oItem != null)
            return bTrim ? oItem.Wert.Trim() : oItem.Wert;
        }
      }
      return strDefault;
    }

    /// <summary>
    /// Holt aus der Liste einen Color.
    /// </summary>
    /// <param name="colDefault">default wert</param>
    /// <param name="strSection">Sektion im GrafproReg</param>
    /// <param name="strBez">Bezeichner im GrafproReg</param>
    /// <returns></returns>
    public Color GetXmlPropColor(Color colDefault, string strSection, string strBez)
    {
      if (m_listPropXml != null)
      {
        SaProperty oSec = m_listPropXml.Find(strSection);
        if (oSec != null)
        {
          SaPropertyItem oItem = oSec.GetItem(strBez);
          if (oItem != null)
          {
            string strVal = oItem.Wert.Trim();
            // Values in "RGB(" form are not parsed here and fall through to the default colour.
            if (strVal.StartsWith("RGB("))
            { }
            else
            {
              Color col = XML_ShareFunc.GetColorFromString(strVal);
              // The converter returns Transparent for text it cannot read, so Transparent counts
              // as valid only when the text is literally "Transparent"; otherwise the default
              // colour is used.
              if (col == Color.Transparent && strVal != "Transparent")
                return colDefault;
              return col;
            }
          }
        }
      }
      return colDefault;
    }
    #endregion öffentliche Methoden
  }
}
