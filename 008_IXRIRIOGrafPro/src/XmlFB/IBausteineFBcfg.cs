using System.Collections.Generic;

namespace IXRIRIO.GrafPro.XmlFB
{
    /// <summary>
    /// Text is the only settable property; all others are read-only.
    /// </summary>
    public interface IBausteineFBcfg
    {
        string Text { get; set; }
        int ID { get; }
        string Kommentar { get; }
        string Kategorie { get; }
        string SymbLangStr { get; }
        string Icon { get; }
        string DokuFile { get; }
        string BACnetObjectTyp { get; }
        int UserLevel { get; }
        uint UseFBProperty
        {
            get;
        }
        string CenterColor
        {
            get;
        }
        string FringeColor
        {
            get;
        }
        float CenterRatio
        {
            get;
        }
        XML_Input Input(int iNr);
        /// <summary>
        /// Ports can be fetched one by one by number or as filtered arrays. CreateEAList takes no
        /// filter.
        /// </summary>
        IPortProperties[] CreateInputList(XmlBausteinPortFilter myFilter);
        XML_Output Output(int iNr);
        IPortProperties[] CreateOutputList(XmlBausteinPortFilter myFilter);
        IPortProperties[] CreateEAList();
        int UpdateXMLData(object xmlData);

        string GetCfgEA_Uses();
        /// <summary>
        /// Setter half of GetCfgEA_Uses for the same string. It returns nothing, so it reports no
        /// result.
        /// </summary>
        void SetCfgEA_Uses(string strUses);
        /// <summary>
        /// Liefert eine Liste von Kennlinien Referenzen, welche von der
        /// verhindungsstruktur vorhanden sind.
        /// <para>Die <see cref="KeyValuePair{TKey, TValue}.Key"/> beinhaltet
        /// die Referenz-Nummer, die <see cref="KeyValuePair{TKey, TValue}.Value"/>
        /// beinhaltet die XML-Objekt Nummer.</para>
        /// </summary>
        /// <returns>Liste von Kennlinien Referenzen</returns>
        List<KeyValuePair<int, int>> GetListKlReferenzen();

        /// <summary>
        /// Liefert eine Liste von allen beschreibbare KL-Referenzen im FB wobei
        /// die Nummer dieser Referenz der Schlüssel zur Liste ist. Die Liste selbst
        /// enthält die verfügbaren bzw. zu bildenden KL-Referenez-Definitionen.
        /// </summary>
        Dictionary<int, List<string>> GetListKlReferenzenEx();
    }

    /// <summary>
    /// Definiert die unterschiedlichen BausteinPortFilter die vorkommen können.
    /// </summary>
    public enum XmlBausteinPortFilter
    {
        /// <summary>
        /// alle Porttypen
        /// </summary>
        ALL,
        /// <summary>
        /// nur innenliegende Porttypen
        /// </summary>
        INTERN,
        /// <summary>
        /// nur aussenliegende Porttypen
        /// </summary>
        EXTERN,
        /// <summary>
        /// nur notwendige Porttypen
        /// </summary>
        REQUIRED,
        /// <summary>
        /// Values are implicit, from ALL = 0 up to BACNET_LINKED_WITHOUT_WERT_AND_AUTODP = 8.
        /// Inserting a member shifts every later number.
        /// </summary>
        BACNET_LINKED,
        BACNET_AUTODP,
        GP_AUTODP,
        AUTODP,
        BACNET_LINKED_WITHOUT_WERT_AND_AUTODP
    }
}
