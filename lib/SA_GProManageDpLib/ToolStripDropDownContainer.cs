using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SaPluginInterface;

namespace SA_GProManageDpLib
{
  /// <summary>
  /// Called when the user picks an object in a selector; true when it was handled (the drop-down closes).
  /// </summary>
  public delegate bool OnActionDpSelector(object sender, ItemDpSelector selItem);

  /// <summary>
  /// A search list of plant objects: a search text above the list; Enter or a double click picks
  /// the selected object (<see cref="DoAction"/>).
  /// </summary>
  public class DpListSelector : UserControl
  {
    private TextBox m_txtSearch = new TextBox();
    private ListView m_listView = new ListView();
    private ItemDpSelectorList m_listItems = new ItemDpSelectorList();

    public event OnActionDpSelector DoAction;

    /// <summary>Keywords: the list shows the objects that hold every word; else the list stays whole and the first match is selected.</summary>
    public SearchListMode Mode = SearchListMode.Keywords;
    public SearchListCaseSensitive CaseSensitive = SearchListCaseSensitive.CaseInsensitive;
    /// <summary>The search text is a regular expression.</summary>
    public bool UseRegEx = false;

    public DpListSelector()
    {
      m_txtSearch.Dock = DockStyle.Top;
      m_txtSearch.TextChanged += delegate { FillList(); };
      m_txtSearch.KeyDown += OnKeyDown;
      m_listView.Dock = DockStyle.Fill;
      m_listView.View = View.Details;
      m_listView.FullRowSelect = true;
      m_listView.HideSelection = false;
      m_listView.MultiSelect = false;
      m_listView.HeaderStyle = ColumnHeaderStyle.None;
      m_listView.Columns.Add("Name", 180);
      m_listView.Columns.Add("Kommentar", 200);
      m_listView.DoubleClick += delegate { Pick(); };
      m_listView.KeyDown += OnKeyDown;
      Controls.Add(m_listView);
      Controls.Add(m_txtSearch);
      Size = new Size(400, 300);
    }

    public string SearchString
    {
      get { return m_txtSearch.Text; }
      set { m_txtSearch.Text = value ?? ""; }
    }

    /// <summary>
    /// Shows the objects of the list; the object with the ID given (uint or int) is selected, none when null.
    /// </summary>
    public void InitializeListSelector(ItemDpSelectorList list, object oSelectId)
    {
      m_listItems = list ?? new ItemDpSelectorList();
      ImageList il = new ImageList();
      foreach (var kvp in m_listItems.Images)
        if (kvp.Value != null) il.Images.Add(kvp.Key, kvp.Value);
      m_listView.SmallImageList = il;
      FillList();
      if (oSelectId != null)
      {
        uint uiId = Convert.ToUInt32(oSelectId);
        foreach (ListViewItem lvi in m_listView.Items)
          if (((ItemDpSelector)lvi.Tag).ID == uiId)
          {
            lvi.Selected = true;
            lvi.EnsureVisible();
          }
      }
    }

    private bool Matches(ItemDpSelector item, string strSearch)
    {
      string strText = item.Name + " " + item.Kommentar;
      if (UseRegEx)
      {
        try
        {
          return Regex.IsMatch(strText, strSearch, CaseSensitive == SearchListCaseSensitive.CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
        }
        catch (ArgumentException)
        {
          return false;
        }
      }
      StringComparison cmp = CaseSensitive == SearchListCaseSensitive.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
      if (Mode != SearchListMode.Keywords)
        return item.Name.StartsWith(strSearch, cmp);
      foreach (string strWord in strSearch.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
        if (strText.IndexOf(strWord, cmp) < 0)
          return false;
      return true;
    }

    private void FillList()
    {
      string strSearch = m_txtSearch.Text.Trim();
      m_listView.BeginUpdate();
      m_listView.Items.Clear();
      ListViewItem first = null;
      foreach (ItemDpSelector item in m_listItems)
      {
        bool bMatch = strSearch.Length == 0 || Matches(item, strSearch);
        if (Mode == SearchListMode.Keywords && !bMatch) continue;
        ListViewItem lvi = new ListViewItem(new string[] { item.Name, item.Kommentar });
        lvi.Tag = item;
        if (item.ImageName != null) lvi.ImageKey = item.ImageName;
        m_listView.Items.Add(lvi);
        if (bMatch && first == null && strSearch.Length > 0) first = lvi;
      }
      if (first == null && m_listView.Items.Count > 0 && Mode == SearchListMode.Keywords) first = m_listView.Items[0];
      if (first != null)
      {
        first.Selected = true;
        first.EnsureVisible();
      }
      m_listView.EndUpdate();
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        e.Handled = true;
        Pick();
      }
    }

    private void Pick()
    {
      if (m_listView.SelectedItems.Count == 0) return;
      OnActionDpSelector handler = DoAction;
      if (handler != null && handler(this, (ItemDpSelector)m_listView.SelectedItems[0].Tag) && Picked != null)
        Picked(this, EventArgs.Empty);
    }

    /// <summary>An object was picked and handled.</summary>
    internal event EventHandler Picked;
  }

  /// <summary>
  /// The drop-down of a menu item that holds a <see cref="DpListSelector"/>; it closes when an
  /// object was picked and handled.
  /// </summary>
  public class ToolStripDropDownContainer : ToolStripDropDown
  {
    public DpListSelector Selector { get; private set; }

    public ToolStripDropDownContainer()
    {
      Selector = new DpListSelector();
      ToolStripControlHost host = new ToolStripControlHost(Selector);
      host.AutoSize = false;
      host.Size = Selector.Size;
      host.Margin = Padding.Empty;
      Padding = Padding.Empty;
      Items.Add(host);
      Selector.Picked += delegate { Close(); };
    }
  }
}
