using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.HwUtils;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// The exports of the Extras menu through the classes the main window's handlers run,
  /// on the export plant (ExportPlant); the files are read back.
  /// </summary>
  [Collection("Anlage")]
  public class ExportTests
  {
    /// <summary>
    /// Runs the export on a thread of its own; a timer of that thread hands each dialog it shows to
    /// the answer (true: answered) and closes message boxes, whose texts are kept. A dialog left
    /// open after 20 s is closed and the test fails.
    /// </summary>
    private static List<string> Modal(Action export, Func<Form, bool> answer)
    {
      List<string> listMeldungen = new List<string>();
      Exception exc = null;
      Thread t = new Thread(delegate ()
      {
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        DateTime dtEnd = DateTime.Now.AddSeconds(20);
        HashSet<Form> beantwortet = new HashSet<Form>();
        timer.Tick += delegate
        {
          foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
          {
            if (!f.Visible || beantwortet.Contains(f)) continue;
            if (DateTime.Now > dtEnd)
            {
              exc = exc ?? new TimeoutException("dialog left open: " + f.Text);
              f.Close();
            }
            else if (answer != null && answer(f))
              beantwortet.Add(f);
            else if (f.GetType().Name.Contains("MessageBox"))
            {
              listMeldungen.Add(f.Text + ": " + string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)));
              f.Close();
            }
          }
        };
        timer.Start();
        try
        {
          export();
        }
        catch (Exception e)
        {
          exc = exc ?? e;
        }
        timer.Dispose();
      });
      t.SetApartmentState(ApartmentState.STA);
      t.IsBackground = true;
      t.Start();
      Assert.True(t.Join(60000), "the export hangs");
      if (exc != null) throw new Exception("in the export: " + exc.Message, exc);
      return listMeldungen;
    }

    private static Control Ctrl(Control c, string strName)
    {
      return c.Controls.Find(strName, true).Single();
    }

    /// <summary>Creates the program's (internal) class of part 009 as its handler does.</summary>
    private static object Neu(string strTyp, params object[] args)
    {
      Type typ = typeof(GrafPro2.AppMainForm).Assembly.GetType("GrafPro2." + strTyp);
      return Activator.CreateInstance(typ, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args, null);
    }

    /// <summary>The InTouch export as the menu runs it; the dialog asks for the DA server configuration (and BACnet).</summary>
    private static List<string> InTouch(bool bBACnet)
    {
      return Modal(() => Neu("ExportInTouch"), f =>
      {
        if (f.Name != "DlgExportDpkt") return false;
        ((CheckBox)Ctrl(f, "chkAacfg")).Checked = true;
        ((CheckBox)Ctrl(f, "chkBACnetDAS")).Checked = bBACnet;
        ((Button)Ctrl(f, "btnOK")).PerformClick();
        return true;
      });
    }

    [Fact]
    public void InTouchExportWritesTagsAndDAServerConfiguration()
    {
      HwPlant p = ExportPlant.Neu("Export1");
      try
      {
        string strDir = Path.Combine(p.Anlage.ProjektPfad, "Export");
        Assert.Equal(new[] { "InTouchExport", "DAS6610 Export" }, InTouch(false).Select(m => m.Split(':')[0]));
        string[] csv = File.ReadAllLines(Path.Combine(strDir, "Export.csv"), Encoding.GetEncoding("iso-8859-9"));
        Assert.Equal(":mode=ask", csv[0]);
        Assert.Contains("\"Export1_01S\",\"DAS6610Eth\",\"Export1_01S\",No,No", csv);
        Assert.Contains(csv, l => l.StartsWith("\"CPU01_Status\","));
        Assert.Contains("\"Stoerung\",\"$System\",\"Brenner Stoerung\",No,0,\"OK\",\"Stoerung\",On,\"Export1_01S\",\"Stoerung\",\"Brenner Stoerung\"", csv);
        Assert.Contains("\"Stufe\",\"$System\",\"Lueftungsstufe\",No,0,\"Export1_01S\",\"Stufe\"", csv);
        Assert.Contains(csv, l => l.StartsWith("\"Vorlauf\",\"$System\",\"Vorlauftemperatur\",Yes,0.00,-20.00,120.00,\"°C\",On,10.00,On,90.00,"));
        Assert.Contains(csv, l => l.StartsWith("\"Heizgrenze\",\"$System\",\"Sommer ab\",No,18.50,") && l.Contains("\"Export1_01P\""));
        Assert.Contains("\"ZP_Heizung\",\"$System\",\"Heizzeiten\",\"127.0.0.1 " + GpConvert.ToHex(ExportPlant.IdZp) + "\"", csv);
        string aacfg = File.ReadAllText(Path.Combine(strDir, "DAS6610Eth.aacfg"));
        Assert.Contains("<DeviceNode NAME=\"AS 1\">", aacfg);
        Assert.Contains("<DeviceGroup NAME=\"Export1_01S\" UpdateInterval=\"1000\" />", aacfg);
        string[] cfg = File.ReadAllLines(Path.Combine(strDir, "DAS6610Eth.aacfg"));
        Assert.Equal("        <ItemReference>" + GpConvert.ToHex(ExportPlant.IdVorlauf) + "</ItemReference>", cfg[Array.IndexOf(cfg, "      <DeviceItem NAME=\"Vorlauf\">") + 1]);

        // by BACnet devices: the tags of the BACnet objects, the device nodes of the BACnet DA server
        Assert.Equal(new[] { "InTouchExport", "DASBACnet Export" }, InTouch(true).Select(m => m.Split(':')[0]));
        string[] bac = File.ReadAllLines(Path.Combine(strDir, "Export_bac.csv"), Encoding.GetEncoding("iso-8859-9"));
        Assert.Contains("\"Dev1\",\"DASBACnet\",\"Dev1\",No,No", bac);
        Assert.Contains(bac, l => l.StartsWith("\"AV_Vorlauf\",\"$System\",\"Vorlauftemperatur\",Yes,0.00,-20.00,120.00,") && l.Contains(",\"Dev1\",\"O" + (ExportPlant.IdBACnetVorlauf & 0xFFFFFF) + "T2P85\","));
        string bacCfg = File.ReadAllText(Path.Combine(strDir, "DASBACnet.aacfg"));
        Assert.Contains("<DeviceNode NAME=\"Zentrale\"><DeviceID>1</DeviceID><DeviceGroup NAME=\"DEV1\"", System.Text.RegularExpressions.Regex.Replace(bacCfg, ">\\s+<", "><"));
      }
      finally
      {
        p.Close();
      }
    }

    /// <summary>Answers the question of the Modbus slave export: raise the revision or keep it.</summary>
    private static Func<Form, bool> Revision(bool bErhoehen)
    {
      return f =>
      {
        Control[] panel = f.Controls.Find("buttons", false);
        if (panel.Length == 0 || f.Text != LangUtils.Manager["GrafPro.MenuExtraModbusSlave"]) return false;
        string strText = bErhoehen ? LangUtils.Manager["MSG_ExportModbusSlaveQuestionNextRev"] : LangUtils.Manager["m_ctrlNoButton"];
        panel[0].Controls.OfType<Button>().Single(b => b.Text == strText).PerformClick();
        return true;
      };
    }

    [Fact]
    public void ModbusSlaveProfileIsWrittenPerStationWithRevision()
    {
      HwPlant p = ExportPlant.Neu("Export2");
      try
      {
        GrafPro2.ExportModbusSlaveProfil ex = new GrafPro2.ExportModbusSlaveProfil(p.Anlage, "9.99 [1051]", null);
        string strDir = Path.Combine(DriveUtil.ModbusProjPath(), "ExportSlaveProfile", "1");
        Func<string, string[]> zeilen = f => File.ReadAllLines(Path.Combine(strDir, f)).Skip(2).Where(l => l.Trim().Length > 0).Select(l => l.Trim()).ToArray();
        Modal(() => ex.DoIt(Encoding.UTF8, GrafPro2.ExportModbusSlaveProfil.tagMode.Extended), Revision(true));
        // the program's signals and parameters by their BACnet type: analog and the multi-state value with
        // ModbusUseRegCL=0 as holding registers, binary ones as coils; the schedule as time programme
        string[] hr = zeilen("STR_HoldingReg.txt");
        Assert.Equal(new[] { "40020;", "40030;", "40040;" }, hr.Select(l => l.Split(' ')[0]));
        Assert.StartsWith("40020;  \"ZG 100\"__________;  \"T66-112\";      \"Vorlauf\"_________;  \"Vorlauftemperatur\"", hr[0]);
        Assert.Contains("1;   -20.000;             120.000;             -20.000;             120.000;             1;   \"°C\"", hr[0]);
        Assert.EndsWith("\"[0]=Aus, [1]=Stufe 1, [2]=Stufe 2\"", hr[1]);
        string[] cl = zeilen("STR_Coils.txt");
        Assert.Equal(new[] { "10;", "11;" }, cl.Select(l => l.Split(' ')[0]));
        Assert.Contains("\"Freigabe\"________;  \"Anlage frei\"", cl[1]);
        Assert.StartsWith("1;      \"ZG 100\"__________;  \"ZP_ZP_Heizung\"", Assert.Single(zeilen("STR_BZP.txt")));
        Assert.Equal("\"ZG 100\"          ; 10          ; 11          ;    1", Assert.Single(zeilen("STR_Block_CL.txt")));
        // the first export starts the revision at 1, whatever is answered
        Assert.Equal("01", File.ReadAllText(Path.Combine(strDir, "RevCount.txt")).Trim());

        // the compatible form and its documentation copy (_DOK, extended), each raising the revision
        Modal(() => ex.DoIt(Encoding.UTF8, GrafPro2.ExportModbusSlaveProfil.tagMode.Compatible_2Files), Revision(true));
        Assert.Equal("03", File.ReadAllText(Path.Combine(strDir, "RevCount.txt")).Trim());
        Assert.Equal("Gerät ZG 100 - GrafPro 9.99  [RV:0003]", File.ReadAllText(Path.Combine(strDir, "Comment.txt")).Trim());
        Assert.DoesNotContain("UncutKommentar", File.ReadAllLines(Path.Combine(strDir, "STR_Coils.txt"))[0]);
        Assert.Contains("UncutKommentar", File.ReadAllLines(Path.Combine(strDir, "STR_Coils_DOK.txt"))[0]);
        Modal(() => ex.DoIt(Encoding.UTF8, GrafPro2.ExportModbusSlaveProfil.tagMode.Compatible), Revision(false));
        Assert.Equal("03", File.ReadAllText(Path.Combine(strDir, "RevCount.txt")).Trim());
      }
      finally
      {
        p.Close();
      }
    }

    /// <summary>The question of the Modbus slave export as shown: its text and buttons lie in the box, the text not cut.</summary>
    [Fact]
    public void ModbusSlaveQuestionShowsItsTextAndButtons()
    {
      HwPlant p = HwPlant.Neu("Export7");
      try
      {
        List<string> abgeschnitten = null;
        Modal(() => new GrafPro2.ExportModbusSlaveProfil(p.Anlage, "9.99 [1051]", null).DoIt(Encoding.UTF8), f =>
        {
          Control[] panel = f.Controls.Find("buttons", false);
          if (panel.Length == 0) return false;
          Label text = f.Controls.OfType<Label>().Single();
          abgeschnitten = panel[0].Controls.Cast<Control>().Concat(new[] { text })
            .Where(c => !f.ClientRectangle.Contains(f.RectangleToClient(c.RectangleToScreen(c.ClientRectangle))))
            .Select(c => c.Text).ToList();
          if (TextRenderer.MeasureText(text.Text, text.Font, new System.Drawing.Size(text.ClientSize.Width, 0), TextFormatFlags.WordBreak).Height > text.ClientSize.Height - text.Padding.Vertical)
            abgeschnitten.Add("text cut: " + text.Text);
          return Revision(false)(f);
        });
        Assert.NotNull(abgeschnitten);
        Assert.Empty(abgeschnitten);
      }
      finally
      {
        p.Close();
      }
    }

    [Fact]
    public void WebCtrlExportWritesTheStationFiles()
    {
      HwPlant p = ExportPlant.Neu("Export3");
      try
      {
        List<string> meldungen = Modal(() => Neu("WebCtrl", Globals.WebCtrlProperties, true), f =>
        {
          if (f.Name != "DlgExportDpkt") return false;
          ((Button)Ctrl(f, "btnOK")).PerformClick();
          return true;
        });
        Assert.Equal("Datenpunkte exportieren", Assert.Single(meldungen).Split(':')[0]);
        string strDir = Path.Combine(p.Anlage.ProjektPfad, "WebCtrl", "01");
        string[] werte = File.ReadAllLines(Path.Combine(strDir, "Werte.ppo"), Encoding.GetEncoding("iso-8859-9"));
        Assert.Equal(new[] { "[Werte]", "// Projektname: Export3 " }, werte.Take(2));
        Assert.Contains("// Station: 1 ", werte);
        Assert.Contains("Vorlauf;" + GpConvert.ToHex(ExportPlant.IdVorlauf) + ";-20;120;FLT2DEC1;°C;", werte);
        Assert.Contains("Stoerung;" + GpConvert.ToHex(ExportPlant.IdStoerung) + ";;;;;", werte);
        Assert.Contains("Stufe;" + GpConvert.ToHex(ExportPlant.IdStufe) + ";;;INT;;", werte);
        Assert.Contains("Heizgrenze;" + GpConvert.ToHex(ExportPlant.IdHeizgrenze) + ";10;25;FLT2DEC1;°C;", werte);
        Assert.Equal("[Ende]", werte.Last());
        // the alarms (data points with alarm or limit) with their comment, the passwords
        string[] alarme = File.ReadAllLines(Path.Combine(strDir, "Alarme.ini"), Encoding.GetEncoding("iso-8859-9"));
        Assert.Equal(new[] { "A" + ExportPlant.IdStoerung.ToString("D8") + ";Brenner Stoerung", "A" + ExportPlant.IdVorlauf.ToString("D8") + ";Vorlauftemperatur" },
                     alarme.Where(l => l.StartsWith("A")));
        Assert.Contains("[Passwort1];", alarme);
        // the archived data points for the trend, a colour each; the web terminal's files beside them
        Assert.Equal(new[] { "Name;Min;Max;Farbe", "Stoerung;0;1;#FF0000", "Vorlauf;-20;120;#00A000" }, File.ReadAllLines(Path.Combine(strDir, "Trend.csv")));
        Assert.True(File.Exists(Path.Combine(strDir, "6610.html")) && File.Exists(Path.Combine(strDir, "6610.prj")));
        Assert.False(File.Exists(Path.Combine(strDir, "_66xxWebTermInfo.txt")));
      }
      finally
      {
        p.Close();
      }
    }

    [Fact]
    public void ProcessViewDocumentationIsWrittenAsTextAndCsv()
    {
      HwPlant p = ExportPlant.Neu("Export4");
      try
      {
        // the main window's documentation of the process view (AppMainForm.doDokumentationProzessview)
        object form = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(GrafPro2.AppMainForm));
        MethodInfo doku = typeof(GrafPro2.AppMainForm).GetMethod("doDokumentationProzessview", BindingFlags.Instance | BindingFlags.NonPublic);
        List<string> meldungen = Modal(() => doku.Invoke(form, new object[] { false }), null);
        Modal(() => doku.Invoke(form, new object[] { true }), null);

        // the file is written; opening it in the editor fails here (no notepad.exe in reach) and is reported
        Assert.Equal("Prozessansicht", Assert.Single(meldungen).Split(':')[0]);
        string[] txt = File.ReadAllLines(Path.Combine(p.Anlage.ProjektPfad, "LIST", "Export4_ProcessViewDoc.txt"));
        Assert.Equal(new[] { "Export4", "=======" }, txt.Take(2));
        int i = Array.IndexOf(txt, "Benutzerhierarchie | Heizung");
        Assert.Equal(new string('-', "Benutzerhierarchie | Heizung".Length), txt[i + 1]);
        Assert.StartsWith("Vorlauf                                 Vorlauftemperatur       ", txt[i + 4]);
        Assert.Contains("ANALOG_VALUE                  min=-20.000,max=120.000,unit=°C", txt[i + 4]);
        Assert.Contains("Benutzerhierarchie | Lueftung | Stufen", txt);
        string[] csv = File.ReadAllLines(Path.Combine(p.Anlage.ProjektPfad, "LIST", "Export4_ProcessViewDoc.csv"));
        Assert.Contains("Benutzerhierarchie | Lueftung;", csv);
        Assert.Contains("Stufe;Lueftungsstufe;Standard;nein;nein;;MULTISTATE_VALUE;0=Aus,1=Stufe 1,2=Stufe 2;", csv);
      }
      finally
      {
        p.Close();
      }
    }

    [Fact]
    public void AddressProfileIsExportedChangedAndImported()
    {
      HwPlant p = ExportPlant.Neu("Export5");
      try
      {
        Assert.Equal(1, AdrConfig.Export());
        string strDatei = Path.Combine(p.Anlage.ProjektPfad, "Adressprofil.txt");
        string[] profil = File.ReadAllLines(strDatei);
        Assert.Equal(new[] { "[Station_1]", "IP=127.0.0.1", "0=1", "1=2" }, profil.Take(4));
        // the user moves the I/O module to I/O address 6 and the controller to another IP address
        File.WriteAllLines(strDatei, new[] { "[Station_1]", "IP=127.0.0.2", "0=1", "1=6" });
        Assert.Equal(1, AdrConfig.Import());
        Assert.Equal("6", p.Io.io_addr);
        Assert.Equal("127.0.0.2", p.Zg.IpAdr);
        // written into the plant's hardware table, and exported so again
        TurboDataTableGP tab = p.Anlage.TurboDS.getTable("TabHardwareGeraete");
        Assert.Contains("127.0.0.2", tab.getItem("Options", tab.findRowIndex("idHW", GpConvert.ToHex(HwPlant.ID_ZG))));
        Assert.Equal(1, AdrConfig.Export());
        Assert.Equal(new[] { "[Station_1]", "IP=127.0.0.2", "0=1", "1=6" }, File.ReadAllLines(strDatei).Take(4));
      }
      finally
      {
        p.Close();
      }
    }

    /// <summary>
    /// The harmless mistake: a plant none of whose data points is offered for export. The InTouch
    /// export writes only the stations' status tags, and the DA server configuration leaves out the
    /// stations without data points.
    /// </summary>
    [Fact]
    public void InTouchExportOfAPlantWithoutExportableDataPoints()
    {
      HwPlant p = HwPlant.Neu("Export6");
      try
      {
        Assert.Equal(new[] { "InTouchExport", "DAS6610 Export" }, InTouch(false).Select(m => m.Split(':')[0]));
        string strDir = Path.Combine(p.Anlage.ProjektPfad, "Export");
        string[] csv = File.ReadAllLines(Path.Combine(strDir, "Export.csv"), Encoding.GetEncoding("iso-8859-9"));
        Assert.Equal(new[] { "\"Export6_01S\",\"DAS6610Eth\",\"Export6_01S\",No,No" }, csv.Where(l => l.StartsWith("\"") && l.Contains("DAS6610Eth")));
        Assert.Equal(new[] { "\"CPU01_Status\"" }, csv.Where(l => l.StartsWith("\"")).Select(l => l.Split(',')[0]).Distinct().Where(n => n != "\"Export6_01S\""));
        Assert.DoesNotContain("DeviceNode", File.ReadAllText(Path.Combine(strDir, "DAS6610Eth.aacfg")));
      }
      finally
      {
        p.Close();
      }
    }
  }
}
