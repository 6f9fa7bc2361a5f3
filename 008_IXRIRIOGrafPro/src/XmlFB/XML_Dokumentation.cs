/*
 * Holds one documentation entry parsed from an XML node: ID, comment, text, TALText, category,
 * icon and documentation file name, each exposed read-only. The constructor gets the attributes
 * through XML_ShareFunc.GetXmlNode and XML_AttributList, and reads anything beyond ID only when ID
 * is positive. Otherwise the fields stay empty and ID is 0. Clone copies the parsed fields and the
 * running number but not the IFDataUpdate hook.
 */
using System;
using System.Xml;
using System.Collections;

using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.Bibliothek;

namespace IXRIRIO.GrafPro.XmlFB
{
  /// <summary>
  /// Dokumentation
  /// </summary>
  [Serializable()]
  public class XML_Dokumentation : ICloneable, IItemFBcfg
  {
    #region Private members
    private Int32 m_iID = 0;
    private String m_strKommentar = "";
    private String m_strText = "";
    private String m_strLang = "";
    private String m_strKategorie = "";
    private String m_strIcon = "";
    private String m_strDokuFile = "";
    /// <summary>
    /// Set only through IFDataUpdate; neither constructor assigns it.
    /// </summary>
    private ISaDataUpdate m_IFUpdate = null;
    /// <summary>
    /// Running number given by the caller, kept even when parsing yields nothing.
    /// </summary>
    private int m_ilfdNr = 0;
    #endregion

    #region Constants
    public const string const_ID = "ID";
    public const string const_Kommentar = "Kommentar";
    public const string const_Text = "Text";
    public const string const_Lang = "TALText";
    public const string const_Kategorie = "Kategorie";
    public const string const_Icon = "Icon";
    public const string const_DokuFile = "DokuFile";
    #endregion

    //***********************************************************
    #region Copy-Constructor
    private XML_Dokumentation(XML_Dokumentation val)
    {
      m_ilfdNr = val.m_ilfdNr;
      m_iID = val.m_iID;
      m_strKommentar = val.m_strKommentar;
      m_strText = val.m_strText;
      m_strLang = val.m_strLang;
      m_strKategorie = val.m_strKategorie;
      m_strIcon = val.m_strIcon;
      m_strDokuFile = val.m_strDokuFile;
    }
    #endregion

    #region Constructor
    public XML_Dokumentation(int ilfdNr, XmlNode cNode)
    {
      m_ilfdNr = ilfdNr;

      // If GetXmlNode returns null or the attribute list is empty, the object keeps its defaults
      // with ID 0.
      ArrayList list = XmlUtil.FindChildren(cNode);
      XmlNode myNode = XML_ShareFunc.GetXmlNode(cNode.Name, list);
      if (myNode != null)
      {
        XML_AttributList myAttrList = new XML_AttributList(myNode);
        if (myAttrList != null && myAttrList.Count > 0)
        {
          // Int32.Parse throws for text that is not an integer, so such an ID aborts construction.
          // A value of 0 or below, for example -1, stores 0 and leaves every other field empty.
          m_iID = Int32.Parse(myAttrList.GetValue(XML_Dokumentation.const_ID));
          if (m_iID > 0)
          {
            m_strKommentar = myAttrList.GetValue(XML_Dokumentation.const_Kommentar);
            m_strText = myAttrList.GetValue(XML_Dokumentation.const_Text);
            m_strLang = myAttrList.GetValue(XML_Dokumentation.const_Lang);
            m_strKategorie = myAttrList.GetValue(XML_Dokumentation.const_Kategorie);
            m_strIcon = myAttrList.GetValue(XML_Dokumentation.const_Icon);
            m_strDokuFile = myAttrList.GetValue(XML_Dokumentation.const_DokuFile);

          }
          else
            m_iID = 0;
        }
      }
    }
    #endregion

    #region Public methods
    #region ICloneable Members
    /// <summary>
    /// Clone 
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
      // Builds a new instance through the private copy constructor. Strings are immutable, so
      // copying the references is enough.
      return new XML_Dokumentation(this);
    }
    #endregion
    #endregion

    #region Public properties
    /// <summary>
    /// for continuous update
    /// </summary>
    public ISaDataUpdate IFDataUpdate
    {
      get { return m_IFUpdate; }
      set { m_IFUpdate = value; }
    }

    public int LfdNr
    {
      get { return m_ilfdNr; }
    }

    public string Text
    {
      get { return m_strText; }
    }

    public int ID
    {
      get { return m_iID; }
    }

    public string Kommentar
    {
      get { return m_strKommentar; }
    }

    public string Kategorie
    {
      get { return m_strKategorie; }
    }

    public string SymbLangStr
    {
      get { return m_strLang; }
    }

    public string Icon
    {
      get { return m_strIcon; }
    }

    public string DokuFile
    {
      get { return m_strDokuFile; }
    }
    #endregion
  }
}
