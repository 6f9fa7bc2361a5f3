using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;
using SaPluginInterface;

namespace IXRIRIO.GrafPro.Properties
{
  /// <summary>
  /// The window state the program keeps between sessions: which panel group was shown last and,
  /// per group, the layout of its tabbed views and docked contents; the external editors.
  /// </summary>
  public partial class SaGProPropertiesEx : ISaGProProperties
  {
    /// <summary>"PM-Group" (process model) or "HW-Group" (hardware); "" before the first start.</summary>
    public string CurrentConfigState = "";

    /// <summary>Group name -> <see cref="SaItemGroupState"/>.</summary>
    public Hashtable GroupStates = new Hashtable();

    /// <summary>External editors: file extension or name -> program path.</summary>
    private Hashtable m_tabExtEditoren = new Hashtable();

    /// <summary>The language key of the properties' page title.</summary>
    public string Name { get { return "GrafPro.ProgEigenschaften"; } }

    public Hashtable ExtEditoren
    {
      get { return m_tabExtEditoren ?? (m_tabExtEditoren = new Hashtable()); }
    }

    /// <summary>The kept state of a panel group; null when none was kept.</summary>
    public SaItemGroupState GroupState(string strGroup)
    {
      return GroupStates == null ? null : GroupStates[strGroup ?? ""] as SaItemGroupState;
    }

    public void AddGroupState(SaItemGroupState state)
    {
      if (state == null) return;
      if (GroupStates == null) GroupStates = new Hashtable();
      GroupStates[state.Group] = state;
    }

    /// <summary>
    /// A deep copy (through the same SOAP form the settings are kept in), so a dialog can edit it
    /// and the caller takes it over only on OK.
    /// </summary>
    public object Clone()
    {
      using (MemoryStream ms = new MemoryStream())
      {
        SoapFormatter formatter = new SoapFormatter();
        formatter.Serialize(ms, this);
        ms.Position = 0;
        return formatter.Deserialize(ms);
      }
    }
  }

  /// <summary>
  /// The layout of one panel group (tabbed views and docking manager) as the docking library saves it.
  /// </summary>
  [Serializable]
  public class SaItemGroupState
  {
    public string Group = "";
    public byte[] TabbedMdi = null;
    public byte[] LayoutDockingManager = null;

    public SaItemGroupState(string strGroup)
    {
      Group = strGroup ?? "";
    }
  }

  public partial class SaGProPropertiesVisu
  {
    /// <summary>How the process-view plan picker was left.</summary>
    public enum LastVisibleState
    {
      Closed = 0,
      Editing = 1,
    }

    public LastVisibleState State = LastVisibleState.Closed;

    /// <summary>The process-model plan shown last.</summary>
    public uint IdPM = 0;
  }
}
