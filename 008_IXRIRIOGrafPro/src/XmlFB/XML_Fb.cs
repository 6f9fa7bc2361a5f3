/*
 * Builds a function block from an XML node on top of XML_Baustein. The constructor reads the block
 * attributes, derives defaults for language text, colours and centre ratio, then reads the Inputs
 * and Outputs element groups into the port lists and sorts them. When no CenterColor is given,
 * colour defaults come from the group category found in descObjectTree. Clone goes through the
 * protected copy constructor, which relies on CopyData to copy the fields and rebuild ports owned
 * by the clone.
 */
using System;
using System.Xml;
using System.Collections;

using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.XmlFB;
using IXRIRIO.GrafPro.Bibliothek;

namespace IXRIRIO.GrafPro.XmlFB
{
  /// <summary>
  /// Function block
  /// </summary>
  [Serializable()]
  public class XML_Fb : XML_Baustein, ICloneable
  {
    //***********************************************************
    #region Copy-Constructor
    /// <summary>
    /// copy-constructor
    /// </summary>
    /// <param name="val"></param>
    protected XML_Fb(XML_Fb val)
      : base(val.m_ilfdNr)
    {
      // The base constructor has already created the empty port lists that CopyData fills.
      CopyData(val);
    }
    #endregion

    //***********************************************************
    #region Constructor
    public XML_Fb(int ilfdNr, XmlNode cNode, CSaDescriptionFbObjectTree descObjectTree)
      : base(ilfdNr)
    {
      // The same child list is used again below to find the Inputs and Outputs groups.
      ArrayList list = XmlUtil.FindChildren(cNode);
      XmlNode myNode = XML_ShareFunc.GetXmlNode(cNode.Name, list);

      if (myNode != null)
      {
        XML_AttributList myAttrList = new XML_AttributList(myNode);
        if (myAttrList != null && myAttrList.Count > 0)
        {
          // Text that is not an integer makes Int32.Parse throw. An ID of 0 or below skips every
          // other attribute and all ports, and stores 0.
          m_iID = Int32.Parse(myAttrList.GetValue(XML_Fb.const_ID));
          if (m_iID > 0)
          {
            m_strText = myAttrList.GetValue(XML_Fb.const_Text);
            m_strVersion = myAttrList.GetValue(XML_Fb.const_Version);
            m_strKommentar = myAttrList.GetValue(XML_Fb.const_Kommentar);
            m_strRev = myAttrList.GetValue(XML_Fb.const_REV);
            // A blank TALText falls back to Text when Text starts with $, so Text "$Pid" gives
            // SymbLangStr "$Pid". Otherwise it stays empty.
            m_strLang = myAttrList.GetValue(XML_Fb.const_Lang).Trim();
            if (m_strLang.Length <= 0 && m_strText.StartsWith("$" ))
              m_strLang = m_strText;

            m_strKategorie = myAttrList.GetValue(XML_Fb.const_Kategorie);
            m_strIcon = myAttrList.GetValue(XML_Fb.const_Icon);

            m_strDokuFile = myAttrList.GetValue(XML_Fb.const_DokuFile);
            m_strBACnetObjectTyp = myAttrList.GetValue(XML_Fb.const_BACnet);
            string userLevel = myAttrList.GetValue(XML_Fb.const_FBExpert);
            if (userLevel.Trim().Length > 0)
              m_iUserLevel = GpConvert.ToInt(userLevel);
            else
              m_iUserLevel = 0;

            // Convert.ToUInt32 throws for text that is non-numeric or negative; blank text gives
            // 0.
            string fbPropertyMask = myAttrList.GetValue(XML_Fb.const_UseFBProperty);
            if(fbPropertyMask.Trim().Length > 0)
              m_uiUseFBProperty = Convert.ToUInt32(fbPropertyMask.Trim());
            else
              m_uiUseFBProperty = 0;
   
            //attribute (icons) manager colour to be checked in to the datastructure of each xml icon

            m_strCenterColor = myAttrList.GetValue(XML_Fb.const_CenterColor);
            m_strFringeColor = myAttrList.GetValue(XML_Fb.const_FringeColor);
            // With no CenterColor, both colours come from the category named by Kategorie,
            // overwriting any FringeColor attribute. If that category is unknown, both become
            // WhiteSmoke. descObjectTree is used only on this path. With a CenterColor but no
            // FringeColor, the fringe takes the centre colour.
            if (m_strCenterColor.Length <= 0)
            {
              XML_GroupCategory korgan = descObjectTree.GetGroupCategory(m_strKategorie);
              if(korgan != null)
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

            // A blank CenterRatio defaults to 0.2.
            string strWertRatio = myAttrList.GetValue(XML_Fb.const_CenterRatio);
            if (strWertRatio.Length <= 0)
              m_fCenterRatio = 0.2f;
            else
              m_fCenterRatio = (float)GpConvert.ToDouble(strWertRatio);


            //INPUTS READ *******************************************
            XmlNode inputs = XML_ShareFunc.GetXmlNode(XML_Fb.const_Inputs, list);
            if (inputs != null)
            {
              System.Collections.ArrayList ArliNode =
                XmlUtil.FindChildren(inputs, XML_Fb.const_Input);

              foreach (XmlNode ndInput in ArliNode)
              {
                XML_Input input = new XML_Input(ndInput, this);
                // Ports with Nr 0 or below are discarded, so Input and Output lookups never return
                // them.
                if (input.Nr > 0)
                  m_tabInputs.Add(input);
              }
            }

            //OUTPUTS READ *******************************************
            XmlNode outputs = XML_ShareFunc.GetXmlNode(XML_Fb.const_Outputs, list);
            if (outputs != null)
            {
              System.Collections.ArrayList ArliNode =
                XmlUtil.FindChildren(outputs, XML_Fb.const_Output);

              foreach (XmlNode ndOutput in ArliNode)
              {
                XML_Output output = new XML_Output(ndOutput, this);
                if (output.Nr > 0)
                  m_tabOutputs.Add(output);
              }
            }
            
            // Sorting after both groups are read means CreateInputList and CreateOutputList
            // receive ordered lists, whatever the XML order.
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
      return new XML_Fb(this);
    }
    #endregion
    #endregion
  }


}
