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
  /// <summary>An I/O block in a plan view (drawing in SaPlanObjects.cs).</summary>
  public partial class SaIOCircuit
  {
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
