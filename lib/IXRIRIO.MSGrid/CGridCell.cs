using System.Drawing;
using System.Windows.Forms;

namespace IXRIRIO.MSGrid
{
  /// <summary>
  /// One cell of a <see cref="CGridRow"/>. The kinds (text, text box, combo box, check box, numeric
  /// up-down) differ in their value and in the control that edits them.
  /// </summary>
  public abstract class CGridCell
  {
    private Color m_BackColor = Color.Empty;
    private Color m_ForeColor = Color.Empty;
    private bool m_bSelectable = true;
    private bool m_bEnabled = true;
    private bool m_bReadOnly;
    internal HorizontalAlignment m_Align = HorizontalAlignment.Left;

    /// <summary>The caller's key of the cell (a name, a text-box format, a station id, ...).</summary>
    public object tag { get; set; }

    /// <summary>The row the cell was added to.</summary>
    public CGridRow parentRow { get; internal set; }

    /// <summary>Color.Empty = the grid's row colour.</summary>
    public Color backColor
    {
      get { return m_BackColor; }
      set { m_BackColor = value; Changed(); }
    }

    /// <summary>Color.Empty = the grid's text colour.</summary>
    public Color foreColor
    {
      get { return m_ForeColor; }
      set { m_ForeColor = value; Changed(); }
    }

    /// <summary>A cell that is not selectable takes no focus and no edit.</summary>
    public bool selectable
    {
      get { return m_bSelectable; }
      set { m_bSelectable = value; Changed(); }
    }

    /// <summary>A disabled cell is shown grey and takes no edit.</summary>
    public bool enabled
    {
      get { return m_bEnabled; }
      set { m_bEnabled = value; Changed(); }
    }

    public bool readOnly
    {
      get { return m_bReadOnly; }
      set { m_bReadOnly = value; Changed(); }
    }

    /// <summary>The first click edits the cell (toggles a check box) instead of only focusing it.</summary>
    public bool directClick { get; set; }

    /// <summary>The text the grid draws.</summary>
    internal abstract string DisplayText { get; }

    /// <summary>The value as text (check box "1"/"0").</summary>
    internal abstract string StringValue { get; set; }

    /// <summary>The whole value, to put it back when an edit is cancelled.</summary>
    internal virtual object RawValue
    {
      get { return StringValue; }
      set { StringValue = (string)value; }
    }

    /// <summary>The control that edits the cell; null for kinds without one.</summary>
    internal virtual Control CreateEditor() { return null; }

    /// <summary>Takes the value from the edit control.</summary>
    internal virtual void ReadEditor(Control ctrl) { }

    /// <summary>The user may change the value now.</summary>
    internal bool CanEdit
    {
      get { return m_bSelectable && m_bEnabled && !m_bReadOnly && (parentRow == null || parentRow.selectable); }
    }

    protected void Changed()
    {
      if (parentRow != null) parentRow.Changed();
    }
  }
}
