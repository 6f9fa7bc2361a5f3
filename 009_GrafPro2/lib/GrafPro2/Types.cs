using System;
using System.Collections.Generic;
using SaPluginInterface;

namespace GrafPro2
{
  /// <summary>
  /// The plug-ins loaded from the plug-in folder (see SaPlugInServices).
  /// </summary>
  public class Types
  {
    /// <summary>
    /// A loaded plug-in: the file it came from and its instance.
    /// </summary>
    public class AvailablePlugin
    {
      public string AssemblyPath = "";
      public ISaPlugin Instance = null;

      /// <summary>
      /// "ClassName:GUID" of the plug-in class (the GUID from its Guid attribute), the name its
      /// docked contents and panel states use.
      /// </summary>
      public string UniqueName
      {
        get
        {
          if (Instance == null) return "";
          Type t = Instance.GetType();
          return t.Name + ":" + t.GUID.ToString();
        }
      }
    }

    public class AvailablePlugins : List<AvailablePlugin>
    {
      /// <summary>
      /// The plug-in with the unique name ("ClassName:GUID", the GUID in any case); null when none is loaded.
      /// </summary>
      public AvailablePlugin FindUniqueName(string strUniqueName)
      {
        foreach (AvailablePlugin ap in this)
          if (ap != null && string.Equals(ap.UniqueName, strUniqueName, StringComparison.OrdinalIgnoreCase))
            return ap;
        return null;
      }
    }
  }
}
