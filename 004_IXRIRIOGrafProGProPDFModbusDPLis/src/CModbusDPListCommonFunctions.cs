using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFModbusDPList
{
    /// <summary>
    /// Contains common functions for other classes.
    /// </summary>
    static class CModbusDPListCommonFunctions
    {
        #region internal methods

        /// <summary>
        /// Adds default values / settings to a CPDFBaseTableColumn from a base CPDFBaseTableColumn.
        /// </summary>
        /// <param name="a_BaseColumn">The base CPDFBaseTableColumn.</param>
        /// <param name="a_Column">The CPDFBaseTableColumn.</param>
        /// <returns>Returns the table column with the default settings.</returns>
        internal static CPDFBaseTableColumn checkDefaultSettings(CPDFBaseTableColumn a_BaseColumn, CPDFBaseTableColumn a_Column)
        {
            // Returns null when either column is missing, so callers must handle a null result
            // instead of an unchanged column.
            if (a_BaseColumn == null || a_Column == null)
            {
                return null;
            }

            // Only unset values are copied from the base column, so values already set on the
            // column always win. NONE marks an unset alignment and NaN an unset width.
            if (a_Column.text == null)
            {
                a_Column.text = a_BaseColumn.text;
            }

            if (a_Column.font == null)
            {
                a_Column.font = a_BaseColumn.font;
            }

            if (a_Column.horizontalAlignment == THorizontalAlignment.NONE)
            {
                a_Column.horizontalAlignment = a_BaseColumn.horizontalAlignment;
            }

            if (a_Column.vertikalAlignment == TVertikalAlignment.NONE)
            {
                a_Column.vertikalAlignment = a_BaseColumn.vertikalAlignment;
            }

            if (float.IsNaN(a_Column.columnWidth))
            {
                a_Column.columnWidth = a_BaseColumn.columnWidth;
            }

            // The passed column is changed in place and returned as the same object.
            return a_Column;
        }

        #endregion
    }
}
