/*
 * Runs the main window in an application domain of its own, on an STA thread. It clicks the view
 * menu items and tool buttons once without a plant and once with a small plant open, and fails if
 * any error was collected. Errors come from unhandled exceptions of the message loop, error lines
 * in the trace log, modal error reports, navigation lists that stay open, a fatal exception of the
 * form, or a window that does not close in time. The steps run one per timer tick from a queue, so
 * each click happens on the window's message loop after the window is shown.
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
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// The menu items and tool buttons that act only on a plug-in's view (select all, copy selected
  /// objects, navigate to block/signal/parameter/comment, process/hardware model, shared view, zoom,
  /// refresh) with no plug-in: the main window runs as in StartTests, the items are clicked without
  /// a plant and with the template plant open (a block, a signal, a parameter and a comment in Plan1).
  /// </summary>
  [Collection("Anlage")]
  public class ViewMenuTests
  {
    /// <summary>
    /// Derives from MarshalByRefObject, so the test in the default domain works with a proxy and
    /// reads Fehler after Run returns.
    /// </summary>
    public class Lauf : MarshalByRefObject
    {
      public List<string> Fehler = new List<string>();
      /// <summary>
      /// A fresh temp folder per run; it serves as the plants' folder and is deleted by the test
      /// after the domain is unloaded.
      /// </summary>
      public string Dir = Path.Combine(Path.GetTempPath(), "GrafProMenu_" + Guid.NewGuid().ToString("N"));
      private GrafPro2.AppMainForm m_form;

      /// <summary>Errors written to the program's event log.</summary>
      private class LogFehler : System.Diagnostics.TraceListener
      {
        public List<string> Liste;
        public override void Write(string s) { WriteLine(s); }
        /// <summary>
        /// Only lines containing a tab-delimited Error field are kept. Write goes through
        /// WriteLine, so each written fragment is checked on its own.
        /// </summary>
        public override void WriteLine(string s) { if (s.Contains("\tError\t")) Liste.Add(s); }
      }

      /// <summary>
      /// Searches the items and their drop-downs depth first for the item whose TALtag ID matches,
      /// and returns null if there is none.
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

      /// <summary>Clicks the item; it is enabled first, so its handler runs also where the program greys it out for want of a view.</summary>
      private static void Klick(ToolStripItem it)
      {
        it.Enabled = true;
        it.PerformClick();
      }

      /// <summary>Opens the navigation lists under the item and picks each list's first object (Enter).</summary>
      private void Navigieren(ToolStripDropDownItem menu)
      {
        menu.ShowDropDown();
        foreach (ToolStripMenuItem it in menu.DropDownItems.OfType<ToolStripMenuItem>().ToList())
        {
          it.ShowDropDown();
          // The submenu's drop-down must be shown for its selector to exist. Without a project
          // nothing is picked; with one, the non-public Pick is called through reflection, and a
          // list still visible afterwards counts as not navigated.
          SA_GProManageDpLib.DpListSelector sel = ((SA_GProManageDpLib.ToolStripDropDownContainer)it.DropDown).Selector;
          if (Daten.CurrentProjekt == null) continue;
          typeof(SA_GProManageDpLib.DpListSelector).GetMethod("Pick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sel, null);
          if (it.DropDown.Visible) Fehler.Add(it.Name + ": not navigated");
        }
        menu.HideDropDown();
      }

      private void Klicken()
      {
        // Clicks the edit items, the navigation menu, every view item without a submenu and each
        // zoom target, then sets the model and shared view back and clicks the tool buttons.
        ToolStripItemCollection menue = m_form.MainMenuStrip.Items;
        ToolStrip tools = (ToolStrip)m_form.Controls["toolStrip"];
        ((ToolStripMenuItem)Item(menue, "GrafPro.TopMenuBearbeiten")).ShowDropDown();
        Klick(Item(menue, "GrafPro.MenuAllesSelektieren"));
        Klick(Item(menue, "GrafPro.KopierenSelektierteObjekte"));
        Navigieren((ToolStripMenuItem)Item(menue, "GrafPro.Navi"));
        ToolStripMenuItem ansicht = (ToolStripMenuItem)Item(menue, "GrafPro.TopMenuAnsicht");
        ansicht.ShowDropDown();
        foreach (ToolStripMenuItem it in ansicht.DropDownItems.OfType<ToolStripMenuItem>().Where(m => !m.HasDropDownItems).ToList())
          Klick(it);
        foreach (ToolStripItem it in ((ToolStripMenuItem)Item(menue, "GrafPro.MenuAnsichtZoomTo")).DropDownItems)
          Klick(it);
        Klick(ansicht.DropDownItems[0]);  // model and shared view back as they were
        Klick(Item(menue, "GrafPro.MenuAnsichtSharedView"));
        // toolBtnToggleModell is listed twice so the second click undoes the first.
        foreach (string strName in new[] { "toolBtnZoom", "toolBtnZoomToOrg", "toolBtnZoomToFit", "toolBtnZoomIn", "toolBtnZoomOut", "toolBtnToggleModell", "toolBtnToggleModell", "toolBtnRefresh" })
          Klick(tools.Items[strName]);
        Navigieren((ToolStripDropDownItem)tools.Items["toolStripSplitButtonNavigate"]);
      }

      /// <summary>The template plant with one object of each kind the navigation lists show.</summary>
      private void AnlageOeffnen()
      {
        // The plants folder is set to Dir first, so the template copy goes into the temp folder.
        // The block, signal, parameter and comment each get a fresh ID of their kind in Plan1, and
        // the parameter is connected to input 2 of the block.
        DriveUtil.SetAnlagenPfad(Dir);
        string strDir = DriveUtil.ProjektDirectoryVorlage("Menue");
        DriveUtil.CreateDirectoryGP(strDir);
        File.Copy(DriveUtil.DbVorlageNameXML(), strDir + "\\Menue.xml");
        IXRIRIO.GrafPro.DataBase.Anlage anl = Daten.LoadProjekt(null, strDir + "\\Menue.xml", false, true);
        string strPlan = "0x80000002", strFb = GpConvert.ToHex(anl.GetNextFreeID(IDKenner.FUNKTIONSBAUSTEIN));
        string strPara = GpConvert.ToHex(anl.GetNextFreeID(IDKenner.KENNER_ANALOG_CONST));
        anl.FbCfg.FB.WriteRow(new Dictionary<string, string> { { "idFB", strFb }, { "nameFB", "Regler" }, { "idPM", strPlan }, { "idBibFb", "200" } });
        anl.FbCfg.SIG.WriteRow(new Dictionary<string, string> { { "id", GpConvert.ToHex(anl.GetNextFreeID(IDKenner.KENNER_ASTERMINAL)) }, { "name", "TV" }, { "idPM", strPlan }, { "Eigenschaften", "<ANALOG_VALUE />" } });
        anl.FbCfg.PARA.WriteRow(new Dictionary<string, string> { { "id", strPara }, { "name", "Sollwert" }, { "Eigenschaften", "<ANALOG_VALUE />" }, { "Wert", "50" } });
        new IXRIRIO.GrafPro.Datentypen.CSaGProParaVerbindungen(anl.TurboDS).WriteRow(new Dictionary<string, string> { { "id", strPara }, { "Sequence", "1" }, { "idPM", strPlan }, { "idFB", strFb }, { "EA", "2" } });
        anl.INFO.WriteRow(new Dictionary<string, string> { { "idObj", GpConvert.ToHex(anl.GetNextFreeID(IDKenner.INFO_OBJEKTE)) }, { "nameObj", "Hinweis" }, { "idPM", strPlan }, { "obauPlan", "Comment;10;10" } });
        m_form.UpdateToolButton(null);
      }

      public void Run()
      {
        Thread t = new Thread(delegate ()
        {
          try
          {
            // Unhandled exceptions of the message loop are recorded as errors instead of ending
            // the run.
            Application.ThreadException += delegate (object s, ThreadExceptionEventArgs e) { Fehler.Add(e.Exception.ToString()); };
            Hauptfenster.OhneLetzteAnlage();
            m_form = new GrafPro2.AppMainForm();
            // message boxes and the error report are closed; an error report is an error
            System.Windows.Forms.Timer schliessen = new System.Windows.Forms.Timer { Interval = 100 };
            schliessen.Tick += delegate
            {
              // Only modal forms are closed; an FrmGpErrorText is recorded with its controls'
              // texts before it is closed.
              foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
              {
                if (f is GrafPro2.FrmGpErrorText) Fehler.Add("error report: " + string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)));
                f.Close();
              }
            };
            // There are three steps: clicks without a plant after the trace listener is added,
            // clicks with the plant open, and finally removing the plant and closing the window,
            // which ends Application.Run.
            Queue<Action> schritte = new Queue<Action>(new Action[] {
              delegate { System.Diagnostics.Trace.Listeners.Add(new LogFehler { Liste = Fehler }); Klicken(); },
              delegate { AnlageOeffnen(); Klicken(); },
              delegate { Daten.RemoveProjekt("Menue"); m_form.Close(); } });
            System.Windows.Forms.Timer schritt = new System.Windows.Forms.Timer { Interval = 500 };
            schritt.Tick += delegate
            {
              // The timer is stopped while a step runs, so a tick that arrives during a long step
              // cannot start the next one; it is restarted only while steps remain.
              schritt.Stop();
              schritte.Dequeue()();
              if (schritte.Count > 0) schritt.Start();
            };
            // Both timers start only once the window has been shown.
            m_form.Shown += delegate { schliessen.Start(); schritt.Start(); };
            Application.Run(m_form);
            if (m_form.FatalException != null) Fehler.Add(m_form.FatalException.ToString());
          }
          catch (Exception e)
          {
            Fehler.Add(e.ToString());
          }
        });
        // Windows Forms needs an STA thread. The thread is a background thread so a hung window
        // does not keep the process alive, and Join waits at most 120 seconds.
        t.SetApartmentState(ApartmentState.STA);
        t.IsBackground = true;
        t.Start();
        if (!t.Join(120000))
          Fehler.Add("the main window did not close");
      }
    }

    [Fact]
    public void ViewItemsWithoutPluginsDoNotFail()
    {
      // A separate domain gives the window its own static state, and unloading it in finally
      // discards that state; the temp folder is deleted after the unload.
      AppDomain domain = AppDomain.CreateDomain("GrafPro2", null, AppDomain.CurrentDomain.SetupInformation);
      Lauf lauf = null;
      try
      {
        lauf = (Lauf)domain.CreateInstanceAndUnwrap(typeof(Lauf).Assembly.FullName, typeof(Lauf).FullName);
        lauf.Run();
        // All errors are joined into the assert message, so a failure shows every one of them.
        Assert.True(lauf.Fehler.Count == 0, string.Join("\n", lauf.Fehler));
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
