/*
 * Checks the attribute class on literal property strings. Each string is one XML element whose
 * name is the BACnet object type and whose attributes are the properties. Values are read through
 * typed properties and GetBACnetProp, changed through setters and DeleteBACnetProp, and written
 * back by BuildPropertyString. Most tests parse that output again to prove the round trip.
 * XML_BACnet maps object types to and from names and numbers, and XML_BACnet_Init_Typ returns a
 * property string with defaults added, which is parsed the same way.
 */
using System.Linq;
using IXRIRIO.GrafPro.BACnet;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// The BACnet attributes of a data point's property string, as the BACnet forms and lists read and
  /// change them (Ixririo_BACnetXmlAtt), the object types (XML_BACnet) and the defaults (XML_BACnet_Init_Typ).
  /// </summary>
  public class BACnetXmlAttTests
  {
    [Fact]
    public void PropertiesAreReadChangedDeletedAndWrittenBack()
    {
      Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(
        "<ANALOG_VALUE Units=\"$dim_grad-C\" Min_Pres_Value=\"-20.5\" Max_Pres_Value=\"120\" Export=\"1\" />");
      Assert.Equal(BACnet_Object_Type.ANALOG_VALUE, att.GetBACnetTyp());
      // The texts are read as doubles, so "-20.5" gives -20.5 and "120" gives 120.0.
      Assert.Equal(-20.5, att.Min_Pres_Value);
      Assert.Equal(120.0, att.Max_Pres_Value);
      Assert.True(att.Export);
      string strValue;
      // The out form returns false for a property the string does not hold; Low_Limit is absent
      // here.
      Assert.False(att.GetBACnetProp(out strValue, "Low_Limit"));

      att.Max_Pres_Value = 99.5;
      att.Low_Limit = 5;
      att.Limit_Enable = true;
      // Deleting returns true while the property exists and false once it is gone.
      Assert.True(att.DeleteBACnetProp("Export"));
      Assert.False(att.DeleteBACnetProp("Export"));

      // The rebuilt string keeps the element name and the untouched properties. The set double
      // 99.5 comes back as "99.5", Limit_Enable true as "1", and Export is absent, so Have_Export
      // is false.
      Ixririo_BACnetXmlAtt back = new Ixririo_BACnetXmlAtt(att.BuildPropertyString());
      Assert.Equal("ANALOG_VALUE", back.Name);
      Assert.Equal("$dim_grad-C", back.Units);
      Assert.Equal(-20.5, back.Min_Pres_Value);
      Assert.Equal("99.5", back.GetBACnetProp("Max_Pres_Value"));
      Assert.Equal(5.0, back.Low_Limit);
      Assert.Equal("1", back.GetBACnetProp("Limit_Enable"));
      Assert.False(back.Have_Export);
    }

    [Fact]
    public void CombineTakesOverChangedAndMissingPropertiesButNotExport()
    {
      Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt("<ANALOG_VALUE Low_Limit=\"0\" Export=\"0\" />");
      Ixririo_BACnetXmlAtt other = new Ixririo_BACnetXmlAtt("<ANALOG_VALUE Low_Limit=\"5\" Units=\"$dim_grad-C\" Export=\"1\" />");

      // Properties that other holds with a different value, or that att lacks, are copied into att
      // and counted. Low_Limit 0 to 5 and the missing Units make 2, while Export stays 0 because
      // it is never taken over. A second call finds nothing left and gives 0. A different object
      // type gives -1.
      Assert.Equal(2, Ixririo_BACnetXmlAtt.CombineAttributes(att, other));
      Assert.Equal(5.0, att.Low_Limit);
      Assert.Equal("$dim_grad-C", att.Units);
      Assert.False(att.Export);
      Assert.Equal(0, Ixririo_BACnetXmlAtt.CombineAttributes(att, other));
      Assert.Equal(-1, Ixririo_BACnetXmlAtt.CombineAttributes(att, new Ixririo_BACnetXmlAtt("<BINARY_VALUE txt0=\"Aus\" />")));
    }

    [Fact]
    public void MultistateTextListIsReadShownAndRewritten()
    {
      Ixririo_BACnetXmlAtt att = new Ixririo_BACnetXmlAtt(
        "<MULTISTATE_VALUE states=\"3\" txt0=\"Aus\" txt1=\"Stufe 1\" txt2=\"Stufe 2\" />");
      uint uiStates;
      // The out count is the states attribute, 3, and the list holds txt0 to txt2 in order.
      BACnetAttList list = att.GetBACnetPropMultiStateTxtList(out uiStates);
      Assert.Equal(3u, uiStates);
      Assert.Equal(new[] { "Aus", "Stufe 1", "Stufe 2" }, list.ToStringList());
      Assert.Equal("Stufe 1", att.FormatValue("1"));
      // A state with no text, here 5, is shown as MS followed by the number in brackets.
      Assert.Equal("MS(5)", att.FormatValue("5"));

      // Shrinking the list to 2 and writing it back sets states to 2, changes txt1 and removes
      // txt2, which now lies beyond the count.
      list.Size = 2;
      list.SetAt(1, "Ein");
      att.SetBACnetPropMultiStateTxtList(list);
      Assert.Equal("2", att.M_States);
      Assert.Equal("Ein", att.txt1);
      Assert.False(att.IsBACnetPropAvailable("txt2"));

      // A State_Text list (quoted texts may hold the separator) goes before states/txtN and is
      // rewritten in the states/txtN form.
      Ixririo_BACnetXmlAtt st = new Ixririo_BACnetXmlAtt("<MULTISTATE_VALUE states=\"5\" State_Text='Aus,\"Hand, lokal\",Auto' />");
      // The quoted entry keeps its comma, giving three texts although states says 5. Writing the
      // list back drops State_Text and sets states to 3.
      BACnetAttList stList = st.GetBACnetPropMultiStateTxtList();
      Assert.Equal(new[] { "Aus", "Hand, lokal", "Auto" }, stList.ToStringList());
      st.SetBACnetPropMultiStateTxtList(stList);
      Assert.False(st.IsBACnetPropAvailable("State_Text"));
      Assert.Equal("3", st.M_States);
      Assert.Equal("Hand, lokal", st.txt1);
    }

    [Fact]
    public void ObjectTypesParseFromNameOrNumber()
    {
      // Numbers and names both parse, and surrounding blanks are ignored. Lower case does not
      // match, and ANALOG_INPUT gives NONE just like an unknown word.
      Assert.Equal(BACnet_Object_Type.ANALOG_VALUE, XML_BACnet.ParseObjectType("2"));
      Assert.Equal(BACnet_Object_Type.MULTISTATE_LIST, XML_BACnet.ParseObjectType(" MULTISTATE_LIST "));
      Assert.Equal(BACnet_Object_Type.IXRIRIO_REF_BINARY_T, XML_BACnet.ParseObjectType("430"));
      Assert.Equal(BACnet_Object_Type.NONE, XML_BACnet.ParseObjectType("analog_value"));
      Assert.Equal(BACnet_Object_Type.NONE, XML_BACnet.ParseObjectType("ANALOG_INPUT"));

      BACnet_Object_Type[] mapped = {
        BACnet_Object_Type.ANALOG_VALUE, BACnet_Object_Type.BINARY_VALUE, BACnet_Object_Type.MULTISTATE_VALUE,
        BACnet_Object_Type.ANALOG_LIST, BACnet_Object_Type.BINARY_LIST, BACnet_Object_Type.MULTISTATE_LIST,
        BACnet_Object_Type.DIGITAL_VALUE, BACnet_Object_Type.DIGITAL_LIST, BACnet_Object_Type.IXRIRIO_ANALOG_T,
        BACnet_Object_Type.IXRIRIO_BINARY_T, BACnet_Object_Type.IXRIRIO_REF_BINARY_T };
      // For every type in the list, both its name and its number must come back to the same type
      // through ParseObjectType.
      Assert.All(mapped, t => Assert.Equal(t, XML_BACnet.ParseObjectType(XML_BACnet.ObjectTypeToString(t))));
      Assert.All(mapped, t => Assert.Equal(t, XML_BACnet.ParseObjectType(XML_BACnet.ObjectTypeToInt(t).ToString())));
    }

    [Fact]
    public void DefaultsFillOnlyWhatIsMissing()
    {
      // The given Units and Export are kept. The range ±99999.9, archive cycle 10 and dead band
      // 1.0 are added.
      Ixririo_BACnetXmlAtt ana = new Ixririo_BACnetXmlAtt(
        XML_BACnet_Init_Typ.DefaultSigAna("<ANALOG_VALUE Units=\"$dim_grad-C\" Export=\"1\" />"));
      Assert.Equal("$dim_grad-C", ana.Units);
      Assert.True(ana.Export);
      Assert.Equal(-99999.9, ana.Min_Pres_Value);
      Assert.Equal(99999.9, ana.Max_Pres_Value);
      Assert.Equal(10, ana.ArchTimeCycle);
      Assert.Equal(1.0, ana.ArchDeadBand);

      // The given Alarm_Value 0 stays. Alarm_Value_Enable off, Export, archive and initial value
      // are added.
      Ixririo_BACnetXmlAtt bin = new Ixririo_BACnetXmlAtt(XML_BACnet_Init_Typ.DefaultSigBin("<BINARY_VALUE Alarm_Value=\"0\" />"));
      Assert.Equal(0, bin.Alarm_Value);
      Assert.False(bin.Alarm_Value_Enable);
      Assert.True(bin.Have_Export && bin.Have_Arch && bin.Have_IniValue);

      // A blank string still yields a REF_BINARY_T element with initial value "0".
      Ixririo_BACnetXmlAtt refBin = new Ixririo_BACnetXmlAtt(XML_BACnet_Init_Typ.DefaultSigRefBinaryT(" "));
      Assert.Equal(BACnet_Object_Type.IXRIRIO_REF_BINARY_T, refBin.GetBACnetTyp());
      Assert.Equal("0", refBin.IniValue);

      Ixririo_BACnetXmlAtt para = new Ixririo_BACnetXmlAtt(XML_BACnet_Init_Typ.DefaultParaAna("<ANALOG_VALUE />"));
      // An analog parameter gets only these three properties. They are sorted so the check does
      // not depend on the order EnumBACnetProp returns them in.
      Assert.Equal(new[] { "ArchDeadBand", "ArchGLT", "Export" },
        para.EnumBACnetProp().Select(i => i.Bezeichnung).OrderBy(s => s).ToArray());
    }
  }
}
