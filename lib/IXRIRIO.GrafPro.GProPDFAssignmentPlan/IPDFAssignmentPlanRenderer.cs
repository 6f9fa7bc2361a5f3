/*
 * Writes a collection of assignment plans to the named file.
 */
namespace IXRIRIO.GrafPro.GProPDFAssignmentPlan
{
  public interface IPDFAssignmentPlanRenderer
  {
    void renderDocument(string a_strFilename, CPDFMultiAssigmentPlanDocument a_Document);
  }
}
