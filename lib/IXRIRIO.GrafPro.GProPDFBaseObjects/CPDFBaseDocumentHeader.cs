namespace IXRIRIO.GrafPro.GProPDFBaseObjects
{
  /// <summary>
  /// The page header of a document: the logo image file drawn at the top of every page (no logo
  /// when the file does not exist).
  /// </summary>
  public class CPDFBaseDocumentHeader
  {
    public virtual string logoPath { get; set; }

    public CPDFBaseDocumentHeader()
    {
    }

    public CPDFBaseDocumentHeader(string a_strLogoPath)
    {
      logoPath = a_strLogoPath;
    }
  }
}
