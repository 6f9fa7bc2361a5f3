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

    /// <summary>The data point at the port (ID).</summary>
    public int IdDP { get { return (int)ID; } }

    /// <summary>The port's designation, the end of the data point's generated name.</summary>
    public string PortBezeichnung = "";

    /// <summary>True when the data point takes the port's name (the port names its data point).</summary>
    public bool CanChgPortName;

    /// <summary>True when the data point takes unit and state texts of the hardware channel.</summary>
    public bool ChgDimText;

    /// <summary>The comment of the hardware channel (the data point's description).</summary>
    public string Comment = "";

    /// <summary>The unit of the hardware channel.</summary>
    public string Dimension = "";

    /// <summary>The texts of the states 0 and 1 of the hardware channel.</summary>
    public string ES0 = "";
    public string ES1 = "";
  }
}
