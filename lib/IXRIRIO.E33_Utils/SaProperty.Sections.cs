using System.Text;

namespace IXRIRIO.E33_Utils
{
  public partial class SaProperty
  {
    /// <summary>Removes all items (the section's lines).</summary>
    public void Clear()
    {
      Items.Clear();
    }

    /// <summary>A copy of the property with its items in the order of their names (ordinal).</summary>
    public SaProperty CreateSortBezeichnungList()
    {
      SaProperty copy = new SaProperty(this);
      copy.Items.Sort((a, b) => string.CompareOrdinal(a.Bezeichnung, b.Bezeichnung));
      return copy;
    }
  }

  public partial class SaPropertyList
  {
    /// <summary>
    /// The text form of a symbol table or answer: per property "[NAME]", one line "item=value" per
    /// item and an empty line, each line ended by strSeparator (the form SaPropertyList(string,
    /// string) reads).
    /// </summary>
    public string ToString(string strSeparator)
    {
      StringBuilder sb = new StringBuilder();
      foreach (SaProperty prop in this)
      {
        sb.Append("[").Append(prop.Name).Append("]").Append(strSeparator);
        foreach (SaPropertyItem item in prop.Items)
          sb.Append(item.Bezeichnung).Append("=").Append(item.Wert).Append(strSeparator);
        sb.Append(strSeparator);
      }
      return sb.ToString();
    }
  }

  public partial class StrList
  {
    /// <summary>Adds a line that separates two blocks of a log.</summary>
    public void Trennzeile()
    {
      Add(new string('-', 80));
    }

    /// <summary>Adds an empty line.</summary>
    public void Leerzeile()
    {
      Add("");
    }
  }
}
