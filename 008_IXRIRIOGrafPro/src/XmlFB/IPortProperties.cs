/*
 * Read-only description of a block port: its identity, signal type, display color, BACnet source
 * strings and automatic-naming flags.
 */
using IXRIRIO.E33_Utils.GrafPro.Interface;
using IXRIRIO.GrafPro.BACnet;

namespace IXRIRIO.GrafPro.XmlFB
{
    public interface IPortProperties
    {
        string IdentStr { get; }
        int Nr { get; }
        string Bezeichnung { get; }
        XML_TypBacNet SignalTyp { get; }
        ISignalTypProperties SignalTypProperties { get; }
        string NameColor { get; }
        bool Required { get; }
        /// <summary>
        /// Use is the only writable member, so a port's Extern or Intern assignment can change
        /// later; XmlPortUse.Free has the same value as Extern.
        /// </summary>
        XmlPortUse Use { get; set; }
        string BACnetLnkDesc { get; } // Build BACnet-Link-Description  
        string BACWERT { get; }
        string BACEIN_SRC { get; }
        string BACDIM_SRC { get; }
        string BACAUTODP { get; }
        string GPAUTODP { get; }
        /// <summary>
        /// readonly Visible Option
        /// </summary>
        bool IsPortVisible { get; }
        bool AutoPar { get; }
        bool AutoName { get; }
        bool AutoDimText { get; }
        string Rev { get; }
    }
}
