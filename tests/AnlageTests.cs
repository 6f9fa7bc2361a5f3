/*
 * Runs whole plant jobs against real files in the plants' folder. Each test copies either the
 * template or Data/Heizung.xml under a fresh plant name, loads it with Daten.LoadProjekt, acts on
 * it and checks the saved, reloaded or restored state. Loading registers the plant with Daten and
 * replaces shared globals such as Globals.ProjektInfo, so every test that loads through Daten
 * removes its plant with Daten.RemoveProjekt in a finally block. The xUnit collection keeps these
 * tests from running in parallel with the other tests of the same collection. The settings tests
 * go through RegDaten and a QuickRegistry key under the current user.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.Consistence;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.TurboDataSet;
using SA_GProDialogLib;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// The plant jobs of part 001 as the program runs them: a plant made from the template, loaded,
  /// changed and saved (Daten.LoadProjekt, SaveToDB, LoadFromDB), undo and redo, ZIP and restore,
  /// read-only load, the check of a plant, and the settings (RegDaten). The test plant
  /// Data/Heizung.xml has three devices, six function blocks, three signals and two parameters.
  /// </summary>
  [Collection("Anlage")]
  public class AnlageTests
  {
    /// <summary>
    /// The key in HwCfg.Geraete that Zg reads. PlantIsLoadedReadOnly expects this CPU id to map to
    /// station number 1.
    /// </summary>
    private const uint ID_ZG = 0x34000002;

    /// <summary>A new plant as the program makes it: the template copied into the plant's folder and loaded.</summary>
    private static Anlage NeueAnlage(string strName)
    {
      // The copy overwrites, so a file left from an earlier run under the same name does not make
      // File.Copy throw. The extra true argument is passed only when loading the template. Such a
      // plant is expected to report IsChanged before its first save.
      string strFile = Plants.Datei(strName);
      File.Copy(DriveUtil.DbVorlageNameXML(), strFile, true);
      return Daten.LoadProjekt(null, strFile, false, true);
    }

    /// <summary>The test plant under its own name in the plants' folder.</summary>
    private static string Heizung(string strName)
    {
      // Overwriting gives each plant name a fresh copy of the fixture. Tests change and save only
      // this copy, so Data/Heizung.xml itself stays as it is.
      string strFile = Plants.Datei(strName);
      File.Copy(Path.Combine("Data", "Heizung.xml"), strFile, true);
      return strFile;
    }

    private static XML_Zentralgeraet Zg(Anlage anlage)
    {
      // The cast throws InvalidCastException if the device at ID_ZG is not an XML_Zentralgeraet.
      return (XML_Zentralgeraet)anlage.HwCfg.Geraete[ID_ZG].Geraet;
    }

    [Fact]
    public void NewPlantIsChangedSavedAndLoadedAgain()
    {
      Anlage anlage = NeueAnlage("Neu1");
      try
      {
        // A plant just made from the template counts as changed and holds only one device, with
        // the loopback address and the template's function block version.
        Assert.True(anlage.IsChanged);
        Assert.Single(anlage.HwCfg.Geraete);
        Assert.Equal("127.0.0.1", Zg(anlage).IpAdr);
        Assert.Equal("3.91 - Grundausstattung", ((SaProjektInfo)Globals.ProjektInfo).Eigenschaften.GetValue("GrafProFbVersion"));

        // the change: a channel named, the editor entered
        Zg(anlage).EaListe["1"].Eigenname = "Aussentemperatur";
        ((SaProjektInfo)Globals.ProjektInfo).SetEigenschaft("Bearbeiter", "Tester");
        // SaveToDB must return true and clear IsChanged; the renamed channel and the Bearbeiter
        // property must then be found in the reloaded file.
        Assert.True(anlage.SaveToDB());
        Assert.False(anlage.IsChanged);
      }
      finally
      {
        // The plant is removed before reloading, but its file must stay, because XMLBasisFileName
        // is loaded again right after.
        Daten.RemoveProjekt(anlage.Name);
      }

      // Loaded without the template flag, the plant must not count as changed. Bearbeiter is
      // checked on Globals.ProjektInfo, which the load replaces from the file.
      Anlage geladen = Daten.LoadProjekt(null, anlage.XMLBasisFileName, false);
      try
      {
        Assert.Equal("Neu1", geladen.Name);
        Assert.False(geladen.IsChanged);
        Assert.Equal("Tester", ((SaProjektInfo)Globals.ProjektInfo).Eigenschaften.GetValue("Bearbeiter"));
        Assert.Equal("Aussentemperatur", Zg(geladen).EaListe["1"].Eigenname);
      }
      finally
      {
        Daten.RemoveProjekt(geladen.Name);
      }
    }

    [Fact]
    public void ChangeIsUndoneAndRedone()
    {
      Anlage anlage = Daten.LoadProjekt(null, Heizung("Undo1"), false);
      try
      {
        CUndoTurboDataSet ds = anlage.DataSetProjekt;
        // A freshly loaded plant has no undo state. The single store below takes both changes into
        // one state, so one restorePreviousState undoes the address and the rename together.
        Assert.Equal(0, ds.NumUndoStates);

        Zg(anlage).IpAdr = "192.168.0.10";
        // The device is written into the data set before store is called, so the stored state
        // holds the new address.
        Assert.True(anlage.HwCfg.SaveSingleHwCfg(Zg(anlage)));
        ((CSaGPItemDatenpunkt)anlage.FbCfg.DP("TA")).Name = "TA_Neu";
        anlage.store("IP und Name");
        Assert.Equal(1, ds.NumUndoStates);

        // as the main window undoes: data set, ID manager, hardware model
        ds.restorePreviousState();
        // Zg reads the hardware model, so the old address shows only after RestoreHwModell
        // rebuilds the model from the restored data set.
        anlage.m_IdMgr.Init(anlage.TurboDS);
        anlage.HwCfg.RestoreHwModell();
        Assert.Equal("127.0.0.1", Zg(anlage).IpAdr);
        Assert.NotNull(anlage.FbCfg.DP("TA"));
        Assert.Null(anlage.FbCfg.DP("TA_Neu"));

        ds.restoreNextState();
        anlage.m_IdMgr.Init(anlage.TurboDS);
        anlage.HwCfg.RestoreHwModell();
        Assert.Equal("192.168.0.10", Zg(anlage).IpAdr);
        Assert.NotNull(anlage.FbCfg.DP("TA_Neu"));
      }
      finally
      {
        Daten.RemoveProjekt(anlage.Name);
      }
    }

    [Fact]
    public void PlantIsZippedAndRestored()
    {
      Anlage anlage = Daten.LoadProjekt(null, Heizung("Zip1"), false);
      string strRestore;
      try
      {
        // A file is put into the image folder so the extraction below can check that DoZIP packs
        // the images too.
        Directory.CreateDirectory(anlage.ImagePfad);
        File.WriteAllText(anlage.ImagePfad + "\\Schema.txt", "Schema");
        anlage.DoZIP("", "Stand1", false);
        // The archive name is expected as plant name, Stand1, any middle part and _ZipV02.arc.
        // Single throws if DoZIP wrote no such file or more than one.
        string strArc = Directory.GetFiles(anlage.ArchievePfad, "Zip1_Stand1*_ZipV02.arc").Single();

        // the archive back to a ZIP, the plant file and the image out of it
        string strDir = Path.Combine(Plants.Dir, "Restore");
        // The .arc file is turned back into a ZIP file in strDir, and its path is returned for
        // FastZip to unpack. Both files are searched in all subfolders, so the test does not rely
        // on their place inside the archive.
        string strZip = ZipUtils.RestoreZipArchiveFromStringArchive(strArc, strDir);
        new FastZip().ExtractZip(strZip, strDir, null);
        strRestore = Directory.GetFiles(strDir, "Zip1.xml", SearchOption.AllDirectories).Single();
        Assert.Single(Directory.GetFiles(strDir, "Schema.txt", SearchOption.AllDirectories));

        // a change saved after the archive
        ((CSaGPItemDatenpunkt)anlage.FbCfg.DP("TA")).Name = "TA_Neu";
        // DataChanged marks the plant changed before SaveToDB, so the rename reaches the plant
        // file that the restore is to replace.
        anlage.DataChanged();
        anlage.SaveToDB();
      }
      finally
      {
        Daten.RemoveProjekt(anlage.Name);
      }

      // With the unpacked file as first argument, the plant is loaded from the archive's content
      // under its own file name. The saved rename must be gone. Two archives are expected: the one
      // from DoZIP and one of the state the restore replaced.
      Anlage restored = Daten.LoadProjekt(strRestore, anlage.XMLBasisFileName, false);
      try
      {
        Assert.NotNull(restored.FbCfg.DP("TA"));
        Assert.Null(restored.FbCfg.DP("TA_Neu"));
        // the state before the restore is kept as an archive too
        Assert.Equal(2, Directory.GetFiles(restored.ArchievePfad, "*.arc").Length);
      }
      finally
      {
        Daten.RemoveProjekt(restored.Name);
      }
    }

    [Fact]
    public void PlantIsZippedUnderTheChosenName()
    {
      Anlage anlage = Daten.LoadProjekt(null, Heizung("ZipAs1"), false);
      string strDir = Path.Combine(Plants.Dir, "Transport");
      Directory.CreateDirectory(strDir);
      // the user's answer to the dialog: folder and the free part of the name
      Timer timer = new Timer { Interval = 100 };
      // DoZIPAs shows DlgProjectArchiveUnder modally on this thread. The WinForms timer ticks from
      // that dialog's message loop, fills in folder and meta data and closes the dialog with OK.
      // Stopping at the first tick that finds the dialog makes it answer only once.
      timer.Tick += (s, e) =>
      {
        DlgProjectArchiveUnder dlg = Application.OpenForms.OfType<DlgProjectArchiveUnder>().FirstOrDefault();
        if (dlg == null) return;
        timer.Stop();
        dlg.InitDirectory = strDir;
        dlg.InitMetaData = "Abnahme";
        dlg.DialogResult = DialogResult.OK;
      };
      try
      {
        timer.Start();
        anlage.DoZIPAs();
        // The file name must carry the plant name, a middle part, the meta data typed into the
        // dialog and the suffix. The chosen folder must also be kept as TransportPath in the
        // settings.
        Assert.Single(Directory.GetFiles(strDir, "ZipAs1_*_Abnahme_ZipV02.arc"));
        Assert.Equal(strDir, Registry.Daten.TransportPath);
      }
      finally
      {
        // The timer is disposed in finally, so it cannot stay alive and close later dialogs if
        // DoZIPAs throws.
        timer.Dispose();
        Daten.RemoveProjekt(anlage.Name);
      }
    }

    [Fact]
    public void PlantIsLoadedReadOnly()
    {
      string strFile = Heizung("RO1");
      // The file's bytes are kept to prove at the end that a read-only load writes nothing back.
      byte[] before = File.ReadAllBytes(strFile);
      AnlageRO ro = new AnlageRO(strFile);
      Assert.True(ro.LoadFromDB());

      Assert.Equal("RO1", ro.Name);
      // Each value is read through the read-only plant: a data point's object identifier, a
      // function block found by id through GPObj, the count of six blocks, and the CPU-to-station
      // table.
      Assert.Equal(0x5A000003u, ((IXRIRIO.GrafPro.BACnet.IBACnet_Object)ro.FbCfg.DP("Stoerung_Pumpe")).Object_Identifier);
      Assert.Equal("PID_HK", ((CSaGPItemFunktionsbaustein)ro.GPObj(0x4F000003)).Name);
      Assert.Equal(6, ro.FbCfg.FB.GetAllFb().Count);
      Assert.Equal(1u, ro.HwCfg.CreateTabCpuIdToStationsNr()[0x34000002u]);
      // AnlageRO is not registered with Daten, so no plant named RO1 is found, and this test needs
      // no RemoveProjekt.
      Assert.Null(Daten.GetProjekt("RO1"));
      Assert.Equal(before, File.ReadAllBytes(strFile));
    }

    [Fact]
    public void CheckReportsTheNamedChannelWithoutBlock()
    {
      Anlage anlage = Daten.LoadProjekt(null, Heizung("Check1"), false);
      try
      {
        // The three devices of the fixture are present. The check must return true and put exactly
        // one Info item, whose text contains Reserve, into the channel group. No group may hold an
        // Error item.
        Assert.Equal(3, anlage.HwCfg.Geraete.Count);
        List<CheckGroup> listGroup = new List<CheckGroup>();
        Assert.True(anlage.DataConsistencyCheck(listGroup));

        CheckGroup grp = listGroup.Single(g => g.GroupIdentifier == "DataConsistencyCheck.GroupEACheck");
        CheckItem item = grp.Single();
        Assert.Equal(CheckTyp.Info, item.Typ);
        Assert.Contains("Reserve", item.Text);
        Assert.DoesNotContain(listGroup.SelectMany(g => g), i => i.Typ == CheckTyp.Error);
      }
      finally
      {
        Daten.RemoveProjekt(anlage.Name);
      }
    }

    [Fact]
    public void EmptySettingsTakeTheWorkingFoldersRootAsProjectDrive()
    {
      // Load(null) reads no registry key, so the project drive falls back to the root of the
      // working folder, e.g. C:\ when the tests run from C:\build\tests.
      RegDaten daten = new RegDaten();
      daten.Load(null);
      Assert.Equal(Path.GetPathRoot(Directory.GetCurrentDirectory()), daten.ApplicationLW);
    }

    [Fact]
    public void SettingsAreSavedAndLoaded()
    {
      // Plants.Dir is read after Plants.Init, and both the stored and the loaded transport path
      // must equal it.
      Plants.Init();
      const string strKey = @"Software\IXRIRIO AG\GrafProTests";
      try
      {
        RegDaten daten = new RegDaten();
        daten.Language = "eng";
        daten.Raster = 10;
        daten.TransportPath = Plants.Dir;
        // Only index 3 of the filter list is set to false. Index 4 is left alone, so the load can
        // be checked to keep its default true.
        daten.BACnetTabPageObjectFilterExt[3] = false;
        // a display property changed before the first save
        daten.GProPropVisu["Test"] = "1";
        QuickRegistry reg = new QuickRegistry();
        Assert.True(reg.CreateKey("HKEY_CURRENT_USER", strKey));
        // The key is closed after Save and opened again by a new QuickRegistry, so the second
        // RegDaten gets its values from the registry and not from the first object.
        daten.Save(reg);
        reg.Close();

        RegDaten geladen = new RegDaten();
        reg = new QuickRegistry();
        Assert.True(reg.OpenKey("HKEY_CURRENT_USER", strKey, false));
        geladen.Load(reg);
        reg.Close();
        Assert.Equal("eng", geladen.Language);
        Assert.Equal(10, geladen.Raster);
        Assert.Equal(Plants.Dir, geladen.TransportPath);
        Assert.False(geladen.BACnetTabPageObjectFilterExt[3]);
        Assert.Equal("1", geladen.GProPropVisu["Test"]);
        Assert.True(geladen.BACnetTabPageObjectFilterExt[4]);
        // from GrafProIni.xml
        Assert.Equal("Archiv", geladen.PathDef.GetXmlProp("Arch", "ProjectArchieve", "Path"));
        Assert.Equal(30000u, geladen.UpLoadSymTab_Timeout);
      }
      finally
      {
        // With false, DeleteSubKeyTree does not throw for a missing key, so the cleanup also runs
        // when CreateKey failed.
        Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(strKey, false);
      }
    }
  }
}
