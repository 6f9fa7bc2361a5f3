using System.Text;

namespace IXRIRIO.GrafPro.Import65xx
{
  /// <summary>
  /// The hardware of the 65xx project being imported (Globals.HwList65xx); ErrorLog holds one line
  /// per problem found with it.
  /// </summary>
  public class c65HwList
  {
    public StringBuilder ErrorLog = new StringBuilder();
  }
}
