/*
 * Contract for writing a filled reference list document to the named file.
 */
namespace IXRIRIO.GrafPro.GProPDFBACnetReferenceList
{
  public interface IPDFBACnetReferenceListRenderer
  {
    void renderDocument(string a_strFilename, CPDFBACnetReferenceListDocument a_Document);
  }
}
