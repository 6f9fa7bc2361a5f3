/*
 * Builds, entirely in its constructor, a read-only list of every row of the current plant's ID
 * manager table, with one OK button that closes it.
 */
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.DbUtils;

namespace IXRIRIO.GrafPro.FormUtils
{
  /// <summary>
  /// Shows how many IDs of each kind the plant in work has given out (its ID manager: kind and last
  /// running number).
  /// </summary>
  public class IdVerbrauchEx : Form
  {
    public IdVerbrauchEx()
    {
      Text = LangUtils.Translate("GrafPro.FullTitle");
      Size = new Size(420, 460);
      StartPosition = FormStartPosition.CenterParent;
      ShowInTaskbar = false;
      ListView list = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true };
      list.Columns.Add("Name", 200);
      list.Columns.Add("Kenner", 80);
      list.Columns.Add("LfdNr", 80);
      Anlage anlage = Daten.CurrentProjekt;
      // With no plant open, or no such table, the list simply stays empty.
      TurboDataTableGP tab = anlage == null ? null : anlage.DataSetProjekt.getTable(IdMgr.TAB_NAME);
      if (tab != null)
        for (int row = 0; row < tab.rowCount; row++)
          list.Items.Add(new ListViewItem(new string[] { tab.getItem("Name", row), tab.getItem("Kenner", row), tab.getItem("LfdNr", row) }));
      // The one button serves as both AcceptButton and CancelButton, so Enter and Esc both close
      // the dialog with OK.
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
      Controls.Add(list);
      // The button is added last, so it is docked first and takes the bottom strip. The Fill list
      // then gets the space that is left.
      Controls.Add(ok);
      AcceptButton = ok;
      CancelButton = ok;
    }
  }
}
