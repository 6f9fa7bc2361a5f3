using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFAssignmentList.Interfaces;

namespace IXRIRIO.GrafPro.GProPDFAssignmentList
{
  /// <summary>
  /// The assignment lists of all stations of a project, written to one file.
  /// </summary>
  public class CAssignmentListDatabaseDocument
  {
    public virtual List<CAssignmentListStationDocument> stationList { get; } = new List<CAssignmentListStationDocument>();
    public virtual IAssignmentListRenderer renderer { get; set; }

    public CAssignmentListDatabaseDocument(IAssignmentListRenderer a_Renderer)
    {
      renderer = a_Renderer;
    }

    /// <summary>
    /// Adds a station (none for null, e.g. a cancelled station).
    /// </summary>
    public virtual void addStation(CAssignmentListStationDocument a_Station)
    {
      if (a_Station == null)
        return;
      a_Station.renderer = renderer;
      stationList.Add(a_Station);
    }

    public virtual void renderDocument(string a_strFilename)
    {
      renderer.renderDocument(a_strFilename, this);
    }
  }
}
