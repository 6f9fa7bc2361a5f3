using System.Reflection;
using GProProgrammInfo;

// The program's assembly data from VersionDef (part 006: "Informationen der Assembly-AssemblyInfo.cs");
// the Info PDF (Help -> Info) lists the program with them (FormCreateRevisionData.ListRevisionData).
// The version numbers are those of VersionDef.ReleaseVersion ("3.91.03 [Rev. 449]").
[assembly: AssemblyTitle(VersionDef.Title)]
[assembly: AssemblyCompany(VersionDef.Company)]
[assembly: AssemblyProduct(VersionDef.Product)]
[assembly: AssemblyCopyright(VersionDef.Copyright)]
[assembly: AssemblyTrademark(VersionDef.Trademark)]
[assembly: AssemblyVersion("3.91.3.449")]
[assembly: AssemblyInformationalVersion(VersionDef.ReleaseVersion)]
