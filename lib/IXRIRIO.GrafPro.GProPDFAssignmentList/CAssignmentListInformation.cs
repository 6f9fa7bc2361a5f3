using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFAssignmentList
{
  /// <summary>
  /// The information block at the top of an assignment list: labels and their values for the
  /// station (modules, interfaces, free channels) and for the project (customer, changes, counts).
  /// Elements left null are not drawn.
  /// </summary>
  public class CAssignmentListInformation
  {
    public CPDFBaseTextElement company, assignmentList;

    // station
    public CPDFBaseTextElement stationNumber, stationNumberValue, comment, commentValue, cPUModule, cPUModuleValue;
    public CPDFBaseTextElement iOModule, iOModuleValue, iOModule6625, iOModuleValue6625, iOModule6630, iOModuleValue6630, iOModule6640, iOModuleValue6640;
    public CPDFBaseTextElement userInterface, userInterfaceValue, aSModbusDevices, aSModbusDevicesValue;
    public CPDFBaseTextElement interfaces, ethernet, ethernetValue, rS232, rS232Value, rS485, rS485Value;
    public CPDFBaseTextElement firstUSB, firstUSBValue, secondUSB, secondUSBValue, baudrateIO, baudrateIOValue;
    public CPDFBaseTextElement statistics, free, ue, freeUE, be, freeBE, ba, freeBA, aa, freeAA, ae, freeAE, modbusDatapoints, freeModbusDatapoints;

    // project
    public CPDFBaseTextElement projectInformation, customer, customerValue, projekt, projectValue, commisionNumber, commisionNumberValue;
    public CPDFBaseTextElement worker, workerValue, dateOfCreation, dateOfCreationValue, remark, remarkValue;
    public CPDFBaseTextElement firstChange, firstChangeValue, firstChangeAnotation, firstChangeAnotationValue;
    public CPDFBaseTextElement secondChange, secondChangeValue, secondChangeAnotation, secondChangeAnotationValue;
    public CPDFBaseTextElement thirdChange, thridChangeValue, thirdChangeAnotation, thirdChangeAnotationValue;
    public CPDFBaseTextElement automationStations, automationstationsValue, centralUnits, centralUnitsValue, childStations, childStationsValue;
    public CPDFBaseTextElement userInterfaces, userInterfacesValue, projectModbusDevices, projectModbusDevicesValue;

    /// <summary>
    /// The station's label/value pairs in drawing order (left half of the block); a pair with a
    /// null value is a heading, a null pair an empty line.
    /// </summary>
    public virtual CPDFBaseTextElement[][] stationPairs()
    {
      return new CPDFBaseTextElement[][] {
        new[] { stationNumber, stationNumberValue }, new[] { comment, commentValue }, new[] { cPUModule, cPUModuleValue },
        new[] { iOModule, iOModuleValue }, new[] { iOModule6625, iOModuleValue6625 }, new[] { iOModule6630, iOModuleValue6630 },
        new[] { iOModule6640, iOModuleValue6640 }, new[] { userInterface, userInterfaceValue }, new[] { aSModbusDevices, aSModbusDevicesValue },
        null, new[] { interfaces, null }, new[] { ethernet, ethernetValue }, new[] { rS232, rS232Value }, new[] { rS485, rS485Value },
        new[] { firstUSB, firstUSBValue }, new[] { secondUSB, secondUSBValue }, new[] { baudrateIO, baudrateIOValue },
        null, new[] { statistics, free }, new[] { ue, freeUE }, new[] { be, freeBE }, new[] { ba, freeBA }, new[] { aa, freeAA },
        new[] { ae, freeAE }, new[] { modbusDatapoints, freeModbusDatapoints } };
    }

    /// <summary>
    /// The project's label/value pairs in drawing order (right half of the block).
    /// </summary>
    public virtual CPDFBaseTextElement[][] projectPairs()
    {
      return new CPDFBaseTextElement[][] {
        new[] { projectInformation, null }, new[] { customer, customerValue }, new[] { projekt, projectValue },
        new[] { commisionNumber, commisionNumberValue }, new[] { worker, workerValue }, new[] { dateOfCreation, dateOfCreationValue },
        new[] { remark, remarkValue }, null, new[] { firstChange, firstChangeValue }, new[] { firstChangeAnotation, firstChangeAnotationValue },
        new[] { secondChange, secondChangeValue }, new[] { secondChangeAnotation, secondChangeAnotationValue },
        new[] { thirdChange, thridChangeValue }, new[] { thirdChangeAnotation, thirdChangeAnotationValue }, null,
        new[] { automationStations, automationstationsValue }, new[] { centralUnits, centralUnitsValue },
        new[] { childStations, childStationsValue }, new[] { userInterfaces, userInterfacesValue },
        new[] { projectModbusDevices, projectModbusDevicesValue } };
    }
  }
}
