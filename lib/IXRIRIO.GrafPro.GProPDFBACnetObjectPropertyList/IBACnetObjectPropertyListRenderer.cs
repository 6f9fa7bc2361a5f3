/*
 * Contract for writing a filled property list document to the named file.
 */
namespace IXRIRIO.GrafPro.GProPDFBACnetObjectPropertyList
{
  public interface IBACnetObjectPropertyListRenderer
  {
    void renderDocument(string a_strFilename, CBACnetObjectPropertyListTableDocument a_Document);
  }
}
