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
using IXRIRIO.GrafPro.HwUtils;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// The controller jobs from the main window: the main window runs as in StartTests (own
  /// application domain), the template plant is opened with its controller at 127.0.0.1, the
  /// controller stand-in and vsftpd run as the README says (ports of this test run); a driver thread
  /// clicks the menu items and answers the dialogs.
  /// </summary>
  [Collection("Anlage")]
  public class KommJobTests
  {
    public class Lauf : MarshalByRefObject
    {
      public List<string> Fehler = new List<string>();
      public List<string> Meldungen = new List<string>();
      public Dictionary<string, string> Ergebnis = new Dictionary<string, string>();
      public string Dir = Path.Combine(Path.GetTempPath(), "GrafProKomm_" + Guid.NewGuid().ToString("N"));
      public int Port, FtpPort;
      protected GrafPro2.AppMainForm Form;

      protected void Ui(Action a) { Ui<bool>(() => { a(); return true; }); }
      /// <summary>Runs f on the window's thread; an error when the window does not answer in 20 s.</summary>
      protected T Ui<T>(Func<T> f)
      {
        IAsyncResult ar = Form.BeginInvoke(f);
        if (!ar.AsyncWaitHandle.WaitOne(20000)) throw new TimeoutException("the main window does not answer");
        return (T)Form.EndInvoke(ar);
      }
      /// <summary>Starts the action on the window's thread without waiting (it may open a modal dialog).</summary>
      protected void UiAsync(Action a) { Form.BeginInvoke(a); }

      protected static bool Warten(Func<bool> bedingung, int iSek = 30)
      {
        for (int i = 0; i < iSek * 10; i++)
        {
          if (bedingung()) return true;
          Thread.Sleep(100);
        }
        return false;
      }

      /// <summary>The open dialog of the type, once it is shown (null after the time).</summary>
      protected T Dialog<T>(int iSek = 30) where T : Form
      {
        T dlg = null;
        Warten(() => (dlg = Ui(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible))) != null, iSek);
        return dlg;
      }

      protected static ToolStripItem Item(ToolStripItemCollection col, string strTal)
      {
        foreach (ToolStripItem it in col)
        {
          if (it.Tag is TALtag && ((TALtag)it.Tag).IdTalStr() == strTal) return it;
          ToolStripItem sub = it is ToolStripDropDownItem ? Item(((ToolStripDropDownItem)it).DropDownItems, strTal) : null;
          if (sub != null) return sub;
        }
        return null;
      }

      protected void Menue(string strTal)
      {
        ToolStripItem it = Ui(() => Item(Form.MainMenuStrip.Items, strTal));
        if (it == null) throw new ArgumentException("no menu item " + strTal);
        UiAsync(() => { it.Enabled = true; it.PerformClick(); });
      }

      protected HwStationStatus.CAsStatus StationStatus()
      {
        HwStationStatus st = ((HwAnlagenStatus)Globals.AnlagenStatus).FindModul(1);
        return st == null ? HwStationStatus.CAsStatus.AS_UNDEFINED : st.m_AsStatus;
      }

      /// <summary>The template plant at the controller stand-in and the FTP server.</summary>
      private void AnlageOeffnen()
      {
        Registry.Daten.TcpSocketPort = Port;
        DriveUtil.SetAnlagenPfad(Dir);
        string strDir = DriveUtil.ProjektDirectoryVorlage("Komm");
        DriveUtil.CreateDirectoryGP(strDir);
        string strVorlage = File.ReadAllText(DriveUtil.DbVorlageNameXML())
          .Replace("&lt;Io_Adr Wert=\"0\" /&gt;", "&lt;Io_Adr Wert=\"1\" /&gt;&lt;FtpPort Wert=\"" + FtpPort + "\" /&gt;");
        File.WriteAllText(strDir + "\\Komm.xml", strVorlage);
        typeof(GrafPro2.AppMainForm).GetMethod("ProgFileOpen", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { strDir + "\\Komm.xml" });
      }

      /// <summary>A parameter of Plan1 of the controller at input strEA, of the kind the program gives its
      /// BACnet type; its ID.</summary>
      protected string Parameter(string strName = "Sollwert", string strEigenschaften = "<ANALOG_VALUE Min_Pres_Value=\"0\" Max_Pres_Value=\"100\" />", string strWert = "50", string strEA = "2")
      {
        return Ui(() =>
        {
          IXRIRIO.GrafPro.DataBase.Anlage anl = Daten.CurrentProjekt;
          IDKenner k = IXRIRIO.GrafPro.Datentypen.CSaGProParameter.KennerFromTyp(new IXRIRIO.GrafPro.BACnet.Ixririo_BACnetXmlAtt(strEigenschaften).GetBACnetTyp());
          string strPara = GpConvert.ToHex(anl.GetNextFreeID(k));
          anl.FbCfg.PARA.WriteRow(new Dictionary<string, string> { { "id", strPara }, { "name", strName }, { "Eigenschaften", strEigenschaften }, { "Wert", strWert } });
          new IXRIRIO.GrafPro.Datentypen.CSaGProParaVerbindungen(anl.TurboDS).WriteRow(new Dictionary<string, string> { { "id", strPara }, { "Sequence", "1" }, { "idPM", "0x80000002" }, { "EA", strEA } });
          return strPara;
        });
      }

      /// <summary>A time programme of the controller's station as the program makes it (a new one), switching
      /// the object strRef, and a calendar; their IDs.</summary>
      protected string Zeitprogramm(string strRef)
      {
        return Ui(() =>
        {
          IXRIRIO.GrafPro.DataBase.Anlage anl = Daten.CurrentProjekt;
          IXRIRIO.GrafPro.Datentypen.CSaGPItemSchedule zp = anl.FbCfg.Schedule.CreateNewSchedule();
          zp.Station = 1;
          zp.ListOfObjectPropertyReferences = "((" + strRef + ",85))";
          zp.WeeklySchedule = "((06:00=1,22:00=NULL),(),(),(),(),(),())||W";
          string strKal = GpConvert.ToHex(anl.GetNextFreeID(IDKenner.Calendar));
          anl.FbCfg.Calendar.WriteRow(new Dictionary<string, string> { { "id", strKal }, { "name", "Feiertage" }, { "Station", "1" }, { "DateList", "(DATE,1.1.*)||W" } });
          return GpConvert.ToHex(zp.ID) + "," + strKal;
        });
      }

      /// <summary>The job, run on the driver thread.</summary>
      protected virtual void Job() { }

      public void Run()
      {
        Thread t = new Thread(delegate ()
        {
          try
          {
            Application.ThreadException += delegate (object s, ThreadExceptionEventArgs e) { Fehler.Add(e.Exception.ToString()); };
            Hauptfenster.OhneLetzteAnlage();
            Form = new GrafPro2.AppMainForm();
            // message boxes are noted and answered with their default button (the program's own boxes with
            // the key Enter, as the user does); an error report is an error
            System.Windows.Forms.Timer schliessen = new System.Windows.Forms.Timer { Interval = 200 };
            HashSet<Form> beantwortet = new HashSet<Form>();
            schliessen.Tick += delegate
            {
              foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !beantwortet.Contains(f) && (f is GrafPro2.FrmGpErrorText || f is IXRIRIO.GrafPro.Utils.FormError || f.GetType().Name.Contains("MessageBox") || f.Controls["buttons"] != null)).ToList())
              {
                FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                string strText = f.Text + ": " + (fi != null ? fi.GetValue(f) : string.Join(" ", f.Controls.Cast<Control>().Where(c => c.Name != "buttons").Select(c => c.Text)));
                (f is GrafPro2.FrmGpErrorText ? Fehler : Meldungen).Add(strText);
                beantwortet.Add(f);
                // the key Enter as the box gets it (the focused button or else the box's AcceptButton)
                if (f.Controls["buttons"] != null) typeof(Form).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { Keys.Enter });
                else if (f.AcceptButton != null) f.AcceptButton.PerformClick(); else f.Close();
              }
            };
            schliessen.Start();
            Form.Shown += delegate
            {
              new Thread(delegate ()
              {
                try
                {
                  Thread.Sleep(500);
                  Ui(AnlageOeffnen);
                  Job();
                }
                catch (Exception e)
                {
                  Fehler.Add(e.ToString());
                }
                UiAsync(() => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList()) f.Close(); });
                Thread.Sleep(2000);
                UiAsync(() => { Daten.RemoveProjekt("Komm"); Form.Close(); });
              }) { IsBackground = true }.Start();
            };
            Application.Run(Form);
            if (Form.FatalException != null) Fehler.Add(Form.FatalException.ToString());
          }
          catch (Exception e)
          {
            Fehler.Add(e.ToString());
          }
        });
        t.SetApartmentState(ApartmentState.STA);
        t.IsBackground = true;
        t.Start();
        if (!t.Join(90000))
          Fehler.Add("the main window did not close; done: " + string.Join(", ", Ergebnis.Select(kv => kv.Key + "=" + kv.Value)));
      }
    }

    /// <summary>Online shows the station online; a parameter written online is saved when going offline.</summary>
    public class Online : Lauf
    {
      protected override void Job()
      {
        string strPara = Parameter();
        Ui(() =>
        {
          ((ToolStrip)Form.Controls["toolStrip"]).Items["toolBtnToggleOnline"].PerformClick();
        });
        Warten(() => Ui(() => StationStatus() != HwStationStatus.CAsStatus.AS_UNDEFINED), 10);
        Ergebnis["online"] = Ui(() => Globals.OnlineBetrieb + " " + StationStatus());
        // the value changed online, as the data-point dialog sends it
        Ui(() =>
        {
          IXRIRIO.GrafPro.Datentypen.CSaGPItemParameter para = (IXRIRIO.GrafPro.Datentypen.CSaGPItemParameter)Daten.CurrentProjekt.FbCfg.GetParameter(GpConvert.ToUInt(strPara));
          para.Wert = "70";
          Ergebnis["gesendet"] = Form.SendParaToPlanStation(para, 0x80000002, 3000, SaPluginInterface.SendParaToStation.NoSaveStation, null).ToString();
        });
        Warten(() => Ui(() => Daten.CurrentProjekt.OnlineParamChanged), 5);
        Menue("Onlinebetrieb");
        Warten(() => Ui(() => !Globals.OnlineBetrieb), 5);
        Ergebnis["offline"] = Ui(() => Globals.OnlineBetrieb + " " + StationStatus());
        string strFile = Ui(() => Daten.CurrentProjekt.ProjektPfad + "/Komm.xml");
        Ergebnis["gespeichert"] = System.Xml.Linq.XDocument.Load(strFile).Descendants("Row").Where(r => (string)r.Attribute("id") == strPara && r.Attribute("Wert") != null).Select(r => (string)r.Attribute("Wert")).FirstOrDefault();
      }
    }

    /// <summary>System start from the Commissioning menu: the station is checked, its symbol tables are
    /// backed up, built and uploaded, the process-view files go by FTP and the clock is set.</summary>
    public class Systemstart : Lauf
    {
      protected override void Job()
      {
        // an analog and a binary parameter, as the export and import take them
        Ergebnis["para"] = Parameter() + "," + Parameter("Freigabe", "<BINARY_VALUE />", "1", "3");
        Ui(() =>
        {
          Directory.CreateDirectory(DriveUtil.WebProzessView(1));
          File.WriteAllText(Path.Combine(DriveUtil.WebProzessView(1), "ixririo_project.json"), "{}");
          // a graphic file a mask of the controller's library entry names (PV_*.svg), and one no mask names
          File.WriteAllText(Path.Combine(DriveUtil.WebProzessView(1), "PV_Kessel.svg"), "<svg/>");
          File.WriteAllText(Path.Combine(DriveUtil.WebProzessView(1), "Kessel.svg"), "<svg/>");
        });
        // the user's upload timeout: the row is no longer "active" 6 s after the upload began
        Registry.Daten.UpLoadSymTab_Timeout = 6000;
        if (!Starten("")) return;
        Ergebnis["backup"] = Ui(() => string.Join(",", Directory.GetFiles(DriveUtil.BackupPfad(1)).Select(Path.GetFileName).OrderBy(n => n)));
      }

      /// <summary>One system start; once the row is back at RUN the dialog is closed with its button. False
      /// when the dialog offers no start.</summary>
      protected bool Starten(string strNr)
      {
        Menue("Systemstart");
        GrafPro2.FormUploadCpu dlg = Dialog<GrafPro2.FormUploadCpu>();
        IXRIRIO.MSGrid.CMSGrid grid = (IXRIRIO.MSGrid.CMSGrid)dlg.Controls.Find("cmsGrid", true)[0];
        Button upload = (Button)dlg.Controls.Find("btnUploadSymbTab", true)[0];
        Button schliessen = (Button)dlg.Controls.Find("m_ctrlOKButton", true)[0];
        Func<string> zeile = () => Ui(() => grid.rows.Count == 0 ? "" : string.Join("|", grid.rows[0].cells.Cast<IXRIRIO.MSGrid.CGridCell>().Take(5).Select(MsGridUtils.GetValue)));
        Warten(() => zeile().Contains("ONLINE"), 10);
        if (!zeile().StartsWith("1")) Ui(() => grid.editCell(grid.rows[0].cells[0]));
        Ergebnis["vorher" + strNr] = zeile() + " " + Ui(() => upload.Enabled);
        if (!Ui(() => upload.Enabled))
        {
          Ui(() => schliessen.PerformClick());
          return false;
        }
        Ui(() => upload.PerformClick());
        Warten(() => zeile().Contains("|[1]- Komm"), 15);
        Ergebnis["nachher" + strNr] = zeile();
        Ui(() => typeof(GrafPro2.FormUploadCpu).GetMethod("PCZeitAlle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, new object[] { null, null }));
        Warten(() => zeile().Contains("|RUN|"), 20);
        UiAsync(() => schliessen.PerformClick());
        Ergebnis["geschlossen" + strNr] = Warten(() => Ui(() => !Application.OpenForms.OfType<GrafPro2.FormUploadCpu>().Any()), 10).ToString();
        return true;
      }
    }

    /// <summary>A second system start: the backup of the first start exists; the question whether to overwrite it is
    /// answered with Enter.</summary>
    public class SystemstartNochmal : Systemstart
    {
      protected override void Job()
      {
        base.Job();
        Func<DateTime> gesichert = () => Ui(() => File.GetLastWriteTimeUtc(Path.Combine(DriveUtil.BackupPfad(1), "symtab_sta")));
        DateTime dtErste = gesichert();
        Starten("2");
        Ergebnis["behalten"] = (gesichert() == dtErste).ToString();
      }
    }

    /// <summary>After the system start the parameters, time programmes and calendars are exported from
    /// the station (by station and by IP address) into the plant's ParaExport folder.</summary>
    public class ParaExport : Systemstart
    {
      protected override void Job()
      {
        Ergebnis["zp"] = Zeitprogramm(Parameter("Pumpe", "<BINARY_VALUE />", "0", "4"));
        base.Job();
        Menue("HW.MenueParaExport");
        GrafPro2.Dlg.FormParaExportFromStation dlg = Dialog<GrafPro2.Dlg.FormParaExportFromStation>();
        IXRIRIO.MSGrid.CMSGrid grid = (IXRIRIO.MSGrid.CMSGrid)dlg.Controls.Find("cmsGrid", true)[0];
        Button export = (Button)dlg.Controls.Find("btnParaExport", true)[0];
        Func<string> zeile = () => Ui(() => grid.rows.Count == 0 ? "" : string.Join("|", grid.rows[0].cells.Cast<IXRIRIO.MSGrid.CGridCell>().Take(5).Select(MsGridUtils.GetValue)));
        Warten(() => zeile().Contains("ONLINE"), 10);
        if (!zeile().StartsWith("1")) Ui(() => grid.editCell(grid.rows[0].cells[0]));
        Ergebnis["export"] = zeile() + " " + Ui(() => export.Enabled);
        Ui(() => export.PerformClick());
        Func<string[]> dateien = () => Ui(() => Directory.Exists(DriveUtil.ExportParaPfad()) ? Directory.GetFiles(DriveUtil.ExportParaPfad(), "*_BKUP_PARA.txt", SearchOption.AllDirectories) : new string[0]);
        Func<string> ganzeZeile = () => Ui(() => string.Join("|", grid.rows[0].cells.Cast<IXRIRIO.MSGrid.CGridCell>().Select(MsGridUtils.GetValue)));
        // the row shows its state after the file is written
        Warten(() => dateien().Length > 0 && !ganzeZeile().Contains(LangUtils.Translate("ParaExport.StateWriteFile")), 20);
        Ergebnis["zeile"] = ganzeZeile();
        Ergebnis["station"] = string.Join(",", dateien().Select(f => f.Substring(f.IndexOf("ParaExport"))));
        Ergebnis["datei"] = dateien().Length == 0 ? "" : File.ReadAllText(dateien()[0]);
      }
    }

    /// <summary>The export by IP address: the station's tables and values are read by FTP (export of a single station).</summary>
    public class ParaExportIp : ParaExport
    {
      protected override void Job()
      {
        base.Job();
        GrafPro2.Dlg.FormParaExportFromStation dlg = Dialog<GrafPro2.Dlg.FormParaExportFromStation>();
        int iMeldungen = Meldungen.Count;
        UiAsync(() => ((Button)dlg.Controls.Find("btnParaExportSingleStation", true)[0]).PerformClick());
        IXRIRIO.GrafPro.HwForms.FormIpAdr ip = Dialog<IXRIRIO.GrafPro.HwForms.FormIpAdr>(10);
        Ui(() => { ip.Controls.OfType<TextBox>().First().Text = "127.0.0.1"; ip.AcceptButton.PerformClick(); });
        // the export ends when its message is answered
        Warten(() => Meldungen.Skip(iMeldungen).Any(m => m.StartsWith("Parameter-Export")), 30);
        Warten(() => Ui(() => !Application.OpenForms.Cast<Form>().Any(f => f.Modal && f.GetType().Name.Contains("MessageBox"))), 10);
        Ergebnis["ip"] = string.Join("|", Meldungen.Skip(iMeldungen));
        string[] dateien = Ui(() => Directory.Exists(DriveUtil.ExportParaPfad()) ? Directory.GetFiles(DriveUtil.ExportParaPfad(), "FTP_BKUP_PARA.txt", SearchOption.AllDirectories) : new string[0]);
        Ergebnis["ipdatei"] = dateien.Length == 0 ? "" : dateien[0].Substring(dateien[0].IndexOf("ParaExport")) + "\n" + File.ReadAllText(dateien[0]);
      }
    }

    /// <summary>The backup of the export is imported into the open plant (the station's node of the backup tree).</summary>
    public class ParaImport : ParaExport
    {
      protected override void Job()
      {
        base.Job();
        UiAsync(() => Application.OpenForms.OfType<GrafPro2.Dlg.FormParaExportFromStation>().First().Close());
        Warten(() => Ui(() => !Application.OpenForms.OfType<GrafPro2.Dlg.FormParaExportFromStation>().Any()), 10);
        Sicherung();
        Menue("HW.MenueParaImport");
        GrafPro2.Dlg.FormParaImport dlg = Dialog<GrafPro2.Dlg.FormParaImport>();
        UiAsync(() => ((Button)dlg.Controls.Find("btnOpen", true)[0]).PerformClick());
        // the folder dialog opens at the plant's ParaExport folder: OK
        Form ordner = null;
        Warten(() => (ordner = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f != dlg && f.AcceptButton != null))) != null, 10);
        Ergebnis["ordner"] = ordner == null ? "" : Ui(() => ordner.GetType().Name);
        if (ordner != null) Ui(() => ordner.AcceptButton.PerformClick());
        TreeView tree = (TreeView)dlg.Controls.Find("tViewImportData", true)[0];
        Warten(() => Ui(() => tree.Nodes.Count > 0), 10);
        Ergebnis["baum"] = Ui(() => string.Join(",", tree.Nodes.Cast<TreeNode>().Select(n => n.Text + "(" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(d => d.Nodes.Count + " " + (d.Nodes.Count > 0 ? d.Nodes[0].Text : ""))) + ")")));
        if (Ergebnis["station"] == "") return;
        Ergebnis["protokoll"] = Importieren(dlg);
      }

      /// <summary>Between export and import (the backup as the export wrote it).</summary>
      protected virtual void Sicherung() { }

      /// <summary>Imports the backup's station (its node's menu item); the import's log.</summary>
      protected string Importieren(GrafPro2.Dlg.FormParaImport dlg)
      {
        return Ui(() =>
        {
          TreeNode station = ((TreeView)dlg.Controls.Find("tViewImportData", true)[0]).Nodes[0].Nodes[0].Nodes[0];
          typeof(GrafPro2.Dlg.FormParaImport).GetMethod("doStartImportParaStation", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, new object[] { new ToolStripMenuItem { Tag = station.Tag }, EventArgs.Empty });
          return dlg.Controls.Find("tbImportProtokoll", true)[0].Text;
        });
      }
    }

    /// <summary>The import's checks: after the export both parameters are changed in the plant (60, 0),
    /// so the backup's values (50, 1) are older; the backup also names a parameter the plant does not have.
    /// The time programme and the calendar are emptied in the plant (not newer than the backup).
    /// The import is run without and then with the option to take older values.</summary>
    public class ParaImportPruefung : ParaImport
    {
      private string Werte()
      {
        return Ui(() => string.Join(",", Ergebnis["para"].Split(',').Select(id => ((IXRIRIO.GrafPro.Datentypen.CSaGPItemParameter)Daten.CurrentProjekt.FbCfg.GetParameter(GpConvert.ToUInt(id))).Wert)));
      }

      protected override void Sicherung()
      {
        string strJetzt = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
        string[] ids = Ergebnis["para"].Split(',');
        Ui(() =>
        {
          foreach (string id in ids)
          {
            IXRIRIO.GrafPro.Datentypen.CSaGPItemParameter para = (IXRIRIO.GrafPro.Datentypen.CSaGPItemParameter)Daten.CurrentProjekt.FbCfg.GetParameter(GpConvert.ToUInt(id));
            para.Wert = id == ids[0] ? "60" : "0";
            para.WertGeaendert = strJetzt;
          }
          // the time programme and the calendar emptied (their change time kept)
          string[] zp = Ergebnis["zp"].Split(',');
          Daten.CurrentProjekt.FbCfg.Schedule[GpConvert.ToUInt(zp[0])].WeeklySchedule = "((),(),(),(),(),(),())||W";
          Daten.CurrentProjekt.FbCfg.Calendar[GpConvert.ToUInt(zp[1])].DateList = "()||W";
        });
        string strDatei = Ui(() => Directory.GetFiles(DriveUtil.ExportParaPfad(), "CPC_BKUP_PARA.txt", SearchOption.AllDirectories).FirstOrDefault());
        if (strDatei != null) File.AppendAllText(strDatei, "[0xA80000FF]\nv=1\nt=" + strJetzt + "\n\n");
      }

      protected override void Job()
      {
        base.Job();
        Ergebnis["wert"] = Werte();
        Ergebnis["zpwert"] = Ui(() => Daten.CurrentProjekt.FbCfg.Schedule[GpConvert.ToUInt(Ergebnis["zp"].Split(',')[0])].WeeklySchedule + "|" + Daten.CurrentProjekt.FbCfg.Calendar[GpConvert.ToUInt(Ergebnis["zp"].Split(',')[1])].DateList);
        GrafPro2.Dlg.FormParaImport dlg = Dialog<GrafPro2.Dlg.FormParaImport>();
        Ui(() => ((CheckBox)dlg.Controls.Find("chkBoxOverwriteWithOlderPara", true)[0]).Checked = true);
        Ergebnis["protokoll2"] = Importieren(dlg);
        Ergebnis["wert2"] = Werte();
      }
    }

    /// <summary>An I/O firmware file (.wup) is chosen, uploaded to the controller by FTP, and the
    /// controller's progress is read back until it is done.</summary>
    public class Firmware : Lauf
    {
      protected override void Job()
      {
        string strWup = Ui(() => Path.Combine(DriveUtil.ProjektPfad(), "STM32IOUpdate6620_9.99.wup"));
        File.WriteAllBytes(strWup, new byte[1000]);
        Menue("GrafPro.MenuExtraUpdateFirmware");
        GrafPro2.Dlg.FormUpdateFirmware dlg = Dialog<GrafPro2.Dlg.FormUpdateFirmware>();
        IXRIRIO.MSGrid.CMSGrid grid = (IXRIRIO.MSGrid.CMSGrid)dlg.Controls.Find("cmsGrid", true)[0];
        Func<string> zeile = () => Ui(() => grid.rows.Count == 0 ? "" : string.Join("|", grid.rows[0].cells.Cast<IXRIRIO.MSGrid.CGridCell>().Select(MsGridUtils.GetValue)));
        Warten(() => zeile().Contains("ONLINE"), 10);
        // the template's controller (6620) takes the I/O firmware (the CPU firmware is for 6610 only)
        Ui(() => ((RadioButton)dlg.Controls.Find("rdIO", true)[0]).PerformClick());
        Warten(() => Ui(() => grid.rows[0].cells[0].enabled), 20);
        if (!zeile().StartsWith("1")) Ui(() => grid.editCell(grid.rows[0].cells[0]));
        Button upload = (Button)dlg.Controls.Find("btnUploadFirmware", true)[0];
        Ergebnis["vorher"] = zeile() + " " + Ui(() => upload.Enabled);
        if (!Ui(() => upload.Enabled)) return;
        UiAsync(() => upload.PerformClick());
        // the file dialog: the file chosen
        Form datei = null;
        Warten(() => (datei = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm"))) != null, 10);
        if (datei == null) return;
        Ui(() => Hauptfenster.DateiWaehlen(datei, strWup));
        // the progress the controller writes, as the row shows it, until the update is done
        List<string> fortschritt = new List<string>();
        Warten(() =>
        {
          string z = zeile();
          string p = z.Split('|')[5];
          if (p.Length > 0 && !fortschritt.Contains(p)) fortschritt.Add(p);
          return fortschritt.Any(f => f.StartsWith("100")) && p == "";
        }, 60);
        Ergebnis["fortschritt"] = string.Join(",", fortschritt);
        Ergebnis["nachher"] = zeile();
      }
    }

    /// <summary>Runs the job in the main window of another application domain; its errors, messages and results.</summary>
    private static Tuple<List<string>, List<string>, Dictionary<string, string>> Laufen<T>(int iPort, int iFtpPort) where T : Lauf
    {
      AppDomain domain = AppDomain.CreateDomain("GrafPro2", null, AppDomain.CurrentDomain.SetupInformation);
      T lauf = null;
      try
      {
        lauf = (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        lauf.Port = iPort;
        lauf.FtpPort = iFtpPort;
        lauf.Run();
        return Tuple.Create(lauf.Fehler, lauf.Meldungen, lauf.Ergebnis);
      }
      finally
      {
        string strDir = lauf != null ? lauf.Dir : null;
        AppDomain.Unload(domain);
        if (strDir != null && Directory.Exists(strDir)) Directory.Delete(strDir, true);
      }
    }

    [Fact]
    public void OnlineShowsStationAndOfflineSavesParameters()
    {
      using (FtpServer ftp = new FtpServer())
      using (Steuerung s = new Steuerung(ftp.Root))
      {
        var r = Laufen<Online>(s.Port, ftp.Port);
        Assert.True(r.Item1.Count == 0, string.Join("\n", r.Item1));
        Assert.Equal(new[] { "online=True AS_ONLINE", "gesendet=True", "offline=False AS_ONLINE", "gespeichert=70" }, r.Item3.Select(kv => kv.Key + "=" + kv.Value));
        // the start's note of the visualisation plug-in not shipped aside, no message
        Assert.Empty(r.Item2.Where(m => !m.Contains("GProAnlageVisualization.dll")));
      }
    }

    [Fact]
    public void OnlineWithoutControllerShowsStationNotReachable()
    {
      {
        var r = Laufen<Online>(Steuerung.FreePort(), 21);
        Assert.True(r.Item1.Count == 0, string.Join("\n", r.Item1));
        Assert.Equal(new[] { "online=True AS_OFFLINE", "offline=False AS_OFFLINE", "gespeichert=50" }, r.Item3.Where(kv => kv.Key != "gesendet").Select(kv => kv.Key + "=" + kv.Value));
      }
    }
  
    [Fact]
    public void SystemStartUploadsSymbolTables()
    {
      using (FtpServer ftp = new FtpServer())
      using (Steuerung s = new Steuerung(ftp.Root))
      {
        var r = Laufen<Systemstart>(s.Port, ftp.Port);
        Assert.True(r.Item1.Count == 0, string.Join("\n", r.Item1));
        Assert.Equal("1|127.0.0.1|ONLINE|RUN|[1]- Default, undef True", r.Item3["vorher"]);
        Assert.Equal("1|127.0.0.1|ONLINE|Upload|[1]- Komm, undef", r.Item3["nachher"]);
        Assert.Equal("symtab_dyn,symtab_sta", r.Item3["backup"]);
        // closed at RUN after the upload: no question whether the start still runs
        Assert.Equal("True", r.Item3["geschlossen"]);
        Assert.DoesNotContain(r.Item2, m => m.Contains("Der Systemstart läuft noch"));
        Assert.True(File.Exists(ftp.PathOf("/mnt/www/prozessview/ixririo_project.json")));
        Assert.True(File.Exists(ftp.PathOf("/mnt/www/prozessview/PV_Kessel.svg")));
        Assert.False(File.Exists(ftp.PathOf("/mnt/www/prozessview/Kessel.svg")));
        Assert.DoesNotContain(r.Item2, m => m.Contains("ERROR"));
      }
    }

    [Fact]
    public void SystemStartAgainKeepsTheBackupOnEnter()
    {
      using (FtpServer ftp = new FtpServer())
      using (Steuerung s = new Steuerung(ftp.Root))
      {
        var r = Laufen<SystemstartNochmal>(s.Port, ftp.Port);
        Assert.True(r.Item1.Count == 0, string.Join("\n", r.Item1));
        // the backup question's default for a backup of today is No: Enter keeps the backup, the start goes on
        Assert.Contains(r.Item2, m => m.Contains("Soll sie überschrieben werden?"));
        Assert.Equal("True", r.Item3["behalten"]);
        Assert.Equal("1|127.0.0.1|ONLINE|Upload|[1]- Komm, undef", r.Item3["nachher2"]);
      }
    }

    [Fact]
    public void SystemStartWithoutControllerOffersNoUpload()
    {
      var r = Laufen<Systemstart>(Steuerung.FreePort(), 21);
      Assert.True(r.Item1.Count == 0, string.Join("\n", r.Item1));
      Assert.Equal("0|127.0.0.1|OFFLINE|| False", r.Item3["vorher"]);
      Assert.Equal(2, r.Item3.Count);
    }
  
    [Fact]
    public void ParameterExportFromStation()
    {
      using (FtpServer ftp = new FtpServer())
      using (Steuerung s = new Steuerung(ftp.Root))
      {
        var r = Laufen<ParaExport>(s.Port, ftp.Port);
        Assert.True(r.Item1.Count == 0, string.Join("\n", r.Item1));
        Assert.Equal("1|127.0.0.1|ONLINE|| True", r.Item3["export"]);
        Assert.Equal("1|127.0.0.1|ONLINE|Export abgeschlossen|", r.Item3["zeile"]);
        Assert.Matches(@"^ParaExport/\d{8}_\d{6}/Komm/01/CPC_BKUP_PARA.txt$", r.Item3["station"]);
        Assert.StartsWith("[0x01000000]\nSTATION=1\nNAME=Komm\n", r.Item3["datei"]);
        // the value sections of the analog and the binary parameter, as the controller gives them
        string[] ids = r.Item3["para"].Split(',');
        Assert.Matches("\\[" + ids[0] + "\\]\n(.+\n)*v=50\n", r.Item3["datei"]);
        Assert.Matches("\\[" + ids[1] + "\\]\n(.+\n)*v=1\n", r.Item3["datei"]);
        // the sections of the station's time programme and calendar
        ids = r.Item3["zp"].Split(',');
        Assert.Matches("\\[" + ids[0] + "\\]\n(.+\n)*w=\\(\\(06:00=1,22:00=NULL\\),", r.Item3["datei"]);
        Assert.Matches("\\[" + ids[1] + "\\]\n(.+\n)*c=\\(DATE,1.1.\\*\\)", r.Item3["datei"]);
      }
    }

    [Fact]
    public void ParameterExportWithoutControllerOffersNoExport()
    {
      var r = Laufen<ParaExportIp>(Steuerung.FreePort(), 21);
      Assert.True(r.Item1.Count == 0, string.Join("\n", r.Item1));
      Assert.Equal("0|127.0.0.1|OFFLINE|| False", r.Item3["export"]);
      Assert.Equal("", r.Item3["station"]);
      // the FTP window names the refused connection, then the export reports its failure
      Assert.Matches("(?s)^IXRIRIO Grafische Projektierung: FTP - login: Connection refused.*\\|Parameter-Export: Der Parameter-Export der Station 127.0.0.1 ist fehlgeschlagen:", r.Item3["ip"]);
      Assert.Equal("", r.Item3["ipdatei"]);
    }
  
    [Fact]
    public void ParameterExportByIpAddress()
    {
      using (FtpServer ftp = new FtpServer())
      using (Steuerung s = new Steuerung(ftp.Root))
      {
        var r = Laufen<ParaExportIp>(s.Port, ftp.Port);
        Assert.True(r.Item1.Count == 0, string.Join("\n", r.Item1));
        Assert.Equal("Parameter-Export: Die Parameter der Station 127.0.0.1 wurden exportiert.", r.Item3["ip"]);
        Assert.Matches(@"^ParaExport/\d{8}_\d{6}/Komm/01/FTP_BKUP_PARA.txt\n\[0x01000000\]\nSTATION=1\nNAME=Komm\n", r.Item3["ipdatei"]);
      }
    }

    [Fact]
    public void ParameterImportFromBackup()
    {
      using (FtpServer ftp = new FtpServer())
      using (Steuerung s = new Steuerung(ftp.Root))
      {
        var r = Laufen<ParaImport>(s.Port, ftp.Port);
        Assert.True(r.Item1.Count == 0, string.Join("\n", r.Item1));
        Assert.StartsWith("Komm(1 ", r.Item3["baum"]);
        Assert.True(r.Item3.ContainsKey("protokoll"));
      }
    }

    [Fact]
    public void ParameterImportTakesOlderValuesOnlyWhenChosen()
    {
      using (FtpServer ftp = new FtpServer())
      using (Steuerung s = new Steuerung(ftp.Root))
      {
        var r = Laufen<ParaImportPruefung>(s.Port, ftp.Port);
        Assert.True(r.Item1.Count == 0, string.Join("\n", r.Item1));
        // without the option neither older value is taken; the unknown parameter is named
        Assert.Equal("60,0", r.Item3["wert"]);
        Func<string, string, string> namen = (p, t) => string.Join(",", r.Item3[p].Split('\n').Where(z => z.Contains(t)).Select(z => z.Trim().Split(' ')[0]).OrderBy(n => n));
        Assert.Equal("Freigabe,Sollwert", namen("protokoll", "ist älter als"));
        Assert.Contains("Der Parameter 0xA80000FF der Sicherung ist in der Anlage nicht vorhanden.", r.Item3["protokoll"]);
        // the time programme and the calendar are taken back
        Assert.Equal("((06:00=1,22:00=NULL),(),(),(),(),(),())||W|(DATE,1.1.*)||W", r.Item3["zpwert"]);
        Assert.Contains("Feiertage (" + r.Item3["zp"].Split(',')[1] + "): Datumsliste des Kalenders übernommen.", r.Item3["protokoll"]);
        // with it both are taken back
        Assert.Equal("50,1", r.Item3["wert2"]);
        Assert.Equal("Freigabe,Sollwert", namen("protokoll2", "übernommen (bisher"));
      }
    }

    [Fact]
    public void ParameterImportWithoutBackupShowsNone()
    {
      var r = Laufen<ParaImport>(Steuerung.FreePort(), 21);
      Assert.True(r.Item1.Count == 0, string.Join("\n", r.Item1));
      Assert.Equal("", r.Item3["baum"]);
      Assert.False(r.Item3.ContainsKey("protokoll"));
    }

    [Fact]
    public void FirmwareUpdateUploadsAndReadsProgress()
    {
      using (FtpServer ftp = new FtpServer())
      using (Steuerung s = new Steuerung(ftp.Root))
      {
        var r = Laufen<Firmware>(s.Port, ftp.Port);
        Assert.True(r.Item1.Count == 0, string.Join("\n", r.Item1));
        Assert.Equal("1|127.0.0.1|ONLINE|Kernel:stand-in / Version:9.99 (9999)|| True", r.Item3["vorher"]);
        Assert.Contains(r.Item2, m => m.StartsWith("Firmware-Update: Die Firmware der gewählten Stationen wird aktualisiert."));
        // upload started (0%), the controller's progress read back up to its end
        Assert.StartsWith("0%,", r.Item3["fortschritt"]);
        Assert.EndsWith(",100.00% done", r.Item3["fortschritt"]);
        Assert.Equal("1|127.0.0.1|ONLINE||Update finished.|", r.Item3["nachher"]);
      }
    }

    [Fact]
    public void FirmwareUpdateWithoutControllerOffersNoUpload()
    {
      var r = Laufen<Firmware>(Steuerung.FreePort(), 21);
      Assert.True(r.Item1.Count == 0, string.Join("\n", r.Item1));
      Assert.Equal("0|127.0.0.1|OFFLINE||| False", r.Item3["vorher"]);
      Assert.Single(r.Item3);
    }
  }
}
