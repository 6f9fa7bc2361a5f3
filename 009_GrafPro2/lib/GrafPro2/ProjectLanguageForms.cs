/*
 * Two editing surfaces for program settings. CreateNewProjectLanguage adds a two- or three-letter
 * code as a new column of the "Strings" table in GrafProLangTemplate.xml and saves the file.
 * TabExternEditor shows a Hashtable of extension-to-editor entries in a grid. The caller's table
 * is changed in place each time an edit ends or a row is deleted.
 */
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace GrafPro2
{
  /// <summary>
  /// Adds a project language: a column of that language code to the texts of the project languages
  /// (Language/GrafProLangTemplate.xml), filled with the German texts.
  /// </summary>
  public class CreateNewProjectLanguage : Form
  {
    private readonly TextBox m_txtCode = new TextBox();

    public CreateNewProjectLanguage()
    {
      Text = LangUtils.Translate("GrafPro.FullTitle");
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      ClientSize = new Size(260, 70);
      m_txtCode.SetBounds(10, 10, 240, 20);
      Button ok = new Button { Text = "OK", Bounds = new Rectangle(90, 40, 75, 23) };
      // The dialog closes with OK only when AddLanguage succeeds. On false it stays open, with no
      // message.
      ok.Click += delegate { if (AddLanguage(m_txtCode.Text.Trim())) { DialogResult = DialogResult.OK; Close(); } };
      Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(175, 40, 75, 23) };
      Controls.AddRange(new Control[] { m_txtCode, ok, cancel });
      AcceptButton = ok;
      CancelButton = cancel;
    }

    /// <summary>Adds the language code (letters only); false when it is none or the file has it.</summary>
    public static bool AddLanguage(string strCode)
    {
      // For example, "en" and "fra" pass, while "e" and "engl" fail. Spaces were already trimmed
      // by the caller.
      if (strCode.Length < 2 || strCode.Length > 3) return false;
      foreach (char c in strCode)
        if (!char.IsLetter(c)) return false;
      string strFile = Path.Combine(DriveUtil.LanguagePfad(), "GrafProLangTemplate.xml");
      DataSet ds = new DataSet("dsGPTextTempl");
      // Without the file the DataSet has no "Strings" table, so the check below returns false.
      if (File.Exists(strFile)) ds.ReadXml(strFile);
      DataTable tab = ds.Tables["Strings"];
      // A code that already has a column counts as a duplicate and is rejected.
      if (tab == null || tab.Columns.Contains(strCode)) return false;
      tab.Columns.Add(strCode);
      foreach (DataRow row in tab.Rows)
        row[strCode] = tab.Columns.Contains("deu") ? row["deu"] : "";
      ds.WriteXml(strFile);
      return true;
    }
  }

  /// <summary>The external editors of the program (file extension -> program), editable.</summary>
  public class TabExternEditor : UserControl
  {
    private readonly Hashtable m_tabEditoren;
    private readonly DataGridView m_grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true };

    public TabExternEditor(Hashtable tabEditoren)
    {
      m_tabEditoren = tabEditoren;
      m_grid.Columns.Add("Ext", "Ext");
      m_grid.Columns.Add("Editor", "Editor");
      m_grid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      foreach (DictionaryEntry de in tabEditoren)
        m_grid.Rows.Add(de.Key, de.Value);
      // Both edit events re-sync the whole table, so the grid and the table stay alike.
      m_grid.CellEndEdit += delegate { Apply(); };
      m_grid.UserDeletedRow += delegate { Apply(); };
      Controls.Add(m_grid);
    }

    /// <summary>Writes the rows into the table of the editors.</summary>
    private void Apply()
    {
      // The table is rebuilt from all grid rows rather than patched.
      m_tabEditoren.Clear();
      foreach (DataGridViewRow row in m_grid.Rows)
      {
        string strExt = row.Cells[0].Value == null ? "" : row.Cells[0].Value.ToString().Trim();
        // Rows with a blank extension are skipped, including the grid's empty new-row line. With
        // two "txt" rows, the first row's editor is kept.
        if (strExt.Length > 0 && !m_tabEditoren.ContainsKey(strExt))
          m_tabEditoren.Add(strExt, row.Cells[1].Value == null ? "" : row.Cells[1].Value.ToString());
      }
    }
  }
}
