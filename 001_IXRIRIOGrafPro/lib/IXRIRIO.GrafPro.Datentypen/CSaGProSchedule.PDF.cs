namespace IXRIRIO.GrafPro.Datentypen
{
  /// <summary>
  /// The BACnet programme of a schedule, kept in its row as texts (see
  /// IXRIRIO.GrafPro.BACnetTimeprogrammParser.CBACnetAndGrafProScheduleParser for their form).
  /// </summary>
  public partial class CSaGPItemSchedule
  {
    /// <summary>The period the schedule works in: "(1.1.2025~31.12.2025)"; "" = always.</summary>
    public string EffectivePeriod
    {
      get { return Get("EffectivePeriod"); }
      set { Set("EffectivePeriod", value); }
    }

    /// <summary>The switching times Monday..Sunday: "((08:00=1,17:00=NULL),(),(),(),(),(),())||W".</summary>
    public string WeeklySchedule
    {
      get { return Get("WeeklySchedule"); }
      set { Set("WeeklySchedule", value); }
    }

    /// <summary>The exceptions (days, switching times, priority): "(DATE,24.12.*,(00:00=0),1)||W"; "()||W" = none.</summary>
    public string ExceptionSchedule
    {
      get { return Get("ExceptionSchedule"); }
      set { Set("ExceptionSchedule", value); }
    }
  }
}
