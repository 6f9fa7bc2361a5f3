// Stand-in for Crownwood DotNetMagic, written for this project: docks contents at the sides of a host control.

using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Docking
{
    /// <summary>
    /// Docks its contents at the sides of the host control, each under a caption and beside a
    /// splitter; the inner control fills the space left. The caption's context menu lists the
    /// contents to show or hide them. Which contents are shown, where and how large, can be written
    /// to and read from XML.
    /// </summary>
    public class DockingManager
    {
        public delegate void ContextMenuHandler(ContextMenuStrip cms, CancelEventArgs cea);
        public delegate void SaveCustomConfigHandler(XmlTextWriter xmlOut);
        public delegate void LoadCustomConfigHandler(XmlTextReader xmlIn);

        public event ContextMenuHandler ContextMenu;
        public event SaveCustomConfigHandler SaveCustomConfig;
        public event LoadCustomConfigHandler LoadCustomConfig;

        private readonly Control m_host;
        private readonly ContentCollection m_contents;
        private Control m_innerControl = null;

        /// <summary>
        /// The stand-in draws every visual style alike.
        /// </summary>
        public DockingManager(Control host, VisualStyle vs)
        {
            m_host = host;
            m_contents = new ContentCollection(this);
        }

        public ContentCollection Contents
        {
            get { return m_contents; }
        }

        /// <summary>
        /// The stand-in docks only; contents never float.
        /// </summary>
        public bool AllowFloating { get; set; }

        /// <summary>
        /// The control that fills the host beside the docked contents.
        /// </summary>
        public Control InnerControl
        {
            get { return m_innerControl; }
            set
            {
                m_innerControl = value;
                if (m_innerControl != null)
                {
                    m_innerControl.Dock = DockStyle.Fill;
                    m_innerControl.BringToFront();
                }
            }
        }

        public void AddContentWithState(Content c, State state)
        {
            KeepSize(c);
            c.DockState = state;
            Show(c);
        }

        public void ShowContent(Content c)
        {
            KeepSize(c);
            Show(c);
        }

        public void HideContent(Content c)
        {
            KeepSize(c);
            c.Visible = false;
            if (c.Host != null)
                c.Host.SetVisible(false);
        }

        public byte[] SaveConfigToArray(Encoding encoding)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                XmlTextWriter xmlOut = new XmlTextWriter(ms, encoding);
                xmlOut.Formatting = Formatting.Indented;
                xmlOut.WriteStartDocument();
                xmlOut.WriteStartElement("DockingConfig");
                foreach (Content c in m_contents)
                {
                    xmlOut.WriteStartElement("Content");
                    xmlOut.WriteAttributeString("Name", NameOf(c));
                    xmlOut.WriteAttributeString("Visible", c.Visible.ToString());
                    xmlOut.WriteAttributeString("State", c.DockState.ToString());
                    KeepSize(c);
                    xmlOut.WriteAttributeString("Size", c.DockSize.ToString());
                    xmlOut.WriteEndElement();
                }
                xmlOut.WriteStartElement("CustomConfig");
                if (SaveCustomConfig != null)
                    SaveCustomConfig(xmlOut);
                xmlOut.WriteEndElement();
                xmlOut.WriteEndElement();
                xmlOut.WriteEndDocument();
                xmlOut.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Applies an array written by SaveConfigToArray to the contents with the same names.
        /// </summary>
        public void LoadConfigFromArray(byte[] buffer)
        {
            using (XmlTextReader xmlIn = new XmlTextReader(new MemoryStream(buffer)))
            {
                xmlIn.WhitespaceHandling = WhitespaceHandling.None;
                xmlIn.MoveToContent();
                if (xmlIn.Name != "DockingConfig")
                    throw new ArgumentException("No DockingManager configuration");
                if (xmlIn.IsEmptyElement)
                    return;
                xmlIn.Read();
                while (xmlIn.MoveToContent() == XmlNodeType.Element)
                {
                    if (xmlIn.Name == "Content")
                    {
                        Content c = FindByName(xmlIn.GetAttribute("Name"));
                        if (c != null)
                        {
                            bool bVisible = xmlIn.GetAttribute("Visible") == bool.TrueString;
                            if (!bVisible)
                                HideContent(c);
                            c.DockState = (State)Enum.Parse(typeof(State), xmlIn.GetAttribute("State"));
                            c.DockSize = int.Parse(xmlIn.GetAttribute("Size"));
                            if (bVisible)
                                Show(c);
                        }
                        xmlIn.Skip();
                    }
                    else if (xmlIn.Name == "CustomConfig" && !xmlIn.IsEmptyElement)
                    {
                        xmlIn.Read();
                        if (LoadCustomConfig != null)
                            LoadCustomConfig(xmlIn);
                        // Whatever the handlers left unread is passed over.
                        while (!xmlIn.EOF && (xmlIn.NodeType != XmlNodeType.EndElement || xmlIn.Name != "CustomConfig"))
                            xmlIn.Read();
                        xmlIn.Read();
                    }
                    else
                        xmlIn.Skip();
                }
            }
        }

        internal void ContentChanged(Content c)
        {
            if (c.Host != null)
                c.Host.UpdateCaption();
        }

        /// <summary>
        /// The caption's context menu: one checked entry per content, a click shows or hides it.
        /// Handlers of ContextMenu may change the menu or cancel it.
        /// </summary>
        internal void ShowContextMenu(Control control, Point pt)
        {
            ContextMenuStrip cms = new ContextMenuStrip();
            foreach (Content c in m_contents)
            {
                Content content = c;
                ToolStripMenuItem item = new ToolStripMenuItem(c.Title, c.Image);
                item.Checked = c.Visible;
                item.Click += delegate
                {
                    if (content.Visible)
                        HideContent(content);
                    else
                        ShowContent(content);
                };
                cms.Items.Add(item);
            }
            CancelEventArgs cea = new CancelEventArgs();
            if (ContextMenu != null)
                ContextMenu(cms, cea);
            if (!cea.Cancel && cms.Items.Count > 0)
                cms.Show(control, pt);
        }

        /// <summary>
        /// Takes over the size the user gave a shown content with the splitter.
        /// </summary>
        private static void KeepSize(Content c)
        {
            if (c.Host != null && c.Visible)
                c.DockSize = c.Host.DockSize;
        }

        private void Show(Content c)
        {
            if (c.Host == null)
                c.Host = new ContentHost(this, c, m_host);
            c.Visible = true;
            c.Host.Dock();
            c.Host.SetVisible(true);
            if (m_innerControl != null)
                m_innerControl.BringToFront();
        }

        private static string NameOf(Content c)
        {
            return string.IsNullOrEmpty(c.UniqueName) ? c.Title : c.UniqueName;
        }

        private Content FindByName(string name)
        {
            foreach (Content c in m_contents)
                if (NameOf(c) == name)
                    return c;
            return null;
        }
    }

    /// <summary>
    /// The docking manager of the program's panels. The size is that of the contents' images; the
    /// stand-in shows the images scaled to its captions.
    /// </summary>
    public class SaDockingManager : DockingManager
    {
        public SaDockingManager(Control host, VisualStyle vs, Size imageSize) : base(host, vs)
        {
        }
    }

    /// <summary>
    /// Shows a docked content: a caption with the full title (and a button that hides the content)
    /// above the content's control, plus a splitter on the inner side.
    /// </summary>
    internal class ContentHost
    {
        private readonly DockingManager m_manager;
        private readonly Content m_content;
        private readonly Panel m_panel = new Panel();
        private readonly Label m_caption = new Label();
        // A label as button: it shows its glyph at this small size.
        private readonly Label m_btnHide = new Label();
        private readonly Splitter m_splitter = new Splitter();

        public ContentHost(DockingManager manager, Content content, Control host)
        {
            m_manager = manager;
            m_content = content;

            m_caption.Dock = System.Windows.Forms.DockStyle.Top;
            m_caption.Height = 20;
            m_caption.TextAlign = ContentAlignment.MiddleLeft;
            m_caption.ImageAlign = ContentAlignment.MiddleLeft;
            m_caption.BackColor = SystemColors.ActiveCaption;
            m_caption.ForeColor = SystemColors.ActiveCaptionText;
            m_caption.MouseUp += delegate (object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Right)
                    m_manager.ShowContextMenu(m_caption, e.Location);
            };
            m_btnHide.Text = "x";
            m_btnHide.Size = new Size(18, 18);
            m_btnHide.TextAlign = ContentAlignment.MiddleCenter;
            m_btnHide.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_btnHide.Cursor = Cursors.Hand;
            m_btnHide.Dock = System.Windows.Forms.DockStyle.Right;
            m_btnHide.Click += delegate { m_manager.HideContent(m_content); };
            m_caption.Controls.Add(m_btnHide);

            content.Control.Dock = System.Windows.Forms.DockStyle.Fill;
            m_panel.Controls.Add(content.Control);
            m_panel.Controls.Add(m_caption);
            UpdateCaption();

            // The splitter is laid out after the panel, so it lies on the panel's inner side.
            host.Controls.Add(m_splitter);
            host.Controls.Add(m_panel);
        }

        public int DockSize
        {
            get
            {
                return m_content.DockState == State.DockLeft || m_content.DockState == State.DockRight ? m_panel.Width : m_panel.Height;
            }
            set
            {
                if (m_content.DockState == State.DockLeft || m_content.DockState == State.DockRight)
                    m_panel.Width = value;
                else
                    m_panel.Height = value;
            }
        }

        /// <summary>
        /// Docks the content at its side with its size.
        /// </summary>
        public void Dock()
        {
            State state = m_content.DockState;
            System.Windows.Forms.DockStyle style =
                state == State.DockLeft ? System.Windows.Forms.DockStyle.Left :
                state == State.DockRight ? System.Windows.Forms.DockStyle.Right :
                state == State.DockTop ? System.Windows.Forms.DockStyle.Top : System.Windows.Forms.DockStyle.Bottom;
            m_panel.Dock = style;
            m_splitter.Dock = style;
            DockSize = m_content.DockSize;
        }

        public void SetVisible(bool bVisible)
        {
            m_panel.Visible = bVisible;
            m_splitter.Visible = bVisible;
        }

        public void UpdateCaption()
        {
            m_caption.Text = m_content.FullTitle;
            Image image = m_content.Image;
            m_caption.Image = image != null ? new Bitmap(image, new Size(16, 16)) : null;
            m_caption.Padding = new Padding(image != null ? 18 : 2, 0, 0, 0);
            m_btnHide.Visible = m_content.CloseButton;
        }
    }
}
