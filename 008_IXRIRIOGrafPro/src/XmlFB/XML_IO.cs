/*
 * Builds an I/O block from an XML node on top of XML_Baustein, following the same steps as XML_Fb
 * with two additions. When the BACNET attribute is blank, a default BACnet object type is chosen
 * by ID. An access mask is chosen from the EaFilter attribute and exposed as EaMaske. Ports from
 * the Inputs and Outputs groups are read, filtered by Nr and sorted. Clone uses the private copy
 * constructor, which calls CopyData and then copies the mask.
 */
using System;
using System.Xml;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro.Bibliothek;

using System.Security;

using System.Collections;

namespace IXRIRIO.GrafPro.XmlFB
{
  /// <summary>
  /// IO
  /// </summary>
  [Serializable()]
  public class XML_IO : XML_Baustein, ICloneable
  {
    #region Private constant
    /// <summary>
    /// Attribute naming a mask choice, compared after ToUpper, so its letter case does not matter.
    /// </summary>
    public const string const_EaMaske = "EaFilter";
    #endregion

    #region Private membervariables
    /// <summary>
    /// Stays 0 unless EaFilter matches one of the five names handled in the constructor.
    /// </summary>
    private uint m_uiEaMaske = 0;
    #endregion
    //***********************************************************
    #region Copy-Constructor
    /// <summary>
    /// copy-constructor
    /// </summary>
    /// <param name="val"></param>
    private XML_IO(XML_IO val)
      : base(val.m_ilfdNr)
    {
      // CopyData covers only base fields, so the subclass mask is copied separately.
      CopyData(val);
      m_uiEaMaske = val.m_uiEaMaske;
    }
    #endregion

    //***********************************************************
    #region Constructor
    public XML_IO(int ilfdNr, XmlNode cNode, CSaDescriptionFbObjectTree descObjectTree)
      : base(ilfdNr)
    {

      ArrayList list = XmlUtil.FindChildren(cNode);
      XmlNode myNode = XML_ShareFunc.GetXmlNode(cNode.Name, list);

      if (myNode != null)
      {
        XML_AttributList myAttrList = new XML_AttributList(myNode);
        if (myAttrList != null && myAttrList.Count > 0)
        {
          // Same ID rules as XML_Fb: text that is not an integer throws, and an ID of 0 or below
          // stores 0 and skips everything else.
          m_iID = Int32.Parse(myAttrList.GetValue(XML_IO.const_ID));
          if (m_iID > 0)
          {
            m_strText = myAttrList.GetValue(XML_IO.const_Text);
            m_strVersion = myAttrList.GetValue(XML_IO.const_Version);
            m_strKommentar = myAttrList.GetValue(XML_IO.const_Kommentar);
            m_strRev = myAttrList.GetValue(XML_IO.const_REV);
            // Stored as read, without the trimming or the $-text fallback that XML_Fb applies.
            m_strLang = myAttrList.GetValue(XML_IO.const_Lang);
            m_strKategorie = myAttrList.GetValue(XML_IO.const_Kategorie);
            m_strIcon = myAttrList.GetValue(XML_IO.const_Icon);
            m_strDokuFile = myAttrList.GetValue(XML_IO.const_DokuFile);

            m_strBACnetObjectTyp = myAttrList.GetValue(XML_IO.const_BACnet);
            // For a blank BACNET attribute, IDs 1000, 1005, 1006 and 1020 get an input or pulse
            // converter type string, and IDs 1010, 1015 and 1016 get an output type string. Any
            // other ID leaves the type empty. For example, ID 1005 gives TYP:BAC_OBJ_BINARY_INPUT.
            if (m_strBACnetObjectTyp.Length <= 0)
            {
              if (m_iID == 1000)
                m_strBACnetObjectTyp = "TYP:BAC_OBJ_ANALOG_INPUT";
              else if (m_iID == 1005)
                m_strBACnetObjectTyp = "TYP:BAC_OBJ_BINARY_INPUT";
              else if (m_iID == 1006)
                m_strBACnetObjectTyp = "TYP:BAC_OBJ_MULTISTATE_INPUT";
              else if (m_iID == 1020)
                m_strBACnetObjectTyp = "TYP:BAC_OBJ_PULSE_CONVERTER";
              else if (m_iID == 1010)
                m_strBACnetObjectTyp = "TYP:BAC_OBJ_ANALOG_OUTPUT";
              else if (m_iID == 1015)
                m_strBACnetObjectTyp = "TYP:BAC_OBJ_BINARY_OUTPUT";
              else if (m_iID == 1016)
                m_strBACnetObjectTyp = "TYP:BAC_OBJ_MULTISTATE_OUTPUT";
            }

            string userLevel = myAttrList.GetValue(XML_IO.const_FBExpert);
            if (userLevel.Trim().Length > 0)
              m_iUserLevel = GpConvert.ToInt(userLevel);
            else
              m_iUserLevel = 0;

            // The constant is declared in XML_Baustein, so the attribute name is UseFBProperty.
            // Convert.ToUInt32 throws for text that is non-numeric or negative.
            string fbPropertyMask = myAttrList.GetValue(XML_Fb.const_UseFBProperty);
            if(fbPropertyMask.Trim().Length > 0)
              m_uiUseFBProperty = Convert.ToUInt32(fbPropertyMask.Trim());
            else
              m_uiUseFBProperty = 0;

            

            //attribute (icon) manager colour to be checked in to the datastructure of each xml icon

            m_strCenterColor = myAttrList.GetValue(XML_IO.const_CenterColor);
            m_strFringeColor = myAttrList.GetValue(XML_IO.const_FringeColor);
            // Same colour rules as XML_Fb. With no CenterColor, both colours come from the
            // Kategorie group category or fall back to WhiteSmoke. With only a CenterColor, the
            // fringe copies it.
            if (m_strCenterColor.Length <= 0)
            {
              XML_GroupCategory korgan = descObjectTree.GetGroupCategory(m_strKategorie);
              if (korgan != null)
              {
                m_strCenterColor = korgan.CenterColor;
                m_strFringeColor = korgan.FringeColor;
              }
              else
              {
                m_strCenterColor = m_strFringeColor = "WhiteSmoke";
              }
            }
            else
            {
              if (m_strFringeColor.Length <= 0)
                m_strFringeColor = m_strCenterColor;
            }


            string strWertRatio = myAttrList.GetValue(XML_IO.const_CenterRatio);
            // A blank CenterRatio defaults to 0.2.
            if (strWertRatio.Length <= 0)
              m_fCenterRatio = 0.2f;
            else
              m_fCenterRatio = (float)GpConvert.ToDouble(strWertRatio);

          

            string strAccessMask = myAttrList.GetValue(XML_IO.const_EaMaske);
            // Upper-casing lets "Maske.ae" match MASKE.AE. A blank or unmatched value leaves the
            // mask at 0.
            strAccessMask = strAccessMask.ToUpper();
            if (strAccessMask == "MASKE.AA")
              m_uiEaMaske = 0x80000018;
            else if (strAccessMask == "MASKE.BA")
              m_uiEaMaske = 0x80000001;
            else if (strAccessMask == "MASKE.AE")
              m_uiEaMaske = 0x000FF7FC;
            else if (strAccessMask == "MASKE.BE")
              m_uiEaMaske = 0x00000801;
            else if (strAccessMask == "MASKE.ZE")
              m_uiEaMaske = 0x00000002;


            //INPUTS READ *******************************************
            XmlNode inputs = XML_ShareFunc.GetXmlNode(XML_IO.const_Inputs, list);
            if (inputs != null)
            {
              System.Collections.ArrayList ArliNode =
                XmlUtil.FindChildren(inputs, XML_IO.const_Input);

              foreach (XmlNode ndInput in ArliNode)
              {
                XML_Input input = new XML_Input(ndInput, this);
                // Only ports with Nr above 0 are kept.
                if (input.Nr > 0)
                  m_tabInputs.Add(input);
              }
            }

            //OUTPUTS READ *******************************************
            XmlNode outputs = XML_ShareFunc.GetXmlNode(XML_IO.const_Outputs, list);
            if (outputs != null)
            {
              System.Collections.ArrayList ArliNode =
                XmlUtil.FindChildren(outputs, XML_IO.const_Output);

              foreach (XmlNode ndOutput in ArliNode)
              {
                XML_Output output = new XML_Output(ndOutput, this);
                if (output.Nr > 0)
                  m_tabOutputs.Add(output);
              }
            }

            // Both lists are sorted after both groups are read, as in XML_Fb.
            m_tabInputs.Sort();
            m_tabOutputs.Sort();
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
      return new XML_IO(this);
    }
    #endregion
    #endregion
    #region Public properties
    /// <summary>
    /// Zugriffsmaske für Settings-Dialog
    /// </summary>
    public uint EaMaske
    {
      get { return m_uiEaMaske; }
    }
    #endregion
  }

}
