using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFAssignmentList.Interfaces;

namespace IXRIRIO.GrafPro.GProPDFAssignmentList
{
  /// <summary>
  /// The assignment lists of one station's devices, written to one file by one renderer.
  /// </summary>
  public class CAssignmentListStationDocument
  {
    public virtual List<CAssignmentListDocument> documentList { get; } = new List<CAssignmentListDocument>();
    public virtual IAssignmentListRenderer renderer { get; set; }

    public CAssignmentListStationDocument(IAssignmentListRenderer a_Renderer)
    {
      renderer = a_Renderer;
    }

    /// <summary>
    /// Adds a device's list (none for null, e.g. a list that could not be made).
    /// </summary>
    public virtual void addDocument(CAssignmentListDocument a_Document)
    {
      if (a_Document == null)
        return;
      a_Document.renderer = renderer;
      documentList.Add(a_Document);
    }

    public virtual void renderDocument(string a_strFilename)
    {
      renderer.renderDocument(a_strFilename, this);
    }
  }
}
