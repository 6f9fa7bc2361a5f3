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
using IXRIRIO.GrafPro.Consistence;
using IXRIRIO.MSGrid;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// Data points, consistency check and cross-station info run from the started
  /// main window (as in StartTests, in a domain of its own) on Data/Lueftung.xml (two stations).
  /// A timer answers the windows the menu item opens; message boxes are closed and their texts kept.
  /// </summary>
  [Collection("Anlage")]
  public class DataPointAndCheckTests
  {
    public class Lauf : MarshalByRefObject
    {
      public List<string> Fehler = new List<string>();
      public List<string> Gesehen = new List<string>();
      public string Dir = Path.Combine(Path.GetTempPath(), "GrafProDataPoints_" + Guid.NewGuid().ToString("N"));
      private GrafPro2.AppMainForm m_form;
      private IXRIRIO.GrafPro.DataBase.Anlage m_anl;
      private Func<Form, bool> m_schritt;
      private string m_strAnlage = "Lueftung";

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

      private static object Feld(object o, string strName)
      {
        return o.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
      }

      private static void Rufe(object o, string strName, params object[] args)
      {
        o.GetType().GetMethod(strName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(o, args);
      }

      private static List<string> Zeilen(CMSGrid grid)
      {
        return grid.rows.Select(r => string.Join("|", r.cells.OfType<CGridTextCell>().Select(c => c.Value))).ToList();
      }

      /// <summary>The Modbus slave register of the data point in the hardware data (0: none).</summary>
      private int ModbusReg(uint uiId)
      {
        return IXRIRIO.GrafPro.HwUtils.HwInfo.GetModbusSlaveReg((IXRIRIO.GrafPro.BACnet.IBACnet_Object)m_anl.FbCfg.DP(uiId));
      }

      public IXRIRIO.GrafPro.DataBase.Anlage Anlage { get { return m_anl; } }

      /// <summary>Opens the plant (vorher: what the user made in it first, saved), clicks the menu item; schritt handles each
      /// open window until it returns true.</summary>
      public void Run(string strMenu, Func<Form, bool> schritt, Action vorher = null)
      {
        m_schritt = schritt;
        Thread t = new Thread(delegate ()
        {
          try
          {
            Application.ThreadException += delegate (object s, ThreadExceptionEventArgs e) { Fehler.Add(e.Exception.ToString()); };
            Hauptfenster.OhneLetzteAnlage();
            m_form = new GrafPro2.AppMainForm();
            bool bFertig = false, bZu = false;
            Form f = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 };
            int iTicks = 0;
            timer.Tick += delegate
            {
              if (++iTicks > 300) bFertig = true;
              f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x != m_form && x.Visible && x.TopLevel && !(x is IXRIRIO.E33_Utils.SplashFrm));
              if (f != null)
              {
                FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fi != null) { if (!("" + fi.GetValue(f)).Contains("GProAnlageVisualization.dll")) Gesehen.Add("" + fi.GetValue(f)); f.Close(); } // the start's plug-in note aside
                else if (f is GrafPro2.FrmGpErrorText) { Fehler.Add("error report"); f.Close(); }
                else if (!bFertig) bFertig = m_schritt(f);
              }
              if (bFertig && !bZu && f == null)
              {
                bZu = true;
                Daten.RemoveProjekt(m_strAnlage);
                m_form.Close();
              }
            };
            m_form.Shown += delegate
            {
              DriveUtil.SetAnlagenPfad(Dir);
              string strDir = DriveUtil.ProjektDirectoryVorlage(m_strAnlage);
              DriveUtil.CreateDirectoryGP(strDir);
              File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", m_strAnlage + ".xml"), strDir + "\\" + m_strAnlage + ".xml");
              m_anl = Daten.LoadProjekt(null, strDir + "\\" + m_strAnlage + ".xml", false, true);
              if (vorher != null)
              {
                // what the user made in the plant, saved; the plant opened again
                vorher();
                m_anl.SaveToDB();
                Daten.RemoveProjekt(m_strAnlage);
                m_anl = Daten.LoadProjekt(null, strDir + "\\" + m_strAnlage + ".xml", false, true);
              }
              Globals.GrafProMessenger.RaiseSyncNotify(m_form, new SaPlugInEventArgs(EventHint.ProjektChanged, m_anl));  // as the program's open does
              m_form.UpdateToolButton(null);
              timer.Start();
              Item(m_form.MainMenuStrip.Items, strMenu).PerformClick();
            };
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
        if (!t.Join(150000))
          Fehler.Add("the main window did not close");
      }

      /// <summary>
      /// Analog signals are listed; the filter T_* keeps two; both get the export flag in bulk
      /// (right click, Export, set); T_Zuluft is edited through its dialog (comment, Modbus register
      /// 40001 -> 40005: station 1's controller is a Modbus slave); a filter that
      /// matches nothing lists none; OK. Returns the comment and export flags as the plant holds them.
      /// </summary>
      public string Datenpunkte()
      {
        int iSchritt = 0;
        Run("GrafPro.MenuBearbeitenDpkt", delegate (Form f)
        {
          GrafPro2.FormDatenpunkte dlg = f as GrafPro2.FormDatenpunkte;
          if (f is GrafPro2.Dlg_DpProp)
          {
            GrafPro2.Dlg_DpProp edit = (GrafPro2.Dlg_DpProp)f;
            ((IXRIRIO.GrafPro.Datentypen.CSaGPItemDatenpunkt)edit.WorkingCopy).Kommentar = "Zuluft neu";
            ((IXRIRIO.GrafPro.Datentypen.CSaGPItemDatenpunkt)edit.WorkingCopy).Properties = ((IXRIRIO.GrafPro.Datentypen.CSaGPItemDatenpunkt)edit.WorkingCopy).Properties.Replace("ModbusReg=\"40001\"", "ModbusReg=\"40005\"");
            // Under Mono the editor page (plug-in 002) is not loaded in this second domain once the
            // test run's first domain has loaded the plug-in (BacnetFormTests); the dialog then keeps
            // OK disabled. The program itself loads the page (seen when these tests run alone).
            Button ok = (Button)Feld(edit, "btnOK");
            ok.Enabled = true;
            ok.PerformClick();
            return false;
          }
          if (dlg == null) { Fehler.Add("unexpected window " + f.GetType().Name); return true; }
          CMSGrid grid = (CMSGrid)Feld(dlg, "msGrid");
          TextBox such = (TextBox)Feld(dlg, "tbSuchstring");
          if (!grid.Visible) return false;
          switch (iSchritt++)
          {
            case 0:
              Gesehen.Add("alle: " + string.Join(";", Zeilen(grid)));
              such.Text = "T_*";
              return false;
            case 1:
              if (grid.rows.Count > 2) { iSchritt--; return false; }  // the search runs 1.5 s after the last key
              Gesehen.Add("T_*: " + string.Join(";", Zeilen(grid)));
              grid.selectedRowIndexes = new CNotifyList<int> { 0, 1 };
              Rufe(dlg, "msGrid_MouseClick", grid, new MouseEventArgs(MouseButtons.Right, 1, 40, grid.columnHeaderHeight + 2, 0));
              ((ToolStripMenuItem)Feld(dlg, "menuItemExportSetzen")).PerformClick();
              ((ContextMenuStrip)Feld(dlg, "m_popup")).Close();
              return false;
            case 2:
              int i = grid.rows.ToList().FindIndex(r => ((IXRIRIO.GrafPro.DataBase.DpInfo.DpData)r.tag).Name == "T_Zuluft");
              grid.selectedRowIndex = i;
              Gesehen.Add("Modbus vorher: " + ModbusReg(0x5A000001));
              Rufe(dlg, "msGrid_MouseClick", grid, new MouseEventArgs(MouseButtons.Right, 1, 40, grid.columnHeaderHeight + i * grid.rowHeight + 2, 0));
              ((ContextMenuStrip)Feld(dlg, "m_popup")).Close();
              // the edit dialog is modal: opened after this tick, the timer answers it
              ToolStripMenuItem edit = (ToolStripMenuItem)Feld(dlg, "toolStripMenuItem1");
              dlg.BeginInvoke((MethodInvoker)delegate { edit.PerformClick(); });
              return false;
            case 3:
              Gesehen.Add("bearbeitet: " + string.Join(";", Zeilen(grid)));
              Gesehen.Add("Modbus nachher: " + ModbusReg(0x5A000001));
              such.Text = "Gibt_es_nicht*";
              return false;
            default:
              if (grid.rows.Count > 0) { iSchritt--; return false; }
              Gesehen.Add("kein Treffer: " + grid.rows.Count + " / " + ((Label)Feld(dlg, "m_lGesamt")).Text);
              ((Button)Feld(dlg, "m_ctrlOKButton")).PerformClick();
              return true;
          }
        });
        return string.Join(";", m_anl.FbCfg.SIG.GetListAllSig().OrderBy(d => d.Name).Select(d =>
          d.Name + "=" + d.Kommentar + "," + new IXRIRIO.GrafPro.BACnet.Ixririo_BACnetXmlAtt(d.Properties).Export));
      }

      private static List<string> Baum(TreeNodeCollection nodes, string strEinzug)
      {
        List<string> l = new List<string>();
        foreach (TreeNode n in nodes)
        {
          CheckItem ci = n.Tag as CheckItem;
          l.Add(strEinzug + n.Text.Trim() + (ci != null ? " [" + ci.Typ + "," + ci.Do + "]" : ""));
          l.AddRange(Baum(n.Nodes, strEinzug + " "));
        }
        return l;
      }

      private static CheckItem Befund(TreeView tree, string strText)
      {
        return tree.Nodes.Cast<TreeNode>().SelectMany(g => g.Nodes.Cast<TreeNode>()).Select(n => n.Tag as CheckItem).First(c => c != null && c.Text.Contains(strText));
      }

      /// <summary>
      /// The check window's steps: it lists the findings, tun acts on the one of the text (a window that opens is
      /// answered meanwhile); then the check runs again, lists the findings, and dann says whether all is done.
      /// </summary>
      private bool Pruefung(Form f, int iSchritt, string strBefund, Action<GrafPro2.FormConsistencyCheck, ToolStripMenuItem> tun,
                            Func<GrafPro2.FormConsistencyCheck, TreeView, bool> dann)
      {
        GrafPro2.FormConsistencyCheck dlg = f as GrafPro2.FormConsistencyCheck;
        if (dlg == null) { Fehler.Add("unexpected window " + f.GetType().Name); return true; }
        TreeView tree = (TreeView)Feld(dlg, "treeControl1");
        if (iSchritt == 1)
          ((Button)Feld(dlg, "btn_ReCheck")).PerformClick();
        if (iSchritt <= 1)
          Gesehen.Add(string.Join("\n", Baum(tree.Nodes, "")));
        if (iSchritt > 0)
          return dann(dlg, tree);
        ToolStripMenuItem item = new ToolStripMenuItem { Tag = Befund(tree, strBefund) };
        dlg.BeginInvoke((MethodInvoker)delegate { tun(dlg, item); });
        return false;
      }

      /// <summary>
      /// The check window lists the findings; the signal without connection is repaired (the
      /// repair removes it and the unused parameter), the check runs again, the block with the open
      /// input is navigated to; the window is closed.
      /// </summary>
      public string Konsistenz()
      {
        int iSchritt = 0;
        Run("GrafPro.Konsistenzprüfung", f => Pruefung(f, iSchritt++, "T_Reserve", (dlg, item) => dlg.doRepair(item, EventArgs.Empty), (dlg, tree) =>
        {
          if (iSchritt == 2)
          {
            dlg.doNavTo(new ToolStripMenuItem { Tag = Befund(tree, "MW_Abluft") }, EventArgs.Empty);
            return false;
          }
          ((Button)Feld(dlg, "btn_ok")).PerformClick();
          return true;
        }));
        return string.Join(";", m_anl.FbCfg.SIG.GetListAllSig().Select(d => d.Name).Concat(m_anl.FbCfg.PARA.GetListAllPara().Select(p => p.Name)).OrderBy(n => n));
      }

      /// <summary>
      /// Data/Heizung.xml (one controller, as the demo licence opens it) made a BACnet plant whose signals TA and
      /// Y_HK have BACnet objects of one name at the controller: the check lists the name twice; its edit opens the
      /// BACnet object's editor (002), where the object gets a new name and OK; the check runs again, the window is
      /// closed, the plant saved (Datei > Speichern).
      /// Returns the plant's file.
      /// </summary>
      public string BACnetName()
      {
        int iSchritt = 0;
        m_strAnlage = "Heizung";
        Run("GrafPro.Konsistenzprüfung", delegate (Form f)
        {
          if (f.GetType().Name == "EditDlg")
          {
            Gesehen.Add("Editor: " + f.Text);
            ((TextBox)Feld(f, "m_tbObjectName")).Text = "Aussentemperatur";
            ((Button)Feld(f, "m_btnOK")).PerformClick();
            return false;
          }
          return Pruefung(f, iSchritt++, "Temperatur [", (dlg, item) => dlg.doEditBACnet(item, EventArgs.Empty), (dlg, tree) =>
          {
            ((Button)Feld(dlg, "btn_ok")).PerformClick();
            Item(m_form.MainMenuStrip.Items, "GrafPro.MenuSpeichern").PerformClick();
            return true;
          });
        }, delegate
        {
          ((IXRIRIO.GrafPro.WmBibliothek.SaProjektInfo)Globals.ProjektInfo).SetEigenschaft("BACnetProjekt", "1");
          foreach (uint uiIdDP in new uint[] { 0x5A000001, 0x5A000002 })
          {
            uint uiIdBACnet = m_anl.GetNextFreeID(IDKenner.AV_DP);
            ((IXRIRIO.GrafPro.Datentypen.CSaGPItemDP)m_anl.FbCfg.DP(uiIdDP)).IdBACnet = uiIdBACnet;
            m_anl.FbCfg.BACnet.WriteRow(new Dictionary<string, string> { { "idBACnet", GpConvert.ToHex(uiIdBACnet) },
              { "idGPro", GpConvert.ToHex(uiIdDP) }, { "idDevice", "0x34000002" }, { "Station", "1" },
              { "Typ", ((int)SaInterface.InterfaceType.DataPoint).ToString() }, { "ObjectName", "Temperatur" } });
          }
        });
        return m_anl != null ? File.ReadAllText(m_anl.XMLBasisFileName) : "";
      }

      /// <summary>The cross-station info of the plant (its tree), closed with OK.</summary>
      public string Querverbindungen()
      {
        Run("GrafPro.MenuExtraQV", delegate (Form f)
        {
          if (!(f is GrafPro2.FormQvInfo)) { Fehler.Add("unexpected window " + f.GetType().Name); return true; }
          TreeView tree = (TreeView)Feld(f, "tcQV");
          Gesehen.Add(string.Join("\n", Baum(tree.Nodes, "")));
          ((Button)Feld(f, "m_ctrlOKButton")).PerformClick();
          return true;
        });
        return "";
      }
    }

    private static List<string> Starte(Func<Lauf, string> f)
    {
      AppDomain domain = AppDomain.CreateDomain("GrafPro2", null, AppDomain.CurrentDomain.SetupInformation);
      Lauf lauf = null;
      try
      {
        lauf = (Lauf)domain.CreateInstanceAndUnwrap(typeof(Lauf).Assembly.FullName, typeof(Lauf).FullName);
        string strAnlage = f(lauf);
        Assert.True(lauf.Fehler.Count == 0, string.Join("\n", lauf.Fehler));
        return lauf.Gesehen.Concat(new[] { strAnlage }).ToList();
      }
      finally
      {
        string strDir = lauf != null ? lauf.Dir : null;
        AppDomain.Unload(domain);
        if (strDir != null && Directory.Exists(strDir)) Directory.Delete(strDir, true);
      }
    }

    [Fact]
    public void DataPointsAreFilteredFlaggedAndEdited()
    {
      List<string> gesehen = Starte(l => l.Datenpunkte());
      Assert.StartsWith("alle: 0x5A000004", gesehen[0]);
      Assert.Equal(3, gesehen[0].Split(';').Length);
      Assert.Equal(new[] { "0x5A000004", "0x5A000001" }, gesehen[1].Substring(5).Split(';').Select(z => z.Split('|')[0]));
      // the register moved in the dialog reaches the controller's Modbus slave table (HwInfo.UpdateModDpkt) and the grid
      Assert.Equal("Modbus vorher: 40001", gesehen[2]);
      Assert.Contains("0x5A000001|Zuluft neu|0.0|°C|nein|0.0|0.0|nein||ja|-20.0|60.0|nein|0.0|40005|", gesehen[3]);
      Assert.Equal("Modbus nachher: 40005", gesehen[4]);
      Assert.Equal("kein Treffer: 0 / 0", gesehen[5]);
      // export set in bulk on both, the comment edited in the dialog, in the plant's data
      Assert.Equal("Stoerung_Ventilator=Ventilatorstoerung,False;T_Reserve=nicht verwendet,True;T_Zuluft=Zuluft neu,True;Y_Heizregister=Stellsignal Heizregister,False", gesehen[6]);
    }
  
    [Fact]
    public void ConsistencyCheckListsRepairsAndNavigates()
    {
      List<string> gesehen = Starte(l => l.Konsistenz());
      // the comment migration (EVT_AddTabTextField) ran once when the check prepared the plant
      Assert.Equal("Die Kommentare der Anlage wurden in die Texte übernommen.", gesehen[0].Trim());
      Assert.Contains("* Funktionsbausteine\n Baustein MW_Abluft: der Eingang \"Eingang\" muss verbunden sein [Error,CanEP]\n"
        + "* Signale\n Das Signal T_Reserve (0x5A000004) ist mit keinem Baustein verbunden [Warning,CanRepair]\n"
        + "* Parameter\n Der Parameter Sollwert_alt (0xA8000003) ist mit keinem Baustein verbunden [Warning,CanRepair]", gesehen[1]);
      // station 1's controller is a Modbus slave by the mode of its interface 3: its two slave registers are no finding
      Assert.DoesNotContain("Modbus-Slave", gesehen[1]);
      Assert.Equal("Die Anlage wurde repariert.\r\nEntfernt: Sig.:1 / Para.:1 / Para.FeldElemente:0", gesehen[2]);
      // checked again: the error stays, the repaired warnings are gone; navigating reported nothing
      Assert.Contains("MW_Abluft", gesehen[3]);
      Assert.DoesNotContain("T_Reserve", gesehen[3]);
      Assert.DoesNotContain("Sollwert_alt", gesehen[3]);
      Assert.Equal("Freigabe_ZU;GW_Zuluft;Sollwert_Zuluft;Stoerung_Ventilator;T_Zuluft;Y_Heizregister", gesehen[4]);
    }

    [Fact]
    public void BACnetObjectNamedTwiceIsRenamedFromTheConsistencyCheck()
    {
      List<string> gesehen = Starte(l => l.BACnetName());
      Assert.Contains("* BACnet-Objekte\n Temperatur [der Objektname von 0xBC000002 ist im Device 0x34000002 schon an 0xBC000001 vergeben] [Error,CanEP]", gesehen[1]);
      // the finding names the first object of the name: TA's, renamed in its editor
      Assert.Equal("Editor: TA (ANALOG_VALUE)", gesehen[2]);
      Assert.DoesNotContain("BACnet", gesehen[3]);
      Assert.Contains("ObjectName=\"Aussentemperatur\"", gesehen[4]);
    }

    [Fact]
    public void CrossStationInfoListsSignalAndParameterOfBothStations()
    {
      List<string> gesehen = Starte(l => l.Querverbindungen());
      // the signal used on its own station only (Y_Heizregister) and the unconnected T_Reserve are not listed
      Assert.Equal("Querverkehr der Datenpunkte\n Station 2: 1 Stationen, 1 Datenpunkte\n  Station 1: 1 Datenpunkte\n   T_Zuluft [0x5A000001]\n"
        + "Parameter auf mehreren Stationen\n GW_Zuluft [0xA8000002]: 2 Stationen\n  Station 2\n  Station 1", gesehen[0]);
    }
  }
}
