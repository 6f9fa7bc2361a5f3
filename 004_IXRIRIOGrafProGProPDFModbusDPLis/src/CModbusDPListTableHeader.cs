using System.Collections.Generic;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFModbusDPList
{
    /// <summary>
    /// Holds the header elements and column list of a data-point table, plus a base column whose
    /// settings serve as defaults for added columns.
    /// </summary>
    public class CModbusDPListTableHeader
    {
        #region properties
        /// <summary>
        /// Gets the subscribe.
        /// </summary>
        public virtual CPDFBaseTextElement subscribe
        {
            get
            {
                return m_Subscribe;
            }

            set
            {
                m_Subscribe = value;
            }
        }

        /// <summary>
        /// Gets the check.
        /// </summary>
        public virtual CPDFBaseTextElement check
        {
            get
            {
                return m_Check;
            }

            set
            {
                m_Check = value;
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public virtual CPDFBaseTextElement title
        {
            get
            {
                return m_Title;
            }

            set
            {
                m_Title = value;
            }
        }

        /// <summary>
        /// Gets the field.
        /// </summary>
        public virtual CPDFBaseTextElement field
        {
            get
            {
                return m_Field;
            }

            set
            {
                m_Field = value;
            }
        }

        /// <summary>
        /// Gets the table columns.
        /// </summary>
        public virtual List<CPDFBaseTableColumn> tableColumns
        {
            get
            {
                return m_TableColumns;
            }
        }

        /// <summary>
        /// Gets the inner table column count.
        /// </summary>
        public virtual int innerTableColumnCount
        {
            get
            {
                return m_nInnerTableColumnCount;
            }

            set
            {
                m_nInnerTableColumnCount = value;
            }
        }

        /// <summary>
        /// Gets the base header column.
        /// </summary>
        public virtual CPDFBaseTableColumn baseHeaderColumn
        {
            get
            {
                return m_BaseHeaderColumn;
            }

            set
            {
                m_BaseHeaderColumn = value;
            }
        }
        #endregion

        #region fields
        /// <summary>
        /// The subscribe
        /// </summary>
        protected CPDFBaseTextElement m_Subscribe = null;
        /// <summary>
        /// The check
        /// </summary>
        protected CPDFBaseTextElement m_Check = null;
        /// <summary>
        /// The title
        /// </summary>
        protected CPDFBaseTextElement m_Title = null;
        /// <summary>
        /// The field
        /// </summary>
        protected CPDFBaseTextElement m_Field = null;
        /// <summary>
        /// The table columns
        /// </summary>
        protected List<CPDFBaseTableColumn> m_TableColumns = new List<CPDFBaseTableColumn>();
        /// <summary>
        /// The inner table column count
        /// </summary>
        protected int m_nInnerTableColumnCount = 0;
        /// <summary>
        /// The base header column
        /// </summary>
        protected CPDFBaseTableColumn m_BaseHeaderColumn = null;
        #endregion
        // Constructors
        /// <summary>
        /// Constructor of CModbusDPListTableHeader class
        /// </summary>
        /// <param name="a_BaseHeaderText">a_BaseHeaderText is of type string and contains the header text</param>
        /// <param name="a_BaseFont">a_BaseFont is of type CPDFBaseFont and contains the font data</param>
        /// <param name="a_fBaseHorizontalAlignment">a_fBaseHorizontalAlignment is of type THorizontalAlignment</param>
        /// <param name="a_BaseVertikalAlignment">Indicates the base vertical alignment of the table headers.</param>
        /// <param name="a_fBaseColumnWidth">Indicates the base column width.</param>
        public CModbusDPListTableHeader (string a_BaseHeaderText, CPDFBaseFont a_BaseFont, 
                                            THorizontalAlignment a_fBaseHorizontalAlignment, TVertikalAlignment a_BaseVertikalAlignment, float a_fBaseColumnWidth)
        {
            // The field initializer already creates a list; this replaces it with a new empty one.
            m_TableColumns = new List<CPDFBaseTableColumn>();
            m_BaseHeaderColumn = new CPDFBaseTableColumn(a_BaseHeaderText, a_BaseFont, a_BaseVertikalAlignment, a_fBaseHorizontalAlignment, a_fBaseColumnWidth);
        }

        /// <summary>
        /// Constructor of the CModbusDPListTableHeader
        /// </summary>
        /// <param name="a_BaseHeaderText">a_BaseHeaderText is of type string and contains the base header text</param>
        /// <param name="a_BaseFont">a_BaseFont is of type CPDFBaseFont and contains the base font data</param>
        /// <param name="a_BaseHorizontalAlignment">a_BaseHorizontalAlignment of type THorizontalAlignment and contains the base horizontal alignment</param>
        /// <param name="a_BaseVertikalAlignment">a_BaseVertikalAlignment is of type TVertikalAlignment and contains the base vertical alignment </param>
        /// <param name="a_nBaseColumnWidth">a_nBaseColumnWidth is of type float and contains the base column width</param>
        /// <param name="a_Subscribe">a_Subscribe is of type CPDFBaseTextElement and contains the subscribe element</param>
        /// <param name="a_Check">a_Check is of type CPDFBaseTextElement and contains the check element</param>
        /// <param name="a_Title">a_Title is of type CPDFBaseTextElement and contains the title element</param>
        /// <param name="a_Field">a_Field is of type CPDFBaseTextElement and contains the field element</param>
        /// <param name="a_TableColumns">a_TableColumns is of typ List<CPDFBaseTableColumn> and contains the table columns</param>
        /// <param name="a_nInnerTableColumnCount">a_nInnerTableColumnCount is of type int and contains the number of InnerTableColumns</param>
        public CModbusDPListTableHeader (string a_BaseHeaderText, CPDFBaseFont a_BaseFont, 
                                            THorizontalAlignment a_BaseHorizontalAlignment, TVertikalAlignment a_BaseVertikalAlignment, float a_nBaseColumnWidth,
                                            CPDFBaseTextElement a_Subscribe, CPDFBaseTextElement a_Check, CPDFBaseTextElement a_Title, CPDFBaseTextElement a_Field,
                                            List<CPDFBaseTableColumn> a_TableColumns, int a_nInnerTableColumnCount)

        {
            // This list is replaced a few lines below by the passed-in list.
            m_TableColumns = new List<CPDFBaseTableColumn>();
            m_BaseHeaderColumn = new CPDFBaseTableColumn(a_BaseHeaderText, a_BaseFont, a_BaseVertikalAlignment, a_BaseHorizontalAlignment, a_nBaseColumnWidth);
            m_Subscribe = a_Subscribe;
            m_Check = a_Check;
            m_Title = a_Title;
            m_Field = a_Field;
            // The caller's list is stored as is, not copied, so later changes through addColumn or
            // clearColumns also change the caller's list; a null list makes those calls throw.
            m_TableColumns = a_TableColumns;
            m_nInnerTableColumnCount = a_nInnerTableColumnCount;
        }

        /// <summary>
        /// Adds a column, if the column is empty, then the base column will be the default
        /// </summary>
        /// <param name="a_Column">a_Column is of type CPDFBaseTableColumn and contains the column</param>
        public virtual void addColumn(CPDFBaseTableColumn a_Column)
        {
            // Missing settings in the column are filled from the base header column; the returned
            // value may differ from the argument and may be null.
            a_Column = CModbusDPListCommonFunctions.checkDefaultSettings(m_BaseHeaderColumn, a_Column);
            
            // A null result is dropped, so the column list never gains null entries through this
            // method.
            if (a_Column != null)
            {
                m_TableColumns.Add(a_Column);
            }
        }

        /// <summary>
        /// Clears all Columns.
        /// </summary>
        public virtual void clearColumns()
        {
            // Removes the columns but keeps the base header column and the inner column count
            // unchanged.
            m_TableColumns.Clear();
        }
    }
}
