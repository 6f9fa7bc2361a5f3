using System;
using System.Reflection;

namespace SaPluginInterface
{
  /// <summary>
  /// Names the group of a plug-in assembly (e.g. "HW-Group", "PM-Group"); a panel loads only the
  /// plug-ins of its group.
  /// </summary>
  [AttributeUsage(AttributeTargets.Assembly)]
  public class AssemblyPlugInGroupAttribute : Attribute
  {
    public string PlugInGroup { get; private set; }

    public AssemblyPlugInGroupAttribute(string strPlugInGroup)
    {
      PlugInGroup = strPlugInGroup ?? "";
    }

    /// <summary>
    /// The assembly's group attribute; null when it has none.
    /// </summary>
    public static AssemblyPlugInGroupAttribute GetPlugInGroupAttribute(Assembly assembly)
    {
      return (AssemblyPlugInGroupAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyPlugInGroupAttribute));
    }
  }
}
