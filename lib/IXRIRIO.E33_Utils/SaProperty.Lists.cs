using System;
using System.Collections.Generic;

namespace IXRIRIO.E33_Utils
{
  public partial class SaProperty
  {
    /// <summary>The item's text split at ',' (e.g. the item "Werteliste": "Keine:0,Gerade:1").</summary>
    public List<string> GetItemList(string strBezeichnung)
    {
      return new List<string>(GetItemString(strBezeichnung).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
    }
  }
}
