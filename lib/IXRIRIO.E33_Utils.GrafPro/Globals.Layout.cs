using System.Windows.Forms;

namespace IXRIRIO.E33_Utils.GrafPro
{
  public static partial class Globals
  {
    /// <summary>
    /// Stops the control's layout and drawing while it is filled (a grid takes its rows at once on
    /// <see cref="ResumeLayout(Control)"/>).
    /// </summary>
    public static void SuspendLayout(Control ctrl)
    {
      if (ctrl == null) return;
      IXRIRIO.MSGrid.CMSGrid grid = ctrl as IXRIRIO.MSGrid.CMSGrid;
      if (grid != null) grid.beginUpdate();
      else ctrl.SuspendLayout();
    }

    public static void ResumeLayout(Control ctrl)
    {
      if (ctrl == null) return;
      IXRIRIO.MSGrid.CMSGrid grid = ctrl as IXRIRIO.MSGrid.CMSGrid;
      if (grid != null) grid.endUpdate();
      else ctrl.ResumeLayout();
      ctrl.Invalidate();
    }
  }
}
