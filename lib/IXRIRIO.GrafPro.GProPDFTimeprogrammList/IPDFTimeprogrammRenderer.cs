/*
 * Contract for writing a time programme and calendar document to the named file.
 */
namespace IXRIRIO.GrafPro.GProPDFTimeprogrammList
{
  public interface IPDFTimeprogrammRenderer
  {
    void renderDocument(string a_strFilename, CPDFTimeprogrammAndCalendarDocument a_Document);
  }
}
