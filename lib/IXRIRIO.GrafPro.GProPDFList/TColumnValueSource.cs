namespace IXRIRIO.GrafPro.GProPDFList
{
  /// <summary>
  /// What the cells of a parameter or signal list column show (the "Wert" of a column in the
  /// list settings).
  /// </summary>
  public enum TColumnValueSource
  {
    none,
    name,
    iD,
    comment,
    wert,
    unit,
    minValueLimit,
    maxValueLimit,
    export,
    archivieren,
    zeitarchivierungszyklus,
    bacnet,
    ersatztext0,
    ersatztext1,
    ersatztexte,
    grenzwertunten,
    grenzwertOben,
    ueberwachung,
    meldegrenze,
    archivierungBeiAEnderung,
    aenderungsbetrag,
    anzeigeanfang,
    anzeigende
  }
}
