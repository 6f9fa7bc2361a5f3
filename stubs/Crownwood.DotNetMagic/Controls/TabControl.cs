// Stand-in for Crownwood DotNetMagic, written for this project: a tab control of TabPage pages.

using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    public delegate void SelectTabHandler(TabControl sender, TabPage oldPage, TabPage newPage);

    /// <summary>
    /// Look of the tabs; the stand-in draws every appearance as the standard tab control.
    /// </summary>
    public enum VisualAppearance
    {
        MultiDocument
    }

    /// <summary>
    /// Colour scheme of the Office look; kept, not drawn.
    /// </summary>
    public enum OfficeStyle
    {
        Light
    }

    /// <summary>
    /// A tab control holding <see cref="TabPage"/> pages, built on the standard tab control. It
    /// reports each change of the shown page with the page shown before and the one shown now.
    /// </summary>
    public class TabControl : System.Windows.Forms.TabControl
    {
        // The base class has a nested TabPageCollection, hence the full names.
        private readonly Crownwood.DotNetMagic.Controls.TabPageCollection m_pages;
        private TabPage m_lastSelected = null;
        private readonly Dictionary<Image, int> m_tabImages = new Dictionary<Image, int>();

        public event SelectTabHandler SelectionChanged;

        public TabControl()
        {
            m_pages = new Crownwood.DotNetMagic.Controls.TabPageCollection(this);
        }

        public new Crownwood.DotNetMagic.Controls.TabPageCollection TabPages
        {
            get { return m_pages; }
        }

        /// <summary>
        /// The page shown; null when there is none. While a page is being removed the selected
        /// index may still point past the pages, which also gives null.
        /// </summary>
        public new TabPage SelectedTab
        {
            get
            {
                int index = SelectedIndex;
                return index >= 0 && index < base.TabPages.Count ? base.TabPages[index] as TabPage : null;
            }
            set { base.SelectedTab = value; }
        }

        /// <summary>
        /// True puts the tabs above the pages, false below them.
        /// </summary>
        public bool PositionTop
        {
            get { return Alignment == TabAlignment.Top; }
            set { Alignment = value ? TabAlignment.Top : TabAlignment.Bottom; }
        }

        public new VisualAppearance Appearance { get; set; }
        public OfficeStyle OfficeStyle { get; set; }
        public bool OfficeDockSides { get; set; }
        public bool OfficeHeaderBorder { get; set; }
        public bool ShowDropSelect { get; set; }
        public bool TextTips
        {
            get { return ShowToolTips; }
            set { ShowToolTips = value; }
        }

        /// <summary>
        /// Space in pixels between the page area and the control shown in it, one value per side.
        /// </summary>
        public int ControlLeftOffset { get; set; }
        public int ControlRightOffset { get; set; }
        public int ControlTopOffset { get; set; }
        public int ControlBottomOffset { get; set; }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            TabPage page = e.Control as TabPage;
            if (page != null)
            {
                page.Padding = new Padding(ControlLeftOffset, ControlTopOffset, ControlRightOffset, ControlBottomOffset);
                UpdatePageImage(page);
                if (page.SelectOnAdd)
                {
                    page.SelectOnAdd = false;
                    SelectedTab = page;
                }
            }
            CheckSelection();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            CheckSelection();
        }

        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            CheckSelection();
        }

        /// <summary>
        /// Raises SelectionChanged when the shown page differs from the one last reported.
        /// </summary>
        private void CheckSelection()
        {
            TabPage current = SelectedTab;
            if (current == m_lastSelected)
                return;
            TabPage old = m_lastSelected;
            m_lastSelected = current;
            if (SelectionChanged != null)
                SelectionChanged(this, old, current);
        }

        /// <summary>
        /// Puts the page's image into the control's image list, once per image.
        /// </summary>
        internal void UpdatePageImage(TabPage page)
        {
            Image image = page.TabImage;
            if (image == null)
            {
                ((System.Windows.Forms.TabPage)page).ImageIndex = -1;
                return;
            }
            if (ImageList == null)
                ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
            int index;
            if (!m_tabImages.TryGetValue(image, out index))
            {
                index = ImageList.Images.Count;
                ImageList.Images.Add(image);
                m_tabImages.Add(image, index);
            }
            ((System.Windows.Forms.TabPage)page).ImageIndex = index;
        }
    }

    /// <summary>
    /// The pages of a <see cref="TabControl"/>, typed as <see cref="TabPage"/>.
    /// </summary>
    public class TabPageCollection : IEnumerable
    {
        private readonly TabControl m_owner;

        internal TabPageCollection(TabControl owner)
        {
            m_owner = owner;
        }

        private System.Windows.Forms.TabControl.TabPageCollection Pages
        {
            get { return ((System.Windows.Forms.TabControl)m_owner).TabPages; }
        }

        public int Count
        {
            get { return Pages.Count; }
        }

        public TabPage this[int index]
        {
            get { return Pages[index] as TabPage; }
        }

        public void Add(TabPage page)
        {
            Pages.Add(page);
        }

        public void Remove(TabPage page)
        {
            Pages.Remove(page);
        }

        public void RemoveAt(int index)
        {
            Pages.RemoveAt(index);
        }

        internal bool Contains(TabPage page)
        {
            return Pages.Contains(page);
        }

        public IEnumerator GetEnumerator()
        {
            return Pages.GetEnumerator();
        }
    }
}
