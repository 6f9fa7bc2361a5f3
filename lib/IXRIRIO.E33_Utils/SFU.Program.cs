using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace IXRIRIO.E33_Utils
{
  public static partial class SFU
  {
    /// <summary>
    /// An instance of a class loaded from a DLL, driven by name (properties and methods); not
    /// valid when the DLL or the class was not found.
    /// </summary>
    public class DllClassInstance
    {
      private object m_obj;

      public DllClassInstance(object obj)
      {
        m_obj = obj;
      }

      public bool IsValid { get { return m_obj != null; } }

      /// <summary>The value of the instance's public property; null when it has none.</summary>
      public object GetProperty(string strName)
      {
        if (m_obj == null) return null;
        PropertyInfo pi = m_obj.GetType().GetProperty(strName);
        return pi == null ? null : pi.GetValue(m_obj, null);
      }

      /// <summary>Calls the instance's public method with the arguments; null when it has none.</summary>
      public object CallFunc(string strName, object[] args)
      {
        if (m_obj == null) return null;
        MethodInfo mi = m_obj.GetType().GetMethod(strName);
        return mi == null ? null : mi.Invoke(m_obj, args);
      }
    }

    /// <summary>
    /// Loads the DLL from the folder and makes an instance of the class (full name); the result
    /// is not valid when the DLL or the class is missing.
    /// </summary>
    public static DllClassInstance GetClassFromDLL(string strClass, string strPath, string strDll)
    {
      string strFile = Path.Combine(strPath ?? "", strDll);
      object obj = null;
      try
      {
        if (File.Exists(strFile) && isDotNetAssembly(strFile))
        {
          Type t = Assembly.LoadFrom(strFile).GetType(strClass);
          if (t != null)
            obj = Activator.CreateInstance(t);
        }
      }
      catch (System.Exception)
      {
        obj = null;
      }
      return new DllClassInstance(obj);
    }

    /// <summary>Whether the file is a .NET assembly.</summary>
    public static bool isDotNetAssembly(string strFile)
    {
      try
      {
        AssemblyName.GetAssemblyName(strFile);
        return true;
      }
      catch (System.Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Whether the program file is marked large-address aware: 1 yes, 0 no, -1 when it cannot
    /// be read (no such file or not a Windows program file).
    /// </summary>
    public static int LargeAware(string strFile)
    {
      try
      {
        using (BinaryReader br = new BinaryReader(File.OpenRead(strFile)))
        {
          if (br.ReadUInt16() != 0x5A4D) return -1;            // "MZ"
          br.BaseStream.Position = 0x3C;
          int iPe = br.ReadInt32();
          br.BaseStream.Position = iPe;
          if (br.ReadUInt32() != 0x00004550) return -1;        // "PE\0\0"
          br.BaseStream.Position = iPe + 4 + 18;               // COFF header: Characteristics
          ushort uChar = br.ReadUInt16();
          return (uChar & 0x0020) != 0 ? 1 : 0;                // IMAGE_FILE_LARGE_ADDRESS_AWARE
        }
      }
      catch (System.Exception)
      {
        return -1;
      }
    }

    /// <summary>Lets the window messages run for the given time (milliseconds).</summary>
    public static void WaitAndDoEvents(double dblMilliseconds)
    {
      Stopwatch sw = Stopwatch.StartNew();
      do
      {
        Application.DoEvents();
        System.Threading.Thread.Sleep(10);
      }
      while (sw.Elapsed.TotalMilliseconds < dblMilliseconds);
    }

    /// <summary>
    /// For a text box's KeyPress: true (the key is swallowed) for a character not in the valid set
    /// or one that would make the text longer than the maximum; control keys (backspace, ...)
    /// always pass.
    /// </summary>
    public static bool DoAndValidateKeyPressInTextbox(char cKey, TextBox tb, char[] validChars, int iMaxLen)
    {
      if (char.IsControl(cKey)) return false;
      if (validChars != null && validChars.Length > 0 && Array.IndexOf(validChars, cKey) < 0) return true;
      if (iMaxLen > 0 && tb != null && tb.Text.Length - tb.SelectionLength >= iMaxLen) return true;
      return false;
    }

    /// <summary>Copies the folder with its sub-folders; existing files are overwritten unless told not to.</summary>
    public static void CopyDir(string strSource, string strDest, bool bOverwrite = true)
    {
      Directory.CreateDirectory(strDest);
      foreach (string strFile in Directory.GetFiles(strSource))
      {
        string strTarget = Path.Combine(strDest, Path.GetFileName(strFile));
        if (bOverwrite || !File.Exists(strTarget))
          File.Copy(strFile, strTarget, bOverwrite);
      }
      foreach (string strDir in Directory.GetDirectories(strSource))
        CopyDir(strDir, Path.Combine(strDest, Path.GetFileName(strDir)), bOverwrite);
    }
  }
}
