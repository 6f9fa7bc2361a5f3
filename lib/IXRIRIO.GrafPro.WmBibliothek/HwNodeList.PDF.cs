using System.Collections.Generic;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// The channel statistics of the documentation: for the devices of the list (nodes whose Tag is
  /// the device) of a station (0 = all) the channels of a kind as "assigned / present" (assigned =
  /// to a function block). The kind of an analog channel (PT1000, PT100, voltage, resistance,
  /// current) is read from its channel type (key and text).
  /// </summary>
  public partial class HwNodeList
  {
    private delegate bool EaFilter(XML_EA ea);

    private List<XML_Geraet> Geraete(uint uiStation)
    {
      List<XML_Geraet> all = new List<XML_Geraet>();
      foreach (HwNode node in this)
        if (node.Tag is XML_Geraet)
          all.Add((XML_Geraet)node.Tag);
      if (uiStation == 0) return all;
      // a device belongs to the station of the controller of its automation station
      List<uint> listAS = new List<uint>();
      foreach (XML_Geraet g in all)
        if (g.IsZentralgeraet && g.StationUInt == uiStation)
          listAS.Add(g.IdAS);
      return all.FindAll(g => listAS.Contains(g.IdAS));
    }

    private string Statistik(uint uiStation, EaFilter filter)
    {
      int iAlle = 0, iBelegt = 0;
      foreach (XML_Geraet g in Geraete(uiStation))
        foreach (XML_EA ea in g.EaListe)
          if (filter(ea))
          {
            iAlle++;
            if (ea.FB != 0) iBelegt++;
          }
      return iBelegt + " / " + iAlle;
    }

    private static bool TypIst(XML_EA ea, params string[] keys)
    {
      string str = (ea.Kanaltyp.Wert + " " + ea.Kanaltyp.StrTyp).ToUpperInvariant();
      foreach (string key in keys)
        if (str.Contains(key)) return true;
      return false;
    }

    private static bool IsUE(XML_EA ea) { return !ea.IsOutput && ea.IsAnalog; }

    public string getUEStatistics()
    {
      return getUEStatistics(0, "");
    }

    /// <summary>The universal (analog) inputs; strFilter "" all, or PT1000, PT100, VOLTAGE, RESISTANCE, CURRENT.</summary>
    public string getUEStatistics(uint uiStation, string strFilter)
    {
      switch (strFilter)
      {
        case "PT1000": return Statistik(uiStation, ea => IsUE(ea) && TypIst(ea, "PT1000"));
        case "PT100": return Statistik(uiStation, ea => IsUE(ea) && TypIst(ea, "PT100") && !TypIst(ea, "PT1000"));
        case "VOLTAGE": return Statistik(uiStation, ea => IsUE(ea) && TypIst(ea, "SPANNUNG", "VOLTAGE"));
        case "RESISTANCE": return Statistik(uiStation, ea => IsUE(ea) && TypIst(ea, "WIDERSTAND", "RESISTANCE"));
        case "CURRENT": return Statistik(uiStation, ea => IsUE(ea) && TypIst(ea, "STROM", "CURRENT"));
      }
      return Statistik(uiStation, IsUE);
    }

    /// <summary>The binary inputs: "FilterFixedBE" those of the binary input type only, "AllBE" all.</summary>
    public string getBEStatistics(uint uiStation, string strFilter)
    {
      if (strFilter == "FilterFixedBE")
        return Statistik(uiStation, ea => !ea.IsOutput && ea.IsBinary && ea.Kanaltyp.Wert == "BE");
      return Statistik(uiStation, ea => !ea.IsOutput && ea.IsBinary);
    }

    public string getAAStatistics(uint uiStation = 0)
    {
      return Statistik(uiStation, ea => ea.IsOutput && ea.IsAnalog);
    }

    public string getAASpannungsStatistics(uint uiStation = 0)
    {
      return Statistik(uiStation, ea => ea.IsOutput && ea.IsAnalog && TypIst(ea, "SPANNUNG", "VOLTAGE"));
    }

    public string getAAStromStatistics(uint uiStation = 0)
    {
      return Statistik(uiStation, ea => ea.IsOutput && ea.IsAnalog && TypIst(ea, "STROM", "CURRENT"));
    }

    public string getBAStatistics(uint uiStation = 0)
    {
      return Statistik(uiStation, ea => ea.IsOutput && !ea.IsAnalog);
    }
  }
}
