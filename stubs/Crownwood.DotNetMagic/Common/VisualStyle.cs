// Stand-in for Crownwood DotNetMagic, written for this project: the shared enums of its controls.

namespace Crownwood.DotNetMagic.Common
{
    /// <summary>
    /// Drawing style handed to the docking manager and read back by the plug-ins; the stand-in
    /// draws every style alike.
    /// </summary>
    public enum VisualStyle
    {
        IDE,
        IDE2005
    }

    /// <summary>
    /// How a sequence of tab groups places its items: Horizontal side by side, Vertical one
    /// above the other.
    /// </summary>
    public enum LayoutDirection
    {
        Horizontal,
        Vertical
    }
}
