using System.Collections.Generic;
using IXRIRIO.E33_Utils;
using Newtonsoft.Json;

namespace IXRIRIO.GrafPro.WmBibliothek
{
  /// <summary>
  /// The Modbus configuration of a controller (stored as JSON in the plant). Using lists the
  /// roles in use (Modbus_RTU_Master, Modbus_RTU_Slave, Modbus_TCP_Client, Modbus_TCP_Server);
  /// Configurations holds one item per role in that order (0 RTU master, 1 RTU slave, 2 TCP client,
  /// 3 TCP server) with its attributes (e.g. ServerPort, sycBroadcast, EnableFrame).
  /// </summary>
  public partial class ModbusExtension
  {
    public class Configuration
    {
      public class Item
      {
        public string Name = "";
        public SaPropertyList ListItemAttribute = new SaPropertyList();
      }

      public List<Item> ListConfigurations = new List<Item>();
    }

    public string Version = "";
    public string Options = "";
    public List<int> StationModbusSlave = new List<int>();
    public Dictionary<string, string> Using = new Dictionary<string, string>();
    public Configuration Configurations = new Configuration();

    /// <summary>True when the extension has its configurations.</summary>
    [JsonIgnore]
    public bool IsValid { get { return Configurations != null && Configurations.ListConfigurations.Count > 0; } }

    /// <summary>
    /// Takes the attribute values of the other extension for the attributes this one has.
    /// </summary>
    public void Update(ModbusExtension other)
    {
      if (other == null || other.Configurations == null) return;
      for (int i = 0; i < Configurations.ListConfigurations.Count && i < other.Configurations.ListConfigurations.Count; i++)
        Configurations.ListConfigurations[i].ListItemAttribute.Update(other.Configurations.ListConfigurations[i].ListItemAttribute);
    }

    public ModbusExtension()
    {
    }

    public ModbusExtension Clone()
    {
      string str = JsonConvert.SerializeObject(this);
      return JsonConvert.DeserializeObject<ModbusExtension>(str);
    }
  }
}
