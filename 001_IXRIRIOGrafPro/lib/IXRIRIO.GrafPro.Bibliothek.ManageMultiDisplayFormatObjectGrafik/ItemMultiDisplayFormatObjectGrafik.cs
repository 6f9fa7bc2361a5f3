namespace IXRIRIO.GrafPro.Bibliothek.ManageMultiDisplayFormatObjectGrafik
{
  /// <summary>
  /// A display format of a graphic: its kenner (the display it is for) and its data.
  /// </summary>
  public partial class ItemMultiDisplayFormatObjectGrafik
  {
    public string Kenner;
    public string Daten;

    public ItemMultiDisplayFormatObjectGrafik(string strKenner, string strDaten)
    {
      Kenner = strKenner ?? "";
      Daten = strDaten ?? "";
    }
  }
}
