using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;

namespace PlugInFormFbView
{
  /// <summary>
  /// The document of a block plan: the grid every object of a plan lies on and the layout of the
  /// blocks in a plan.
  /// </summary>
  public class GraphDoc : GoDocument
  {
    /// <summary>The grid of a plan (px).</summary>
    public const float GRID = 14;

    /// <summary>
    /// The layout of a plan: blocks per row (iPlanInXDirection), rows (iPlanInYDirection), and the
    /// place one block takes with the objects at its inputs and outputs (fMaxX x fMaxY).
    /// </summary>
    public void GetPlanDescription(ref int iPlanInXDirection, ref int iPlanInYDirection, ref float fMaxX, ref float fMaxY)
    {
      iPlanInXDirection = 4;
      iPlanInYDirection = 10;
      fMaxX = 76 * GRID;
      fMaxY = 44 * GRID;
    }
  }

  /// <summary>
  /// A view of a block plan (the document shown: a new one when none is given).
  /// </summary>
  public class GraphView : GoView
  {
    public GraphView(GraphDoc doc)
    {
      Document = doc ?? new GraphDoc();
    }

    /// <summary>The size of a link's label (a data point's name) in the view's font.</summary>
    public SizeF MeasureFtPins(string strText)
    {
      return TextRenderer.MeasureText(strText ?? "", Font);
    }
  }
}
