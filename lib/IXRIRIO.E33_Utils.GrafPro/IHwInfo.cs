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
    /// <summary>The linked holding registers and coils of the Modbus devices of the list (device IDs).</summary>
    void GetAllModbusDpkt(List<uint> IdList, out uint nHoldings, out uint nCoils);

    /// <summary>
    /// Whether the data point (properties in Ixririo form) may take the Modbus slave register of the
    /// controller (with the extended range, for iLaenge registers).
    /// </summary>
    bool IsValid(uint uiIdCpu, uint uiIdDpkt, int iReg, string strProp);
    bool IsValid(uint uiIdCpu, uint uiIdDpkt, int iReg, string strProp, bool bErw);
    bool IsValid(uint uiIdCpu, uint uiIdDpkt, int iReg, string strProp, bool bErw, int iLaenge);

    /// <summary>The next free holding register / coil of the controller for the data point.</summary>
    int GetNextFreeHolding(uint uiIdCpu, uint uiIdDpkt, bool bErw);
    int GetNextFreeHolding(uint uiIdCpu, uint uiIdDpkt, bool bErw, int iLaenge);
    int GetNextFreeCoil(uint uiIdCpu, uint uiIdDpkt, bool bErw);
    int GetNextFreeCoil(uint uiIdCpu, uint uiIdDpkt, bool bErw, int iLaenge);

    /// <summary>The registers the data point may take (by its properties).</summary>
    void GetMinMaxReg(uint uiIdDpkt, string strProp, out int iRegMin, out int iRegMax);

    /// <summary>Takes the data point out of the controller's register list of that kind.</summary>
    bool DeleteModDpkt(uint uiIdCpu, string strRegListe, uint uiIdDpkt, string strProp, int iReg);
  }
}
