/*
 * Wraps one XML_EA I/O point for the IfEaInfo interface. It exposes the point's IDs, texts,
 * measuring range and BACnet data, plus a label for its parent device. The BACnetID and FbID
 * setters write straight into the XML_EA, mark the current project as modified and save that
 * single point through HwCfg. FbID also clears the linked-EA tables in SaHwTabUtils and HwInfo.
 */
using System;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.WmBibliothek;

using SaInterface;

namespace IXRIRIO.GrafPro.HwUtils
{
    #region EaInfo
    public class EaInfo : IXRIRIO.E33_Utils.GrafPro.IfEaInfo
    {
        /// <summary>
        /// Two nulls count as equal. A single null or a non-EaInfo counts as unequal. Otherwise
        /// both must hold the same XML_EA by == and the same device label.
        /// </summary>
        public static bool Equals(object obj1, object obj2)
        {
            if (obj1 == null && obj2 == null)
                return true;
            if (obj1 == null || obj2 == null)
                return false;
            if ((obj1 is EaInfo) == false || (obj2 is EaInfo) == false)
                return false;
            return (((EaInfo)obj1).m_ea == ((EaInfo)obj2).m_ea) && 
                    ( ((EaInfo)obj1).m_Geraet == ((EaInfo)obj2).m_Geraet);
        }
        public XML_EA m_ea = null;
        private string m_AS  = "";
        private string m_Geraet = "";
        /// <summary>
        /// Shares the source's XML_EA rather than cloning it; Temp_BACnetID is not copied.
        /// </summary>
        public EaInfo(EaInfo src)
        {
            m_ea = src.m_ea;
            m_AS = src.m_AS;
            m_Geraet = src.m_Geraet;
        }
        /// <summary>
        /// The label is "Cpu" for a central-device parent and "IO " plus LogAdr otherwise, so
        /// LogAdr 5 gives "IO 5". Without a parent it and m_AS stay "unbekannt".
        /// </summary>
        public EaInfo(XML_EA ea)
        {
            m_ea = ea;
            m_AS = "unbekannt";
            m_Geraet = "unbekannt";
            if (ea.Parent != null)
            {
                XML_Geraet tmp = ea.Parent;

                if (tmp is XML_Zentralgeraet)
                {
                    m_Geraet = "Cpu";
                }
                else
                {
                    m_Geraet = "IO " + tmp.LogAdr;
                }
            }
        }
        public uint PIO
        {
            get 
            {
                uint val = 0; 
                val = BACnetID;
                return m_ea.PIO; 
            }
        }
        // Counter
        public uint EinwertID
        {
            get
            {
                // Counters keep their input value under countereinwertID; every other point uses
                // PIO.
                if (m_ea.IsCounter)
                    return  m_ea.countereinwertID; 
                return m_ea.PIO;
            }
        }
        // Counter
        public uint AuswertID
        {
            get
            {
                // For counters the evaluated value sits at PIO; for other points it sits at
                // internID.
                if (m_ea.IsCounter)
                    return m_ea.PIO;
                return m_ea.internID;
            }
        }
        // Counter
        public uint HandwertID
        {
            get
            {
                // Only outputs have a forced-manual ID; inputs report 0.
                if (m_ea.IsOutput)
                    return m_ea.zwangshandID; 
                return 0;
            }
        }

        public uint BACnetID
        {
            get { return m_ea.BACnetID; }
            // Each assignment saves immediately and flags the project as modified.
            set {
                m_ea.BACnetID = value;
                IXRIRIO.GrafPro.DataBase.Anlage ProjektFile = Daten.CurrentProjekt;
                ProjektFile.Modified = true;
                ProjektFile.HwCfg.SaveSingleEA(m_ea);
            }
        }

        public string Name
        {
            get
            {
                return m_ea.FixName;
            }
        }
        public string Eigenname
        {
            get
            {
                return m_ea.Eigenname;
            }
        }
        
        public string Beschreibung
        {
            get
            {
                return m_ea.Beschreibung;
            }
        }
        public string Kommentar
        {
            get
            {
                return m_ea.Kommentar;
            }
        }
        public string Geraet
        {
            get
            {
                return m_Geraet;
            }
        }
        public uint FbID
        {
            get { return m_ea.FB; }
            // After saving, both linked-EA caches are emptied so that neither keeps the previous
            // FB assignment.
            set {
                m_ea.FB = value;

                IXRIRIO.GrafPro.DataBase.Anlage ProjektFile = Daten.CurrentProjekt;
                ProjektFile.Modified = true;
                ProjektFile.HwCfg.SaveSingleEA(m_ea);

                //================================
                // lösche die lange bestehende verkettete Liste
                // (wird allerdings benötigt zur neuberechnung der FBs)
                //================================
                SaHwTabUtils.ClearLinkedEaTable();
                HwInfo.ClearLinkedEaListe();
            }
        }

        public int Station
        {
            get
            {
                // Returns 0 when the point has no parent or HwInfo.FindCpu finds no central device
                // for it; otherwise it converts that CPU's Station with GpConvert.ToInt.
                XML_Geraet Geraet = m_ea.Parent;
                if (Geraet == null)
                    return 0;
                XML_Zentralgeraet Zentralgeraet = HwInfo.FindCpu(Geraet);
                if (Zentralgeraet == null)
                    return 0;
                return GpConvert.ToInt(Zentralgeraet.Station);
            }
        }
        /// <summary>
        /// Untyped per-wrapper slot that is only stored and returned here; it never reaches the
        /// XML_EA.
        /// </summary>
        protected object m_Temp_BACnetID = null;
        public object Temp_BACnetID
        {
            get { return m_Temp_BACnetID; }
            set { m_Temp_BACnetID = value; }
        }
        public string Einheit
        {
            get { return m_ea.Einheit; }
        }
        public string Text0
        {
            get { return m_ea.Text0; }
        }
        public string Text1
        {
            get { return m_ea.Text1; }
        }


        #region === Messbereich ===
        
        /// <summary>
        /// Min and Max convert the measuring range's sMin and sMax strings with GpConvert.ToFloat.
        /// </summary>
        public float Min()
        {
            SaMessbereich Messbereich = m_ea.Messbereich;
            return GpConvert.ToFloat(Messbereich.sMin);
        }
        public float Max()
        {
            SaMessbereich Messbereich = m_ea.Messbereich;
            return GpConvert.ToFloat(Messbereich.sMax);
        }
        public string UnitText()
        {
            SaMessbereich Messbereich = m_ea.Messbereich;
            SaDimensionListe DimList = Globals.DimensionList as SaDimensionListe;
            // The dimension goes through the global DimensionList for checking and translation.
            return DimList.ChkAndTranslateDim(Messbereich.Dimension);
        }

        // "ResolutionFactor"="1000",
        public double ResolutionFactor
        {
            get
            {
                string strFactor = m_ea.ResolutionFactor;
                // A non-empty string is parsed, so "10" gives 10.0; an empty one falls back to
                // 1000.
                if (strFactor.Length > 0)
                    return GpConvert.ToDouble(strFactor);
                return 1000;
            }
        }
        /// <summary>
        /// Pairs the channel type's bit pattern with its translated type text in a BAC_DEVICE_TYPE,
        /// returned as object.
        /// </summary>
        public object DeviceTyp()
        {
            UInt32 u32 = m_ea.Kanaltyp.uiBitmuster;

            string strTyp = LangUtils.TranslateCond(m_ea.Kanaltyp.StrTyp);

            return new BAC_DEVICE_TYPE(u32, strTyp);
        }
        #endregion

    }
    #endregion
}
