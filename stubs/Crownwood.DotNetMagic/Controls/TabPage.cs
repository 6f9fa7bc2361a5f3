// Stand-in for Crownwood DotNetMagic, written for this project: a tab page that holds one control.

using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    /// <summary>
    /// A page of a <see cref="TabControl"/>. The page shows one control filling it; a form is
    /// shown inside the page as a child window. The image comes either directly or from the page's
    /// own image list.
    /// </summary>
    public class TabPage : System.Windows.Forms.TabPage
    {
        private Control m_control = null;
        private ImageList m_imageList = null;
        private int m_imageIndex = -1;
        private Image m_image = null;
        private bool m_bSelectOnAdd = false;

        public TabPage(string title, Control control)
        {
            Text = title;
            Control = control;
        }

        public TabPage(string title, Control control, Image image) : this(title, control)
        {
            m_image = image;
        }

        public TabPage(string title, Control control, ImageList imageList, int imageIndex) : this(title, control)
        {
            m_imageList = imageList;
            m_imageIndex = imageIndex;
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// The control shown in the page. Setting null takes the control out of the page without
        /// disposing it, so it can be shown again later in another page.
        /// </summary>
        public Control Control
        {
            get { return m_control; }
            set
            {
                if (m_control == value)
                    return;
                if (m_control != null && m_control.Parent == this)
                    Controls.Remove(m_control);
                m_control = value;
                if (m_control != null)
                {
                    Form form = m_control as Form;
                    if (form != null)
                    {
                        form.TopLevel = false;
                        form.FormBorderStyle = FormBorderStyle.None;
                    }
                    m_control.Dock = DockStyle.Fill;
                    Controls.Add(m_control);
                    m_control.Visible = true;
                }
            }
        }

        public ImageList ImageList
        {
            get { return m_imageList; }
            set { m_imageList = value; UpdateOwnerImage(); }
        }

        public new int ImageIndex
        {
            get { return m_imageIndex; }
            set { m_imageIndex = value; UpdateOwnerImage(); }
        }

        /// <summary>
        /// True while the page is the one shown by its tab control. Set before the page is added,
        /// the page is shown as soon as it is added.
        /// </summary>
        public bool Selected
        {
            get
            {
                TabControl owner = Parent as TabControl;
                return owner != null ? owner.SelectedTab == this : m_bSelectOnAdd;
            }
            set
            {
                TabControl owner = Parent as TabControl;
                if (owner == null)
                    m_bSelectOnAdd = value;
                else if (value)
                    owner.SelectedTab = this;
            }
        }

        internal bool SelectOnAdd
        {
            get { return m_bSelectOnAdd; }
            set { m_bSelectOnAdd = value; }
        }

        /// <summary>
        /// The image to show in the tab: the direct image, else the entry of the page's image list.
        /// </summary>
        internal Image TabImage
        {
            get
            {
                if (m_image != null)
                    return m_image;
                if (m_imageList != null && m_imageIndex >= 0 && m_imageIndex < m_imageList.Images.Count)
                    return m_imageList.Images[m_imageIndex];
                return null;
            }
        }

        private void UpdateOwnerImage()
        {
            TabControl owner = Parent as TabControl;
            if (owner != null)
                owner.UpdatePageImage(this);
        }
    }
}
