/*
 * Picks a Modbus DP list kind, with the same members in the same order as TAssignmentListType.
 */
namespace IXRIRIO.GrafPro.GProPDFUtils
{
	public enum TModbusDPListType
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
