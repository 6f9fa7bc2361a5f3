/*
 * Each test builds its own plant under a distinct name with HwPlant.Neu, runs hardware queries or
 * edits against it, and closes it in a finally block so the next test starts from a fresh plant.
 * Most queries go through static HwInfo members, which every test shares. The tests therefore sit
 * in the "Anlage" xUnit collection, whose tests run one at a time. Tests that change the plant
 * check the outcome twice: through HwInfo, and by reading the raw TurboDS tables or the files
 * written. The FTP test runs both transfers on a task with a time limit, so a transfer that hangs
 * fails the test instead of blocking it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GProHwUtils.UploadViaFtp.Helper;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.HwUtils.UploadViaFtp;
using IXRIRIO.GrafPro.WmBibliothek;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// The jobs part 003 serves, on a plant made from the template with a controller, an I/O module
  /// and a Modbus meter (see HwPlant): hardware lookups, Modbus slave registers and their profile,
  /// Modbus master links, the hardware sections of the symbol table, the address profile, the
  /// export objects, and an upload and a download by FTP (vsftpd started by the test).
  /// </summary>
  [Collection("Anlage")]
  public class HwUtilsTests
  {
    [Fact]
    public void HardwareLookupsFindStationsDevicesAndChannels()
    {
      // The plant is created before the try block so that the finally block always has a plant to
      // close, even when an assertion throws.
      HwPlant p = HwPlant.Neu("Hw1");
      try
      {
        // Assert.Single checks that the list holds exactly one entry and returns that entry, so
        // the checks that follow apply to that one CPU.
        CpuInfo cpu = Assert.Single(HwInfo.CpuListe);
        Assert.Equal(1u, cpu.Station);
        Assert.Equal("127.0.0.1", cpu.IpAdr);
        AsInfo asInfo = Assert.Single(HwInfo.AsListe);
        Assert.Equal("AS 1", asInfo.m_Name);
        Assert.Equal(1u, asInfo.m_Station);
        // Assert.Same compares references, so the lookup by CPU address must return the very
        // object held in AsListe.
        Assert.Same(asInfo, HwInfo.FindAsByCpuAdr(1));

        // The controller is found from three starting points: its address, the I/O module's ID and
        // the Modbus meter's device ID. All three must resolve to ID_ZG.
        Assert.Equal(HwPlant.ID_ZG, HwInfo.FindCpuByAdr(1).uID);
        Assert.Equal(HwPlant.ID_ZG, HwInfo.FindCpuById(p.IdIo).uID);
        Assert.Equal(HwPlant.ID_ZG, HwInfo.FindCpuByGeraeteId(p.IdModbus).uID);
        // No station 2 exists, so the lookup returns null rather than throwing.
        Assert.Null(HwInfo.FindCpuByAdr(2));

        List<XML_Geraet> geraete = HwInfo.FindGeraeteListe(1);
        // The IDs are compared as ordered arrays, so the order is part of the check: controller
        // first, then the I/O module, then the Modbus meter.
        Assert.Equal(new uint[] { HwPlant.ID_ZG, p.IdIo, p.IdModbus }, geraete.Select(g => g.IdGeraet).ToArray());
        Assert.Equal(p.IdModbus, Assert.Single(HwInfo.GetModbusGeraete(HwPlant.ID_ZG)).IdGeraet);
        Assert.Equal("01-01", HwInfo.GetModulAdr(p.Io));

        HwInfo hw = new HwInfo();
        // The lookup is keyed by the PIO ID of channel "4", and the result carries that channel's
        // function block in FbID.
        EaInfo ae = hw.FindEAByID(p.Io.EaListe["4"].PIO);
        Assert.Equal(p.IdFbAe, ae.FbID);
        // This is a round trip: find the channel by its FB ID, go up to its module through
        // m_ea.Parent, then come back down to channel "5". The FB ID read there must be the one
        // searched for.
        Assert.Equal(p.IdFbBa, hw.FindEAByFbID(p.IdFbBa).m_ea.Parent.EaListe["5"].FB);
        HwInfo.ClearLinkedEaListe();
        // Both counts use uint.MaxValue as the second argument. With 2 linked and 13 unlinked
        // channels, station 1 has 15 channels in all.
        Assert.Equal(2, hw.FindLinkedEa(1, uint.MaxValue).Count);
        Assert.Equal(13, hw.FindUnlinkedEa(1, uint.MaxValue).Count);
      }
      finally
      {
        p.Close();
      }
    }

    [Fact]
    public void ModbusSlaveRegistersAreAllocatedCheckedAndListed()
    {
      HwPlant p = HwPlant.Neu("Hw2");
      try
      {
        HwInfo hw = new HwInfo();
        CpuInfo cpu = HwInfo.FindCpuByAdr(1);
        Assert.True(cpu.ModbusSlave);
        // The slave tables are set up before any register list or free-register query below is
        // made.
        hw.InitModbusSlaveTables();

        List<CModbusSlaveDpktEx> liste = HwInfo.GetModSlaveDpList(cpu);
        // Names and registers are compared in list order: Pumpe at register 1, TA at 40001 and
        // Sollwert at 40010.
        Assert.Equal(new string[] { "Pumpe", "TA", "Sollwert" }, liste.Select(d => d.Name).ToArray());
        Assert.Equal(new int[] { 1, 40001, 40010 }, liste.Select(d => d.Register).ToArray());
        Assert.Equal("Aussentemperatur", liste[1].Kommentar);

        // a new analog and binary data point get the next free registers
        uint uiNeu = p.Anlage.GetNextFreeID(IXRIRIO.E33_Utils.GrafPro.IDKenner.KENNER_ASTERMINAL);
        // The next free holding register after TA's 40001 is 40002, and the next free coil after
        // Pumpe's 1 is 2.
        Assert.Equal(40002, hw.GetNextFreeHolding(HwPlant.ID_ZG, uiNeu, false));
        Assert.Equal(2, hw.GetNextFreeCoil(HwPlant.ID_ZG, uiNeu, false));
        string strProp = "<ANALOG_VALUE ModbusSlave=\"1\" />";
        // 40001 belongs to TA, so a new point may not take it. TA itself may keep it (next line),
        // so the check leaves out the point's own register.
        Assert.False(hw.IsValid(HwPlant.ID_ZG, uiNeu, 40001, strProp, false, 1));
        Assert.True(hw.IsValid(HwPlant.ID_ZG, p.IdTA, 40001, strProp, false, 1));
        Assert.True(hw.IsValid(HwPlant.ID_ZG, uiNeu, 40002, strProp, false, 1));
        // a value over two registers does not fit before the parameter at 40010
        Assert.False(hw.IsValid(HwPlant.ID_ZG, uiNeu, 40009, strProp, true, 1));
        // The count is still 3, so none of the validity checks above allocated a register.
        Assert.Equal(3, HwInfo.CountModDpkt(HwPlant.ID_ZG));
      }
      finally
      {
        p.Close();
      }
    }

    [Fact]
    public void ModbusMasterRegisterIsLinkedAndUnlinkedInModbusTable()
    {
      HwPlant p = HwPlant.Neu("Hw3");
      // A fresh admin-object ID is used as the link target. The data points are those at registers
      // 2 and 4 of the Modbus meter.
      uint uiAdmin = p.Anlage.GetNextFreeID(IXRIRIO.E33_Utils.GrafPro.IDKenner.Admin_Objekt);
      ModbusDpkt leistung = SaHwTabUtils.GetModbusDpkt(p.Modbus, 2);
      ModbusDpkt arbeit = SaHwTabUtils.GetModbusDpkt(p.Modbus, 4);
      try
      {
        // The second value in uiUnion is the number of registers linked: 1 here and 2 in the group
        // case below. Linking writes uiAdmin in hex into idLink of that data point's row.
        Assert.True(HwInfo.Modbus_SetLink(new uiUnion(leistung.ID, 1), uiAdmin, p.IdTA));
        Assert.Equal(GpConvert.ToHex(uiAdmin), LinkInTable(p, leistung.ID));
        // The reverse lookup returns a uiUnion whose Upper32 holds the linked data point's ID.
        Assert.Equal(leistung.ID, HwInfo.Modbus_GetDpktID(uiAdmin).Upper32);
        ModInfo info = HwInfo.Modbus_GetDpkt(uiAdmin);
        Assert.Equal("AS01_M5_Leistung", info.Name);
        Assert.Equal(2u, info.Register);
        Assert.True(info.IsAnalog);

        // Modbus_ClearLink takes a Hashtable whose keys are the admin IDs to unlink. The values
        // are left null here.
        Assert.True(HwInfo.Modbus_ClearLink(new Hashtable { { uiAdmin, null } }));
        Assert.Equal(GpConvert.ToHex(0), LinkInTable(p, leistung.ID));
        Assert.Equal(0u, HwInfo.Modbus_GetDpktID(uiAdmin).Upper32);
        // A second clear of the same ID returns false, because the link is already gone.
        Assert.False(HwInfo.Modbus_ClearLink(new Hashtable { { uiAdmin, null } }));

        // two registers as a group: the first holds the length, the second points back to it
        uint uiAdmin2 = p.Anlage.GetNextFreeID(IXRIRIO.E33_Utils.GrafPro.IDKenner.Admin_Objekt);
        ModbusDpkt status = SaHwTabUtils.GetModbusDpkt(p.Modbus, 1);
        // Status sits at register 1 and is linked with length 2, so it covers registers 1 and 2.
        // Leistung at register 2 therefore gets the same idLink and a "First" option pointing back
        // to status. Arbeit at register 4 stays at 0.
        Assert.True(HwInfo.Modbus_SetLink(new uiUnion(status.ID, 2), uiAdmin2, p.IdPumpe));
        Assert.Equal(2u, status.Option_Len);
        Assert.Equal(GpConvert.ToHex(uiAdmin2), LinkInTable(p, status.ID));
        Assert.Equal(GpConvert.ToHex(uiAdmin2), LinkInTable(p, leistung.ID));
        Assert.Equal(GpConvert.ToHex(status.ID), leistung.Options.GetItemString("First"));
        Assert.Equal(GpConvert.ToHex(0), LinkInTable(p, arbeit.ID));

        // the table is the plant's: saved and loaded again, the group link is there
        Assert.True(p.Anlage.SaveToDB());
        string strFile = p.Anlage.XMLBasisFileName;
        p.Close();
        // The reloaded plant is assigned back to p.Anlage, so the finally block closes this
        // instance.
        p.Anlage = IXRIRIO.GrafPro.Daten.LoadProjekt(null, strFile, false);
        Assert.Equal(status.ID, HwInfo.Modbus_GetDpktID(uiAdmin2).Upper32);
        Assert.Equal(GpConvert.ToHex(uiAdmin2), LinkInTable(p, status.ID));
      }
      finally
      {
        p.Close();
      }
    }

    /// <summary>
    /// Reads idLink directly from the TabModbusDpkt table, finding the row by the hex form of the
    /// data point ID instead of going through HwInfo. It returns null when no row matches
    /// (findRowIndex below 0).
    /// </summary>
    private static string LinkInTable(HwPlant p, uint uiIdDpkt)
    {
      TurboDataTableGP tab = p.Anlage.TurboDS.getTable("TabModbusDpkt");
      int row = tab.findRowIndex("idDpkt", GpConvert.ToHex(uiIdDpkt));
      return row < 0 ? null : tab.getItem("idLink", row);
    }

    [Fact]
    public void SymbolTableHardwareSectionsListTheStationsChannels()
    {
      HwPlant p = HwPlant.Neu("Hw4");
      try
      {
        uint uiNumPiotab;
        // The out parameter receives the number of PIO table entries for station 1. The Hashtable
        // passed in is empty and the last argument is null.
        StrList liste = new HwInfo().GetSymTabHWList(out uiNumPiotab, 1, new Hashtable(), null);
        List<string> lines = liste.ToList();

        // 14 channels of the two I/O ports (inputs and outputs), the counter input; outputs take
        // their forced and internal value too
        Assert.Equal(29u, uiNumPiotab);
        // The list opens with this header section, and its count "0=29" must agree with
        // uiNumPiotab.
        Assert.Equal("[0x92000000]", lines[0]);
        Assert.Equal("0=29", lines[1]);
        XML_EA ae = p.Io.EaListe["4"];
        // Channel 4's section is found by its PIO ID in hex. It must come after index 0, because
        // index 0 is the header section.
        int i = lines.IndexOf("[" + GpConvert.ToHex(ae.PIO) + "]");
        Assert.True(i > 0);
        Assert.Equal("KANAL=4", lines[i + 1]);
        Assert.Equal("HWTYP=ANALOG", lines[i + 2]);
        Assert.Equal("MODUL=" + GpConvert.ToHex(p.IdIo), lines[i + 3]);
        // DIM is not at a fixed offset, so the search covers the lines from the channel's section
        // up to the first empty line, which ends the section.
        Assert.Contains("DIM=bar", lines.Skip(i).TakeWhile(l => l != ""));
        int iModule = lines.IndexOf("[0x92000001]");
        // This section starts with its count "0=2", followed by entries 1 and 2, which name the
        // controller and the I/O module.
        Assert.Equal(new string[] { "0=2", "1=" + GpConvert.ToHex(HwPlant.ID_ZG), "2=" + GpConvert.ToHex(p.IdIo) },
          lines.Skip(iModule + 1).Take(3).ToArray());
      }
      finally
      {
        p.Close();
      }
    }

    [Fact]
    public void AddressProfileIsExportedAndImported()
    {
      HwPlant p = HwPlant.Neu("Hw5");
      try
      {
        // The profile holds one property per station, named "Station_" plus the station number,
        // with the IP and the devices' I/O addresses under the keys "0" and "1".
        SaPropertyList profil = HwInfo.GetAdrConfig();
        SaProperty station = Assert.Single(profil);
        Assert.Equal("Station_1", station.Name);
        Assert.Equal("127.0.0.1", station.GetItemValue("IP"));
        Assert.Equal("1", station.GetItemValue("0"));
        Assert.Equal("2", station.GetItemValue("1"));

        // the harmless mistake: a profile of another plant (station 2) changes nothing
        SaPropertyList fremd = new SaPropertyList(profil.Select(s => new SaProperty(s)));
        fremd[0].Name = "Station_2";
        // A profile for a station the plant does not have returns -2, and the I/O module keeps its
        // address "2".
        Assert.Equal(-2, HwInfo.SetAdrConfig(fremd));
        Assert.Equal("2", p.Io.io_addr);

        // These edits go into the original profile, whose station does exist. Setting it returns 1
        // and moves the controller to 7 and the I/O module to 8.
        station.SetItemString("0", "7");
        station.SetItemString("1", "8");
        Assert.Equal(1, HwInfo.SetAdrConfig(profil));
        Assert.Equal("7", p.Zg.io_addr);
        Assert.Equal("8", p.Io.io_addr);
        // Persistence is checked in the I/O module's row of TabHardwareGeraete, whose Options XML
        // must now hold the new address.
        TurboDataTableGP tab = p.Anlage.TurboDS.getTable("TabHardwareGeraete");
        string strOptions = tab.getItem("Options", tab.findRowIndex("idHW", GpConvert.ToHex(p.IdIo)));
        Assert.Contains("<Io_Adr Wert=\"8\"", strOptions);
      }
      finally
      {
        p.Close();
      }
    }

    [Fact]
    public void ExportObjectsOfDataPointsParametersAndChannels()
    {
      HwPlant p = HwPlant.Neu("Hw6");
      try
      {
        // GetDP takes an int, so the uint ID is cast.
        CSaGPItemDatenpunkt ta = p.Anlage.FbCfg.SIG.GetDP((int)p.IdTA);
        ExportDpkt exTA = new ExportDpkt(ta);
        Assert.True(exTA.IsSignal && exTA.IsAnalog);
        Assert.Equal("°C", exTA.Einheit);
        Assert.Equal("-40", exTA.MinVal);
        Assert.Equal(1, exTA.AlarmFlag);
        // MatchPattern tests a regular expression, and Match keeps the matched text: "T" for "^T"
        // against TA.
        Assert.True(exTA.MatchPattern("^T"));
        Assert.Equal("T", exTA.Match);

        ExportDpkt exPumpe = new ExportDpkt(p.Anlage.FbCfg.SIG.GetDP((int)p.IdPumpe));
        Assert.True(exPumpe.IsBinary);
        Assert.Equal(1, exPumpe.AlarmValue);
        ExportDpkt exSoll = new ExportDpkt(p.Anlage.FbCfg.PARA.GetParameter(p.IdSollwert));
        Assert.True(exSoll.IsParameter && !exSoll.IsSignal);

        CSaGPItemBACnetObject bac = p.Anlage.FbCfg.BACnet.GetBACnetObjFromGrafProID(p.IdTA);
        ExportDpktBAC bacTA = new ExportDpktBAC(bac, ta);
        // The instance number is the low 24 bits of the BACnet ID. Both expected names are built
        // from it.
        uint uiInstanz = p.IdBACnetTA & 0x00FFFFFF;
        Assert.Equal("Analog Value - " + uiInstanz, bacTA.BACnetObjectIdentifier);
        Assert.Equal("O" + uiInstanz + "T2P85", bacTA.BACnetItemName);
        Assert.Equal(1u, bacTA.Station);

        // The same BACnet object is paired with the channel's info instead of a data point, so
        // IsEA is set and the unit comes from the channel.
        ExportDpktBAC bacEa = new ExportDpktBAC(bac, new HwInfo().FindEAByID(p.Io.EaListe["4"].PIO));
        Assert.True(bacEa.IsEA);
        Assert.Equal("bar", bacEa.Einheit);
      }
      finally
      {
        p.Close();
      }
    }

    [Fact]
    public void StationFilesAreUploadedAndSymbolTableDownloadedByFtp()
    {
      // The server is disposed when the using block ends, which is after the plant has been closed
      // in the inner finally block.
      using (FtpServer ftp = new FtpServer())
      {
        HwPlant p = HwPlant.Neu("Hw7");
        try
        {
          // The controller's FtpPort property is pointed at the port of the server this test
          // started.
          p.Zg.Eigenschaften.SetValue("FtpPort", ftp.Port.ToString());
          string strDir = DriveUtil.BackupPfad(1);
          Directory.CreateDirectory(strDir);
          string strFile = Path.Combine(strDir, "modassignment.json");
          // The file to upload is written into station 1's backup folder and is listed below under
          // the name "modassignment.json".
          File.WriteAllText(strFile, "{ \"modules\" : [ 1, 2 ] }");
          // The 300 bytes count 0 to 255 and then wrap (256 becomes 0, 299 becomes 43). Any
          // truncation or reordering of the content would therefore show.
          byte[] symtab = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
          // This file is placed on the server side at the path the symbol-table download reads.
          File.WriteAllBytes(ftp.PathOf("/mnt/dataflash/anlage/symtab_bin"), symtab);

          string strUpload = null, strDownload = null;
          MemoryStream ms = null;
          // Both transfers run in order on one task, each with 5000 as its time argument, so the
          // Wait below can give up after 60 seconds.
          Task t = Task.Run(() =>
          {
            strUpload = UploadFiles_66xx.UploadFilesViaFtp(1, new List<FtpFileItem> { new FtpFileItem("", strFile) }, 5000);
            strDownload = UploadFiles_66xx.DownloadStaSymTab(out ms, 1, new CpuProperties.Data(), 5000);
          });
          Assert.True(t.Wait(60000), "FTP transfer hangs");

          // An empty string from either transfer is taken as success.
          Assert.Equal("", strUpload);
          Assert.Equal("{ \"modules\" : [ 1, 2 ] }", File.ReadAllText(ftp.PathOf("/mnt/www/wctrl/modassignment.json")));
          Assert.Equal("", strDownload);
          // ms is assigned inside the task. The successful Wait above completes before ms is read
          // here.
          Assert.Equal(symtab, ms.ToArray());
        }
        finally
        {
          p.Close();
        }
      }
    }
  }
}
