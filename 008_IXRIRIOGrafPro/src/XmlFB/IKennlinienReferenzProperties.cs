/*
 * Read-only reference data: a number, KlRefXAchse and a KlDef string.
 */
using IXRIRIO.GrafPro.BACnet;

namespace IXRIRIO.GrafPro.XmlFB
{
    public interface IKennlinienReferenzProperties
    {
        int Nr { get; }

        int KlRefXAchse { get; }

        string KlDef { get; }
    }

}
