/*
 * Collects the entries a data-point selector offers, together with the images they refer to by
 * name. AddItem turns a null name, comment or property text into "", but keeps the image name and
 * tag exactly as given. All the overloads end in the six-argument uint version.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SA_GProManageDpLib
{
  /// <summary>
  /// One object offered in a data-point selector: ID, name, comment, properties, image and a tag.
  /// </summary>
  public class ItemDpSelector
  {
    public uint ID;
    public string Name;
    public string Kommentar;
    public string Eigenschaften;
    public string ImageName;
    public object Tag;
  }

  /// <summary>
  /// The objects a data-point selector offers, with the images they show (each image once by name).
  /// </summary>
  public class ItemDpSelectorList : List<ItemDpSelector>
  {
    private Dictionary<string, Image> m_tabImages = new Dictionary<string, Image>();

    public Dictionary<string, Image> Images { get { return m_tabImages; } }

    /// <summary>
    /// The first image stored under a name is kept; a later image with the same name, or any image
    /// with a null name, is ignored.
    /// </summary>
    public void AddImage(string strName, Image img)
    {
      if (strName != null && !m_tabImages.ContainsKey(strName))
        m_tabImages.Add(strName, img);
    }

    public ItemDpSelector AddItem(uint uiId, string strName, string strKommentar, string strEigenschaften, string strImageName, object oTag)
    {
      ItemDpSelector item = new ItemDpSelector
      {
        ID = uiId,
        Name = strName ?? "",
        Kommentar = strKommentar ?? "",
        Eigenschaften = strEigenschaften ?? "",
        ImageName = strImageName,
        Tag = oTag
      };
      Add(item);
      return item;
    }

    public ItemDpSelector AddItem(uint uiId, string strName, string strKommentar, string strEigenschaften, string strImageName)
    {
      return AddItem(uiId, strName, strKommentar, strEigenschaften, strImageName, null);
    }

    public ItemDpSelector AddItem(int iId, string strName, string strKommentar, string strEigenschaften, string strImageName)
    {
      // The int overloads cast to uint without a range check, so -1 becomes 4294967295 unless the
      // project is compiled with overflow checking.
      return AddItem((uint)iId, strName, strKommentar, strEigenschaften, strImageName, null);
    }

    public ItemDpSelector AddItem(int iId, string strName, string strKommentar, string strEigenschaften, string strImageName, object oTag)
    {
      return AddItem((uint)iId, strName, strKommentar, strEigenschaften, strImageName, oTag);
    }
  }
}
