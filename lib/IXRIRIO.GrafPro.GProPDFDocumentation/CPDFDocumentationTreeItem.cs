/*
 * Holds the data of one documentation tree line. The five-argument constructor stores its depth,
 * symbol, link, headline and comment, and the longer constructor runs it first and then fills the
 * counts list.
 */
using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFDocumentation
{
  /// <summary>
  /// One line of the process or hardware tree: its depth (indent), symbol, headline, comment and
  /// link (e.g. the station of an automation station); an automation station also carries its
  /// counts (devices, channels, Modbus points). Null elements are not drawn.
  /// </summary>
  public class CPDFDocumentationTreeItem
  {
    public virtual int tabulator { get; set; }
    public virtual TTreeItemIcon icon { get; set; }
    public virtual CPDFBaseTextElement link { get; set; }
    public virtual CPDFBaseTextElement headline { get; set; }
    public virtual CPDFBaseTextElement comment { get; set; }
    /// <summary>
    /// The property has no setter, but the list itself can still be changed. It stays empty unless
    /// the count constructor is used.
    /// </summary>
    public virtual List<CPDFBaseTextElement> counts { get; } = new List<CPDFBaseTextElement>();

    public CPDFDocumentationTreeItem(int a_nTabulator, TTreeItemIcon a_Icon, CPDFBaseTextElement a_Link,
                                     CPDFBaseTextElement a_Headline, CPDFBaseTextElement a_Comment)
    {
      tabulator = a_nTabulator;
      icon = a_Icon;
      link = a_Link;
      headline = a_Headline;
      comment = a_Comment;
    }

    public CPDFDocumentationTreeItem(int a_nTabulator, TTreeItemIcon a_Icon, CPDFBaseTextElement a_Link,
                                     CPDFBaseTextElement a_Headline, CPDFBaseTextElement a_Comment,
                                     CPDFBaseTextElement a_CountTotal, CPDFBaseTextElement a_CountCPU, CPDFBaseTextElement a_CountAI,
                                     CPDFBaseTextElement a_CountDI, CPDFBaseTextElement a_CountAO, CPDFBaseTextElement a_CountDO,
                                     CPDFBaseTextElement a_CountAB, CPDFBaseTextElement a_CountModbus, CPDFBaseTextElement a_CountFree,
                                     CPDFBaseTextElement a_NumCI, CPDFBaseTextElement a_NumDI, CPDFBaseTextElement a_NumDO,
                                     CPDFBaseTextElement a_NumAO, CPDFBaseTextElement a_Modbus)
      : this(a_nTabulator, a_Icon, a_Link, a_Headline, a_Comment)
    {
      // Appends all fourteen elements in parameter order, nulls included, so each value sits at a
      // fixed index: 0 is the total count, 2 the AI count and 13 the Modbus element.
      counts.AddRange(new[] { a_CountTotal, a_CountCPU, a_CountAI, a_CountDI, a_CountAO, a_CountDO, a_CountAB, a_CountModbus,
                              a_CountFree, a_NumCI, a_NumDI, a_NumDO, a_NumAO, a_Modbus });
    }
  }
}
