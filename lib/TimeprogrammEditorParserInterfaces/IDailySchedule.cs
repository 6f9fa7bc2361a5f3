using System.Collections.Generic;

namespace TimeprogrammEditorParserInterfaces
{
  /// <summary>The weekly programme: the switching times of each day of the week.</summary>
  public interface IDailySchedule
  {
    List<ISwitchingTime> monday { get; }
    List<ISwitchingTime> tuesday { get; }
    List<ISwitchingTime> wednesday { get; }
    List<ISwitchingTime> thursday { get; }
    List<ISwitchingTime> friday { get; }
    List<ISwitchingTime> saturday { get; }
    List<ISwitchingTime> sunday { get; }
  }
}
