/*
 * Two time-program values count as equal here when their Norm results match as strings, for
 * effective periods, object-reference lists and date lists alike.
 */
namespace IXRIRIO.TimeprogrammEditor
{
  public partial class TimePgmComparer
  {
    public bool IsEqual_EffectivePeriod(string strA, string strB)
    {
      return Norm(strA) == Norm(strB);
    }

    public bool IsEqual_ListOfObjReferences(string strA, string strB)
    {
      return Norm(strA) == Norm(strB);
    }

    public bool IsEqual_DateList(string strA, string strB)
    {
      return Norm(strA) == Norm(strB);
    }
  }
}
