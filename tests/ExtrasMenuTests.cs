/*
 * Runs the main window in a second application domain and clicks items of its Extras menu as a
 * user would, then checks what the settings, the registry and the plant kept. Each test creates
 * Lauf inside that domain, calls one scenario and reads Fehler, Gesehen and Werte back through the
 * proxy. It then unloads the domain and deletes the run's folder. Run shows the window with two
 * timers: one answers each modal or topmost form with the answer current at that moment, the other
 * runs the steps one by one and closes the window after the last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.WmBibliothek;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// The Extras menu run from the main window (as StartTests, in a domain of its own): settings,
  /// licence install, diagnostics. The dialogs the items open are answered by a timer.
  /// </summary>
  [Collection("Anlage")]
  public class ExtrasMenuTests
  {
    /// <summary>
    /// Derives from MarshalByRefObject, so the test gets a proxy and every call runs inside the
    /// second domain, where the window's static state lives.
    /// </summary>
    public class Lauf : MarshalByRefObject
    {
      public List<string> Fehler = new List<string>();
      public List<string> Gesehen = new List<string>();
      public Dictionary<string, string> Werte = new Dictionary<string, string>();
      /// <summary>
      /// A folder of its own for each run, named from a fresh GUID. It serves as the plants' path,
      /// the source of the licence file and the target of the error report.
      /// </summary>
      public string Dir = Path.Combine(Path.GetTempPath(), "GrafProExtras_" + Guid.NewGuid().ToString("N"));
      private GrafPro2.AppMainForm m_form;
      private const string Schluessel = @"Software\IXRIRIO AG\GrafPro";
      private RegDaten m_alt;
      /// <summary>
      /// The answer for dialogs that come up. By default it returns false, which makes the timer
      /// close the form.
      /// </summary>
      private Func<Form, bool> m_antwort = f => false;

      /// <summary>The program's settings as its next start reads them.</summary>
      private static RegDaten Laden()
      {
        RegDaten daten = new RegDaten();
        QuickRegistry reg = new QuickRegistry();
        // If the key cannot be opened, the defaults of a new RegDaten are returned.
        if (reg.OpenKey("HKEY_CURRENT_USER", Schluessel, false)) daten.Load(reg);
        reg.Close();
        return daten;
      }

      /// <summary>The settings as they were before the run are written back.</summary>
      private void Zuruecksetzen()
      {
        QuickRegistry reg = new QuickRegistry();
        // Flush writes the restored key to the registry store at once, before the next test reads
        // the settings.
        if (reg.CreateKey("HKEY_CURRENT_USER", Schluessel)) m_alt.Save(reg);
        reg.Close();
        Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Schluessel).Flush();
      }

      /// <summary>
      /// Searches depth first through the items and their drop-downs for the TALtag key; the first
      /// match in menu order wins, and null means none was found.
      /// </summary>
      private static ToolStripItem Item(ToolStripItemCollection col, string strTal)
      {
        foreach (ToolStripItem it in col)
        {
          if (it.Tag is TALtag && ((TALtag)it.Tag).IdTalStr() == strTal) return it;
          ToolStripItem sub = it is ToolStripDropDownItem ? Item(((ToolStripDropDownItem)it).DropDownItems, strTal) : null;
          if (sub != null) return sub;
        }
        return null;
      }

      /// <summary>Clicks the Extras item with the TAL key after the menu set its state; the dialogs it opens go to antwort.</summary>
      private void Klick(string strTal, Func<Form, bool> antwort)
      {
        ToolStripMenuItem extras = (ToolStripMenuItem)Item(m_form.MainMenuStrip.Items, "GrafPro.TopMenuExtras");
        extras.ShowDropDown();
        ToolStripItem it = Item(extras.DropDownItems, strTal);
        if (!it.Enabled || !it.Available) Fehler.Add(strTal + ": not offered");
        // The answer is active only while the click runs. Modal dialogs opened by the item run
        // their loops inside PerformClick, where the answer timer still ticks; afterwards the
        // default closes any other form.
        m_antwort = antwort;
        it.PerformClick();
        m_antwort = f => false;
        extras.HideDropDown();
      }

      /// <summary>The common dialog (file, folder) a form of Mono shows.</summary>
      private static CommonDialog Dialog(Form f)
      {
        // Each level of the type chain is searched, because GetFields does not return private
        // fields declared in base classes. The first field holding a CommonDialog wins, and null
        // means none was found.
        for (Type t = f.GetType(); t != null; t = t.BaseType)
          foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            if (fi.GetValue(f) is CommonDialog) return (CommonDialog)fi.GetValue(f);
        return null;
      }

      /// <summary>Types the text into the grid cell of the row and ends the edit.</summary>
      private static void Eingabe(Form f, int iRow, string strText)
      {
        // Only direct children of the form are searched for the grid; First throws if there is
        // none.
        IXRIRIO.MSGrid.CMSGrid grid = f.Controls.OfType<IXRIRIO.MSGrid.CMSGrid>().First();
        grid.editCell(grid.rows[iRow].cells[0]);
        grid.editControl.Text = strText;
        grid.endEdit(true);
      }

      /// <summary>
      /// Finds the button among all nested controls; an unknown name throws
      /// IndexOutOfRangeException.
      /// </summary>
      private static void Druecken(Form f, string strButton)
      {
        ((Button)f.Controls.Find(strButton, true)[0]).PerformClick();
      }

      private void Run(params Action[] schritte)
      {
        // The window runs on its own thread in STA, as Windows Forms needs. It is a background
        // thread, so a hung window does not keep the process alive; the caller waits up to 180000
        // ms, that is three minutes.
        Thread t = new Thread(delegate ()
        {
          try
          {
            // Exceptions the message loop does not handle are collected instead of being shown.
            Application.ThreadException += delegate (object s, ThreadExceptionEventArgs e) { Fehler.Add(e.Exception.ToString()); };
            Hauptfenster.OhneLetzteAnlage();
            m_form = new GrafPro2.AppMainForm();
            System.Windows.Forms.Timer antworten = new System.Windows.Forms.Timer { Interval = 200 };
            antworten.Tick += delegate
            {
              // Only modal or topmost forms other than the main window are answered, and each only
              // once: the Tag "beantwortet" marks it for later ticks. Gesehen gets the text of a
              // message box from its private msgbox_text field if there is one, otherwise the
              // texts of its controls.
              foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal || f.TopMost).ToList())
              {
                if (f == m_form || f.Tag as string == "beantwortet") continue;
                f.Tag = "beantwortet";
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                Gesehen.Add(f.GetType().Name + ": " + f.Text + " | " + (text != null ? text.GetValue(f) : string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text))));
                // The answer is captured at this tick, so a form keeps the answer of the click
                // that was running when the form appeared.
                Func<Form, bool> antwort = m_antwort;
                // posted, so that a dialog the answer opens is answered by this timer too
                f.BeginInvoke((Action)delegate
                {
                  try
                  {
                    // A false answer, or any exception, closes the form, so a form that no step
                    // expects cannot block the run.
                    if (!antwort(f)) f.Close();
                  }
                  catch (Exception e)
                  {
                    Fehler.Add(e.ToString());
                    f.Close();
                  }
                });
              }
            };
            Queue<Action> queue = new Queue<Action>(schritte);
            System.Windows.Forms.Timer schritt = new System.Windows.Forms.Timer { Interval = 500 };
            schritt.Tick += delegate
            {
              // The timer is stopped before the step runs. A step may open modal loops, which
              // would otherwise deliver the next tick and start the next step inside the current
              // one. After the last step the main window is closed, which ends Application.Run.
              schritt.Stop();
              try { queue.Dequeue()(); } catch (Exception e) { Fehler.Add(e.ToString()); }
              if (queue.Count > 0) schritt.Start(); else m_form.Close();
            };
            // Both timers start only once the window is shown.
            m_form.Shown += delegate { antworten.Start(); schritt.Start(); };
            Application.Run(m_form);
            if (m_form.FatalException != null) Fehler.Add(m_form.FatalException.ToString());
          }
          catch (Exception e)
          {
            Fehler.Add(e.ToString());
          }
        });
        t.SetApartmentState(ApartmentState.STA);
        t.IsBackground = true;
        t.Start();
        if (!t.Join(180000))
          Fehler.Add("the main window did not close");
      }

      private IXRIRIO.GrafPro.DataBase.Anlage Oeffnen()
      {
        // The plants' path points to the run's folder, and the template is copied there as
        // Extras.xml only on first use. A later call therefore loads the file an earlier step
        // saved.
        DriveUtil.SetAnlagenPfad(Dir);
        string strDir = DriveUtil.ProjektDirectoryVorlage("Extras");
        if (!File.Exists(strDir + "\\Extras.xml"))
        {
          DriveUtil.CreateDirectoryGP(strDir);
          File.Copy(DriveUtil.DbVorlageNameXML(), strDir + "\\Extras.xml");
        }
        IXRIRIO.GrafPro.DataBase.Anlage anl = Daten.LoadProjekt(null, strDir + "\\Extras.xml", false, true);
        m_form.UpdateToolButton(null);
        return anl;
      }

      private static string Info(string strName)
      {
        return ((SaProjektInfo)Globals.ProjektInfo).GetEigenschaft(strName).Wert;
      }

      public void Einstellungen()
      {
        // The settings are kept before the run and written back at the end, since this scenario
        // changes language, library folder, editors and project drive in the registry.
        m_alt = Laden();
        Run(delegate { Oeffnen(); },
          delegate
          {
            Klick("GrafPro.MenuExtraPasswortManager", f => { Eingabe(f, 0, "Geheim1"); Druecken(f, "m_ctrlOKButton"); return true; });
            // harmless mistake: 999999 ms lies above Maxwert and is clamped
            Klick("GrafPro.MenuExtraTimeout", f => { Eingabe(f, 0, "999999"); Druecken(f, "m_ctrlOKButton"); return true; });
            Klick("GrafPro.MenuExtraModbusGeraete", f =>
            {
              // Only the Modbus device form is filled. Any other form the item raises, such as the
              // message refusing the register, gets false and is closed.
              if (!(f is IXRIRIO.GrafPro.HwForms.FormModbusProCfg)) return false;
              Druecken(f, "btnNeu");
              f.Controls.Find("txtName", true)[0].Text = "Zaehler Halle";
              // harmless mistake: register 2 (Leistung) typed for Status is refused
              Eingabe(f, 0, "2");
              Druecken(f, "btnOK");
              return true;
            });
            // Each list gets one entry that already exists, which the program refuses with a
            // message, and one new entry. The test expects both messages in Gesehen and only the
            // new entries in the lists.
            Klick("GrafPro.MenuExtraDimensionsliste", f => Hinzufuegen(f, "txtEinheit", "kW", "m³"));
            Klick("GrafPro.MenuExtraErsatztextliste", f => Hinzufuegen(f, "txtNeu", "Ein", "Stoerung"));
            // Read before the plant is saved and removed: the timeout the communication settings
            // hold now, and whether the plant was marked as modified.
            Werte["RegTimeout"] = Registry.Daten.CmdM_SendCmdTimeout.ToString();
            Werte["Modified"] = Daten.CurrentProjekt.Modified.ToString();
            Daten.CurrentProjekt.SaveToDB();
            Daten.RemoveProjekt("Extras");
          },
          delegate
          {
            // A separate step loads the plant again from the file saved in the previous step, so
            // PWD1 and the timeout show what was persisted.
            Oeffnen();
            Werte["PWD1"] = Info("PWD1");
            Werte["CmdM_SendCmdTimeout"] = Info("CmdM_SendCmdTimeout");
            // The language item opens nothing to answer; the chosen language is checked in the
            // registry after the run.
            Klick("GrafPro.Lang.eng", f => false);
            Klick("GrafPro.MenuExtProg", f =>
            {
              DataGridView grid = FindGrid(f);
              int iRow = grid.NewRowIndex;
              foreach (string strText in new[] { ".txt", "/usr/bin/editor" })
              {
                // In the grid's new row, cell 0 takes the extension and cell 1 the program. Each
                // edit is begun and ended so the grid commits it.
                grid.CurrentCell = grid.Rows[iRow].Cells[strText == ".txt" ? 0 : 1];
                grid.BeginEdit(true);
                grid.EditingControl.Text = strText;
                grid.EndEdit();
              }
              Druecken(f, "m_ctrlApplyButton");
              return true;
            });
            Klick("GrafPro.BibVerzeichnis", f =>
            {
              // The same answer serves two forms. In the settings form Waehlen finds no common
              // dialog and returns false, so the custom path is chosen and search is pressed. The
              // folder dialog that search opens during that click then gets $AppLib under Dir from
              // Waehlen.
              if (Waehlen(f, Path.Combine(Dir, "$AppLib"))) return true;
              ((RadioButton)f.Controls.Find("rbCustom", true)[0]).PerformClick();
              Druecken(f, "btnSearchPath");
              Druecken(f, "m_ctrlOKButton");
              return true;
            });
            Klick("GrafPro.FlagOnlineLabel", f => false);
            Werte["OnlineLabel"] = Globals.ShowOnlineLabel.ToString();
            // The device is looked up by its library key "1001"; "Modbus" joins its library name
            // with the text of register 1.
            XML_ModbusGeraet mb = Daten.HwLibrary.Find("1001") as XML_ModbusGeraet;
            Werte["Modbus"] = mb != null ? mb.NameBibl + " " + mb.FindRegister(1).Bezeichnung : "";
            Werte["Dim"] = string.Join(" ", ((SaDimensionListe)Globals.DimensionList).Select(d => d.Text));
            Werte["Ersatztext"] = string.Join(" ", (IXRIRIO.GrafPro.Bibliothek.Ersatztexte)Globals.Ersatztexte(0));
            Daten.RemoveProjekt("Extras");
            // the project drive (the drives are the items of its submenu)
            ToolStripMenuItem laufwerke = (ToolStripMenuItem)Item(m_form.MainMenuStrip.Items, "GrafPro.Projektlaufwerk");
            // The last drive in the submenu is clicked; its text is later compared with the drive
            // the registry holds after the run.
            ToolStripItem laufwerk = laufwerke.DropDownItems[laufwerke.DropDownItems.Count - 1];
            laufwerk.PerformClick();
            Werte["LW"] = laufwerk.Text;
          });
        // Read after the window has closed, the way the next start would read it; the old settings
        // are restored afterwards.
        RegDaten neu = Laden();
        Werte["Language"] = neu.Language;
        Werte["Bib"] = neu.ApplicationLibraryDirectory;
        Werte["Editor"] = neu.GProProp.ExtEditoren[".txt"] as string;
        Werte["LWneu"] = neu.ApplicationLW;
        Zuruecksetzen();
      }

      /// <summary>Adds a unit or replacement text in the plant's list (first one that exists, refused) and presses OK.</summary>
      private static bool Hinzufuegen(Form f, string strFeld, string strVorhanden, string strNeu)
      {
        // Forms other than the two list dialogs get false and are closed by the timer; this
        // includes the message refusing an entry that already exists.
        if (!(f is IXRIRIO.GrafPro.FormUtils.DlgDimVerwaltung || f is IXRIRIO.GrafPro.FormUtils.DlgErsatztextVerwaltung)) return false;
        foreach (string strText in new[] { strVorhanden, strNeu })
        {
          f.Controls.Find(strFeld, true)[0].Text = strText;
          Druecken(f, "btnHinzufuegen");
        }
        Druecken(f, "btnOK");
        return true;
      }

      /// <summary>Answers a common dialog of Mono: the file or folder is chosen and OK pressed.</summary>
      private static bool Waehlen(Form f, string strPfad)
      {
        CommonDialog dlg = Dialog(f);
        if (dlg is FileDialog)
        {
          // typed into the file name box, then Open pressed (Mono's dialog takes its name from there)
          Func<string, object> feld = n => typeof(FileDialog).GetField(n, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dlg);
          ((Control)feld("fileNameComboBox")).Text = strPfad;
          ((Button)feld("openSaveButton")).PerformClick();
          return true;
        }
        // A folder dialog takes the path directly, and its form is closed with OK; any other form
        // gets false.
        if (dlg is FolderBrowserDialog) ((FolderBrowserDialog)dlg).SelectedPath = strPfad;
        else return false;
        f.DialogResult = DialogResult.OK;
        return true;
      }

      public void Lizenz()
      {
        Run(delegate
        {
          // No plant is loaded in this scenario; the folder is only created to hold the file to be
          // installed.
          Directory.CreateDirectory(Dir);
          // harmless mistake: a file that is no licence
          File.WriteAllText(Path.Combine(Dir, "Kunde.lic"), "keine Lizenz");
          // The program is expected to copy the chosen file next to its executable; the path is
          // kept so the test can delete the copy afterwards.
          Werte["Lic"] = Path.Combine(Application.StartupPath, "GrafPro.lic");
          Klick("GrafPro.MenuExtraLicenceInstall", f => Waehlen(f, Path.Combine(Dir, "Kunde.lic")));
          Werte["Kopie"] = File.Exists(Werte["Lic"]) ? File.ReadAllText(Werte["Lic"]) : "";
          // The licence text and the demo text with 0 are built the same way, so equal strings
          // mean the copied file was refused and the demo mode stayed.
          Werte["LicText"] = LangUtils.TranslateCond(Globals.LicText) + " " + Globals.LicWert;
          Werte["DemoText"] = LangUtils.Translate("$DemoMode") + " 0";
          Gesehen.Add("title: " + m_form.Text);
        });
      }

      public void Diagnose()
      {
        m_alt = Laden();
        Run(delegate { Oeffnen(); },
          delegate
          {
            ToolStripMenuItem extras = (ToolStripMenuItem)Item(m_form.MainMenuStrip.Items, "GrafPro.TopMenuExtras");
            extras.ShowDropDown();
            // Before the developer flag is set, the journal item must not be available.
            Werte["OhneFlag"] = Item(extras.DropDownItems, "GrafPro.TcpIp_Journal_Anzeigen").Available.ToString();
            extras.HideDropDown();
            // the developer flag set in the settings
            QuickRegistry reg = new QuickRegistry();
            reg.CreateKey("HKEY_CURRENT_USER", Schluessel);
            reg.SetValue("DiagDevelopFlag", 1);
            // The flag is written to the registry, and the program's registry data is reloaded
            // from it, so the running window sees the flag without a restart.
            IXRIRIO.GrafPro.Registry.Daten.Load(reg);
            reg.Close();
            // harmless mistake: the journal asked for twice
            Klick("GrafPro.TcpIp_Journal_Anzeigen", f => true);
            Klick("GrafPro.TcpIp_Journal_Anzeigen", f => true);
            Klick("GrafPro.MenuExtraQV", f => false);
          },
          delegate { }, delegate { }, delegate { },
          delegate
          {
            // The three empty steps before this one, at 500 ms each, give 1.5 s for the journal to
            // appear. The two requests must have produced a single journal, whose first control
            // holds its text.
            List<Form> journale = Application.OpenForms.OfType<GrafPro2.FormTcpIpJournal>().Cast<Form>().ToList();
            Werte["Journale"] = journale.Count.ToString();
            Werte["Journal"] = string.Join("", journale.Select(j => j.Controls[0].Text));
            journale.ForEach(j => j.Close());
            // No Klick runs here, so the answer is set directly. The error form saves its report
            // and is then left with button1; the dialog that saving opens gets Dir through
            // Waehlen.
            m_antwort = f =>
            {
              if (f is GrafPro2.FrmGpErrorText)
              {
                ((Button)f.Controls.Find("btn_SaveError", true)[0]).PerformClick();
                ((Button)f.Controls.Find("button1", true)[0]).PerformClick();
                return true;
              }
              return Waehlen(f, Dir);
            };
            try
            {
              // Thrown and caught so the exception carries a stack trace before DisplayError shows
              // it; its form is answered by the timer.
              throw new InvalidOperationException("Testfehler");
            }
            catch (Exception e)
            {
              IXRIRIO.E33_Utils.EventLog.SaErrorMessageBox.DisplayError(IXRIRIO.E33_Utils.Exception.GPException.CastException(e));
            }
            m_antwort = f => false;
            // Reads every error report written to Dir; the test expects RTF text that contains the
            // message.
            Werte["Rtf"] = string.Join("", Directory.GetFiles(Dir, "GPError_*.rtf").Select(File.ReadAllText));
            Daten.RemoveProjekt("Extras");
          });
        Zuruecksetzen();
      }

      private static DataGridView FindGrid(Control c)
      {
        foreach (Control k in c.Controls)
        {
          if (k is DataGridView) return (DataGridView)k;
          DataGridView g = FindGrid(k);
          if (g != null) return g;
        }
        return null;
      }
    }

    [Fact]
    public void SettingsAreKeptAfterReloadAndRestart()
    {
      // The domain gets the current setup, so the same assemblies load in it. The window's static
      // state stays inside it and goes away with Unload.
      AppDomain domain = AppDomain.CreateDomain("GrafPro2", null, AppDomain.CurrentDomain.SetupInformation);
      Lauf lauf = null;
      try
      {
        lauf = (Lauf)domain.CreateInstanceAndUnwrap(typeof(Lauf).Assembly.FullName, typeof(Lauf).FullName);
        lauf.Einstellungen();
        Assert.True(lauf.Fehler.Count == 0, string.Join("\n", lauf.Fehler) + "\n" + string.Join("\n", lauf.Gesehen));
        // the plant's properties after saving and loading it again
        Assert.Equal("True", lauf.Werte["Modified"]);
        Assert.Equal("Geheim1", lauf.Werte["PWD1"]);
        Assert.Equal("120000", lauf.Werte["CmdM_SendCmdTimeout"]);
        // the communication takes the new timeout at once
        Assert.Equal("120000", lauf.Werte["RegTimeout"]);
        Assert.Equal("True", lauf.Werte["OnlineLabel"]);
        // the settings the next start reads
        Assert.Equal("eng", lauf.Werte["Language"]);
        Assert.Equal(lauf.Dir, lauf.Werte["Bib"]);
        Assert.Equal("/usr/bin/editor", lauf.Werte["Editor"]);
        Assert.Equal(lauf.Werte["LW"], lauf.Werte["LWneu"]);
        // the plant's Modbus device, unit and replacement text after it was loaded again; what exists is refused
        Assert.Equal("Zaehler Halle Status", lauf.Werte["Modbus"]);
        Assert.Equal("$dim_no-units $dim_grad-C K % bar kW m³/h s min h m³", lauf.Werte["Dim"]);
        Assert.Equal("Aus Ein Stoerung", lauf.Werte["Ersatztext"]);
        Assert.Contains(lauf.Gesehen, g => g.Contains("„kW“ ist schon vorhanden."));
        Assert.Contains(lauf.Gesehen, g => g.Contains("„Ein“ ist schon vorhanden."));
      }
      finally
      {
        // Dir is read before Unload, because the proxy stops working once its domain is gone.
        string strDir = lauf != null ? lauf.Dir : null;
        AppDomain.Unload(domain);
        if (strDir != null && Directory.Exists(strDir)) Directory.Delete(strDir, true);
      }
    }

    [Fact]
    public void LicenceFileIsCopiedAndRefused()
    {
      AppDomain domain = AppDomain.CreateDomain("GrafPro2", null, AppDomain.CurrentDomain.SetupInformation);
      Lauf lauf = null;
      try
      {
        lauf = (Lauf)domain.CreateInstanceAndUnwrap(typeof(Lauf).Assembly.FullName, typeof(Lauf).FullName);
        lauf.Lizenz();
        Assert.True(lauf.Fehler.Count == 0, string.Join("\n", lauf.Fehler) + "\n" + string.Join("\n", lauf.Gesehen));
        Assert.Equal("keine Lizenz", lauf.Werte["Kopie"]);
        Assert.Equal(lauf.Werte["DemoText"], lauf.Werte["LicText"]);
      }
      finally
      {
        string strDir = lauf != null ? lauf.Dir : null;
        // The licence copy next to the executable is deleted only if the run recorded its path.
        if (lauf != null && lauf.Werte.ContainsKey("Lic")) File.Delete(lauf.Werte["Lic"]);
        AppDomain.Unload(domain);
        if (strDir != null && Directory.Exists(strDir)) Directory.Delete(strDir, true);
      }
    }

    [Fact]
    public void DiagnosticsShowJournalAndSaveErrorReport()
    {
      AppDomain domain = AppDomain.CreateDomain("GrafPro2", null, AppDomain.CurrentDomain.SetupInformation);
      Lauf lauf = null;
      try
      {
        lauf = (Lauf)domain.CreateInstanceAndUnwrap(typeof(Lauf).Assembly.FullName, typeof(Lauf).FullName);
        lauf.Diagnose();
        Assert.True(lauf.Fehler.Count == 0, string.Join("\n", lauf.Fehler) + "\n" + string.Join("\n", lauf.Gesehen));
        Assert.Equal("False", lauf.Werte["OhneFlag"]);
        Assert.Equal("1", lauf.Werte["Journale"]);
        Assert.Contains("angefragte Datenpunkte im DPM: 00000", lauf.Werte["Journal"]);
        Assert.StartsWith("{\\rtf", lauf.Werte["Rtf"]);
        Assert.Contains("Testfehler", lauf.Werte["Rtf"]);
      }
      finally
      {
        string strDir = lauf != null ? lauf.Dir : null;
        AppDomain.Unload(domain);
        if (strDir != null && Directory.Exists(strDir)) Directory.Delete(strDir, true);
      }
    }
  }
}
