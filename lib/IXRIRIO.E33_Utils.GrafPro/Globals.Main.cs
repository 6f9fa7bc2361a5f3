namespace IXRIRIO.E33_Utils.GrafPro
{
  public static partial class Globals
  {
    /// <summary>True while the program is online with the controllers (<see cref="OnlineBetrieb"/>).</summary>
    public static bool Online
    {
      get { return OnlineBetrieb; }
    }
  }
}
