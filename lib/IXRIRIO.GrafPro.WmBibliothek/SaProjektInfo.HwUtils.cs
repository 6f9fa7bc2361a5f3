using System;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  public partial class SaProjektInfo
  {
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
