using System;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  public partial class SaProjektInfo
  {
    /// <summary>The properties of the info (the same list as Eigenschaften).</summary>
    public E33_Utils.SaPropertyList Kennwerte { get { return Eigenschaften; } }

    /// <summary>The time of the last save (property Modified, written in the current culture); MinValue when none.</summary>
    public DateTime ModifiedDate
    {
      get
      {
        DateTime dt;
        return DateTime.TryParse(Eigenschaften.GetValue("Modified"), out dt) ? dt : DateTime.MinValue;
      }
    }
  }
}
