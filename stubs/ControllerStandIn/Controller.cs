// Stand-in for the controller device, written for this project: the state of one station (symbol
// tables, SarTab, values, clock) and its answers to the commands of the program's command channel.
// Symbol tables and SarTab are kept and given back as they came (opaque bytes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ControllerStandIn
{
  class Controller
  {
    internal static string Version = "9.99";
    internal static string Revision = "9999";
    internal static string Modules = "";

    static readonly Dictionary<uint, Controller> s_tab = new Dictionary<uint, Controller>();

    readonly uint m_uiStation;
    readonly long m_lStart;
    byte[] m_staSymTab = new byte[0];
    byte[] m_dynSymTab = new byte[0];
    byte[] m_sarTab = new byte[0];
    bool m_bSarTabBin = false;
    long m_lClockOffset = 0;
    // sections "[name]" with their items, e.g. parameter values (v, t) and the sync section 0x01000002
    readonly Dictionary<string, List<KeyValuePair<string, string>>> m_tabSection = new Dictionary<string, List<KeyValuePair<string, string>>>();

    Controller(uint uiStation)
    {
      m_uiStation = uiStation;
      m_lStart = Clock;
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
        case 3: m_staSymTab = data; break;
        case 13: return m_dynSymTab;
        case 14: m_dynSymTab = data; break;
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
      sb.Append("[0x01000000]\nNAME=Default\nSTATION=" + m_uiStation + "\nPROJEKT=\nCRC_32=" + Item("0x01000002", "CRC_32", "0x00000000") + "\n");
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
        sb.Append(SectionText(sec.Key, true));
      }
      return sb.ToString();
    }

    string ReadSections(string text)
    {
      StringBuilder sb = new StringBuilder();
      foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> sec in Parse(text))
        sb.Append(SectionText(sec.Key, false));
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

    string SectionText(string strName, bool bAlways)
    {
      List<KeyValuePair<string, string>> items;
      if (!m_tabSection.TryGetValue(strName, out items)) return bAlways ? "[" + strName + "]\n" : "";
      StringBuilder sb = new StringBuilder("[" + strName + "]\n");
      foreach (KeyValuePair<string, string> item in items) sb.Append(item.Key + "=" + item.Value + "\n");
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
