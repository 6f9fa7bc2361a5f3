namespace IXRIRIO.GrafPro.GProPDFAssignmentList.Interfaces
{
  /// <summary>
  /// One renderer serves single device lists, whole stations and whole projects.
  /// </summary>
  public interface IAssignmentListRenderer
  {
    void renderDocument(string a_strFilename, CAssignmentListDocument a_Document);
    void renderDocument(string a_strFilename, CAssignmentListStationDocument a_Document);
    void renderDocument(string a_strFilename, CAssignmentListDatabaseDocument a_Document);
  }
}
