// Stand-in for Crownwood DotNetMagic, written for this project: pages in groups of tab controls (the MDI area).

using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
    public class TGCloseRequestEventArgs : EventArgs
    {
        public TGCloseRequestEventArgs(TabPage tabPage)
        {
            TabPage = tabPage;
        }

        public TabPage TabPage { get; private set; }
    }

    /// <summary>
    /// Handed out while a page is written: the page's element is open in XmlOut, so handlers add
    /// their own attributes to it.
    /// </summary>
    public class TGPageSavingEventArgs : EventArgs
    {
        public TGPageSavingEventArgs(TabPage tabPage, XmlTextWriter xmlOut)
        {
            TabPage = tabPage;
            XmlOut = xmlOut;
        }

        public TabPage TabPage { get; private set; }
        public XmlTextWriter XmlOut { get; private set; }
    }

    /// <summary>
    /// Handed out while a page is read: XmlIn stands on the page's element. Cancel drops the page.
    /// </summary>
    public class TGPageLoadingEventArgs : EventArgs
    {
        public TGPageLoadingEventArgs(TabPage tabPage, XmlTextReader xmlIn)
        {
            TabPage = tabPage;
            XmlIn = xmlIn;
        }

        public TabPage TabPage { get; private set; }
        public XmlTextReader XmlIn { get; private set; }
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// The menu about to be shown for a tab; it is shown only if it still has items.
    /// </summary>
    public class TGContextMenuEventArgs : EventArgs
    {
        public TGContextMenuEventArgs(ContextMenuStrip contextMenuStrip)
        {
            ContextMenuStrip = contextMenuStrip;
        }

        public ContextMenuStrip ContextMenuStrip { get; private set; }
    }

    /// <summary>
    /// Pages held in leaves (tab controls) that are arranged in nested sequences. One leaf is the
    /// active one; its shown page is the active page. The layout with its pages can be written to
    /// and read from XML, the pages' own data being written and read by the handlers of
    /// PageSaving and PageLoading.
    /// </summary>
    public class TabbedGroups : UserControl
    {
        public delegate void PageChangeHandler(TabbedGroups tg, TabPage tp);
        public delegate void PageCloseRequestHandler(TabbedGroups tg, TGCloseRequestEventArgs e);
        public delegate void PageSavingHandler(TabbedGroups tg, TGPageSavingEventArgs e);
        public delegate void PageLoadingHandler(TabbedGroups tg, TGPageLoadingEventArgs e);

        public event PageChangeHandler PageChanged;
        public event PageCloseRequestHandler PageCloseRequest;
        public event PageSavingHandler PageSaving;
        public event PageLoadingHandler PageLoading;

        private readonly TabGroupSequence m_root;
        private TabGroupLeaf m_activeLeaf = null;
        private TabPage m_lastActivePage = null;
        private bool m_bAtLeastOneLeaf = false;
        private bool m_bLoading = false;

        public TabbedGroups()
        {
            m_root = new TabGroupSequence(this);
            m_root.GroupControl.Dock = DockStyle.Fill;
            Controls.Add(m_root.GroupControl);
        }

        public TabGroupSequence RootSequence
        {
            get { return m_root; }
        }

        public LayoutDirection RootDirection
        {
            get { return m_root.Direction; }
            set { m_root.Direction = value; }
        }

        /// <summary>
        /// Keeps an (empty) leaf in place whenever the last one would go.
        /// </summary>
        public bool AtLeastOneLeaf
        {
            get { return m_bAtLeastOneLeaf; }
            set { m_bAtLeastOneLeaf = value; EnsureLeaf(); }
        }

        public TabGroupLeaf ProminentLeaf { get; set; }
        public Color ResizeBarColor { get; set; }
        public bool SaveControls { get; set; }
        public string RebalanceMenuText { get; set; }

        /// <summary>
        /// The leaf last entered or set; the first leaf when that one is gone.
        /// </summary>
        public TabGroupLeaf ActiveLeaf
        {
            get { return IsInTree(m_activeLeaf) ? m_activeLeaf : FirstLeaf(); }
            set
            {
                m_activeLeaf = value;
                CheckActivePage();
            }
        }

        public TabPage ActiveTabPage
        {
            get
            {
                TabGroupLeaf leaf = ActiveLeaf;
                return leaf != null ? leaf.TabControl.SelectedTab : null;
            }
        }

        public TabGroupLeaf FirstLeaf()
        {
            bool bFound = true;
            return NextLeaf(m_root, null, ref bFound);
        }

        /// <summary>
        /// The leaf after the given one, in the order the layout is written (depth first).
        /// </summary>
        public TabGroupLeaf NextLeaf(TabGroupLeaf leaf)
        {
            bool bFound = false;
            return NextLeaf(m_root, leaf, ref bFound);
        }

        public TabGroupLeaf LeafForPage(TabPage page)
        {
            for (TabGroupLeaf leaf = FirstLeaf(); leaf != null; leaf = NextLeaf(leaf))
                if (leaf.TabPages.Contains(page))
                    return leaf;
            return null;
        }

        /// <summary>
        /// Removes empty leaves and sequences and lifts the only item of a sequence into its
        /// parent.
        /// </summary>
        public void Compact()
        {
            CompactSequence(m_root);
            if (m_root.Count == 1 && m_root[0] is TabGroupSequence)
            {
                TabGroupSequence only = (TabGroupSequence)m_root[0];
                m_root.RemoveAt(0);
                m_root.Direction = only.Direction;
                while (only.Count > 0)
                {
                    TabGroupBase item = only[0];
                    only.RemoveAt(0);
                    m_root.Insert(m_root.Count, item);
                }
            }
            GroupsChanged();
        }

        /// <summary>
        /// Gives the page's handlers the chance to close it; then takes it out if it is still there.
        /// </summary>
        internal void RequestClose(TabGroupLeaf leaf, TabPage page)
        {
            if (PageCloseRequest != null)
                PageCloseRequest(this, new TGCloseRequestEventArgs(page));
            if (leaf.TabPages.Contains(page))
                leaf.TabPages.Remove(page);
            Compact();
        }

        internal void ShowPageContextMenu(TabGroupLeaf leaf, TabPage page, Point pt)
        {
            ContextMenuStrip cms = new ContextMenuStrip();
            cms.Items.Add("Schließen", null, delegate { RequestClose(leaf, page); });
            OnPageContextMenu(new TGContextMenuEventArgs(cms));
            if (cms.Items.Count > 0)
                cms.Show(leaf.TabControl, pt);
        }

        /// <summary>
        /// Called with the menu of a tab before it is shown; derived classes may change its items.
        /// </summary>
        public virtual void OnPageContextMenu(TGContextMenuEventArgs e)
        {
        }

        public byte[] SaveConfigToArray()
        {
            return SaveConfigToArray(Encoding.Unicode);
        }

        public byte[] SaveConfigToArray(Encoding encoding)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                XmlTextWriter xmlOut = new XmlTextWriter(ms, encoding);
                xmlOut.Formatting = Formatting.Indented;
                xmlOut.WriteStartDocument();
                xmlOut.WriteStartElement("TabbedGroups");
                SaveSequence(xmlOut, m_root);
                xmlOut.WriteEndElement();
                xmlOut.WriteEndDocument();
                xmlOut.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Replaces the layout and its pages by those of an array written by SaveConfigToArray.
        /// </summary>
        public void LoadConfigFromArray(byte[] buffer)
        {
            using (XmlTextReader xmlIn = new XmlTextReader(new MemoryStream(buffer)))
            {
                xmlIn.WhitespaceHandling = WhitespaceHandling.None;
                xmlIn.MoveToContent();
                if (xmlIn.Name != "TabbedGroups")
                    throw new ArgumentException("No TabbedGroups configuration");

                // The active page is reported once, when all is loaded.
                m_bLoading = true;
                try
                {
                    m_root.RemoveAll();
                    TabGroupLeaf active = null;
                    if (!xmlIn.IsEmptyElement)
                    {
                        xmlIn.Read();
                        if (xmlIn.MoveToContent() == XmlNodeType.Element && xmlIn.Name == "Sequence")
                            LoadSequence(xmlIn, m_root, ref active);
                    }
                    if (active != null)
                        m_activeLeaf = active;
                }
                finally
                {
                    m_bLoading = false;
                }
                GroupsChanged();
            }
        }

        internal void LeafPagesChanged(TabGroupLeaf leaf)
        {
            if (leaf == ActiveLeaf)
                CheckActivePage();
        }

        internal void GroupsChanged()
        {
            EnsureLeaf();
            m_root.Reposition();
            CheckActivePage();
        }

        private void EnsureLeaf()
        {
            if (m_bAtLeastOneLeaf && FirstLeaf() == null)
                m_root.AddNewLeaf();
        }

        /// <summary>
        /// Raises PageChanged when the active page is another one than last reported.
        /// </summary>
        private void CheckActivePage()
        {
            TabPage page = ActiveTabPage;
            if (m_bLoading || page == m_lastActivePage)
                return;
            m_lastActivePage = page;
            if (PageChanged != null)
                PageChanged(this, page);
        }

        private bool IsInTree(TabGroupBase item)
        {
            while (item != null && item != m_root)
                item = item.ParentSequence;
            return item == m_root;
        }

        private static TabGroupLeaf NextLeaf(TabGroupSequence seq, TabGroupLeaf after, ref bool bFound)
        {
            for (int i = 0; i < seq.Count; i++)
            {
                TabGroupLeaf leaf = seq[i] as TabGroupLeaf;
                if (leaf != null)
                {
                    if (bFound)
                        return leaf;
                    if (leaf == after)
                        bFound = true;
                }
                else
                {
                    TabGroupLeaf found = NextLeaf((TabGroupSequence)seq[i], after, ref bFound);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        private static void CompactSequence(TabGroupSequence seq)
        {
            for (int i = seq.Count - 1; i >= 0; i--)
            {
                TabGroupSequence sub = seq[i] as TabGroupSequence;
                if (sub != null)
                {
                    CompactSequence(sub);
                    if (sub.Count == 0)
                        seq.RemoveAt(i);
                    else if (sub.Count == 1)
                    {
                        TabGroupBase only = sub[0];
                        sub.RemoveAt(0);
                        seq.RemoveAt(i);
                        seq.Insert(i, only);
                    }
                }
                else if (((TabGroupLeaf)seq[i]).Count == 0)
                    seq.RemoveAt(i);
            }
        }

        private void SaveSequence(XmlTextWriter xmlOut, TabGroupSequence seq)
        {
            xmlOut.WriteStartElement("Sequence");
            xmlOut.WriteAttributeString("Direction", seq.Direction.ToString());
            for (int i = 0; i < seq.Count; i++)
            {
                TabGroupLeaf leaf = seq[i] as TabGroupLeaf;
                if (leaf == null)
                {
                    SaveSequence(xmlOut, (TabGroupSequence)seq[i]);
                    continue;
                }
                xmlOut.WriteStartElement("Leaf");
                xmlOut.WriteAttributeString("Active", (leaf == ActiveLeaf).ToString());
                for (int p = 0; p < leaf.Count; p++)
                {
                    TabPage page = leaf.TabPages[p];
                    xmlOut.WriteStartElement("Page");
                    xmlOut.WriteAttributeString("Title", page.Title);
                    xmlOut.WriteAttributeString("Selected", page.Selected.ToString());
                    if (PageSaving != null)
                        PageSaving(this, new TGPageSavingEventArgs(page, xmlOut));
                    xmlOut.WriteEndElement();
                }
                xmlOut.WriteEndElement();
            }
            xmlOut.WriteEndElement();
        }

        private void LoadSequence(XmlTextReader xmlIn, TabGroupSequence seq, ref TabGroupLeaf active)
        {
            seq.Direction = xmlIn.GetAttribute("Direction") == LayoutDirection.Vertical.ToString() ? LayoutDirection.Vertical : LayoutDirection.Horizontal;
            if (xmlIn.IsEmptyElement)
            {
                xmlIn.Read();
                return;
            }
            xmlIn.Read();
            while (xmlIn.MoveToContent() == XmlNodeType.Element)
            {
                if (xmlIn.Name == "Sequence")
                    LoadSequence(xmlIn, seq.AddNewSequence(), ref active);
                else if (xmlIn.Name == "Leaf")
                    LoadLeaf(xmlIn, seq.AddNewLeaf(), ref active);
                else
                    xmlIn.Skip();
            }
            xmlIn.ReadEndElement();
        }

        private void LoadLeaf(XmlTextReader xmlIn, TabGroupLeaf leaf, ref TabGroupLeaf active)
        {
            if (xmlIn.GetAttribute("Active") == bool.TrueString)
                active = leaf;
            if (xmlIn.IsEmptyElement)
            {
                xmlIn.Read();
                return;
            }
            xmlIn.Read();
            TabPage selected = null;
            while (xmlIn.MoveToContent() == XmlNodeType.Element)
            {
                if (xmlIn.Name == "Page")
                {
                    TabPage page = new TabPage(xmlIn.GetAttribute("Title"), null);
                    bool bSelected = xmlIn.GetAttribute("Selected") == bool.TrueString;
                    TGPageLoadingEventArgs e = new TGPageLoadingEventArgs(page, xmlIn);
                    if (PageLoading != null)
                        PageLoading(this, e);
                    if (!e.Cancel)
                    {
                        leaf.TabPages.Add(page);
                        if (bSelected)
                            selected = page;
                    }
                }
                xmlIn.Skip();
            }
            xmlIn.ReadEndElement();
            if (selected != null)
                selected.Selected = true;
        }
    }
}
