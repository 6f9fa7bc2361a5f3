using System.Collections;

namespace SaPluginInterface
{
  /// <summary>
  /// The program properties the user edits in the properties dialog.
  /// </summary>
  public interface ISaGProProperties
  {
    /// <summary>The language key of the page title.</summary>
    string Name { get; }

    /// <summary>External editors: file extension or name -> program path.</summary>
    Hashtable ExtEditoren { get; }
  }
}
