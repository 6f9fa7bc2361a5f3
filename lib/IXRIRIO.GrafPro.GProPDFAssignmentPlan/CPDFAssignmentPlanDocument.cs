/*
 * Holds one plan's page pictures together with the header and footer the plan renderer puts on
 * each of its pages.
 */
using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.GProPDFPrintUtils;

namespace IXRIRIO.GrafPro.GProPDFAssignmentPlan
{
  /// <summary>
  /// One assignment plan: the pictures of its pages with the plan's header and footer.
  /// </summary>
  public class CPDFAssignmentPlanDocument
  {
    public virtual List<TPageInfo> imageList { get; set; }
    public virtual CPDFBaseDocumentHeader header { get; set; }
    public virtual CPDFBaseDocumentFooter footer { get; set; }
    public virtual IPDFAssignmentPlanRenderer renderer { get; set; }

    public CPDFAssignmentPlanDocument(List<TPageInfo> a_ImageList, CPDFBaseDocumentHeader a_Header, CPDFBaseDocumentFooter a_Footer,
                                      IPDFAssignmentPlanRenderer a_Renderer)
    {
      // A null list becomes an empty one, so a renderer can loop over imageList without a null
      // check.
      imageList = a_ImageList ?? new List<TPageInfo>();
      header = a_Header;
      footer = a_Footer;
      renderer = a_Renderer;
    }
  }
}
