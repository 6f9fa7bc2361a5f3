using System.Collections.Generic;

namespace IXRIRIO.E33_Utils.GrafPro
{
  /// <summary>
  /// The hardware of the plant as the function-block side asks for it (implemented by
  /// IXRIRIO.GrafPro.HwUtils.HwInfo).
  /// </summary>
  public interface IHwInfo
  {
    /// <summary>
    /// The Modbus devices (station number, name) of a controller of that device type whose
    /// registers are free for the registers given (controller -> register -> null).
    /// </summary>
    List<KeyValuePair<uint, string>> GetValidModbusGeraete(int iIdCPU, string strGeraeteTyp, Dictionary<uint, Dictionary<uint, object>> tabUsedRegister);

    /// <summary>
    /// Links data points (ID -> register, number of registers) with the registers of a Modbus device;
    /// tabIdDpToMdbusAdmin gives the admin objects of the data points.
    /// </summary>
    bool LinkDpWithModbusGeraet(uint uiIdCPU, uint uiLogAdr, string strGeraeteTyp, Dictionary<uint, KeyValuePair<uint, uint>> tabNewDpToModbus, Dictionary<uint, uint> tabIdDpToMdbusAdmin);

    /// <summary>The hardware channel (an IfEaInfo) linked to the block; null when none.</summary>
    object FindEAObjByFbID(uint uiID);
  }
}
