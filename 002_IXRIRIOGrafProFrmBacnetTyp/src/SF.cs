/*
 * Grid helper that appends two empty cells to a cell's row when a condition holds.
 */
using System;

using Utils = IXRIRIO.E33_Utils;
using Exc = IXRIRIO.E33_Utils.Exception;
using IXRIRIO.MSGrid;
using IXRIRIO.GrafPro.HwForms;

namespace IXRIRIO.GrafPro.FrmBacnetTyp
{
    public class SF
    {

        /// <summary>
        /// With &amp; both operands are evaluated; a null cell or a false bCondition leaves the row
        /// unchanged.
        /// </summary>
        public static void AddOnlineColumns(CGridCell cell, bool bCondition)
        {
            // Online - Sichten einblenden, falls sie existieren
            if (cell != null & bCondition)
            {
                cell.parentRow.cells.Add((MSGrid.CGridCell)null);
                cell.parentRow.cells.Add((MSGrid.CGridCell)null);
            }
        }


    }
}
