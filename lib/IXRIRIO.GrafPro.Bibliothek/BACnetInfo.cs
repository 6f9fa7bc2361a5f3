using System.Collections.Generic;

namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// The BACnet data of the function-block library: which blocks stand for a BACnet object and
  /// the filter of the BACnet object types.
  /// </summary>
  public class BACnetInfo
  {
    public BACnetFilterTabOffsetTyp TabBACnetFilterOffsetTyp;
    public BACnetFbTab TabBACnetFBs;
  }

  /// <summary>
  /// The bit of each BACnet object type in the object filter (offset = data-point kind - 186).
  /// </summary>
  public class BACnetFilterTabOffsetTyp : Dictionary<uint, string>
  {
  }

  /// <summary>
  /// A block of the library that stands for a BACnet object: its ID, text and the filter offset of
  /// its object type.
  /// </summary>
  public class BACnetFbItem
  {
    public int IdFb;
    public string Text;
    public uint Offset;
  }

  /// <summary>
  /// The blocks of the library that stand for a BACnet object, by block ID.
  /// </summary>
  public class BACnetFbTab : Dictionary<int, BACnetFbItem>
  {
    public void Add(int iIdFb, string strText, uint uiOffset)
    {
      this[iIdFb] = new BACnetFbItem { IdFb = iIdFb, Text = strText, Offset = uiOffset };
    }
  }
}
