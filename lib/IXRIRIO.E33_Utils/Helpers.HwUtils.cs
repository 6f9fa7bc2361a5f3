using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace IXRIRIO.E33_Utils
{
  public partial class StrList
  {
    /// <summary>Removes the lines that are empty or blank.</summary>
    public void RemoveEmptyLines()
    {
      RemoveAll(s => string.IsNullOrWhiteSpace(s));
    }
  }

  public partial class SaProperty
  {
    /// <summary>
    /// Reads the XML form of a property; false (the property unchanged) when the text is none.
    /// </summary>
    public bool FromXmlString(string strXml)
    {
      if (string.IsNullOrWhiteSpace(strXml) || !strXml.TrimStart().StartsWith("<")) return false;
      try
      {
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.LoadXml(strXml);
        Items.Clear();
        Bezeichnung = "";
        ReadElement(doc.DocumentElement);
        return true;
      }
      catch (System.Xml.XmlException)
      {
        return false;
      }
    }

    /// <summary>The item as a number; iDefault when the property has no such item.</summary>
    public int GetItemInt(string strBezeichnung, int iDefault)
    {
      string str = GetItemValue(strBezeichnung);
      return string.IsNullOrEmpty(str) ? iDefault : GpConvert.ToInt(str);
    }
  }

  public partial class SaPropertyList
  {
    /// <summary>The name of the list (the element it was read from, e.g. the kind of a modem connection).</summary>
    public string Name = "";
  }

  /// <summary>A list of a list of lists with its name.</summary>
  public class ListObject
  {
    public string MyName;
    public object MyObject;
  }

  public partial class SaPropertyListList
  {
    /// <summary>The lists with their names.</summary>
    public List<ListObject> Listen
    {
      get { return ConvertAll(l => new ListObject { MyName = l.Name, MyObject = l }); }
    }

    /// <summary>The list of that name; null when none.</summary>
    public SaPropertyList Find(string strName)
    {
      return Find(l => l.Name == strName);
    }

    /// <summary>The values of each list in braces, all in braces: "((a,b),(c))".</summary>
    public string ToStringWithBraces()
    {
      StringBuilder sb = new StringBuilder("(");
      for (int i = 0; i < Count; i++)
      {
        if (i > 0) sb.Append(",");
        sb.Append("(").Append(string.Join(",", this[i].ConvertAll(p => p.Wert))).Append(")");
      }
      return sb.Append(")").ToString();
    }
  }

  /// <summary>
  /// A message that closes itself after a time (ms); shown without stopping the program.
  /// </summary>
  public static class MessageBoxTimer
  {
    public static void Show(string strText, int iMilliseconds)
    {
      Form f = new Form();
      f.Text = "GrafPro";
      f.FormBorderStyle = FormBorderStyle.FixedDialog;
      f.StartPosition = FormStartPosition.CenterScreen;
      f.Size = new System.Drawing.Size(320, 120);
      Label l = new Label { Text = strText ?? "", Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
      f.Controls.Add(l);
      System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = Math.Max(1, iMilliseconds) };
      t.Tick += delegate { t.Stop(); f.Close(); };
      f.FormClosed += delegate { t.Dispose(); };
      f.Show();
      t.Start();
    }
  }

  /// <summary>Formats the program writes in files for other systems.</summary>
  public static class SF
  {
    /// <summary>The time in a form that does not depend on the language: "2024-05-31 14:05:09".</summary>
    public static string BuildStaticDateFormat(DateTime dt)
    {
      return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }
  }
}

namespace IXRIRIO.E33_Utils.Timer
{
  public partial class Stopwatch
  {
    public void Stop()
    {
      m_sw.Stop();
    }
  }
}
