/*
 * Read-only parameter data: an untyped connection, a BacNetObjProperty and a port color string.
 */
using IXRIRIO.GrafPro.BACnet;

namespace IXRIRIO.GrafPro.XmlFB
{
    public interface IParameterProperties
    {
        object ParameterConnection { get; }
        BacNetObjProperty BacNetProperties
        {
            get;
        }
        string PortColor
        {
            get;
        }
    }

}
