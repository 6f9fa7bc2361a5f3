// Stand-in for Crownwood DotNetMagic, written for this project: a control that the docking manager shows at a side.

using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
    /// <summary>
    /// Sides at which a content is docked.
    /// </summary>
    public enum State
    {
        DockLeft,
        DockRight,
        DockTop,
        DockBottom
    }

    /// <summary>
    /// One control of a docking manager with its titles. Title is the short name, FullTitle the
    /// caption shown above the docked control.
    /// </summary>
    public class Content
    {
        private readonly DockingManager m_manager;
        private string m_title = "";
        private string m_fullTitle = "";

        internal Content(DockingManager manager, Control control, string title, Image image)
        {
            m_manager = manager;
            Control = control;
            m_title = m_fullTitle = title;
            Image = image;
            CloseButton = true;
        }

        public Control Control { get; private set; }
        public Image Image { get; private set; }
        public object Tag { get; set; }
        public string UniqueName { get; set; }

        public string Title
        {
            get { return m_title; }
            set { m_title = value; m_manager.ContentChanged(this); }
        }

        public string FullTitle
        {
            get { return m_fullTitle; }
            set { m_fullTitle = value; m_manager.ContentChanged(this); }
        }

        /// <summary>
        /// Whether the docked content offers a button that hides it.
        /// </summary>
        public bool CloseButton
        {
            get { return m_bCloseButton; }
            set { m_bCloseButton = value; m_manager.ContentChanged(this); }
        }
        private bool m_bCloseButton;

        // Where and how the content is docked; set by the manager.
        internal State DockState = State.DockLeft;
        internal int DockSize = 200;
        internal bool Visible = false;
        internal ContentHost Host = null;
    }

    /// <summary>
    /// The contents of a docking manager.
    /// </summary>
    public class ContentCollection : IEnumerable
    {
        private readonly DockingManager m_manager;
        private readonly List<Content> m_list = new List<Content>();

        internal ContentCollection(DockingManager manager)
        {
            m_manager = manager;
        }

        /// <summary>
        /// Creates the content for a control; it is shown by AddContentWithState or ShowContent.
        /// </summary>
        public Content Add(Control control, string title, Image image)
        {
            Content c = new Content(m_manager, control, title, image);
            m_list.Add(c);
            return c;
        }

        public Content FindUniqueName(string uniqueName)
        {
            foreach (Content c in m_list)
                if (c.UniqueName == uniqueName)
                    return c;
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return m_list.GetEnumerator();
        }
    }
}
