/*
 * A modal dialog that asks for the name of a new plant. Before showing it, the caller sets
 * ProjektName, DirListe, Ueberschreiben and a proposal in Directory. Load copies these into the
 * text boxes. While the user types, keys are filtered by the character set, and a preview of the
 * path is shown. OK stays disabled while the trimmed name is empty. On OK, Pruefen checks the
 * name. Then, if the name belongs to an existing plant, the user must confirm overwriting it. Only
 * after that is Directory set and the dialog closed with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace GrafPro2
{
  /// <summary>
  /// File, "save as new project": asks for the name of the copy of the plant in work (its folder
  /// in the plants' folder and its plant file). The name is proposed by the caller; it must be made
  /// of the characters of ZS_PROJEKTNAME, differ from the plant's own name and, unless
  /// <see cref="Ueberschreiben"/>, not be a plant of <see cref="DirListe"/>. After OK
  /// <see cref="Directory"/> holds the name.
  /// </summary>
  public class DlgSaveAsNewProject : Form
  {
    private string m_strProjektName = "";
    private List<string> m_listDir = new List<string>();
    private string m_strDirectory = "";
    private bool m_bUeberschreiben = false;
    /// <summary>
    /// Set in the constructor from the "ZS_PROJEKTNAME" entry; KeyPress and Pruefen both read it
    /// unchecked, so that entry must yield an instance.
    /// </summary>
    private SaValidCharSet m_CharSet = null;

    private Label lblProjekt;
    private TextBox txtProjekt;
    private Label lblName;
    private TextBox txtName;
    private Label lblPfad;
    private Button btnOK;
    private Button btnAbbrechen;

    public DlgSaveAsNewProject()
    {
      InitializeComponent();
      m_CharSet = IXRIRIO.GrafPro.Registry.Daten.GetValidCharset("ZS_PROJEKTNAME");
    }

    /// <summary>The plant that is copied.</summary>
    public string ProjektName
    {
      get { return m_strProjektName; }
      set { m_strProjektName = value ?? ""; }
    }

    /// <summary>The plants there are (names of their folders).</summary>
    public List<string> DirListe
    {
      get { return m_listDir; }
      set { m_listDir = value ?? new List<string>(); }
    }

    /// <summary>The name of the new plant (proposed before, chosen after the dialog).</summary>
    public string Directory
    {
      get { return m_strDirectory; }
      set { m_strDirectory = value ?? ""; }
    }

    /// <summary>An existing plant may be chosen (it is overwritten).</summary>
    public bool Ueberschreiben
    {
      get { return m_bUeberschreiben; }
      set { m_bUeberschreiben = value; }
    }

    private void DlgSaveAsNewProject_Load(object sender, EventArgs e)
    {
      Text = LangUtils.Translate("DlgSaveAsNewProject.Caption");
      lblProjekt.Text = LangUtils.Translate("DlgSaveAsNewProject.Projekt");
      lblName.Text = LangUtils.Translate("DlgSaveAsNewProject.NeuerName");
      btnOK.Text = LangUtils.Translate("m_ctrlOKButton");
      btnAbbrechen.Text = LangUtils.Translate("m_ctrlCancelButton");
      txtProjekt.Text = m_strProjektName;
      txtName.Text = m_strDirectory;
      // Selecting the proposed name lets the first keystroke replace it.
      txtName.SelectAll();
    }

    private void txtName_TextChanged(object sender, EventArgs e)
    {
      string strName = txtName.Text.Trim();
      // Trimming makes a whitespace-only entry such as "   " count as empty: no path preview and
      // OK disabled.
      lblPfad.Text = strName.Length > 0 ? DriveUtil.ProjektDirectoryVorlage(strName) : "";
      btnOK.Enabled = strName.Length > 0;
    }

    private void txtName_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Setting Handled to the helper's result decides whether this keystroke is suppressed.
      e.Handled = SFU.DoAndValidateKeyPressInTextbox(e.KeyChar, txtName, m_CharSet.Value.ToCharArray(), m_CharSet.MaxLen);
    }

    /// <summary>The reason the name can't be taken (a text to show); null when it can.</summary>
    private string Pruefen(string strName)
    {
      if (strName.Length == 0)
        return LangUtils.Translate("DlgSaveAsNewProject.KeinName");
      if (!m_CharSet.IsValid(strName))
        return LangUtils.Translate("DlgSaveAsNewProject.Ungueltig", strName, m_CharSet.MaxLen);
      // The comparison ignores case, so "Anlage" and "ANLAGE" count as the same plant.
      if (string.Equals(strName, m_strProjektName, StringComparison.OrdinalIgnoreCase))
        return LangUtils.Translate("DlgSaveAsNewProject.GleicherName", strName);
      // With Ueberschreiben false an existing plant is refused here; with it true the name passes
      // and btnOK_Click asks for confirmation instead.
      if (!m_bUeberschreiben && m_listDir.Exists(s => string.Equals(s, strName, StringComparison.OrdinalIgnoreCase)))
        return LangUtils.Translate("DlgSaveAsNewProject.Vorhanden", strName);
      return null;
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      string strName = txtName.Text.Trim();
      // The whole name is checked here, since key filtering judges single keystrokes only.
      string strFehler = Pruefen(strName);
      if (strFehler != null)
      {
        MessageBoxSa.ShowError(strFehler);
        return;
      }
      // Because Pruefen rejects existing names unless Ueberschreiben is set, this question only
      // appears when overwriting is allowed; answering No keeps the dialog open.
      if (m_listDir.Exists(s => string.Equals(s, strName, StringComparison.OrdinalIgnoreCase)) &&
          MessageBoxSa.Show(LangUtils.Translate("DlgSaveAsNewProject.Ueberschreiben", strName), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        return;
      // Directory changes only on success, so after Cancel it still holds the caller's proposal.
      m_strDirectory = strName;
      DialogResult = DialogResult.OK;
      Close();
    }

    private void btnAbbrechen_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    private void InitializeComponent()
    {
      lblProjekt = new Label();
      txtProjekt = new TextBox();
      lblName = new Label();
      txtName = new TextBox();
      lblPfad = new Label();
      btnOK = new Button();
      btnAbbrechen = new Button();
      SuspendLayout();

      lblProjekt.Location = new Point(12, 15);
      lblProjekt.Size = new Size(130, 20);
      lblProjekt.Name = "lblProjekt";
      txtProjekt.Location = new Point(145, 12);
      txtProjekt.Size = new Size(250, 20);
      txtProjekt.ReadOnly = true;
      txtProjekt.TabStop = false;
      txtProjekt.Name = "txtProjekt";

      lblName.Location = new Point(12, 45);
      lblName.Size = new Size(130, 20);
      lblName.Name = "lblName";
      txtName.Location = new Point(145, 42);
      txtName.Size = new Size(250, 20);
      txtName.Name = "txtName";
      txtName.TextChanged += new EventHandler(txtName_TextChanged);
      txtName.KeyPress += new KeyPressEventHandler(txtName_KeyPress);

      lblPfad.Location = new Point(145, 66);
      lblPfad.Size = new Size(250, 32);
      lblPfad.Name = "lblPfad";

      btnOK.Location = new Point(215, 106);
      btnOK.Size = new Size(85, 24);
      btnOK.Name = "btnOK";
      btnOK.Click += new EventHandler(btnOK_Click);
      btnAbbrechen.Location = new Point(310, 106);
      btnAbbrechen.Size = new Size(85, 24);
      btnAbbrechen.Name = "btnAbbrechen";
      btnAbbrechen.Click += new EventHandler(btnAbbrechen_Click);

      AcceptButton = btnOK;
      CancelButton = btnAbbrechen;
      ClientSize = new Size(408, 142);
      Controls.AddRange(new Control[] { lblProjekt, txtProjekt, lblName, txtName, lblPfad, btnOK, btnAbbrechen });
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "DlgSaveAsNewProject";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Load += new EventHandler(DlgSaveAsNewProject_Load);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
