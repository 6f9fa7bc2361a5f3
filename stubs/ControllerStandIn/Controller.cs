// Stand-in for the controller device, written for this project: the state of one station (symbol
// tables, SarTab, values, clock) and its answers to the commands of the program's command channel.
// Symbol tables and SarTab are kept and given back as they came. The symbol tables are read in the
// binary form of lib's IXRIRIO.GrafPro.SymTab.Build (a damaged one is refused): the status names the
// plant of the static table (section 0x01000000), and a value the program reads (GPI text) that it
// did not write comes from the dynamic table, else from the static one (PWA/PWB/PWM -> v, ZEIT -> t,
// the BACnet lists -> c, p, w, e, r, d). Until a table is written the station holds the default
// static table (NAME=Default) and an empty dynamic one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.SymTab.Build;

namespace ControllerStandIn
{
  class Controller
  {
    internal static string Version = "9.99";
    internal static string Revision = "9999";
    internal static string Modules = "";
    internal static string FtpRoot = null;

    static readonly Dictionary<uint, Controller> s_tab = new Dictionary<uint, Controller>();

    readonly uint m_uiStation;
    readonly long m_lStart;
    // item of a symbol table -> item of the GPI text
    static readonly Dictionary<string, string> s_tabGpiItem = new Dictionary<string, string> {
      { "PWA", "v" }, { "PWB", "v" }, { "PWM", "v" }, { "ZEIT", "t" }, { "BAC_DATELIST", "c" }, { "BAC_EFFECTIVE_PERIOD", "p" },
      { "BAC_WEEKLY_SCHEDULE", "w" }, { "BAC_EXCEPTION_SCHEDULE", "e" }, { "BAC_OBJ_PROP_REFERENCES_LIST", "r" }, { "BAC_SCHEDULE_DEFAULT", "d" } };

    byte[] m_staSymTab = new byte[0];
    byte[] m_dynSymTab = new byte[0];
    SaPropertyList m_staList = new SaPropertyList();
    SaPropertyList m_dynList = new SaPropertyList();
    byte[] m_sarTab = new byte[0];
    bool m_bSarTabBin = false;
    long m_lClockOffset = 0;
    // sections "[name]" with their items, e.g. parameter values (v, t) and the sync section 0x01000002
    readonly Dictionary<string, List<KeyValuePair<string, string>>> m_tabSection = new Dictionary<string, List<KeyValuePair<string, string>>>();

    Controller(uint uiStation)
    {
      m_uiStation = uiStation;
      m_lStart = Clock;
      m_staList = new SaPropertyList("[0x01000000]\nSTATION=" + uiStation + "\nNAME=Default\nPROJEKT=undef\n[0x01000002]\nCRC_32=0x00000000\n", "\n");
      new SymTabStatic6610().ConvertToBin(ref m_staSymTab, m_staList);
      new SymTabDynamic6610().ConvertToBin(ref m_dynSymTab, m_dynList);
      Save();
    }

    /// <summary>
    /// The symbol tables as files of the controller's FTP server (when it has one).
    /// </summary>
    void Save()
    {
      if (FtpRoot == null) return;
      Directory.CreateDirectory(Path.Combine(FtpRoot, "mnt/dataflash/anlage"));
      Directory.CreateDirectory(Path.Combine(FtpRoot, "mnt/sram/dat"));
      File.WriteAllBytes(Path.Combine(FtpRoot, "mnt/dataflash/anlage/symtab_bin"), m_staSymTab);
      File.WriteAllBytes(Path.Combine(FtpRoot, "mnt/sram/dat/symtab_dynamic"), m_dynSymTab);
    }

    internal static Controller Get(uint uiStation)
    {
      lock (s_tab)
      {
        Controller ctl;
        if (!s_tab.TryGetValue(uiStation, out ctl)) s_tab.Add(uiStation, ctl = new Controller(uiStation));
        return ctl;
      }
    }

    /// <summary>
    /// The controller's clock: unix seconds of the local time, moved by the last set-clock command.
    /// </summary>
    long Clock
    {
      get { return (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds + m_lClockOffset; }
    }

    internal byte[] Handle(uint uiCmd, byte[] data, out int iStatus)
    {
      iStatus = 0;
      string text = Encoding.UTF8.GetString(data);
      switch (uiCmd)
      {
        case 0: return Text(Gpi(text));
        case 1: return Text(StatusText());
        case 2: return m_staSymTab;
        case 3:
        case 14:
          SymTab6610 symTab = uiCmd == 3 ? (SymTab6610)new SymTabStatic6610() : new SymTabDynamic6610();
          SaPropertyList list = null;
          if (!symTab.ConvertToGPro(ref list, data))
          {
            iStatus = 2;
            return Text("symbol table refused: " + symTab.LastError.Message);
          }
          // the values of a new table replace those written before
          foreach (SaProperty prop in list) m_tabSection.Remove(prop.Name);
          if (uiCmd == 3) { m_staSymTab = data; m_staList = list; }
          else { m_dynSymTab = data; m_dynList = list; }
          Save();
          break;
        case 13: return m_dynSymTab;
        case 27: return m_bSarTabBin ? new byte[0] : m_sarTab;
        case 28: m_sarTab = data; m_bSarTabBin = false; break;
        case 15: return m_bSarTabBin ? m_sarTab : new byte[0];
        case 16: m_sarTab = data; m_bSarTabBin = true; break;
        case 8: return Text(ReadSections(text));
        case 23: WriteSections(text); break;
        case 22: SetClock(text); break;
        default:
          iStatus = 1;
          return Text("unknown command " + uiCmd);
      }
      return new byte[0];
    }

    static byte[] Text(string s)
    {
      return Encoding.UTF8.GetBytes(s);
    }

    string StatusText()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("[SYSTEM]\nt=" + Clock + "\n");
      sb.Append("[CONTROL]\nstate=RUN\nswitched=" + m_lStart + "\n");
      sb.Append("[Modulversion]\nVersion=" + Version + "\nRevision=(" + Revision + ")\nKernel=stand-in\n");
      SaProperty anlage = m_staList.Find("0x01000000") ?? new SaProperty("0x01000000");
      SaProperty sync = m_staList.Find("0x01000002") ?? new SaProperty("0x01000002");
      sb.Append("[0x01000000]\nNAME=" + anlage.GetItemString("NAME") + "\nSTATION=" + anlage.GetItemString("STATION") + "\nPROJEKT=" + anlage.GetItemString("PROJEKT") +
        "\nCRC_32=" + Item("0x01000002", "CRC_32", sync.GetItemString("CRC_32")) + "\n");
      sb.Append(Modules);
      return sb.ToString();
    }

    /// <summary>
    /// GPI text: a section with items writes them (t = now unless given), one without reads. The
    /// answer holds every named section with its items.
    /// </summary>
    string Gpi(string text)
    {
      StringBuilder sb = new StringBuilder();
      foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> sec in Parse(text))
      {
        if (sec.Value.Count > 0)
        {
          foreach (KeyValuePair<string, string> item in sec.Value)
            if (item.Key != "save") Set(sec.Key, item.Key, item.Value);
          if (!sec.Value.Exists(i => i.Key == "t")) Set(sec.Key, "t", Clock.ToString());
        }
        sb.Append(SectionText(sec.Key, true, true));
      }
      return sb.ToString();
    }

    string ReadSections(string text)
    {
      StringBuilder sb = new StringBuilder();
      foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> sec in Parse(text))
        sb.Append(SectionText(sec.Key, false, false));
      return sb.ToString();
    }

    void WriteSections(string text)
    {
      foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> sec in Parse(text))
        foreach (KeyValuePair<string, string> item in sec.Value) Set(sec.Key, item.Key, item.Value);
    }

    void SetClock(string text)
    {
      foreach (string line in text.Split('\n'))
      {
        string s = line.Trim();
        long t;
        if (s.StartsWith("t=") && long.TryParse(s.Substring(2), out t))
          m_lClockOffset += t - Clock;
      }
    }

    /// <summary>
    /// The section as written, else as the dynamic or static table holds it (bGpi: only its values,
    /// named as in the GPI text).
    /// </summary>
    string SectionText(string strName, bool bAlways, bool bGpi)
    {
      StringBuilder sb = new StringBuilder("[" + strName + "]\n");
      List<KeyValuePair<string, string>> items;
      SaProperty prop = m_dynList.Find(strName) ?? m_staList.Find(strName);
      if (m_tabSection.TryGetValue(strName, out items))
        foreach (KeyValuePair<string, string> item in items) sb.Append(item.Key + "=" + item.Value + "\n");
      else if (prop != null)
        foreach (SaPropertyItem item in prop.Items)
        {
          string strGpi;
          if (!bGpi) sb.Append(item.Bezeichnung + "=" + item.Wert + "\n");
          else if (s_tabGpiItem.TryGetValue(item.Bezeichnung, out strGpi)) sb.Append(strGpi + "=" + item.Wert + "\n");
        }
      else if (!bAlways) return "";
      return sb.ToString();
    }

    void Set(string strSection, string strKey, string strValue)
    {
      List<KeyValuePair<string, string>> items;
      if (!m_tabSection.TryGetValue(strSection, out items)) m_tabSection.Add(strSection, items = new List<KeyValuePair<string, string>>());
      items.RemoveAll(i => i.Key == strKey);
      items.Add(new KeyValuePair<string, string>(strKey, strValue));
    }

    string Item(string strSection, string strKey, string strDefault)
    {
      List<KeyValuePair<string, string>> items;
      if (!m_tabSection.TryGetValue(strSection, out items)) return strDefault;
      KeyValuePair<string, string> item = items.Find(i => i.Key == strKey);
      return item.Key != null ? item.Value : strDefault;
    }

    /// <summary>
    /// Sections "[name]" and their "key=value" lines, up to the end section "[]". Hex IDs are
    /// written as the program writes them ("0x" and eight upper-case digits).
    /// </summary>
    static List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Parse(string text)
    {
      List<KeyValuePair<string, List<KeyValuePair<string, string>>>> list = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();
      List<KeyValuePair<string, string>> items = null;
      foreach (string raw in text.Split('\n'))
      {
        string line = raw.Trim();
        int iPos = line.IndexOf('=');
        if (line.StartsWith("[") && line.EndsWith("]"))
        {
          string strName = line.Substring(1, line.Length - 2).Trim();
          if (strName.Length == 0) break;
          uint uiId;
          if (strName.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && uint.TryParse(strName.Substring(2), NumberStyles.HexNumber, null, out uiId))
            strName = "0x" + uiId.ToString("X8");
          items = new List<KeyValuePair<string, string>>();
          list.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(strName, items));
        }
        else if (items != null && iPos > 0)
          items.Add(new KeyValuePair<string, string>(line.Substring(0, iPos).Trim(), line.Substring(iPos + 1).Trim()));
      }
      return list;
    }
  }
}
