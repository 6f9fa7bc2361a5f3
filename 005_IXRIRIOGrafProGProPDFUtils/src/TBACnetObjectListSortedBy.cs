/*
 * Chooses whether a BACnet object list is ordered by device or by station.
 */
namespace IXRIRIO.GrafPro.GProPDFUtils
{
	public enum TBACnetObjectListSortedBy
	{
		device,
		station
	}
}
