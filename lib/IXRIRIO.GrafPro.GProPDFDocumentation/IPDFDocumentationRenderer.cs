/*
 * Contract for writing a filled project documentation to the named file.
 */
namespace IXRIRIO.GrafPro.GProPDFDocumentation
{
  public interface IPDFDocumentationRenderer
  {
    void render(string a_strFilename, CPDFDocumentationDocument a_Document);
  }
}
