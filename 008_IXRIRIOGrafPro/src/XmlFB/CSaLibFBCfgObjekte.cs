/*
 * Reads a configuration XML whose root element is ArrayOfAnyType into in-memory tables, then
 * answers lookups against them. Load collects items from five sections into one table keyed by
 * item ID, and builds a second index of parameter items keyed by BACnet object type. It also reads
 * a FIRMWARE section into four collections: per-CPU default revisions, revision entries, releases
 * and not-supported lists. The query methods only read these tables, so Load must succeed before
 * any of them gives meaningful results. The two user levels given to the constructor are not used
 * while loading; they only filter what some list queries return.
 */
using System;
using System.Xml;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.Exception;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.BACnet;

namespace IXRIRIO.GrafPro.XmlFB
{
    #region CSaLibFBCfgObjekte
    /// <summary>
    /// Every public query reads m_tabItem or the firmware collections. Most enumerate a Hashtable,
    /// so any result that is not explicitly sorted comes back in unspecified order.
    /// </summary>
    public class CSaLibFBCfgObjekte
    {
        #region Field

        /// <summary>
        /// Selects the comparer used by GetListKategorie. Any other value cast to this enum leaves
        /// the list in Hashtable enumeration order.
        /// </summary>
        public enum SortKriterium
        {
            Text,
            LfdNr,
        }

        private class CItemSortByText : IComparer
        {
            #region IComparer Member
            /// <summary>
            /// Orders by Text using string.CompareTo, which is culture-sensitive. Both arguments
            /// must implement IItemFBcfg; otherwise the as-casts yield null and the call throws
            /// NullReferenceException.
            /// </summary>
            int IComparer.Compare(Object x, Object y)
            {
                IItemFBcfg xitem = x as IItemFBcfg;
                IItemFBcfg yitem = y as IItemFBcfg;

                return xitem.Text.CompareTo(yitem.Text);
            }
            #endregion
        }
        private class CItemSortByLfdNr : IComparer
        {
            #region IComparer Member
            int IComparer.Compare(Object x, Object y)
            {
                IItemFBcfg xitem = x as IItemFBcfg;
                IItemFBcfg yitem = y as IItemFBcfg;

                // Three-way comparison on the running number. For example, LfdNr 3 against 5
                // returns -1, so the lower running number sorts first.
                if (xitem.LfdNr == yitem.LfdNr)
                    return 0;
                else
                    if (xitem.LfdNr > yitem.LfdNr)
                        return 1;
                    else
                        return -1;
            }
            #endregion
        }

        /// <summary>
        /// Names of the list metadata elements. Load passes these same strings as literals rather
        /// than through the constants.
        /// </summary>
        public const string const_ListVersion  = "ListVersion";  // String
        public const string const_ListDatum    = "ListDatum";    // String
        public const string const_ListAutor    = "ListAutor";
        public const string const_ListKommentar = "ListKommentar";

        /// <summary>
        /// Element names of the firmware section and its four child groups. The child groups are
        /// looked up among the FIRMWARE node's direct children.
        /// </summary>
        public const string const_Firmware         = "FIRMWARE";
        public const string const_Firmware_Default = "DEFAULT";
        public const string const_Firmware_Revisions = "Revisions";
        public const string const_Firmware_Releases = "Releases";
        public const string const_Firmware_NotSupported = "NotSupported";

        /// <summary>
        /// Container and item element names for the five item sections. Each container is found
        /// among the root's children, and its items are matched by these exact names.
        /// </summary>
        public const string const_Funktionsbausteine = "FUNKTIONSBAUSTEINE";
        public const string const_ItemFB             = "FB";
        public const string const_IObausteine        = "IO_BAUSTEINE";
        public const string const_ItemIObaustein     = "IO_BAUSTEIN";

        public const string const_Parameters  = "PARAMTERS";
        public const string const_ItemParameter   = "PARAMTER";

        public const string const_DokuElemente  = "DOKUMENTATIONS_ELEMENTE";
        public const string const_ItemDoku      = "DOKUMENTATIONS_ELEMENT";
        public const string const_AdminElemente  = "ADMIN_ELEMENTE";
        public const string const_ItemAdmin      = "ADMIN_ELEMENT";

        // die ID mit 1000 xxx sind Analogwert-Eing„nge
        // die ID mit 1005 xxx sind Binaerwert-Eing„nge
        // die ID mit 1010 xxx sind Analogwert-Ausg„nge
        // die ID mit 1015 xxx sind Binaerwert-Ausg„nge
        public const int const_idAP_Eingang  = 1000;
        public const int const_idBP_Eingang  = 1005;
        public const int const_idAP_Ausgang  = 1010;
        public const int const_idBP_Ausgang  = 1015;

        /// <summary>
        /// Handed to each XML_Fb and XML_IO that Load builds; the other item types are constructed
        /// without it.
        /// </summary>
        CSaDescriptionFbObjectTree m_oFBCfgObjektTree = null;

        /// <summary>
        /// Stay empty until Load reads the matching metadata elements from the root node.
        /// </summary>
        String m_strListVersion   = "";
        String m_strListDatum     = "";
        String m_strListAutor     = "";
        String m_strListKommentar = "";

        /// <summary>
        /// Every loaded item, keyed by ID, across all five sections. Because Hashtable.Add rejects
        /// an existing key, two items with the same ID anywhere in the file make Load throw.
        /// </summary>
        Hashtable m_tabItem     = new Hashtable();
        /// <summary>
        /// Secondary index of XML_Parameter items keyed by BACnetObjTyp, built at the end of Load.
        /// GetXmlParameter reads it.
        /// </summary>
        Hashtable m_tabParaItem = new Hashtable();
        // Parameterdaten
        int m_iUserLevel        = 0;
        // ObjLib wird ergaenzt/veraendert
        int m_iUserLevelObjLib  = 0;

        //-!- for firmware revision´
        Dictionary<string, XML_Default>       m_tabDefaults      = new Dictionary<string, XML_Default>();
        /// <summary>
        /// Keyed by XML_Revision.Ident. GetRevCPU parses these keys as invariant-culture doubles,
        /// so a non-numeric Ident makes that method throw.
        /// </summary>
        Dictionary<string, XML_Revision>      m_tabRevisions     = new Dictionary<string, XML_Revision>();
        /// <summary>
        /// Keyed by the CPU type taken from the element name, uppercased and with "FW" removed.
        /// Callers of GetNotSupportedFBs must pass the key in that same form.
        /// </summary>
        Dictionary<string, XML_NotSupported>  m_tabNotSupported  = new Dictionary<string, XML_NotSupported>();
        /// <summary>
        /// Replaced whenever Load finds a FIRMWARE section, then sorted ascending by Rev.
        /// </summary>
        List<XML_Release>                     m_ListReleases     = new List<XML_Release>();
        #endregion

        #region Constructor

        /// <summary>
        /// Only stores its arguments; nothing is read until Load is called.
        /// </summary>
        public CSaLibFBCfgObjekte(CSaDescriptionFbObjectTree oFBCfgObjektTree, int iUserLevel, int iUserLevelObjLib)
        {
            m_oFBCfgObjektTree = oFBCfgObjektTree;
            m_iUserLevel       = iUserLevel;
            m_iUserLevelObjLib = iUserLevelObjLib;
        }
        #endregion

        #region Method(Public)


        /// <summary>
        /// Returns false only when no ArrayOfAnyType node exists. Any other failure, such as a
        /// duplicate ID or a non-numeric default revision, is wrapped in a GPException, logged and
        /// rethrown, so a caller sees either true or an exception for a file with a valid root.
        /// </summary>
        public bool Load(string strXmlFile)
        {
            bool bErg = false;

            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(strXmlFile);

                // Without this root node none of the sections can be found, so loading stops here
                // with nothing changed.
                XmlNode xmlRootNode = XmlUtil.FindNodeByName(xmlDoc, "ArrayOfAnyType");
                if (xmlRootNode == null)
                    return false;
                ArrayList xmlList = XmlUtil.FindChildren(xmlRootNode);

                // Each metadata value is read directly below the root node.
                m_strListVersion   = XmlUtil.FindValue(xmlRootNode, "ListVersion");
                m_strListDatum     = XmlUtil.FindValue(xmlRootNode, "ListDatum");
                m_strListAutor     = XmlUtil.FindValue(xmlRootNode, "ListAutor");
                m_strListKommentar = XmlUtil.FindValue(xmlRootNode, "ListKommentar");

                XmlNode fbItem = XML_ShareFunc.GetXmlNode(const_Funktionsbausteine, xmlList);
                if (fbItem != null)
                {
                    // The running position starts at 1 for each section and counts every element,
                    // including ones later dropped. For example, the third FB element gets
                    // position 3 even if the second one was skipped.
                    int iPos = 0;
                    ArrayList fbList = XmlUtil.FindChildren(fbItem, const_ItemFB);
                    foreach (XmlNode node in fbList)
                    {
                        XML_Fb fbCfgItem = new XML_Fb(++iPos, node, m_oFBCfgObjektTree);
                        // Items with an ID of zero or less are dropped silently. Positive IDs must
                        // be unique across all sections, because every section shares m_tabItem.
                        if (fbCfgItem.ID > 0)
                            m_tabItem.Add(fbCfgItem.ID, fbCfgItem);
                    }
                }

                XmlNode ioItem = XML_ShareFunc.GetXmlNode(const_IObausteine, xmlList);
                if (ioItem != null)
                {
                    int iPos = 0;
                    ArrayList ioList = XmlUtil.FindChildren(ioItem, const_ItemIObaustein);
                    foreach (XmlNode node in ioList)
                    {
                        XML_IO ioCfgItem = new XML_IO(++iPos, node, m_oFBCfgObjektTree);
                        if (ioCfgItem.ID > 0)
                            m_tabItem.Add(ioCfgItem.ID, ioCfgItem);
                    }
                }

                XmlNode paraItem = XML_ShareFunc.GetXmlNode(const_Parameters, xmlList);
                if (paraItem != null)
                {
                    int iPos = 0;
                    ArrayList paraList = XmlUtil.FindChildren(paraItem, const_ItemParameter);
                    foreach (XmlNode node in paraList)
                    {
                        XML_Parameter paraCfgItem = new XML_Parameter(++iPos, node);
                        if (paraCfgItem.ID > 0)
                            m_tabItem.Add(paraCfgItem.ID, paraCfgItem);
                    }
                }

                XmlNode dokuElem = XML_ShareFunc.GetXmlNode(const_DokuElemente, xmlList);
                if (dokuElem != null)
                {
                    int iPos = 0;
                    ArrayList dokuList = XmlUtil.FindChildren(dokuElem, const_ItemDoku);
                    foreach (XmlNode node in dokuList)
                    {
                        XML_Dokumentation dokuCfgItem = new XML_Dokumentation(++iPos, node);
                        if (dokuCfgItem.ID > 0)
                            m_tabItem.Add(dokuCfgItem.ID, dokuCfgItem);
                    }
                }

                XmlNode adminElem = XML_ShareFunc.GetXmlNode(const_AdminElemente, xmlList);
                if (adminElem != null)
                {
                    int iPos = 0;
                    ArrayList adminList = XmlUtil.FindChildren(adminElem, const_ItemAdmin);
                    foreach (XmlNode node in adminList)
                    {
                        XML_Admin adminCfgItem = new XML_Admin(++iPos, node);
                        if (adminCfgItem.ID > 0)
                            m_tabItem.Add(adminCfgItem.ID, adminCfgItem);
                    }
                }

              
                //-!- for firmware revision´
                XmlNode fwCfg = XML_ShareFunc.GetXmlNode(const_Firmware, xmlList);
                // The four groups DEFAULT, Revisions, Releases and NotSupported are each searched
                // among the FIRMWARE node's children. The order in which they appear in the file
                // does not matter.
                if (fwCfg != null)
                {
                    //--> default
                    ArrayList defaultList = XmlUtil.FindChildren(fwCfg);
                    XmlNode revDefaultNode = XML_ShareFunc.GetXmlNode(const_Firmware_Default, defaultList);
                    ArrayList revDefaultList = XmlUtil.FindChildren(revDefaultNode);
                    // When two defaults share a CPU key, the first one in the file wins and later
                    // ones are ignored.
                    foreach (XmlNode node in revDefaultList)
                    {
                        XML_Default xmlItem = new XML_Default(node);
                        if (!m_tabDefaults.ContainsKey(xmlItem.FwCPU))
                            m_tabDefaults.Add(xmlItem.FwCPU, xmlItem);
                    }


                    //--> revisions
                    XmlNode revisionNode = XML_ShareFunc.GetXmlNode(const_Firmware_Revisions, defaultList);
                    ArrayList revisionList = XmlUtil.FindChildren(revisionNode);
                    foreach (XmlNode node in revisionList)
                    {
                        XML_Revision xmlItem = new XML_Revision(node);
                        // Revision entries are deduplicated by Ident in the same way: the first
                        // entry wins.
                        if (!m_tabRevisions.ContainsKey(xmlItem.Ident))
                            m_tabRevisions.Add(xmlItem.Ident, xmlItem);
                    }


                    //--> releases
                    XmlNode releasesNode = XML_ShareFunc.GetXmlNode(const_Firmware_Releases, defaultList);
                    ArrayList releasesList = XmlUtil.FindChildren(releasesNode);

                    
                    // Releases keep duplicates. OrderBy is stable, so entries with equal Rev keep
                    // their file order; that matters to SearchCpuReleaseFromRevision, which
                    // returns the first match.
                    m_ListReleases = new List<XML_Release>();
                    foreach (XmlNode node in releasesList)
                    {
                        XML_Release xmlItem = new XML_Release(node);
                        m_ListReleases.Add(xmlItem);
                    }

                    // Sorted ascending by Rev, e.g. releases with Rev 8, 3, 5 become 3, 5, 8.
                    m_ListReleases = m_ListReleases.OrderBy(x => x.Rev).ToList();


                    //-- > firmware not supported
                    XmlNode notSupportedNode = XML_ShareFunc.GetXmlNode(const_Firmware_NotSupported, defaultList);
                    ArrayList notSupportedList = XmlUtil.FindChildren(notSupportedNode);
                    foreach (XmlNode node in notSupportedList)
                    {
                        XML_NotSupported xmlItem = new XML_NotSupported(node);
                        if (!m_tabNotSupported.ContainsKey(xmlItem.FwCPU))
                            m_tabNotSupported.Add(xmlItem.FwCPU, xmlItem);
                    }
                }

                // Runs after every section is loaded, so that parameter items, which are only
                // recognised by their runtime type, can be re-indexed by object type. A second
                // parameter with the same BACnetObjTyp throws from Hashtable.Add and fails the
                // whole Load.
                IDictionaryEnumerator dicList = m_tabItem.GetEnumerator();
                while(dicList.MoveNext())
                {
                    XML_Parameter paraCfgItem = dicList.Value as XML_Parameter;
                    if (paraCfgItem != null)
                        m_tabParaItem.Add(paraCfgItem.BACnetObjTyp, paraCfgItem);
                }

                bErg = true;
            }
            catch (Exception e)
            {
                // The file path is added to the message before the exception is logged and
                // rethrown; nothing loaded so far is rolled back.
                GPException exc  = GPException.CastException(e, "Fehler beim Auswerten der XLM-Datei <" + strXmlFile + ">");
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), exc);
                throw exc;
            }
            finally
            {
            }

            return bErg;
        }

        
        /// <summary>
        /// Returns the items whose Kategorie exactly equals strKategorie, after user-level
        /// filtering, sorted by the chosen criterion.
        /// </summary>
        public ArrayList GetListKategorie(string strKategorie, CSaLibFBCfgObjekte.SortKriterium Sort)
        {
            ArrayList list = new ArrayList();

            IDictionaryEnumerator dicList = m_tabItem.GetEnumerator();
            while (dicList.MoveNext())
            {
                IItemFBcfg item = dicList.Value as IItemFBcfg;
                if (item != null && item.Kategorie == strKategorie)
                {
                    if (item is IBausteineFBcfg)
                    {
                        // Block items are visible only up to the caller's user level. With
                        // m_iUserLevel 2, an item with UserLevel 2 is included and one with
                        // UserLevel 3 is not.
                        if (m_iUserLevel >= ((IBausteineFBcfg)item).UserLevel)
                            list.Add(item);
                    }
                    else
                        if (item is XML_Admin)
                        {
                            // Admin elements are filtered against the object-library level instead
                            // of the general user level.
                            if (m_iUserLevelObjLib >= ((XML_Admin)item).UserLevel)
                                list.Add(item);
                        }
                        else
                            list.Add(item);
                }
            }

            if (Sort == CSaLibFBCfgObjekte.SortKriterium.Text)
                list.Sort(new CItemSortByText());
            else
                if (Sort == CSaLibFBCfgObjekte.SortKriterium.LfdNr)
                    list.Sort(new CItemSortByLfdNr());

            return list;
        }


        public XML_Parameter GetXmlParameter(BACnet_Object_Type type)
        {
            // The Hashtable indexer yields null for an absent key, so this returns null when no
            // parameter exists for the type.
            XML_Parameter para = m_tabParaItem[type] as XML_Parameter;
            return para;
        }

        // wird verwenden um weitere Werte in der xml-Datei zu ergaenzen/umzuformen
        public List<string> GetListAllFBs()
        {
            // Collects the Text of every XML_Fb, without user-level filtering. IO blocks and the
            // other item types are excluded.
            List<string> fbList = new List<string>();

            IDictionaryEnumerator dicList = m_tabItem.GetEnumerator();
            while (dicList.MoveNext())
            {
                XML_Fb fbItem = dicList.Value as XML_Fb;
                if (fbItem != null)
                    fbList.Add(fbItem.Text);
            }

            return fbList;
        }


        // wird verwenden um die Me_Basis-Datei (ObjLibFirstLevel) zu pruefen
        public List<ItemPropFb> GetListAllFBs1()
        {
            // Unlike GetListAllFBs, this list applies the user-level filter and carries ID and
            // Kommentar along with the name, wrapped in ItemPropFbEx.
            List<ItemPropFb> fbList = new List<ItemPropFb>();

            IDictionaryEnumerator dicList = m_tabItem.GetEnumerator();
            while (dicList.MoveNext())
            {
                XML_Fb fbItem = dicList.Value as XML_Fb;
                if (fbItem != null)
                {
                    if (fbItem != null)
                    {
                        // Same rule as GetListKategorie: a block is included only when its
                        // UserLevel does not exceed m_iUserLevel.
                        if (m_iUserLevel >= ((IBausteineFBcfg)fbItem).UserLevel)
                            fbList.Add(new ItemPropFbEx(fbItem.Text, fbItem.ID, fbItem.Kommentar));
                    }
                    else
                        fbList.Add(new ItemPropFbEx(fbItem.Text, fbItem.ID, fbItem.Kommentar));
                }
            }

            return fbList;
        }


        public List<XML_Fb> GetListAllFbsWithBACnetOffset()
        {
            // Returns the function blocks that declare a BACnet object type, in unspecified order.
            List<XML_Fb> fbList = new List<XML_Fb>();

            IDictionaryEnumerator dicList = m_tabItem.GetEnumerator();
            while (dicList.MoveNext())
            {
                XML_Fb fbItem = dicList.Value as XML_Fb;
                if (fbItem != null)
                {
                    // Trimming means a value made only of blanks counts as absent.
                    string bacnetOffsetType = fbItem.BACnetObjectTyp.Trim();
                    if (bacnetOffsetType.Length > 0)
                        fbList.Add(fbItem);
                }
            }

            return fbList;
        }

        /// <summary>
        /// Returns the revision strings used by any block or by any of its ports that have no entry
        /// in m_tabRevisions. An empty list means every revision used is listed in the FIRMWARE
        /// Revisions group.
        /// </summary>
        public List<string> IsRevisionBlockValid()
        {
            // Ermitteln der enthaltenen Revisionen
            Dictionary<string, int> list = new Dictionary<string, int>(); // key: revsion, val: count
            IDictionaryEnumerator dicList = m_tabItem.GetEnumerator();
            while (dicList.MoveNext())
            {
                // Only XML_Baustein items take part. Parameters, documentation and admin elements
                // are skipped, and empty revision strings are ignored.
                XML_Baustein item = dicList.Value as XML_Baustein;
                if (item != null)
                {
                    if (item.Rev.Length > 0)
                    {
                        if (!list.ContainsKey(item.Rev))
                            list.Add(item.Rev, 0);

                        // The dictionary also counts occurrences, but only its keys affect the
                        // result.
                        list[item.Rev]++;
                    }

                    //--> Check Port-Revision
                    IPortProperties[] input = item.CreateInputList(XmlBausteinPortFilter.ALL);
                    foreach (IPortProperties val in input)
                    {
                        if (val.Rev.Length > 0)
                        {
                            if (!list.ContainsKey(val.Rev))
                                list.Add(val.Rev, 0);

                            list[val.Rev]++;
                        }
                    }

                    IPortProperties[] output = item.CreateOutputList(XmlBausteinPortFilter.ALL);
                    foreach (IPortProperties val in output)
                    {
                        if (val.Rev.Length > 0)
                        {
                            if (!list.ContainsKey(val.Rev))
                                list.Add(val.Rev, 0);

                            list[val.Rev]++;
                        }
                    }
                }
                
            }


            //--> Check, ob alle Revision in der m_tabRevisions enthalten sind
            List<string> missing = new List<string>();
            // The match is exact and case-sensitive. For example, if a block uses "3", one port
            // uses "4" and the Revisions group only lists "3", the result is ["4"].
            foreach (var val in list)
            {
                string rev = val.Key;
                if (!m_tabRevisions.ContainsKey(rev))
                    missing.Add(rev);
            }

            return missing;
        }

        public string GetRevisionFromFb(int iIdBibFb)
        {
            // Returns "" both when the ID is unknown and when the item is not an XML_Baustein, so
            // callers cannot tell those cases from a block with an empty revision.
            if (m_tabItem.ContainsKey(iIdBibFb))
            {
                XML_Baustein xmlFB = m_tabItem[iIdBibFb] as XML_Baustein;
                if (xmlFB != null)
                    return xmlFB.Rev;
            }

            return "";
        }

        public string GetRevisionInputFromFb(int iNr, int iIdBibFb)
        {
            if (m_tabItem.ContainsKey(iIdBibFb))
            {
                XML_Baustein xmlFB = m_tabItem[iIdBibFb] as XML_Baustein;
                if (xmlFB != null)
                {
                    // The port is selected by its number. A missing port also returns "".
                    XML_Input port = xmlFB.Input(iNr);
                    if (port != null)
                        return port.Rev;
                }
            }

            return "";
        }

        public string GetRevisionOutputFromFb(int iNr, int iIdBibFb)
        {
            if (m_tabItem.ContainsKey(iIdBibFb))
            {
                XML_Baustein xmlFB = m_tabItem[iIdBibFb] as XML_Baustein;
                if (xmlFB != null)
                {
                    // Mirror of GetRevisionInputFromFb for output ports.
                    XML_Output port = xmlFB.Output(iNr);
                    if (port != null)
                        return port.Rev;
                }
            }

            return "";
        }

        //--> return: Dictionary<int iFbID, object null>
        public Dictionary<int, object> GetNotSupportedFBs(string strTypCpu)
        {
            // Returns the set of IDs listed under the attribute whose uppercased name equals
            // const_ItemFB. The dictionary's values are always null, and only its keys carry
            // meaning. Returns null when the CPU type or that attribute is absent.
            if (m_tabNotSupported.ContainsKey(strTypCpu))
            {
                XML_NotSupported val = m_tabNotSupported[strTypCpu];
                if (val != null)
                {
                    if (val.Tab.ContainsKey(const_ItemFB))
                        return val.Tab[const_ItemFB];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the highest of the three default revisions for the CPU type, or null if the type
        /// is unknown. In that case, all three out values stay 0.
        /// </summary>
        public int? GetDefaultRevCPU(out int iRevFB, out int iRevInput, out int iRevOutput, string strTypCPU)
        {
            int iRev = 0;

            //-- Defaults
            iRevFB = iRevInput = iRevOutput = 0;
            if (m_tabDefaults.ContainsKey(strTypCPU))
            {
                iRevFB = m_tabDefaults[strTypCPU].RevFBs;
                iRevInput = m_tabDefaults[strTypCPU].RevInputs;
                iRevOutput = m_tabDefaults[strTypCPU].RevOutputs;

                // The running maximum starts at 0, so negative revisions never raise it. For
                // example, FBs 5, Inputs 7 and Outputs 6 give a result of 7.
                if (iRevFB > iRev)
                    iRev = iRevFB;

                if (iRevInput > iRev)
                    iRev = iRevInput;

                if (iRevOutput > iRev)
                    iRev = iRevOutput;

                return iRev;
            }
            else return null;
        }

        /// <summary>
        /// Finds the lowest revision entry whose version is not below the CPU firmware version and
        /// that lists this CPU type, and returns that entry's stored revision number. Returns null
        /// when there is none.
        /// </summary>
        public int? GetRevCPU(double dbVersionCPU, string strTypCPU)
        {
            // Sorting by the numeric value rather than the text keeps "10.0" after "9.5".
            var val = from elem in m_tabRevisions                  
                      orderby Convert.ToDouble(elem.Key, CultureInfo.InvariantCulture.NumberFormat) ascending
                      select elem;


            // Both sides are scaled by 10^7 and converted to ulong, which rounds to the nearest
            // integer and absorbs double noise. For example, 2.15 becomes 21500000. A negative
            // version makes the conversion throw OverflowException.
            ulong fwVersionCpu = Convert.ToUInt64(dbVersionCPU * 10000000);
            foreach (var node in val)
            {
                ulong checkVersionCpu = Convert.ToUInt64(Convert.ToDouble(node.Key, CultureInfo.InvariantCulture.NumberFormat) * 10000000);
                // With entries "2.1" and "2.2", a CPU version of 2.15 skips 2.1 (21000000) and
                // matches 2.2 (22000000), provided that entry lists strTypCPU. Otherwise the
                // search continues with higher entries.
                if (checkVersionCpu >= fwVersionCpu)
                {
                    if (node.Value.FwCpu.ContainsKey(strTypCPU))
                    {
                        return node.Value.FwCpu[strTypCPU].Value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the release with the smallest Rev that is at least iSearchRev for this CPU type,
        /// or null if none exists. strTypCPU must be in the normalised form: uppercase, without
        /// "FW".
        /// </summary>
        public XML_Release SearchCpuReleaseFromRevision(int iSearchRev, string strTypCPU)
        {
            // Ordern nach rev (aufsteigend)
            var val = from c in m_ListReleases
                      where (c.Ident == strTypCPU)
                      orderby c.Rev ascending
                      select c;

            // With releases Rev 3, 5 and 8 for the type, a search for 4 returns the Rev 5 entry. A
            // search for 9 returns null.
            foreach(XML_Release entry in val.ToList())
            {
                if (entry.Rev < iSearchRev)
                    continue;

                return entry;
            }

            return null;
        }

        //--- ende firmware revision
         
         
        public int GetBibFbId(string strNameFB)
        {
            // Linear search by exact, case-sensitive name. Returns 0 when nothing matches. If
            // several blocks share a name, which ID is returned depends on Hashtable order.
            IDictionaryEnumerator dicList = m_tabItem.GetEnumerator();
            while (dicList.MoveNext())
            {
                XML_Fb fbItem = dicList.Value as XML_Fb;
                if (fbItem != null)
                if (fbItem.Text == strNameFB)
                    return fbItem.ID;
            }

            return 0;
        }

        /// <summary>
        /// Builds one SaProperty per function block and IO block, named "FBTYP_" followed by the
        /// ID. Each holds the block text under "BEZ" plus one value per port, holding the port's
        /// Bezeichnung.
        /// </summary>
        public List<SaProperty>  CreateDescFB()
        {
            List<SaProperty> list = new List<SaProperty>();

            IDictionaryEnumerator dicList = m_tabItem.GetEnumerator();
            while (dicList.MoveNext())
            {
                object item = dicList.Value;
                if (item != null)
                {
                    if (item is XML_Fb)
                    {
                        XML_Fb val = (XML_Fb)item;
                   
                        SaProperty fbContent = new SaProperty("FBTYP_" + val.ID.ToString());
                        fbContent.SetItemValue("BEZ", val.Text);

                        IPortProperties[] ioList = val.CreateEAList();
                        foreach (IPortProperties node in ioList)
                        {
                            // The port number is padded to two digits with "d2", so Nr 3 gives the
                            // suffix "03", while Nr 12 stays "12".
                            fbContent.SetItemValue(node.IdentStr + node.Nr.ToString("d2"), node.Bezeichnung);
                        }

                        list.Add(fbContent);
                    }
                    else if (item is XML_IO)
                    {
                        XML_IO val = (XML_IO)item;

                        SaProperty fbContent = new SaProperty("FBTYP_" + val.ID.ToString());
                        fbContent.SetItemValue("BEZ", val.Text);

                        IPortProperties[] ioList = val.CreateEAList();
                        foreach (IPortProperties node in ioList)
                        {
                            fbContent.SetItemValue(node.IdentStr + node.Nr.ToString("d2"), node.Bezeichnung);
                        }

                        list.Add(fbContent);
                    }
                }
                
            }
            
            return list;
        }

        #endregion

        #region Property

        public object this[int iID]
        {
            get
            {
                // Returns null for an unknown ID. Otherwise the result may be any of the five item
                // types, so callers must type-test it.
                object item = m_tabItem[iID];
                return item;
            }
        }

        /// <summary>
        /// These metadata values are empty strings until Load has read them.
        /// </summary>
        public string Version
        {
            get
            {
                return m_strListVersion;
            }
        }

        public string Datum
        {
            get
            {
                return m_strListDatum;
            }
        }

        public string Autor
        {
            get
            {
                return m_strListAutor;
            }
        }

        public string Kommentar
        {
            get
            {
                return m_strListKommentar;
            }
        }

        #endregion

    }
    #endregion

    // for firmware revision´
    #region XML_Version_Default
    [Serializable]
    public class XML_Default : ICloneable
    {
        #region Defines

        /// <summary>
        /// Attribute names read from one child of the DEFAULT node. The child's element name
        /// identifies the CPU type, and these three attributes give its default revisions.
        /// </summary>
        public const string const_Inputs = "Inputs";
        public const string const_Outputs = "Outputs";
        public const string const_FBs = "FBs";

        #endregion

        #region Field

        private string m_strFwCPU = "";

        /// <summary>
        /// These stay -1 when the constructor returns early. The CPU key also stays empty in that
        /// case.
        /// </summary>
        private int m_iInputs = -1;
        private int m_iOutputs = -1;
        private int m_iFBs = -1;

        #endregion

        #region Property

        public string FwCPU
        {
            get
            {
                return m_strFwCPU;
            }
        }

        public int RevInputs
        {
            get
            {
                return m_iInputs;
            }
        }

        public int RevOutputs
        {
            get
            {
                return m_iOutputs;
            }
        }

        public int RevFBs
        {
            get
            {
                return m_iFBs;
            }
        }
        #endregion


        #region Constructor

        /// <summary>
        /// Used only by Clone. All fields are strings or ints, so a field-by-field copy is fully
        /// independent.
        /// </summary>
        private XML_Default(XML_Default val)
        {
           
            m_strFwCPU = val.m_strFwCPU;
            m_iInputs = val.m_iInputs;
            m_iOutputs = val.m_iOutputs;
            m_iFBs = val.m_iFBs;
        }


        /// <summary>
        /// Skips a null node, a blank name, or a node without attributes, leaving the defaults in
        /// place.
        /// </summary>
        public XML_Default(XmlNode cNode)
        {
            if (cNode == null)
                return;

            if (cNode.Name == null)
                return;

            if (cNode.Name.Trim().Length <= 0)
                return;
            
            XML_AttributList cAttrList = new XML_AttributList(cNode);
            if (cAttrList == null)
                return;

            if (cAttrList.Count <= 0)
                return;

            // Uppercasing first makes the "FW" removal case-insensitive, and it removes every
            // occurrence, not just a prefix. For example, "fwAbc" becomes "ABC".
            m_strFwCPU = cNode.Name.ToUpper().Replace("FW", "");
            // Int32.Parse throws on non-numeric text, and that exception aborts Load through its
            // catch block.
            m_iInputs = Int32.Parse(cAttrList.GetValue(const_Inputs));
            m_iOutputs = Int32.Parse(cAttrList.GetValue(const_Outputs));
            m_iFBs = Int32.Parse(cAttrList.GetValue(const_FBs));
        }

        public object Clone()
        {
            return (object) new XML_Default(this);
        }
        #endregion

    }
    #endregion


    #region XML_Version_Revision
    /// <summary>
    /// One REVISION element. The Ident, Date and Comment attributes describe the revision, and
    /// every other attribute maps a CPU type to its firmware revision number.
    /// </summary>
    [Serializable]
    public class XML_Revision : ICloneable
    {
        #region Defines

        public const string const_Ident = "Ident";
        public const string const_Date = "Date";
        public const string const_Comment = "Comment";

        #endregion

        #region Field

        private string m_strIdent = "";
        private DateTime m_dt = DateTime.MinValue;
        private string m_strComment = "";

        /* Key: Firmware-CPU, Value: KeyValuePair<string Version, letzte Revision der Firmware>
         */
        private Dictionary<string,KeyValuePair<string, int>> m_tabFwCpu = new Dictionary<string, KeyValuePair<string, int>>(); 

        #endregion

        #region Property

        public string Ident
        {
            get
            {
                return m_strIdent;
            }
        }

        public DateTime Date
        {
            get
            {
                return m_dt;
            }
        }

        public string Comment
        {
            get
            {
                return m_strComment;
            }
        }

        public Dictionary<string, KeyValuePair<string, int>> FwCpu
        {
            get
            {
                return m_tabFwCpu;
            }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// Copies the dictionary into a new instance, so adding to a clone's FwCpu leaves the
        /// original unchanged. The entries are strings and ints, so no deeper copy is needed.
        /// </summary>
        private XML_Revision(XML_Revision val)
        {
            m_strIdent = val.m_strIdent;
            m_dt = val.m_dt;
            m_strComment = val.m_strComment;

            m_tabFwCpu = new Dictionary<string, KeyValuePair<string, int>>(val.m_tabFwCpu);
        }


        /// <summary>
        /// Only an element named REVISION, compared case-insensitively after trimming, is parsed.
        /// Any other node leaves an empty Ident.
        /// </summary>
        public XML_Revision(XmlNode cNode)
        {
            if (cNode == null)
                return;

            if (cNode.Name == null)
                return;

            if (cNode.Name.Trim().ToUpper() != "REVISION")
                return;

            XML_AttributList cAttrList = new XML_AttributList(cNode);
            if (cAttrList == null)
                return;

            if (cAttrList.Count <= 0)
                return;

            foreach (XML_Attribut cAttr in cAttrList.List)
            {
                // The three known attribute names are matched case-sensitively. Any other spelling
                // falls through to the default branch and is treated as a CPU entry.
                switch (cAttr.Name)
                {
                    case const_Ident:
                        {
                            m_strIdent = cAttr.Value.Trim();
                        }
                        break;

                    case const_Comment:
                        {
                            m_strComment = cAttr.Value.Trim();
                        }
                        break;

                    case const_Date:
                        {
                            try
                            {
                                // DateTime.Parse uses the current culture. An unparsable date is
                                // ignored and leaves DateTime.MinValue.
                                m_dt = DateTime.Parse(cAttr.Value.Trim());
                            }
                            catch (Exception)
                            {
                            }
                        }
                        break;

                    default:
                        {
                            //--> Firmware CPU
                            string key = cAttr.Name.ToUpper().Replace("FW", "");
                            // If the same CPU key appears twice, the first one wins. The continue
                            // moves on to the next attribute.
                            if (m_tabFwCpu.ContainsKey(key))
                                continue;

                            string val = cAttr.Value.Trim();
                            // A leading "*" marks "V1", and any other value marks "V2". Every "*"
                            // is stripped before conversion, so "*12" gives ("V1", 12) and "15"
                            // gives ("V2", 15).
                            string version = (val.StartsWith("*")) ? "V1" : "V2";
                            
                            m_tabFwCpu.Add(key, new KeyValuePair<string, int>(version, GpConvert.ToInt(val.Replace("*",""))));
                        }
                        break;
                }
            }
        }

        public object Clone()
        {
            return (object)new XML_Revision(this);
        }
        #endregion

    }
    #endregion

    #region XML_Release
    /// <summary>
    /// One RELEASE element that ties a CPU type and a revision number to a release version and
    /// date. Load keeps these in a list sorted by Rev.
    /// </summary>
    [Serializable]
    public class XML_Release : ICloneable
    {
        #region Defines

        public const string const_Ident = "Ident";
        public const string const_Rev = "Rev";
        public const string const_Date = "Date";
        public const string const_ReleaseVersion = "ReleaseVersion";

        #endregion

        #region Field

        private string m_strIdent = "";
        /// <summary>
        /// Stays -1 when the node is skipped or has no Rev attribute.
        /// </summary>
        private int m_iRev = -1;
        private DateTime m_dt = DateTime.MinValue;
        private string m_strReleaseVersion = "";

        #endregion

        #region Property

        public string Ident
        {
            get
            {
                return m_strIdent;
            }
        }

        public int Rev
        {
            get
            {
                return m_iRev;
            }
        }

        public DateTime Date
        {
            get
            {
                return m_dt;
            }
        }

        public string ReleaseVersion
        {
            get
            {
                return m_strReleaseVersion;
            }
        }
        #endregion


        #region Constructor

        private XML_Release(XML_Release val)
        {
            m_strIdent = val.m_strIdent;
            m_iRev = val.m_iRev;
            m_dt = val.m_dt;
            m_strReleaseVersion = val.m_strReleaseVersion;
        }


        /// <summary>
        /// Only an element named RELEASE is parsed. Attributes not listed in the switch are
        /// ignored.
        /// </summary>
        public XML_Release(XmlNode cNode)
        {
            if (cNode == null)
                return;

            if (cNode.Name == null)
                return;

            if (cNode.Name.Trim().ToUpper() != "RELEASE")
                return;

            XML_AttributList cAttrList = new XML_AttributList(cNode);
            if (cAttrList == null)
                return;

            if (cAttrList.Count <= 0)
                return;

            foreach (XML_Attribut cAttr in cAttrList.List)
            {
                switch (cAttr.Name)
                {
                    case const_Ident:
                        {
                            // Uppercasing before removing "FW" makes the Ident comparable with the
                            // CPU keys used elsewhere. For example, " fwAbc" becomes "ABC".
                            m_strIdent = cAttr.Value.ToUpper().Trim().Replace("FW", "");
                        }
                        break;

                    case const_Rev:
                        {
                            // Every "*" is stripped first, so "*7" and "7" both give revision 7.
                            m_iRev = GpConvert.ToInt(cAttr.Value.Replace("*", ""));
                            
                        }
                        break;

                    case const_ReleaseVersion:
                        {
                            m_strReleaseVersion = cAttr.Value.Trim();
                        }
                        break;

                    case const_Date:
                        {
                            try
                            {
                                // As in XML_Revision, an unparsable date is ignored and leaves
                                // DateTime.MinValue.
                                m_dt = DateTime.Parse(cAttr.Value.Trim());
                            }
                            catch (Exception)
                            {
                            }
                        }
                        break;
                }
            }
        }

        public object Clone()
        {
            return (object)new XML_Release(this);
        }

        #endregion
    }
    #endregion


    #region XML_NotSupported
    /// <summary>
    /// One child of the NotSupported node. The element name gives the CPU type, and each attribute
    /// lists the IDs that are not supported for that CPU.
    /// </summary>
    [Serializable]
    public class XML_NotSupported : ICloneable
    {

        #region Field

        private string m_strFwCPU = "";
       
        /// <summary>
        /// Keyed by the uppercased attribute name. Each inner dictionary serves as a set of IDs,
        /// with all values null.
        /// </summary>
        private Dictionary<string, Dictionary<int, object>> m_tab = new Dictionary<string, Dictionary<int, object>>();

        #endregion

        #region Property

        public string FwCPU
        {
            get
            {
                return m_strFwCPU;
            }
        }

        public Dictionary<string, Dictionary<int, object>> Tab
        {
            get
            {
                return m_tab;
            }
        }
        #endregion


        #region Constructor

        /// <summary>
        /// Copies each inner dictionary, so ID sets can be changed in a clone without affecting the
        /// original.
        /// </summary>
        private XML_NotSupported(XML_NotSupported val)
        {

            m_strFwCPU = val.m_strFwCPU;
            foreach (var node in val.m_tab)
                m_tab.Add(node.Key, new Dictionary<int, object>(node.Value));
        }

        /// <summary>
        /// Skips a null node, a blank name, or a node without attributes. The CPU key is normalised
        /// the same way as in XML_Default.
        /// </summary>
        public XML_NotSupported(XmlNode cNode)
        {
            if (cNode == null)
                return;

            if (cNode.Name == null)
                return;

            if (cNode.Name.Trim().Length <= 0)
                return;


            XML_AttributList cAttrList = new XML_AttributList(cNode);
            if (cAttrList == null)
                return;

            if (cAttrList.Count <= 0)
                return;

            //--> cNode.Name --> fwCPU
            m_strFwCPU = cNode.Name.ToUpper().Replace("FW", "");

            //<fwCPU_1029 FbTyp="7 ; 8 ; 130 ; 200 ; 201" />
            foreach (XML_Attribut val in cAttrList.List)
            {
                // When two attributes differ only in case, the first one wins.
                string valName = val.Name.ToUpper();
                if (m_tab.ContainsKey(valName))
                    continue;

                Dictionary<int, object> valElem = new Dictionary<int,object>();
                // A value of "7 ; 8 ; 130" is split on ';' and trimmed to the set {7, 8, 130}. A
                // repeated ID is stored once.
                string[] values = val.Value.ToUpper().Trim().Split(';');
                foreach (string text in values)
                {
                    int iVal = GpConvert.ToInt(text.Trim());
                    if (!valElem.ContainsKey(iVal))
                        valElem.Add(iVal, null);
                }

                m_tab.Add(valName, valElem);
            }
        }

        public object Clone()
        {
            return (object)new XML_NotSupported(this);
        }

        #endregion


    }
    #endregion

    //--- ende firmware revision
}
