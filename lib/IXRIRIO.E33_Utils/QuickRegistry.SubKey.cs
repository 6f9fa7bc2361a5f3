using Microsoft.Win32;

namespace IXRIRIO.E33_Utils
{
  public partial class QuickRegistry
  {
    /// <summary>
    /// Deletes a sub-key of the open key (with its sub-keys when asked); a sub-key that is not
    /// there sets Error only when bMissingIsError.
    /// </summary>
    public bool DeleteKey(bool bMissingIsError, string strSubKey, bool bWithSubKeys)
    {
      if (m_key == null) return false;
      try
      {
        bool bExists;
        using (RegistryKey sub = m_key.OpenSubKey(strSubKey))
          bExists = sub != null;
        if (!bExists)
        {
          if (bMissingIsError) m_bError = true;
          return !bMissingIsError;
        }
        if (bWithSubKeys)
          m_key.DeleteSubKeyTree(strSubKey);
        else
          m_key.DeleteSubKey(strSubKey);
        return true;
      }
      catch (System.Exception)
      {
        m_bError = true;
        return false;
      }
    }

    /// <summary>
    /// Creates (or opens) a sub-key of the open key; with bMoveTo it becomes the open key.
    /// </summary>
    public bool CreateKey(string strSubKey, bool bWritable, bool bMoveTo)
    {
      if (m_key == null) return false;
      try
      {
        RegistryKey sub = m_key.CreateSubKey(strSubKey, bWritable ? RegistryKeyPermissionCheck.ReadWriteSubTree : RegistryKeyPermissionCheck.ReadSubTree);
        if (sub == null)
        {
          m_bError = true;
          return false;
        }
        if (bMoveTo)
        {
          m_key.Close();
          m_key = sub;
        }
        else
          sub.Close();
        m_bError = false;
        return true;
      }
      catch (System.Exception)
      {
        m_bError = true;
        return false;
      }
    }
  }
}
