using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.GProPDFBaseObjects;
using IXRIRIO.GrafPro.GProPDFModbusDPList.Interfaces;


namespace IXRIRIO.GrafPro.GProPDFModbusDPList
{
    /// <summary>
    /// Data model of one data-point list: header, list information, table header, rows and footer.
    /// Rendering is passed on to the renderer.
    /// </summary>
    public class CModbusDPListDocument
    {
        #region public properties

        /// <summary>
        /// Gets and sets the header for the list document.
        /// </summary>
        public virtual CPDFBaseDocumentHeader header
        {
            get
            {
                return m_Header;
            }
            set
            {
                m_Header = value;
            }
        }

        /// <summary>
        /// Gets and sets the information of the list.
        /// </summary>
        public virtual CModbusDPListInformationBase listInformation
        {
            get
            {
                return m_ListInformation;
            }
            set
            {
                m_ListInformation = value;
            }
        }

        /// <summary>
        /// Gets and sets the status-information of the list.
        /// </summary>
        public virtual CModbusDPListTableHeader listTableHeader
        {
            get
            {
                return m_ListTableHeader;
            }
            set
            {
                m_ListTableHeader = value;
            }
        }

        /// <summary>
        /// Gets the list of table rows. This property is read-only.
        /// </summary>
        public virtual List<CPDFBaseTableRow> listTableRows
        {
            get
            {
                return m_ListTableRows;
            }
        }

        /// <summary>
        /// Gets and sets the default row element. Columns with missing properties
        /// get the properties of this element, which includes the text, font, horizontal aligment
        /// and vertical aligment.
        /// </summary>
        public virtual CPDFBaseTextElement baseRowElement
        {
            get
            {
                return m_BaseRowElement;
            }
            set
            {
                m_BaseRowElement = value;
            }
        }

        /// <summary>
        /// Gets and sets the footer.
        /// </summary>
        public virtual CPDFBaseDocumentFooter footer
        {
            get
            {
                return m_Footer;
            }
            set
            {
                m_Footer = value;
            }
        }

        /// <summary>
        /// Gets and sets the renderer for this list.
        /// </summary>
        public virtual IModbusDPListRenderer renderer
        {
            get
            {
                return m_Renderer;
            }
            set
            {
                m_Renderer = value;
            }
        }

        #endregion

        #region protected members

        /// <summary>
        /// Contains the header of the list.
        /// </summary>
        protected CPDFBaseDocumentHeader m_Header = null;

        /// <summary>
        /// Contains the information of the list.
        /// </summary>
        protected CModbusDPListInformationBase m_ListInformation = null;

        /// <summary>
        /// Contains the status-information of the list.
        /// </summary>
        protected CModbusDPListTableHeader m_ListTableHeader = null;

        /// <summary>
        /// Contains the rows of the list.
        /// </summary>
        protected List<CPDFBaseTableRow> m_ListTableRows = null;

        /// <summary>
        /// Contains the base row element of the list.
        /// </summary>
        protected CPDFBaseTextElement m_BaseRowElement = null;

        /// <summary>
        /// Contains the footer of the list.
        /// </summary>
        protected CPDFBaseDocumentFooter m_Footer = null;

        /// <summary>
        /// Contains the renderer for this list.
        /// </summary>
        protected IModbusDPListRenderer m_Renderer = null;

        #endregion

        #region constructors

        /// <summary>
        /// Default constructor of this class.
        /// </summary>
        /// <param name="a_BaseText">The base text.</param>
        /// <param name="a_BaseInformationFont">The base font for information.</param>
        /// <param name="a_BaseInformationFontSize">The base font size for information.</param>
        /// <param name="a_BaseInformationHorizontalAlignment">The base horizontal aligment for information.</param>
        /// <param name="a_BaseInformationVertikalAlignment">The base vertikal aligment for information.</param>
        /// <param name="a_fBaseColumnWidth">The base width.</param>
        /// <param name="a_Renderer">The renderer of this list.</param>
        /// <param name="informationProperty">The information property.</param>
        public CModbusDPListDocument(string a_BaseText,
                                     CPDFBaseFont a_BaseInformationFont,
                                     float a_BaseInformationFontSize,
                                     THorizontalAlignment a_BaseInformationHorizontalAlignment,
                                     TVertikalAlignment a_BaseInformationVertikalAlignment,
                                     float a_fBaseColumnWidth, IModbusDPListRenderer a_Renderer, SaPropertyList informationProperty)
        {
            // All parts are built from the same base text, font and alignments, so header, table
            // header, rows and footer share one look unless changed later. The font size argument
            // is not used here.
            m_Header = new CPDFBaseDocumentHeader();
            // The list information is always the 6611X kind with this constructor.
            m_ListInformation = new CModbusDPListInformation6611X(a_BaseInformationFont, a_BaseInformationHorizontalAlignment, a_BaseInformationVertikalAlignment, informationProperty);
            m_ListTableHeader = new CModbusDPListTableHeader(a_BaseText, a_BaseInformationFont, a_BaseInformationHorizontalAlignment, a_BaseInformationVertikalAlignment, a_fBaseColumnWidth);
            // Note the argument order: vertical alignment comes before horizontal alignment for
            // text elements and rows, unlike the table header and footer.
            m_BaseRowElement = new CPDFBaseTextElement(a_BaseText, a_BaseInformationFont, a_BaseInformationVertikalAlignment, a_BaseInformationHorizontalAlignment);
            m_ListTableRows = new List<CPDFBaseTableRow>();
            m_Footer = new CPDFBaseDocumentFooter(a_BaseText, a_BaseInformationFont, a_BaseInformationHorizontalAlignment, a_BaseInformationVertikalAlignment);
            m_Renderer = a_Renderer;

        }//CModbusDPListDocument

        /// <summary>
        /// Constructor of this class for specific list.
        /// </summary>
        /// <param name="a_ListHeader">The header of the list.</param>
        /// <param name="a_ListInformation">The information of the list.</param>
        /// <param name="a_ListTableHeader">The status-information of the list.</param>
        /// <param name="a_ListTableRows">The rows of the list.</param>
        /// <param name="a_Footer">The footer of the list.</param>
        /// <param name="a_Renderer">The renderer for this list.</param>
        public CModbusDPListDocument(CPDFBaseDocumentHeader a_ListHeader,
                                     CModbusDPListInformationBase a_ListInformation,
                                     CModbusDPListTableHeader a_ListTableHeader,
                                     List<CPDFBaseTableRow> a_ListTableRows,
                                     CPDFBaseDocumentFooter a_Footer, IModbusDPListRenderer a_Renderer)
        {
            // The given objects are stored without copying, and the base row element stays null,
            // so addRow throws with this constructor unless baseRowElement is set first.
            m_Header = a_ListHeader;
            m_ListInformation = a_ListInformation;
            m_ListTableHeader = a_ListTableHeader;
            // A null row list makes addRow and clearRows throw.
            m_ListTableRows = a_ListTableRows;
            m_Footer = a_Footer;
            m_Renderer = a_Renderer;

        }//CModbusDPListDocument

        #endregion

        #region public methods

        /// <summary>
        /// Adds a row with the specified properties.
        /// </summary>
        /// <param name="a_cells">List with monosptaced text elements.</param>
        /// <param name="a_fGrayFill">Percentage of gray fill. 0 = white, 1 = full black.</param>
        /// <param name="a_bPageBreakAfterRow">When set to true it ends the actual page and begins a new.</param>
        public virtual void addRow(List<CPDFBaseTextElement> a_cells, float a_fGrayFill, bool a_bPageBreakAfterRow)
        {
            // Each new row starts from the text, font and alignments of the base row element, so
            // changing baseRowElement affects only rows added afterwards.
            CPDFBaseTableRow newRow = new CPDFBaseTableRow(m_BaseRowElement.text, m_BaseRowElement.font, m_BaseRowElement.vertikalAlignment, m_BaseRowElement.horizontalAlignment);

            // The cells are handed on as given; the gray fill is stored unchecked, so the 0 to 1
            // range is up to the caller.
            newRow.addCells(a_cells);
            newRow.grayFill = a_fGrayFill;
            newRow.pageBreakAfterRow = a_bPageBreakAfterRow;

            m_ListTableRows.Add(newRow);

        }// addRow

        /// <summary>
        /// Remove all rows from the list.
        /// </summary>
        public virtual void clearRows()
        {
            m_ListTableRows.Clear();
        }

        /// <summary>
        /// Generates a pdf document.
        /// </summary>
        /// <param name="a_strFileName">The name of the pdf document.</param>
        public virtual void renderDocument(string a_strFileName)
        {
            // Throws when the renderer is null.
            m_Renderer.renderDocument(a_strFileName, this);

        }//renderDocument

        #endregion
    }
}
