/*
 * Gathers plans in planList, which starts empty, and hands itself to the renderer, which must be
 * set before RenderDocument.
 */
using System.Collections.Generic;

namespace IXRIRIO.GrafPro.GProPDFAssignmentPlan
{
  /// <summary>
  /// Several assignment plans written to one file.
  /// </summary>
  public class CPDFMultiAssigmentPlanDocument
  {
    /// <summary>
    /// Getter only, so plans are added to this list rather than replacing it.
    /// </summary>
    public virtual List<CPDFAssignmentPlanDocument> planList { get; } = new List<CPDFAssignmentPlanDocument>();
    public virtual IPDFAssignmentPlanRenderer renderer { get; set; }

    public CPDFMultiAssigmentPlanDocument(IPDFAssignmentPlanRenderer a_Renderer)
    {
      renderer = a_Renderer;
    }

    public virtual void RenderDocument(string a_strFilename)
    {
      renderer.renderDocument(a_strFilename, this);
    }
  }
}
