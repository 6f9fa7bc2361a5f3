// Stand-in for Northwoods GoDiagram (Northwoods.Go), written for this project: the document and the view of a diagram.

using System.Windows.Forms;

namespace Northwoods.Go
{
    /// <summary>
    /// The objects of a diagram.
    /// </summary>
    public class GoDocument : GoObjectList
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// The objects selected in a view.
    /// </summary>
    public class GoSelection : GoObjectList
    {
    }

    /// <summary>
    /// A control that shows a diagram document and holds the selection made in it.
    /// </summary>
    public class GoView : Control
    {
        private GoDocument m_document = new GoDocument();
        private readonly GoSelection m_selection = new GoSelection();

        /// <summary>
        /// Another document empties the selection.
        /// </summary>
        public GoDocument Document
        {
            get { return m_document; }
            set
            {
                m_document = value ?? new GoDocument();
                m_selection.Clear();
                Invalidate();
            }
        }

        public GoSelection Selection
        {
            get { return m_selection; }
        }
    }
}
