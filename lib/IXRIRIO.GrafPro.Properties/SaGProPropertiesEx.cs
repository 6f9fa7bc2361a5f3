using System;
using System.Collections;

namespace IXRIRIO.GrafPro.Properties
{
  /// <summary>
  /// The program properties the user sets in the properties dialog (name -> value); kept in the
  /// registry (SOAP form) by RegDaten.
  /// </summary>
  [Serializable]
  public partial class SaGProPropertiesEx
  {
    public Hashtable Werte = new Hashtable();

    public string this[string strName]
    {
      get { return Werte[strName] as string ?? ""; }
      set { Werte[strName] = value; }
    }
  }

  /// <summary>
  /// The display properties of the plans and views (name -> value). Changes are collected in
  /// <see cref="Geaendert"/> and taken over by SyncState.
  /// </summary>
  [Serializable]
  public partial class SaGProPropertiesVisu
  {
    public Hashtable Werte = new Hashtable();
    public Hashtable Geaendert = new Hashtable();

    public string this[string strName]
    {
      get { return (Geaendert[strName] ?? Werte[strName]) as string ?? ""; }
      set { Geaendert[strName] = value; }
    }

    /// <summary>
    /// Takes the changed values over into the stored state.
    /// </summary>
    public void SyncState()
    {
      foreach (DictionaryEntry de in Geaendert)
        Werte[de.Key] = de.Value;
      Geaendert.Clear();
    }
  }

  /// <summary>
  /// Both property sets together.
  /// </summary>
  [Serializable]
  public class SaGProPropertiesALL
  {
    public SaGProPropertiesEx PropEx = new SaGProPropertiesEx();
    public SaGProPropertiesVisu PropVisu = new SaGProPropertiesVisu();
  }
}
