using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SA_GProDialogLib
{
  /// <summary>
  /// Asks for the folder and the free part of the name of a plant archive. The archive name is the
  /// pattern with the placeholder replaced by what the user enters (CompressedFileName).
  /// </summary>
  public class DlgProjectArchiveUnder : Form
  {
    private string m_strExtension;
    private string m_strPlaceholder;
    private TextBox m_txtDir = new TextBox();
    private TextBox m_txtMeta = new TextBox();
    private Label m_lblName = new Label();
    private Button m_btnOk = new Button();
    private Button m_btnCancel = new Button();
    private Button m_btnBrowse = new Button();

    public string PatternArchiveFileName = "";

    public DlgProjectArchiveUnder(string strExtension, string strPlaceholder)
    {
      m_strExtension = strExtension ?? "";
      m_strPlaceholder = strPlaceholder ?? "";
      Text = "Archiv";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = MaximizeBox = false;
      ClientSize = new Size(460, 150);
      m_txtDir.SetBounds(10, 12, 350, 22);
      m_btnBrowse.SetBounds(370, 10, 80, 24);
      m_btnBrowse.Text = "...";
      m_btnBrowse.Click += (s, e) =>
      {
        using (FolderBrowserDialog fbd = new FolderBrowserDialog())
        {
          fbd.SelectedPath = m_txtDir.Text;
          if (fbd.ShowDialog(this) == DialogResult.OK) m_txtDir.Text = fbd.SelectedPath;
        }
      };
      m_txtMeta.SetBounds(10, 44, 440, 22);
      m_txtMeta.TextChanged += (s, e) => m_lblName.Text = CompressedFileName + "." + m_strExtension;
      m_lblName.SetBounds(10, 74, 440, 22);
      m_btnOk.SetBounds(280, 110, 80, 26);
      m_btnOk.Text = "OK";
      m_btnOk.DialogResult = DialogResult.OK;
      m_btnCancel.SetBounds(370, 110, 80, 26);
      m_btnCancel.Text = "Abbrechen";
      m_btnCancel.DialogResult = DialogResult.Cancel;
      AcceptButton = m_btnOk;
      CancelButton = m_btnCancel;
      Controls.AddRange(new Control[] { m_txtDir, m_btnBrowse, m_txtMeta, m_lblName, m_btnOk, m_btnCancel });
    }

    /// <summary>
    /// The folder of the archive (preset, and the one chosen).
    /// </summary>
    public string InitDirectory
    {
      get { return m_txtDir.Text; }
      set { m_txtDir.Text = value ?? ""; }
    }

    /// <summary>
    /// The free part of the name (preset, and the one entered).
    /// </summary>
    public string InitMetaData
    {
      get { return m_txtMeta.Text; }
      set { m_txtMeta.Text = value ?? ""; }
    }

    /// <summary>
    /// The archive's file name without extension.
    /// </summary>
    public string CompressedFileName
    {
      get
      {
        string strName = PatternArchiveFileName.Replace(m_strPlaceholder, m_txtMeta.Text.Trim());
        foreach (char c in Path.GetInvalidFileNameChars())
          strName = strName.Replace(c, '_');
        return strName;
      }
    }

    /// <summary>
    /// Shows the dialog; true when the user confirms, false when he cancels.
    /// </summary>
    public new bool? ShowDialog()
    {
      m_lblName.Text = CompressedFileName + "." + m_strExtension;
      return base.ShowDialog() == DialogResult.OK;
    }
  }
}
