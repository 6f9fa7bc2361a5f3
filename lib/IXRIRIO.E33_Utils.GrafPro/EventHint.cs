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
  }
}
