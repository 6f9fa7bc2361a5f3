namespace SaPluginInterface
{
  /// <summary>
  /// The plant's Modbus objects as the main window hands them to the plug-ins (ID -> object).
  /// </summary>
  public interface ITabModbusObjects
  {
  }
}
