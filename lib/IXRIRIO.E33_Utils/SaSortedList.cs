using System.Collections.Generic;

namespace IXRIRIO.E33_Utils
{
  /// <summary>
  /// A list sorted by key; asking for a key it does not hold gives the default value (null)
  /// instead of an exception, setting one adds it.
  /// </summary>
  public class SaSortedList<TKey, TValue> : SortedList<TKey, TValue>
  {
    public new TValue this[TKey key]
    {
      get
      {
        TValue value;
        return TryGetValue(key, out value) ? value : default(TValue);
      }
      set { base[key] = value; }
    }
  }

  /// <summary>
  /// A list of the program's own items.
  /// </summary>
  public class SaList<T> : List<T>
  {
  }
}
