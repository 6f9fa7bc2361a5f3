/*
 * Builds a hardware test plant, fills it with rows written straight into its configuration tables,
 * then saves it and loads it back, so callers get the plant as read back from the stored file. Neu
 * starts from HwPlant.Neu, sets project information and channel names, and adds signals and
 * parameters through Signal and Parameter. Both of those go through Row, which reserves an ID of
 * the right kind and writes the row. BACnet links an already written data point to a new BACnet
 * row, and schedules and calendars are written with Row directly. Every row must exist before the
 * save, and p.Anlage is replaced by the reloaded plant at the end.
 */
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace GrafPro.Tests
{
  /// <summary>
  /// The plant of the PDF lists: the hardware plant (HwPlant: controller, I/O module, Modbus
  /// meter, TA, Pumpe, Sollwert) with more of each kind, made through 001's tables: named channels,
  /// project information, analog/binary/multi-state signals and parameters of Plan1 (and an analog list parameter), BACnet objects
  /// of signals and parameters, two schedules and two calendars; saved and loaded again.
  /// </summary>
  internal static class PdfPlant
  {
    /// <summary>
    /// Reserves the next free ID of the given kind, writes it as hex into the table's ID field,
    /// adds the name/value pairs from werte and writes one row, returning the ID so callers can
    /// link to it. A later pair with the same name overwrites an earlier one, including the ID
    /// field.
    /// </summary>
    private static uint Row(HwPlant p, CSaGProTabelle tab, IDKenner kenner, params string[] werte)
    {
      uint uiId = p.Anlage.GetNextFreeID(kenner);
      Dictionary<string, string> row = new Dictionary<string, string> { { tab.IdFeld, GpConvert.ToHex(uiId) } };
      // Pairs are read as werte[i]=werte[i + 1]; with five entries i takes only 0 and 2, because 4
      // + 1 < 5 is false, so a lone trailing name is dropped.
      for (int i = 0; i + 1 < werte.Length; i += 2)
        row[werte[i]] = werte[i + 1];
      tab.WriteRow(row);
      return uiId;
    }

    /// <summary>
    /// Writes a Plan1 signal whose ID kind is derived from the BACnet type parsed from
    /// strEigenschaften, so the properties XML also decides which ID range the signal draws from.
    /// </summary>
    private static uint Signal(HwPlant p, string strName, string strKommentar, string strEigenschaften)
    {
      IDKenner k = CSaGProDatenpunkte.KennerFromTyp(new Ixririo_BACnetXmlAtt(strEigenschaften).GetBACnetTyp());
      return Row(p, p.Anlage.FbCfg.SIG, k, "name", strName, "idPM", GpConvert.ToHex(HwPlant.ID_PLAN), "Kommentar", strKommentar, "Eigenschaften", strEigenschaften);
    }

    /// <summary>
    /// Writes a parameter the same way, then connects it in Plan1 to input 2 of block p.IdFbAe with
    /// sequence 1, through a row in the parameter connection table.
    /// </summary>
    private static uint Parameter(HwPlant p, string strName, string strKommentar, string strEigenschaften, string strWert)
    {
      IDKenner k = CSaGProParameter.KennerFromTyp(new Ixririo_BACnetXmlAtt(strEigenschaften).GetBACnetTyp());
      uint uiId = Row(p, p.Anlage.FbCfg.PARA, k, "name", strName, "Kommentar", strKommentar, "Eigenschaften", strEigenschaften, "Wert", strWert);
      // The connection row is keyed by the parameter's own ID, so it can only be written after Row
      // has returned that ID.
      new CSaGProParaVerbindungen(p.Anlage.TurboDS).WriteRow(new Dictionary<string, string> {
        { "id", GpConvert.ToHex(uiId) }, { "Sequence", "1" }, { "idPM", GpConvert.ToHex(HwPlant.ID_PLAN) },
        { "idFB", GpConvert.ToHex(p.IdFbAe) }, { "EA", "2" } });
      return uiId;
    }

    /// <summary>The BACnet object of a data point (the data point names it, as the program links them).</summary>
    private static void BACnet(HwPlant p, CSaGPItemDP dp, IDKenner kenner, string strName, string strBeschreibung, uint uiDevice)
    {
      // The new BACnet row points back at the data point through idGPro, and the data point gets
      // the row's ID in IdBACnet, so the link is set in both directions; the device number is
      // written in decimal, not hex like the IDs.
      dp.IdBACnet = Row(p, p.Anlage.FbCfg.BACnet, kenner, "idGPro", GpConvert.ToHex(dp.Id), "idDevice", uiDevice.ToString(), "Station", "1",
                        "Typ", "0", "ObjectName", strName, "ObjectDescription", strBeschreibung);
    }

    /// <summary>
    /// The returned HwPlant holds the reloaded Anlage, not the one the rows were written to.
    /// </summary>
    public static HwPlant Neu(string strName)
    {
      HwPlant p = HwPlant.Neu(strName);

      // Project information is read from Globals, not from p; the cast throws InvalidCastException
      // if it is not a SaProjektInfo.
      SaProjektInfo info = (SaProjektInfo)Globals.ProjektInfo;
      info.SetEigenschaft("Hersteller", "Musterfirma");
      info.SetEigenschaft("Kunde", "Stadtwerke Nord");
      info.SetEigenschaft("Projekt", "Heizzentrale");
      info.SetEigenschaft("Komm_nr", "K-4711");
      info.SetEigenschaft("Bearbeiter", "Tester");
      // Channels of the controller (Zg) and the I/O module (Io) are looked up by their number as a
      // string; each device's hardware configuration is then written by the two SaveSingleHwCfg
      // calls.
      p.Zg.EaListe["1"].Eigenname = "Aussenfuehler";
      p.Zg.EaListe["1"].Kommentar = "Nordseite";
      p.Zg.EaListe["6"].Eigenname = "Kesselfreigabe";
      p.Io.EaListe["4"].Eigenname = "Anlagendruck";
      p.Anlage.HwCfg.SaveSingleHwCfg(p.Zg);
      p.Anlage.HwCfg.SaveSingleHwCfg(p.Io);

      // Only the IDs needed later are kept: Vorlauf, Heizgrenze and Freigabe get BACnet objects
      // below, while the other signals and parameters exist only as rows.
      uint uiVorlauf = Signal(p, "Vorlauf", "Vorlauftemperatur", "<ANALOG_VALUE Units=\"°C\" Arch=\"1\" Export=\"1\" />");
      Signal(p, "Brenner", "Brenner Stoerung", "<BINARY_VALUE Alarm_Value_Enable=\"1\" />");
      Signal(p, "Betriebsart", "Betriebsart Kessel", "<MULTISTATE_VALUE Number_Of_States=\"3\" />");
      Signal(p, "Lueftungsstufe", "Stufe Lueftung", "<MULTISTATE_VALUE Number_Of_States=\"4\" />");
      uint uiHeizgrenze = Parameter(p, "Heizgrenze", "Sommer ab", "<ANALOG_VALUE Units=\"°C\" Min_Pres_Value=\"10\" Max_Pres_Value=\"25\" />", "18.5");
      uint uiFreigabe = Parameter(p, "Freigabe", "Anlage frei", "<BINARY_VALUE />", "1");
      Parameter(p, "Sommerbetrieb", "Nur Warmwasser", "<BINARY_VALUE />", "0");
      Parameter(p, "Nachtmodus", "Absenkung", "<MULTISTATE_VALUE Number_Of_States=\"3\" />", "2");
      Parameter(p, "Kesselfolge", "Fuehrungskessel", "<MULTISTATE_VALUE Number_Of_States=\"2\" />", "1");
      // a list parameter (analog, two entries)
      uint uiKennlinie = Parameter(p, "Kennlinie", "Heizkurve", "<ANALOG_LIST item=\"2\" Units=\"°C\" />", "");
      // Each list entry is a row keyed by the list parameter's ID, with Nr 1 and 2 and an item ID
      // of its own kind. Wert is 20.5 for the first entry and 31.25 for the second, while the
      // parameter row itself has an empty value.
      for (int i = 1; i <= 2; i++)
        new CSaGProParaFeld(p.Anlage.TurboDS).WriteRow(new Dictionary<string, string> { { "id", GpConvert.ToHex(uiKennlinie) },
          { "Nr", i.ToString() }, { "idItem", GpConvert.ToHex(p.Anlage.GetNextFreeID(IDKenner.ListenParameterItem)) },
          { "Text", "Punkt" + i }, { "Eigenschaften", "" }, { "Wert", i == 1 ? "20.5" : "31.25" } });
      // SIG is indexed through an int cast while PARA takes the uint ID. The last argument is the
      // device number written into each BACnet row: 2, 1 and 3.
      BACnet(p, p.Anlage.FbCfg.SIG[(int)uiVorlauf], IDKenner.ANA_VAL, "AV_Vorlauf", "Vorlauf Heizkreis", 2);
      BACnet(p, p.Anlage.FbCfg.PARA[uiHeizgrenze], IDKenner.ANA_VAL, "AV_Heizgrenze", "Heizgrenze Sommer", 1);
      BACnet(p, p.Anlage.FbCfg.PARA[uiFreigabe], IDKenner.BIN_VAL, "BV_Freigabe", "Freigabe Anlage", 3);

      // The weekly schedule holds seven parenthesized day lists: the first two and the sixth have
      // time=value entries and the rest are empty. The reference list points at the TA block with
      // property number 85.
      Row(p, p.Anlage.FbCfg.Schedule, IDKenner.SCHEDULE, "name", "ZP_Heizung", "Kommentar", "Heizzeiten", "Station", "1",
          "EffectivePeriod", "(1.1.2025~31.12.2025)",
          "WeeklySchedule", "((06:00=1,22:00=NULL),(06:00=1,22:00=NULL),(),(),(),(08:15=1,12:30=NULL),())||W",
          "ExceptionSchedule", "(DATE,24.12.*,(00:00=0,23:59=NULL),1~RANGE,1.8.2025,15.8.2025,(07:00=Urlaub,18:00=NULL),5)||W",
          "ListOfObjectPropertyReferences", "((" + GpConvert.ToHex(p.IdTA) + ",85))");
      // The second schedule has an empty effective period and an empty reference list, so the
      // plant holds both a filled and an empty form of these fields.
      Row(p, p.Anlage.FbCfg.Schedule, IDKenner.SCHEDULE, "name", "ZP_Lueftung", "Kommentar", "Lueftungszeiten", "Station", "1",
          "EffectivePeriod", "", "WeeklySchedule", "((07:45=1,16:00=NULL),(),(),(),(),(),())||W",
          "ExceptionSchedule", "(WEEK,5,1,1,(09:00=1,17:00=NULL))||W", "ListOfObjectPropertyReferences", "()||W");
      // DateList entries are separated by ~; the first calendar has three DATE entries, the second
      // a RANGE and a WEEK entry.
      Row(p, p.Anlage.FbCfg.Calendar, IDKenner.CALENDAR, "name", "Feiertage", "Kommentar", "Gesetzliche Feiertage", "Station", "1",
          "DateList", "(DATE,1.1.*~DATE,25.12.*~DATE,26.12.*)||W");
      Row(p, p.Anlage.FbCfg.Calendar, IDKenner.CALENDAR, "name", "Betriebsurlaub", "Kommentar", "Werksferien", "Station", "1",
          "DateList", "(RANGE,3.8.2026,14.8.2026~WEEK,12,6,5)||W");

      // The file name is kept before RemoveProjekt drops the project and LoadProjekt reads it back
      // from that file, so the plant comes back from what SaveToDB stored.
      string strFile = p.Anlage.XMLBasisFileName;
      p.Anlage.SaveToDB();
      Daten.RemoveProjekt(p.Anlage.Name);
      p.Anlage = Daten.LoadProjekt(null, strFile, false);
      // The static table update and the Modbus slave tables run only after the reload, so they are
      // built from the loaded plant.
      HwInfo.UpdateTables();
      // the controller's Modbus slave registers, as the loaded plant has them
      new HwInfo().InitModbusSlaveTables();
      return p;
    }
  }
}
