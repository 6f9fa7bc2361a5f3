// Stand-in for Crownwood DotNetMagic, written for this project: the leaves and sequences of TabbedGroups.

using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
    /// <summary>
    /// An item of a <see cref="TabGroupSequence"/>: a leaf of pages or a nested sequence.
    /// </summary>
    public abstract class TabGroupBase
    {
        protected readonly TabbedGroups m_tabbedGroups;

        internal TabGroupSequence ParentSequence = null;

        protected TabGroupBase(TabbedGroups tabbedGroups)
        {
            m_tabbedGroups = tabbedGroups;
        }

        /// <summary>
        /// The control that shows the item inside its sequence.
        /// </summary>
        internal abstract Control GroupControl { get; }
    }

    /// <summary>
    /// A group of pages shown in one tab control, with a button that asks to close the shown page.
    /// </summary>
    public class TabGroupLeaf : TabGroupBase
    {
        private readonly Panel m_panel = new Panel();
        private readonly TabControl m_tabControl = new TabControl();
        // A label as button: it shows its glyph at this small size.
        private readonly Label m_btnClose = new Label();

        internal TabGroupLeaf(TabbedGroups tabbedGroups) : base(tabbedGroups)
        {
            m_tabControl.Dock = DockStyle.Fill;
            m_btnClose.Text = "x";
            m_btnClose.Size = new Size(18, 18);
            m_btnClose.TextAlign = ContentAlignment.MiddleCenter;
            m_btnClose.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_btnClose.Cursor = Cursors.Hand;
            m_btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_btnClose.Visible = false;
            m_panel.Controls.Add(m_tabControl);
            m_panel.Controls.Add(m_btnClose);
            m_panel.Resize += delegate { m_btnClose.Location = new Point(m_panel.ClientSize.Width - m_btnClose.Width - 2, 1); };
            m_btnClose.BringToFront();

            m_btnClose.Click += delegate
            {
                if (m_tabControl.SelectedTab != null)
                    m_tabbedGroups.RequestClose(this, m_tabControl.SelectedTab);
            };
            m_tabControl.Enter += delegate { m_tabbedGroups.ActiveLeaf = this; };
            m_tabControl.MouseDown += delegate { m_tabbedGroups.ActiveLeaf = this; };
            m_tabControl.MouseUp += OnTabMouseUp;
            m_tabControl.SelectionChanged += delegate { m_tabbedGroups.LeafPagesChanged(this); };
            m_tabControl.ControlAdded += delegate { PagesChanged(); };
            m_tabControl.ControlRemoved += delegate { PagesChanged(); };
        }

        public TabPageCollection TabPages
        {
            get { return m_tabControl.TabPages; }
        }

        public int Count
        {
            get { return m_tabControl.TabPages.Count; }
        }

        internal TabControl TabControl
        {
            get { return m_tabControl; }
        }

        internal override Control GroupControl
        {
            get { return m_panel; }
        }

        private void PagesChanged()
        {
            m_btnClose.Visible = m_tabControl.TabPages.Count > 0;
            m_tabbedGroups.LeafPagesChanged(this);
        }

        /// <summary>
        /// A right click on a tab shows that page and offers its context menu.
        /// </summary>
        private void OnTabMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            for (int i = 0; i < m_tabControl.TabPages.Count; i++)
            {
                if (m_tabControl.GetTabRect(i).Contains(e.Location))
                {
                    TabPage page = m_tabControl.TabPages[i];
                    m_tabControl.SelectedTab = page;
                    m_tabbedGroups.ShowPageContextMenu(this, page, e.Location);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Items placed side by side (Horizontal) or one above the other (Vertical), each given an
    /// equal share of the space.
    /// </summary>
    public class TabGroupSequence : TabGroupBase
    {
        private readonly List<TabGroupBase> m_items = new List<TabGroupBase>();
        private readonly Panel m_panel = new Panel();
        private LayoutDirection m_direction = LayoutDirection.Horizontal;

        internal TabGroupSequence(TabbedGroups tabbedGroups) : base(tabbedGroups)
        {
            m_panel.Layout += delegate { LayoutItems(); };
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public TabGroupBase this[int index]
        {
            get { return m_items[index]; }
        }

        internal LayoutDirection Direction
        {
            get { return m_direction; }
            set { m_direction = value; Reposition(); }
        }

        internal override Control GroupControl
        {
            get { return m_panel; }
        }

        public TabGroupSequence AddNewSequence()
        {
            TabGroupSequence sequence = new TabGroupSequence(m_tabbedGroups);
            // A nested sequence runs across its parent.
            sequence.m_direction = m_direction == LayoutDirection.Horizontal ? LayoutDirection.Vertical : LayoutDirection.Horizontal;
            Insert(m_items.Count, sequence);
            return sequence;
        }

        public TabGroupLeaf AddNewLeaf()
        {
            TabGroupLeaf leaf = new TabGroupLeaf(m_tabbedGroups);
            Insert(m_items.Count, leaf);
            m_tabbedGroups.LeafPagesChanged(leaf);
            return leaf;
        }

        /// <summary>
        /// Removes every item. The controls shown in the pages are not disposed.
        /// </summary>
        public void Clear()
        {
            RemoveAll();
            m_tabbedGroups.GroupsChanged();
        }

        public void Reposition()
        {
            m_panel.PerformLayout();
        }

        internal void RemoveAll()
        {
            while (m_items.Count > 0)
                RemoveAt(m_items.Count - 1);
        }

        internal void Insert(int index, TabGroupBase item)
        {
            item.ParentSequence = this;
            m_items.Insert(index, item);
            item.GroupControl.Dock = DockStyle.None;
            m_panel.Controls.Add(item.GroupControl);
            Reposition();
        }

        internal void RemoveAt(int index)
        {
            TabGroupBase item = m_items[index];
            m_items.RemoveAt(index);
            item.ParentSequence = null;
            m_panel.Controls.Remove(item.GroupControl);
            Reposition();
        }

        /// <summary>
        /// Each item gets an equal share of the panel here, and no resize bar is placed between
        /// items, unlike DotNetMagic, whose tabbed groups have bars that the user drags to resize
        /// neighbouring groups.
        /// </summary>
        private void LayoutItems()
        {
            Rectangle rc = m_panel.ClientRectangle;
            int n = m_items.Count;
            for (int i = 0; i < n; i++)
            {
                Control control = m_items[i].GroupControl;
                if (m_direction == LayoutDirection.Horizontal)
                    control.Bounds = new Rectangle(rc.Width * i / n, 0, rc.Width * (i + 1) / n - rc.Width * i / n, rc.Height);
                else
                    control.Bounds = new Rectangle(0, rc.Height * i / n, rc.Width, rc.Height * (i + 1) / n - rc.Height * i / n);
            }
        }
    }
}
