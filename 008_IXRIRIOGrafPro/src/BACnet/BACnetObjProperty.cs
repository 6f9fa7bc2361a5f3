using System;

namespace IXRIRIO.GrafPro.BACnet
{
    /// <summary>
    /// Internes Objekt für eine Grafpro-Bibliotheks BACNet Eigenschaft
    /// </summary>
    [Serializable]
    public class BacNetObjProperty:ICloneable
    {

    #region types

            /// <summary>
            /// Marks a port as Signal or Parameter. The constructors that take no ident set None.
            /// </summary>
            public enum Ident
            {
                /// <summary>
                /// Identifikation nicht bekannt
                /// </summary>
                None,
                /// <summary>
                /// Signal (BACEIN_SRC/BACDIM_SRC)
                /// </summary>
                Signal,
                /// <summary>
                /// Parameter (BACWERT)
                /// </summary>
                Parameter
            }
    #endregion
    #region Felder
            /// <summary>
            /// BACNET Typ des Objects
            /// </summary>
            private BACnet_Object_Type m_Typ;
            // BAC_IXRIRIO_EIGENSCHAFTEN zusätzliche Eigenschaften die in der Eigenschaft 
            // berücksichtigt werden können
            /// <summary>
            /// Erweiterter Typ (Signal/Parameter)
            /// </summary>
            private Ident m_ident;
            /// <summary>
            /// Eigenschaftsstring
            /// </summary>
            private string m_strEigenschaften;
    #endregion
    #region Konstruktoren
            /// <summary>
            /// Kopierkonstruktor
            /// </summary>
            private BacNetObjProperty(BacNetObjProperty val)
            {
                // A field-by-field copy is complete: the enums are value types and strings are
                // immutable, so the clone shares no mutable state.
                m_Typ = val.m_Typ;
                m_ident = val.m_ident;
                m_strEigenschaften = val.m_strEigenschaften;
            }
            /// <summary>
            /// Neues BacNetObjProperty Objekt
            /// </summary>
            public BacNetObjProperty()
            {
                // Defaults: type NONE, ident None, and an empty property string rather than null.
                m_Typ = BACnet_Object_Type.NONE;
                m_ident = Ident.None;
                m_strEigenschaften = "";
            }
            /// <summary>
            /// Neues BacNetObjProperty Objekt
            /// </summary>
            /// <param name="typ">Typ des BACNET Object</param>
            /// <param name="ident">Identifikation</param>
            /// <param name="strEigenschaften">Eigenschaften</param>
            public BacNetObjProperty(BACnet_Object_Type typ,Ident ident ,string strEigenschaften)
            {
                m_Typ = typ;
                m_ident = ident;
                // strEigenschaften is stored as passed; null is not replaced by "".
                m_strEigenschaften = strEigenschaften;
            }
            /// <summary>
            /// Neues BacNetObjProperty Objekt
            /// </summary>
            /// <param name="typ">Typ des BACNET Object</param>
            /// <param name="ident">Identifikation</param>
            public BacNetObjProperty(BACnet_Object_Type typ, Ident ident)
            {
                m_Typ = typ;
                m_ident = ident;
                m_strEigenschaften = "";
            }
            /// <summary>
            /// Neues BacNetObjProperty Objekt
            /// </summary>
            /// <param name="typ">Typ des BACNET Object</param>
            public BacNetObjProperty(BACnet_Object_Type typ)
            {
                m_Typ = typ;
                m_ident = Ident.None;
                m_strEigenschaften = "";
            }
    #endregion
    #region ICloneable Members
            /// <summary>
            /// Kopie eines vorhandenen Objektes erzeugen lassen.
            /// (ICloneable)
            /// </summary>
            public object Clone()
            {
                // Returns object, as ICloneable requires, so callers must cast to
                // BacNetObjProperty.
                return new BacNetObjProperty(this);
            }
            #endregion
    #region Eigenschaften
            /// <summary>
            /// BACNET Typ
            /// </summary>
            public BACnet_Object_Type Typ
            {
                get { return m_Typ; }
            }
            /// <summary>
            /// Erweiterter Typ (Nutz/Parametereingang)
            /// </summary>
            public Ident ExtTyp
            {
                get { return m_ident; }
            }
            /// <summary>
            /// Bac_Ixririo Eigenschaften
            /// </summary>
            public string Eigenschaften
            {
                get { return m_strEigenschaften; }
                // Eigenschaften is the only member that can change after construction. Typ and
                // ExtTyp stay fixed.
                set { m_strEigenschaften = value; }
            }
            #endregion
    }
}
