using System;

using Utils = IXRIRIO.E33_Utils;
using Exc = IXRIRIO.E33_Utils.Exception;
using _System = IXRIRIO.E33_Utils.System._System;
using _Forms = IXRIRIO.E33_Utils.System._Forms;
using _XmlDocument = IXRIRIO.E33_Utils.System._XmlDocument;
using _XmlNode = IXRIRIO.E33_Utils.System._XmlNode;
using _XmlReader = IXRIRIO.E33_Utils.System._XmlReader;
using _XmlTextReader = IXRIRIO.E33_Utils.System._XmlTextReader;
using _XmlTextWriter = IXRIRIO.E33_Utils.System._XmlTextWriter;
using _XmlWriter = IXRIRIO.E33_Utils.System._XmlWriter;
using _String = IXRIRIO.E33_Utils._String;
using IXRIRIO.MSGrid;
using IXRIRIO.GrafPro.HwForms;

namespace IXRIRIO.GrafPro.FrmBacnetTyp
{
    public class SF
    {

        /// <summary>
        /// Adds two empty cells to the row that owns the cell, leaving room for the online view
        /// columns.
        /// </summary>
        public static void AddOnlineColumns(CGridCell cell, bool bCondition)
        {
            // Online - Sichten einblenden, falls sie existieren
            if (cell != null & bCondition)
            {
                // The null entries only reserve column positions; whatever fills the online views
                // has to put cells into them later.
                cell.parentRow.cells.Add((MSGrid.CGridCell)null);
                cell.parentRow.cells.Add((MSGrid.CGridCell)null);
            }
        }


    }
}
