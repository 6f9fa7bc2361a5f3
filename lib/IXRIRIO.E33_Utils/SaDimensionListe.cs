using System.Collections.Generic;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// A unit (dimension): its name ("grad-C"), its language key ("$dim_grad-C"), the BACnet
  /// engineering-unit number and the ID the plant gives it (kind IDK_DIMENSION).
  /// </summary>
  public class SaDimension
  {
    public string Name = "";
    public string Text = "";
    public int BACnetID = 0;
    public uint ID = 0;
    public string Specification = "";

    public SaDimension(string strName)
    {
      Name = strName ?? "";
      Text = Name;
    }

    public SaDimension(SaDimension dim)
    {
      Name = dim.Name;
      Text = dim.Text;
      BACnetID = dim.BACnetID;
      ID = dim.ID;
      Specification = dim.Specification;
    }

    /// <summary>
    /// The text shown for the unit in the current language.
    /// </summary>
    public string DisplayText { get { return LangUtils.TranslateCond(Text); } }

    public override string ToString()
    {
      return DisplayText;
    }
  }

  /// <summary>
  /// The units of the library and of the plant. XML form (data/XML/Vorgaben.xml, section
  /// Dimensionen): one element <c>&lt;Dimension Name="grad-C" Text="$dim_grad-C" BACnetID="62"/&gt;</c>
  /// per unit.
  /// </summary>
  public class SaDimensionListe : List<SaDimension>
  {
    /// <summary>
    /// BACnet numbers from here on are free for units a plant adds.
    /// </summary>
    public const int FIRST_USER_BACNET_ID = 256;

    public SaDimensionListe()
    {
    }

    /// <summary>
    /// A copy of the list (null gives an empty list).
    /// </summary>
    public SaDimensionListe(SaDimensionListe list)
    {
      if (list != null)
        foreach (SaDimension dim in list)
          Add(new SaDimension(dim));
    }

    /// <summary>
    /// The unit whose name, key or shown text is the text; null when none.
    /// </summary>
    public SaDimension Find(string strDim)
    {
      if (strDim == null) return null;
      foreach (SaDimension dim in this)
        if (dim.Name == strDim || dim.Text == strDim)
          return dim;
      foreach (SaDimension dim in this)
        if (dim.DisplayText == strDim)
          return dim;
      return null;
    }

    /// <summary>
    /// The unit with that key; null when none.
    /// </summary>
    public SaDimension FindText(string strText)
    {
      foreach (SaDimension dim in this)
        if (dim.Text == strText)
          return dim;
      return null;
    }

    public SaDimension FindBACnetID(int iBACnetID)
    {
      foreach (SaDimension dim in this)
        if (dim.BACnetID == iBACnetID)
          return dim;
      return null;
    }

    /// <summary>
    /// The shown text of a unit given by name, key or "&lt;ID:n&gt;" (n = BACnet number); a unit
    /// that is not in the list comes back unchanged.
    /// </summary>
    public string ChkAndTranslateDim(string strDim)
    {
      if (strDim == null) return "";
      string str = strDim.Trim();
      SaDimension dim = null;
      if (str.ToUpper().StartsWith("<ID:") && str.EndsWith(">"))
        dim = FindBACnetID(GpConvert.ToInt(str.Substring(4, str.Length - 5)));
      else
        dim = Find(str);
      return dim != null ? dim.DisplayText : strDim;
    }

    /// <summary>
    /// The units as texts for a choice: shown texts (bDisplayText) or keys; each text once.
    /// </summary>
    public List<string> GetStringList(bool bDisplayText)
    {
      List<string> list = new List<string>();
      foreach (SaDimension dim in this)
      {
        string str = bDisplayText ? dim.DisplayText : dim.Text;
        if (!list.Contains(str)) list.Add(str);
      }
      return list;
    }

    /// <summary>
    /// Adds a unit the library lacks, with the next free BACnet number from FIRST_USER_BACNET_ID.
    /// </summary>
    public SaDimension AddDim(string strDim)
    {
      SaDimension dim = Find(strDim);
      if (dim != null) return dim;
      int iId = FIRST_USER_BACNET_ID;
      foreach (SaDimension d in this)
        if (d.BACnetID >= iId) iId = d.BACnetID + 1;
      dim = new SaDimension(strDim);
      dim.BACnetID = iId;
      dim.ID = ((uint)IDKenner.IDK_DIMENSION << 24) | (uint)iId;
      Add(dim);
      return dim;
    }
  }
}
