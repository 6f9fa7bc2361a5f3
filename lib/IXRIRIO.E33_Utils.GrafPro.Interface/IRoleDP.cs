using System.Collections.Generic;

namespace IXRIRIO.E33_Utils.GrafPro.Interface
{
  /// <summary>
  /// A data point with a security role: the role's text key and its level.
  /// </summary>
  public interface IRoleDP
  {
    KeyValuePair<string, int> SecurityRole { get; set; }
  }
}
