/*
 * Keeps an SaProperty as JSON text in the ExternRefErw item of an XML property string and reads it
 * back. Reading parses the string, deserializes the item value, and gives null when the item is
 * missing or blank. Writing replaces or removes that item and returns the rebuilt string.
 * InitializeDefaultData supplies the starting values for a new reference.
 */
using System;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.BACnet
{
    public class ExternReferenceFunc
    {
        #region "public static extern reference functions"
        public static SaProperty GetExternalReferenceData(string strProperties)
        {
            Ixririo_BACnetXmlAtt oBACXmlAttProp = new Ixririo_BACnetXmlAtt(strProperties);
            if (oBACXmlAttProp != null)
            {
                // GetBACnetProp gives an empty string for a missing item, so the trimmed-length
                // test treats a missing and a whitespace-only value alike and returns null.
                string strVal = oBACXmlAttProp.GetBACnetProp("ExternRefErw");
                if (strVal != null && strVal.Trim().Length > 0)
                {
                    var saJs = new SerialJsonTool();
                    // The as-cast yields null when the JSON does not produce an SaProperty.
                    return saJs.DeserializeObject(strVal.Trim(), typeof(SaProperty)) as SaProperty;
                }
            }
            return null;
        }
        public static string SetExternalReferenceData(SaProperty prop, string strProperties)
        {
            Ixririo_BACnetXmlAtt oBACXmlAttProp = new Ixririo_BACnetXmlAtt(strProperties);
            if (oBACXmlAttProp != null)
            {
                // A null property removes the item, so the returned string then carries no extern
                // reference at all.
                if (prop == null)
                    oBACXmlAttProp.DeleteBACnetProp("ExternRefErw");
                else
                {
                    var saJs = new SerialJsonTool();
                    string strVal = saJs.SerializeObject(prop);
                    // SetBACnetProp takes the value first and the item name second; an existing
                    // item is overwritten, a missing one is added.
                    oBACXmlAttProp.SetBACnetProp(strVal,"ExternRefErw");
                }
                // The string is rebuilt from the changed set with CR LF pairs removed.
                return oBACXmlAttProp.BuildPropertyString();
            }
            return strProperties;
        }
        public static SaProperty InitializeDefaultData()
        {
            SaProperty defaultProp = new SaProperty();
            // Values are stored as strings: a request cycle of 50 and a deadband of 0.1.
            defaultProp.SetItemString("RequestCycle", "50");
            defaultProp.SetItemString("Deadband", "0.1");
            return defaultProp;
        }
        #endregion "public static extern reference functions"
    }
}// END OF NAMESPACE IXRIRIO.GrafPro.BACnet
