using System.Collections;
using System.Collections.Generic;
using Northwoods.Go;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.Datentypen;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.XmlFB;

namespace IXRIRIO.GrafPro.XmlObjFactory
{
  /// <summary>The drawing of a function block in a plan view (FBData: the block of the plant).</summary>
  public partial class SaFunctionCircuit : GoObject
  {
    public readonly CSaGPItemFunktionsbaustein FBData;
    public readonly GoView View;

    public SaFunctionCircuit(CSaGPItemFunktionsbaustein fbData, GoView view)
    {
      FBData = fbData;
      View = view;
    }
  }

  /// <summary>The drawing of an I/O block in a plan view.</summary>
  public partial class SaIOCircuit : SaFunctionCircuit
  {
    public SaIOCircuit(CSaGPItemFunktionsbaustein fbData, GoView view)
      : base(fbData, view)
    {
    }

    /// <summary>
    /// The data points the ports of an I/O block name automatically: per connected port the data
    /// point, its name (block name "_" port designation) and, with the hardware channel ea, the
    /// channel's comment, unit and state texts.
    /// </summary>
    public static List<IoAutoCfgObj> CreateListAutoCfgObj(Anlage anlage, CSaGPItemFunktionsbaustein fb, EaInfo ea)
    {
      List<IoAutoCfgObj> list = new List<IoAutoCfgObj>();
      Hashtable tabVerb = anlage.FbCfg.FB.GetAllVerbindungenFromFB(fb.ID);
      List<IPortProperties> ports = new List<IPortProperties>(fb.CreateOutputList(XmlBausteinPortFilter.ALL));
      ports.AddRange(fb.CreateInputList(XmlBausteinPortFilter.ALL));
      foreach (IPortProperties port in ports)
      {
        object oId = tabVerb[port.IdentStr + port.Nr];
        if (oId == null || !(port.AutoName || port.AutoDimText)) continue;
        IoAutoCfgObj item = new IoAutoCfgObj(fb.Name + "_" + port.Bezeichnung, (uint)(int)oId);
        item.PortBezeichnung = port.Bezeichnung;
        item.CanChgPortName = port.AutoName;
        item.ChgDimText = port.AutoDimText && ea != null;
        if (ea != null)
        {
          item.Comment = ea.Kommentar;
          item.Dimension = ea.Einheit;
          item.ES0 = ea.Text0;
          item.ES1 = ea.Text1;
        }
        list.Add(item);
      }
      return list;
    }
  }

  /// <summary>A port of a block's drawing (IFPort: the library port).</summary>
  public partial class SaGoPort : GoPort
  {
    public readonly IPortProperties IFPort;

    public SaGoPort(IPortProperties port)
    {
      IFPort = port;
    }
  }

  /// <summary>The connection a link of a plan view draws: the signal (ID) and its connection number (Nr).</summary>
  public class SaHndVerbindung
  {
    public readonly uint ID;
    public readonly int Nr;

    public SaHndVerbindung(CSaGPItemVerbindung verbindung)
    {
      ID = (uint)verbindung.ID;
      Nr = verbindung.Nr;
    }
  }

  /// <summary>A link of a plan view; a link drawn inside another link's container has its container.</summary>
  public partial class SaMultiLink : GoObject
  {
    public readonly SaHndVerbindung HndVerbindung;
    public SaContainerMultiLink ContainerMultiLink;

    public SaMultiLink(CSaGPItemVerbindung verbindung, SaContainerMultiLink container)
    {
      HndVerbindung = new SaHndVerbindung(verbindung);
      ContainerMultiLink = container;
    }
  }

  /// <summary>The links branching off a link (RootMultiLink).</summary>
  public partial class SaContainerMultiLink : GoObject
  {
    public readonly SaMultiLink RootMultiLink;

    public SaContainerMultiLink(SaMultiLink root)
    {
      RootMultiLink = root;
    }
  }

  /// <summary>The parameter connection a plan view draws: the parameter (ID) and its connection (Sequence).</summary>
  public class SaHndParaVerbindung
  {
    public readonly uint ID;
    public readonly string Sequence;
    public readonly CSaGPItemParameterConnection Verbindung;

    public SaHndParaVerbindung(CSaGPItemParameterConnection verbindung)
    {
      Verbindung = verbindung;
      ID = verbindung.ID;
      Sequence = verbindung.Sequence.ToString();
    }
  }

  /// <summary>A parameter at its connection to a block in a plan view.</summary>
  public partial class SaParameterObject : GoObject
  {
    public readonly SaHndParaVerbindung ParaConnection;
    public readonly GoView View;

    public SaParameterObject(CSaGPItemParameterConnection paraConnection, GoView view)
    {
      ParaConnection = new SaHndParaVerbindung(paraConnection);
      View = view;
    }
  }

  /// <summary>A cross-station object (admin object) in a plan view.</summary>
  public partial class SaQvObjekt : GoObject
  {
    public readonly CSaGPItemAdminObjekt AdminObjekt;
    public readonly object Picture;
    public readonly GoView View;

    public SaQvObjekt(object picture, CSaGPItemAdminObjekt adminObjekt, GoView view)
    {
      Picture = picture;
      AdminObjekt = adminObjekt;
      View = view;
    }
  }

  /// <summary>Where a value comes from another station.</summary>
  public partial class SaQvQuellenObjekt : SaQvObjekt
  {
    public SaQvQuellenObjekt(object picture, CSaGPItemAdminObjekt adminObjekt, GoView view)
      : base(picture, adminObjekt, view)
    {
    }
  }

  /// <summary>Where a value goes to another station.</summary>
  public partial class SaQvZielObjekt : SaQvObjekt
  {
    public SaQvZielObjekt(object picture, CSaGPItemAdminObjekt adminObjekt, GoView view)
      : base(picture, adminObjekt, view)
    {
    }
  }

  /// <summary>An info object in a plan view: a comment, a formatted text or an image.</summary>
  public abstract partial class SaInfoObjekt : GoObject
  {
    public readonly CSaGPItemInfoObjekt InfoObjekt;

    protected SaInfoObjekt(CSaGPItemInfoObjekt infoObjekt)
    {
      InfoObjekt = infoObjekt;
    }
  }

  public partial class SaInfoComment : SaInfoObjekt
  {
    public SaInfoComment(CSaGPItemInfoObjekt infoObjekt) : base(infoObjekt) { }
  }

  public partial class SaInfoRTF : SaInfoObjekt
  {
    public SaInfoRTF(CSaGPItemInfoObjekt infoObjekt) : base(infoObjekt) { }
  }

  public partial class SaInfoGrafik : SaInfoObjekt
  {
    public SaInfoGrafik(CSaGPItemInfoObjekt infoObjekt) : base(infoObjekt) { }
  }
}
