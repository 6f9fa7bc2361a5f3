/*
 * Drives the plant file jobs of the main window from start to end and checks the result both in
 * the program and on disk. Each test first copies the heating plant under a name of its own, so no
 * two tests share a file. A nested Hauptfenster subclass then starts the window, queues the
 * answers for the dialogs an item will open, chooses the item and collects what it saw in a
 * dictionary. The test asserts on that dictionary through Ohne, and often reads the saved file
 * again through SollwertInDatei to see what reached the disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// The plant file jobs run from the main window: the File and Edit menu items and toolbar
  /// buttons, the dialogs they open answered as a user does, the result on disk and in the program.
  /// The plants are the heating plant of tests/Data (two plans, six blocks, signals, parameters,
  /// three devices) in the plants' folder of the tests.
  /// </summary>
  [Collection("Anlage")]
  public class DateiTests
  {
    /// <summary>
    /// The parameter every scenario changes and reads back. In the copied heating plant it holds
    /// 21, which is the value the tests expect after undo, restore and save-as.
    /// </summary>
    private const uint ID_SOLLWERT = 0xA8000001;

    /// <summary>
    /// Overwrite is on, so a file left behind by an earlier run is replaced and every test starts
    /// from the same plant; the path returned is the one the plants' folder gives for the name.
    /// </summary>
    private static string Heizung(string strName)
    {
      string strFile = Plants.Datei(strName);
      File.Copy(Path.Combine("Data", "Heizung.xml"), strFile, true);
      return strFile;
    }

    /// <summary>
    /// Fails with the recorded error text unless the run recorded no error and ended. "Beendet" is
    /// only tested against "False", so a value other than "True" or "False" still passes here;
    /// several tests therefore assert "True" on their own. A result without one of these keys
    /// throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<string, string> Ohne(Dictionary<string, string> res)
    {
      Assert.True(res["Fehler"] == "", res["Fehler"]);
      Assert.True(res["Beendet"] != "False", res["Fehler"] + res["Meldungen"]);
      return res;
    }

    /// <summary>The plant in work; its parameter "Sollwert_HK" changed as its sheet does (the working copy's value and change time, taken over; undo state kept).</summary>
    private static Anlage Aendern(string strWert, string strZeit)
    {
      Anlage anlage = Daten.CurrentProjekt;
      CSaGPItemParameter para = anlage.FbCfg.PARA.GetParameter(ID_SOLLWERT);
      // The value is set on a working copy and taken over with UpdateWithWorkingCopy, never
      // written to the parameter directly. The cast throws InvalidCastException if the copy is not
      // a data point item.
      CSaGPItemDP copy = (CSaGPItemDP)para.CreateWorkingCopy();
      copy.Present_Value = GpConvert.ToDouble(strWert);
      copy.Present_Value_Changed = strZeit;
      para.UpdateWithWorkingCopy(copy);
      anlage.DataChanged();
      anlage.store("Sollwert");
      return anlage;
    }

    private static string Sollwert(Anlage anlage)
    {
      // Gives "" when no plant is loaded, for example after closing, so results can be compared
      // without a null check.
      return anlage == null ? "" : anlage.FbCfg.PARA.GetParameter(ID_SOLLWERT).Wert;
    }

    private static string SollwertInDatei(string strDatei)
    {
      // Reads the file through a fresh AnlageRO and not through the plant in work, so the value is
      // what was saved, whatever the program still holds in memory.
      AnlageRO ro = new AnlageRO(strDatei);
      ro.LoadFromDB();
      return ro.FbCfg.PARA.GetParameter(ID_SOLLWERT).Wert;
    }

    // --------------------------------------------------------------------------------------------

    public class NeueAnlage : Hauptfenster
    {
      /// <summary>
      /// The FormNeueAnlage answer is queued before MenuNeu is chosen, so the dialog that the item
      /// opens finds it. The name typed there is expected to become both the plant's name and its
      /// file name.
      /// </summary>
      public Dictionary<string, string> Run(string strDir, string strName)
      {
        Starten(strDir);
        Antwort("FormNeueAnlage", f =>
        {
          Element(f, "textBoxName").Text = strName;
          ((Button)Element(f, "m_ctrlOKButton")).PerformClick();
        });
        Menue("GrafPro.MenuNeu");
        Dictionary<string, string> res = new Dictionary<string, string>();
        res["Anlage"] = Daten.CurrentProjektName;
        // Both values are taken only if the dialog led to a loaded plant; when the name is refused
        // they stay "", as does the current plant name.
        res["Datei"] = Daten.CurrentProjekt != null ? Daten.CurrentProjekt.XMLBasisFileName : "";
        res["Geraete"] = Daten.CurrentProjekt != null ? Daten.CurrentProjekt.HwCfg.Geraete.Count.ToString() : "";
        // A No is queued for ending only when a plant is loaded.
        if (Daten.CurrentProjekt != null)
          Antwort(DialogResult.No);
        res["Beendet"] = Beenden().ToString();
        return Ergebnis(res);
      }
    }

    [Fact]
    public void NewPlantIsMadeFromTheTemplateAndLoaded()
    {
      Hauptfenster.Ausfuehren<NeueAnlage>(h =>
      {
        // Nothing is copied for Neu3, unlike the other tests, so the file that must exist
        // afterwards can only come from the template.
        Dictionary<string, string> res = Ohne(h.Run(Plants.Dir, "Neu3"));
        Assert.Equal("Neu3", res["Anlage"]);
        Assert.Equal(Plants.Datei("Neu3"), res["Datei"]);
        Assert.True(File.Exists(res["Datei"]));
        // the template's controller passes the licence check of the demo mode
        Assert.Equal("1", res["Geraete"]);
        Assert.Equal("True", res["Beendet"]);
      });
    }

    [Fact]
    public void NewPlantDoesNotOverwriteAPlantOfTheSameName()
    {
      string strDatei = Heizung("Neu2");
      // The bytes from before the run. Comparing them afterwards shows the existing file was not
      // touched, not only that no plant was loaded.
      byte[] vorher = File.ReadAllBytes(strDatei);
      Hauptfenster.Ausfuehren<NeueAnlage>(h =>
      {
        Dictionary<string, string> res = Ohne(h.Run(Plants.Dir, "Neu2"));
        Assert.Equal("", res["Anlage"]);
        Assert.Contains("existiert bereits", res["Meldungen"]);
      });
      Assert.Equal(vorher, File.ReadAllBytes(strDatei));
    }

    // --------------------------------------------------------------------------------------------

    public class Oeffnen : Hauptfenster
    {
      public Dictionary<string, string> Run(string strDir, string strName)
      {
        // Starten's second argument is true only for the run without a name, in which nothing is
        // opened. "BeimStart" records the current plant right after the start.
        Starten(strDir, strName == null);
        Dictionary<string, string> res = new Dictionary<string, string>();
        res["BeimStart"] = Daten.CurrentProjektName;
        if (strName != null)
          Oeffnen(strName);
        res["Anlage"] = Daten.CurrentProjektName;
        // GetAllFb lists the plant's blocks; the heating plant has six.
        res["Bausteine"] = Daten.CurrentProjekt != null ? Daten.CurrentProjekt.FbCfg.FB.GetAllFb().Count.ToString() : "";
        res["Beendet"] = Beenden().ToString();
        return Ergebnis(res);
      }
    }

    [Fact]
    public void PlantIsOpenedAndReopenedAtTheNextStart()
    {
      Heizung("Offen1");
      Hauptfenster.Ausfuehren<Oeffnen>(h =>
      {
        Dictionary<string, string> res = Ohne(h.Run(Plants.Dir, "Offen1"));
        Assert.True(res["Beendet"] == "True", res["Fehler"] + res["Meldungen"]);
        Assert.Equal("Offen1", res["Anlage"]);
        Assert.Equal("6", res["Bausteine"]);
        Assert.Equal("True", res["Beendet"]);
      });
      // the next start opens it again
      Hauptfenster.Ausfuehren<Oeffnen>(h =>
      {
        // With a null name nothing is opened, so "BeimStart" can only name a plant the program
        // opened by itself at start.
        Dictionary<string, string> res = Ohne(h.Run(Plants.Dir, null));
        Assert.Equal("Offen1", res["BeimStart"]);
      });
    }

    [Fact]
    public void PlantWithTwoControllersIsRefusedInDemoMode()
    {
      string strDatei = Heizung("ZweiZG");
      XmlDocument doc = new XmlDocument();
      doc.Load(strDatei);
      // The controller row with idHW 0x34000002 is cloned as 0x34000005. Three substrings of its
      // Options text are replaced in the copy. A SelectSingleNode that matches nothing would end
      // the test in a NullReferenceException.
      XmlElement zg = (XmlElement)doc.SelectSingleNode("//Table[@Name='TabHardwareGeraete']/Row[@idHW='0x34000002']");
      XmlElement zg2 = (XmlElement)zg.CloneNode(true);
      zg2.SetAttribute("idHW", "0x34000005");
      zg2.SetAttribute("Options", zg.GetAttribute("Options").Replace("\"1\"", "\"2\"").Replace("127.0.0.1", "127.0.0.2").Replace("<BACnetDevice Wert=\"0\"", "<BACnetDevice Wert=\"2\""));
      zg.ParentNode.AppendChild(zg2);
      // its channels (I/O IDs of their own, no block)
      int i = 0x10;
      // Every channel row of the first controller is cloned for the second. Its idPIO is built
      // from a two-digit hex counter starting at 0x10: three channels become 0x47000010,
      // 0x47000011 and 0x47000012, and i is left at 0x13.
      foreach (XmlElement ea in doc.SelectNodes("//Table[@Name='TabHardwareEA']/Row[@idHW='0x34000002']"))
      {
        XmlElement ea2 = (XmlElement)ea.ParentNode.AppendChild(ea.CloneNode(true));
        ea2.SetAttribute("idHW", "0x34000005");
        ea2.SetAttribute("idPIO", "0x470000" + (i++).ToString("X2"));
        ea2.RemoveAttribute("idFB");
      }
      ((XmlElement)doc.SelectSingleNode("//Table[@Name='IDManager']/Row[@Name='EA']")).SetAttribute("LfdNr", i.ToString());
      ((XmlElement)doc.SelectSingleNode("//Table[@Name='IDManager']/Row[@Name='DEVICE']")).SetAttribute("LfdNr", "5");
      // Just above, the LfdNr of EA was set to i written in decimal (0x13 gives "19") and that of
      // DEVICE to 5, the last digit of the new device ID. The file is then saved over the copy.
      doc.Save(strDatei);

      Hauptfenster.Ausfuehren<Oeffnen>(h =>
      {
        // The second controller must make the demo mode refuse the plant: no plant is loaded and a
        // message names "Lizenz".
        Dictionary<string, string> res = Ohne(h.Run(Plants.Dir, "ZweiZG"));
        Assert.Equal("", res["Anlage"]);
        Assert.Contains("Lizenz", res["Meldungen"]);
      });
    }

    // --------------------------------------------------------------------------------------------

    public class SpeichernSchliessen : Hauptfenster
    {
      public Dictionary<string, string> Run(string strDir)
      {
        Starten(strDir);
        Oeffnen("Sp1");
        Dictionary<string, string> res = new Dictionary<string, string>();
        // The first change is saved with the Save item. "NachSpeichern" joins the value read back
        // from the file with IsChanged; "22 False" is expected, because saving clears the flag.
        Ui(() => Aendern("22", "1700000000"));
        Menue("GrafPro.MenuSpeichern");
        string strDatei = Daten.CurrentProjekt.XMLBasisFileName;
        res["NachSpeichern"] = SollwertInDatei(strDatei) + " " + Daten.CurrentProjekt.IsChanged;
        // closing a changed plant: close it? yes; save it? yes
        Ui(() => Aendern("23", "1700000100"));
        // Both Yes answers are queued before Schliessen, in the order its prompts come. After
        // closing no plant is current, so the name part is empty, and the result reads "|23" once
        // the second change reached the file.
        Antwort(DialogResult.Yes);
        Antwort(DialogResult.Yes);
        Menue("GrafPro.MenuSchliessen");
        res["NachSchliessen"] = Daten.CurrentProjektName + "|" + SollwertInDatei(strDatei);
        res["Beendet"] = Beenden().ToString();
        return Ergebnis(res);
      }
    }

    [Fact]
    public void ChangedPlantIsSavedAndClosedWithTheSavePrompt()
    {
      Heizung("Sp1");
      Hauptfenster.Ausfuehren<SpeichernSchliessen>(h =>
      {
        Dictionary<string, string> res = Ohne(h.Run(Plants.Dir));
        Assert.Equal("22 False", res["NachSpeichern"]);
        Assert.Equal("|23", res["NachSchliessen"]);
        // Each prompt names the plant, so exactly two message lines containing "Anlage Sp1" show
        // that both prompts appeared and no third one did.
        Assert.Equal(2, res["Meldungen"].Split('\n').Count(m => m.Contains("Anlage Sp1")));
      });
    }

    public class Beenden : Hauptfenster
    {
      public Dictionary<string, string> Run(string strDir, DialogResult antwort)
      {
        Starten(strDir);
        Oeffnen("Ende1");
        Ui(() => Aendern("24", "1700000000"));
        // The answer is queued for ending with a changed plant. With Yes, the test expects 24 in
        // the file and a message naming "Speichern".
        Antwort(antwort);
        Dictionary<string, string> res = new Dictionary<string, string>();
        res["Beendet"] = Beenden().ToString();
        return Ergebnis(res);
      }
    }

    [Fact]
    public void ExitOffersToSaveTheChangedPlants()
    {
      string strDatei = Heizung("Ende1");
      Hauptfenster.Ausfuehren<Beenden>(h =>
      {
        Dictionary<string, string> res = Ohne(h.Run(Plants.Dir, DialogResult.Yes));
        Assert.Equal("True", res["Beendet"]);
        Assert.Contains("Speichern", res["Meldungen"]);
      });
      Assert.Equal("24", SollwertInDatei(strDatei));
    }

    // --------------------------------------------------------------------------------------------

    public class SpeichernUnter : Hauptfenster
    {
      public Dictionary<string, string> Run(string strDir)
      {
        Starten(strDir);
        Oeffnen("Orig");
        Ui(() => Aendern("25", "1700000000"));
        Dictionary<string, string> res = new Dictionary<string, string>();
        // The proposed name is read before OK is pressed, so the name offered (Orig_1) is checked
        // apart from the name the plant then carries.
        Antwort("DlgSaveAsNewProject", f =>
        {
          res["Vorschlag"] = Element(f, "txtName").Text;
          ((Button)Element(f, "btnOK")).PerformClick();
        });
        Menue("GrafPro.MenuSpeichernUnter");
        res["Anlage"] = Daten.CurrentProjektName;
        res["Sollwert"] = Sollwert(Daten.CurrentProjekt);
        res["Beendet"] = Beenden().ToString();
        return Ergebnis(res);
      }
    }

    [Fact]
    public void PlantIsSavedAsNewProject()
    {
      string strOrig = Heizung("Orig");
      Hauptfenster.Ausfuehren<SpeichernUnter>(h =>
      {
        Dictionary<string, string> res = Ohne(h.Run(Plants.Dir));
        Assert.Equal("Orig_1", res["Vorschlag"]);
        Assert.Equal("Orig_1", res["Anlage"]);
        Assert.Equal("25", res["Sollwert"]);
      });
      Assert.Equal("25", SollwertInDatei(Plants.Datei("Orig_1")));
      // The original file still holds 21: the change made before save-as went only into the new
      // plant.
      Assert.Equal("21", SollwertInDatei(strOrig));
    }

    // --------------------------------------------------------------------------------------------

    public class ZipSichernWiederherstellen : Hauptfenster
    {
      public Dictionary<string, string> Run(string strDir)
      {
        Starten(strDir);
        Oeffnen("Zip3");
        Dictionary<string, string> res = new Dictionary<string, string>();
        // "Archive" counts the files in the plant's archive folder right after ZipSave; one is
        // expected for a freshly copied plant.
        Menue("GrafPro.ZipSave");
        res["Archive"] = Directory.GetFiles(Daten.CurrentProjekt.ArchievePfad).Length.ToString();
        // a change saved after the archive
        Ui(() => Aendern("26", "1700000000"));
        Menue("GrafPro.MenuSpeichern");
        // restore: the plant, its archive, the archive's project info, overwrite? yes
        Antwort("FormOpenAnlage", f => ZeileDoppelklicken((IXRIRIO.MSGrid.CMSGrid)Element(f, "cmsGrid"), "Zip3"));
        Antwort("FormOpenAnlage", f =>
        {
          // the archive's row: its "Erstellt" and "Letzte Änderung"
          IXRIRIO.MSGrid.CMSGrid grid = (IXRIRIO.MSGrid.CMSGrid)Element(f, "cmsGrid");
          // Skip(1).Take(2) takes cells 1 and 2 of the top row. The test compares them with the
          // times it wrote into the plant file, so they must come from the plant and not from the
          // moment of archiving.
          res["Zeile"] = string.Join("|", grid.rows[0].cells.Skip(1).Take(2).Select(c => ((IXRIRIO.MSGrid.CGridTextCell)c).Value));
          ZeileDoppelklicken(grid, null);
        });
        Antwort("FormProjektInfo", f => ((Button)Element(f, "btnOK")).PerformClick());
        Antwort(DialogResult.Yes);
        // After the restore both the program and the file hold 21 again; the 26 saved after the
        // archive was made is gone.
        Menue("GrafPro.ZipRestore");
        res["Anlage"] = Daten.CurrentProjektName;
        res["Sollwert"] = Sollwert(Daten.CurrentProjekt);
        res["Beendet"] = Beenden().ToString();
        return Ergebnis(res);
      }
    }

    [Fact]
    public void PlantIsZippedAndRestoredFromItsArchive()
    {
      string strDatei = Heizung("Zip3");
      // created and last changed long before it is archived
      string strErstellt = new DateTime(2020, 2, 1, 10, 0, 0).ToString(), strGeaendert = new DateTime(2020, 3, 1, 11, 0, 0).ToString();
      // A Wert attribute is added to both project info rows by plain text replacement. The times
      // are formatted with DateTime.ToString, the same form the test later compares the grid cells
      // against.
      File.WriteAllText(strDatei, File.ReadAllText(strDatei).Replace("Bezeichnung=\"Erstellt\"", "Bezeichnung=\"Erstellt\" Wert=\"" + strErstellt + "\"").Replace("Bezeichnung=\"Geändert\"", "Bezeichnung=\"Geändert\" Wert=\"" + strGeaendert + "\""));
      Hauptfenster.Ausfuehren<ZipSichernWiederherstellen>(h =>
      {
        Dictionary<string, string> res = Ohne(h.Run(Plants.Dir));
        Assert.Equal("1", res["Archive"]);
        Assert.Equal(strErstellt + "|" + strGeaendert, res["Zeile"]);
        Assert.Equal("Zip3", res["Anlage"]);
        Assert.Equal("21", res["Sollwert"]);
      });
      Assert.Equal("21", SollwertInDatei(strDatei));
    }

    public class ZipSichernUnter : Hauptfenster
    {
      public Dictionary<string, string> Run(string strDir, string strZiel)
      {
        Starten(strDir);
        Oeffnen("ZipAs3");
        // The archive dialog is filled through its properties. Setting DialogResult on a modal
        // form closes it, so no button is pressed.
        Antwort("DlgProjectArchiveUnder", f =>
        {
          SA_GProDialogLib.DlgProjectArchiveUnder dlg = (SA_GProDialogLib.DlgProjectArchiveUnder)f;
          dlg.InitDirectory = strZiel;
          dlg.InitMetaData = "Abnahme";
          dlg.DialogResult = DialogResult.OK;
        });
        Menue("GrafPro.ZipSaveAs");
        Dictionary<string, string> res = new Dictionary<string, string>();
        // restored through "Suchen...": the archive chosen in the file dialog, its project information
        // shown, OK, overwrite? yes
        string strArchiv = Directory.GetFiles(strZiel).FirstOrDefault() ?? "";
        // The archive to pick is the first file in the target folder, or "" if there is none; the
        // test creates that folder just before. The search button is clicked through BeginInvoke,
        // so the click runs after this answer returns, and the file dialog it opens is served by
        // the next queued answer.
        Antwort("FormOpenAnlage", f => f.BeginInvoke((Action)(() => ((Button)Element(f, "btnSearch")).PerformClick())));
        Antwort("DialogForm", f => DateiWaehlen(f, strArchiv));
        Antwort("FormProjektInfo", f =>
        {
          IXRIRIO.GrafPro.WmBibliothek.SaProjektInfo info = ((GrafPro2.FormProjektInfo)f).ProjektInfo;
          // The project info taken from the archive must give the plant's name and the folder of
          // its file.
          res["Info"] = info == null ? "" : info.Projektname + "|" + info.Projektverzeichnis;
          ((Button)Element(f, "btnOK")).PerformClick();
        });
        Antwort(DialogResult.Yes);
        Menue("GrafPro.ZipRestore");
        res["Anlage"] = Daten.CurrentProjektName;
        res["Beendet"] = Beenden().ToString();
        return Ergebnis(res);
      }
    }

    [Fact]
    public void PlantIsZippedUnderTheChosenName()
    {
      Heizung("ZipAs3");
      string strZiel = Path.Combine(Plants.Dir, "Transport3");
      Directory.CreateDirectory(strZiel);
      Hauptfenster.Ausfuehren<ZipSichernUnter>(h =>
      {
        Dictionary<string, string> res = Ohne(h.Run(Plants.Dir, strZiel));
        Assert.Contains("ZipAs3_", res["Meldungen"]);
        Assert.Equal("ZipAs3|" + Path.GetDirectoryName(Plants.Datei("ZipAs3")), res["Info"]);
        Assert.Equal("ZipAs3", res["Anlage"]);
      });
      // Single fails on zero files and on two or more. The pattern shows that the metadata
      // "Abnahme" set in the dialog becomes part of the archive's file name.
      Assert.Single(Directory.GetFiles(strZiel, "ZipAs3_*_Abnahme_ZipV02.arc"));
    }

    // --------------------------------------------------------------------------------------------

    public class ParameterUebernahme : Hauptfenster
    {
      public Dictionary<string, string> Run(string strDir)
      {
        Starten(strDir);
        Oeffnen("Para1");
        Dictionary<string, string> res = new Dictionary<string, string>();
        // the archive holds 27, the plant goes on with 21 (changed later)
        Ui(() => Aendern("27", "1700000000"));
        // A Yes is queued for ZipSave while the plant holds an unsaved change.
        Antwort(DialogResult.Yes);
        Menue("GrafPro.ZipSave");
        Ui(() => Aendern("21", "1700000100"));
        Menue("GrafPro.MenuSpeichern");
        Antwort("FormOpenAnlage", f => ZeileDoppelklicken((IXRIRIO.MSGrid.CMSGrid)Element(f, "cmsGrid"), null));
        Antwort("FormProjektInfo", f => ((Button)Element(f, "btnOK")).PerformClick());
        // Only the parameters are taken from the archive. The expected Sollwert is the archived
        // 27, and the protocol in log file 1 must name Sollwert_HK.
        Menue("GrafPro.ZipParaUebernahme");
        res["Sollwert"] = Sollwert(Daten.CurrentProjekt);
        // The log file is read only if it exists; otherwise "" is kept, which then shows in the
        // assertion message.
        res["Protokoll"] = File.Exists(DriveUtil.LogFilename(1)) ? File.ReadAllText(DriveUtil.LogFilename(1)) : "";
        Antwort(DialogResult.No);
        res["Beendet"] = Beenden().ToString();
        return Ergebnis(res);
      }
    }

    [Fact]
    public void ParametersAreTakenOverFromAnArchive()
    {
      // the set point with its limits (a value outside is clamped)
      string strDatei = Heizung("Para1");
      // Replace finds the set point's escaped property text, ending in /&gt; and followed by its
      // Wert of 21, and inserts limits of 10 and 30. The archived 27 lies inside them, so it must
      // arrive unchanged. If the text does not match, the file stays as it was and no limits
      // apply.
      File.WriteAllText(strDatei, File.ReadAllText(strDatei).Replace("Units=\"$dim_grad-C\" /&gt;' Wert=\"21\"", "Units=\"$dim_grad-C\" Min_Pres_Value=\"10\" Max_Pres_Value=\"30\" /&gt;' Wert=\"21\""));
      Hauptfenster.Ausfuehren<ParameterUebernahme>(h =>
      {
        Dictionary<string, string> res = Ohne(h.Run(Plants.Dir));
        Assert.True(res["Sollwert"] == "27", res["Meldungen"] + "\n----\n" + res["Protokoll"]);
        Assert.Contains("Sollwert_HK", res["Protokoll"]);
      });
    }

    // --------------------------------------------------------------------------------------------

    public class RueckgaengigWiederholen : Hauptfenster
    {
      public Dictionary<string, string> Run(string strDir)
      {
        Starten(strDir);
        Oeffnen("Undo3");
        Dictionary<string, string> res = new Dictionary<string, string>();
        Ui(() => Aendern("28", "1700000000"));
        // Undo is done through the menu and redo through the toolbar's split button, so both ways
        // are covered. Because Aendern kept the undo state, undo returns to 21.
        Menue("GrafPro.MenuUndo");
        res["Undo"] = Sollwert(Daten.CurrentProjekt);
        Werkzeug("toolSplitBtnRedo");
        res["Redo"] = Sollwert(Daten.CurrentProjekt);
        // The No is queued for ending while the plant still holds the redone change.
        Antwort(DialogResult.No);
        res["Beendet"] = Beenden().ToString();
        return Ergebnis(res);
      }
    }

    [Fact]
    public void ChangeIsUndoneAndRedone()
    {
      Heizung("Undo3");
      Hauptfenster.Ausfuehren<RueckgaengigWiederholen>(h =>
      {
        Dictionary<string, string> res = Ohne(h.Run(Plants.Dir));
        Assert.Equal("21", res["Undo"]);
        Assert.Equal("28", res["Redo"]);
      });
    }

    // --------------------------------------------------------------------------------------------

    public class PlanKopieren : Hauptfenster
    {
      public Dictionary<string, string> Run(string strDir)
      {
        Starten(strDir);
        Oeffnen("Ziel1");
        Dictionary<string, string> res = new Dictionary<string, string>();
        // The source plant is picked by its row in the open list; the plan dialog that follows
        // lists its plans.
        Antwort("FormOpenAnlage", f => ZeileDoppelklicken((IXRIRIO.MSGrid.CMSGrid)Element(f, "cmsGrid"), "Quelle1"));
        Antwort("FormSelectPlanEx", f =>
        {
          TreeView tree = (TreeView)Element(f, "treePlaene");
          // Searches the second and third levels of the tree: each child of the root is listed
          // after its own children. First throws InvalidOperationException if no node reads
          // "Heizkreis".
          tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>().Concat(new[] { n })).First(n => n.Text == "Heizkreis");
          ((Button)Element(f, "btnOK")).PerformClick();
        });
        Menue("GrafPro.KopierenAusProjekt");
        // The copied plan is read from the window's CopyDataObject. "as" gives null for any other
        // kind of object, and then all three results are "".
        IXRIRIO.GrafPro.CopyDaten.DataInPlan plan = ((SaPluginInterface.IAppFormFunc)Form).CopyDataObject as IXRIRIO.GrafPro.CopyDaten.DataInPlan;
        // The plan ID is written as eight hex digits, for example "80000002" for the plan the test
        // expects.
        res["Von"] = plan != null ? plan.AnlagenName + " " + plan.PlanIDFromCopy.ToString("X8") : "";
        res["Bausteine"] = plan != null ? string.Join(",", plan.listFB.Select(fb => fb.Name).OrderBy(n => n)) : "";
        res["Datenpunkte"] = plan != null ? plan.tabDP.Count.ToString() : "";
        res["Beendet"] = Beenden().ToString();
        return Ergebnis(res);
      }
    }

    [Fact]
    public void PlanIsCopiedFromAnotherPlant()
    {
      Heizung("Ziel1");
      Heizung("Quelle1");
      Hauptfenster.Ausfuehren<PlanKopieren>(h =>
      {
        Dictionary<string, string> res = Ohne(h.Run(Plants.Dir));
        Assert.Equal("Quelle1 80000002", res["Von"]);
        Assert.Equal("AA_Ventil,AE_TA,MW_TA,PID_HK", res["Bausteine"]);
        // TA, Y_HK and the two parameters
        Assert.Equal("4", res["Datenpunkte"]);
      });
    }
  }
}
