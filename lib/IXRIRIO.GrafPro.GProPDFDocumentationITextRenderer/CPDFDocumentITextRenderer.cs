/*
 * Draws the project documentation into a PDF through writeDocument, passing rotateDocument along.
 * The project information page comes first, then each station page on a page of its own, then the
 * process tree and the hardware tree, each starting a new page. Information pages become a
 * two-column table built from the pairs of CPDFDocumentationProjectInformation. Each tree item
 * becomes one borderless cell of a single-column table, assembled from chunks by addChunk and
 * indented by its depth.
 */
using System.Collections.Generic;
using iTextSharp.text;
using iTextSharp.text.pdf;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.GProPDFDocumentation;

namespace IXRIRIO.GrafPro.GProPDFDocumentationITextRenderer
{
  /// <summary>
  /// Writes the project documentation: the information pages (label and value in two columns),
  /// then the process tree and the hardware tree, one line per item, indented by its depth,
  /// with its symbol, headline, comment, link and counts.
  /// </summary>
  public class CPDFDocumentITextRenderer : CPDFBaseITextRenderer, IPDFDocumentationRenderer
  {
    /// <summary>
    /// Left padding added per depth level, in points: an item with tabulator 2 gets 4 + 2 × 12 = 28
    /// points.
    /// </summary>
    protected const float INDENT = 12f;

    public virtual void render(string a_strFilename, CPDFDocumentationDocument a_Document)
    {
      CPDFBaseTextElement baseElement = a_Document.baseElement;
      writeDocument(a_strFilename, a_Document.rotateDocument, a_Document.documentHeader, a_Document.documentFooter, doc =>
      {
        addInformation(doc, a_Document.projectInformation, baseElement);
        foreach (CPDFDocumentationProjectInformation station in a_Document.stationInformation)
        {
          doc.NewPage();
          addInformation(doc, station, baseElement);
        }
        addTree(doc, a_Document.processTreeHeader, a_Document.processTree, baseElement);
        addTree(doc, a_Document.hardwareTreeHeader, a_Document.hardwareTree, baseElement);
      });
    }

    protected virtual void addInformation(Document a_Doc, CPDFDocumentationProjectInformation a_Info, CPDFBaseTextElement a_Default)
    {
      if (a_Info.company != null)
        a_Doc.Add(makeParagraph(a_Info.company, a_Default));
      if (a_Info.projectOverview != null)
        a_Doc.Add(makeParagraph(a_Info.projectOverview, a_Default));
      float fFirst = a_Info.firstColumnWidth > 0 ? a_Info.firstColumnWidth : 1f;
      float fSecond = a_Info.secondColumnWidth > 0 ? a_Info.secondColumnWidth : 2f;
      PdfPTable table = new PdfPTable(new float[] { fFirst, fSecond });
      table.WidthPercentage = 100;
      foreach (CPDFBaseTextElement[] pair in a_Info.pairs())
      {
        // A null pair is a group separator and always yields an empty row, while a pair with both
        // halves null is an unset field and is skipped. A missing value is replaced by an empty
        // element so the label still gets its row.
        if (pair == null)
          addLabelValue(table, null, null, a_Default);
        else if (pair[0] != null || pair[1] != null)
          addLabelValue(table, pair[0], pair[1] ?? new CPDFBaseTextElement(""), a_Default);
      }
      a_Doc.Add(table);
    }

    protected virtual void addTree(Document a_Doc, CPDFBaseTextElement a_Header, List<CPDFDocumentationTreeItem> a_Items, CPDFBaseTextElement a_Default)
    {
      // Each tree always starts on a new page, even when it has no items.
      a_Doc.NewPage();
      if (a_Header != null)
        a_Doc.Add(makeParagraph(a_Header, a_Default));
      PdfPTable table = new PdfPTable(1);
      table.WidthPercentage = 100;
      foreach (CPDFDocumentationTreeItem item in a_Items)
      {
        Phrase line = new Phrase();
        line.Add(new Chunk(iconChar(item.icon) + " ", FontFactory.GetFont(FontFactory.ZAPFDINGBATS, 8f)));
        addChunk(line, item.headline, "", a_Default);
        addChunk(line, item.comment, "    ", a_Default);
        addChunk(line, item.link, "    -> ", a_Default);
        // The first count that actually prints starts a second line, and later counts follow on
        // that line four spaces apart. Null or empty counts are skipped without using up the line
        // break, so counts null, "3", "", "5" print as a new line holding "3    5".
        string strSeparator = "\n";
        foreach (CPDFBaseTextElement count in item.counts)
        {
          if (addChunk(line, count, strSeparator, a_Default))
            strSeparator = "    ";
        }
        PdfPCell cell = new PdfPCell(line);
        cell.Border = Rectangle.NO_BORDER;
        cell.PaddingLeft = 4f + item.tabulator * INDENT;
        table.AddCell(cell);
      }
      // An empty tree still gets one blank cell, so the table added below is never empty.
      if (a_Items.Count == 0)
        table.AddCell(makePlainCell(new CPDFBaseTextElement(" "), 1, a_Default));
      a_Doc.Add(table);
    }

    /// <summary>
    /// Appends the element's text after the prefix; an element that is null or has no text adds
    /// nothing.
    /// </summary>
    protected static bool addChunk(Phrase a_Line, CPDFBaseTextElement a_Element, string a_strPrefix, CPDFBaseTextElement a_Default)
    {
      // The bool result tells the count loop whether the separator was used.
      if (a_Element == null || string.IsNullOrEmpty(a_Element.text))
        return false;
      Font font = makeFont(a_Element.font ?? a_Default.font, false);
      a_Line.Add(new Chunk(a_strPrefix + cleanText(a_Element.text), font));
      return true;
    }

    /// <summary>
    /// The ZapfDingbats symbol of a tree line (star, square, dot, diamond, triangle, check).
    /// </summary>
    protected static string iconChar(TTreeItemIcon a_Icon)
    {
      switch (a_Icon)
      {
        case TTreeItemIcon.plant: return "H";
        case TTreeItemIcon.folder: return "n";
        case TTreeItemIcon.function_block: return "l";
        case TTreeItemIcon.automation_station: return "u";
        case TTreeItemIcon.under_station: return "s";
        case TTreeItemIcon.link: return "4";
        default: return " ";
      }
    }
  }
}
