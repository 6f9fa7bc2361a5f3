namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// A port of an I/O block that is configured automatically: the name its data point gets.
  /// </summary>
  public class IoAutoCfgObj
  {
    public string PortName = "";
    public uint ID;

    public IoAutoCfgObj(string strPortName, uint uiId)
    {
      PortName = strPortName ?? "";
      ID = uiId;
    }
  }
}
