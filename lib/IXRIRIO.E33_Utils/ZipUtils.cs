using System;
using System.IO;
using System.Text;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// The plant archive as text ("string archive", extension .arc): a first line
  /// <see cref="ARC_HEADER"/> and then the ZIP archive in Base64, 76 characters a line. Mail and
  /// file filters that stop ZIP files pass it.
  /// </summary>
  public static class ZipUtils
  {
    public const string ARC_HEADER = "GrafProArchiv V1";
    public const string ARC_EXTENSION = ".arc";

    /// <summary>The bytes of the ZIP archive in the file (a ZIP file or a string archive); null when neither.</summary>
    private static byte[] ReadZipBytes(string strFile)
    {
      try
      {
        byte[] data = File.ReadAllBytes(strFile);
        if (data.Length >= 2 && data[0] == 'P' && data[1] == 'K') return data;
        string strText = Encoding.ASCII.GetString(data);
        if (!strText.StartsWith(ARC_HEADER)) return null;
        return Convert.FromBase64String(strText.Substring(ARC_HEADER.Length).Trim());
      }
      catch (System.Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// The comment of the archive (the plant's project properties, one "name = value" a line);
    /// "" when there is none or the file is no archive.
    /// </summary>
    public static string ZipComment(string strFile)
    {
      byte[] data = ReadZipBytes(strFile);
      if (data == null) return "";
      try
      {
        using (ICSharpCode.SharpZipLib.Zip.ZipFile zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(new MemoryStream(data)))
          return zf.ZipFileComment ?? "";
      }
      catch (System.Exception)
      {
        return "";
      }
    }

    /// <summary>
    /// The names of the entries of the archive as stored (folders too when bWithDirectories); an
    /// empty list when the file is no archive.
    /// </summary>
    public static System.Collections.Generic.List<string> ListFilesInZip(string strFile, bool bWithDirectories)
    {
      System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
      byte[] data = ReadZipBytes(strFile);
      if (data == null) return list;
      try
      {
        using (ICSharpCode.SharpZipLib.Zip.ZipFile zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(new MemoryStream(data)))
          foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zf)
            if (bWithDirectories || entry.IsFile)
              list.Add(entry.Name);
      }
      catch (System.Exception)
      {
      }
      return list;
    }

    /// <summary>
    /// Writes the string archive beside the ZIP file (same name, extension .arc) and returns its
    /// path; the ZIP file is deleted when bDeleteZip. "" when the ZIP file is missing or unreadable.
    /// </summary>
    public static string StoreStringArchiveFromZipArchive(string strZipFile, bool bDeleteZip)
    {
      try
      {
        if (!File.Exists(strZipFile)) return "";
        byte[] data = File.ReadAllBytes(strZipFile);
        if (data.Length < 4 || data[0] != 'P' || data[1] != 'K') return "";
        string strArc = Path.ChangeExtension(strZipFile, ARC_EXTENSION);
        StringBuilder sb = new StringBuilder();
        sb.Append(ARC_HEADER).Append("\r\n");
        sb.Append(Convert.ToBase64String(data, Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");
        File.WriteAllText(strArc, sb.ToString(), Encoding.ASCII);
        if (bDeleteZip)
          File.Delete(strZipFile);
        return strArc;
      }
      catch (System.Exception)
      {
        return "";
      }
    }

    /// <summary>
    /// The ZIP archive of a string archive: written into the folder given (null = the system's
    /// temporary folder) under the archive's name with extension .zip, and its path returned. A ZIP
    /// file is returned as it is. "" when the file is neither.
    /// </summary>
    public static string RestoreZipArchiveFromStringArchive(string strFile, string strDestDir)
    {
      try
      {
        if (!File.Exists(strFile)) return "";
        using (FileStream fs = File.OpenRead(strFile))
        {
          if (fs.Length >= 2 && fs.ReadByte() == 'P' && fs.ReadByte() == 'K')
            return strFile;
        }
        string strText = File.ReadAllText(strFile, Encoding.ASCII);
        if (!strText.StartsWith(ARC_HEADER)) return "";
        byte[] data = Convert.FromBase64String(strText.Substring(ARC_HEADER.Length).Trim());
        string strDir = strDestDir ?? Path.GetTempPath();
        Directory.CreateDirectory(strDir);
        string strZip = Path.Combine(strDir, Path.GetFileNameWithoutExtension(strFile) + ".zip");
        File.WriteAllBytes(strZip, data);
        return strZip;
      }
      catch (System.Exception)
      {
        return "";
      }
    }
  }
}
