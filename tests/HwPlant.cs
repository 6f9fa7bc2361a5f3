/*
 * Builds a plant for the hardware tests. Neu copies the database template to the file Plants.Datei
 * names and loads it. It then edits the controller, adds devices through AddGeraet, and writes
 * signal, parameter, connection and BACnet rows through AddRow. Finally it saves, drops the
 * project from Daten and loads the file again, so the returned plant holds only what was written.
 * The ID fields keep what was created and serve as keys into the reloaded plant. Close removes the
 * project from Daten again.
 */
using System.Collections.Generic;
using System.IO;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.WmBibliothek;

namespace GrafPro.Tests
{
  /// <summary>
  /// A plant for the hardware jobs, made as the program makes one: the template copied and loaded,
  /// then an I/O module (EA 8, logical address 1) and a Modbus meter (slave 5, registers 1, 2, 4)
  /// put at the template's controller (station 1, 127.0.0.1, Modbus RTU slave), data points and a
  /// parameter of the plan Plan1 (analog TA and binary Pumpe offered as Modbus slave registers
  /// 40001 and 1, parameter Sollwert at 40010), a BACnet object of TA; saved and loaded again.
  /// Two channels of the I/O module are assigned to function blocks.
  /// </summary>
  internal class HwPlant
  {
    /// <summary>
    /// These fixed IDs of the template are used as parents: ID_AS for every added device, ID_ZG for
    /// the controller Zg reads, and ID_PLAN for the signals and the connection row.
    /// </summary>
    public const uint ID_AS = 0x34000001;
    public const uint ID_ZG = 0x34000002;
    public const uint ID_PLAN = 0x80000002;

    public Anlage Anlage;
    /// <summary>
    /// These IDs are filled in by Neu and stay valid as keys after the reload.
    /// </summary>
    public uint IdIo, IdModbus, IdTA, IdPumpe, IdSollwert, IdBACnetTA, IdFbAe, IdFbBa;

    /// <summary>
    /// These properties look up the device on every call, so they follow Anlage after the reload; a
    /// cast throws if the device has another type.
    /// </summary>
    public XML_Zentralgeraet Zg { get { return (XML_Zentralgeraet)Anlage.HwCfg.Geraete[ID_ZG].Geraet; } }
    public XML_Geraet Io { get { return Anlage.HwCfg.Geraete[IdIo].Geraet; } }
    public XML_ModbusGeraet Modbus { get { return (XML_ModbusGeraet)Anlage.HwCfg.Geraete[IdModbus].Geraet; } }

    private HwGeraeteItem AddGeraet(string strIdBibl, string strName)
    {
      // The library entry is cloned, so changes to the plant's device do not reach the library.
      XML_Geraet vorlage = Daten.HwLibrary.Find(strIdBibl);
      uint uiId = Anlage.GetNextFreeID(IDKenner.DEVICE);
      HwGeraeteItem item = new HwGeraeteItem(uiId, strName);
      item.IdBibl = vorlage.IdBibl;
      item.NameBibl = vorlage.NameBibl;
      item.ID_Plan = (int)ID_AS;
      item.extDaten = GpConvert.ToHex(ID_AS);
      item.Geraet = vorlage.Clone();
      item.Geraet.IdGeraet = uiId;
      item.Geraet.IdAS = ID_AS;
      // Each channel of the clone is pointed at the clone and given a new EA ID of this plant.
      foreach (XML_EA ea in item.Geraet.EaListe)
      {
        ea.Parent = item.Geraet;
        ea.SetPIO(Anlage.GetNextFreeID(IDKenner.EA));
      }
      Anlage.HwCfg.Geraete.AddItem(item);
      return item;
    }

    /// <summary>
    /// werte holds name/value pairs; a lone last element is ignored because of the i + 1 check. The
    /// ID field is set first, so a pair with the same field name would overwrite it.
    /// </summary>
    private uint AddRow(IXRIRIO.GrafPro.Bibliothek.CSaGProTabelle tab, IDKenner kenner, params string[] werte)
    {
      uint uiId = Anlage.GetNextFreeID(kenner);
      Dictionary<string, string> row = new Dictionary<string, string> { { tab.IdFeld, GpConvert.ToHex(uiId) } };
      for (int i = 0; i + 1 < werte.Length; i += 2)
        row[werte[i]] = werte[i + 1];
      tab.WriteRow(row);
      return uiId;
    }

    public static HwPlant Neu(string strName)
    {
      HwPlant p = new HwPlant();
      string strFile = Plants.Datei(strName);
      // The copy overwrites an existing file, so a rerun with the same name starts from the
      // template again.
      File.Copy(DriveUtil.DbVorlageNameXML(), strFile, true);
      p.Anlage = Daten.LoadProjekt(null, strFile, false, true);

      // the controller: Modbus RTU slave (interface 3), I/O address 1
      p.Zg.Eigenschaften.SetValue("Schnittstelle3", "2");
      p.Zg.io_addr = "1";

      XML_Geraet io = p.AddGeraet("0002", "EA 8").Geraet;
      p.IdIo = io.IdGeraet;
      io.io_addr = "2";
      // The two block IDs are only reserved and tied to channels 4 and 5 of the I/O module; no
      // block rows are written for them.
      p.IdFbAe = p.Anlage.GetNextFreeID(IDKenner.FUNKTIONSBAUSTEIN);
      p.IdFbBa = p.Anlage.GetNextFreeID(IDKenner.FUNKTIONSBAUSTEIN);
      io.EaListe["4"].FB = p.IdFbAe;
      io.EaListe["5"].FB = p.IdFbBa;

      XML_ModbusGeraet mb = (XML_ModbusGeraet)p.AddGeraet("0003", "Modbus Zaehler").Geraet;
      p.IdModbus = mb.IdGeraet;
      mb.StationsNr = "5";
      foreach (uint uiReg in new uint[] { 1, 2, 4 })
        SaHwTabUtils.AddModbusReg(mb, uiReg);

      CSaGProDatenpunkteSig sig = new CSaGProDatenpunkteSig(p);
      // The BACnet ID is reserved first, so it can go into TA's idBACnet field and later into the
      // BACnet row that links back to TA.
      p.IdBACnetTA = p.Anlage.GetNextFreeID(IDKenner.ANA_VAL);
      p.IdTA = sig.Add(IDKenner.KENNER_ASTERMINAL, "TA", "Aussentemperatur",
        "<ANALOG_VALUE Units=\"°C\" Min_Pres_Value=\"-40\" Max_Pres_Value=\"60\" Limit_Enable=\"1\" ModbusSlave=\"1\" ModbusReg=\"40001\" />",
        "idBACnet", GpConvert.ToHex(p.IdBACnetTA));
      p.IdPumpe = sig.Add(IDKenner.KENNER_DIG_TERMINAL, "Pumpe", "Pumpe Heizkreis",
        "<BINARY_VALUE Alarm_Value_Enable=\"1\" Alarm_Value=\"1\" ModbusSlave=\"1\" ModbusReg=\"1\" />");
      p.IdSollwert = p.AddRow(p.Anlage.FbCfg.PARA, IDKenner.KENNER_ANALOG_CONST, "name", "Sollwert", "Kommentar", "Vorlaufsollwert",
        "Eigenschaften", "<ANALOG_VALUE Units=\"°C\" ModbusSlave=\"1\" ModbusReg=\"40010\" />");
      // This row connects the parameter Sollwert to input 1 of block IdFbAe in Plan1.
      new IXRIRIO.GrafPro.Datentypen.CSaGProParaVerbindungen(p.Anlage.TurboDS).WriteRow(new Dictionary<string, string> {
        { "id", GpConvert.ToHex(p.IdSollwert) }, { "Sequence", "1" }, { "idPM", GpConvert.ToHex(ID_PLAN) },
        { "idFB", GpConvert.ToHex(p.IdFbAe) }, { "EA", "1" } });
      p.Anlage.FbCfg.BACnet.WriteRow(new Dictionary<string, string> { { "idBACnet", GpConvert.ToHex(p.IdBACnetTA) },
        { "idGPro", GpConvert.ToHex(p.IdTA) }, { "Station", "1" }, { "Typ", "0" }, { "ObjectName", "TA" } });

      // Both the Modbus data and the database are saved before the project is dropped and loaded
      // again, so the reload sees every row written above.
      p.Anlage.HwCfg.SaveModbus();
      p.Anlage.SaveToDB();
      Daten.RemoveProjekt(p.Anlage.Name);
      p.Anlage = Daten.LoadProjekt(null, strFile, false);
      HwInfo.UpdateTables();
      return p;
    }

    /// <summary>Signals of the plan Plan1.</summary>
    private class CSaGProDatenpunkteSig
    {
      private HwPlant m_p;
      public CSaGProDatenpunkteSig(HwPlant p) { m_p = p; }

      /// <summary>
      /// Adds the name, the plan ID, the comment and the properties as pairs, followed by the extra
      /// pairs, then writes the row to the SIG table.
      /// </summary>
      public uint Add(IDKenner kenner, string strName, string strKommentar, string strEigenschaften, params string[] werte)
      {
        List<string> list = new List<string> { "name", strName, "idPM", GpConvert.ToHex(ID_PLAN), "Kommentar", strKommentar, "Eigenschaften", strEigenschaften };
        list.AddRange(werte);
        return m_p.AddRow(m_p.Anlage.FbCfg.SIG, kenner, list.ToArray());
      }
    }

    public void Close()
    {
      // Only the open project is removed; the plant file is left on disk.
      Daten.RemoveProjekt(Anlage.Name);
    }
  }
}
