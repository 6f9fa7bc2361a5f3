/*
 * Gives a signal type's short and long text, and its BACnet properties for each object type.
 */
using IXRIRIO.GrafPro.BACnet;

namespace IXRIRIO.GrafPro.XmlFB
{
    public interface ISignalTypProperties
    {
        string GetShortString();
        string GetLongString();
        BacNetObjProperty GetBacNetObjProperties(BACnet_Object_Type searchTyp, bool bUseKompatiblenTyp = false);
    }
}
