/*
 * Writes a BACnet object list document to the named file.
 */
namespace IXRIRIO.GrafPro.GProPDFBACnetObjectList
{
  public interface IPDFBACnetObjectListRenderer
  {
    void renderDocument(string a_strFilename, CPDFBACnetObjectListDocument a_Document);
  }
}
