using System;

namespace IXRIRIO.GrafPro.XmlFB
{
  /// <summary>
  /// An object of the function-block library (FBCfgObjekte.xml) that is no block (XML_Parameter
  /// derives from it). ObjCfgItemId names the library IDs of the parameters and admin elements the
  /// program creates itself.
  /// </summary>
  [Serializable]
  public abstract class XML_ObjCfgItem
  {
    public enum ObjCfgItemId
    {
      Para_AnaIn = 300001,
      Para_BinIn = 300002,
      Para_MulIn = 300003,
      Para_AnaIn_List = 300004,
      Para_BinIn_List = 300005,
      Para_MulIn_List = 300006,
      /// <summary>Cross connection, sending side (XmlObj.QvQuelle).</summary>
      Admin_Source = XmlObj.QvQuelle,
      /// <summary>Cross connection, receiving side (XmlObj.QvZiel).</summary>
      Admin_Dest = XmlObj.QvZiel,
      /// <summary>Reference to a time program (XmlObj.Zeitprogramm).</summary>
      Admin_SchedRef = XmlObj.Zeitprogramm,
    }
  }
}
