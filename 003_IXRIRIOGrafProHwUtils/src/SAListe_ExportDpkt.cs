/*
 * Typed lists of export data points that sort by station through the matching comparer. The BACnet
 * variant can also be built from a plain list and offers filtered lists by class.
 */
using System.Collections.Generic;

namespace IXRIRIO.GrafPro.HwUtils
{
    public class ExportDpktListe : List<ExportDpkt>
    {
		public void SortStation()
		{
			// List.Sort is not stable, so items equal in station, m_prio and name may change their
			// relative order.
			Sort(new CompareDpkt_StatName());
		}
    }

    public class ExportDpktBACListe : List<ExportDpktBAC>
    {
		public void SortStation()
		{
			Sort(new CompareDpktBAC_StatName());
		}
		//-------- constructor
        public ExportDpktBACListe()
        { }

        public ExportDpktBACListe(ExportDpktListe src)
        {
            foreach(ExportDpkt e in src)
            {
                // Each element is wrapped in a new ExportDpktBAC that shares its wrapped object
                // and station list but has no BACnet object.
                ExportDpktBAC edBAC = new ExportDpktBAC(e);    // also copy constructor
                this.Add(edBAC);
            }
        }

        /// <summary>
        /// Binary, Multistate and Analog build a new list on every access, holding the same element
        /// references. They use the ExportDpktBAC versions of the checks, so multistate EA items
        /// are left out of Binary.
        /// </summary>
        public ExportDpktBACListe Binary
        {
            get
            {
                ExportDpktBACListe binLis = new ExportDpktBACListe();
                foreach(ExportDpktBAC dp in this)
                {
                    if(dp.IsBinary)
                    {
                        binLis.Add(dp);
                    }
                }
                return binLis;
            }
        }
        public ExportDpktBACListe Multistate
        {
            get
            {
                ExportDpktBACListe binLis = new ExportDpktBACListe();
                foreach (ExportDpktBAC dp in this)
                {
                    if (dp.IsMultistate)
                    {
                        binLis.Add(dp);
                    }
                }
                return binLis;
            }
        }

        public ExportDpktBACListe Analog
        {
            get
            {
                ExportDpktBACListe binLis = new ExportDpktBACListe();
                foreach(ExportDpktBAC dp in this)
                {
                    if(dp.IsAnalog)
                    {
                        binLis.Add(dp);
                    }
                }
                return binLis;
            }
        }
    }
}
