using System;
using IXRIRIO.TurboDataSet;

namespace IXRIRIO.GrafPro.Bibliothek
{
  /// <summary>
  /// The plant data set (one XML file, see <see cref="CUndoTurboDataSet"/>) whose tables are
  /// <see cref="TurboDataTableGP"/>.
  /// </summary>
  [Serializable]
  public class TurboDataSetGP : CUndoTurboDataSet
  {
    public TurboDataSetGP()
    {
    }

    /// <summary>
    /// The table of that name; null when the data set has none.
    /// </summary>
    public TurboDataTableGP getTable(string strName)
    {
      return getTableBase(strName) as TurboDataTableGP;
    }

    protected override CUndoTurboDataTable CreateTable(string strName)
    {
      return new TurboDataTableGP(strName);
    }
  }

  /// <summary>
  /// A table of the plant data set.
  /// </summary>
  [Serializable]
  public class TurboDataTableGP : CUndoTurboDataTable
  {
    public TurboDataTableGP(string strName)
      : base(strName)
    {
    }
  }
}
