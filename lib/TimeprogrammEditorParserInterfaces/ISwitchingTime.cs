using System;
using IXRIRIO.TimeprogrammEditorUtils;

namespace TimeprogrammEditorParserInterfaces
{
  /// <summary>
  /// A switching time: from the time of day on the object takes the value (text in valueText);
  /// switching times sort by their time.
  /// </summary>
  public interface ISwitchingTime : IComparable<ISwitchingTime>
  {
    int hour { get; }
    int minute { get; }
    int second { get; }
    TValue value { get; }
    string valueText { get; }
  }
}
