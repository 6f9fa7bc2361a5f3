/*
 * Holds the column names of each plant table, one static class per table, in a fixed order. A
 * name's position in its array is its column index, so in HARDWARE_EA "Options" is column 11.
 */
namespace IXRIRIO.GrafPro.Bibliothek.DATABASE
{
  // The column lists of the plant tables (column order = order in the file and in getRowCopy).

  public static class PROJEKTINFO
  {
    public static readonly string[] FLD_LISTE = { "Name", "Bezeichnung", "Wert", "Typ", "Format", "Change" };
  }

  public static class HARDWAREMODELLDATEN
  {
    /// <summary>
    /// idHW is the first column here and in HARDWAREGERAETE, HARDWARE_EA and MODBUS_DPKT.
    /// </summary>
    public static readonly string[] FLD_LISTE = { "idHW", "nameKnoten", "typeKnoten", "idOrt", "Kommentar", "extDaten", "Pfad" };
  }

  public static class HARDWAREGERAETE
  {
    public static readonly string[] FLD_LISTE = { "idHW", "nameHW", "idPlan", "idBibl", "nameBibl", "nrVersion", "obauPlan", "extDaten", "Options", "Options2" };
  }

  public static class HARDWARE_EA
  {
    /// <summary>
    /// Inserting a name in the middle shifts the index of every name after it, for example PwMin
    /// away from 12.
    /// </summary>
    public static readonly string[] FLD_LISTE = { "idHW", "EANr", "Wert", "Typ", "StrTyp", "Change", "MbMin", "MbMax", "Dim", "idPIO", "idFB", "Options", "PwMin", "PwMax" };
  }

  public static class MODBUS_DPKT
  {
    public static readonly string[] FLD_LISTE = { "idHW", "idDpkt", "Register", "idLink", "Options" };
  }

  public static class INFO_OBJEKTE
  {
    public static readonly string[] FLD_LISTE = { "idObj", "nameObj", "idPM", "obauPlan", "Text" };
  }

  public static class DATENPUNKTLISTE
  {
    public static readonly string[] FLD_LISTE = { "DpktID" };
  }

  public static class ERSATZTEXTVORLAGE
  {
    public static readonly string[] FLD_LISTE = { "ID", "Wert", "Ersatztext" };
  }

  public static class ERSATZTEXTVORLAGE_EXT
  {
    public static readonly string[] FLD_LISTE = { "ident", "text" };
  }

  public static class DIMENSIONVORLAGE
  {
    public static readonly string[] FLD_LISTE = { "ID", "Text", "Specification" };
  }
}
