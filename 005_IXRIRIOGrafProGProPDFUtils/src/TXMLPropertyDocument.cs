/*
 * Names ten document kinds, from assignment lists to BACnet object property lists; being internal,
 * it is usable only inside this assembly.
 */
using System.Collections.Generic;

namespace IXRIRIO.GrafPro.GProPDFUtils
{
	internal enum TXMLPropertyDocument
	{
		assignmentList,
		documentation,
		List,
		assignmentPlan,
		timeprogrammAndCalendarList,
		parameterAquisitionList,
		modbusDPList,
		BACnetReferenceList,
		BACnetObjectList,
		BACnetObjectPropertyList
	}
}
