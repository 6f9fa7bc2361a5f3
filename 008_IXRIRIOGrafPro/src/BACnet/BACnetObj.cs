using IXRIRIO.GrafPro;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.GrafPro.Interface;
using IXRIRIO.GrafPro.BACnet;
using System.ComponentModel;
using IXRIRIO.GrafPro.Bibliothek;

namespace IXRIRIO.GrafPro.BACnet
{
    /// <summary>
    /// The numbers carry meaning, not just the names. 0 to 19 follow the BACnet object-type
    /// numbering, 400 and above are local extensions in the range BACnet leaves to vendors, and ALL
    /// and NONE sit at the top of the 10-bit type field. Do not renumber; declaration order does
    /// not matter.
    /// </summary>
    public enum BACnet_Object_Type
    {
        /// <summary>
        /// Value Typen
        /// </summary>
        ANALOG_VALUE = 2,
        BINARY_VALUE = 5,
        MULTISTATE_VALUE = 19,
        /// <summary>
        /// Input Typen
        /// </summary>
        ANALOG_INPUT = 0,
        ANALOG_OUTPUT = 1,
        BINARY_INPUT = 3,
        BINARY_OUTPUT = 4,
        MULTISTATE_INPUT = 13,
        MULTISTATE_OUTPUT = 14,
        /// <summary>
        /// Zeitprogramm
        /// </summary>
        CALENDAR = 6,
        /// <summary>
        /// Erweiterte IXRIRIO BACnet Typen
        /// </summary>
        ANALOG_LIST = 400,
        BINARY_LIST = 401,
        MULTISTATE_LIST = 402,
        /// <summary>
        /// Masterzählwerte
        /// </summary>
        DIGITAL_VALUE = 403,
        /// <summary>
        /// external Value list
        /// </summary>
        DIGITAL_LIST = 404,
        IXRIRIO_ANALOG_T = 420,
        IXRIRIO_BINARY_T = 421,
        /// <summary>
        /// BIT-Wert
        /// </summary>
        IXRIRIO_REF_BINARY_T = 430,
        /// <summary>
        /// Alle Typen werden angezeigt
        /// </summary>
        /// <summary>
        /// Objekte der Modbus-Slave-Zuordnung (HwUtils)
        /// </summary>
        OBJECT_LOOP = 12,
        OBJECT_TREND_LOG = 20,
        OBJECT_STRING_VALUE = 40,
        OBJECT_OFF_DELAY = 409,
        SCHEDULE = 17,
        OBJECT_LGLOOP = 405,
        OBJECT_MINIPID = 406,
        OBJECT_MLGLOOP = 407,
        SCHEDULE_COMMAND = 408,
        LISTMEAN = 410,
        LISTMAX = 411,
        LISTMIN = 412,
        DESC = 413,
        OBJECT_INVALID = 1021,
        ALL = 1022,
        /// <summary>
        /// Gibt es nicht
        /// </summary>
        NONE = 1023
    }
    /// <summary>
    /// INACTIVE and ACTIVE take 0 and 1 from their order, so inserting a member before them changes
    /// both. NONE uses the same 1023 as BACnet_Object_Type.NONE.
    /// </summary>
    public enum BACnetBinaryPV
    {
        INACTIVE,
        ACTIVE,
        NONE = 1023
    }

    /// <summary>
    /// Interface-Definition fuer <see cref="IBACnet_Object"/>
    /// 
    /// </summary>
    public interface IBACnet_Object : IRoleDP
    {
        /// <summary>
        /// Object Identifier
        /// </summary>
        uint Object_Identifier { get; }
        /// <summary>
        /// Object Name
        /// </summary>
        string Object_Name { get; set; }

        /// <summary>
        /// BACnet Objektyp
        /// </summary>
        BACnet_Object_Type Object_Type { get; }
        /// <summary>
        /// Object Description
        /// </summary>
        string Object_Description { get; set;}
        /// <summary>
        /// Holt einen definierten Kommentar oder Override-Text aus dem internen Kommentarobjekt.
        /// </summary>
        /// <param name="strTyp">Typ des Kommentars</param>
        object Get_ObjectText(string strTyp);
        /// <summary>
        /// Setzt einen definierten Kommentar (bzw. Eintrag) im internen Kommentarobjekt.
        /// </summary>
        /// <param name="strTyp">Typ des Kommentars</param>
        /// <param name="strLang">Sprache, für die der Text gültig sein soll.</param>
        /// <param name="strText">Der Kommentar selbst.</param>
        bool Set_ObjectText(string strTyp, string strLang, string strText);

        /// <summary>
        /// Overload taking a ready text item instead of type, language and text.
        /// </summary>
        bool Set_ObjectText(object oTextItem);

        // Object Present Value
        object Present_Value { get; set; }
        string Present_Value_Changed { get; set; }
        /// <summary>
        /// Objekteigenschaft (Attribute) im Ixririo Format
        /// </summary>
        string Properties { get; set; }
        /// <summary>
        /// Read/Write Zugriff
        /// </summary>
        bool RW { get; }
        /// <summary>
        /// BACnet Zugriffstyp I/O/M
        /// </summary>
        char MyTyp { get; }                     // I/O/M/
        /// <summary>
        /// BACnet Object-ID
        /// </summary>
        uint IdBACnet { get; set; }
        /// <summary>
        /// Original Objekt im BACnet Node
        /// </summary>
        object BACnetObj { get; set; }

        /// <summary>
        /// Objektkopie f.d. Editor
        /// </summary>
        IBACnet_Object CreateWorkingCopy();

        /// <summary>
        ///  Anzahl der Verbindungen, welche von diesem BACnet Objekt ausgehen
        /// </summary>
        int CountVerbindungen();

        /// <summary>
        /// Fügt die Eigenschaften ggf mit XML-Data 
        /// </summary>
        bool MergeProperties(BacNetObjProperty prop, System.Collections.BitArray setMoreProp = null);
        /// <summary>
        /// Flag ob es sich um BACnet Kommunikation handelt
        /// </summary>
        bool IsBACnet
        {
            get;
        }
        /// <summary>
        /// Get-only, like IsBACnet; implementers expose no way to change either flag here.
        /// </summary>
        bool IsModbusSlave
        {
            get;
        }
        
    }
    /// <summary>
    /// Interface-Definition fuer Kommentar- bzw. Textelemente
    /// </summary>
    public interface IBACnet_Object_MultiLanguage
    {
        string Kommentar { get; }
        string Text { get; }
    }




   /// <summary>
    /// Interface-Definition fuer Admin-Dialog SBDE
    /// </summary>
    public interface IAdmin_Object 
    {
        /// <summary>
        /// Admin counterpart of IBACnet_Object with differences: Object_Name is read-only here and
        /// MyTyp is a string, not a char.
        /// </summary>
        uint Object_Identifier { get; }
        string Object_Name { get; } 

        string Object_Description { get; set;}
        object Get_ObjectText(string strTyp);
        bool Set_ObjectText(string strTyp, string strLang, string strText);
        bool Set_ObjectText(object oTextItem);
        /// <summary>
        /// Objektion-Eigenschaft im Ixririo Format
        /// </summary>
        string Properties { get; set; }

        string MyTyp { get; }                     // I/O/M/
        uiUnion RefTmpLnk
        {
            get;
            set;
        }
        string BauPlan
        {
            get;
            set;
        }
        /// <summary>
        /// Returns an IAdmin_Object, so the working copy stays within this interface.
        /// </summary>
        IAdmin_Object CreateWorkingCopy();
    }



}
