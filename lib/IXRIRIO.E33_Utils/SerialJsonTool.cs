using System;
using Newtonsoft.Json;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// Objects to JSON text and back (Newtonsoft.Json).
  /// </summary>
  public class SerialJsonTool
  {
    public string SerializeObject(object obj)
    {
      return JsonConvert.SerializeObject(obj);
    }

    /// <summary>
    /// Null when the text is no JSON of that type.
    /// </summary>
    public object DeserializeObject(string strJson, Type typ)
    {
      try
      {
        return JsonConvert.DeserializeObject(strJson, typ);
      }
      catch (JsonException)
      {
        return null;
      }
    }
  }
}
