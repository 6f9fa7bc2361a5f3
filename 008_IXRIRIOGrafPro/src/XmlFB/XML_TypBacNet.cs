/*
 * Holds the BACnet object properties that make up a signal type, one per child element of its
 * definition node, in document order. Ports create it through XML_SignalTyp.ReadTypData, read its
 * first property for default texts and clone it when they are copied. Properties can be looked up
 * by position or by object type, and the type lookup can fall back to a binary match for the
 * IXRIRIO reference type.
 */
using System;
using System.Collections;
using System.Xml;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.E33_Utils.GrafPro;

using IXRIRIO.GrafPro.BACnet;

namespace IXRIRIO.GrafPro.XmlFB
{
    [Serializable()]
    public class XML_TypBacNet : ICloneable, ISignalTypProperties
    {
        #region Member

        /// <summary>
        /// Null when the type was built from a node without children; NumProperties is then 0,
        /// BacNetObjectTyp is NONE and ToString falls back to the type name.
        /// </summary>
        private BacNetObjProperty[] m_Properties = null;
        #endregion

        #region public

        #region Konstruktor
        private XML_TypBacNet(XML_TypBacNet val)
        {
            // Used by Clone: it allocates a new array but copies the element references, so clone
            // and source share their BacNetObjProperty objects.
            if (val.m_Properties != null)
            {
                m_Properties = new BacNetObjProperty[val.m_Properties.Length];

                for (int i = 0; i < val.m_Properties.Length; i++)
                    m_Properties[i] = val.m_Properties[i];
            }
        }
        /// <summary>
        /// Konstruktor für IXRIRIO-Pointer auf BACNET::Property/BINARY_VALUE
        /// </summary>
        public XML_TypBacNet(BacNetObjProperty prop)
        {
            m_Properties = new BacNetObjProperty[1];
            // Stores the result of prop.Clone() rather than prop itself.
            m_Properties[0] = (BacNetObjProperty)prop.Clone();
        }

        public XML_TypBacNet(XmlNode cNode, BacNetObjProperty.Ident ident)
        {
            ArrayList lis = XmlUtil.FindChildren(cNode);
            if (lis.Count > 0)
            {
                m_Properties = new BacNetObjProperty[lis.Count];
                int iIdx = 0;
                foreach (XmlNode cur in lis)
                {
                    // Each child becomes one property: its element name is parsed as the object
                    // type, ident is passed along, and so is the child's full OuterXml.
                    BacNetObjProperty prop = new BacNetObjProperty(XML_BACnet.ParseObjectType(cur.Name), ident, cur.OuterXml);
                    m_Properties[iIdx++] = prop;
                }
            }
        }
        #endregion


        #region override
        public override string ToString()
        {
            if (m_Properties != null)
            {
                // A single property gives its type name, and several are joined with ", " in array
                // order; an empty array falls through to object.ToString.
                if (m_Properties.Length == 1)
                    return XML_BACnet.ObjectTypeToString(m_Properties[0].Typ);
                else if (m_Properties.Length > 1)
                {
                    string ret = XML_BACnet.ObjectTypeToString(m_Properties[0].Typ);
                    for (int i = 1; i < m_Properties.Length; i++)
                        ret += ", " + XML_BACnet.ObjectTypeToString(m_Properties[i].Typ);

                    return ret;
                }
            }


            return base.ToString();
        }
        #endregion
        #region public members
        /// <summary>
        /// Clone erzeugen
        /// </summary>
        /// <returns>die neue Kopie</returns>
        public Object Clone()
        {
            XML_TypBacNet cpy = new XML_TypBacNet(this);

            return cpy;
        }

        public BacNetObjProperty GetBacNetObjProperties(int iIdx)
        {
            // Negative or too large indexes return null instead of throwing.
            if (m_Properties != null && iIdx >= 0 && iIdx < m_Properties.Length)
                return m_Properties[iIdx];

            return null;
        }

        /// <summary>
        /// An exact type match is searched first; only if none is found and compatibility is
        /// requested does IXRIRIO_REF_BINARY_T fall back to the first BINARY_VALUE entry.
        /// </summary>
        public BacNetObjProperty GetBacNetObjProperties(BACnet_Object_Type searchTyp, bool bUseKompatiblenTyp = false)
        {
            if (m_Properties == null)
                return null;
            // Returns the first property in array order whose type matches exactly.
            for (int idx = 0; idx < m_Properties.GetLength(0); idx++)
            {
                BacNetObjProperty curObj = m_Properties[idx];
                if (curObj.Typ == searchTyp)
                    return curObj;
            }
            if(bUseKompatiblenTyp)
            {
                // Any other searchTyp still gets null here, even when compatibility is requested.
                if(searchTyp == BACnet_Object_Type.IXRIRIO_REF_BINARY_T)
                {
                    for (int idx = 0; idx < m_Properties.GetLength(0); idx++)
                    {
                        BacNetObjProperty curObj = m_Properties[idx];
                        if (curObj.Typ == BACnet_Object_Type.BINARY_VALUE)
                            return curObj;
                    }
                }
            }

            return null;
        }
        #endregion

        #endregion
        #region public properties

        public BACnet_Object_Type BacNetObjectTyp
        {
            get
            {
                // Reports the first property's type, or NONE when there is none.
                if (m_Properties != null && m_Properties.Length > 0)
                    return m_Properties[0].Typ;

                return BACnet_Object_Type.NONE;
            }
        }
        public int NumProperties
        {
            get
            {
                return m_Properties != null ? m_Properties.Length : 0;
            }
        }

        public string GetShortString()
        {
            string ret = "";

            return ret;
        }

        public string GetLongString()
        {
            string ret = "";

            return ret;
        }

        #endregion
    }
}
