/*
 * Drives the BACnet editing dialog through its own UI on one shared plant. Plant builds a template
 * plant with several parameters and one signal, each paired with a row of the BACnet table. Each
 * test opens one object with EditModal, types into a cell of the dialog's grid found by tag,
 * presses OK, and reads the result back from Daten.CurrentProjekt. The dialog runs modally on an
 * STA thread of its own and is driven by a WinForms timer there. The test thread only waits and
 * rethrows what went wrong. Tests share the static plant and the current project, and their order
 * can change stored values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.MSGrid;
using Xunit;

namespace GrafPro.Tests
{
  /// <summary>
  /// Editing a BACnet object as the program does it: 001's SaBACnetGrafProContainer loads
  /// GProFrmBacnetTypSil.dll from the plug-in folder, opens the dialog for the object (modal), the
  /// test edits a cell of the sheet of the object's type and presses OK, and the change is found in
  /// the data point's property string in the plant.
  /// </summary>
  [Collection("Anlage")]
  public class BacnetFormTests
  {
    /// <summary>
    /// Every BACnet row points to ID_ZG as its device. ID_PLAN is written into idPM of the external
    /// reference signal.
    /// </summary>
    private const uint ID_ZG = 0x34000002;
    private const uint ID_PLAN = 0x80000002;

    /// <summary>The data point (or parameter) of the BACnet object and the object.</summary>
    private class Objekt
    {
      /// <summary>
      /// IdDP is the row id in the parameter or signal table, and IdBACnet is the id of the BACnet
      /// row that links to it. EditModal takes IdBACnet, while Eigenschaften and the DP lookups
      /// take IdDP.
      /// </summary>
      public uint IdDP, IdBACnet;
    }

    private static Anlage s_anlage;
    private static Objekt s_av, s_bv, s_msv, s_liste, s_extern, s_ohne, s_listeOhne;

    /// <summary>
    /// A plant made from the template with an analog, a binary and a multi-state parameter, an
    /// analog list parameter with two entries and a signal that is an external reference, each with
    /// its BACnet object at the template's controller, and an analog parameter in °C and an analog list
    /// parameter with one entry, both without range.
    /// </summary>
    private static Anlage Plant()
    {
      // The cached plant is reused only while it is still the current project. Otherwise the
      // template is copied again over the same file, and every Objekt field is assigned anew with
      // new ids.
      if (s_anlage != null && Daten.CurrentProjekt == s_anlage) return s_anlage;
      string strFile = Plants.Datei("Bacnet");
      File.Copy(DriveUtil.DbVorlageNameXML(), strFile, true);
      s_anlage = Daten.LoadProjekt(null, strFile, false, true);
      // Ids come from GetNextFreeID, so the order of these calls decides them. The property
      // strings set the ranges the tests rely on, e.g. 0 to 100 for Sollwert.
      s_av = Add(s_anlage.FbCfg.PARA, IDKenner.ParameterAnalog, IDKenner.AV_DP, "Sollwert", "20",
        "<ANALOG_VALUE Units=\"$dim_no-units\" Min_Pres_Value=\"0\" Max_Pres_Value=\"100\" Export=\"0\" />");
      s_bv = Add(s_anlage.FbCfg.PARA, IDKenner.ParameterBinaer, IDKenner.BV_DP, "Freigabe", "0",
        "<BINARY_VALUE txt0=\"Aus\" txt1=\"Ein\" Export=\"0\" />");
      s_msv = Add(s_anlage.FbCfg.PARA, IDKenner.ParameterMultiState, IDKenner.BACnetMultiStateValueDp, "Stufe", "1",
        "<MULTISTATE_VALUE states=\"3\" txt0=\"Aus\" txt1=\"Stufe 1\" txt2=\"Stufe 2\" max_states=\"8\" Export=\"0\" />");
      s_liste = Add(s_anlage.FbCfg.PARA, IDKenner.ParameterAnaList, IDKenner.AV_DP, "Kurve", "",
        "<ANALOG_LIST item=\"2\" Units=\"$dim_no-units\" Min_Pres_Value=\"0\" Max_Pres_Value=\"100\" Export=\"0\" />");
      CSaGProParaFeld feld = new CSaGProParaFeld(s_anlage.TurboDS);
      // The list's values go into the parameter field table, entry 1 as 20 and entry 2 as 90. Each
      // row is keyed by the list's id and the entry number and has an item id of its own.
      for (int i = 1; i <= 2; i++)
        feld.WriteRow(new Dictionary<string, string> { { "id", GpConvert.ToHex(s_liste.IdDP) }, { "Nr", i.ToString() },
          { "idItem", GpConvert.ToHex(s_anlage.GetNextFreeID(IDKenner.ListenParameterItem)) }, { "Wert", i == 1 ? "20" : "90" } });
      // The signal's property string is the BACnet element wrapped in external reference data made
      // from the defaults. The extra pair sets the column idPM.
      s_extern = Add(s_anlage.FbCfg.SIG, IDKenner.Datenpunkt, IDKenner.AV_DP, "Aussen", "",
        ExternReferenceFunc.SetExternalReferenceData(ExternReferenceFunc.InitializeDefaultData(),
          "<ANALOG_VALUE Units=\"$dim_no-units\" Min_Pres_Value=\"-40\" Max_Pres_Value=\"60\" Export=\"0\" />"),
        "idPM", GpConvert.ToHex(ID_PLAN));
      // Sollwert_HK has units $dim_grad-C and no Min/Max, and Kennlinie has no range either. These
      // two serve the tests on values without a range.
      s_ohne = Add(s_anlage.FbCfg.PARA, IDKenner.ParameterAnalog, IDKenner.AV_DP, "Sollwert_HK", "21", "<ANALOG_VALUE Units=\"$dim_grad-C\" />");
      s_listeOhne = Add(s_anlage.FbCfg.PARA, IDKenner.ParameterAnaList, IDKenner.AV_DP, "Kennlinie", "", "<ANALOG_LIST item=\"1\" Units=\"$dim_no-units\" Export=\"0\" />");
      feld.WriteRow(new Dictionary<string, string> { { "id", GpConvert.ToHex(s_listeOhne.IdDP) }, { "Nr", "1" },
        { "idItem", GpConvert.ToHex(s_anlage.GetNextFreeID(IDKenner.ListenParameterItem)) }, { "Wert", "5" } });
      return s_anlage;
    }

    private static Objekt Add(IXRIRIO.GrafPro.Bibliothek.CSaGProTabelle tab, IDKenner kenner, IDKenner kennerBACnet, string strName, string strWert, string strEigenschaften, params string[] werte)
    {
      Objekt o = new Objekt { IdDP = s_anlage.GetNextFreeID(kenner), IdBACnet = s_anlage.GetNextFreeID(kennerBACnet) };
      Dictionary<string, string> row = new Dictionary<string, string> { { tab.IdFeld, GpConvert.ToHex(o.IdDP) }, { "name", strName },
        { "Eigenschaften", strEigenschaften }, { "Wert", strWert }, { "idBACnet", GpConvert.ToHex(o.IdBACnet) } };
      // werte holds pairs of column name and value. An odd last element has no partner and is
      // skipped; with three elements, only the first pair is written.
      for (int i = 0; i + 1 < werte.Length; i += 2)
        row[werte[i]] = werte[i + 1];
      tab.WriteRow(row);
      // The BACnet row ties the object id to the data point id at device ID_ZG, station 1, with
      // the data point interface type and the point's name as object name.
      s_anlage.FbCfg.BACnet.WriteRow(new Dictionary<string, string> { { "idBACnet", GpConvert.ToHex(o.IdBACnet) },
        { "idGPro", GpConvert.ToHex(o.IdDP) }, { "idDevice", GpConvert.ToHex(ID_ZG) }, { "Station", "1" },
        { "Typ", ((int)SaInterface.InterfaceType.DataPoint).ToString() }, { "ObjectName", strName } });
      return o;
    }

    /// <summary>
    /// Runs the program's editing path for the BACnet object on a thread of its own: the action gets
    /// the dialog once it is shown (from a timer of the dialog's thread) and closes it. A message box
    /// is closed and recorded; a dialog still open after 20 s is closed (the test fails).
    /// </summary>
    private static bool EditModal(uint uiIdBACnet, Action<Form> inDialog, List<string> listMessages = null)
    {
      // bResult and exc are written on the dialog thread and read only after Join has returned.
      bool bResult = false;
      Exception exc = null;
      Thread t = new Thread(delegate ()
      {
        try
        {
          // A WinForms timer ticks on the thread that created it, and it only ticks while a
          // message loop runs there. That loop is the one of the modal dialog opened by
          // EditBACnetObject, so the checks run while the dialog is shown.
          System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
          bool bDone = false;
          DateTime dtEnd = DateTime.Now.AddSeconds(20);
          timer.Tick += delegate
          {
            List<Form> forms = Application.OpenForms.Cast<Form>().ToList();
            // Any form whose type name contains MessageBox is closed on every tick, and its
            // control texts are recorded. This way a message box cannot block the dialog.
            foreach (Form f in forms.Where(f => f.GetType().Name.Contains("MessageBox")))
            {
              if (listMessages != null) listMessages.Add(string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)));
              f.Close();
            }
            // The last open EditDlg is taken. bDone makes the action run only once, although the
            // timer keeps ticking until it is disposed.
            Form dlg = forms.LastOrDefault(f => f.GetType().Name == "EditDlg");
            if (DateTime.Now > dtEnd)
            {
              // Once 20 s have passed, every open form is closed, which ends the modal loop. The
              // TimeoutException is kept only if no earlier error was recorded.
              exc = exc ?? new TimeoutException("dialog left open");
              foreach (Form f in forms) f.Close();
            }
            if (dlg == null || !dlg.Visible || bDone) return;
            bDone = true;
            try
            {
              inDialog(dlg);
            }
            catch (Exception e)
            {
              // If the action throws, the error is kept and the dialog is cancelled, so
              // EditBACnetObject returns and the thread can end.
              exc = e;
              dlg.DialogResult = DialogResult.Cancel;
            }
          };
          timer.Start();
          bResult = new SaBACnetGrafProContainer(null).EditBACnetObject(uiIdBACnet);
          timer.Dispose();
        }
        catch (Exception e)
        {
          // An error already recorded inside the dialog takes precedence over one thrown by the
          // editing call itself.
          exc = exc ?? e;
        }
      });
      // WinForms dialogs need an STA thread. As a background thread, a hung dialog cannot keep the
      // test process alive.
      t.SetApartmentState(ApartmentState.STA);
      t.IsBackground = true;
      t.Start();
      // The 60 s wait is longer than the 20 s close-all, so a timeout here means that even closing
      // the forms did not end the dialog.
      Assert.True(t.Join(60000), "the editing dialog hangs");
      // Errors from the dialog thread are wrapped and rethrown, so they fail the test on the test
      // thread.
      if (exc != null) throw new Exception("in the dialog: " + exc.Message, exc);
      return bResult;
    }

    /// <summary>The grid of the dialog's sheet (0: the form of the object's type), shown.</summary>
    private static CMSGrid Grid(Form dlg, int iSheet)
    {
      // The tab is selected and DoEvents run so the page is shown before its grid is looked up.
      // The grid must be the single CMSGrid inside the page's first control.
      TabControl tab = dlg.Controls.OfType<TabControl>().Single();
      tab.SelectedIndex = iSheet;
      Application.DoEvents();
      return tab.TabPages[iSheet].Controls[0].Controls.OfType<CMSGrid>().Single();
    }

    /// <summary>Edits the cell as the user does: its edit control, the text, Enter.</summary>
    private static void Edit(CMSGrid grid, string strTag, string strText)
    {
      // The cell is found by its tag. A drop-down list combo box cannot take typed text, so the
      // matching item is selected instead; IndexOf gives -1 when the text is not an item, which
      // leaves nothing selected.
      CGridCell cell = MsGridUtils.FindCellByTag(grid, strTag);
      Assert.NotNull(cell);
      Assert.True(grid.editCell(cell));
      ComboBox cb = grid.editControl as ComboBox;
      if (cb != null && cb.DropDownStyle == ComboBoxStyle.DropDownList)
        cb.SelectedIndex = cb.Items.IndexOf(strText);
      else
        grid.editControl.Text = strText;
      // endEdit(true) commits the typed value, as Enter does.
      grid.endEdit(true);
    }

    private static void OK(Form dlg)
    {
      ((IButtonControl)dlg.AcceptButton).PerformClick();
    }

    private static Ixririo_BACnetXmlAtt Eigenschaften(uint uiIdDP)
    {
      // The property string is read from the current project and not from s_anlage, so it shows
      // the plant the dialog changed.
      return new Ixririo_BACnetXmlAtt(((IBACnet_Object)Daten.CurrentProjekt.FbCfg.DP(uiIdDP)).Properties);
    }

    [Fact]
    public void AnalogValueMaximumIsChanged()
    {
      Plants.Init();
      Plant();
      Assert.True(EditModal(s_av.IdBACnet, dlg => { Edit(Grid(dlg, 0), "GrafPro.AnaVal_TextMaxPresValue", "80"); OK(dlg); }));
      // The value is compared as a number, so the check does not depend on how the maximum is
      // formatted in the string.
      Assert.Equal(80.0, GpConvert.ToDouble(Eigenschaften(s_av.IdDP).GetBACnetProp("Max_Pres_Value")));
    }

    [Fact]
    public void AnalogValueOutOfRangeIsLimited()
    {
      Plants.Init();
      Plant();
      // The maximum is read first, because an earlier test may have set it to 80. Entering 150
      // must leave Present_Value at that maximum.
      double dMax = GpConvert.ToDouble(Eigenschaften(s_av.IdDP).GetBACnetProp("Max_Pres_Value"));
      Assert.True(EditModal(s_av.IdBACnet, dlg => { Edit(Grid(dlg, 0), "GrafPro.AnaVal_TextPresentValue", "150"); OK(dlg); }));
      Assert.Equal(dMax, (double)((IBACnet_Object)Daten.CurrentProjekt.FbCfg.DP(s_av.IdDP)).Present_Value);
    }

    [Fact]
    public void AnalogValueUnitShowsItsText()
    {
      Plants.Init();
      Plant();
      string strEinheit = null;
      // The dialog is cancelled after reading the cell, so only the shown text counts. The
      // property string holds $dim_grad-C, and the combo box must show °C.
      EditModal(s_ohne.IdBACnet, dlg => { strEinheit = ((CGridComboBoxCell)MsGridUtils.FindCellByTag(Grid(dlg, 0), "GrafPro.AnaVal_TextUnits")).Value; dlg.DialogResult = DialogResult.Cancel; });
      Assert.Equal("°C", strEinheit);
    }

    [Fact]
    public void AnalogValueWithoutRangeTakesTypedValue()
    {
      Plants.Init();
      Plant();
      // Sollwert_HK has no Min/Max, so the typed 27 must be kept as it is.
      Assert.True(EditModal(s_ohne.IdBACnet, dlg => { Edit(Grid(dlg, 0), "GrafPro.AnaVal_TextPresentValue", "27"); OK(dlg); }));
      Assert.Equal(27.0, (double)((IBACnet_Object)Daten.CurrentProjekt.FbCfg.DP(s_ohne.IdDP)).Present_Value);
    }

    [Fact]
    public void BinaryValueActiveTextIsChanged()
    {
      Plants.Init();
      Plant();
      // The active-text cell writes txt1, replacing Ein with Offen.
      Assert.True(EditModal(s_bv.IdBACnet, dlg => { Edit(Grid(dlg, 0), "GrafPro.BinVal_TextActive", "Offen"); OK(dlg); }));
      Assert.Equal("Offen", Eigenschaften(s_bv.IdDP).GetBACnetProp("txt1"));
    }

    [Fact]
    public void MultiStateValueStateTextIsChanged()
    {
      Plants.Init();
      Plant();
      // Cell 002 is the third state and must write txt2.
      Assert.True(EditModal(s_msv.IdBACnet, dlg => { Edit(Grid(dlg, 0), "GrafPro.MultiVal_TextItemState002", "Stufe 3"); OK(dlg); }));
      Assert.Equal("Stufe 3", Eigenschaften(s_msv.IdDP).GetBACnetProp("txt2"));
    }

    [Fact]
    public void AnalogListMaximumIsChangedAndEntriesFollow()
    {
      Plants.Init();
      Plant();
      // The entries were 20 and 90. Lowering the maximum to 80 must bring entry 2 down to 80 and
      // leave entry 1 at 20.
      Assert.True(EditModal(s_liste.IdBACnet, dlg => { Edit(Grid(dlg, 0), "GrafPro.AnaVal_TextMaxPresValue", "80"); OK(dlg); }));
      Assert.Equal(80.0, GpConvert.ToDouble(Eigenschaften(s_liste.IdDP).GetBACnetProp("Max_Pres_Value")));
      TabParaField feld = ((CSaGPItemListenParameter)Daten.CurrentProjekt.FbCfg.DP(s_liste.IdDP)).WerteFeld;
      Assert.Equal(20.0, GpConvert.ToDouble(((TabParaFieldItem)feld[1u]).Wert));
      Assert.Equal(80.0, GpConvert.ToDouble(((TabParaFieldItem)feld[2u]).Wert));
    }

    [Fact]
    public void AnalogListEntryWithoutRangeTakesTypedValue()
    {
      Plants.Init();
      Plant();
      // The cell of the one list entry is found by its tag. With no range, the typed 27 replaces
      // 5.
      Assert.True(EditModal(s_listeOhne.IdBACnet, dlg => { Edit(Grid(dlg, 0), "$&§1_001", "27"); OK(dlg); }));
      TabParaField feld = ((CSaGPItemListenParameter)Daten.CurrentProjekt.FbCfg.DP(s_listeOhne.IdDP)).WerteFeld;
      Assert.Equal(27.0, GpConvert.ToDouble(((TabParaFieldItem)feld[1u]).Wert));
    }

    [Fact]
    public void ExternalReferenceRequestCycleIsChanged()
    {
      Plants.Init();
      Plant();
      // The request cycle is on sheet 1, not on the type's form at sheet 0, and it is read back
      // from the external reference data inside the property string.
      Assert.True(EditModal(s_extern.IdBACnet, dlg => { Edit(Grid(dlg, 1), "GrafPro.External_RequestCycle", "1000"); OK(dlg); }));
      SaProperty ext = ExternReferenceFunc.GetExternalReferenceData(((IBACnet_Object)Daten.CurrentProjekt.FbCfg.DP(s_extern.IdDP)).Properties);
      Assert.Equal(1000, ext.GetItemInt("RequestCycle"));
    }
  }
}
