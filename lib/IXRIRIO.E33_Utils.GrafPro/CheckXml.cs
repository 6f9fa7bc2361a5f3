using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// The consistency check of the program's configuration data: XML\CfgCheckSum.xml names the
  /// checked files of the XML folder with the SHA-256 sum each must have
  /// (<c>&lt;Datei Name="FBCfgObjekte.xml" SHA256="..."/&gt;</c>); the sum is taken over the file's
  /// bytes with CR-LF read as LF. A changed, missing or unlisted-sum file fails the check.
  /// </summary>
  public static class CheckXml
  {
    public const string CheckSumFile = "CfgCheckSum.xml";

    /// <summary>Whether every file named in the checksum file has its sum.</summary>
    public static bool TestChecksum()
    {
      return ListFehler().Count == 0;
    }

    /// <summary>
    /// The checked files whose sum differs or that are missing (the checksum file itself when it
    /// is missing, unreadable or names no file).
    /// </summary>
    public static List<string> ListFehler()
    {
      List<string> listFehler = new List<string>();
      string strCheckFile = Path.Combine(DriveUtil.XMLPfad(), CheckSumFile);
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.Load(strCheckFile);
        XmlNodeList nodes = doc.DocumentElement.SelectNodes("Datei");
        if (nodes.Count == 0)
          listFehler.Add(CheckSumFile);
        foreach (XmlNode node in nodes)
        {
          string strName = node.Attributes["Name"] == null ? "" : node.Attributes["Name"].Value;
          string strSum = node.Attributes["SHA256"] == null ? "" : node.Attributes["SHA256"].Value;
          string strFile = Path.Combine(DriveUtil.XMLPfad(), strName);
          if (strName.Length == 0 || !File.Exists(strFile) || !string.Equals(Checksum(strFile), strSum.Trim(), StringComparison.OrdinalIgnoreCase))
            listFehler.Add(strName);
        }
      }
      catch (System.Exception)
      {
        listFehler.Add(CheckSumFile);
      }
      return listFehler;
    }

    /// <summary>The SHA-256 sum (hex, lower case) of the file's bytes, CR-LF read as LF.</summary>
    public static string Checksum(string strFile)
    {
      byte[] data = File.ReadAllBytes(strFile);
      List<byte> listLf = new List<byte>(data.Length);
      for (int i = 0; i < data.Length; i++)
        if (!(data[i] == '\r' && i + 1 < data.Length && data[i + 1] == '\n'))
          listLf.Add(data[i]);
      using (SHA256 sha = SHA256.Create())
      {
        StringBuilder sb = new StringBuilder();
        foreach (byte b in sha.ComputeHash(listLf.ToArray()))
          sb.Append(b.ToString("x2"));
        return sb.ToString();
      }
    }
  }
}
