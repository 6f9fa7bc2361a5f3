using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.Bibliothek
{
  public partial class CSaGProAdminObjekte
  {
    /// <summary>
    /// A new admin object (new ID, no plan, kind or data point yet), entered in the plant; the
    /// caller sets plan (ID_Quelle), drawing data and data point.
    /// </summary>
    public CSaGPItemAdminObjekt CreateNewItem()
    {
      uint uiId = doGetNextFreeID(IDKenner.Admin_Objekt);
      Dictionary<string, string> werte = new Dictionary<string, string>();
      werte["idObj"] = GpConvert.ToHex(uiId);
      WriteRow(werte);
      return GetItem(uiId);
    }
  }
}
