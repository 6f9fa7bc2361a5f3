/*
 * Orders export data points by station, then by m_prio, then alphabetically by name; both
 * comparers apply the same rule to different element types.
 */
using System;
using System.Collections.Generic;

namespace IXRIRIO.GrafPro.HwUtils
{
	//****************************************
	// Vergleich
	//****************************************
	public class CompareDpkt_StatName : IComparer<ExportDpkt>
	{
		int IComparer<ExportDpkt>.Compare(ExportDpkt x, ExportDpkt y)
		{
			if(x.Station < y.Station) 	return -1;
			if(x.Station > y.Station) 	return  1;
			if(x.m_prio < y.m_prio) 	return -1;
			if(x.m_prio > y.m_prio) 	return  1;
			return x.Name.CompareTo(y.Name);	// alphabetisch
		}
	}
	
	public class CompareDpktBAC_StatName : IComparer<ExportDpktBAC>
	{
		int IComparer<ExportDpktBAC>.Compare(ExportDpktBAC x, ExportDpktBAC y)
		{
			// Station here is the ExportDpktBAC version, so BAC items are grouped by their BACnet
			// object's LastUsingInStation.
			if(x.Station < y.Station) 	return -1;
			if(x.Station > y.Station) 	return  1;
			if(x.m_prio < y.m_prio) 	return -1;
			if(x.m_prio > y.m_prio) 	return  1;
			return x.Name.CompareTo(y.Name);	// alphabetisch
		}
	}
}
