using System;

namespace IXRIRIO.GrafPro.XmlFB
{
    /// <summary>
    /// Interface um die Verwaltung im Verknuepfungsdesigner
    /// unterzubringen und soll als Zwischentabelle dienenm 
    /// die auswelchem die Porteigenschaften in den 
    /// <see cref="IXRIRIO.GrafPro.XmlFB.XML_Input"/>-Porteigenschaften 
    /// und <see cref="IXRIRIO.GrafPro.XmlFB.XML_Output"/>-Porteigenschaften 
    /// eingetragen werden.
    /// </summary>
    public interface IChangePortProperties
    {
        /// <summary>
        /// Die Eigenschaften der Netzeingänge / NA setzen
        /// </summary>
        void SetNewProperties(XmlPortUse valUse, Boolean bAutoPar);
        
    }
}
