using System.Drawing;

namespace IXRIRIO.MSGrid
{
  /// <summary>
  /// One row of a <see cref="CMSGrid"/>: the caption in the row header (text, icon) and the cells
  /// under the column headers. A null entry in cells is an empty place.
  /// </summary>
  public class CGridRow
  {
    private string m_strText = "";
    private Icon m_Icon;
    private Color m_BackColor = Color.Empty;
    private bool m_bSelectable = true;
    internal CMSGrid m_Grid;

    public CGridRow()
    {
      cells = new CNotifyList<CGridCell>();
      cells.itemAdded += delegate(CGridCell c) { if (c != null) c.parentRow = this; };
      cells.changed += Changed;
    }

    public CGridRow(string strText) : this()
    {
      m_strText = strText ?? "";
    }

    public CNotifyList<CGridCell> cells { get; private set; }

    /// <summary>The caption in the row header.</summary>
    public string text
    {
      get { return m_strText; }
      set { m_strText = value ?? ""; Changed(); }
    }

    /// <summary>An icon in front of the caption (e.g. the mark of an edited value).</summary>
    public Icon icon
    {
      get { return m_Icon; }
      set { m_Icon = value; Changed(); }
    }

    /// <summary>The colour of the row header; Color.Empty = the standard colour.</summary>
    public Color backColor
    {
      get { return m_BackColor; }
      set { m_BackColor = value; Changed(); }
    }

    /// <summary>Shown as tool tip while the mouse is over the row.</summary>
    public string toolTipText { get; set; }

    /// <summary>A row that is not selectable can neither be selected nor edited.</summary>
    public bool selectable
    {
      get { return m_bSelectable; }
      set { m_bSelectable = value; Changed(); }
    }

    public object tag { get; set; }

    internal void Changed()
    {
      if (m_Grid != null) m_Grid.ModelChanged();
    }
  }
}
