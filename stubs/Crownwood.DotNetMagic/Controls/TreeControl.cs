// Stand-in for Crownwood DotNetMagic, written for this project: a tree control of Node items.

using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    public enum TreeControlStyles
    {
        OfficeMix
    }

    /// <summary>
    /// What a click on a group (a top-level node) does.
    /// </summary>
    public enum ClickExpandAction
    {
        None,
        Toggle
    }

    public enum LineBoxVisibility
    {
        Everywhere
    }

    public enum TreeBorderStyle
    {
        Double
    }

    public enum DrawStyle
    {
        Glass
    }

    public enum SelectMode
    {
        Single
    }

    /// <summary>
    /// A tree node with its own image and tooltip.
    /// </summary>
    public class Node : TreeNode
    {
        // All tree controls share one image list; index 0 is blank for nodes without an image.
        private static ImageList s_images;
        private static readonly Dictionary<Image, string> s_imageKeys = new Dictionary<Image, string>();

        private Image m_image = null;

        public Node()
        {
        }

        public Node(string text) : base(text)
        {
        }

        public Image Image
        {
            get { return m_image; }
            set
            {
                m_image = value;
                ImageKey = SelectedImageKey = KeyOf(value);
            }
        }

        public string Tooltip
        {
            get { return ToolTipText; }
            set { ToolTipText = value; }
        }

        public bool Expanded
        {
            get { return IsExpanded; }
            set
            {
                if (value)
                    Expand();
                else
                    Collapse();
            }
        }

        internal static ImageList SharedImages
        {
            get
            {
                if (s_images == null)
                {
                    s_images = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
                    s_images.Images.Add(new Bitmap(16, 16));
                }
                return s_images;
            }
        }

        private static string KeyOf(Image image)
        {
            if (image == null)
                return "";
            string key;
            if (!s_imageKeys.TryGetValue(image, out key))
            {
                key = "img" + s_imageKeys.Count;
                SharedImages.Images.Add(key, image);
                s_imageKeys.Add(image, key);
            }
            return key;
        }
    }

    /// <summary>
    /// A tree of <see cref="Node"/> items, built on the standard tree view. The colours, fonts and
    /// drawing styles of the Office look are kept as settings; the tree is drawn in the standard way.
    /// </summary>
    public class TreeControl : TreeView
    {
        private TreeBorderStyle m_borderStyle = TreeBorderStyle.Double;

        public TreeControl()
        {
            ImageList = Node.SharedImages;
            ImageIndex = 0;
            SelectedImageIndex = 0;
            ShowNodeToolTips = true;
        }

        /// <summary>
        /// This stub only records the style; in DotNetMagic the call also sets the control's
        /// colours and drawing settings to match it.
        /// </summary>
        public void SetTreeControlStyle(TreeControlStyles style)
        {
            TreeControlStyle = style;
        }

        public TreeControlStyles TreeControlStyle { get; private set; }

        public new Node GetNodeAt(int x, int y)
        {
            return base.GetNodeAt(x, y) as Node;
        }

        public Node FocusNode { get; set; }

        public ClickExpandAction GroupClickExpand { get; set; }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            if (GroupClickExpand == ClickExpandAction.Toggle && e.Node.Level == 0 && e.Button == MouseButtons.Left)
                e.Node.Toggle();
        }

        /// <summary>
        /// Every value here gives the standard tree view's Fixed3D border; DotNetMagic draws its
        /// border in the chosen style instead.
        /// </summary>
        public new TreeBorderStyle BorderStyle
        {
            get { return m_borderStyle; }
            set
            {
                m_borderStyle = value;
                base.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            }
        }

        public bool GroupArrows { get; set; }
        public int GroupImageBoxWidth { get; set; }
        public Color GroupImageBoxBackColor { get; set; }
        public Color GroupImageBoxSelectedBackColor { get; set; }
        public bool GroupImageBoxColumn { get; set; }
        public Color GroupBackColor { get; set; }
        public Color GroupForeColor { get; set; }
        public Color GroupSelectedBackColor { get; set; }
        public Color GroupSelectedNoFocusBackColor { get; set; }
        public Color GroupSelectedForeColor { get; set; }
        public Color GroupHotBackColor { get; set; }
        public Color GroupHotForeColor { get; set; }
        public Font GroupFont { get; set; }
        public TextRenderingHint GroupTextRenderingHint { get; set; }
        public LineBoxVisibility LineVisibility { get; set; }
        public Color BoxInsideColor { get; set; }
        public DrawStyle BoxDrawStyle { get; set; }
        public DrawStyle CheckDrawStyle { get; set; }
        public Color CheckInsideColor { get; set; }
        public Color CheckInsideHotColor { get; set; }
        public Color SelectedBackColor { get; set; }
        public Color SelectedForeColor { get; set; }
        public Color SelectedNoFocusBackColor { get; set; }
        public Color HotBackColor { get; set; }
        public Color HotForeColor { get; set; }
        public bool InstantUpdate { get; set; }
        public SelectMode SelectMode { get; set; }
    }
}
