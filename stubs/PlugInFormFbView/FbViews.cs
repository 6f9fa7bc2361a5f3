// Stand-in for the plug-in assembly PlugInFormFbView, written for this project: the plan views the
// program names. No plan is drawn: the plug-in that draws plans is not part of the program.

using System.Windows.Forms;
using Northwoods.Go;

namespace PlugInFormFbView
{
  /// <summary>The window of a function-block plan (the plug-in makes them; View: its diagram).</summary>
  public class FrmPlanGoView : Form
  {
    public GoView View { get; protected set; }
  }
}
