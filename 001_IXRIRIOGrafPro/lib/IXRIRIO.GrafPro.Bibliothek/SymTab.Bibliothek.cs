using System.Collections;
using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.XmlFB;

namespace IXRIRIO.GrafPro.Bibliothek
{
  public partial class CSaGProFbProzessModell
  {
    /// <summary>
    /// Plan ID -> station number (both uint) of the nodes and plans that run on a controller
    /// (tabCpuIdToStationsNr: device ID -> station number, both uint).
    /// </summary>
    public Hashtable CreateTabPlanIDtoStationNr(Hashtable tabCpuIdToStationsNr)
    {
      Hashtable tab = new Hashtable();
      foreach (CSaGProItemFbProzessModell item in GetAll())
      {
        object oStation = tabCpuIdToStationsNr == null ? null : tabCpuIdToStationsNr[GetIdCPU((uint)item.ID)];
        if (oStation != null)
          tab[(uint)item.ID] = (uint)oStation;
      }
      return tab;
    }

    /// <summary>The running number of the item's path ("00002=..." gives 2).</summary>
    private static int Position(CSaGProItemFbProzessModell item)
    {
      string str = item.Pfad;
      int i = str.IndexOf('=');
      return GpConvert.ToInt(i < 0 ? str : str.Substring(0, i));
    }

    /// <summary>All nodes and plans in the order of the tree (a node before the items below it).</summary>
    public List<CSaGProItemFbProzessModell> SortTreePosList()
    {
      List<CSaGProItemFbProzessModell> list = GetAll();
      Dictionary<int, CSaGProItemFbProzessModell> tab = new Dictionary<int, CSaGProItemFbProzessModell>();
      foreach (CSaGProItemFbProzessModell item in list)
        tab[item.ID] = item;
      Dictionary<int, List<int>> keys = new Dictionary<int, List<int>>();
      foreach (CSaGProItemFbProzessModell item in list)
      {
        List<int> key = new List<int>();
        foreach (int iId in item.ArrayIDs)
          key.Add(tab.ContainsKey(iId) ? Position(tab[iId]) : 0);
        key.Add(Position(item));
        keys[item.ID] = key;
      }
      list.Sort((a, b) =>
      {
        List<int> ka = keys[a.ID], kb = keys[b.ID];
        for (int i = 0; i < ka.Count && i < kb.Count; i++)
          if (ka[i] != kb[i]) return ka[i].CompareTo(kb[i]);
        return ka.Count.CompareTo(kb.Count);
      });
      return list;
    }
  }

  /// <summary>
  /// A function block as a station's symbol table describes it: ID, name, library block, plan,
  /// cycle, properties, for an I/O block ('I') its channel mask, and its ports: "E001"/"A001" ->
  /// ID (int) of the signal, parameter or channel at the input/output, with the highest port
  /// numbers used (MaxEingang, MaxAusgang).
  /// </summary>
  public class CSymbTabInfoFunktionsbaustein
  {
    public int Id;
    public string Name = "";
    public int IdBiBFB;
    public int IdPM;
    public int Takt;
    public string Eigenschaften = "";
    /// <summary>'I' for an I/O block of the library, 'F' for any other.</summary>
    public char Ident = 'F';
    /// <summary>The channel kinds an I/O block takes (the library's EaFilter mask); 0 for others.</summary>
    public uint EAMask;
    public int MaxEingang;
    public int MaxAusgang;
    public Hashtable TabEA = new Hashtable();

    /// <summary>The block with the ports its connections use (GetAllVerbindungenFromFB: "I1"/"O1" -> ID).</summary>
    public CSymbTabInfoFunktionsbaustein(CSaGPItemFunktionsbaustein fb, Hashtable tabVerbindungen)
    {
      Id = fb.ID;
      Name = fb.Name;
      IdBiBFB = fb.IDBibFb;
      IdPM = fb.ID_Quelle;
      Takt = fb.Takt;
      Eigenschaften = fb.Eigenschaften;
      XML_IO io = fb.FbDef as XML_IO;
      if (io != null)
      {
        Ident = 'I';
        EAMask = io.EaMaske;
      }
      foreach (IPortProperties p in fb.CreateInputList(XmlBausteinPortFilter.ALL))
        if (p.Nr > MaxEingang) MaxEingang = p.Nr;
      foreach (IPortProperties p in fb.CreateOutputList(XmlBausteinPortFilter.ALL))
        if (p.Nr > MaxAusgang) MaxAusgang = p.Nr;
      if (tabVerbindungen == null) return;
      foreach (DictionaryEntry de in tabVerbindungen)
      {
        string strPin = (string)de.Key;
        int iNr = GpConvert.ToInt(strPin.Substring(1));
        bool bInput = strPin[0] == 'I';
        TabEA[(bInput ? "E" : "A") + iNr.ToString("d3")] = (int)de.Value;
        if (bInput && iNr > MaxEingang) MaxEingang = iNr;
        if (!bInput && iNr > MaxAusgang) MaxAusgang = iNr;
      }
    }

    public CSymbTabInfoFunktionsbaustein(CSymbTabInfoFunktionsbaustein src)
    {
      Id = src.Id;
      Name = src.Name;
      IdBiBFB = src.IdBiBFB;
      IdPM = src.IdPM;
      Takt = src.Takt;
      Eigenschaften = src.Eigenschaften;
      Ident = src.Ident;
      EAMask = src.EAMask;
      MaxEingang = src.MaxEingang;
      MaxAusgang = src.MaxAusgang;
      TabEA = new Hashtable(src.TabEA);
    }
  }
}
