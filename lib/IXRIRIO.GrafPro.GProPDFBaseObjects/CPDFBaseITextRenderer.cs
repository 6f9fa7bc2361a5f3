using System;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace IXRIRIO.GrafPro.GProPDFBaseObjects
{
  /// <summary>
  /// The drawing work the PDF renderers share (iTextSharp): the page with its header (logo) and
  /// footer (title, page text, page number), fonts, cells and tables made from the base model.
  /// A cell takes what its text element leaves unset from the defaults handed in, in their order
  /// (e.g. column, then row, then document).
  /// </summary>
  public abstract class CPDFBaseITextRenderer
  {
    public const float DEFAULT_FONT_SIZE = 8f;
    public const float HEADING_GRAY = 0.85f;

    /// <summary>
    /// Writes a new PDF file: opens the document with header and footer, lets a_Body fill it and
    /// closes it.
    /// </summary>
    protected virtual void writeDocument(string a_strFilename, bool a_bLandscape, CPDFBaseDocumentHeader a_Header,
                                         CPDFBaseDocumentFooter a_Footer, Action<Document> a_Body)
    {
      Document doc = new Document(a_bLandscape ? PageSize.A4.Rotate() : PageSize.A4, 30, 30, 25, 25);
      FileStream stream = new FileStream(a_strFilename, FileMode.Create);
      try
      {
        PdfWriter.GetInstance(doc, stream);
        setHeaderAndFooter(doc, a_Header, a_Footer);
        doc.Open();
        a_Body(doc);
        doc.Close();
      }
      finally
      {
        stream.Dispose();
      }
    }

    /// <summary>
    /// Header and footer of the pages begun from now on.
    /// </summary>
    protected static void setHeaderAndFooter(Document a_Doc, CPDFBaseDocumentHeader a_Header, CPDFBaseDocumentFooter a_Footer)
    {
      HeaderFooter header = makeHeader(a_Header);
      if (header != null)
        a_Doc.Header = header;
      else
        a_Doc.ResetHeader();
      HeaderFooter footer = makeFooter(a_Footer);
      if (footer != null)
        a_Doc.Footer = footer;
      else
        a_Doc.ResetFooter();
    }

    protected static HeaderFooter makeHeader(CPDFBaseDocumentHeader a_Header)
    {
      if (a_Header == null || string.IsNullOrEmpty(a_Header.logoPath) || !File.Exists(a_Header.logoPath))
        return null;

      Image logo = Image.GetInstance(a_Header.logoPath);
      logo.ScaleToFit(160f, 32f);
      Phrase phrase = new Phrase();
      phrase.Add(new Chunk(logo, 0, 0, true));
      HeaderFooter header = new HeaderFooter(phrase, false);
      header.Alignment = Element.ALIGN_RIGHT;
      header.Border = Rectangle.BOTTOM_BORDER;
      return header;
    }

    protected static HeaderFooter makeFooter(CPDFBaseDocumentFooter a_Footer)
    {
      if (a_Footer == null)
        return null;

      CPDFBaseTextElement title = a_Footer.title ?? a_Footer;
      CPDFBaseTextElement page = a_Footer.page ?? a_Footer;
      Font pageFont = makeFont(page.font ?? a_Footer.font, false);
      Phrase phrase = new Phrase("", pageFont);
      phrase.Add(new Chunk(cleanText(title.text) + "      ", makeFont(title.font ?? a_Footer.font, false)));
      phrase.Add(new Chunk(cleanText(page.text) + " ", pageFont));
      // numbered: the page number follows the page text, in the phrase's (page) font
      HeaderFooter footer = new HeaderFooter(phrase, true);
      footer.Alignment = toITextAlignment(firstSet(title.horizontalAlignment, a_Footer.horizontalAlignment));
      footer.Border = Rectangle.TOP_BORDER;
      return footer;
    }

    public static Font makeFont(CPDFBaseFont a_Font, bool a_bRed)
    {
      string strFamily = (a_Font != null && a_Font.familie == TFontFamilie.Times) ? FontFactory.TIMES_ROMAN : FontFactory.HELVETICA;
      float fSize = (a_Font == null || float.IsNaN(a_Font.size) || a_Font.size <= 0) ? DEFAULT_FONT_SIZE : a_Font.size;
      int nStyle = Font.NORMAL;
      switch (a_Font == null ? TFontStyle.Normal : a_Font.style)
      {
        case TFontStyle.Bold: nStyle = Font.BOLD; break;
        case TFontStyle.Underline: nStyle = Font.UNDERLINE; break;
        case TFontStyle.UnderlineBold: nStyle = Font.BOLD | Font.UNDERLINE; break;
      }
      return FontFactory.GetFont(strFamily, fSize, nStyle, a_bRed ? BaseColor.Red : BaseColor.Black);
    }

    /// <summary>
    /// The text as the PDF shows it: null is empty, line breaks are "\n".
    /// </summary>
    public static string cleanText(string a_strText)
    {
      return a_strText == null ? "" : a_strText.Replace("\r\n", "\n").Replace('\r', '\n');
    }

    protected static THorizontalAlignment firstSet(THorizontalAlignment a_First, THorizontalAlignment a_Second)
    {
      return a_First != THorizontalAlignment.NONE ? a_First : a_Second;
    }

    protected static int toITextAlignment(THorizontalAlignment a_Alignment)
    {
      switch (a_Alignment)
      {
        case THorizontalAlignment.Center: return Element.ALIGN_CENTER;
        case THorizontalAlignment.Right: return Element.ALIGN_RIGHT;
        default: return Element.ALIGN_LEFT;
      }
    }

    protected static int toITextAlignment(TVertikalAlignment a_Alignment)
    {
      switch (a_Alignment)
      {
        case TVertikalAlignment.Top: return Element.ALIGN_TOP;
        case TVertikalAlignment.Bottom: return Element.ALIGN_BOTTOM;
        default: return Element.ALIGN_MIDDLE;
      }
    }

    /// <summary>
    /// A cell with the element's text, spanning a_nColspan columns. Font and alignments the
    /// element leaves unset come from the first default that sets them.
    /// </summary>
    public static PdfPCell makeCell(CPDFBaseTextElement a_Element, int a_nColspan, bool a_bRed, params CPDFBaseTextElement[] a_Defaults)
    {
      CPDFBaseFont font = a_Element == null ? null : a_Element.font;
      THorizontalAlignment horizontal = a_Element == null ? THorizontalAlignment.NONE : a_Element.horizontalAlignment;
      TVertikalAlignment vertikal = a_Element == null ? TVertikalAlignment.NONE : a_Element.vertikalAlignment;
      foreach (CPDFBaseTextElement def in a_Defaults)
      {
        if (def == null)
          continue;
        if (font == null)
          font = def.font;
        horizontal = firstSet(horizontal, def.horizontalAlignment);
        if (vertikal == TVertikalAlignment.NONE)
          vertikal = def.vertikalAlignment;
      }

      PdfPCell cell = new PdfPCell(new Phrase(cleanText(a_Element == null ? null : a_Element.text), makeFont(font, a_bRed)));
      cell.Colspan = Math.Max(1, a_nColspan);
      cell.HorizontalAlignment = toITextAlignment(horizontal);
      cell.VerticalAlignment = toITextAlignment(vertikal);
      cell.PaddingBottom = 3f;
      return cell;
    }

    /// <summary>
    /// A cell without border (for information blocks laid out as tables).
    /// </summary>
    public static PdfPCell makePlainCell(CPDFBaseTextElement a_Element, int a_nColspan, params CPDFBaseTextElement[] a_Defaults)
    {
      PdfPCell cell = makeCell(a_Element, a_nColspan, false, a_Defaults);
      cell.Border = Rectangle.NO_BORDER;
      return cell;
    }

    /// <summary>
    /// A label and its value as two borderless cells; a label without value spans both, neither
    /// gives an empty line.
    /// </summary>
    public static void addLabelValue(PdfPTable a_Table, CPDFBaseTextElement a_Label, CPDFBaseTextElement a_Value, params CPDFBaseTextElement[] a_Defaults)
    {
      if (a_Value == null)
      {
        a_Table.AddCell(makePlainCell(a_Label ?? new CPDFBaseTextElement(" "), 2, a_Defaults));
        return;
      }
      a_Table.AddCell(makePlainCell(a_Label, 1, a_Defaults));
      a_Table.AddCell(makePlainCell(a_Value, 1, a_Defaults));
    }

    public static Paragraph makeParagraph(CPDFBaseTextElement a_Element, params CPDFBaseTextElement[] a_Defaults)
    {
      CPDFBaseFont font = a_Element == null ? null : a_Element.font;
      THorizontalAlignment horizontal = a_Element == null ? THorizontalAlignment.NONE : a_Element.horizontalAlignment;
      foreach (CPDFBaseTextElement def in a_Defaults)
      {
        if (def == null)
          continue;
        if (font == null)
          font = def.font;
        horizontal = firstSet(horizontal, def.horizontalAlignment);
      }
      Paragraph paragraph = new Paragraph(cleanText(a_Element == null ? null : a_Element.text), makeFont(font, false));
      paragraph.Alignment = toITextAlignment(horizontal);
      paragraph.SpacingAfter = 4f;
      return paragraph;
    }

    /// <summary>
    /// A table over the whole text width with the columns' relative widths (unset widths count
    /// 1); with a_bHeading the column headings form its first row, repeated on every page.
    /// </summary>
    public static PdfPTable makeTable(IList<CPDFBaseTableColumn> a_Columns, bool a_bHeading, params CPDFBaseTextElement[] a_Defaults)
    {
      float[] widths = new float[Math.Max(1, a_Columns.Count)];
      for (int i = 0; i < widths.Length; i++)
      {
        float width = i < a_Columns.Count ? a_Columns[i].columnWidth : float.NaN;
        widths[i] = (float.IsNaN(width) || width <= 0) ? 1f : width;
      }
      PdfPTable table = new PdfPTable(widths);
      table.WidthPercentage = 100;
      if (a_bHeading && a_Columns.Count > 0)
      {
        foreach (CPDFBaseTableColumn column in a_Columns)
        {
          PdfPCell cell = makeCell(column, 1, false, a_Defaults);
          cell.GrayFill = HEADING_GRAY;
          table.AddCell(cell);
        }
        table.HeaderRows = 1;
      }
      return table;
    }

    /// <summary>
    /// The table of a device list (assignment or data-point list): a line with the title and,
    /// over the check columns (those past a_nInnerColumns), the check label; a line with the
    /// field text and the signature label; then the column headings. These lines repeat on every
    /// page. Null title or field elements leave their line out.
    /// </summary>
    public static PdfPTable makeListTable(IList<CPDFBaseTableColumn> a_Columns, int a_nInnerColumns, CPDFBaseTextElement a_Title,
                                          CPDFBaseTextElement a_Field, CPDFBaseTextElement a_Check, CPDFBaseTextElement a_Subscribe,
                                          params CPDFBaseTextElement[] a_Defaults)
    {
      PdfPTable table = makeTable(a_Columns, false, a_Defaults);
      int nColumns = table.NumberOfColumns;
      int nInner = (a_nInnerColumns > 0 && a_nInnerColumns < nColumns) ? a_nInnerColumns : nColumns;
      int nHeaderRows = 0;
      foreach (CPDFBaseTextElement[] line in new[] { new[] { a_Title, a_Check }, new[] { a_Field, a_Subscribe } })
      {
        if (line[0] == null)
          continue;
        table.AddCell(makeCell(line[0], nInner, false, a_Defaults));
        if (nInner < nColumns)
          table.AddCell(makeCell(line[1], nColumns - nInner, false, a_Defaults));
        nHeaderRows++;
      }
      foreach (CPDFBaseTableColumn column in a_Columns)
      {
        PdfPCell cell = makeCell(column, 1, false, a_Defaults);
        cell.GrayFill = HEADING_GRAY;
        table.AddCell(cell);
      }
      if (a_Columns.Count > 0)
        nHeaderRows++;
      table.HeaderRows = nHeaderRows;
      return table;
    }

    /// <summary>
    /// Adds the row's cells to the table (see makeRowCells).
    /// </summary>
    public static void addRow(PdfPTable a_Table, CPDFBaseTableRow a_Row, IList<CPDFBaseTableColumn> a_Columns, params CPDFBaseTextElement[] a_Defaults)
    {
      foreach (PdfPCell cell in makeRowCells(a_Table.NumberOfColumns, a_Row, a_Columns, a_Defaults))
        a_Table.AddCell(cell);
    }

    /// <summary>
    /// The cells of a row in a table of a_nColumns columns: a row with fewer cells lets its first
    /// cell span the columns it lacks (so the last cells stay under their columns), cells beyond
    /// the columns are left out. A cell takes unset alignments
    /// from its column, then from the row, then from a_Defaults; an unset font from the row, then
    /// from a_Defaults.
    /// </summary>
    public static List<PdfPCell> makeRowCells(int a_nColumns, CPDFBaseTableRow a_Row, IList<CPDFBaseTableColumn> a_Columns, params CPDFBaseTextElement[] a_Defaults)
    {
      List<PdfPCell> result = new List<PdfPCell>();
      List<CPDFBaseTextElement> cells = a_Row.cellList;
      int nUsed = 0;
      for (int i = 0; i < cells.Count && nUsed < a_nColumns; i++)
      {
        int nSpan = (i == 0 && cells.Count < a_nColumns) ? a_nColumns - cells.Count + 1 : 1;
        List<CPDFBaseTextElement> defaults = new List<CPDFBaseTextElement>();
        // the column gives its alignments (its font is that of its heading), the row the font
        if (a_Columns != null && nUsed < a_Columns.Count)
          defaults.Add(new CPDFBaseTextElement(null, null, a_Columns[nUsed].vertikalAlignment, a_Columns[nUsed].horizontalAlignment));
        defaults.Add(a_Row);
        defaults.AddRange(a_Defaults);
        PdfPCell cell = makeCell(cells[i], nSpan, a_Row.markedRed, defaults.ToArray());
        cell.GrayFill = a_Row.grayFill;
        result.Add(cell);
        nUsed += nSpan;
      }
      if (cells.Count == 0)
        result.Add(makeCell(a_Row, a_nColumns, a_Row.markedRed));
      return result;
    }

    /// <summary>
    /// Adds the rows as tables made by a_NewTable; after a row that asks for a page break the
    /// table so far is written and a new page (and table) begins.
    /// </summary>
    public static void addRows(Document a_Doc, Func<PdfPTable> a_NewTable, IEnumerable<CPDFBaseTableRow> a_Rows,
                               IList<CPDFBaseTableColumn> a_Columns, params CPDFBaseTextElement[] a_Defaults)
    {
      PdfPTable table = a_NewTable();
      bool bOpen = true;
      bool bRows = false;
      foreach (CPDFBaseTableRow row in a_Rows)
      {
        bRows = true;
        if (!bOpen)
        {
          a_Doc.NewPage();
          table = a_NewTable();
          bOpen = true;
        }
        addRow(table, row, a_Columns, a_Defaults);
        if (row.pageBreakAfterRow)
        {
          a_Doc.Add(table);
          bOpen = false;
        }
      }
      // a table of header rows only is not drawn: without rows its head is drawn as rows
      if (!bRows)
        table.HeaderRows = 0;
      if (bOpen)
        a_Doc.Add(table);
    }
  }
}
