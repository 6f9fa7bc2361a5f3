/*
 * Builds the plant the export tests work on, then saves it and loads it again. Neu starts from
 * HwPlant.Neu and adds two library blocks to Plan1. It then adds signals, parameters and a
 * schedule as table rows, each with the plant's next free ID of its kind, plus BACnet object rows
 * for the controller and three of the items, and a process view. The IDs are kept in the static
 * fields for the tests. The reload at the end means the tests see only what was written to the
 * file.
 */
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.XmlFB;
using SaInterface;

namespace GrafPro.Tests
{
  /// <summary>
  /// The plant of the exports: the hardware plant (HwPlant: controller station 1 at 127.0.0.1 as
  /// Modbus slave, TA, Pumpe, Sollwert) with signals and parameters of Plan1 of the kinds the
  /// program gives them (CSaGProDatenpunkte/CSaGProParameter.KennerFromTyp), offered for export and
  /// as Modbus slave registers, their BACnet objects, the controller's BACnet device object and a
  /// schedule of station 1 as Modbus slave time programme; saved and loaded again.
  /// </summary>
  internal static class ExportPlant
  {
    /// <summary>
    /// Set anew by each call of Neu, so they describe the plant built last. IdBACnetVorlauf is the
    /// ID of the BACnet object row of Vorlauf, not of the signal.
    /// </summary>
    public static uint IdVorlauf, IdStoerung, IdStufe, IdHeizgrenze, IdFreigabe, IdZp, IdBACnetVorlauf;

    /// <summary>
    /// Writes one row into tab: its ID field gets a fresh ID of kenner in hex, and werte supplies
    /// the other fields as name/value pairs. ("name","Vorlauf","Kommentar","x") gives two fields; a
    /// trailing name without a value is skipped by the i + 1 &lt; Length test.
    /// </summary>
    private static uint Row(HwPlant p, CSaGProTabelle tab, IDKenner kenner, params string[] werte)
    {
      uint uiId = p.Anlage.GetNextFreeID(kenner);
      Dictionary<string, string> row = new Dictionary<string, string> { { tab.IdFeld, GpConvert.ToHex(uiId) } };
      for (int i = 0; i + 1 < werte.Length; i += 2)
        row[werte[i]] = werte[i + 1];
      tab.WriteRow(row);
      return uiId;
    }

    /// <summary>A block of the library in Plan1.</summary>
    private static uint Fb(HwPlant p, int iIdBib, int iPrio)
    {
      // The library object at index iIdBib serves as the template; "as" gives null if it is not an
      // IBausteineFBcfg. The unchecked cast lets a plan ID above int.MaxValue become a negative
      // int instead of failing.
      CSaGPItemFunktionsbaustein src = new CSaGPItemFunktionsbaustein(null, Daten.FBCfgObjekte[iIdBib] as IBausteineFBcfg, 0, "", 0, 1, iPrio, "", "", "", "", false);
      return (uint)p.Anlage.FbCfg.FB.CreateNewItemInPlan(unchecked((int)HwPlant.ID_PLAN), src).ID;
    }

    /// <summary>A signal of Plan1 set by output iAus of the block.</summary>
    private static uint Signal(HwPlant p, uint uiFb, int iAus, string strName, string strKommentar, string strEigenschaften)
    {
      // The ID kind comes from the BACnet type declared in the property text.
      IDKenner k = CSaGProDatenpunkte.KennerFromTyp(new Ixririo_BACnetXmlAtt(strEigenschaften).GetBACnetTyp());
      uint uiId = Row(p, p.Anlage.FbCfg.SIG, k, "name", strName, "idPM", GpConvert.ToHex(HwPlant.ID_PLAN), "Kommentar", strKommentar, "Eigenschaften", strEigenschaften);
      // Connects output iAus of block uiFb to the new signal in the same plan; the unchecked casts
      // keep IDs above int.MaxValue as their bit pattern.
      p.Anlage.FbCfg.SIG.SetVerbindung(new CSaGPItemVerbindung(null, (int)uiId, 1, unchecked((int)HwPlant.ID_PLAN), (int)uiFb, iAus, unchecked((int)HwPlant.ID_PLAN), 0, 0, ""));
      return uiId;
    }

    /// <summary>A parameter at input iEin of the block.</summary>
    private static uint Parameter(HwPlant p, uint uiFb, int iEin, string strName, string strKommentar, string strEigenschaften, string strWert)
    {
      IDKenner k = CSaGProParameter.KennerFromTyp(new Ixririo_BACnetXmlAtt(strEigenschaften).GetBACnetTyp());
      uint uiId = Row(p, p.Anlage.FbCfg.PARA, k, "name", strName, "Kommentar", strKommentar, "Eigenschaften", strEigenschaften, "Wert", strWert);
      // The parameter is joined to input iEin of the block; its value is kept as text in the Wert
      // field.
      p.Anlage.FbCfg.PARA.SetConnection(new CSaGPItemParameterConnection(null, uiId, 1, HwPlant.ID_PLAN, uiFb, iEin, "", ""));
      return uiId;
    }

    private static uint BACnet(HwPlant p, uint uiIdGPro, IDKenner kenner, string strName, InterfaceType typ)
    {
      // Every BACnet object is placed on device 1 of station 1; Typ holds the numeric value of the
      // InterfaceType.
      return Row(p, p.Anlage.FbCfg.BACnet, kenner, "idGPro", GpConvert.ToHex(uiIdGPro), "idDevice", "1", "Station", "1",
          "Typ", ((int)typ).ToString(), "ObjectName", strName);
    }

    public static HwPlant Neu(string strName)
    {
      // The project is marked as a BACnet project before any BACnet row is written.
      HwPlant p = HwPlant.Neu(strName);
      ((IXRIRIO.GrafPro.WmBibliothek.SaProjektInfo)Globals.ProjektInfo).SetEigenschaft("BACnetProjekt", "1");
      // Library blocks 120 and 130 with priorities 1 and 2. Vorlauf, Stufe and Heizgrenze hang on
      // the first block; Stoerung and Freigabe on the second.
      uint uiMw = Fb(p, 120, 1), uiBm = Fb(p, 130, 2);
      IdVorlauf = Signal(p, uiMw, 1, "Vorlauf", "Vorlauftemperatur", "<ANALOG_VALUE Units=\"°C\" Min_Pres_Value=\"-20\" Max_Pres_Value=\"120\" " +
        "Export=\"1\" Arch=\"1\" ArchGLT=\"1\" Limit_Enable=\"1\" Low_Limit=\"10\" High_Limit=\"90\" ModbusSlave=\"1\" ModbusReg=\"40020\" />");
      IdStoerung = Signal(p, uiBm, 1, "Stoerung", "Brenner Stoerung", "<BINARY_VALUE txt0=\"OK\" txt1=\"Stoerung\" Export=\"1\" Arch=\"1\" " +
        "Alarm_Value_Enable=\"1\" Alarm_Value=\"1\" ModbusSlave=\"1\" ModbusReg=\"10\" />");
      IdStufe = Signal(p, uiMw, 2, "Stufe", "Lueftungsstufe", "<MULTISTATE_VALUE states=\"3\" txt0=\"Aus\" txt1=\"Stufe 1\" txt2=\"Stufe 2\" " +
        "Export=\"1\" ModbusSlave=\"1\" ModbusReg=\"40030\" ModbusUseRegCL=\"0\" />");
      IdHeizgrenze = Parameter(p, uiMw, 2, "Heizgrenze", "Sommer ab", "<ANALOG_VALUE Units=\"°C\" Min_Pres_Value=\"10\" Max_Pres_Value=\"25\" " +
        "Export=\"1\" ModbusSlave=\"1\" ModbusReg=\"40040\" />", "18.5");
      IdFreigabe = Parameter(p, uiBm, 2, "Freigabe", "Anlage frei", "<BINARY_VALUE txt0=\"Aus\" txt1=\"Ein\" Export=\"1\" ModbusSlave=\"1\" ModbusReg=\"11\" />", "1");
      // The schedule is a plain row with no connection to a block, on station 1 with Modbus slave
      // register 1.
      IdZp = Row(p, p.Anlage.FbCfg.Schedule, IDKenner.Schedule, "name", "ZP_Heizung", "Kommentar", "Heizzeiten", "Station", "1",
        "Eigenschaften", "<SCHEDULE ModbusSlave=\"1\" ModbusReg=\"1\" />", "WeeklySchedule", "((06:00=1,22:00=NULL),(),(),(),(),(),())||W");
      // The controller is made a BACnet device with its own object row. Its hardware configuration
      // is then saved on its own, before the plant as a whole is saved.
      p.Zg.BACnetDevice = true;
      p.Zg.BACnetID = BACnet(p, HwPlant.ID_ZG, IDKenner.DEVICE, "Zentrale", InterfaceType.Device);
      p.Anlage.HwCfg.SaveSingleHwCfg(p.Zg);
      // Only Vorlauf, Stoerung and Heizgrenze get BACnet objects, whose row IDs go into the items'
      // IdBACnet; Stufe, Freigabe and the schedule get none.
      p.Anlage.FbCfg.SIG[(int)IdVorlauf].IdBACnet = IdBACnetVorlauf = BACnet(p, IdVorlauf, IDKenner.ANA_VAL, "AV_Vorlauf", InterfaceType.DataPoint);
      p.Anlage.FbCfg.SIG[(int)IdStoerung].IdBACnet = BACnet(p, IdStoerung, IDKenner.BIN_VAL, "BV_Stoerung", InterfaceType.DataPoint);
      p.Anlage.FbCfg.PARA[IdHeizgrenze].IdBACnet = BACnet(p, IdHeizgrenze, IDKenner.ANA_VAL, "AV_Heizgrenze", InterfaceType.DataPoint);

      // the process view: a page "Heizung" with Vorlauf and Stoerung, a node "Lueftung" with a page "Stufen" with Stufe
      Row(p, p.Anlage.VISUAL_ENUM, IDKenner.Kenner_CSaGPFbVisualization, "name", "Prozessansicht", "IdentGuid", "V1", "KonfigurationsGuid", "K1",
        "Hierachie", "[{\"DatenBlattGUID\":\"D1\"},{\"DatenBlattGUID\":\"D2\",\"SubHierarchie\":[{\"DatenBlattGUID\":\"D3\"}]}]");
      // Each data sheet row links one sheet GUID of configuration K1, as nested in Hierachie above
      // (D3 under D2), to its page name. It lists data point IDs by index, written into the JSON
      // as decimal numbers; D2, the node, lists none.
      CSaGProVisuDaten daten = new CSaGProVisuDaten(p.Anlage.TurboDS);
      Row(p, daten, IDKenner.VisuObjektGrafik, "KonfigurationsGuid", "K1", "DatenBlattGuid", "D1", "NamePlan", "Heizung", "IdGrafik", "0",
        "VisuCfgValue", "[{\"Index\":1,\"ID\":" + IdVorlauf + "},{\"Index\":2,\"ID\":" + IdStoerung + "}]");
      Row(p, daten, IDKenner.VisuObjektGrafik, "KonfigurationsGuid", "K1", "DatenBlattGuid", "D2", "NamePlan", "Lueftung", "IdGrafik", "0", "VisuCfgValue", "");
      Row(p, daten, IDKenner.VisuObjektGrafik, "KonfigurationsGuid", "K1", "DatenBlattGuid", "D3", "NamePlan", "Stufen", "IdGrafik", "0",
        "VisuCfgValue", "[{\"Index\":1,\"ID\":" + IdStufe + "}]");

      // The file name is taken before the plant is removed. After the reload p.Anlage is a new
      // object, so a reference to the old plant is no longer the plant in work.
      string strFile = p.Anlage.XMLBasisFileName;
      p.Anlage.SaveToDB();
      Daten.RemoveProjekt(p.Anlage.Name);
      p.Anlage = Daten.LoadProjekt(null, strFile, false);
      HwInfo.UpdateTables();
      return p;
    }
  }
}
