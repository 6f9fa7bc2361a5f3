/*
 * Flattens a property list into strings, one per property: the name in square brackets, followed
 * by each item written as Bezeichnung=Wert.
 */
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace IXRIRIO.GrafPro.SymTab
{
    public class SaPropertyList_MBS : IXRIRIO.E33_Utils.SaPropertyList
    {
        public List<string> ToStrList_MBS()
        {
            List<string> ms = new List<string>();
            foreach (SaProperty p in this)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("[" + p.Name + "]");
                foreach (SaPropertyItem pi in p.Items)
                {
                    // Only a carriage return with no line feed separates entries, so a property
                    // with no items yields just its bracketed name.
                    sb.Append("\r");
                    sb.Append(pi.Bezeichnung + "=" + pi.Wert);
                }
                ms.Add(sb.ToString());
            }
            return ms;
        }
    }
}
