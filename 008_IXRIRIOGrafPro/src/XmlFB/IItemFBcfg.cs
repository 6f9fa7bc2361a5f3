/*
 * A read-only view of an item's display and catalog data, where only the ISaDataUpdate hook can be
 * replaced.
 */
using IXRIRIO.GrafPro.Bibliothek;

namespace IXRIRIO.GrafPro.XmlFB
{
    public interface IItemFBcfg
    {
        ISaDataUpdate IFDataUpdate { get; set; }
        string Text { get; }
        int ID { get; }
        string Kommentar { get; }
        string Kategorie { get; }
        string SymbLangStr { get; }
        string Icon { get; }
        string DokuFile { get; }
        int LfdNr { get; }
    }

}
