// Stand-in for the plan-view plug-in (PlugInFormFbView), written for this project: the plan views
// the PDF of the assignment plans prints. The plug-in, which draws a plan's function blocks and
// connections, is not part of the program here; the stand-in draws nothing.

using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFPrintUtils;

namespace PlugInFormFbView
{
    /// <summary>
    /// A view of a plan; pageNumber is the number of the next page printed from it.
    /// </summary>
    public class BasisGraphView : Northwoods.Go.GoView
    {
        public int pageNumber = 1;
    }

    /// <summary>
    /// A plan view made for printing: filled with a plan of a plant, it gives the plan's pages as
    /// pictures. Without the plug-in there is no drawing of the plan, so it gives no page.
    /// </summary>
    public class PrintGraphView : BasisGraphView
    {
        private string m_strAnlage = "";
        private int m_iPlanId = 0;

        /// <summary>Takes the plan of the plant to print.</summary>
        public void CreatePlanToPrint(string strAnlagenName, int iPlanId)
        {
            m_strAnlage = strAnlagenName ?? "";
            m_iPlanId = iPlanId;
            Document.Name = Name;
        }

        /// <summary>Prints the plan (here: there is no drawing of it to print).</summary>
        public void Print()
        {
        }

        /// <summary>The pages of the plan (none without the plug-in's drawing).</summary>
        public List<TPageInfo> printImages()
        {
            return new List<TPageInfo>();
        }
    }
}
