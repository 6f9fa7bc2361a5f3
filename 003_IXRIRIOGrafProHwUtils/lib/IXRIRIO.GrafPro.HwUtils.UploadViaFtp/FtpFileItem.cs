using System.IO;

namespace IXRIRIO.GrafPro.HwUtils.UploadViaFtp
{
  /// <summary>
  /// A file of the PC to upload to a controller; with an empty remote path the controller's file
  /// table (CpuProperties) says where it goes.
  /// </summary>
  public class FtpFileItem
  {
    public string RemotePath = "";
    public string FileName = "";

    public FtpFileItem(string strRemotePath, string strFileName)
    {
      RemotePath = strRemotePath ?? "";
      FileName = strFileName ?? "";
    }
  }

  /// <summary>
  /// A file of the PC to copy to the controller: under its own name or under DestFileName; with a
  /// Stream the file's content is sent from that stream.
  /// </summary>
  public class CopyFileItem
  {
    public string FullFileName = "";
    public string DestFileName = "";
    public MemoryStream Stream = null;

    public CopyFileItem(string strFullFileName)
    {
      FullFileName = strFullFileName ?? "";
      DestFileName = Path.GetFileName(FullFileName);
    }
  }
}
