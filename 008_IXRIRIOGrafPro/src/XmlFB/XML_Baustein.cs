/*
 * Base data for a block read from XML: shared attribute fields, one input port list and one output
 * port list, plus methods that query, filter and update those ports. Subclasses such as XML_Fb and
 * XML_IO fill the protected fields after this constructor has created the two empty ArrayLists.
 * Their copy constructors call CopyData, which needs those lists to exist. Ports are kept sorted
 * and looked up by Nr. Port usage can be synced from another instance with UpdateXMLData, or saved
 * and restored as a "Uses" SaProperty string. BausteinUpdate forwards to an optional hook.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;


using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.XmlFB;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.Exception;

namespace IXRIRIO.GrafPro.XmlFB
{
  /// <summary>
  /// Base-Class
  /// </summary>
  [Serializable()]
  public class XML_Baustein : IItemFBcfg, IBausteineFBcfg, IBausteinUpdate
  {
    #region Constants
    /// <summary>
    /// Attribute and element names read by the subclasses. Inputs/Input and Outputs/Output name the
    /// port element groups and their entries.
    /// </summary>
    public const string const_Text = "Text";
    public const string const_ID = "ID";
    public const string const_Version = "Version";
    public const string const_Kommentar = "Kommentar";
    public const string const_Lang = "TALText";
    public const string const_Kategorie = "Kategorie";
    public const string const_Icon = "Icon";
    public const string const_CenterColor = "CenterColor";
    public const string const_FringeColor = "FringeColor";
    public const string const_CenterRatio = "CenterRatio";
    public const string const_DokuFile = "DokuFile";
    public const string const_BACnet = "BACNET";
    public const string const_FBExpert = "FBExpert";
    public const string const_UseFBProperty = "UseFBProperty";

    public const string const_Inputs = "Inputs";
    public const string const_Input = "Input";
    public const string const_Outputs = "Outputs";
    public const string const_Output = "Output";
    public const string const_REV = "Rev";
    #endregion


    #region Private Members
    /// <summary>
    /// Copies every parsed field from val and rebuilds both port lists, creating each port anew
    /// with this instance as owner instead of sharing val's port objects. It appends to the lists
    /// the constructor created, so it must run after base(...) on an instance whose lists are still
    /// empty, or the ports would be duplicated. m_ilfdNr and the update hook are not copied here;
    /// copy constructors pass the running number to the base constructor.
    /// </summary>
    protected void CopyData(XML_Baustein val)
    {
      m_strText = val.m_strText;
      m_iID = val.m_iID;
      m_strVersion = val.m_strVersion;
      m_strKommentar = val.m_strKommentar;
      m_strLang = val.m_strLang;
      m_strKategorie = val.m_strKategorie;
      m_strIcon = val.m_strIcon;
      m_strCenterColor = val.m_strCenterColor;
      m_strFringeColor = val.m_strFringeColor;
      m_fCenterRatio = val.m_fCenterRatio;
      m_strDokuFile = val.m_strDokuFile;
      m_strBACnetObjectTyp = val.m_strBACnetObjectTyp;
      m_iUserLevel = val.m_iUserLevel;
      m_uiUseFBProperty = val.m_uiUseFBProperty;
      m_strRev = val.m_strRev;

      foreach (XML_Input input in val.m_tabInputs)
        m_tabInputs.Add(new XML_Input(input, this));
      foreach (XML_Output output in val.m_tabOutputs)
        m_tabOutputs.Add(new XML_Output(output, this));
      // Sorting again keeps the copies ordered by the ports' own comparison, as the parsing
      // constructors leave them.
      m_tabInputs.Sort();
      m_tabOutputs.Sort();
    }
    #endregion


    #region Private membervariables
    protected string m_strText = "";
    protected int m_iID = 0;
    protected string m_strVersion = "";
    protected string m_strKommentar = "";
    protected string m_strLang = "";
    protected string m_strKategorie = "";
    protected string m_strIcon = "";
    protected string m_strCenterColor = "";
    protected string m_strFringeColor = "";
    /// <summary>
    /// Left at 0 here. The parsing subclasses set 0.2 when the CenterRatio attribute is blank.
    /// </summary>
    protected float m_fCenterRatio = 0.0f;
    protected string m_strDokuFile = "";
    protected string m_strBACnetObjectTyp = "";
    protected Int32 m_iUserLevel = 0;
    /// <summary>
    /// Bit mask parsed from UseFBProperty as an unsigned integer; 0 when that attribute is blank.
    /// </summary>
    protected uint m_uiUseFBProperty = 0;
    /// <summary>
    /// Port lists of XML_Input and XML_Output objects, created by the constructor and sorted after
    /// filling.
    /// </summary>
    protected System.Collections.ArrayList m_tabInputs = null;
    protected System.Collections.ArrayList m_tabOutputs = null;
    /// <summary>
    /// Hook used by BausteinUpdate; while null, BausteinUpdate forwards nothing.
    /// </summary>
    protected ISaDataUpdate m_IFUpdate   = null;


    /// <summary>
    /// Running number from the block list, fixed at construction.
    /// </summary>
    protected int    m_ilfdNr         = 0;
    protected String m_strRev = "";
    #endregion 


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="ilfdNr">laufende Nr aus der BausteinListe</param>
    public XML_Baustein(int ilfdNr)
    {
      // Sets only the running number and two empty port lists. Every other field keeps its default
      // until a subclass fills it.
      m_ilfdNr = ilfdNr;

      m_tabInputs = new System.Collections.ArrayList();
      m_tabOutputs = new System.Collections.ArrayList();
    }
    #region Public properties
    /// <summary>
    /// Version
    /// </summary>
    public string Version
    {
      get { return m_strVersion; }
    }

    /// <summary>
    /// REV
    /// </summary>
    public string Rev
    {
      get { return m_strRev; }
    }


    /// <summary>
    /// Continuous update
    /// </summary>
    public ISaDataUpdate IFDataUpdate
    {
      get { return m_IFUpdate; }
      set { m_IFUpdate = value; }
    }

    /// <summary>
    /// laufende Nr aus der Bausteinliste
    /// </summary>
    public int LfdNr
    {
      get { return m_ilfdNr; }
    }

    /// <summary>
    /// Anzeigename
    /// </summary>
    public string Text
    {
      get { return m_strText; }
      set { m_strText = value; }
    }

    /// <summary>
    /// BACnet-ID
    /// </summary>
    public int ID
    {
      get { return m_iID; }
    }

    /// <summary>
    /// Description
    /// </summary>
    public string Kommentar
    {
      get { return m_strKommentar; }
    }

    /// <summary>
    /// Kategorie
    /// </summary>
    public string Kategorie
    {
      get { return m_strKategorie; }
    }

    /// <summary>
    /// Symbol Language file
    /// </summary>
    public string SymbLangStr
    {
      get { return m_strLang; }
    }

    /// <summary>
    /// Icon-Dateiname
    /// </summary>
    public string Icon
    {
      get { return m_strIcon; }
    }

    /// <summary>
    /// Dateiname für die Dokumentation
    /// </summary>
    public string DokuFile
    {
      get { return m_strDokuFile; }
    }

    /// <summary>
    /// BACnet-Objekt
    /// </summary>
    public string BACnetObjectTyp
    {
      get { return m_strBACnetObjectTyp; }
    }

    /// <summary>
    /// OE-LIB Expert
    /// </summary>
    public int UserLevel
    {
      get { return m_iUserLevel; }
    }

    /// <summary>
    /// Bit-Maske für FB-Eigenschaften
    /// </summary>
    public uint UseFBProperty
    {
      get { return m_uiUseFBProperty; }
    }
    #endregion

    #region CenterColor
    /// <summary>
    /// Farbe im Mittelpunkt in html - Format
    /// </summary>
    public string CenterColor
    {
      get { return m_strCenterColor; }
    }

    /// <summary>
    /// Randfarbe (umschließende Farbe) in html - Format
    /// </summary>
    public string FringeColor
    {
      get { return m_strFringeColor; }
    }

    /// <summary>
    /// Color ratio - Verhältnis des einfarbigen Mittelpunktes (m_strCenterColor)
    /// zur umschließenden Randfarbe (m_strFringeColor)
    /// </summary>
    public float CenterRatio
    {
      get { return m_fCenterRatio; }
    }
    #endregion


    #region Inputs / Outputs
    /// <summary>
    /// Give me the Input with Nr
    /// </summary>
    /// <param name="iNr">Inputnumber</param>
    /// <returns>Input</returns>
    public XML_Input Input(int iNr)
    {
      // Linear search that returns the first input whose Nr matches, skipping null entries. It
      // returns null when nothing matches, for example Nr 0 on a parsed block, because parsing
      // drops ports with Nr 0 or below.
      foreach (XML_Input input in m_tabInputs)
        if (input != null && input.Nr == iNr)
          return input;
      return null;
    }
    /// <summary>
    /// Give me the Output with Nr
    /// </summary>
    /// <param name="iNr">Outputnumber</param>
    /// <returns>Output</returns>
    public XML_Output Output(int iNr)
    {
      // Same first-match search over the outputs, with null when nothing matches.
      foreach (XML_Output output in m_tabOutputs)
        if (output != null && output.Nr == iNr)
          return output;
      return null;
    }

    /// <summary>
    /// IPortConfg.CreateInputList
    /// </summary>
    /// <returns>IPortProperties[]</returns>
    public IPortProperties[] CreateInputList(XmlBausteinPortFilter myFilter)
    {
      // Filtering and array building happen in XML_ShareFunc, which receives the already sorted
      // input list.
      return XML_ShareFunc.CreatePortArrayFromSortedList(m_tabInputs, myFilter);
    }

    /// <summary>
    /// IPortConfg.CreateOutputList
    /// </summary>
    /// <returns>IPortProperties[]</returns>
    public IPortProperties[] CreateOutputList(XmlBausteinPortFilter myFilter)
    {
      return XML_ShareFunc.CreatePortArrayFromSortedList(m_tabOutputs, myFilter);
    }




    /// <summary>
    /// Liste von I/O- und O E-A's wird erzeugt
    /// </summary>
    public IPortProperties[] CreateEAList()
    {
      // The array is sized for all inputs plus outputs. Inputs fill it first, then outputs, each
      // in list order. With 3 inputs and 2 outputs, slots 0-2 hold inputs and slots 3-4 hold
      // outputs.
      IPortProperties[] EaList =
        new IPortProperties[m_tabInputs.Count + m_tabOutputs.Count];

      Int32 iNr = 0;
      foreach (IPortProperties input in m_tabInputs)
        if (input != null)
          EaList[iNr++] = input;

      foreach (IPortProperties output in m_tabOutputs)
        if (output != null)
          EaList[iNr++] = output;

      // Null entries are skipped, so a count below the array length means some were null.
      // Func.CHECK is then called with this message, and the array is returned with its unfilled
      // tail still null.
      if (iNr != EaList.Length)
        Func.CHECK(true, 0xFFFF, "Error: IPortProperties[] CreateEAList()", MethodBase.GetCurrentMethod());

      return EaList;
    }
    #endregion



    /// <summary>
    /// Update the Input/Output Properties
    /// </summary>
    /// <param name="xmlData">New data</param>
    /// <returns>Number of changes</returns>
    public int UpdateXMLData(object xmlData)
    {
      // Counts how many Use values are actually changed.
      int iAnzChanges = 0;
      // An argument that is not an XML_Baustein yields 0 changes and leaves this instance
      // untouched.
      XML_Baustein bsNew = xmlData as XML_Baustein;
      if (bsNew != null)
      {
        //OE-Attribute
        foreach (IPortProperties input in bsNew.m_tabInputs)
        {
          // Ports are matched by Nr only. A port in the new data with no matching Nr here is
          // ignored, and ports missing from the new data keep their Use. For example, two inputs
          // whose Use differs plus one that is equal give a return of 2.
          XML_Input oldInput = this.Input(input.Nr);
          if (oldInput != null && oldInput.Use != input.Use)
          {
            oldInput.Use = input.Use;
            iAnzChanges++;
          }
        }
        //AE-Attribute
        foreach (IPortProperties output in bsNew.m_tabOutputs)
        {
          XML_Output oldOutput = this.Output(output.Nr);
          if (oldOutput != null && oldOutput.Use != output.Use)
          {
            oldOutput.Use = output.Use;
            iAnzChanges++;
          }
        }
      }
      return iAnzChanges;
    }
    /// <summary>
    /// Config-Bausteindaten (I/E/O) aus dem SAP als String konvertieren
    /// </summary>
    /// <returns>Config-Bausteindaten als String</returns>
    public string GetCfgEA_Uses()
    {
      // Builds a property named Uses whose item U is always written. One more item is added per
      // port with Use Intern, keyed by IdentStr followed by Nr, so Nr 4 appends "4". Ports with
      // any other Use are not recorded.
      SaProperty sap_Uses = new SaProperty();
      sap_Uses.Name = "Uses";
      sap_Uses.SetItemString("U", "");

      IPortProperties[] EaList = this.CreateEAList();
      foreach (IPortProperties ea in EaList)
      {
        if (ea.Use == XmlPortUse.Intern)
          sap_Uses.SetItemString(ea.IdentStr + ea.Nr.ToString(), "");
      }

      return sap_Uses.ToXmlString();
    }

    /// <summary>
    /// Konfigurationsdatei von String in den SAP Baustein einlesen
    /// </summary>
    /// <param name="strUses">String im SA - Property Format</param>
    public void SetCfgEA_Uses(string strUses)
    {
      // Parses text in the form GetCfgEA_Uses writes. A property with any other name changes
      // nothing.
      SaProperty sap_Uses = new SaProperty(strUses);
      if (sap_Uses != null && sap_Uses.Name == "Uses")
      {
        IPortProperties[] EaList = this.CreateEAList();
        foreach (IPortProperties ea in EaList)
        {
          SaPropertyItem sap_Item = sap_Uses.GetItem(ea.IdentStr + ea.Nr.ToString());
          // Each port whose key is present becomes Intern and every other port becomes Free. A
          // round trip therefore keeps Intern versus Free, but turns any other Use value into
          // Free.
          ea.Use = sap_Item == null ? XmlPortUse.Free : XmlPortUse.Intern;
        }
      }
    }


    /// <summary>
    /// Return list from the referenced input kl-file.
    /// </summary>
    /// <returns>System.Collections.Generic.List<System.Collections.Generic.KeyValuePair{int, int}></returns>
    public List<KeyValuePair<int, int>> GetListKlReferenzen()
    {
      // Only inputs are scanned. An input is listed when KlRefXAchse is 0 or above, as a pair of
      // its Nr and that value, in list order.
      List<KeyValuePair<int, int>> lstKL = new List<KeyValuePair<int, int>>();
      foreach (IKennlinienReferenzProperties input in m_tabInputs)
      {
        if (input != null && input.KlRefXAchse >= 0)
        {
          lstKL.Add(new KeyValuePair<int, int>(input.Nr, input.KlRefXAchse));
        }
      }
      return lstKL;
    }

    /// <summary>
    /// Return dictionary list from the referenced input/output kl-file with properties.
    /// </summary>
    /// <returns>System.Collections.Generic.Dictionary{int, System.Collections.Generic.List{string}}</returns>
    public Dictionary<int, List<string>> GetListKlReferenzenEx()
    {
      // Maps an input's Nr to the file names found in its KlDef.
      Dictionary<int, List<string>> lstKL = new Dictionary<int, List<string>>();
      foreach (IKennlinienReferenzProperties input in m_tabInputs)
      {
        // KlDef = "[xxx.kl1,yyy.kl1]"
        if (input != null && input.KlDef != null && input.KlDef.Length > 0)
        {
          // KlDef is split at commas and each part is trimmed. Only parts that start with [ and
          // end with ] are kept, with both brackets removed. For example, "[a.kl1], [b.kl1]" gives
          // a.kl1 and b.kl1 under that input's Nr, while a part lacking either bracket is dropped.
          string[] strAr = input.KlDef.Split(',');
          if (strAr.Length > 0)
          {
            foreach(string strItem1 in strAr)
            {
              string strItem2 = strItem1.Trim();
              // [xxx.kl1]
              if (strItem2.StartsWith("[") && strItem2.EndsWith("]"))
              {
                // The key is created only when a first part is accepted, so an input with no
                // bracketed part gets no entry. Inputs sharing a Nr append to the same list.
                if (!lstKL.ContainsKey(input.Nr))
                  lstKL.Add(input.Nr, new List<string>());
                lstKL[input.Nr].Add(strItem2.Substring(1, strItem2.Length - 2));
              }
            } 
          }
        }
      }
      return lstKL;
    }
    #region IBausteinUpdate
    public bool BausteinUpdate(object obj)
    {
      // Returns the hook's result, or false when no hook is set.
      if (m_IFUpdate != null)
        return m_IFUpdate.DataUpdate(obj);
      return false;
    }
    #endregion
  }
}
