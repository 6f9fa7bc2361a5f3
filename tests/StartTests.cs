using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// The program's start: the main window is created, shown with its menus and closed, as
  /// GrafProApp.Main runs it. It runs in an application domain of its own, since the main window
  /// sets the program's globals (paths, settings, Globals.AppForm) that the plant tests set their way.
  /// </summary>
  [Collection("Anlage")]
  public class StartTests
  {
    /// <summary>Runs the main window in the other domain and reports what it showed.</summary>
    public class Start : MarshalByRefObject
    {
      public string Fehler;
      public string[] Menues;
      public int[] AnzahlEintraege;
      public string LicText, DemoText;

      public void Run()
      {
        Thread t = new Thread(delegate ()
        {
          try
          {
            Application.ThreadException += delegate (object s, ThreadExceptionEventArgs e)
            {
              Fehler = e.Exception.ToString();
              Application.ExitThread();
            };
            Hauptfenster.OhneLetzteAnlage();
            GrafPro2.AppMainForm form = new GrafPro2.AppMainForm();
            if (form.FatalException != null)
            {
              Fehler = form.FatalException.ToString();
              return;
            }
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 1000 };
            timer.Tick += delegate
            {
              // the message box of the second start phase (no plug-ins) is closed first
              List<Form> boxes = Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList();
              boxes.ForEach(f => f.Close());
              if (boxes.Count > 0) return;
              timer.Stop();
              ToolStripMenuItem[] menues = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Where(m => m.Available).ToArray();
              Menues = menues.Select(m => m.Text).ToArray();
              AnzahlEintraege = menues.Select(m => m.DropDownItems.Count).ToArray();
              LicText = LangUtils.TranslateCond(Globals.LicText) + " " + Globals.LicWert;
              DemoText = LangUtils.Translate("$DemoMode") + " 0";
              form.Close();
            };
            timer.Start();
            Application.Run(form);
            if (form.FatalException != null)
              Fehler = form.FatalException.ToString();
          }
          catch (Exception e)
          {
            Fehler = e.ToString();
          }
        });
        t.SetApartmentState(ApartmentState.STA);
        t.IsBackground = true;
        t.Start();
        if (!t.Join(120000))
          Fehler = "the main window did not close";
      }
    }

    [Fact]
    public void MainWindowOpensWithMenusAndCloses()
    {
      AppDomain domain = AppDomain.CreateDomain("GrafPro2", null, AppDomain.CurrentDomain.SetupInformation);
      try
      {
        Start start = (Start)domain.CreateInstanceAndUnwrap(typeof(Start).Assembly.FullName, typeof(Start).FullName);
        start.Run();
        Assert.True(start.Fehler == null, start.Fehler);
        Assert.Equal(new[] { "Datei", "Bearbeiten", "Ansicht", "Inbetriebnahme", "Extras", "Dokumentation", "Hilfe" }, start.Menues);
        Assert.All(start.AnzahlEintraege, n => Assert.True(n > 0));
        Assert.Equal(start.DemoText, start.LicText);
      }
      finally
      {
        AppDomain.Unload(domain);
      }
    }
  }
}
