/*
 * Holds one administration entry read from XML attributes. The constructor passes the node's
 * children to XML_ShareFunc.GetXmlNode, wraps the result in an XML_AttributList and copies the
 * named attributes into private fields, which read-only properties expose. Attributes other than
 * ID are read only when ID parses to a positive number. Otherwise every text stays empty and ID
 * ends up 0. Clone copies every parsed field through the private copy constructor, but not the
 * IFDataUpdate hook, so a clone starts with no hook.
 */
using System;
using System.Xml;
using System.Collections;

using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.Bibliothek;

namespace IXRIRIO.GrafPro.XmlFB
{
  /// <summary>
  /// Administration
  /// </summary>
  [Serializable()]
  public class XML_Admin : ICloneable, IItemFBcfg
  {
    #region Private constants
    /// <summary>
    /// Attribute names looked up in the attribute list. The Picture attribute feeds PictureInPlan
    /// and the ObjLibExpert attribute feeds UserLevel.
    /// </summary>
    public const string const_ID = "ID";
    public const string const_Kommentar = "Kommentar";
    public const string const_Text = "Text";
    public const string const_Lang = "TALText";
    public const string const_Kategorie = "Kategorie";
    public const string const_Icon = "Icon";
    public const string const_DokuFile = "DokuFile";
    public const string const_PictureInPlan = "Picture";
    public const string const_Typ = "Typ";
    public const string const_ObjLibExpert = "ObjLibExpert";
    public const string const_REV = "Rev";
    #endregion

    #region Private membervariables
    #region Private constants
    //Infos für den Index
    private Int32 m_iID = 0;
    private String m_strKommentar = "";
    private String m_strText = "";
    private String m_strLang = "";
    private String m_strKategorie = "";
    private String m_strIcon = "";
    private String m_strDokuFile = "";
    private String m_strPictureName = "";
    private String m_strTyp = "";
    protected Int32 m_iUserLevel = 0;
    protected String m_strRev = "";
    #endregion

    /// <summary>
    /// Assigned only from outside through IFDataUpdate; both constructors leave it null.
    /// </summary>
    private ISaDataUpdate m_IFUpdate = null;
    /// <summary>
    /// Running number given by the caller and exposed as LfdNr. It is stored even when the node
    /// yields no attribute data.
    /// </summary>
    private int m_ilfdNr = 0;
    #endregion
    //***********************************************************
    #region Copy-Constructor
    private XML_Admin(XML_Admin val)
    {
      // Strings are immutable, so copying the references is enough to give the clone the same
      // values.
      m_ilfdNr = val.m_ilfdNr;
      m_iID = val.m_iID;
      m_strKommentar = val.m_strKommentar;
      m_strText = val.m_strText;
      m_strLang = val.m_strLang;
      m_strKategorie = val.m_strKategorie;
      m_strIcon = val.m_strIcon;
      m_strDokuFile = val.m_strDokuFile;
      m_strPictureName = val.m_strPictureName;
      m_strTyp = val.m_strTyp;
      m_iUserLevel = val.m_iUserLevel;
      m_strRev = val.m_strRev;
    }
    #endregion
    #region Constructor
    public XML_Admin(int ilfdNr, XmlNode cNode)
    {
      m_ilfdNr = ilfdNr;

      // The node's own name and its child list go to GetXmlNode. If that returns null or the
      // attribute list is empty, every field keeps its default and ID stays 0.
      ArrayList list = XmlUtil.FindChildren(cNode);
      XmlNode myNode = XML_ShareFunc.GetXmlNode(cNode.Name, list);
      if (myNode != null)
      {
        XML_AttributList myAttrList = new XML_AttributList(myNode);
        if (myAttrList != null && myAttrList.Count > 0)
        {
          // Int32.Parse throws on text that is not an integer, so a malformed ID aborts
          // construction.
          m_iID = Int32.Parse(myAttrList.GetValue(const_ID));
          // An ID of 0 or below, for example -3, is stored as 0 and leaves every other field
          // empty.
          if (m_iID > 0)
          {
            m_strKommentar = myAttrList.GetValue(const_Kommentar);
            m_strText = myAttrList.GetValue(const_Text);
            m_strLang = myAttrList.GetValue(const_Lang);
            m_strKategorie = myAttrList.GetValue(const_Kategorie);
            m_strIcon = myAttrList.GetValue(const_Icon);
            m_strDokuFile = myAttrList.GetValue(const_DokuFile);
            m_strPictureName = myAttrList.GetValue(const_PictureInPlan);
            m_strTyp = myAttrList.GetValue(const_Typ);
            m_strRev = myAttrList.GetValue(const_REV);

            // A blank or whitespace-only ObjLibExpert value gives user level 0. Any other text is
            // converted by GpConvert.ToInt.
            string userLevel = myAttrList.GetValue(XML_Admin.const_ObjLibExpert);
            if (userLevel.Trim().Length > 0)
              m_iUserLevel = GpConvert.ToInt(userLevel);
            else
              m_iUserLevel = 0;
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
      return new XML_Admin(this);
    }
    #endregion
    #endregion

    #region Public properties & methods
    public string PictureInPlan
    {
      get { return m_strPictureName; }
    }

    /// <summary>
    /// REV, bei Versions-Upgrade keine Rücksetzung auf 1.0
    /// </summary>
    public string Rev
    {
      get { return m_strRev; }
    }

    /// <summary>
    /// OE-LIB Expert
    /// </summary>
    public int UserLevel
    {
      get { return m_iUserLevel; }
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

    public string Typ
    {
      get { return m_strTyp; }
    }
    #endregion
  }


}
