// Stand-in for the plug-in assembly GProHwForms, written for this project: the settings of the hardware views the program sets.

namespace GProHwForms.Properties
{
  /// <summary>The settings of the hardware views (one set for the program).</summary>
  public sealed class HwFormsSettings
  {
    private static readonly HwFormsSettings s_default = new HwFormsSettings();

    public static HwFormsSettings Default { get { return s_default; } }

    /// <summary>True until the channel editor of the hardware view has been shown once after the start.</summary>
    public bool FormEditEAFirstRun { get; set; }
  }
}
