using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;

namespace GrafPro.Tests
{
  /// <summary>
  /// The main window as a user works with it: it runs in an application domain of its own (its
  /// globals stay apart from the other tests) on a UI thread of its own; the steps click menu items
  /// and toolbar buttons and answer the dialogs the program opens (a timer of the UI thread finds
  /// them; message boxes nobody answers are closed, their texts kept). A derived class holds the
  /// steps of one job; its public method runs in the other domain.
  /// </summary>
  public abstract class Hauptfenster : MarshalByRefObject
  {
    protected GrafPro2.AppMainForm Form;
    /// <summary>The texts of the message boxes shown.</summary>
    protected List<string> Meldungen = new List<string>();
    private readonly Queue<KeyValuePair<string, Action<Form>>> m_queueAntworten = new Queue<KeyValuePair<string, Action<Form>>>();
    private readonly Dictionary<Form, KeyValuePair<int, Action<Form>>> m_tabBeantwortet = new Dictionary<Form, KeyValuePair<int, Action<Form>>>();
    private readonly HashSet<Form> m_setGesehen = new HashSet<Form>();
    private readonly List<string> m_listFehler = new List<string>();
    private Thread m_thread;
    private DateTime m_dtEnde;

    /// <summary>Runs the steps of a job in a domain of its own.</summary>
    public static void Ausfuehren<T>(Action<T> schritte) where T : Hauptfenster
    {
      Plants.Init();
      AppDomain domain = AppDomain.CreateDomain(typeof(T).Name, null, AppDomain.CurrentDomain.SetupInformation);
      T h = (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
      try
      {
        schritte(h);
      }
      finally
      {
        // a program still open (Beenden timed out) keeps its UI thread in the X message loop, where Mono's
        // unload may never abort it and waits for ever: its domain stays loaded and the test fails
        if (h.Laeuft)
          throw new InvalidOperationException("the program did not end: " + string.Join(" | ", h.Fehler()));
        AppDomain.Unload(domain);
      }
    }

    /// <summary>True while the program's UI thread runs.</summary>
    public bool Laeuft { get { return m_thread != null && m_thread.IsAlive; } }

    /// <summary>No last plant for the second start phase to open again.</summary>
    public static void OhneLetzteAnlage()
    {
      using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\IXRIRIO AG\GrafPro"))
        key.DeleteValue("Open1", false);
    }

    /// <summary>Starts the program with the plants' folder given; returns after its second start phase.</summary>
    protected void Starten(string strAnlagenPfad, bool bLetzteAnlage = false)
    {
      m_dtEnde = DateTime.Now.AddSeconds(120);
      m_thread = new Thread(delegate ()
      {
        try
        {
          // the user's settings as the plant jobs expect them: German texts, the program's own library
          using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\IXRIRIO AG\GrafPro"))
          {
            key.SetValue("Language", "deu");
            key.SetValue("AppLibSearchPath", "");
            if (!bLetzteAnlage)
              key.DeleteValue("Open1", false);
          }
          Application.ThreadException += delegate (object s, ThreadExceptionEventArgs e) { lock (m_listFehler) m_listFehler.Add(e.Exception.ToString()); };
          GrafPro2.AppMainForm form = new GrafPro2.AppMainForm();
          if (form.FatalException != null)
            throw form.FatalException;
          DriveUtil.SetAnlagenPfad(strAnlagenPfad);
          System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
          timer.Tick += delegate { Antworten(); };
          timer.Start();
          Form = form;
          Application.Run(form);
          timer.Dispose();
          if (form.FatalException != null)
            throw form.FatalException;
        }
        catch (Exception e)
        {
          lock (m_listFehler) m_listFehler.Add(e.ToString());
        }
      });
      m_thread.SetApartmentState(ApartmentState.STA);
      m_thread.IsBackground = true;
      m_thread.Start();
      // the second start phase hides the welcome panel when it is done
      Warten(() => Form != null && Form.IsHandleCreated && Ui(() => !Form.Controls.OfType<GrafPro2.MainForm.ctrlWelcome>().Any(c => c.Visible)));
    }

    /// <summary>The next dialog of this type (type name; "MessageBox" for a message box) gets the answer.</summary>
    protected void Antwort(string strTyp, Action<Form> antwort)
    {
      lock (m_queueAntworten) m_queueAntworten.Enqueue(new KeyValuePair<string, Action<Form>>(strTyp, antwort));
    }

    /// <summary>The next message box is answered with the button given.</summary>
    protected void Antwort(DialogResult res)
    {
      Antwort("MessageBox", f => f.DialogResult = res);
    }

    /// <summary>Clicks the menu item of the language key (as the user does) and waits until its job is done.</summary>
    protected void Menue(string strKey)
    {
      ToolStripMenuItem item = Ui(() => Finden(Form.MainMenuStrip.Items, strKey));
      if (item == null) throw new Exception("no menu item " + strKey);
      Klick(() => item.PerformClick());
    }

    /// <summary>Clicks the toolbar button of that name and waits until its job is done.</summary>
    protected void Werkzeug(string strName)
    {
      ToolStripItem item = Ui(() => Form.Controls.OfType<ToolStrip>().Where(t => !(t is MenuStrip)).Select(t => t.Items[strName]).FirstOrDefault(i => i != null));
      if (item == null) throw new Exception("no toolbar button " + strName);
      Klick(() => item.PerformClick());
    }

    /// <summary>Runs the action on the UI thread (dialogs it opens are answered) and waits for its end.</summary>
    protected void Klick(Action aktion)
    {
      IAsyncResult ar = Form.BeginInvoke(aktion);
      if (!ar.AsyncWaitHandle.WaitOne(60000))
        throw new TimeoutException("the job did not end: " + string.Join(" | ", Fehler()));
      Form.EndInvoke(ar);
    }

    protected T Ui<T>(Func<T> f)
    {
      return (T)Form.Invoke(f);
    }

    /// <summary>Closes the program as with File, Exit; false when it stayed open.</summary>
    protected bool Beenden()
    {
      // as a user, only once the dialogs of the last step are answered: Mono's form ignores a close while a modal dialog is open
      for (int i = 0; i < 300 && Ui(() => Application.OpenForms.Cast<Form>().Any(f => f != Form && f.Visible && f.Modal)); i++)
        Thread.Sleep(100);
      Menue("GrafPro.MenuBeenden");
      return m_thread.Join(60000);
    }

    /// <summary>Faults: exceptions of the UI thread, dialogs nobody expected, answers left over.</summary>
    public string[] Fehler()
    {
      List<string> list;
      lock (m_listFehler) list = new List<string>(m_listFehler);
      lock (m_queueAntworten) list.AddRange(m_queueAntworten.Select(a => "not shown: " + a.Key));
      return list.ToArray();
    }

    /// <summary>What came out: the values the steps noted, the message boxes ("Meldungen", one a line) and the faults ("Fehler").</summary>
    protected Dictionary<string, string> Ergebnis(Dictionary<string, string> werte)
    {
      werte["Meldungen"] = string.Join("\n", Meldungen);
      werte["Fehler"] = string.Join("\n", Fehler());
      return werte;
    }

    /// <summary>Opens the plant with File, Open (the row of the plant double-clicked).</summary>
    protected void Oeffnen(string strName)
    {
      Antwort("FormOpenAnlage", f => ZeileDoppelklicken((IXRIRIO.MSGrid.CMSGrid)Element(f, "cmsGrid"), strName));
      Menue("GrafPro.MenuOeffnen");
    }

    private void Warten(Func<bool> bedingung)
    {
      while (!bedingung())
      {
        if (DateTime.Now > m_dtEnde || !m_thread.IsAlive)
          throw new TimeoutException("the main window did not start: " + string.Join(" | ", Fehler()));
        Thread.Sleep(100);
      }
    }

    private static ToolStripMenuItem Finden(ToolStripItemCollection items, string strKey)
    {
      foreach (ToolStripMenuItem item in items.OfType<ToolStripMenuItem>())
      {
        IXRIRIO.E33_Utils.GrafPro.TALtag tag = item.Tag as IXRIRIO.E33_Utils.GrafPro.TALtag;
        if (tag != null && tag.IdTalStr() == strKey)
          return item;
        ToolStripMenuItem sub = Finden(item.DropDownItems, strKey);
        if (sub != null)
          return sub;
      }
      return null;
    }

    /// <summary>The timer of the UI thread: answers the dialogs open (also inside modal loops).</summary>
    private void Antworten()
    {
      List<Form> forms = Application.OpenForms.Cast<Form>().Where(f => f != Form && !(f is SplashFrm) && f.TopLevel && f.Visible).ToList();
      // a wait window (not modal) is open while a dialog is still being filled
      if (forms.Any(f => !f.Modal && !m_tabBeantwortet.ContainsKey(f)))
        return;
      foreach (Form f in forms)
      {
        KeyValuePair<int, Action<Form>> beantwortet;
        if (m_tabBeantwortet.TryGetValue(f, out beantwortet))
        {
          // Mono's message box may miss an answer given as its modal loop starts: still open after a second, it gets it again
          m_tabBeantwortet[f] = new KeyValuePair<int, Action<Form>>(beantwortet.Key + 1, beantwortet.Value);
          if (beantwortet.Key % 10 == 9 && f.Modal && f.GetType().Name.Contains("MessageBox"))
            beantwortet.Value(f);
          continue;
        }
        if (!m_setGesehen.Contains(f))
        {
          m_setGesehen.Add(f);
          continue;
        }
        bool bMeldung = f.GetType().Name.Contains("MessageBox");
        if (bMeldung)
          Meldungen.Add(MeldungsText(f));
        KeyValuePair<string, Action<Form>> antwort = new KeyValuePair<string, Action<Form>>();
        lock (m_queueAntworten)
        {
          if (m_queueAntworten.Count > 0 && (m_queueAntworten.Peek().Key == f.GetType().Name || bMeldung && m_queueAntworten.Peek().Key == "MessageBox"))
            antwort = m_queueAntworten.Dequeue();
        }
        if (antwort.Value == null && !bMeldung)
          lock (m_listFehler) m_listFehler.Add("unexpected dialog " + f.GetType().Name + " " + f.Text);
        Action<Form> aktion = antwort.Value ?? (d => d.Close());
        m_tabBeantwortet[f] = new KeyValuePair<int, Action<Form>>(0, aktion);
        try
        {
          aktion(f);
        }
        catch (Exception e)
        {
          lock (m_listFehler) m_listFehler.Add("answering " + f.GetType().Name + ": " + e);
          f.Close();
        }
      }
    }

    /// <summary>The text of a message box (Mono's message box paints it from a field of its own).</summary>
    private static string MeldungsText(Form f)
    {
      System.Reflection.FieldInfo fi = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
      return fi != null ? fi.GetValue(f) as string ?? "" : string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text));
    }

    /// <summary>Chooses the file in the file dialog (Mono's: its form's owner is the FileDialog): its name, then Open.</summary>
    public static void DateiWaehlen(Form datei, string strDatei)
    {
      object owner = datei.GetType().GetField("owner", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(datei);
      ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner)).Text = strDatei;
      datei.AcceptButton.PerformClick();
    }

    protected static Control Element(Form f, string strName)
    {
      return f.Controls.Find(strName, true).First();
    }

    /// <summary>Double-clicks the grid's row that shows the text in its first cell (null: the first row) as the user does.</summary>
    protected static void ZeileDoppelklicken(IXRIRIO.MSGrid.CMSGrid grid, string strText)
    {
      int iZeile = grid.rows.ToList().FindIndex(r => strText == null || r.cells[0] is IXRIRIO.MSGrid.CGridTextCell && ((IXRIRIO.MSGrid.CGridTextCell)r.cells[0]).Value == strText);
      if (iZeile < 0) throw new Exception("no row " + strText);
      int y = grid.columnHeaderHeight;
      while (grid.getRowAt(y) != iZeile && y < 10000) y++;
      MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 2, grid.rowHeadersWidth + 5, y + 2, 0);
      // posted: a dialog it opens gets a modal loop of its own, not one inside the timer's tick
      grid.BeginInvoke((Action)(() => typeof(Control).GetMethod("OnMouseDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(grid, new object[] { e })));
    }
  }
}
