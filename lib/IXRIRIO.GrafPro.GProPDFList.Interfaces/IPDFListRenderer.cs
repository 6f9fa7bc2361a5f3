/*
 * Contract for writing a filled list document to the named file.
 */
namespace IXRIRIO.GrafPro.GProPDFList.Interfaces
{
  public interface IPDFListRenderer
  {
    void renderDocument(string a_strFilename, CPDFListDocument a_Document);
  }
}
