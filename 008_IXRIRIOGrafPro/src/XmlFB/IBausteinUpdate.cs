/*
 * Declares a single update method that takes any object and returns bool.
 */
using IXRIRIO.E33_Utils.GrafPro.Interface;

namespace IXRIRIO.GrafPro.XmlFB
{
    public interface IBausteinUpdate
    {
        bool BausteinUpdate(object obj);
    }
}
