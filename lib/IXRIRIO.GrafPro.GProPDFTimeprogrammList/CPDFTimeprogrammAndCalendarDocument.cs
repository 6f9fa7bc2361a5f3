/*
 * Bundles the header, footer, time programme tables and calendar tables of one PDF and hands them
 * to its renderer. The renderer draws all time programmes before all calendars.
 */
using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFTimeprogrammList
{
  /// <summary>
  /// The list of a project's time programmes and calendars: one table each.
  /// </summary>
  public class CPDFTimeprogrammAndCalendarDocument
  {
    public virtual CPDFBaseDocumentHeader header { get; set; }
    public virtual CPDFBaseDocumentFooter footer { get; set; }
    public virtual List<CPDFTimeprogrammTable> timeprogrammTables { get; set; }
    public virtual List<CPDFCalendarTable> calendarTables { get; set; }
    public virtual IPDFTimeprogrammRenderer renderer { get; set; }

    public CPDFTimeprogrammAndCalendarDocument(CPDFBaseDocumentHeader a_Header, CPDFBaseDocumentFooter a_Footer,
                                               List<CPDFTimeprogrammTable> a_TimeprogrammTables, List<CPDFCalendarTable> a_CalendarTables,
                                               IPDFTimeprogrammRenderer a_Renderer)
    {
      header = a_Header;
      footer = a_Footer;
      // Null lists become empty ones so the renderer can loop over and count both; the setters
      // still accept null later.
      timeprogrammTables = a_TimeprogrammTables ?? new List<CPDFTimeprogrammTable>();
      calendarTables = a_CalendarTables ?? new List<CPDFCalendarTable>();
      renderer = a_Renderer;
    }

    public virtual void renderDocument(string a_strFilename)
    {
      // Throws NullReferenceException if renderer is null.
      renderer.renderDocument(a_strFilename, this);
    }
  }
}
