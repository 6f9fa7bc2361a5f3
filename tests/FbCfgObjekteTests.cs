/*
 * Loads the shipped function-block configuration from the folder DriveUtil.XMLPfad names and
 * checks what the program looks up in it. Every test goes through Load: the object tree
 * FBCfgObjektBaum.xml is read first and handed to the configuration, and only then is the entries
 * file loaded. LoadShipped fixes the user level at 0 and lets the object-library level vary, which
 * changes what a category lists. The last test writes a small file of its own to check how entries
 * with ID 0 and ports with Nr 0 are skipped.
 */
using System.IO;
using System.Linq;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.XmlFB;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// Loading the shipped function-block configuration (data/XML, copied next to the build output)
  /// the way Daten.InitDaten does, and the lookups the program makes in it.
  /// </summary>
  public class FbCfgObjekteTests
  {
    /// <summary>
    /// Both loads sit inside Assert.True, so a missing or unreadable file fails the test here
    /// rather than as a null in a later lookup.
    /// </summary>
    private static CSaLibFBCfgObjekte Load(string strFile, int iUserLevel, int iUserLevelObjLib)
    {
      CSaDescriptionFbObjectTree tree = new CSaDescriptionFbObjectTree();
      Assert.True(tree.Load(Path.Combine(DriveUtil.XMLPfad(), "FBCfgObjektBaum.xml")));
      CSaLibFBCfgObjekte cfg = new CSaLibFBCfgObjekte(tree, iUserLevel, iUserLevelObjLib);
      Assert.True(cfg.Load(strFile));
      return cfg;
    }

    /// <summary>
    /// With the object-library level at 0 the category "Modbus" lists nothing; at 1 it lists two
    /// blocks.
    /// </summary>
    private static CSaLibFBCfgObjekte LoadShipped(int iUserLevelObjLib = 0)
    {
      return Load(Path.Combine(DriveUtil.XMLPfad(), "FBCfgObjekte.xml"), 0, iUserLevelObjLib);
    }

    [Fact]
    public void ShippedSectionsAreLoaded()
    {
      CSaLibFBCfgObjekte cfg = LoadShipped();
      Assert.Equal("3.91", cfg.Version);
      Assert.IsType<XML_Fb>(cfg[200]);
      Assert.IsType<XML_Fb>(cfg[570]);
      Assert.IsType<XML_Parameter>(cfg[300003]);
      Assert.IsType<XML_Parameter>(cfg[300006]);
      // An ID with no entry gives null from the indexer rather than an exception.
      Assert.Null(cfg[999]);
      foreach (int id in new[] { CSaLibFBCfgObjekte.const_idAP_Eingang, CSaLibFBCfgObjekte.const_idBP_Eingang,
                                 CSaLibFBCfgObjekte.const_idAP_Ausgang, CSaLibFBCfgObjekte.const_idBP_Ausgang })
        Assert.IsType<XML_IO>(cfg[id]);
      foreach (int id in new[] { XmlObj.Comment, XmlObj.Grafik, XmlObj.Rtf })
        Assert.IsType<XML_Dokumentation>(cfg[id]);
      foreach (int id in new[] { XmlObj.QvQuelle, XmlObj.QvZiel, XmlObj.ModbusFromReg, XmlObj.ModbusToReg,
                                 XmlObj.Zeitprogramm, XmlObj.ExternQuelle, XmlObj.ExternZiel })
        Assert.IsType<XML_Admin>(cfg[id]);

      // An I/O block without its own BACNET attribute gets the object type of its fixed ID.
      XML_IO ae = (XML_IO)cfg[1000];
      Assert.Equal("TYP:BAC_OBJ_ANALOG_INPUT", ae.BACnetObjectTyp);
      // The mask is compared as an exact unsigned value, so any change of the block's channels in
      // the file changes it.
      Assert.Equal(0x000FF7FCu, ae.EaMaske);
      // The port's signal type differs from the block's own type: the block is an analog input,
      // its output 1 an analog value.
      Assert.Equal(BACnet_Object_Type.ANALOG_VALUE, ae.Output(1).SignalTyp.BacNetObjectTyp);
    }

    [Fact]
    public void BlockPortsCarryTheirSignalTypes()
    {
      XML_Fb pid = (XML_Fb)LoadShipped()[200];
      // Inputs come back ordered by Nr; the BACNET_LINKED filter keeps four of the five.
      Assert.Equal(new[] { 1, 2, 3, 4, 5 }, pid.CreateInputList(XmlBausteinPortFilter.ALL).Select(p => p.Nr));
      Assert.Equal(4, pid.CreateInputList(XmlBausteinPortFilter.BACNET_LINKED).Length);
      Assert.True(pid.Input(1).Required);
      // The link description is kept as the raw comma-separated text of the file.
      Assert.Equal("21,NULL,NULL", pid.Input(1).BACnetLnkDesc);
      Assert.True(pid.Input(2).AutoPar);
      Assert.Equal("Sollwert", pid.Input(2).GetBezeichnung());
      Assert.Equal("21", pid.Input(2).GetText("IniValue"));
      XML_TypBacNet freigabe = pid.Input(5).SignalTyp;
      // Input 5 has two property sets: its base type answers as BINARY_VALUE, yet a set is also
      // found under IXRIRIO_REF_BINARY_T.
      Assert.Equal(2, freigabe.NumProperties);
      Assert.Equal(BACnet_Object_Type.BINARY_VALUE, freigabe.BacNetObjectTyp);
      Assert.NotNull(freigabe.GetBacNetObjProperties(BACnet_Object_Type.IXRIRIO_REF_BINARY_T));
      Assert.Equal("Stellgröße", pid.Output(1).Bezeichnung);
      // No CenterColor of its own: the colours of the category "Regeln".
      Assert.Equal("LightSalmon", pid.CenterColor);
      Assert.Equal("Tomato", pid.FringeColor);

      // The ports in use are kept as a "Uses" property and set again from it.
      XML_Fb copy = (XML_Fb)pid.Clone();
      pid.Input(5).Use = XmlPortUse.Intern;
      // Only input 5 was set to Intern before the uses were read, so after applying them input 5
      // is Intern and input 1 stays Free.
      copy.SetCfgEA_Uses(pid.GetCfgEA_Uses());
      Assert.Equal(XmlPortUse.Intern, copy.Input(5).Use);
      Assert.Equal(XmlPortUse.Free, copy.Input(1).Use);
    }

    [Fact]
    public void LookupsOfTheProgramFindTheirItems()
    {
      CSaLibFBCfgObjekte cfg = LoadShipped();
      Assert.Equal(300003, cfg.GetXmlParameter(BACnet_Object_Type.MULTISTATE_VALUE).ID);
      Assert.Equal(300006, cfg.GetXmlParameter(BACnet_Object_Type.MULTISTATE_LIST).ID);
      // The multistate template gives the texts of states added in the forms.
      BACnetAttList states = new BACnetAttList("Aus,Ein");
      // The list grows from two entries to three; the new entry at index 2 takes its text from the
      // multistate template, here "Stufe 2".
      states.ConvertListToNewSize(3, new Ixririo_BACnetXmlAtt(((XML_Parameter)cfg[300003]).SignalTyp.GetBacNetObjProperties(0).Eigenschaften));
      Assert.Equal("Stufe 2", states[2]);
      Assert.Equal(570, cfg.GetBibFbId("SSM"));
      // Only blocks 120, 130 and 200 carry a BACnet offset; they are sorted because the list order
      // is not part of the check.
      Assert.Equal(new[] { 120, 130, 200 }, cfg.GetListAllFbsWithBACnetOffset().Select(f => f.ID).OrderBy(i => i));
      // The TYP part of the block's object-type text gives BAC_OBJ_LOOP.
      Assert.Equal("BAC_OBJ_LOOP", new AutoBuildDescriptionDP(((XML_Fb)cfg[200]).BACnetObjectTyp).GetPropDP("TYP"));
      // Sorted by Text, BM comes before SSM.
      Assert.Equal(new[] { "BM", "SSM" }, cfg.GetListKategorie("Melden", CSaLibFBCfgObjekte.SortKriterium.Text).Cast<IItemFBcfg>().Select(i => i.Text));
      Assert.Empty(cfg.GetListKategorie("Modbus", CSaLibFBCfgObjekte.SortKriterium.LfdNr));
      Assert.Equal(2, LoadShipped(1).GetListKategorie("Modbus", CSaLibFBCfgObjekte.SortKriterium.LfdNr).Count);

      // Firmware revisions: blocks and ports name revisions that exist, and each maps to a CPU release.
      Assert.Empty(cfg.IsRevisionBlockValid());
      Assert.Equal("3.70", cfg.GetRevisionFromFb(200));
      Assert.Equal("3.91", cfg.GetRevisionInputFromFb(5, 200));
      // An input the block does not have gives an empty string, not null.
      Assert.Equal("", cfg.GetRevisionInputFromFb(9, 200));
      int iRevFB, iRevIn, iRevOut;
      // CPU 6610 has a default revision of 944; 6640 has none and gives null.
      Assert.Equal(944, cfg.GetDefaultRevCPU(out iRevFB, out iRevIn, out iRevOut, "6610"));
      Assert.Null(cfg.GetDefaultRevCPU(out iRevFB, out iRevIn, out iRevOut, "6640"));
      Assert.Equal(944, cfg.GetRevCPU(3.7, "6610"));
      // Revision 3.7 maps to 944 and 3.91 to 1628; 4.0 lies above every release and gives null.
      Assert.Equal(1628, cfg.GetRevCPU(3.91, "6610"));
      Assert.Null(cfg.GetRevCPU(4.0, "6610"));
      // Revision 1000 lies between 944 and 1628 and resolves to release 3.91.
      Assert.Equal("3.91", cfg.SearchCpuReleaseFromRevision(1000, "6610").ReleaseVersion);
      // With no NotSupported entry for 6610 the result is null, not an empty dictionary.
      Assert.Null(cfg.GetNotSupportedFBs("6610"));
    }

    [Fact]
    public void EntryWithIdZeroAndPortWithNrZeroAreLeftOut()
    {
      // The file holds an entry with ID 0 and an entry 7 whose inputs appear in the order 0, 2, 1.
      string strFile = Path.GetTempFileName();
      File.WriteAllText(strFile,
        "<ArrayOfAnyType><FUNKTIONSBAUSTEINE>" +
        "<FB><FB ID=\"0\" Text=\"Leer\" /></FB>" +
        "<FB><FB ID=\"7\" Text=\"T\" /><Inputs>" +
        "<Input><Input Nr=\"0\" Bezeichnung=\"falsch\" /></Input>" +
        "<Input><Input Nr=\"2\" Bezeichnung=\"B\" /></Input>" +
        "<Input><Input Nr=\"1\" Bezeichnung=\"A\" /></Input></Inputs></FB>" +
        "</FUNKTIONSBAUSTEINE><FIRMWARE><NotSupported><fw6610 FB=\"7 ; 8 ; 8\" /></NotSupported></FIRMWARE></ArrayOfAnyType>");
      try
      {
        CSaLibFBCfgObjekte cfg = Load(strFile, 0, 0);
        Assert.Null(cfg[0]);
        XML_Fb fb = (XML_Fb)cfg[7];
        // LfdNr 2 shows that the skipped first entry still counts in the running number.
        Assert.Equal(2, fb.LfdNr);
        // Input 0 is left out, and the others are ordered by Nr, so A (1) comes before B (2)
        // whatever the file order.
        Assert.Equal(new[] { "A", "B" }, fb.CreateInputList(XmlBausteinPortFilter.ALL).Select(p => p.Bezeichnung));
        // "7 ; 8 ; 8" yields the keys 7 and 8: the spaces around the separators are dropped and
        // the repeated 8 appears once.
        Assert.Equal(new[] { 7, 8 }, cfg.GetNotSupportedFBs("6610").Keys.OrderBy(i => i));
      }
      finally
      {
        // The temporary file is deleted even when an assertion fails.
        File.Delete(strFile);
      }
    }
  }
}
