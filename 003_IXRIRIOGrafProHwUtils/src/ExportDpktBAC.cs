/*
 * Extends ExportDpkt with a link to a BACnet object and with items built directly from EaInfo
 * records. After the base constructor, InitProp derives a BACnet object type, a readable
 * identifier and an item name from the BACnet id, and gives the item a station list if it has
 * none. Several members hide base members with new, so they take effect only when called through
 * an ExportDpktBAC reference. Called that way, Station comes from the BACnet object, and the
 * classification, range, limit and text getters read EaInfo data for EA items instead of the
 * property set.
 */
using System;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.DbUtils;
using IXRIRIO.GrafPro.BACnet;	// BACnet-Enumeration
using IXRIRIO.GrafPro.Datentypen;
using SaInterface;

namespace IXRIRIO.GrafPro.HwUtils
{
    public class ExportDpktBAC: ExportDpkt
    {
        /// <summary>
        /// The linked BACnet object; InitProp, Station and BACName dereference it.
        /// </summary>
        protected internal IItemBACnetObject m_BACnetDpkt;
        protected internal SaProperty        m_BACnetObjectProperty;
        /// <summary>
        /// -1 until InitProp sets a BACnet object type number; process objects and every kind not
        /// listed in InitProp get 1023.
        /// </summary>
        protected internal int               m_BACnetObjectTyp = -1;
        protected internal string            m_BACnetObjectIdentifier = "";
        protected internal string            m_BACnetItemName = "";
        protected internal bool m_bBACIntern = false;

        public ExportDpktBAC(IItemBACnetObject o_BACdpkt)
        {
            // Only the BACnet object is set: InitProp is not run, and the implicit base() call
            // leaves m_DpktRef null and m_Name empty.
            m_BACnetDpkt = o_BACdpkt;
        }
        public ExportDpktBAC(IItemBACnetObject o_BACnetDpkt, CSaGPItemDatenpunkt sig) : base(sig)
        {
            m_BACnetDpkt = o_BACnetDpkt;
            InitProp();
        }
        public ExportDpktBAC(IItemBACnetObject o_BACnetDpkt, CSaGPItemParameter par) : base(par)
        {
            m_BACnetDpkt = o_BACnetDpkt;
			InitProp();
        }
        public ExportDpktBAC(IItemBACnetObject o_BACnetDpkt, CSaGPItemSchedule zp) : base(zp)
        {
            m_BACnetDpkt = o_BACnetDpkt;
			InitProp();
        }
        public ExportDpktBAC(IItemBACnetObject o_BACnetDpkt, CSaGPItemCalendar cal) : base(cal)
        {
            m_BACnetDpkt = o_BACnetDpkt;
			InitProp();
        }
        public ExportDpktBAC(IItemBACnetObject o_BACnetDpkt, string strName) : base(strName)
        {
            m_BACnetDpkt = o_BACnetDpkt;
			InitProp();
        }
        public ExportDpktBAC(IItemBACnetObject o_BACdpkt, EaInfo eaObject)
        {
            // Wraps an EaInfo record, which makes IsEA true; the implicit base() call leaves
            // m_Name empty and m_prio 0.
            m_DpktRef = eaObject;
            m_BACnetDpkt = o_BACdpkt;
			InitProp();
        }

        //---------------------- no parameter-constructor
        public ExportDpktBAC()
        {
        }

        // copy constructor
        public ExportDpktBAC(ExportDpktBAC src)
        {
            // Takes over the type, identifier and item name that src already derived instead of
            // running InitProp again; the station list is shared with src.
            this.m_DpktRef = src.Obj;
            this.m_Name = src.Name;
            this.m_Stationen = src.m_Stationen;
            this.m_BACnetDpkt = src.m_BACnetDpkt;
            this.m_BACnetObjectTyp = src.m_BACnetObjectTyp;
            this.m_BACnetObjectIdentifier = src.m_BACnetObjectIdentifier;
            this.m_BACnetItemName = src.m_BACnetItemName;
        }

		public ExportDpktBAC (ExportDpkt src)
		{
            // Converts a plain ExportDpkt without a BACnet object: InitProp does not run, so the
            // object type stays -1 and the identifier and item name stay empty.
            this.m_DpktRef = src.Obj;
            this.m_Name = src.Name;
            this.m_Stationen = src.m_Stationen;
		}

		private void InitProp()
        {
			// Bacnet4_1 objects are left as they are: the type stays -1, no station list is set
			// and no names are built.
			if (m_BACnetDpkt.Typ == InterfaceType.Bacnet4_1) return;

            System.Type type = m_BACnetDpkt.GetType();
            IDKenner MeIdKenner = IdMgr.GetKennerFromID(m_BACnetDpkt.IdBACnet);
            // The instance number is the low 24 bits of IdBACnet; IdMgr.GetKennerFromID gives the
            // kind from the same id.
            uint MyInstance = m_BACnetDpkt.IdBACnet & 0x00ffffff;
			string str = "";

           // Example: for an id classed ANA_IN whose low 24 bits are 5, the type becomes 0, the
           // identifier "Analog Input - 5" and the item name "O5T0P85".
           switch(MeIdKenner) 
            {
                case IDKenner.PROCESS :	// own PROCESS-OBJECTS
                    m_BACnetObjectTyp = 1023;	// Proprietary
                    break;
            	case IDKenner.ANA_IN:
					m_BACnetObjectTyp = 0;	// ANALOG_INPUT
                    str = "Analog Input - ";
					break;
            	case IDKenner.ANA_OUT:
					m_BACnetObjectTyp = 1;	// ANALOG_OUTPUT
                    str = "Analog Output - ";
					break;
            	case IDKenner.ANA_VAL:
					m_BACnetObjectTyp = 2;	// ANALOG_VALUE
                    str = "Analog Value - ";
					break;
            	case IDKenner.BIN_IN:
					m_BACnetObjectTyp = 3;	// BINARY_INPUT
                    str = "Binary Input - ";
					break;
            	case IDKenner.BIN_OUT:
					m_BACnetObjectTyp = 4;	// BINARY_OUTPUT
                    str = "Binary Output - ";
					break;
            	case IDKenner.BIN_VAL:
					m_BACnetObjectTyp = 5;	// BINARY_VALUE
                    str = "Binary Value - ";
					break;
            	case IDKenner.MULT_IN:
					m_BACnetObjectTyp = 13;	// MULTISTATE_INPUT
                    str = "Multistate Input - ";
					break;
            	case IDKenner.MULT_OUT:
					m_BACnetObjectTyp = 14;	// MULTISTATE_OUTPUT
                    str = "Multistate Output - ";
					break;
            	case IDKenner.MULT_VAL:
					m_BACnetObjectTyp = 19;	// MULTISTATE_VALUE
                    str = "Multistate Value - ";
					break;
				default:									// all other types (incl. Fremddlls)
 					m_BACnetObjectTyp = 1023;	// Proprietary
					break;
            } // end switch Member

            // Runs before the 1023 return, so proprietary objects get a station too. this.Station
            // is the hiding ExportDpktBAC version, so the list holds LastUsingInStation; when that
            // is 0, SetStationen ends with an empty set.
            if (Stationen == null)	// for parameter/process
            {
                uint idx = this.Station;	// 1st index from collections
                System.Collections.Generic.List<uint> liste = new System.Collections.Generic.List<uint>();
                liste.Add(idx);
                SetStationen(liste);
            }
			
			// Proprietary and unlisted kinds keep an empty identifier and item name.
			if (m_BACnetObjectTyp == 1023) return;
			
            m_BACnetObjectIdentifier = str + MyInstance.ToString();
            m_BACnetItemName = "O" + MyInstance.ToString() + "T" + m_BACnetObjectTyp.ToString() + "P85";
        }
        
        // getter
        public SaProperty BACnetObjectProperty
        {
            get { return m_BACnetObjectProperty; }
        }

        /// <summary>
        /// Hides the base Station; calls through an ExportDpkt reference still use m_QuellStation
        /// and m_Stationen.
        /// </summary>
        public new uint Station
        {
            get { return (m_BACnetDpkt.LastUsingInStation);}    // the charcteristic of BACnetObject 
        }

        public bool IsEA
        {
            // Exact type test, so an object of a type derived from EaInfo does not count as EA.
            get { return (m_DpktRef.GetType() == typeof(EaInfo)); }
        }

        // result is corrected from the basic method of CExportDpkt
        public new bool IsAnalog
        {
            get
            {
                if (IsEA)
                {
                    return ((EaInfo)m_DpktRef).m_ea.IsAnalog;
                }
                else 
                    return base.IsAnalog; 
            }
        }	// std. Analog

        // result is corrected from the basic method of CExportDpkt
        public new bool IsBinary
        {
            get
            {
                if (IsEA)
                {
					// The hiding IsMultistate is checked first, so an EA item whose object type is
					// multistate is never reported as binary.
					if(IsMultistate) return false;
                	return ((EaInfo)m_DpktRef).m_ea.IsBinary;
                }
                else 
                    return base.IsBinary;
            }
        }	// std. Binary

        // result is corrected from the basic method of CExportDpkt
        public new bool IsMultistate
        {
            get
            {
                // Object types 13, 14 and 19 count as multistate regardless of properties; for any
                // other type the base MULT prefix test decides.
                switch (m_BACnetObjectTyp)
                {
                	case 13:	// MULTISTATE_INPUT
                	case 14:	// MULTISTATE_OUTPUT
                	case 19:	// MULTISTATE_VALUE
				        return true;
                }
                return base.IsMultistate;
            }
        }

        public IItemBACnetObject BACNETDpkt
        {
            get { return m_BACnetDpkt; }
            set { m_BACnetDpkt = value; }
        }

        public string BACName
        {
            get 
            {
                // ObjectName is read first in every case, but EA items return their Eigenname
                // instead.
                string str = m_BACnetDpkt.ObjectName;
				if (IsEA)
				{
					EaInfo ea = ((EaInfo)m_DpktRef);
					str = ea.Eigenname; // BACnetObjectName for ea
				}
				return(str);
            }
        }

        // getter
        public string BACnetObjectIdentifier
        {
            get { return (m_BACnetObjectIdentifier); }
        }
        public string BACnetItemName
        {
            get { return (m_BACnetItemName); }
        }

        public EaInfo EaInfo  // Kapselung des Handle
        {
            get 
            {
                if(IsEA) return (EaInfo)m_DpktRef;
                else return null;
            }
        }

        public new string Einheit
        {
            get
            {
                if (IsEA)
                {
                    EaInfo ea = this.EaInfo;
                    string str = ea.Einheit;
					return LangUtils.TranslateCond(str);
                }
                else return base.Einheit;
            }
        }
        public new string MinVal
        {
            get
            {
                if (IsEA)
                {
                    // For EA items the range comes from the process value read as SaZahlenwert,
                    // without the comma replacement the base applies; MaxVal works the same way.
                    return ((SaZahlenwert)(this.EaInfo.m_ea.Prozesswert)).Minwert;
                }
                else
                {
                    return base.MinVal;
                }
            }
        }

        public new string MaxVal
        {
            get
            {
                if (IsEA)
                {
                    return ((SaZahlenwert)(this.EaInfo.m_ea.Prozesswert)).Maxwert;
                }
                else
                {
                    return base.MaxVal;
                }
            }
        }

        public new string GwMin
        {
            get
            {
                if (IsEA)
                {
                    // EA items get fixed limit strings here and in GwMax instead of property
                    // values.
                    return "000.099";
                }
                else
                {
                    return base.GwMin;
                }
            }
        }

        public new string GwMax
        {
            get
            {
                if (IsEA)
                {
                    return "990.000";
                }
                else
                {
                    return base.GwMax;
                }
            }
        }
        public new string IniValue
        {
            get
            {
                if (IsEA)
                {
                    // EA items return Iniwert as stored, without the base's "0" fallback or comma
                    // replacement.
                    return this.EaInfo.m_ea.Iniwert;
                }
                else
                {
                    return base.IniValue;
                }
            }
        }

        public new string Text0
        {
            get
            { 
                if (IsEA)
                {
                    // EA texts come from EaInfo and go through the same translation as property
                    // texts.
                    return LangUtils.TranslateCond(this.EaInfo.Text0);
                }
                else
                {
                    if(Properties == null) return "";
                    return LangUtils.TranslateCond(m_Prop.GetItemString("txt0"));
                }
            }
        }
        public new string Text1
        {
            get
            {
                if (IsEA)
                {
                    return LangUtils.TranslateCond(this.EaInfo.Text1);
                }
                else
                {
                    if(Properties == null) return "";
                    return LangUtils.TranslateCond(m_Prop.GetItemString("txt1"));
                }
            }
        }

    }
}
