using System.Drawing;
using System.Windows.Forms;

namespace IXRIRIO.MSGrid
{
  /// <summary>
  /// One column of a <see cref="CMSGrid"/>: its caption and width. Column n shows cells[n] of every
  /// row; the row headers (row.text) stand in front of the first column.
  /// </summary>
  public class CGridColumnHeader
  {
    private string m_strText = "";
    private int m_iWidth = 100;
    internal CMSGrid m_Grid;
    /// <summary>Set for the filler column of addDummyColumn: the colour of its empty cells.</summary>
    internal Color m_DummyColor = Color.Empty;

    /// <summary>Raised when the caption is clicked; the sender is the header.</summary>
    public event MouseEventHandler click;

    public string text
    {
      get { return m_strText; }
      set { m_strText = value ?? ""; Changed(); }
    }

    public int width
    {
      get { return m_iWidth; }
      set { m_iWidth = value < 0 ? 0 : value; Changed(); }
    }

    /// <summary>Limits for optimizeColumnWidths; 0 = none.</summary>
    public int minWidth { get; set; }
    public int maxWidth { get; set; }

    internal void RaiseClick(MouseEventArgs e)
    {
      if (click != null) click(this, e);
    }

    private void Changed()
    {
      if (m_Grid != null) m_Grid.ModelChanged();
    }
  }
}
