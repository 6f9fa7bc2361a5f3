using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils;


namespace IXRIRIO.GrafPro.BACnet
{
    /// <summary>
    /// ###################################################################################
    ///     Alle Var Eigenschaften
    /// ###################################################################################
    /// </summary>
    public class XML_BACnet
    {
        #region BACnet Object
        /// <summary>
        /// Const for Identifier of BACnet Object
        /// </summary>
        public const string const_ObjectIdentifier = "Object_Identifier";

        /// <summary>
        /// Const for Name of BACnet Object
        /// </summary>
        public const string const_ObjectName = "Object_Name";

        /// <summary>
        /// Const for Type of BACnet Object
        /// </summary>
        public const string const_Object_Type = "Object_Type";

        /// <summary>
        /// Const for Description of BACnet Object
        /// </summary>
        public const string const_Object_Description = "Object_Description";

        /// <summary>
        /// Const for Present Value of BACnet Object
        /// </summary>
        public const string const_Present_Value = "Present_Value";

        /// <summary>
        /// Const for default value of BACnet Object
        /// </summary>
        public const string const_Default_Value = "Default";

        /// <summary>
        /// Const for default texts of BACnet Object
        /// </summary>
        public const string const_DefaultText_Value = "DefaultText";

        /// <summary>
        /// Const for default comments of BACnet Object
        /// </summary>
        public const string const_DefaultKommentar_Value = "DefaultKommentar";

        /// <summary>
        /// Const for description of BACnet Object in Parameter Line
        /// </summary>
        public const string const_Beschreibung_Value = "Beschreibung";

        /// <summary>
        /// Const for description of BACnet Object in tables (Parameter Line Lists)
        /// </summary>
        public const string const_Beschreibung_Lst_Value = "Beschreibung_Lst";

        /// <summary>
        /// The function parses the object type of a String
        /// </summary>
        /// <param name="strVal">The string holding the object type</param>
        /// <returns> enum BACnet_Object_Type showing which type the string hold</returns>
        public static BACnet_Object_Type ParseObjectType(string strVal)
        {
            // Accepts either the numeric code or the enum name. Matching is case-sensitive and
            // throws on null; anything unknown maps to NONE.
            strVal = strVal.Trim();

            switch (strVal)
            {
                case("2"):
                case("ANALOG_VALUE"):
                {
                    return (BACnet_Object_Type.ANALOG_VALUE);
                }
                case ("5"):
                case("BINARY_VALUE"):
                {
                    return BACnet_Object_Type.BINARY_VALUE;
                }
                case ("19"):
                case("MULTISTATE_VALUE"):
                {
                    return BACnet_Object_Type.MULTISTATE_VALUE;
                }
                case ("400"):
                case("ANALOG_LIST"):
                {
                    return BACnet_Object_Type.ANALOG_LIST;
                }
                case ("401"):
                case("BINARY_LIST"):
                {
                    return BACnet_Object_Type.BINARY_LIST;
                }
                case ("402"):
                case("MULTISTATE_LIST"):
                {
                    return BACnet_Object_Type.MULTISTATE_LIST;
                }
                case ("403"):
                case("DIGITAL_VALUE"):
                {
                    return BACnet_Object_Type.DIGITAL_VALUE;
                }
                case ("404"):
                case("DIGITAL_LIST"):
                {
                    return BACnet_Object_Type.DIGITAL_LIST;
                }
                case ("420"):
                case("IXRIRIO_ANALOG_T"):
                {
                    return BACnet_Object_Type.IXRIRIO_ANALOG_T;
                }
                case ("421"):
                case("IXRIRIO_BINARY_T"):
                {
                    return BACnet_Object_Type.IXRIRIO_BINARY_T;
                }
                case ("430"):
                case("IXRIRIO_REF_BINARY_T"):
                {
                    return BACnet_Object_Type.IXRIRIO_REF_BINARY_T;
                }
            }
            return (BACnet_Object_Type.NONE);
        }

        /// <summary>
        /// This function parses a BACnet type to a String
        /// </summary>
        /// <param name="type">The enum type of the field</param>
        /// <returns>The string to this type of field</returns>
        public static string ObjectTypeToString(BACnet_Object_Type type)
        {
            // Gives the enum member name, which ParseObjectType accepts back.
            return type.ToString();
        }


        /// <summary>
        /// This function parses the type of the BACnet Object to an int.
        /// </summary>
        /// <param name="type">The object type in BACnet object.</param>
        /// <returns>int of the object type Enum.</returns>
        public static int ObjectTypeToInt( BACnet_Object_Type type )
        {
            // Formats the enum as its underlying integer and parses it back.
            string sTypeStringValue = type.ToString("D");
            return int.Parse(sTypeStringValue);
        }

        #endregion

        #region Binary Present Value
        /// <summary>
        /// This function parses the bacnet binary present value of a String
        /// </summary>
        /// <param name="strVal">The string holding the BACnet binary present value</param>
        /// <returns>enum BACnetBinaryPV showing which type the string hold</returns>
        public static BACnetBinaryPV ParseBACnetBinaryPV(string strVal)
        {
            // Translated display texts are checked first, untrimmed and case-sensitive, before the
            // case-insensitive "0"/"1"/name match below.
            string lName1 = LangUtils.Translate("$Inaktiv");
            string lName2 = LangUtils.Translate("$Aktiv");
            if (strVal == lName1)
                return (BACnetBinaryPV.INACTIVE);
            else if (strVal == lName2)
                return (BACnetBinaryPV.ACTIVE);

            // Trimming and upper-casing apply only to the fallback match; a null strVal throws
            // here.
            strVal = strVal.Trim();
            strVal = strVal.ToUpper();
            switch (strVal)
            {
                case("0"):
                case("INACTIVE"):
                {
                    return BACnetBinaryPV.INACTIVE;
                }
                case ("1"):
                case("ACTIVE"):
                {
                    return BACnetBinaryPV.ACTIVE;
                }
            }
            return (BACnetBinaryPV.NONE);
        }

        /// <summary>
        /// This function parses the bacnet binary present value to a string
        /// </summary>
        /// <param name="val">The enum BACnetBinaryPV holding the present value</param>
        /// <returns>String of the bacnet binary prsent value</returns>
        public static string BACnetBinaryPVToString( BACnetBinaryPV val )
        {
            // Returns language keys, not translated text; anything else yields "$Invalid".
            switch (val)
            {
                case BACnetBinaryPV.INACTIVE:
                    {
                        return ("$Inaktiv");
                    }
                case BACnetBinaryPV.ACTIVE:
                    {
                        return ("$Aktiv");
                    }
            }
            return ("$Invalid");
        }

        /// <summary>
        /// This function parses the type of the BACnetBinary Prsent Value.
        /// </summary>
        /// <param name="val">The bacnet binary present value in BACnet object.</param>
        /// <returns>int of the bacnet binary present value Enum.</returns>
        public static int BACnetBinaryPVToInt( BACnetBinaryPV val )
        {
            string sTypeStringValue = val.ToString("D");
            return int.Parse(sTypeStringValue);
        }
        #endregion
    }
}
