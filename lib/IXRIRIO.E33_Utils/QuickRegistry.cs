using System;
using Microsoft.Win32;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// Reads and writes the values of one registry key (Microsoft.Win32.Registry; Mono keeps the
  /// registry in files). Error is set when the key cannot be opened or created.
  /// </summary>
  public partial class QuickRegistry
  {
    private RegistryKey m_key = null;
    private bool m_bError = true;

    public QuickRegistry()
    {
    }

    public bool Error { get { return m_bError; } }

    private static RegistryKey Root(string strRoot)
    {
      switch (strRoot.ToUpperInvariant())
      {
        case "HKEY_LOCAL_MACHINE": return Microsoft.Win32.Registry.LocalMachine;
        case "HKEY_CLASSES_ROOT": return Microsoft.Win32.Registry.ClassesRoot;
        case "HKEY_USERS": return Microsoft.Win32.Registry.Users;
        default: return Microsoft.Win32.Registry.CurrentUser;
      }
    }

    /// <summary>
    /// Opens an existing key; false (and Error) when it does not exist.
    /// </summary>
    public bool OpenKey(string strRoot, string strPath, bool bWritable)
    {
      Close();
      try
      {
        m_key = Root(strRoot).OpenSubKey(strPath, bWritable);
      }
      catch (System.Exception)
      {
        m_key = null;
      }
      m_bError = m_key == null;
      return !m_bError;
    }

    /// <summary>
    /// Opens the key for writing, creating it when missing.
    /// </summary>
    public bool CreateKey(string strRoot, string strPath)
    {
      Close();
      try
      {
        m_key = Root(strRoot).CreateSubKey(strPath);
      }
      catch (System.Exception)
      {
        m_key = null;
      }
      m_bError = m_key == null;
      return !m_bError;
    }

    /// <summary>
    /// The value (int, string or byte[]); null when the key is not open or the value is absent.
    /// </summary>
    public object GetValue(string strName)
    {
      if (m_key == null) return null;
      try
      {
        return m_key.GetValue(strName);
      }
      catch (System.Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Writes an int as DWORD, a byte[] as binary, anything else as text.
    /// </summary>
    public bool SetValue(string strName, object oValue)
    {
      if (m_key == null || oValue == null) return false;
      try
      {
        if (oValue is int)
          m_key.SetValue(strName, oValue, RegistryValueKind.DWord);
        else if (oValue is byte[])
          m_key.SetValue(strName, oValue, RegistryValueKind.Binary);
        else
          m_key.SetValue(strName, oValue.ToString(), RegistryValueKind.String);
        return true;
      }
      catch (System.Exception)
      {
        m_bError = true;
        return false;
      }
    }

    public void Close()
    {
      if (m_key != null)
      {
        m_key.Close();
        m_key = null;
      }
      m_bError = true;
    }
  }
}
