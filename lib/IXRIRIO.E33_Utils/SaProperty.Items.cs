namespace IXRIRIO.E33_Utils
{
  public partial class SaProperty
  {
    /// <summary>The text of the item; null when the property has no such item.</summary>
    public string GetItemValue(string strBezeichnung)
    {
      SaPropertyItem item = GetItem(strBezeichnung);
      return item == null ? null : item.Wert;
    }

    /// <summary>The item as a number ("0x.." or decimal); 0 when missing.</summary>
    public int GetItemInt(string strBezeichnung)
    {
      return GpConvert.ToInt(GetItemValue(strBezeichnung) ?? "");
    }

    public uint GetItemUInt(string strBezeichnung)
    {
      return GpConvert.ToUInt(GetItemValue(strBezeichnung) ?? "");
    }
  }

  public partial class SaPropertyList
  {
    /// <summary>
    /// Reads the text form of an answer or settings file: sections "[NAME]" (a property each)
    /// followed by lines "item=value"; a line "name (display text) = value" or "name = value" before
    /// the first section is a property of its own (the form of ToStrList). The lines are separated by strSeparator.
    /// </summary>
    public SaPropertyList(string strData, string strSeparator)
    {
      SaProperty prop = null;
      // lines built with AppendLine end in "\n" only under Mono: "\r\n" splits at either
      if (strSeparator == "\r\n") strSeparator = "\n";
      foreach (string strRaw in (strData ?? "").Split(new string[] { strSeparator }, System.StringSplitOptions.None))
      {
        string strLine = strRaw.Trim('\r', ' ', '\t');
        if (strLine.Length == 0) continue;
        if (strLine.StartsWith("[") && strLine.EndsWith("]"))
        {
          prop = new SaProperty(strLine.Substring(1, strLine.Length - 2));
          Add(prop);
          continue;
        }
        int i = strLine.IndexOf('=');
        if (i <= 0) continue;
        if (prop == null)
        {
          // a line outside a section is a property "name (display text) = value" or "name = value"
          // (as ToStrList writes it)
          string strName = strLine.Substring(0, i).Trim();
          int j = strName.EndsWith(")") ? strName.IndexOf(" (") : -1;
          SaProperty propLine = new SaProperty(j > 0 ? strName.Substring(0, j) : strName);
          if (j > 0) propLine.Bezeichnung = strName.Substring(j + 2, strName.Length - j - 3);
          propLine.Wert = strLine.Substring(i + 1).Trim();
          Add(propLine);
          continue;
        }
        prop.Items.Add(new SaPropertyItem(strLine.Substring(0, i).Trim(), strLine.Substring(i + 1)));
      }
    }
  }
}
