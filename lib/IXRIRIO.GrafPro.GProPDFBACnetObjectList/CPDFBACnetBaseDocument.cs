using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFBACnetObjectList
{
  /// <summary>
  /// What the BACnet list documents (object, property and reference lists) share: page header
  /// and footer, company and title lines, and the base element whose settings their texts take
  /// when they leave them unset (the font size is that of the base font).
  /// </summary>
  public abstract class CPDFBACnetBaseDocument
  {
    public virtual CPDFBaseDocumentHeader documentHeader { get; set; }
    public virtual CPDFBaseDocumentFooter documentFooter { get; set; }
    public virtual CPDFBaseTextElement company { get; set; }
    public virtual CPDFBaseTextElement documentTitle { get; set; }
    public virtual CPDFBaseTextElement baseElement { get; set; }

    protected CPDFBACnetBaseDocument(string a_strBaseText, CPDFBaseFont a_BaseFont, float a_fBaseFontSize,
                                     THorizontalAlignment a_BaseHorizontalAlignment, TVertikalAlignment a_BaseVertikalAlignment)
    {
      baseElement = new CPDFBaseTextElement(a_strBaseText, a_BaseFont, a_BaseVertikalAlignment, a_BaseHorizontalAlignment);
      documentHeader = new CPDFBaseDocumentHeader();
      documentFooter = new CPDFBaseDocumentFooter(a_strBaseText, a_BaseFont, a_BaseHorizontalAlignment, a_BaseVertikalAlignment);
    }
  }
}
