/*
 * Tests a controller station's symbol tables in five steps: building them from a plant, writing
 * them as text and binary files and reading them back, and taking over parameter values that were
 * changed on the controller or stored in an archived plant. Two more tests check BACnet object
 * names and merge BACnet values read back. Each test makes its own plant with Plant.Neu under a
 * distinct name and calls Close in finally. Plant.Neu writes blocks, signals, parameters and a
 * BACnet device straight into the plant's tables, saves and reloads the plant, and keeps the IDs
 * the tests look up by hex key in the table sections.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.SymTab;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.XmlFB;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// The symbol tables of part 007 as the system start (FormUploadCpu) and the parameter takeover
  /// from a ZIP use them, on a plant made from the template: the controller (station 1) with an
  /// analog input block on channel 1, a binary input block on channel 3, an analog output block on
  /// channel 5, a measured value, a PID controller and a collective fault message in Plan1, their
  /// signals, an analog and a binary parameter and an analog list parameter with two entries. The
  /// controller is a BACnet device with a BACnet object of its own (the BACnet tool GProBACnet.dll
  /// in the plug-in folder gives its sections).
  /// </summary>
  [Collection("Anlage")]
  public class SymTabTests
  {
    /// <summary>
    /// Holds the loaded plant and the IDs of the objects the tests check; all fields are set by
    /// Neu.
    /// </summary>
    private class Plant
    {
      public Anlage Anlage;
      public uint IdTA, IdSollwert, IdFreigabe, IdListe, IdEintrag2, IdFbAe, IdFbMw, IdFbPid;
      public SaBACnetGrafProContainer Device;
      public SaInterface.IItemBACnetObject Aussen;
      /// <summary>
      /// The plan ID as an int; unchecked is needed because 0x80000002 exceeds int.MaxValue, and
      /// Para passes the same bits as a uint literal.
      /// </summary>
      private const int ID_PLAN = unchecked((int)0x80000002);

      /// <summary>
      /// Works like PdfPlant.Row on this plant's Anlage: it puts a fresh ID of the given kind in
      /// the ID field, adds the name/value pairs, writes one row and returns the ID.
      /// </summary>
      private uint Row(CSaGProTabelle tab, IDKenner kenner, params string[] werte)
      {
        uint uiId = Anlage.GetNextFreeID(kenner);
        Dictionary<string, string> row = new Dictionary<string, string> { { tab.IdFeld, GpConvert.ToHex(uiId) } };
        for (int i = 0; i + 1 < werte.Length; i += 2)
          row[werte[i]] = werte[i + 1];
        tab.WriteRow(row);
        return uiId;
      }

      /// <summary>A block of the library in Plan1; an I/O block with the ID of its BACnet input value (BACEIN).</summary>
      private uint Fb(int iIdBib, int iPrio)
      {
        // Library IDs of 1000 and above are treated as I/O blocks and get a BACEIN property
        // holding a freshly reserved data point ID; the others get empty properties. For example,
        // Fb(1000, 1) and Fb(1010, 4) each reserve a Datenpunkt ID, while Fb(200, 3) does not.
        IBausteineFBcfg def = Daten.FBCfgObjekte[iIdBib] as IBausteineFBcfg;
        string strEigenschaften = iIdBib >= 1000 ? "<Eigenschaften BACEIN=\"" + GpConvert.ToHex(Anlage.GetNextFreeID(IDKenner.Datenpunkt)) + "\" />" : "";
        CSaGPItemFunktionsbaustein src = new CSaGPItemFunktionsbaustein(null, def, 0, "", 0, 1, iPrio, "", "", "", strEigenschaften, false);
        // The block is created in Plan1 from the template item src, and the new item's ID is
        // returned as uint like the other IDs.
        return (uint)Anlage.FbCfg.FB.CreateNewItemInPlan(ID_PLAN, src).ID;
      }

      /// <summary>
      /// Connects signal uiSig from output iAus of block uiQuelle to input iEin of block uiZiel in
      /// Plan1. iNr numbers the connections of one signal, so TA's two targets use 1 and 2.
      /// </summary>
      private void Sig(uint uiSig, uint uiQuelle, int iAus, uint uiZiel, int iEin, int iNr)
      {
        Anlage.FbCfg.SIG.SetVerbindung(new CSaGPItemVerbindung(null, (int)uiSig, iNr, ID_PLAN, (int)uiQuelle, iAus, ID_PLAN, (int)uiZiel, iEin, ""));
      }

      /// <summary>
      /// Connects parameter uiPara to input iEin of block uiFb in Plan1, with sequence 1.
      /// </summary>
      private void Para(uint uiPara, uint uiFb, int iEin)
      {
        Anlage.FbCfg.PARA.SetConnection(new CSaGPItemParameterConnection(null, uiPara, 1, 0x80000002, uiFb, iEin, "", ""));
      }

      /// <summary>
      /// Copies the template database to a file named for the test and loads it, then adds the
      /// objects, saves, removes and reloads the project, so the tests run on the plant as read
      /// back from the file.
      /// </summary>
      public static Plant Neu(string strName)
      {
        Plant p = new Plant();
        string strFile = Plants.Datei(strName);
        File.Copy(DriveUtil.DbVorlageNameXML(), strFile, true);
        p.Anlage = Daten.LoadProjekt(null, strFile, false, true);

        // The blocks are created with priorities 1 to 6 in this order. IdFbAe, IdFbMw and IdFbPid
        // are kept for the tests; the output, binary input and fault blocks are needed only for
        // the connections below.
        p.IdFbAe = p.Fb(1000, 1);
        p.IdFbMw = p.Fb(120, 2);
        p.IdFbPid = p.Fb(200, 3);
        uint uiAa = p.Fb(1010, 4), uiBe = p.Fb(1005, 5), uiSsm = p.Fb(570, 6);
        // The controller is found in Geraete under 0x34000002, and the same ID is written as the
        // device row's idGPro so the BACnet device points at it.
        XML_Zentralgeraet zg = (XML_Zentralgeraet)p.Anlage.HwCfg.Geraete[0x34000002].Geraet;
        zg.EaListe["1"].FB = p.IdFbAe;
        // a BACnet plant, the controller a BACnet device
        ((SaProjektInfo)Globals.ProjektInfo).SetEigenschaft("BACnetProjekt", "1");
        zg.BACnetDevice = true;
        zg.BACnetID = p.Row(p.Anlage.FbCfg.BACnet, IDKenner.BACnetDevice, "idGPro", "0x34000002", "idDevice", "0x0001E240", "Station", "1", "Typ", "8", "ObjectName", "Heizung");
        // a BACnet object of the device, made as the program's BACnet container makes one
        p.Device = new SaBACnetGrafProContainer(p.Anlage.BACnet[zg.BACnetID]);
        p.Aussen = p.Device.CreateNewBACnetObject(SaInterface.InterfaceType.Bacnet4_1, false);
        p.Aussen.ObjectName = "Aussen";
        p.Aussen.SetObjectProperties("Units", "°C");
        zg.EaListe["3"].FB = uiBe;
        zg.EaListe["5"].FB = uiAa;

        CSaGProDatenpunkte sig = p.Anlage.FbCfg.SIG;
        // TA is stored in both IdTA and uiTa because it is wired twice below and checked by the
        // tests.
        uint uiTa = p.IdTA = p.Row(sig, IDKenner.Datenpunkt, "name", "TA", "idPM", GpConvert.ToHex(ID_PLAN), "Kommentar", "Aussentemperatur",
          "Eigenschaften", "<ANALOG_VALUE Units=\"°C\" Limit_Enable=\"1\" Low_Limit=\"-20\" High_Limit=\"40\" />");
        uint uiY = p.Row(sig, IDKenner.Datenpunkt, "name", "Y_Ventil", "idPM", GpConvert.ToHex(ID_PLAN), "Eigenschaften", "<ANALOG_VALUE />");
        uint uiSt = p.Row(sig, IDKenner.Datenpunkt, "name", "Stoerung", "idPM", GpConvert.ToHex(ID_PLAN), "Eigenschaften", "<BINARY_VALUE txt0=\"Normal\" txt1=\"Stoerung\" />");
        // TA runs from output 1 of the analog input block to input 1 of both the measured value
        // block and the PID controller. The PID output drives the analog output block, and
        // Stoerung runs from the binary input block to the collective fault block.
        p.Sig(uiTa, p.IdFbAe, 1, p.IdFbMw, 1, 1);
        p.Sig(uiTa, p.IdFbAe, 1, p.IdFbPid, 1, 2);
        p.Sig(uiY, p.IdFbPid, 1, uiAa, 1, 1);
        p.Sig(uiSt, uiBe, 1, uiSsm, 1, 1);

        CSaGProParameter para = p.Anlage.FbCfg.PARA;
        // Sollwert 21 and Freigabe 1 are the starting values that the take-over tests change or
        // compare.
        p.IdSollwert = p.Row(para, IDKenner.ParameterAnalog, "name", "Sollwert", "Wert", "21", "Einheit", "°C",
          "Eigenschaften", "<ANALOG_VALUE Units=\"°C\" Min_Pres_Value=\"5\" Max_Pres_Value=\"30\" />");
        p.IdFreigabe = p.Row(para, IDKenner.ParameterBinaer, "name", "Freigabe", "Wert", "1", "Eigenschaften", "<BINARY_VALUE txt0=\"Aus\" txt1=\"Ein\" />");
        p.IdListe = p.Row(para, IDKenner.ParameterAnaList, "name", "Grenzwerte", "Eigenschaften", "<ANALOG_LIST Min_Pres_Value=\"0\" Max_Pres_Value=\"100\" />");
        // Both entries are written under the list's ID, with Nr 1 for 80 and Nr 2 for 90.
        // IdEintrag2 is overwritten on each pass, so after the loop it holds the item ID of the
        // second entry, whose value 90 the tests check.
        CSaGProParaFeld feld = new CSaGProParaFeld(p.Anlage.TurboDS);
        foreach (string strWert in new[] { "80", "90" })
        {
          p.IdEintrag2 = p.Anlage.GetNextFreeID(IDKenner.HistorieAnalog);
          feld.WriteRow(new Dictionary<string, string> { { "id", GpConvert.ToHex(p.IdListe) }, { "Nr", strWert == "80" ? "1" : "2" },
            { "idItem", GpConvert.ToHex(p.IdEintrag2) }, { "Wert", strWert } });
        }
        // Sollwert and Freigabe go to inputs 2 and 3 of the PID controller, and the station table
        // test expects them as E02 and E03 of the PID section. The list goes to input 2 of the
        // measured value block.
        p.Para(p.IdSollwert, p.IdFbPid, 2);
        p.Para(p.IdFreigabe, p.IdFbPid, 3);
        p.Para(p.IdListe, p.IdFbMw, 2);

        // strFile is used for the reload because p.Anlage is dropped by RemoveProjekt.
        p.Anlage.SaveToDB();
        Daten.RemoveProjekt(p.Anlage.Name);
        p.Anlage = Daten.LoadProjekt(null, strFile, false);
        HwInfo.UpdateTables();
        return p;
      }

      /// <summary>
      /// Clears the symbol tables kept in Globals and removes the project from Daten. Every test
      /// calls this in finally, so it runs even when an assertion fails.
      /// </summary>
      public void Close()
      {
        Globals.AnlagenSymtabs = null;
        Daten.RemoveProjekt(Anlage.Name);
      }
    }

    [Fact]
    public void SymTabOfTheStationIsBuiltWrittenAndReadBack()
    {
      Plant p = Plant.Neu("SymTab1");
      try
      {
        // FormUploadCpu: the tables of the plant, the station's table to symtab.ini and symtab_bin
        AnlagenSymtabs tabs = new AnlagenSymtabs();
        // Station 1 is the controller, which counts as a BACnet station because of the device set
        // up in Plant.Neu.
        SymTabCPU tab = tabs.GetSymTab(1);
        Assert.True(tab.IsBACnetStation());
        // The folder is named by the logical address in two digits, so address 1 gives SYMTAB\01.
        string strDir = p.Anlage.ProjektPfad + "\\SYMTAB\\" + tab.LogAdr.ToString("D2");
        Assert.True(tab.SymTabToTextFile(strDir + "\\symtab.ini"));
        byte[] bin;
        Assert.True(tab.ConvertStaticSymTabToBin(new StringBuilder(), out bin));
        Assert.True(SymTabCPU.WriteBinArrayToFile(bin, strDir + "\\symtab_bin"));

        // The option and data sections are joined into one list so any section can be looked up by
        // its hex ID; the text file must have exactly one [section] header per entry of this list.
        SaPropertyList all = new SaPropertyList(tab.SymTabOpt.Concat(tab.SymTabDaten));
        string strIni = File.ReadAllText(strDir + "\\symtab.ini");
        Assert.Contains("[0x01000000]\r\nSTATION=1\r\nNAME=SymTab1\r\n", strIni);
        Assert.Equal(all.Count, strIni.Split('\n').Count(l => l.StartsWith("[")));

        // the sections: header, CRC, plan, blocks, parameters, list entries, hardware, list of points
        Assert.Equal(GpConvert.ToHex(tab.CRC_32), all["0x01000002"].GetItemString("CRC_32"));
        Assert.NotEqual(0u, tab.CRC_32);
        Assert.Equal("SymTab1\\Anlage\\Plan1", all["0x80000002"].GetItemString("PFAD"));
        SaProperty pid = all[GpConvert.ToHex(p.IdFbPid)];
        Assert.Equal("200", pid.GetItemString("TYP"));
        Assert.Equal(GpConvert.ToHex(p.IdSollwert), pid.GetItemString("E02"));
        Assert.Equal(GpConvert.ToHex(p.IdFreigabe), pid.GetItemString("E03"));
        SaProperty ae = all[GpConvert.ToHex(p.IdFbAe)];
        // Input 1 of the analog input block is the PIO of controller channel 1, and its output 1
        // is the TA signal.
        Assert.Equal(GpConvert.ToHex(((XML_Zentralgeraet)p.Anlage.HwCfg.Geraete[0x34000002].Geraet).EaListe["1"].PIO), ae.GetItemString("E01"));
        Assert.Equal(GpConvert.ToHex(p.IdTA), ae.GetItemString("A01"));
        Assert.Equal("21", all[GpConvert.ToHex(p.IdSollwert)].GetItemString("PWA"));
        Assert.Equal("1", all[GpConvert.ToHex(p.IdFreigabe)].GetItemString("PWB"));
        Assert.Equal("90", all[GpConvert.ToHex(p.IdEintrag2)].GetItemString("PWA"));
        // Leaving out item "1", the list parameter's section holds exactly 0=2 and 2=the item ID
        // of the second entry.
        Assert.Equal(new[] { "0=2", "2=" + GpConvert.ToHex(p.IdEintrag2) },
          all[GpConvert.ToHex(p.IdListe)].Items.Where(i => i.Bezeichnung != "1").Select(i => i.Bezeichnung + "=" + i.Wert));
        uint uiPio = ((XML_Zentralgeraet)p.Anlage.HwCfg.Geraete[0x34000002].Geraet).EaListe["1"].PIO;
        // Section 0x92000000 must list channel 1's PIO, and the PIO's own section gives channel 1
        // and TA as its link.
        Assert.Contains(GpConvert.ToHex(uiPio), all["0x92000000"].Items.Select(i => i.Wert));
        Assert.Equal("1", all[GpConvert.ToHex(uiPio)].GetItemString("KANAL"));
        Assert.Equal(GpConvert.ToHex(p.IdTA), all[GpConvert.ToHex(uiPio)].GetItemString("LINK"));
        Assert.Contains(GpConvert.ToHex(p.IdFbPid), all["0x91000000"].Items.Select(i => i.Wert));
        // The BACnet object's section holds its name, an empty description and the units, in this
        // order.
        SaProperty bac = all[GpConvert.ToHex(p.Aussen.IdBACnet)];
        Assert.Equal("Object_Name=Aussen;Object_Description=;Units=°C", string.Join(";", bac.Items.Select(i => i.Bezeichnung + "=" + i.Wert)));

        // back from the binary file: the same sections
        byte[] gelesen;
        // The binary round trip is checked by comparing the full text form of both lists, so a
        // lost, changed or reordered section fails.
        Assert.True(SymTabCPU.ReadBinArrayFromFile(out gelesen, strDir + "\\symtab_bin"));
        SaPropertyList back;
        Assert.True(CreateSymTab.ConvertStaticSymTabToGP(new List<string>(), out back, gelesen));
        Assert.Equal(all.ToString("\n"), back.ToString("\n"));
      }
      finally
      {
        p.Close();
      }
    }

    /// <summary>The station's static table as the controller gives it back, with values changed there at uiZeit.</summary>
    private static SaPropertyList TabelleDerStation(SymTabCPU tab, uint uiZeit, params object[] idWert)
    {
      // Passes the station's static table through binary and back, so it has the form read from a
      // controller, then applies idWert as (ID, field, value) triples and sets ZEIT of each
      // changed section to uiZeit.
      byte[] bin;
      Assert.True(tab.ConvertStaticSymTabToBin(null, out bin));
      SaPropertyList list;
      Assert.True(CreateSymTab.ConvertStaticSymTabToGP(null, out list, bin));
      // For example, (IdSollwert, "PWA", "22.5") sets PWA of the Sollwert section. Trailing
      // entries that do not form a whole triple are skipped by the i + 2 < Length test, and the
      // casts throw if the types in a triple are not uint, string, string.
      for (int i = 0; i + 2 < idWert.Length; i += 3)
      {
        SaProperty prop = list[GpConvert.ToHex((uint)idWert[i])];
        prop.SetItemString((string)idWert[i + 1], (string)idWert[i + 2]);
        prop.SetItemString("ZEIT", uiZeit.ToString());
      }
      return list;
    }

    [Fact]
    public void ParametersChangedOnTheControllerAreTakenOver()
    {
      Plant p = Plant.Neu("SymTab2");
      try
      {
        AnlagenSymtabs tabs = new AnlagenSymtabs();
        // The CRC is kept to show that rebuilding the table after the take-over changes it.
        uint uiCrcVorher = tabs.GetSymTab(1).CRC_32;
        // Sollwert goes from 21 to 22.5 and the second list entry from 90 to 95, both stamped with
        // time 1700000000, so two differences are expected.
        SaPropertyList station = TabelleDerStation(tabs.GetSymTab(1), 1700000000, p.IdSollwert, "PWA", "22.5", p.IdEintrag2, "PWA", "95");

        // FormUploadCpu.SyncParameterStatic: compare, take over, log, make the table again
        SaPluginInterface.SpeedUpParameterUebernahme speedUp = p.Anlage.FbCfg.CreateTabSpeedUpParameterUebernahme();
        SortedIdList dyn = new SortedIdList();
        // CheckParameters counts the differences; UpdateParameters takes over the same two, lists
        // them in listChg and must leave listErr empty.
        Assert.Equal(2, SymTabIO.CheckParameters(1, station, dyn, speedUp));
        StrList listChg = new StrList(), listErr = new StrList();
        Assert.Equal(2, SymTabIO.UpdateParameters(1, station, listChg, listErr, dyn, speedUp));
        Assert.Empty(listErr);
        AnlagenSymtabs.WriteLog(1, DriveUtil.LogPfad(1), DriveUtil.LogFilename(1), listChg, listErr, true);

        // The take-over sets both the value and WertGeaendert from the station's data; the list
        // entry is looked up with key 2 in WerteFeld.
        CSaGPItemParameter sollwert = p.Anlage.FbCfg.PARA.GetParameter(p.IdSollwert);
        Assert.Equal("22.5", sollwert.Wert);
        Assert.Equal("1700000000", sollwert.WertGeaendert);
        Assert.Equal("95", ((TabParaFieldItem)((CSaGPItemListenParameter)p.Anlage.FbCfg.PARA.GetParameter(p.IdListe)).WerteFeld[2u]).Wert);
        Assert.Contains("Sollwert 21 °C --> 22.5 °C", File.ReadAllText(DriveUtil.LogFilename(1)));

        // After the table is rebuilt it holds 22.5 and a different CRC, and comparing it with the
        // same station table finds no differences.
        tabs.MakeSymTab(1, true);
        Assert.Equal("22.5", tabs.GetSymTab(1).SymTabDaten[GpConvert.ToHex(p.IdSollwert)].GetItemString("PWA"));
        Assert.NotEqual(uiCrcVorher, tabs.GetSymTab(1).CRC_32);
        Assert.Equal(0, SymTabIO.CheckParameters(1, station, dyn, p.Anlage.FbCfg.CreateTabSpeedUpParameterUebernahme()));
      }
      finally
      {
        p.Close();
      }
    }

    [Fact]
    public void InvalidBinaryValueOfTheControllerIsNotTakenOver()
    {
      Plant p = Plant.Neu("SymTab3");
      try
      {
        // PWB 7 is given for the binary Freigabe. UpdateParameters still counts it and logs ??? as
        // the new value, but the stored value stays 1.
        SaPropertyList station = TabelleDerStation(new AnlagenSymtabs().GetSymTab(1), 1700000000, p.IdFreigabe, "PWB", "7");
        StrList listChg = new StrList(), listErr = new StrList();
        Assert.Equal(1, SymTabIO.UpdateParameters(1, station, listChg, listErr, new SortedIdList(), null));
        Assert.Equal("1", p.Anlage.FbCfg.PARA.GetParameter(p.IdFreigabe).Wert);
        Assert.EndsWith("Freigabe 1 --> ???", listChg.Single());
      }
      finally
      {
        p.Close();
      }
    }

    [Fact]
    public void ParametersOfAnArchivedPlantAreTakenOver()
    {
      Plant p = Plant.Neu("SymTab4");
      try
      {
        // the archived state: Sollwert 23 set at 1700000000; then changed in the plant again
        Assert.True(p.Anlage.FbCfg.PARA.GetParameter(p.IdSollwert).SetValue("23", "1700000000"));
        p.Anlage.SaveToDB();
        string strArchiv = Path.Combine(Plants.Dir, "Archiv4");
        Directory.CreateDirectory(strArchiv);
        // The copy is made after SaveToDB, so the archive holds 23; the plant then goes back to
        // 21, leaving Sollwert as the only parameter that differs.
        File.Copy(p.Anlage.XMLBasisFileName, Path.Combine(strArchiv, "SymTab4.xml"), true);
        Assert.True(p.Anlage.FbCfg.PARA.GetParameter(p.IdSollwert).SetValue("21", "1600000000"));

        // AppMainForm menuFileZipParaUebernahme_Click: the archived plant read only, its parameters per station
        AnlageRO ro = new AnlageRO(Path.Combine(strArchiv, "SymTab4.xml"));
        Assert.True(ro.LoadFromDB());
        AnlagenParameterUebernahmeInSymTabFormat axn = new AnlagenParameterUebernahmeInSymTabFormat(ro);
        Assert.True(axn.BuildTabs());
        SaPropertyList station = (SaPropertyList)axn.TabStation[1u];
        Assert.Equal("23", station[GpConvert.ToHex(p.IdSollwert)].GetItemString("PWA"));
        Assert.Equal("1", station[GpConvert.ToHex(p.IdFreigabe)].GetItemString("PWB"));
        Assert.Equal("90", station[GpConvert.ToHex(p.IdEintrag2)].GetItemString("PWA"));

        StrList listChg = new StrList(), listErr = new StrList();
        // Taking over the archive's table changes only Sollwert, back to 23; Freigabe and the list
        // entry already equal the plant's values.
        Assert.Equal(1, SymTabIO.UpdateParameters(1, station, listChg, listErr, new SortedIdList(), null));
        Assert.Equal("23", p.Anlage.FbCfg.PARA.GetParameter(p.IdSollwert).Wert);
      }
      finally
      {
        p.Close();
      }
    }

    [Fact]
    public void BACnetCheckFindsANameTwiceInTheDeviceAndAnObjectWithoutName()
    {
      Plant p = Plant.Neu("SymTab5");
      try
      {
        // A second object named Aussen and one with an empty name are added to the same device.
        // The check must report two errors: the duplicate name, reported on the first Aussen's ID,
        // and the nameless object.
        SaInterface.IItemBACnetObject zweites = p.Device.CreateNewBACnetObject(SaInterface.InterfaceType.Bacnet4_1, false);
        zweites.ObjectName = "Aussen";
        SaInterface.IItemBACnetObject ohneName = p.Device.CreateNewBACnetObject(SaInterface.InterfaceType.Bacnet4_1, false);
        ohneName.ObjectName = "";

        List<IXRIRIO.GrafPro.Consistence.CheckItem> items = p.Anlage.BACnetDataConsistencyCheck().ToList();
        Assert.Equal(2, items.Count);
        Assert.All(items, i => Assert.Equal(IXRIRIO.GrafPro.Consistence.CheckTyp.Error, i.Typ));
        Assert.Equal("Aussen [der Objektname von " + GpConvert.ToHex(zweites.IdBACnet) + " ist im Device 0x0001E240 schon an "
          + GpConvert.ToHex(p.Aussen.IdBACnet) + " vergeben]", items[0].Text);
        Assert.Equal(p.Aussen.IdBACnet, items[0].ID);
        Assert.Equal("[das Objekt " + GpConvert.ToHex(ohneName.IdBACnet) + " hat keinen Objektnamen]", items[1].Text);
      }
      finally
      {
        p.Close();
      }
    }

    [Fact]
    public void BACnetValuesReadBackFromTheControllerAreMerged()
    {
      Plant p = Plant.Neu("SymTab6");
      try
      {
        // the station's BACnet sections as the controller gives them back, one value changed
        SaPropertyList_MBS gelesen = new SaPropertyList_MBS();
        // The Aussen section is copied from station 1's built table, and its Units are changed
        // from °C to °F, as the controller would return them.
        gelesen.Add(new SaProperty(new AnlagenSymtabs().GetSymTab(1).SymTabDaten[GpConvert.ToHex(p.Aussen.IdBACnet)]));
        gelesen[0].SetItemString("Units", "°F");
        StrList log = new StrList();
        Steuerung.Init();
        // UpdateBACnetData returns the number of changes, here one; it writes °F into the plant's
        // BACnet object and logs the object's ID and name with the old and new unit.
        Assert.Equal(1, new SymTabDyn().UpdateBACnetData(1, gelesen, log));
        string strUnits;
        Assert.True(p.Anlage.BACnet[p.Aussen.IdBACnet].GetObjectProperties(out strUnits, "Units"));
        Assert.Equal("°F", strUnits);
        Assert.Equal("[" + GpConvert.ToHex(p.Aussen.IdBACnet) + "] Aussen: Units °C -> °F", log.Single());
      }
      finally
      {
        p.Close();
      }
    }
  }
}
