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

  /// <summary>A diagram of a plan laid out in pages (pageNumber: the page in work).</summary>
  public class BasisGraphView : GoView
  {
    public int pageNumber;
  }

  /// <summary>The diagram of a plan for printing.</summary>
  public class PrintGraphView : BasisGraphView
  {
    public string AnlageName { get; private set; }
    public int IdPlanPM { get; private set; }

    /// <summary>Takes the plan of the plant to print (nothing is drawn here).</summary>
    public void CreatePlanToPrint(string strAnlageName, int iIdPlanPM)
    {
      AnlageName = strAnlageName;
      IdPlanPM = iIdPlanPM;
    }

    /// <summary>Prints the diagram (here: there is nothing drawn to print).</summary>
    public void Print()
    {
    }
  }
}
