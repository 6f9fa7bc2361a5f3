using System.Drawing;

namespace IXRIRIO.GrafPro.GProPDFPrintUtils
{
  /// <summary>
  /// One printed page of a plan view: the page's picture.
  /// </summary>
  public class TPageInfo
  {
    public Image image;

    public TPageInfo(Image a_Image)
    {
      image = a_Image;
    }
  }
}
