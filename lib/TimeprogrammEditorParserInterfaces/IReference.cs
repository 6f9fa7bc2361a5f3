namespace TimeprogrammEditorParserInterfaces
{
  /// <summary>An object (and its property) a schedule switches.</summary>
  public interface IReference
  {
    /// <summary>The instance number of the object (low 24 bits of its ID).</summary>
    int targetObjectInstanceNumber { get; }
    int propertyIdentifier { get; }
  }
}
