/*
 * Collects everything the project documentation shows and hands it to a renderer. That is the
 * project information page, any number of station pages, and two flat lists of tree lines for the
 * process tree and the hardware tree. Tree lines are drawn in the order they are added, each
 * indented by its own depth, so a caller must add a parent before its children. The constructor
 * derives the base text element and the footer from the same text, font and alignments, and starts
 * with an empty header.
 */
using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFDocumentation
{
  /// <summary>
  /// The project documentation: the project's information page, one information page per
  /// automation station, the process tree and the hardware tree (landscape pages when
  /// rotateDocument is set).
  /// </summary>
  public class CPDFDocumentationDocument
  {
    public virtual bool rotateDocument { get; set; }
    public virtual CPDFBaseDocumentHeader documentHeader { get; set; }
    public virtual CPDFBaseDocumentFooter documentFooter { get; set; }
    public virtual CPDFBaseTextElement baseElement { get; set; }
    public virtual CPDFDocumentationProjectInformation projectInformation { get; set; } = new CPDFDocumentationProjectInformation();
    public virtual List<CPDFDocumentationProjectInformation> stationInformation { get; } = new List<CPDFDocumentationProjectInformation>();
    /// <summary>
    /// When this is left null, the tree's page is drawn without a heading.
    /// </summary>
    public virtual CPDFBaseTextElement processTreeHeader { get; set; }
    public virtual CPDFBaseTextElement hardwareTreeHeader { get; set; }
    public virtual List<CPDFDocumentationTreeItem> processTree { get; } = new List<CPDFDocumentationTreeItem>();
    public virtual List<CPDFDocumentationTreeItem> hardwareTree { get; } = new List<CPDFDocumentationTreeItem>();
    public virtual IPDFDocumentationRenderer renderer { get; set; }

    public CPDFDocumentationDocument(string a_strBaseText, CPDFBaseFont a_BaseFont, THorizontalAlignment a_BaseHorizontalAlignment,
                                     TVertikalAlignment a_BaseVertikalAlignment, IPDFDocumentationRenderer a_Renderer)
    {
      baseElement = new CPDFBaseTextElement(a_strBaseText, a_BaseFont, a_BaseVertikalAlignment, a_BaseHorizontalAlignment);
      documentHeader = new CPDFBaseDocumentHeader();
      documentFooter = new CPDFBaseDocumentFooter(a_strBaseText, a_BaseFont, a_BaseHorizontalAlignment, a_BaseVertikalAlignment);
      renderer = a_Renderer;
    }

    /// <summary>
    /// Appends a line to the process or hardware tree (none for null).
    /// </summary>
    public virtual void addTreeItem(TTreeItemType a_Type, CPDFDocumentationTreeItem a_Item)
    {
      // Null items are dropped, and every type other than processModel goes to the hardware tree.
      if (a_Item == null)
        return;
      if (a_Type == TTreeItemType.processModel)
        processTree.Add(a_Item);
      else
        hardwareTree.Add(a_Item);
    }

    public virtual void render(string a_strFilename)
    {
      renderer.render(a_strFilename, this);
    }
  }
}
