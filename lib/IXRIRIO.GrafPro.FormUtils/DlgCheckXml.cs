using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.FormUtils
{
  /// <summary>
  /// Shown at the start when the configuration data fails its consistency check: lists the
  /// inconsistent files. The user can put the files right (e.g. install them again) and check
  /// again: OK only when the check then passes; Cancel ends the start.
  /// </summary>
  public class DlgCheckXml : Form
  {
    private ListBox m_listFiles = new ListBox();
    private Label m_lblText = new Label();
    private Button m_ctrlRetryButton = new Button();
    private Button m_ctrlCancelButton = new Button();

    public DlgCheckXml()
    {
      Text = LangUtils.Translate("GrafPro.FullTitle");
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterScreen;
      MaximizeBox = MinimizeBox = false;
      ClientSize = new Size(420, 240);

      m_lblText.Text = LangUtils.TranslateMsgBoxText("Msg.InkonsistenteCfgDateien");
      m_lblText.SetBounds(12, 8, 396, 40);
      m_listFiles.SetBounds(12, 52, 396, 140);
      m_ctrlRetryButton.Name = "m_ctrlRetryButton";
      m_ctrlRetryButton.Text = LangUtils.Translate("m_ctrlRetryButton");
      m_ctrlRetryButton.SetBounds(220, 204, 90, 24);
      m_ctrlRetryButton.Click += delegate { Pruefen(); };
      m_ctrlCancelButton.Name = "m_ctrlCancelButton";
      m_ctrlCancelButton.Text = LangUtils.Translate("m_ctrlCancelButton");
      m_ctrlCancelButton.DialogResult = DialogResult.Cancel;
      m_ctrlCancelButton.SetBounds(318, 204, 90, 24);
      Controls.AddRange(new Control[] { m_lblText, m_listFiles, m_ctrlRetryButton, m_ctrlCancelButton });
      CancelButton = m_ctrlCancelButton;
      ShowFehler();
    }

    private void ShowFehler()
    {
      m_listFiles.Items.Clear();
      foreach (string strFile in CheckXml.ListFehler())
        m_listFiles.Items.Add(strFile);
    }

    private void Pruefen()
    {
      if (CheckXml.TestChecksum())
      {
        DialogResult = DialogResult.OK;
        Close();
      }
      else
        ShowFehler();
    }
  }
}
