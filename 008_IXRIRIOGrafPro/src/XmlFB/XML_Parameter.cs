/*
 * Holds one parameter entry parsed from an XML node, with its texts, port colour and signal type.
 * The constructor reads attributes only when ID is positive. It then passes the SignalTyp name and
 * the node's child list to XML_SignalTyp.ReadTypData, which builds the XML_TypBacNet object.
 * BACnetObjTyp reports that object's type, or NONE when there is none. Clone uses the private copy
 * constructor, which clones the signal type object instead of sharing it and does not copy the
 * IFDataUpdate hook.
 */
using System;
using System.Xml;
using System.Collections;

using IXRIRIO.GrafPro.XmlFB;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.E33_Utils;

namespace IXRIRIO.GrafPro.XmlFB
{
  /// <summary>
  /// Parameter
  /// </summary>
  [Serializable()]
  public class XML_Parameter : XML_ObjCfgItem, ICloneable, IItemFBcfg
  {
    #region Private members
    private Int32 m_iID = 0;

    private String m_strVersion = "";
    private String m_strKommentar = "";
    private String m_strText = "";
    private String m_strKategorie = "";
    private String m_strLang = "";
    private String m_strIcon = "";
    private String m_strDokuFile = "";
    //name of the port color defined in the xml
    private String m_strPortColor = "";
    /// <summary>
    /// Signal type name as written in the SignalTyp attribute. m_oSignalTyp holds the data read for
    /// it and stays null when nothing was read.
    /// </summary>
    private String m_strSignalTyp = "";
    private XML_TypBacNet m_oSignalTyp = null;
    private ISaDataUpdate m_IFUpdate = null;

    /// <summary>
    /// Running number from the caller, kept even when the node yields nothing.
    /// </summary>
    private int m_ilfdNr = 0;
    #endregion

    #region Constants
    public const string const_ID = "ID";
    public const string const_Version = "Version";
    public const string const_Kommentar = "Kommentar";
    public const string const_Text = "Text";
    public const string const_Lang = "TALText";
    public const string const_Kategorie = "Kategorie";
    public const string const_Icon = "Icon";
    public const string const_SignalTyp = "SignalTyp";
    public const string const_DokuFile = "DokuFile";
    public const string const_PortColor = "PortColor";
    #endregion

    //***********************************************************
    #region Copy-Constructor
    private XML_Parameter(XML_Parameter val)
    {
      m_ilfdNr = val.m_ilfdNr;
      m_iID = val.m_iID;
      m_strVersion = val.m_strVersion;
      m_strKommentar = val.m_strKommentar;
      m_strText = val.m_strText;
      m_strKategorie = val.m_strKategorie;
      m_strLang = val.m_strLang;
      m_strIcon = val.m_strIcon;
      m_strDokuFile = val.m_strDokuFile;
      m_strPortColor = val.m_strPortColor;
      m_strSignalTyp = val.m_strSignalTyp;

      // A null signal type stays null in the copy. Otherwise the copy receives the result of the
      // signal type's own Clone.
      if (val.m_oSignalTyp != null)
        m_oSignalTyp = (XML_TypBacNet)((ICloneable)val.m_oSignalTyp).Clone();
    }
    #endregion

    #region Constructor
    public XML_Parameter(int ilfdNr, XmlNode cNode)
    {
      m_ilfdNr = ilfdNr;

      ArrayList list = XmlUtil.FindChildren(cNode);
      // No matching node or no attributes leaves every text empty, ID at 0 and the signal type
      // null.
      XmlNode myNode = XML_ShareFunc.GetXmlNode(cNode.Name, list);
      if (myNode != null)
      {
        XML_AttributList myAttrList = new XML_AttributList(myNode);
        if (myAttrList != null && myAttrList.Count > 0)
        {
          // Int32.Parse throws on text that is not an integer. An ID of 0 or below stores 0 and
          // skips the rest.
          m_iID = Int32.Parse(myAttrList.GetValue(const_ID));
          if (m_iID > 0)
          {
            m_strVersion = myAttrList.GetValue(const_Version);
            m_strKommentar = myAttrList.GetValue(const_Kommentar);

            m_strText = myAttrList.GetValue(const_Text);
            m_strLang = myAttrList.GetValue(const_Lang);
            m_strKategorie = myAttrList.GetValue(const_Kategorie);
            m_strIcon = myAttrList.GetValue(const_Icon);
            m_strDokuFile = myAttrList.GetValue(const_DokuFile);
            m_strPortColor = myAttrList.GetValue(const_PortColor);

            m_strSignalTyp = myAttrList.GetValue(const_SignalTyp);
            // Reads the type data from the same child list, passing Ident.Parameter as the
            // property ident. An empty SignalTyp is still passed on, and the returned object
            // decides BACnetObjTyp.
            m_oSignalTyp = XML_SignalTyp.
              ReadTypData(list, m_strSignalTyp, BacNetObjProperty.Ident.Parameter);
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
      return new XML_Parameter(this);
    }
    #endregion
    #endregion

    #region Public properties & methods
    /// <summary>
    /// Version
    /// </summary>
    public string Version
    {
      get { return m_strVersion; }
    }

    /// <summary>
    /// color of the port (input/output) in the xml file
    /// </summary>
    public string PortColor
    {
      get { return m_strPortColor; }
    }

    /// <summary>
    /// Signal-Typ
    /// </summary>
    public string SignalTypName
    {
      get { return m_strSignalTyp; }
    }

    /// <summary>
    /// Signal-Typ
    /// </summary>
    public XML_TypBacNet SignalTyp
    {
      get { return m_oSignalTyp; }
    }

    /// <summary>
    /// Parameter-Typ-ID
    /// </summary>
    public BACnet_Object_Type BACnetObjTyp
    {
      get
      {
        // Reads the field once into a local. The result is NONE when no signal type was read, for
        // example for an entry whose ID was 0.
        XML_TypBacNet signalTyp = m_oSignalTyp;
        if (signalTyp != null)
          return (signalTyp.BacNetObjectTyp);
        return BACnet_Object_Type.NONE;
      }
    }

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
