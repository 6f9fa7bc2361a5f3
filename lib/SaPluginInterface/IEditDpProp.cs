namespace SaPluginInterface
{
  /// <summary>
  /// The owner of a data point or parameter edited in the properties dialog (Dlg_DpProp): it takes
  /// the edited working copy back into the plant.
  /// </summary>
  public interface IEditDpProp
  {
    /// <summary>obj: the working copy (null: editing cancelled); false: the undo history may drop its last entry.</summary>
    bool UpdateWithObject(object obj);
  }
}
