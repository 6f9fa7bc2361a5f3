// Stand-in for GProWpfCtrlLib, written for this project: the stations whose process view is activated.

namespace GProWpfCtrlLib
{
    /// <summary>
    /// The editor of the stations that get the process view. The code uses only its item type.
    /// </summary>
    public class CtrlEditActivatedStationProzessview
    {
        /// <summary>
        /// One station (central device) and whether its process view is activated.
        /// </summary>
        public class CpuItem
        {
            public CpuItem(uint station, bool activated)
            {
                Station = station;
                Activated = activated;
            }

            public uint Station { get; set; }
            public bool Activated { get; set; }
        }
    }
}
