using System;
using System.IO;
using System.Reflection;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// Loading of program parts that lie as DLLs in a folder (plug-ins).
  /// </summary>
  public static partial class SFU
  {
    /// <summary>
    /// Loads the DLL from the folder and makes an instance of its first public class that
    /// implements the interface of that full name; null when the DLL or such a class is missing.
    /// </summary>
    public static object GetInterfaceFromDLL(string strInterface, string strPath, string strDll)
    {
      string strFile = Path.Combine(strPath ?? "", strDll);
      if (!File.Exists(strFile)) return null;
      try
      {
        Assembly asm = Assembly.LoadFrom(strFile);
        foreach (Type t in asm.GetExportedTypes())
        {
          if (!t.IsClass || t.IsAbstract) continue;
          foreach (Type itf in t.GetInterfaces())
            if (itf.FullName == strInterface)
              return Activator.CreateInstance(t);
        }
      }
      catch (System.Exception)
      {
      }
      return null;
    }
  }
}
