using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Windows.Forms;
using GProRemoting;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.GProPDFUtils;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// The Documentation and Help menus of the main window: the program runs in an
  /// application domain of its own (as in StartTests), opens a plant made by PdfPlant, and the
  /// menu items are clicked; the PDFs the program hands to its PDF viewer are read back with
  /// pdftotext. The test plays the viewer: it publishes the viewer's remoting object
  /// (ipc://GrafPro/PDFViewer, GP_PdfViewer) and notes what it is given.
  /// </summary>
  [Collection("Anlage")]
  public class DokuMenuTests
  {
    /// <summary>The main window in the other domain, driven from the test thread.</summary>
    public class Programm : MarshalByRefObject
    {
      private GrafPro2.AppMainForm m_Form;
      private string m_strFehler;
      private Thread m_thread;

      public string Start()
      {
        ManualResetEvent shown = new ManualResetEvent(false);
        Thread t = new Thread(delegate ()
        {
          try
          {
            Application.ThreadException += delegate (object s, ThreadExceptionEventArgs e) { m_strFehler = e.Exception.ToString(); };
            Hauptfenster.OhneLetzteAnlage();
            m_Form = new GrafPro2.AppMainForm();
            if (m_Form.FatalException != null) { m_strFehler = m_Form.FatalException.ToString(); shown.Set(); return; }
            // the filter of the data-point list is taken as it is (OK); message boxes are closed
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += delegate
            {
              foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                if (f is CListManagerFilterForm && f.Visible)
                  f.BeginInvoke(new MethodInvoker(((Button)f.Controls["m_ctrlOKButton"]).PerformClick));
                else if (f.GetType().Name == "MessageBoxForm")
                  f.BeginInvoke(new MethodInvoker(f.Close));
            };
            m_Form.Shown += delegate { timer.Start(); shown.Set(); };
            Application.Run(m_Form);
          }
          catch (Exception e) { m_strFehler = e.ToString(); }
          shown.Set();
        });
        t.SetApartmentState(ApartmentState.STA);
        t.IsBackground = true;
        t.Start();
        m_thread = t;
        if (!shown.WaitOne(120000)) return "the main window did not open";
        // the second start phase (the welcome panel hides at its end) may show a message: the window
        // is not closed inside that message's loop, whose end would keep the UI thread running
        for (int i = 0; m_strFehler == null && i < 1200 && (bool)m_Form.Invoke(new Func<bool>(() => m_Form.Controls.OfType<GrafPro2.MainForm.ctrlWelcome>().Any(c => c.Visible))); i++)
          Thread.Sleep(100);
        return m_strFehler;
      }

      /// <summary>Opens the plant file as the program opens a file it is given.</summary>
      public void Oeffnen(string strDatei)
      {
        m_Form.Invoke(new MethodInvoker(delegate
        {
          typeof(GrafPro2.AppMainForm).GetMethod("ProgFileOpen", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_Form, new object[] { strDatei });
        }));
      }

      private static ToolStripMenuItem Finden(ToolStripItemCollection items, string strKey)
      {
        foreach (ToolStripMenuItem mi in items.OfType<ToolStripMenuItem>())
        {
          TALtag tag = mi.Tag as TALtag;
          if (tag != null && tag.IdTalStr() == strKey) return mi;
          ToolStripMenuItem sub = Finden(mi.DropDownItems, strKey);
          if (sub != null) return sub;
        }
        return null;
      }

      /// <summary>Clicks the menu item of that language key (or, for a CSV file, exports its list
      /// as the BACnet containers do) and waits while the PDF is made; returns the status line.</summary>
      public string Klick(string strKey, string strCsv = null)
      {
        m_Form.Invoke(new MethodInvoker(delegate
        {
          if (strCsv != null)
            m_Form.MakePDFfromCSVfile("BACNET", strCsv, strKey == "Ref" ? SaInterface.CSVTyp.BACnetReferenceList : SaInterface.CSVTyp.BACnetObjectPropertyList);
          else
            Finden(m_Form.MainMenuStrip.Items, strKey).PerformClick();
        }));
        for (int i = 0; i < 600 && CPDFManagerThread.manager.isRunning; i++)
          Thread.Sleep(100);
        string str = null;
        m_Form.Invoke(new MethodInvoker(delegate { str = ((ToolStripItem)typeof(GrafPro2.AppMainForm).GetField("toolStripStatusMsg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Form)).Text; }));
        return str;
      }

      public string Ende()
      {
        // the plant is taken out first: its save prompt would keep the window open
        m_Form.Invoke(new MethodInvoker(delegate { IXRIRIO.GrafPro.Daten.RemoveProjekt(IXRIRIO.GrafPro.Daten.CurrentProjektName); m_Form.Close(); }));
        // the domain is unloaded only after the UI thread ended: an abort inside the X pointer
        // query would leave the X server grabbed for every later window
        if (!m_thread.Join(60000)) return "the main window did not close";
        return m_strFehler;
      }
    }

    /// <summary>The files handed to the viewer (group, file).</summary>
    private static readonly List<KeyValuePair<string, string>> s_Gezeigt = new List<KeyValuePair<string, string>>();

    /// <summary>Runs the program with the plant, plays its PDF viewer and hands both to the test.</summary>
    private static void MitProgramm(string strAnlage, Action<Programm, HwPlant> test)
    {
      HwPlant p = PdfPlant.Neu(strAnlage);
      p.Close();
      IpcServerChannel channel = new IpcServerChannel("GrafPro");
      ChannelServices.RegisterChannel(channel, false);
      RemoteProxy viewer = new RemoteProxy();
      RemotingServices.Marshal(viewer, "PDFViewer");
      viewer.Enforcer.MessageReceived += delegate (object s, MessageEventArgs e)
      {
        DataGroup1 d = e.Message as DataGroup1;
        if (d != null) lock (s_Gezeigt) s_Gezeigt.Add(new KeyValuePair<string, string>(d.StrGroup, d.StrData));
      };
      AppDomain domain = AppDomain.CreateDomain("GrafPro2", null, AppDomain.CurrentDomain.SetupInformation);
      try
      {
        Programm prog = (Programm)domain.CreateInstanceAndUnwrap(typeof(Programm).Assembly.FullName, typeof(Programm).FullName);
        string strFehler = prog.Start();
        Assert.True(strFehler == null, strFehler);
        test(prog, p);
        strFehler = prog.Ende();
        Assert.True(strFehler == null, strFehler);
      }
      finally
      {
        AppDomain.Unload(domain);
        RemotingServices.Disconnect(viewer);
        ChannelServices.UnregisterChannel(channel);
      }
    }

    /// <summary>Clicks; the one PDF shown in the group holds the items; its text.</summary>
    private static string Pdf(Programm prog, string strKey, string strGroup, string[] items, string strCsv = null)
    {
      s_Gezeigt.Clear();
      string strStatus = prog.Klick(strKey, strCsv);
      Assert.True(s_Gezeigt.Count == 1, strKey + ": " + s_Gezeigt.Count + " PDFs shown; status: " + strStatus);
      Assert.Equal(strGroup, s_Gezeigt[0].Key);
      ProcessStartInfo psi = new ProcessStartInfo("pdftotext", "-layout \"" + s_Gezeigt[0].Value.Replace('\\', '/') + "\" -");
      psi.UseShellExecute = false;
      psi.RedirectStandardOutput = true;
      string str;
      using (Process pr = Process.Start(psi)) { str = pr.StandardOutput.ReadToEnd(); pr.WaitForExit(); }
      foreach (string item in items)
        Assert.True(str.Contains(item), strKey + ": missing '" + item + "' in:\n" + str);
      return str;
    }

    /// <summary>Each Documentation menu item writes its list of the open plant; without a
    /// plant open (the harmless mistake) no PDF is shown and the status line says so.</summary>
    [Fact]
    public void DocumentationMenuWritesEachList()
    {
      MitProgramm("MenuDoku", delegate (Programm prog, HwPlant p)
      {
        s_Gezeigt.Clear();
        Assert.StartsWith("Die PDF-Datei konnte nicht erstellt werden", prog.Klick("GrafPro.MenuDokumentationParameterliste"));
        Assert.Empty(s_Gezeigt);

        prog.Oeffnen(p.Anlage.XMLBasisFileName);
        string[] modbus = { "TA", "HR_40001", "Pumpe", "HR_40010" };
        string[] bacnet = { "AV_Vorlauf", "AV_Heizgrenze", "BV_Freigabe" };
        string[] beleg = { "Aussenfuehler", "Kesselfreigabe", "127.0.0.1" };
        var liste = new[] {
          Tuple.Create("GrafPro.MenuDokumentationProjektübersicht", "LISTE", new[] { "MenuDoku", "Stadtwerke Nord", "K-4711", "Plan1" }),
          Tuple.Create("$PDFListeContextMenuMakeAssignmentListDocumentation", "HW", beleg),
          Tuple.Create("$PDFListeContextMenuMakeAssignmentListStartup", "HW", beleg.Concat(new[] { "Visum" }).ToArray()),
          Tuple.Create("$PDFListeContextMenuMakeModbusDPListDocumentation", "HW", modbus),
          Tuple.Create("$PDFListeContextMenuMakeModbusDPListStartup", "HW", modbus),
          Tuple.Create("GrafPro.MenuDokumentationParameterliste", "LISTE", new[] { "Heizgrenze", "18.5", "Kennlinie", "31.25", "Nachtmodus" }),
          Tuple.Create("GrafPro.MenuDokumentationSignalliste", "LISTE", new[] { "Vorlauf", "Brenner", "Lueftungsstufe" }),
          Tuple.Create("GrafPro.MenuDokumentationDatenpunktliste", "LISTE", new[] { "Sollwert", "Kennlinie", "Brenner" }),
          Tuple.Create("GrafPro.MenuDokumentationParameterAquisitionList", "LISTE", new[] { "Wert Station", "Heizgrenze", "Kesselfolge" }),
          Tuple.Create("GrafPro.MenuDokumentationZeitprogrammUndKalenderliste", "LISTE", new[] { "ZP_Heizung", "06:00 - 22:00", "Feiertage", "24.12." }),
          Tuple.Create("GrafPro.MenuDokumentationBACnetDeviceObjectList", "BACNET", bacnet),
          Tuple.Create("GrafPro.MenuDokumentationBACnetSationObjectList", "BACNET", bacnet) };
        foreach (var t in liste)
        {
          string str = Pdf(prog, t.Item1, t.Item2, t.Item3);
          if (t.Item1 == "$PDFListeContextMenuMakeAssignmentListDocumentation") Assert.DoesNotContain("Visum", str);
          if (t.Item1 == "GrafPro.MenuDokumentationSignalliste") Assert.DoesNotContain("Heizgrenze", str);
        }
      });
    }

    /// <summary>The BACnet reference and property lists from the CSV files the BACnet
    /// containers export, through the main window (MakePDFfromCSVfile).</summary>
    [Fact]
    public void BACnetListsFromCsv()
    {
      MitProgramm("MenuCsv", delegate (Programm prog, HwPlant p)
      {
        prog.Oeffnen(p.Anlage.XMLBasisFileName);
        string strDir = Path.Combine(p.Anlage.ProjektPfad.Replace('\\', '/'), "BACnetRef");
        Directory.CreateDirectory(strDir);
        File.WriteAllLines(Path.Combine(strDir, "Ref.csv"), new[] { "Projekt:MenuCsv", "Modul:1", "Device:4711", "", "", "", "Quelle\tObjekt\tZiel",
          "AV_Vorlauf\tAnalogWert 1\tAS 2 Kessel", "\t\tAS 3 Lueftung" });
        File.WriteAllLines(Path.Combine(strDir, "Prop.csv"), new[] { "Projekt:MenuCsv", "Modul:1", "Device:4711", "", "", "",
          "Object_Name\tAV_Vorlauf\tCharacterString\tR", "Present_Value\t21.5\tReal\tW", "", "" });
        Pdf(prog, "Ref", "BACNET", new[] { "4711", "AV_Vorlauf", "AS 2 Kessel", "AS 3 Lueftung" }, Path.Combine(strDir, "Ref.csv"));
        Pdf(prog, "Prop", "BACNET", new[] { "4711", "AV_Vorlauf", "21.5" }, Path.Combine(strDir, "Prop.csv"));
      });
    }

    /// <summary>Help -> Info writes the revision information with the program's version and
    /// licence text (demo mode: the licence stand-in refuses), also when asked again; Help -> document 1 hands the document's PDF from the documents folder to the viewer.</summary>
    [Fact]
    public void HelpInfoAndDocuments()
    {
      MitProgramm("MenuHilfe", delegate (Programm prog, HwPlant p)
      {
        Pdf(prog, "GrafPro.MenuHifeInfo", "HELP", new[] { "Revisionsinformation", "Demo-Modus", "GrafPro.exe", "3.91.3.449", GProProgrammInfo.VersionDef.ReleaseVersion });
        // the large-address flag is read from GrafPro.exe in the folder of the process's program (here the
        // test platform's host, so the PDF says "undef"); in the program's own folder that file gives it
        Assert.True(IXRIRIO.E33_Utils.SFU.LargeAware(Path.Combine(IXRIRIO.E33_Utils.DriveUtil.ProgrammPfad(), "GrafPro.exe")) >= 0);
        // asked twice (the harmless mistake): the report is written again over the first
        Pdf(prog, "GrafPro.MenuHifeInfo", "HELP", new[] { "GrafPro.exe" });
        s_Gezeigt.Clear();
        prog.Klick("Hilfetext1");
        Assert.Equal("DOC", s_Gezeigt.Single().Key);
        Assert.EndsWith("Dokumente\\Hilfe1.pdf", s_Gezeigt.Single().Value);
      });
    }
  }
}
