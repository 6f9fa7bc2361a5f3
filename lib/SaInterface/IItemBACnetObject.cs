using System.Collections.Generic;

namespace SaInterface
{
  /// <summary>
  /// The kind of a BACnet object of a plant: a native BACnet object (Bacnet4_1), the object of a
  /// function block, of a data point or of a device.
  /// </summary>
  public enum InterfaceType
  {
    None = 0,
    Bacnet4_1 = 1,
    AssocWithFB = 2,
    DataPoint = 3,
    Device = 4,
  }

  /// <summary>
  /// How a controller is connected.
  /// </summary>
  public enum ModemTyp
  {
    ohneModem = 0,
    ETHERNET = 1,
    MSTP = 2,
    PtpDirect = 3,
    Pdtd = 4,
    Ptmp = 5,
    PtmpPdtd = 6,
  }

  /// <summary>
  /// The kinds of CSV lists the program turns into PDF.
  /// </summary>
  public enum CSVTyp
  {
    BACnetReferenceList = 0,
    BACnetObjectPropertyList = 1,
  }

  /// <summary>
  /// The device type of a hardware channel as BACnet shows it.
  /// </summary>
  public partial class BAC_DEVICE_TYPE
  {
    public string Name;
    public string Kanaltyp;

    public BAC_DEVICE_TYPE(string strName, string strKanaltyp)
    {
      Name = strName ?? "";
      Kanaltyp = strKanaltyp ?? "";
    }

    public override string ToString()
    {
      return Name;
    }
  }

  /// <summary>
  /// A unit of the plant for BACnet: its ID, text and specification.
  /// </summary>
  public class ItemTabDimensionVorlage
  {
    public uint ID;
    public string Text;
    public string Specification;

    public ItemTabDimensionVorlage(uint uiId, string strText, string strSpecification)
    {
      ID = uiId;
      Text = strText ?? "";
      Specification = strSpecification ?? "";
    }
  }

  /// <summary>
  /// A BACnet object of a plant: its BACnet ID, the device it lies in, the GrafPro object it stands
  /// for (IdGPro; 0 = a native BACnet object) and its properties.
  /// </summary>
  public interface IItemBACnetObject
  {
    uint IdBACnet { get; }
    uint IdGPro { get; }
    uint IdDevice { get; set; }
    uint IdLink { get; }
    uint LastUsingInStation { get; set; }
    InterfaceType Typ { get; }
    string ObjectName { get; set; }
    string ObjectDescription { get; set; }
    bool IsCommandable { get; }

    /// <summary>The text the BACnet tools know the object by.</summary>
    string CreateMBSText();

    bool GetBACnetObjectInitProperties(out string strValue, string strNameProperty);
    bool GetObjectProperties(out string strValue, string strName);
    void SetObjectProperties(string strName, string strValue);
    void RemoveObjectProperties(string strName);
  }

  /// <summary>
  /// The BACnet tool library (GProBACnet.dll in the plug-in folder).
  /// </summary>
  public interface IBACnetMBSToolLib
  {
    void BACnetDataConsistencyCheck(uint uiIdDevice, List<IItemBACnetObject> listBACnetObj, out List<string> listWarningError, out bool bError);

    /// <summary>The BACnet sections of a station's symbol table (text, lines separated by "\r").</summary>
    string CreateBACnetSymTab(uint uiIdDevice, List<IItemBACnetObject> listBACnetObj, uint uiMinBACnetId, uint uiMaxBACnetId,
                              ref List<string> listAllBACnetNames, ref bool bError);

    /// <summary>Takes BACnet values read from a controller (sections as text) into the plant's BACnet objects.</summary>
    bool MergeBACnetChanges(ref List<string> listObjectsChanged, IXRIRIO.E33_Utils.StrList logList, uint uiIdDevice,
                            List<IItemBACnetObject> listBACnetObj, List<string> listSections);
  }

  /// <summary>The editor's view of a BACnet object of the plant.</summary>
  public interface IBACnetGrafPro { }
  public interface IBACnetDeviceObject { }
  public interface IBACnetAnalogObject { }
  public interface IBACnetDpObject { }
  public interface IBACnetBinaerObject { }
  /// <summary>The editor's view of the BACnet object of a function block.</summary>
  public interface IBACnetGraf_BACnetObjectAssocWithFB { }
}
