namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// What a message of the program's messenger is about.
  /// </summary>
  public enum EventHint
  {
    None = 0,
    ProjektIsLoaded,
    ProjektGeladen,
    ProjektInfoChanged,
    FileSaveBegin,
    AfterSaveDatabase,
    SymbolSaved,
    ResetSymtabModified,
    ChangeBACnet,
    BACnetObjChanged,
    REDRAW_BACNET_ONLY,
    ModbusProLibLoaded,
    BeforeDeleteHwTreeItem,
    DeleteHwZuordnung,
    SetGrafProLabelProgress,
    ClearGrafProLabelProgress,
    LoadFromDatabaseRunning,
    /// <summary>BACnet values of the plant were taken over from a controller.</summary>
    BACnetIdDataUpdated,
    /// <summary>The reference list of a schedule changed (Daten: the schedule).</summary>
    BACnetReferenceListChanged,
    /// <summary>The communication state of a station changed (Daten: the station number).</summary>
    StatusChange = 1290,
    BezugParameterWechseln = 1303,
    BezugParameterWechselnBaugruppen = 1304,
    /// <summary>Another plant was loaded.</summary>
    Fremdprojekt = 1500,
    /// <summary>No plant is loaded any more.</summary>
    NoProjekt = 1504,
    /// <summary>The configuration of a controller changed (Daten: its station number).</summary>
    CpuConfig = 1505,
  }
}
