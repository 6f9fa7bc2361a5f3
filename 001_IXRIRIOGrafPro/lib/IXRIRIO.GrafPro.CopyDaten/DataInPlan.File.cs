using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace IXRIRIO.GrafPro.CopyDaten
{
  public partial class DataInPlan
  {
    /// <summary>An empty copy, to be read from a file (Deserialize).</summary>
    public DataInPlan()
      : base(null, "", 0, "")
    {
    }

    /// <summary>Writes the copy (without the plant it came from and its project info) to the stream.</summary>
    public void Serialize(Stream stream)
    {
      new BinaryFormatter().Serialize(stream, this);
    }

    /// <summary>
    /// Reads a copy written by Serialize into this one; false when the stream holds none. The
    /// data-point info of the plant it is pasted into (dpInfo) is not needed to read it.
    /// </summary>
    public bool Deserialize(Stream stream, SaPluginInterface.IDpInfo dpInfo)
    {
      DataInPlan data;
      try
      {
        data = new BinaryFormatter().Deserialize(stream) as DataInPlan;
      }
      catch (System.Runtime.Serialization.SerializationException)
      {
        return false;
      }
      if (data == null) return false;
      AnlagenName = data.AnlagenName;
      PlanIDFromCopy = data.PlanIDFromCopy;
      ImagePath = data.ImagePath;
      TypCopy = data.TypCopy;
      listInfoObj = data.listInfoObj;
      tabInfoObj = data.tabInfoObj;
      listAdmin = data.listAdmin;
      tabAdmin = data.tabAdmin;
      listFB = data.listFB;
      tabFB = data.tabFB;
      listConnectionPARA = data.listConnectionPARA;
      tabConnectionSIG = data.tabConnectionSIG;
      tabDP = data.tabDP;
      tabDpToModbus = data.tabDpToModbus;
      tabNCAdmin = data.tabNCAdmin;
      return true;
    }
  }
}
