/*
 * Holds the labels and values of one information page as public text-element fields and gives them
 * to the renderer in a fixed order through pairs(). Each label field has a matching value field,
 * and the renderer draws a pair on one table row. The renderer skips pairs where both halves are
 * null, so only the labels a caller sets take up a line. copy() makes an independent page from a
 * filled one, such as a station page that starts from the project page's texts.
 */
using System.Reflection;
using IXRIRIO.GrafPro.GProPDFBaseObjects;

namespace IXRIRIO.GrafPro.GProPDFDocumentation
{
  /// <summary>
  /// The information pages of the documentation (for the project, and per automation station):
  /// labels and their values, drawn as two columns of the given widths.
  /// </summary>
  public class CPDFDocumentationProjectInformation
  {
    /// <summary>
    /// These are relative widths of the label and value columns, not points: with 1 and 2 the label
    /// column takes a third of the table width. The renderer falls back to 1 or 2 for a width that
    /// is zero or negative.
    /// </summary>
    public float firstColumnWidth = 1f, secondColumnWidth = 2f;

    /// <summary>
    /// These are drawn as paragraphs above the table, only when set, and are not part of pairs().
    /// </summary>
    public CPDFBaseTextElement company, projectOverview;
    public CPDFBaseTextElement projectName, projectNameValue, projectPath, projectPathValue, dateOfCreation, dateOfCreationValue;
    public CPDFBaseTextElement lastChange, lastChangeValue, customer, customerValue, project, projectValue;
    public CPDFBaseTextElement commisionNumber, commisionNumberValue, worker, workerValue, created, createdValue, comment, commentValue;
    public CPDFBaseTextElement firstChange, firstChangeValue, firstChangeAnotation, firstChangeAnotationValue;
    public CPDFBaseTextElement secondChange, secondChangeValue, secondChangeAnotation, secondChangeAnotationValue;
    public CPDFBaseTextElement thirdChange, thirdChangeValue, thirdChangeAnotation, thirdChangeAnotationValue;
    public CPDFBaseTextElement automationStation, automationStationValue, centralUnit, centralUnitValue, underStation, underStationValue;
    public CPDFBaseTextElement operatorUnit, operationUnitValue, modbusUnits, modbusUnitsValue;
    public CPDFBaseTextElement universalInput, universalInputValue, binInput, binInputValue, binaereingaengeInsgesamt, binaereingaengeInsgesamtWert;
    public CPDFBaseTextElement pT1000Eingaenge, pT1000EingaengeWert, pT100Eingaenge, pT100EingaengeWert;
    public CPDFBaseTextElement spannungseingaenge, spannungseingaengeWert, widerstandseingaenge, widerstandseingaengeWert, stromeingaenge, stromeingaengeWert;
    public CPDFBaseTextElement analogOutput, analogOutputValue, spannungsOutput, spannungsOutputValue, stromOutput, stromOutputValue;
    public CPDFBaseTextElement binaryOutput, binaryOutputValue, modbusDatapoints, modbusDatapointsValue;
    public CPDFBaseTextElement functionBlocks, functionBlocksValue, inputOutputCount, inputOutputCountValue;
    public CPDFBaseTextElement anzahlSignaleAnalog, anzahlSignaleAnalogWert, anzahlSignaleBinaer, anzahlSignaleBinaerWert, anzahlSignaleMehrwertig, anzahlSignaleMehrwertigWert;
    public CPDFBaseTextElement anzahlParameterAnalog, anzahlParameterAnalogWert, anzahlParameterBinaer, anzahlParameterBinaerWert, anzahlParameterMehrwertig, anzahlParameterMehrwertigWert;
    public CPDFBaseTextElement anzahlListenparameterAnalog, anzahlListenparameterAnalogWert, anzahlListenparameterBinaer, anzahlListenparameterBinaerWert;
    public CPDFBaseTextElement anzahlListenparameterMehrwertig, anzahlListenparameterMehrwertigWert;
    public CPDFBaseTextElement modbusReferenceCount, modbusReferenceCountValue, switchingTimeReference, switchingTimeReferenceValue;
    public CPDFBaseTextElement timeprogrammCount, timeprogrammCountValue, calendarCount, calendarCountValue;

    /// <summary>
    /// A copy whose text elements are copies too, so a station page can change its texts without
    /// changing the project page.
    /// </summary>
    public virtual CPDFDocumentationProjectInformation copy()
    {
      // MemberwiseClone copies every field, including the widths, but leaves both objects pointing
      // to the same text elements.
      CPDFDocumentationProjectInformation result = (CPDFDocumentationProjectInformation)MemberwiseClone();
      // GetFields() lists the public fields of the runtime type, so fields a subclass adds are
      // copied as well. An element held only in a property or in a non-public field stays shared
      // between the two objects.
      foreach (FieldInfo field in GetType().GetFields())
      {
        CPDFBaseTextElement element = field.GetValue(this) as CPDFBaseTextElement;
        // Null fields and fields of other types keep the value the clone already holds.
        if (element != null)
          field.SetValue(result, element.copy());
      }
      return result;
    }

    /// <summary>
    /// The label/value pairs in drawing order; a null pair is an empty line.
    /// </summary>
    public virtual CPDFBaseTextElement[][] pairs()
    {
      // Each inner array holds the label first and the value second, and the renderer reads index
      // 0 and 1. Adding a label needs both a field and an entry here, since only what this array
      // lists is drawn. The three null entries become blank lines between groups. A pair with a
      // label but no value still gets a row, with an empty value cell.
      return new CPDFBaseTextElement[][] {
        new[] { projectName, projectNameValue }, new[] { projectPath, projectPathValue }, new[] { dateOfCreation, dateOfCreationValue },
        new[] { lastChange, lastChangeValue }, new[] { customer, customerValue }, new[] { project, projectValue },
        new[] { commisionNumber, commisionNumberValue }, new[] { worker, workerValue }, new[] { created, createdValue },
        new[] { comment, commentValue }, new[] { firstChange, firstChangeValue }, new[] { firstChangeAnotation, firstChangeAnotationValue },
        new[] { secondChange, secondChangeValue }, new[] { secondChangeAnotation, secondChangeAnotationValue },
        new[] { thirdChange, thirdChangeValue }, new[] { thirdChangeAnotation, thirdChangeAnotationValue }, null,
        new[] { automationStation, automationStationValue }, new[] { centralUnit, centralUnitValue }, new[] { underStation, underStationValue },
        new[] { operatorUnit, operationUnitValue }, new[] { modbusUnits, modbusUnitsValue }, null,
        new[] { universalInput, universalInputValue }, new[] { binInput, binInputValue }, new[] { binaereingaengeInsgesamt, binaereingaengeInsgesamtWert },
        new[] { pT1000Eingaenge, pT1000EingaengeWert }, new[] { pT100Eingaenge, pT100EingaengeWert },
        new[] { spannungseingaenge, spannungseingaengeWert }, new[] { widerstandseingaenge, widerstandseingaengeWert },
        new[] { stromeingaenge, stromeingaengeWert }, new[] { analogOutput, analogOutputValue }, new[] { spannungsOutput, spannungsOutputValue },
        new[] { stromOutput, stromOutputValue }, new[] { binaryOutput, binaryOutputValue }, new[] { modbusDatapoints, modbusDatapointsValue }, null,
        new[] { functionBlocks, functionBlocksValue }, new[] { inputOutputCount, inputOutputCountValue },
        new[] { anzahlSignaleAnalog, anzahlSignaleAnalogWert }, new[] { anzahlSignaleBinaer, anzahlSignaleBinaerWert },
        new[] { anzahlSignaleMehrwertig, anzahlSignaleMehrwertigWert }, new[] { anzahlParameterAnalog, anzahlParameterAnalogWert },
        new[] { anzahlParameterBinaer, anzahlParameterBinaerWert }, new[] { anzahlParameterMehrwertig, anzahlParameterMehrwertigWert },
        new[] { anzahlListenparameterAnalog, anzahlListenparameterAnalogWert }, new[] { anzahlListenparameterBinaer, anzahlListenparameterBinaerWert },
        new[] { anzahlListenparameterMehrwertig, anzahlListenparameterMehrwertigWert },
        new[] { modbusReferenceCount, modbusReferenceCountValue }, new[] { switchingTimeReference, switchingTimeReferenceValue },
        new[] { timeprogrammCount, timeprogrammCountValue }, new[] { calendarCount, calendarCountValue } };
    }
  }
}
