using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using IXRIRIO.E33_Utils.GrafPro;

namespace GrafPro2
{
  /// <summary>
  /// Edit, "copy plans from another plant": shows the process model of the other plant as a tree
  /// (built by the caller: the root carries the plant, each node a <see cref="TagData"/> with the
  /// ID and comment of its plant level or plan) and lets the user choose one; its ID is
  /// <see cref="SelectPlan"/> after OK.
  /// </summary>
  public class FormSelectPlanEx : Form
  {
    /// <summary>What a node of the tree stands for: a plant level or plan of the process model.</summary>
    public class TagData
    {
      private int m_iID;
      private string m_strKommentar;

      public TagData(int iID, string strKommentar)
      {
        m_iID = iID;
        m_strKommentar = strKommentar ?? "";
      }

      public int ID { get { return m_iID; } }

      public string Kommentar { get { return m_strKommentar; } }
    }

    private Node m_Root;
    private int m_iSelectPlan = 0;

    private TreeControl treePlaene;
    private Label lblKommentar;
    private Button btnOK;
    private Button btnAbbrechen;

    public FormSelectPlanEx(Node root)
    {
      m_Root = root;
      InitializeComponent();
    }

    /// <summary>The ID of the chosen plant level or plan; 0 when none was chosen.</summary>
    public int SelectPlan
    {
      get { return m_iSelectPlan; }
    }

    private void FormSelectPlanEx_Load(object sender, EventArgs e)
    {
      Text = LangUtils.Translate("FormSelectPlanEx.Caption");
      btnOK.Text = LangUtils.Translate("m_ctrlOKButton");
      btnAbbrechen.Text = LangUtils.Translate("m_ctrlCancelButton");
      if (m_Root != null)
      {
        treePlaene.Nodes.Add(m_Root);
        m_Root.Expand();
      }
      treePlaene_AfterSelect(null, null);
    }

    private TagData Auswahl
    {
      get { return treePlaene.SelectedNode != null ? treePlaene.SelectedNode.Tag as TagData : null; }
    }

    private void treePlaene_AfterSelect(object sender, TreeViewEventArgs e)
    {
      TagData tag = Auswahl;
      string strKommentar = tag != null ? tag.Kommentar.Trim() : "";
      lblKommentar.Text = strKommentar != "-" ? strKommentar : "";
      btnOK.Enabled = tag != null;
    }

    private void treePlaene_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      if (e.Node != null && e.Node.Tag is TagData && e.Node.Nodes.Count == 0)
        btnOK_Click(null, null);
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
      TagData tag = Auswahl;
      if (tag == null)
        return;
      m_iSelectPlan = tag.ID;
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
      treePlaene = new TreeControl();
      lblKommentar = new Label();
      btnOK = new Button();
      btnAbbrechen = new Button();
      SuspendLayout();

      treePlaene.Location = new Point(12, 12);
      treePlaene.Size = new Size(360, 380);
      treePlaene.Name = "treePlaene";
      treePlaene.HideSelection = false;
      treePlaene.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      treePlaene.AfterSelect += new TreeViewEventHandler(treePlaene_AfterSelect);
      treePlaene.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(treePlaene_NodeMouseDoubleClick);

      lblKommentar.Location = new Point(12, 398);
      lblKommentar.Size = new Size(360, 32);
      lblKommentar.Name = "lblKommentar";
      lblKommentar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

      btnOK.Location = new Point(192, 436);
      btnOK.Size = new Size(85, 24);
      btnOK.Name = "btnOK";
      btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      btnOK.Click += new EventHandler(btnOK_Click);
      btnAbbrechen.Location = new Point(287, 436);
      btnAbbrechen.Size = new Size(85, 24);
      btnAbbrechen.Name = "btnAbbrechen";
      btnAbbrechen.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      btnAbbrechen.Click += new EventHandler(btnAbbrechen_Click);

      AcceptButton = btnOK;
      CancelButton = btnAbbrechen;
      ClientSize = new Size(384, 472);
      Controls.AddRange(new Control[] { treePlaene, lblKommentar, btnOK, btnAbbrechen });
      MinimizeBox = false;
      Name = "FormSelectPlanEx";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Load += new EventHandler(FormSelectPlanEx_Load);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
