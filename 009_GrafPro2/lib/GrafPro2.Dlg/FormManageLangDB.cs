/*
 * Edits the project-language text template in a grid. It reads the file into a DataSet when the
 * file exists. When no Strings table was read, it creates one with Key, deu and eng columns and
 * binds the grid to that table. OK writes the whole DataSet back to the same file; Cancel writes
 * nothing.
 */
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace GrafPro2.Dlg
{
  /// <summary>
  /// Edits the texts of the project languages (Language/GrafProLangTemplate.xml: a row per key, a
  /// column per language); OK writes the file.
  /// </summary>
  public class FormManageLangDB : Form
  {
    private readonly DataSet m_ds = new DataSet("dsGPTextTempl");
    private readonly string m_strFile = Path.Combine(DriveUtil.LanguagePfad(), "GrafProLangTemplate.xml");

    public FormManageLangDB()
    {
      Text = LangUtils.Translate("GrafPro.FullTitle");
      Size = new Size(640, 480);
      StartPosition = FormStartPosition.CenterParent;
      ShowInTaskbar = false;
      if (File.Exists(m_strFile)) m_ds.ReadXml(m_strFile);
      if (!m_ds.Tables.Contains("Strings"))
      {
        DataTable tab = m_ds.Tables.Add("Strings");
        tab.Columns.Add("Key");
        tab.Columns.Add("deu");
        tab.Columns.Add("eng");
      }
      DataGridView grid = new DataGridView { Dock = DockStyle.Fill, DataSource = m_ds.Tables["Strings"] };
      // RightToLeft flow places the first button added, Cancel, at the right edge.
      FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
      Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
      // EndEdit first commits the cell still being edited into the table, so WriteXml includes it;
      // the dialog then closes through the button's DialogResult.
      ok.Click += delegate { grid.EndEdit(); m_ds.WriteXml(m_strFile); };
      buttons.Controls.Add(cancel);
      buttons.Controls.Add(ok);
      Controls.Add(grid);
      Controls.Add(buttons);
      CancelButton = cancel;
    }
  }
}
