using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFAssignmentList.Interfaces;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFAssignmentList
{
  /// <summary>
  /// The assignment (terminal) list of one device: header, information block (null when not
  /// shown), table head, rows and footer. Rows start from the base row element's settings.
  /// </summary>
  public class CAssignmentListDocument
  {
    public virtual CPDFBaseDocumentHeader header { get; set; }
    public virtual CAssignmentListInformation listInformation { get; set; }
    public virtual CAssignmentListTableHeader listTableHeader { get; set; }
    public virtual List<CPDFBaseTableRow> listTableRows { get; } = new List<CPDFBaseTableRow>();
    public virtual CPDFBaseTextElement baseRowElement { get; set; }
    public virtual CPDFBaseDocumentFooter footer { get; set; }
    public virtual IAssignmentListRenderer renderer { get; set; }

    /// <summary>
    /// All parts start from the base text, font and alignments (the font size is that of the
    /// font).
    /// </summary>
    public CAssignmentListDocument(string a_strBaseText, CPDFBaseFont a_BaseFont, float a_fBaseFontSize,
                                   THorizontalAlignment a_BaseHorizontalAlignment, TVertikalAlignment a_BaseVertikalAlignment,
                                   float a_fBaseColumnWidth, IAssignmentListRenderer a_Renderer)
    {
      header = new CPDFBaseDocumentHeader();
      listInformation = new CAssignmentListInformation();
      listTableHeader = new CAssignmentListTableHeader(a_strBaseText, a_BaseFont, a_BaseHorizontalAlignment, a_BaseVertikalAlignment, a_fBaseColumnWidth);
      baseRowElement = new CPDFBaseTextElement(a_strBaseText, a_BaseFont, a_BaseVertikalAlignment, a_BaseHorizontalAlignment);
      footer = new CPDFBaseDocumentFooter(a_strBaseText, a_BaseFont, a_BaseHorizontalAlignment, a_BaseVertikalAlignment);
      renderer = a_Renderer;
    }

    /// <summary>
    /// Adds a row of cells on the given gray (1 = white), its text red when a_bMarkedRed.
    /// </summary>
    public virtual void addRow(List<CPDFBaseTextElement> a_Cells, float a_fGrayFill, bool a_bMarkedRed)
    {
      CPDFBaseTableRow row = new CPDFBaseTableRow(baseRowElement.text, baseRowElement.font, baseRowElement.vertikalAlignment, baseRowElement.horizontalAlignment);
      row.addCells(a_Cells);
      row.grayFill = a_fGrayFill;
      row.markedRed = a_bMarkedRed;
      listTableRows.Add(row);
    }

    public virtual void renderDocument(string a_strFilename)
    {
      renderer.renderDocument(a_strFilename, this);
    }
  }
}
