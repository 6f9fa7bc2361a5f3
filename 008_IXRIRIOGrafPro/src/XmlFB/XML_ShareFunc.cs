/*
 * Collects helpers for XML function-block descriptions: node lookup by name, text and hashtable
 * conversion, filtering of ports into compact arrays, and colour lookup by name through reflection
 * over System.Drawing.Color. XML_StructGroup and XML_GroupCategory read their values from a node's
 * attributes through XML_AttributList. CSaDescriptionFbObjectTree loads one XML file into two
 * name-keyed tables of these and returns them as lists, optionally sorted by LfdNr.
 * CSaAppLibObjectTree scans three library folders on disk into lists exposed as live properties.
 * Each of its Load methods clears its own list first and clears it again when an exception is
 * caught.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

using System.Xml;
using Microsoft.Win32;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.EventLog;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.E33_Utils.Exception;


namespace IXRIRIO.GrafPro.XmlFB
{
    /// <summary>
    /// Zusammenfassung für XML_ShareFunc.
    /// </summary>
    public class XML_ShareFunc
    {
        // *********************************************************************************************
        static public XmlNode GetXmlNode(string strName, ArrayList list)
        {
            // A linear scan returns the first node whose Name equals strName exactly,
            // case-sensitive. A null list or no match gives null, and null entries are skipped.
            if (list!=null)
            {
                foreach (XmlNode n in list)
                {
                    if (n!=null && n.Name==strName) return n;
                }
            }
            return null;
        }
        // *********************************************************************************************
        static public string ConvertErsatztextToString(Hashtable tab)
        {
            // The keys are looked up only as boxed ints 0 to 19, so keys of other types or out of
            // range are ignored. For {0:"Aus", 2:"Ein"} the result is 0="Aus" 2="Ein" with a
            // trailing space.
            string strRet="";
            for (int i=0; i<20; i++)
            {
                // The cast requires string values; a value of another type throws
                // InvalidCastException.
                string strValue = (string)tab[i];
                if (strValue != null)
                {
                    strRet+=i.ToString()+"=\""+strValue+"\" ";
                }
            }
            return strRet;
        }
        // *********************************************************************************************
        static public Hashtable DeepCloneHashTable(Hashtable tab)
        {
            // The copy goes only one level down. Keys are shared, values implementing ICloneable
            // are replaced by their Clone() result (as deep as that Clone goes), and all other
            // values are shared by reference.
            Hashtable tabNew = new Hashtable();
            IDictionaryEnumerator ide = tab.GetEnumerator();
            while (ide.MoveNext())
            {
                ICloneable clone = ide.Value as ICloneable;
                object obj = null;
                if (clone!=null) obj = clone.Clone();
                else  obj = ide.Value;
                tabNew.Add(ide.Key, obj);
            }
            return tabNew;
        }
        // *********************************************************************************************
        static public Hashtable DeepCloneIOTable(Hashtable tab, IBausteinUpdate IFBausteinUpdate)
        {
            // Only XML_Input and XML_Output values are copied, through their copy constructors,
            // and each copy is given IFBausteinUpdate. Values of any other type are left out of
            // the new table.
            Hashtable tabNew = new Hashtable();
            IDictionaryEnumerator ide = tab.GetEnumerator();
            while (ide.MoveNext())
            {
                if (ide.Value is XML_Input) tabNew.Add(ide.Key, new XML_Input((XML_Input)ide.Value, IFBausteinUpdate) );
                else if (ide.Value is XML_Output) tabNew.Add(ide.Key, new XML_Output((XML_Output)ide.Value, IFBausteinUpdate) );
            }
            return tabNew;
        }
        // *********************************************************************************************
        static public IPortProperties[] CreatePortArrayFromSortedList(ArrayList list, XmlBausteinPortFilter myFilter)
        {
            // list.Count is an upper bound for the result, so matches are packed into this
            // oversized array, counted by iCount, and then copied into an exact-length array. The
            // original order of the list is kept.
            IPortProperties[] tempArray = new IPortProperties[list.Count];

            int iCount=0;
            // Every element must be an IPortProperties or null, because the foreach casts each
            // one. Null entries are skipped under every filter.
            foreach (IPortProperties x in list)
            {
                if (x != null)
                {
                    switch(myFilter)
                    {
                        case XmlBausteinPortFilter.REQUIRED:
                            if (x.Required) tempArray[iCount++] = x;
                            break;
                        case XmlBausteinPortFilter.EXTERN:
                            if (x.Use==XmlPortUse.Extern) tempArray[iCount++] = x;
                            break;
                        case XmlBausteinPortFilter.INTERN:
                            if (x.Use==XmlPortUse.Intern) tempArray[iCount++] = x;
                            break;
                        case XmlBausteinPortFilter.BACNET_LINKED:
                            // A link text of only whitespace counts as no link, here and in the
                            // other text-based filters.
                            string shLinkDesc = x.BACnetLnkDesc;
                            if (shLinkDesc!=null && shLinkDesc.Trim().Length>0) tempArray[iCount++] = x;
                            break;
                        case XmlBausteinPortFilter.BACNET_LINKED_WITHOUT_WERT_AND_AUTODP:
                            {
                                // Each null text is turned into "" before trimming, so the length
                                // tests below need no null checks.
                                string shLink = x.BACnetLnkDesc!=null? x.BACnetLnkDesc.Trim() : "";
                                if (shLink.Length > 0)
                                {
                                    string shW = x.BACWERT!=null? x.BACWERT.Trim() : "";
                                    string shA = x.BACAUTODP!=null? x.BACAUTODP.Trim() : "";
                                    string shG = x.GPAUTODP!=null? x.GPAUTODP.Trim() : "";
                                    // A port passes only if it is linked and BACWERT, BACAUTODP
                                    // and GPAUTODP are all empty after trimming. A linked port
                                    // with BACWERT " 5 " is excluded, and one with BACWERT "  " is
                                    // kept.
                                    if (shW.Length<=0 && shA.Length<=0 && !(shG.Length>0)) tempArray[iCount++] = x;
                                }
                            }
                            break;
                        case XmlBausteinPortFilter.BACNET_AUTODP:
                            string shAutoDpBac = x.BACAUTODP;
                            if (shAutoDpBac!=null && shAutoDpBac.Trim().Length>0) tempArray[iCount++] = x;
                            break;
                        case XmlBausteinPortFilter.GP_AUTODP:
                            string shAutoDpGp = x.GPAUTODP;
                            if (shAutoDpGp!=null && shAutoDpGp.Trim().Length>0) tempArray[iCount++] = x;
                            break;
                        case XmlBausteinPortFilter.AUTODP:
                            {
                                string shBacAuto = (x.BACAUTODP!=null ? x.BACAUTODP.Trim() : "");
                                string shGpAuto = (x.GPAUTODP!=null ? x.GPAUTODP.Trim() : "");
                                // A port passes when either auto data point text is non-blank, so
                                // this result is the union of the BACNET_AUTODP and GP_AUTODP
                                // results.
                                if (shBacAuto.Length>0 || shGpAuto.Length>0) tempArray[iCount++] = x;
                            }
                            break;

                        // Any filter value without its own case, such as REQUIRED-independent
                        // values not listed above, keeps every non-null port.
                        default:
                            tempArray[iCount++] = x;
                            break;
                    }
                }
            }

            // Only the first iCount slots hold matches; copying them drops the unused null tail,
            // so callers can use Length directly.
            IPortProperties[] tempArray2 = new IPortProperties[iCount];
            for (int i=0; i<iCount; i++) tempArray2[i] = tempArray[i];

            return tempArray2;
        }
        // *********************************************************************************************
        static public Color GetColorFromString(string strColorName)
        {
            // Ermittelt FarbKonstante aus Farb-Namen-String

            Color color = new Color();
            // Reflection collects the public properties of Color, which include the static named
            // colours such as Red. A static property ignores the instance passed to GetValue.
            Type type = color.GetType();
            PropertyInfo[] pInfo = type.GetProperties();
            foreach (PropertyInfo pi in pInfo)
            {
                if (pi!=null)
                {
                    // Names are compared exactly, with case: "Red" matches, while "red" and " Red"
                    // do not.
                    if (pi.Name == strColorName)
                    {
                        object obj = pi.GetValue(color, null) ;
                        if (obj is Color) return (Color)obj;
                    }
                }
            }
            // An unknown name, null, or a non-Color property such as "R" falls through to
            // Transparent, so this method never throws for a bad name.
            return Color.Transparent;
        }

        // *********************************************************************************************
        static public SolidBrush GetSolidBrushFromString(string strColorName)
        {
            // Each call creates a new SolidBrush. SolidBrush is IDisposable, so the caller owns
            // the brush and must dispose it.
            Color color = GetColorFromString(strColorName);
            return new SolidBrush(color);
        }

        // *********************************************************************************************
        static public void EnumColorList()
        {
            // The target file is FarbTabelle.txt in DriveUtil.XMLPfad(). StreamWriter overwrites
            // an existing file.
            System.IO.StreamWriter file = new StreamWriter(DriveUtil.XMLPfad()+"\\FarbTabelle.txt");
            file.WriteLine("Farbtabelle für XML-Dateien => Attribut \"Color\"");
            file.WriteLine("");
            file.WriteLine("gültige Zeichenketten (Strings) sind ...");
            file.WriteLine("");
            
            Color color = new Color();
            Type type = color.GetType();
            int iNr=1;
            PropertyInfo[] pInfo = type.GetProperties();
            foreach( PropertyInfo pi in pInfo)
            {
                // GetValue runs on every property, including instance ones such as R or IsEmpty on
                // a default Color. Only results that are a Color are listed.
                object obj = pi.GetValue(color, null) ;
                if (obj is Color)
                {
                    // Entries are numbered from 1 with three digits, for example: 001.
                    // "AliceBlue". The order is that of GetProperties.
                    string shMerk = " "+iNr.ToString("d3")+ ". \""+pi.Name+"\"";
                    file.WriteLine(shMerk);
                    iNr++;
                }
            }

            file.Close();
        }

    }


    /// <summary>
    /// Struktur zum Speichern der Gruppe ... ein Objekt (Baustein) gehhört zu genau einer Gruppe
    /// </summary>
    // *********************************************************************************************
    [Serializable] 
    public class XML_StructGroup
    {
        #region CONSTANTS
        /// <summary>
        /// These constants are the XML attribute names read by the constructor below.
        /// </summary>
        public const string const_lfdNr = "LfdNr";
        public const string const_Name = "Name";
        public const string const_Text = "Text";
        public const string const_Lang = "TALText";
        public const string const_Icon = "Icon";
        #endregion

        #region PRIVATE
        // Werte
        private int m_iLfdNr=0;
        private string m_strName="";
        private string m_strText="";
        private string m_strLang="";
        private string m_strIcon="";
        #endregion

        // *****************************************************************************************
        // CConstructor
        // *****************************************************************************************
        public XML_StructGroup(XmlNode cNode)
        {
            // When the node yields no attributes, every field keeps its default: 0 and empty
            // strings.
            XML_AttributList filter = new XML_AttributList(cNode);
            // int.Parse throws when the LfdNr text is not an integer. The exception leaves this
            // constructor, and CSaDescriptionFbObjectTree.Load wraps and rethrows it.
            if (filter!=null && filter.Count>0)
            {
                // Sind hier Werte enthalten
                m_iLfdNr = int.Parse(filter.GetValue(const_lfdNr));
                m_strName = filter.GetValue(const_Name);
                m_strText = filter.GetValue(const_Text);
                m_strLang = filter.GetValue(const_Lang);
                m_strIcon = filter.GetValue(const_Icon);
            }
        }
        // *****************************************************************************************
        // Wertübergabe
        // *****************************************************************************************
        public int LfdNr { get {return m_iLfdNr;} }
        public string Name { get {return m_strName;} }
        public string Text { get {return m_strText;} }
        public string SymbLangStr { get {return m_strLang;} }
        public string Icon { get {return m_strIcon;} }
        // *********************************************************************************************
    }

    /// <summary>
    /// Struktur zum Speichern der Kagegorien ... mehhrere Objekte (Bausteine) gehhören zu einer Kategorie
    /// </summary>
    // *********************************************************************************************
    [Serializable] 
    public class XML_GroupCategory
    {
        #region CONSTANTS
        public const string const_lfdNr = "LfdNr";
        public const string const_Name = "Name";
        public const string const_Text = "Text";
        public const string const_Lang = "TALText";
        /// <summary>
        /// The ObjektGruppe attribute names the group a category belongs to; GetListKategory
        /// filters on this value.
        /// </summary>
        public const string const_ObjektGruppe = "ObjektGruppe";
        public const string const_Icon = "Icon";
        public const string const_FringeColor = "FringeColor";
        public const string const_CenterColor = "CenterColor";
        #endregion

        #region PRIVATE
        // Werte
        private int m_iLfdNr=0;
        private string m_strName="";
        private string m_strText="";
        private string m_strLang="";
        private string m_strObjektGruppe="";
        private string m_strIcon="";
        private string m_strFringeColor="";
        private string m_strCenterColor="";
        #endregion

        // *****************************************************************************************
        // CConstructor
        // *****************************************************************************************
        public XML_GroupCategory(XmlNode cNode)
        {
            XML_AttributList filter = new XML_AttributList(cNode);
            if (filter!=null && filter.Count>0)
            {
                // Sind hier Werte enthalten
                m_iLfdNr = int.Parse(filter.GetValue(const_lfdNr));
                m_strName = filter.GetValue(const_Name);
                m_strText = filter.GetValue(const_Text);
                m_strLang = filter.GetValue(const_Lang);
                m_strObjektGruppe = filter.GetValue(const_ObjektGruppe);
                m_strIcon = filter.GetValue(const_Icon);
                m_strCenterColor = filter.GetValue(const_CenterColor);
                m_strFringeColor = filter.GetValue(const_FringeColor);

                // An empty CenterColor sets both colours to "WhiteSmoke" and discards any
                // FringeColor given. An empty FringeColor alone copies CenterColor. With
                // CenterColor "Red" and no FringeColor, both become "Red".
                if (!(m_strCenterColor.Length>0))
                {
                    m_strFringeColor = m_strCenterColor = "WhiteSmoke";
                }
                else
                {
                    if (!(m_strFringeColor.Length>0)) m_strFringeColor=m_strCenterColor;
                }
            }
        }
        // *****************************************************************************************
        // Wertübergabe
        // *****************************************************************************************
        public int LfdNr { get {return m_iLfdNr;} }
        public string Name { get {return m_strName;} }
        public string Text { get {return m_strText;} }
        public string SymbLangStr { get {return m_strLang;} }
        public string ObjektGruppe { get {return m_strObjektGruppe;} }
        public string Icon { get {return m_strIcon;} }
        public string FringeColor { get {return m_strFringeColor;} }
        public string CenterColor { get {return m_strCenterColor;} }
        // *****************************************************************************************
    }


    // *********************************************************************************************
    // Allgemeiner objektbezogener XML-Parser
    // CSaDescriptionFbObjectTree ... version and more from root object
    // SubNode ObjektGruppen with childs ObjektGruppe
    // SubNode Kategorien    with childs Kategorie
    // *********************************************************************************************
    public class CSaDescriptionFbObjectTree
    {
        #region CONSTANTS
        /// <summary>
        /// These constants are the element names read from the root (file metadata) and the names
        /// of the two section nodes with their child elements.
        /// </summary>
        public const string const_ListVersion="ListVersion";
        public const string const_ListDatum="ListDatum";
        public const string const_ListAutor="ListAutor";
        public const string const_ListKommentar="ListKommentar";

        public const string const_ObjektGruppen="ObjektGruppen";
        public const string const_ObjektGruppe="ObjektGruppe";
        public const string const_Kategorien="Kategorien";
        public const string const_Kategorie="Kategorie";
        #endregion

        #region PRIVATE
        private string m_strListVersion="";
        private string m_strListDatum="";
        private string m_strListAutor="";
        private string m_strListKommentar="";
        /// <summary>
        /// Both tables stay null until Load reaches the point where it builds them. GetGroup,
        /// GetGroupCategory and the list methods need a successful Load first, otherwise they throw
        /// NullReferenceException.
        /// </summary>
        private Hashtable m_tabGroups=null;
        private Hashtable m_tabCat=null;
        #endregion

        // *********************************************************************************************
        public CSaDescriptionFbObjectTree()
        {
        }
        // *********************************************************************************************
        public bool Load(string strXmlFile)
        {
            XmlDocument doc = new XmlDocument();

            try
            {
                // Load throws for a missing or malformed file. The catch below logs the exception
                // and rethrows it, so Load never reports these errors by returning false.
                doc.Load(strXmlFile);
                XmlNode rootNode = (XmlNode)doc;

                // ROOT
                m_strListVersion = XmlUtil.FindValue(rootNode, const_ListVersion);
                m_strListDatum = XmlUtil.FindValue(rootNode, const_ListDatum);
                m_strListAutor = XmlUtil.FindValue(rootNode, const_ListAutor);
                m_strListKommentar = XmlUtil.FindValue(rootNode, const_ListKommentar);

                XmlNode objGroupNode = XmlUtil.FindNodeByName(rootNode, const_ObjektGruppen);
                XmlNode objCatNode = XmlUtil.FindNodeByName(rootNode, const_Kategorien);

                // false is returned only when a section node is missing. In that case the metadata
                // fields are already set, while the tables keep their previous contents (or null).
                if (objGroupNode==null || objCatNode==null) return false;

                #region Gruppe
                // Liste mit allen Doku-Objekt-Grupppen
                ArrayList listXML_grp = XmlUtil.FindChildren(objGroupNode, const_ObjektGruppe);
                // Each load builds a new table, so entries from an earlier file do not remain.
                m_tabGroups = new Hashtable();
                foreach (XmlNode node in listXML_grp)
                {
                    XML_StructGroup cp = new XML_StructGroup(node);
                    // Groups with an empty Name are skipped. A duplicate Name makes Hashtable.Add
                    // throw ArgumentException, and the whole Load then fails through the catch
                    // below.
                    if (cp.Name!="") m_tabGroups.Add(cp.Name, cp);
                }
                #endregion

                #region Kategorie
                // Liste mit allen Kategorien für die Doku-Objekte
                ArrayList listXML_cat = XmlUtil.FindChildren(objCatNode, const_Kategorie);
                m_tabCat = new Hashtable();
                foreach (XmlNode node in listXML_cat)
                {
                    XML_GroupCategory cp = new XML_GroupCategory(node);
                    // Categories follow the same rule as groups: an empty name is skipped and a
                    // duplicate name fails the load.
                    if (cp.Name!="") m_tabCat.Add(cp.Name, cp);
                }
                #endregion

                // finish
                return true;
            }
            catch(Exception ex)
            {
                // The exception is wrapped with the file name, written to the error log and
                // rethrown, so callers must handle GPException.
                GPException gpEx = GPException.CastException(ex, "Fehler beim Auswerten der XLM-Datei <"+strXmlFile+">");
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), gpEx);
                throw gpEx;
            }
        }
        // *********************************************************************************************
        public XML_StructGroup GetGroup(string strName)
        {
            // An unknown name gives null, because the Hashtable indexer returns null for a missing
            // key. A null name throws ArgumentNullException.
            return m_tabGroups[strName] as XML_StructGroup;
        }
        // *********************************************************************************************
        public XML_GroupCategory GetGroupCategory(string strName)
        {
            return m_tabCat[strName] as XML_GroupCategory;
        }
        // *********************************************************************************************
        public ArrayList GetListGroups(bool bSort)
        {
            // Without sorting, the order is the Hashtable's enumeration order, which has no
            // relation to LfdNr or to the file.
            ArrayList tab = new ArrayList();
            // 7.1.2 Umsetzung der Gruppen auf Bildschirm
            IDictionaryEnumerator e = m_tabGroups.GetEnumerator();
            while (e.MoveNext())
            {
                XML_StructGroup obj = e.Value as XML_StructGroup;
                if (obj!=null) tab.Add(obj);
            }

            // ArrayList.Sort is not stable, so groups with equal LfdNr may come back in any order.
            if (bSort) tab.Sort(new CGroupSortByLfdNr());
            return tab;
        }
        // *********************************************************************************************
        public ArrayList GetListKategory(bool bSort, string strGroup)
        {
            ArrayList tab = new ArrayList();
            // 7.1.2 Umsetzung der Gruppen auf Bildschirm
            IDictionaryEnumerator e = m_tabCat.GetEnumerator();
            while (e.MoveNext())
            {
                XML_GroupCategory obj = e.Value as XML_GroupCategory;
                // == on strings is an exact, case-sensitive comparison. A category whose
                // ObjektGruppe is "Heizung" does not appear for strGroup "heizung".
                if (obj!=null && obj.ObjektGruppe==strGroup) tab.Add(obj);
            }

            if (bSort) tab.Sort(new CKatSortByLfdNr());
            return tab;
        }
        // *********************************************************************************************

        #region CLASS CGroupSortByLfdNr
        // *********************************************************************************************
        private class CGroupSortByLfdNr : IComparer
        {
            #region IComparer Member
            // *********************************************************************************************
            int IComparer.Compare(Object x, Object y)
            {
                // Sorting is ascending by LfdNr: 3 against 7 gives -1, so 3 comes first. Both
                // arguments must be XML_StructGroup instances.
                XML_StructGroup xG = x as XML_StructGroup;
                XML_StructGroup yG = y as XML_StructGroup;

                if (xG.LfdNr < yG.LfdNr) return -1;
                else if (xG.LfdNr > yG.LfdNr) return 1;
                return 0;
            }
            // *********************************************************************************************
            #endregion
        }
        // *********************************************************************************************
        #endregion

        #region CLASS CKatSortByLfdNr
        // *********************************************************************************************
        private class CKatSortByLfdNr : IComparer
        {
            #region IComparer Member
            // *********************************************************************************************
            int IComparer.Compare(Object x, Object y)
            {
                // This comparer applies the same ascending LfdNr rule to categories.
                XML_GroupCategory xK = x as XML_GroupCategory;
                XML_GroupCategory yK = y as XML_GroupCategory;

                if (xK.LfdNr < yK.LfdNr) return -1;
                else if (xK.LfdNr > yK.LfdNr) return 1;
                return 0;
            }
            // *********************************************************************************************
            #endregion
        }
        // *********************************************************************************************
        #endregion
    }

    #region CLASS CSaAppLibObjectTree
    // *********************************************************************************************
    // Allgemeiner objektbezogener AppLib-Parser 
    // *********************************************************************************************
    public class CSaAppLibObjectTree
    {
        #region ItemKatList
        // Item mit Liste der zugeordneten Anwendungen
        // *********************************************************************************************
        public class ItemKatList
        {
            protected string m_strName="";
            /// <summary>
            /// The initial empty list is replaced by the list passed to the constructor, so the
            /// item refers to the caller's list rather than a copy.
            /// </summary>
            public List<ItemAppName> ListAppName = new List<ItemAppName>();

            // *********************************************************************************************
            public ItemKatList(string strName, List<ItemAppName> listAppName)
            {
                m_strName = strName;
                ListAppName = listAppName;
            }
            // *********************************************************************************************
            public string Name { get {return m_strName;} }
            // *********************************************************************************************
        }
        // *********************************************************************************************
        #endregion

        #region ItemAppName
        // *********************************************************************************************
        public class ItemAppName
        {
            /// <summary>
            /// XML marks an application found through its .xml file and SOAP one found through its
            /// .gap file.
            /// </summary>
            public enum AppTyp {XML=0, SOAP=1};

            protected AppTyp m_typApp=AppTyp.XML;
            /// <summary>
            /// The five-argument constructor leaves this false; LoadUserBib uses the six-argument
            /// one to create user-library entries with true.
            /// </summary>
            protected bool m_bDeleteable=false;
            protected string m_strName="";
            protected string m_strComment="";
            protected string m_strXmlFileName="";
            protected string m_strPdfFileName="";

            // *********************************************************************************************
            public ItemAppName(AppTyp typApp, string strName, string strComment, string strXmlFileName, string strPdfFileName)
            {
                m_typApp = typApp;
                m_strName = strName;
                m_strComment = strComment;
                m_strXmlFileName = strXmlFileName;
                m_strPdfFileName = strPdfFileName;
            }
            // *********************************************************************************************
            public ItemAppName(AppTyp typApp, bool bDeleteable, string strName, string strComment, string strXmlFileName, string strPdfFileName)
            {
                m_typApp = typApp;
                m_bDeleteable = bDeleteable;
                m_strName = strName;
                m_strComment = strComment;
                m_strXmlFileName = strXmlFileName;
                m_strPdfFileName = strPdfFileName;
            }
            // *********************************************************************************************
            public AppTyp TypApp { get {return m_typApp;} }
            public bool Deleteable { get {return m_bDeleteable;} }
            public string Name { get {return m_strName;} }
            public string Comment { get {return m_strComment;} }
            public string XmlFileName { get {return m_strXmlFileName;} }
            public string PdfFileName { get {return m_strPdfFileName;} }
            // *********************************************************************************************
        }
        // *********************************************************************************************
        public class CItemAppNameSortByName : IComparer<ItemAppName>
        {
            int IComparer<ItemAppName>.Compare(ItemAppName o1, ItemAppName o2)
            {
                // string.CompareTo is culture-sensitive, and a null Name on the left side throws.
                return o1.Name.CompareTo(o2.Name);
            }
        }
        #endregion

        #region ItemVisuElem
        // *********************************************************************************************
        public class ItemVisuElem
        {
            protected string m_strName="";
            protected string m_strComment="";
            protected string m_strFileName="";

            // *********************************************************************************************
            public ItemVisuElem(string strName, string strComment, string strFileName)
            {
                m_strName = strName;
                m_strComment = strComment;
                m_strFileName = strFileName;
            }
            // *********************************************************************************************
            public string Name { get {return m_strName;} }
            public string Comment { get {return m_strComment;} }
            public string FileName { get {return m_strFileName;} }
            // *********************************************************************************************
        }
        #endregion

        #region PRIVATE
        protected string NameFromPath(string str)
        {
            try
            {
                // The part after the last separator is returned: "C:\Lib\Heizung" gives "Heizung".
                // A path without a separator, or ending in one, gives "". A null argument is
                // caught and also gives "".
                int pos = str.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                if (pos>=0) return str.Substring(pos+1);
            }
            catch (Exception) {}
            return "";
        }
        // *********************************************************************************************
        protected string ReadAllTextInFile(string strFileName)
        {
            string strPtx = "";

            try
            {
                // A missing file or a failed read gives "", so the description of an application
                // is optional.
                if (System.IO.File.Exists(strFileName))
                    strPtx = System.IO.File.ReadAllText(strFileName);
            }
            catch (Exception){}

            return strPtx;
        }
        #endregion

        // *********************************************************************************************
        private List<ItemKatList> m_listAppKat = new List<ItemKatList>();
        /// <summary>
        /// An empty m_strAppLib means no library is loaded. LoadBib returns false when the path
        /// yields no name, and LoadUserBib may later fill in a fallback name.
        /// </summary>
        private string m_strAppLib = "";
        private string m_strAppLibPath = "";
        // *********************************************************************************************
        private List<ItemAppName> m_listAppUserBib = new List<ItemAppName>();
        /// <summary>
        /// This field is set only when the user library folder exists, so it keeps its earlier
        /// value otherwise.
        /// </summary>
        private string m_strAppUserBibPath = "";
        // *********************************************************************************************
        private List<ItemVisuElem> m_listVisuElemBib = new List<ItemVisuElem>();
        private string m_strVisuElemBibPath = "";
        // *********************************************************************************************
        public CSaAppLibObjectTree()
        {
        }

        // *********************************************************************************************
        public bool LoadBib(string strAppLibPath)
        {
            // A blank argument selects DriveUtil.AppLibPfad(); any other value gets "$AppLib"
            // appended, so "D:\Proj" becomes "D:\Proj\$AppLib". A null argument throws inside the
            // try and ends as a failed load.
            try
            {
                // Default is AppLib
                if (!(strAppLibPath.Trim().Length>0))
                    strAppLibPath = DriveUtil.AppLibPfad();
                else
                    strAppLibPath = System.IO.Path.Combine(strAppLibPath, "$AppLib");

                // Inner lists are cleared before the outer one. Any list a caller got earlier
                // through AppLib, or through an ItemKatList, is therefore emptied as well and not
                // left stale.
                m_strAppLib = m_strAppLibPath = "";
                foreach (ItemKatList item in m_listAppKat)
                {
                    item.ListAppName.Clear();
                }
                m_listAppKat.Clear();
                
                m_strAppLibPath = strAppLibPath;
                m_strAppLib = NameFromPath(m_strAppLibPath);
                // A path whose last part is empty, for example one ending in a separator, stops
                // the load here with an empty library.
                if (!(m_strAppLib.Trim().Length>0)) return false;

                // Verzeichnisse untersuchen
                string[] listKat = System.IO.Directory.GetDirectories(m_strAppLibPath);
                // The expected layout is
                // AppLib\<category>\<application>\<AnlagenPfadPart2>\<application>.xml or .gap.
                // Each subdirectory here is one category.
                if (listKat!=null)
                foreach( string strKat in listKat)
                {
                    // A category is added even when it holds no valid applications, so empty
                    // categories still appear in AppLib.
                    string strK = NameFromPath(strKat);
                    if (strK.Trim().Length>0)
                    {
                        // auf jeden Fall anlegen, auch wenn es keine Anwendungen in der Kategorie gibt
                        List<ItemAppName> listApp = new List<ItemAppName>();

                        // Kategorie !!!
                        string[] listApps = System.IO.Directory.GetDirectories(strKat);
                        if (listApp!=null)
                        foreach(string strApp in listApps)
                        {
                            string strA = NameFromPath(strApp);
                            if (strA.Trim().Length>0)
                            {
                                // $APP=?
                                string strAppPath = System.IO.Path.Combine(strApp, DriveUtil.AnlagenPfadPart2);
                                // The file names come from the application folder name: folder
                                // "Kessel" is looked up as Kessel.xml, Kessel.gap, Kessel.txt and
                                // Kessel.pdf.
                                string strXml = System.IO.Path.Combine(strAppPath, strA+".xml");
                                // A .xml file takes precedence over a .gap file. An application
                                // folder with neither file is skipped.
                                if (System.IO.File.Exists(strXml))
                                {
                                    // The .txt contents become the comment. The PDF path is stored
                                    // only when the file exists, otherwise "".
                                    string strD = ReadAllTextInFile(System.IO.Path.Combine(strAppPath, strA+".txt"));
                                    string strPdfTest = System.IO.Path.Combine(strAppPath, strA+".pdf");
                                    listApp.Add(new ItemAppName(ItemAppName.AppTyp.XML, strA, strD, strXml, System.IO.File.Exists(strPdfTest)? strPdfTest : "" ));
                                }
                                else
                                {
                                    string strGap = System.IO.Path.Combine(strAppPath, strA+".gap");
                                    if (System.IO.File.Exists(strGap))
                                    {
                                        string strD = ReadAllTextInFile(System.IO.Path.Combine(strAppPath, strA+".txt"));
                                        string strPdfTest = System.IO.Path.Combine(strAppPath, strA+".pdf");
                                        listApp.Add(new ItemAppName(ItemAppName.AppTyp.SOAP, strA, strD, strGap, System.IO.File.Exists(strPdfTest) ? strPdfTest : ""));
                                    }
                                }
                            }
                        }
                        // Applications within a category are sorted by name; categories are then
                        // sorted by name below.
                        listApp.Sort(new CItemAppNameSortByName());

                        // anlegen
                        m_listAppKat.Add( new ItemKatList(strK, listApp) );
                    }
                }
                m_listAppKat.Sort(new CItemKatListSortByName());

                return true;
            }
            catch (Exception exP)
            {
                // The error is translated with the library path, logged and shown in a message
                // box, and is not rethrown. The method then falls through to the clean-up below.
                string strMeld = LangUtils.Translate("GrafPro.LoadAnwendungsBib", m_strAppLibPath);
                GPException exPGP = GPException.CastException(exP, strMeld);
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), exPGP);
                SaErrorMessageBox.DisplayError(strMeld);
            }

            // ERROR
            foreach (ItemKatList item in m_listAppKat)
            {
                item.ListAppName.Clear();
            }
            // After a failure AppLib is empty, while AppLibName and AppLibPath keep whatever was
            // assigned before the exception.
            m_listAppKat.Clear();
            return false;
        }
        // *********************************************************************************************
        public bool LoadUserBib()
        {
            // The user library is flat: each subdirectory of DriveUtil.UserBibPfad() is one
            // application, using the same file layout as the application library.
            string strUserBibPath = DriveUtil.UserBibPfad();

            try
            {
                m_listAppUserBib.Clear();
                // A missing folder is not an error: the list stays empty and the method returns
                // true.
                if (System.IO.Directory.Exists(strUserBibPath))
                {
                    m_strAppUserBibPath = strUserBibPath;

                    // Unterverzeichnisse untersuchen
                    string[] listApps = System.IO.Directory.GetDirectories(m_strAppUserBibPath);
                    foreach(string strApp in listApps)
                    {
                        string strA = NameFromPath(strApp);
                        if (strA.Trim().Length>0)
                        {
                            // $APP=?
                            string strAppPath = System.IO.Path.Combine(strApp, DriveUtil.AnlagenPfadPart2);
                            string strXml = System.IO.Path.Combine(strAppPath, strA+".xml");
                            if (System.IO.File.Exists(strXml))
                            {
                                string strD = ReadAllTextInFile(System.IO.Path.Combine(strAppPath, strA+".txt"));
                                string strPdfTest = System.IO.Path.Combine(strAppPath, strA+".pdf");
                                // Entries from the user library are created with Deleteable set to
                                // true.
                                m_listAppUserBib.Add(new ItemAppName(ItemAppName.AppTyp.XML, true, strA, strD, strXml, System.IO.File.Exists(strPdfTest) ? strPdfTest : ""));
                            }
                            else
                            {
                                string strGap = System.IO.Path.Combine(strAppPath, strA+".gap");
                                if (System.IO.File.Exists(strGap))
                                {
                                    string strD = ReadAllTextInFile(System.IO.Path.Combine(strAppPath, strA+".txt"));
                                    string strPdfTest = System.IO.Path.Combine(strAppPath, strA+".pdf");
                                    m_listAppUserBib.Add(new ItemAppName(ItemAppName.AppTyp.SOAP, true, strA, strD, strGap, System.IO.File.Exists(strPdfTest) ? strPdfTest : ""));
                                }
                            }
                        }
                    }
                    m_listAppUserBib.Sort(new CItemAppNameSortByName());

                    // When user applications exist but no library name is set, the name becomes
                    // "$AppLib". LoadBib resets the name at its start, so this fallback only stays
                    // in place when LoadUserBib runs after LoadBib.
                    if (m_listAppUserBib.Count>0 && !(m_strAppLib.Trim().Length>0)) m_strAppLib = "$AppLib";
                }
                return true;
            }
            catch (Exception exP)
            {
                string strMeld = LangUtils.Translate("GrafPro.LoadUserAnwendungsBib", strUserBibPath);
                GPException exPGP = GPException.CastException(exP, strMeld);
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), exPGP);
                SaErrorMessageBox.DisplayError(strMeld);
            }

            m_listAppUserBib.Clear();
            return false;
        }
        // *********************************************************************************************
        public bool LoadVisuElemBib()
        {
            // Only files directly in the folder are listed; subfolders are ignored and the list is
            // not sorted.
            string strVisuElemBibPath = DriveUtil.VisuElementePfad();

            try
            {
                m_listVisuElemBib.Clear();
                if (System.IO.Directory.Exists(strVisuElemBibPath))
                {
                    m_strVisuElemBibPath = strVisuElemBibPath;

                    // Verzeichnis durchsuchen
                    string[] listFiles = System.IO.Directory.GetFiles(m_strVisuElemBibPath);
                    foreach(string strFile in listFiles)
                    {
                        string strF = NameFromPath(strFile);
                        if (strF.Trim().Length>0)
                        {
                            // The name includes the file extension, and the comment is always
                            // empty.
                            m_listVisuElemBib.Add( new ItemVisuElem(strF,"",strFile));
                        }
                    }
                }
                return true;
            }
            catch (Exception exP)
            {
                // Unlike the other two load methods, this message is not translated. It uses the
                // path stored in m_strVisuElemBibPath.
                string strMeld = "GrafPro.LoadVisuElemBib ("+m_strVisuElemBibPath+") fails";
                GPException exPGP = GPException.CastException(exP, strMeld);
                SaEventLog.Do.WriteToErrLog(MethodInfo.GetCurrentMethod(), exPGP);
                SaErrorMessageBox.DisplayError(strMeld);
            }

            m_listVisuElemBib.Clear();
            return false;
        }
        // *********************************************************************************************
        // GET/SET
        // *********************************************************************************************
        public List<ItemKatList> AppLib { get {return m_listAppKat;} }
        public string AppLibName { get {return m_strAppLib;} }
        public string AppLibPath { get {return m_strAppLibPath;} }

        public List<ItemAppName> AppUserBib { get {return m_listAppUserBib;} }
        public string AppUserBibPath { get {return m_strAppUserBibPath;} }

        public List<ItemVisuElem> VisuElemBib { get {return m_listVisuElemBib;} }
        public string VisuElemBibPath { get {return m_strVisuElemBibPath;} }
        // *********************************************************************************************
        public class CItemKatListSortByName : IComparer<ItemKatList>
        {
            /// <summary>
            /// Categories are compared by name with the same culture-sensitive CompareTo as
            /// applications.
            /// </summary>
            int IComparer<ItemKatList>.Compare(ItemKatList o1, ItemKatList o2)
            {
                return o1.Name.CompareTo(o2.Name);
            }
        }
    }
    #endregion
}
