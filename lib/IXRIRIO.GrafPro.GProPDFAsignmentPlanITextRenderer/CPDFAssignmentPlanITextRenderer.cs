/*
 * Writes all pictures of several assignment plans into one PDF, one page each. Pages without a
 * picture are dropped first, keeping each picture with its plan; the first page's orientation,
 * header and footer go to writeDocument, and every later page sets its plan's header and footer
 * and its size before the page break.
 */
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using IXRIRIO.GrafPro.GProPDFAssignmentPlan;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.GProPDFPrintUtils;

namespace IXRIRIO.GrafPro.GProPDFAsignmentPlanITextRenderer
{
  /// <summary>
  /// Writes assignment plans: every page picture on a page of its own (landscape for a wide
  /// picture), scaled to the page, under its plan's header and footer.
  /// </summary>
  public class CPDFAssignmentPlanITextRenderer : CPDFBaseITextRenderer, IPDFAssignmentPlanRenderer
  {
    public virtual void renderDocument(string a_strFilename, CPDFMultiAssigmentPlanDocument a_Document)
    {
      List<KeyValuePair<CPDFAssignmentPlanDocument, System.Drawing.Image>> pages = new List<KeyValuePair<CPDFAssignmentPlanDocument, System.Drawing.Image>>();
      foreach (CPDFAssignmentPlanDocument plan in a_Document.planList)
      {
        foreach (TPageInfo page in plan.imageList)
        {
          if (page != null && page.image != null)
            pages.Add(new KeyValuePair<CPDFAssignmentPlanDocument, System.Drawing.Image>(plan, page.image));
        }
      }

      CPDFAssignmentPlanDocument first = pages.Count > 0 ? pages[0].Key : null;
      // Wider than high means landscape; a square picture stays portrait.
      bool bFirstLandscape = pages.Count > 0 && pages[0].Value.Width > pages[0].Value.Height;
      writeDocument(a_strFilename, bFirstLandscape, first == null ? null : first.header, first == null ? null : first.footer, doc =>
      {
        for (int i = 0; i < pages.Count; i++)
        {
          System.Drawing.Image picture = pages[i].Value;
          if (i > 0)
          {
            setHeaderAndFooter(doc, pages[i].Key.header, pages[i].Key.footer);
            // iText applies a new page size from the next page on, so it is set before NewPage.
            doc.SetPageSize(picture.Width > picture.Height ? PageSize.A4.Rotate() : PageSize.A4);
            doc.NewPage();
          }
          MemoryStream png = new MemoryStream();
          // The picture is stored as PNG bytes so iText can load it.
          picture.Save(png, System.Drawing.Imaging.ImageFormat.Png);
          Image image = Image.GetInstance(png.ToArray());
          // Scaled, keeping its proportions, to the width between the margins and to the height
          // between them less another 80 points.
          image.ScaleToFit(doc.PageSize.Width - doc.LeftMargin - doc.RightMargin, doc.PageSize.Height - doc.TopMargin - doc.BottomMargin - 80f);
          image.Alignment = Element.ALIGN_CENTER;
          doc.Add(image);
        }
      });
    }
  }
}
