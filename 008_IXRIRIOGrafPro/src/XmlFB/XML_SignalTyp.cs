/*
 * Turns a signal type name into a BACnet type description: it looks up the named definition node
 * in the given list, and only the name TYP_BACNET produces an XML_TypBacNet.
 */
using System.Xml;
using System.Collections;

using IXRIRIO.GrafPro.BACnet;

namespace IXRIRIO.GrafPro.XmlFB
{
    public class XML_SignalTyp
    {
        public const string const_TYP_BACNET = "TYP_BACNET";
        public const string const_TYP_ANALOG = "TYP_ANALOG";
        public const string const_TYP_BINAER = "TYP_BINAER";
        public const string const_TYP_ANALOG_TIME = "TYP_ANALOG_TIME";
        public const string const_TYP_BINAER_TIME = "TYP_BINAER_TIME";

        public static XML_TypBacNet ReadTypData(ArrayList listDef, string strTyp, BacNetObjProperty.Ident ident)
        {
            XmlNode node = XML_ShareFunc.GetXmlNode(strTyp, listDef);

            // Other names, the analog and binary ones included, return null, and so does
            // TYP_BACNET when no node is found.
            if (strTyp == const_TYP_BACNET)
                return node != null ? new XML_TypBacNet(node, ident) : null;else
            return null;
        }
    }
}
