/*
 * Checks how VersionDef parses release version strings into major, minor, beta and optional
 * number, and how it builds a version string from a Git commit message.
 */
using GProProgrammInfo;
using Xunit;

namespace GrafPro.Tests
{
  public class VersionDefTests
  {
    [Fact]
    public void ReleaseVersionWithRevisionParses()
    {
      // Major 3 and minor 91 give VersionNum 391; the patch part 07 and the revision do not appear
      // in ToString.
      VersionDef.ParsedVerInfo pvi = VersionDef.ParseReleaseVersionString("3.91.07 [Rev. 457]");
      Assert.True(pvi.Valid);
      Assert.Equal(3, pvi.Major);
      Assert.Equal(91, pvi.Minor);
      Assert.Equal(391, pvi.VersionNum);
      Assert.Equal("3.91", pvi.ToString());
    }

    [Fact]
    public void UnparsableVersionIsNotValid()
    {
      // A string with letters before the version is not valid, and an invalid version prints as
      // ---.
      VersionDef.ParsedVerInfo pvi = VersionDef.ParseReleaseVersionString("App-V2.80");
      Assert.False(pvi.Valid);
      Assert.Equal("---", pvi.ToString());
      Assert.False(VersionDef.ParseReleaseVersionString("no version").Valid);
    }

    [Fact]
    public void BetaAndOptionalNumberAreRead()
    {
      // A one-digit minor 7 is read as 70, so 3.7 is the same version as 3.70; the B marks a beta,
      // and the number in parentheses becomes OptionalNumber.
      VersionDef.ParsedVerInfo pvi = VersionDef.ParseReleaseVersionString("3.7B (944)");
      Assert.True(pvi.Valid);
      Assert.Equal(70, pvi.Minor);
      Assert.True(pvi.Beta);
      Assert.Equal(944, pvi.OptionalNumber);
    }

    [Fact]
    public void GitMessageGivesBuildInfo()
    {
      // Version and revision are taken from the message text and written as the version followed
      // by [Rev. n].
      VersionDef.GitInfo gi = new VersionDef.GitInfo { Message = "Build V3.91.03 Rev. 449 ###" };
      Assert.Equal("3.91.03 [Rev. 449]", gi.BuildInfoFromGit);
    }
  }
}
