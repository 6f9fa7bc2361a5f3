using System.Collections.Generic;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.BACnet;

namespace IXRIRIO.GrafPro.DbUtils
{
  /// <summary>
  /// The names of the kinds of objects (IDKenner) as the program shows them; a kind without an entry
  /// shows its own name.
  /// </summary>
  public static class IDKListe
  {
    private static readonly Dictionary<IDKenner, string> s_tabTypeString = new Dictionary<IDKenner, string>();

    /// <summary>The name shown for the kind.</summary>
    public static string TypeString(IDKenner kenner)
    {
      string str;
      lock (s_tabTypeString)
        return s_tabTypeString.TryGetValue(kenner, out str) ? str : kenner.ToString();
    }

    /// <summary>
    /// Names the kinds of the BACnet objects of the plant (186 + BACnet object type, AI_DP ...) as
    /// the controller's BACnet server (MBS) names the object types (ANALOG_INPUT ...).
    /// </summary>
    public static void RenameGrafProObjectTypeStringWithMBS()
    {
      lock (s_tabTypeString)
      {
        for (int n = (int)IDKenner.AI_DP; n <= (int)IDKenner.BACnetChannelDp; n++)
        {
          IDKenner kenner = (IDKenner)n;
          BACnet_Object_Type typ = (BACnet_Object_Type)(n - (int)IDKenner.AI_DP);
          string strKenner = kenner.ToString();
          if (System.Enum.IsDefined(typeof(IDKenner), kenner) && System.Enum.IsDefined(typeof(BACnet_Object_Type), typ) && (strKenner.EndsWith("_DP") || strKenner.EndsWith("Dp")))
            s_tabTypeString[kenner] = typ.ToString();
        }
      }
    }
  }
}
