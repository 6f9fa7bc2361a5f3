// Stand-in for the plug-in assembly GProFormAnlageVisualization, written for this project: the
// types of the process-view configuration the program names. The plug-in keeps its hierarchy and
// data sheets in a form of its own; the stand-in reads them as JSON (the plant's visualisation
// object: Hierachie; its data sheets: VisuCfgValue), an empty or unreadable text giving no entries.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.BACnet;
using IXRIRIO.GrafPro.Bibliothek;
using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.HwUtils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GProFormAnlageVisualization
{
  /// <summary>The grid of a data sheet.</summary>
  public class FormVisuGrid
  {
    /// <summary>A graphic open in the vector editor: the graphic, its configuration and data sheet, the editor and its proxy.</summary>
    public class PathDataGrafik
    {
      public readonly uint ID;
      public readonly string KonfigurationsGuid;
      public readonly string DatenBlattGuid;
      public readonly SVGLibEditor.DlgXamlVecEditor Dlg;
      public readonly ProxyDataGrafikEditor Proxy;

      public PathDataGrafik(uint uiID, string strKonfigurationsGuid, string strDatenBlattGuid, SVGLibEditor.DlgXamlVecEditor dlg, ProxyDataGrafikEditor proxy)
      {
        ID = uiID;
        KonfigurationsGuid = strKonfigurationsGuid;
        DatenBlattGuid = strDatenBlattGuid;
        Dlg = dlg;
        Proxy = proxy;
      }
    }

    /// <summary>
    /// The rows of a data sheet: a JSON array of rows (ItemDpVisuGrid: Index, ID, Name, Kommentar),
    /// each row as it is read (JObject).
    /// </summary>
    public static ArrayList DeserializeVisuData(string strVisuCfgValue)
    {
      ArrayList list = new ArrayList();
      JArray rows = Lies(strVisuCfgValue);
      if (rows != null)
        foreach (JToken row in rows)
          if (row is JObject)
            list.Add(row);
      return list;
    }

    internal static JArray Lies(string strJson)
    {
      try
      {
        return string.IsNullOrWhiteSpace(strJson) ? null : JToken.Parse(strJson) as JArray;
      }
      catch (JsonException)
      {
        return null;
      }
    }
  }

  /// <summary>The hierarchy of the pages of the process view.</summary>
  public class TreeViewVisuPMHierarchie
  {
    /// <summary>A page: the data sheet it shows.</summary>
    public class ItemVisuHierarchie
    {
      public string DatenBlattGUID = "";
    }

    /// <summary>A page with pages below it.</summary>
    public class ItemNodeVisuHierarchie : ItemVisuHierarchie
    {
      public ArrayList SubHierarchie = new ArrayList();
    }

    /// <summary>
    /// The pages: a JSON array of pages {"DatenBlattGUID": "..", "SubHierarchie": [pages below]}
    /// (a page with SubHierarchie is a node).
    /// </summary>
    public static ArrayList DeserializeVisuHierarchie(string strHierachie)
    {
      return Seiten(FormVisuGrid.Lies(strHierachie));
    }

    private static ArrayList Seiten(JArray pages)
    {
      ArrayList list = new ArrayList();
      if (pages == null) return list;
      foreach (JObject page in pages.OfType<JObject>())
      {
        JArray sub = page["SubHierarchie"] as JArray;
        ItemVisuHierarchie item = sub != null ? new ItemNodeVisuHierarchie { SubHierarchie = Seiten(sub) } : new ItemVisuHierarchie();
        item.DatenBlattGUID = (string)page["DatenBlattGUID"] ?? "";
        list.Add(item);
      }
      return list;
    }
  }

  /// <summary>What the vector editor asks of the program about a graphic of a plant.</summary>
  public class ProxyDataGrafikEditor : IDisposable
  {
    public readonly uint IdGrafik;
    public readonly string IdGrafikFormat;
    public readonly string AnlageName;

    public ProxyDataGrafikEditor(uint uiIdGrafik, string strIdGrafikFormat, string strAnlageName)
    {
      IdGrafik = uiIdGrafik;
      IdGrafikFormat = strIdGrafikFormat;
      AnlageName = strAnlageName;
    }

    /// <summary>
    /// The rows (path, row) of the data sheets of the pages, below the path given: for each page
    /// whose data sheet is in the table (GUID -> CSaGPItemVisuObjektData), its rows.
    /// </summary>
    public static void CreateListVisuObjectFromHierachie(List<KeyValuePair<string, ItemDpVisuGrid>> list, Hashtable tabDatenblaetter, ArrayList listHierarchie, string strPath)
    {
      if (listHierarchie == null) return;
      foreach (object o in listHierarchie)
      {
        TreeViewVisuPMHierarchie.ItemVisuHierarchie item = o as TreeViewVisuPMHierarchie.ItemVisuHierarchie;
        if (item == null) continue;
        CSaGPItemVisuObjektData data = tabDatenblaetter == null ? null : tabDatenblaetter[item.DatenBlattGUID] as CSaGPItemVisuObjektData;
        string strItemPath = data == null ? strPath : strPath + "/" + data.NamePlan;
        if (data != null)
          foreach (object row in FormVisuGrid.DeserializeVisuData(data.VisuCfgValue))
          {
            ItemDpVisuGrid grid = ItemDpVisuGrid.ConvertTo(row, typeof(ItemDpVisuGrid)) as ItemDpVisuGrid;
            if (grid != null) list.Add(new KeyValuePair<string, ItemDpVisuGrid>(strItemPath, grid));
          }
        TreeViewVisuPMHierarchie.ItemNodeVisuHierarchie node = item as TreeViewVisuPMHierarchie.ItemNodeVisuHierarchie;
        if (node != null) CreateListVisuObjectFromHierachie(list, tabDatenblaetter, node.SubHierarchie, strItemPath);
      }
    }

    /// <summary>The data points and language keys the editor configured (null: the editor gave none).</summary>
    public void GetEditorManagerData(out string strCfg, out string strMultiLang)
    {
      strCfg = null;
      strMultiLang = null;
    }

    private CSaGPItemVisuObjektGrafik Grafik(uint uiID)
    {
      Anlage anlage = Daten.GetProjekt(AnlageName);
      return anlage == null ? null : anlage.VISUAL_ENUM.GetItemGrafik(uiID);
    }

    /// <summary>The name of the graphic.</summary>
    public string GetName(uint uiID)
    {
      CSaGPItemVisuObjektGrafik grafik = Grafik(uiID);
      return grafik == null ? "" : grafik.Name;
    }

    /// <summary>The comment (texts) of the graphic.</summary>
    public string GetComment(uint uiID)
    {
      CSaGPItemVisuObjektGrafik grafik = Grafik(uiID);
      return grafik == null ? "" : grafik.Text;
    }

    public void Dispose()
    {
    }
  }

  /// <summary>The configuration of the process view.</summary>
  public class FormVisuKonfiguration
  {
    /// <summary>
    /// Station -> whether the process view is loaded to it, for the controllers of the plant. The
    /// plug-in keeps that choice in its configuration (property strProperty); without the plug-in
    /// every station counts as activated.
    /// </summary>
    public static Dictionary<uint, GProWpfCtrlLib.CtrlEditActivatedStationProzessview.CpuItem> CreateDicActivatedStation(string strProperty, Ixririo_BACnetXmlAtt att, List<CpuInfo> listCpu)
    {
      Dictionary<uint, GProWpfCtrlLib.CtrlEditActivatedStationProzessview.CpuItem> dic = new Dictionary<uint, GProWpfCtrlLib.CtrlEditActivatedStationProzessview.CpuItem>();
      foreach (CpuInfo cpu in listCpu)
        if (!dic.ContainsKey(cpu.Station))
          dic.Add(cpu.Station, new GProWpfCtrlLib.CtrlEditActivatedStationProzessview.CpuItem(cpu.Station, true));
      return dic;
    }
  }
}
