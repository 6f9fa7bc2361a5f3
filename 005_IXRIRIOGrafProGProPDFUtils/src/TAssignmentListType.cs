/*
 * Picks none or a device, station or project list with a fixed or variable path.
 */
namespace IXRIRIO.GrafPro.GProPDFUtils
{
	public enum TAssignmentListType
	{
		none,
		deviceListFixPath,
		deviceListVariablePath,
		stationListFixPath,
		stationLIstVariablePath,
		projectListFixPath,
		projectListVariablePath
	}
}
