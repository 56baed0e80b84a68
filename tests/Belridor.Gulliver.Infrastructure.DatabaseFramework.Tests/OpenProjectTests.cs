using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Xunit;
using Result = Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersionManager.VersionComparisonResult;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.Tests;

/// <summary>
/// Opening a project: the project converter's reading of a file's version against the software's, the results
/// 007's ProjectTypeConversionManager, the recovery check at start and the command-line tool switch on.
/// </summary>
[Collection("configured folder")]
public class OpenProjectTests
{
    private sealed class ProjectConverter : SQLServerProjectDatabaseConverter
    {
        public (Result, bool) Read(ApplicationVersion project, ApplicationVersion software) =>
            (CalculateIsConversionNecessary(project, software, out bool isConvertible), isConvertible);
    }

    private static ApplicationVersion Version(byte dbMinor, ushort dbRelease, byte guiMinor) =>
        new(new DatabaseVersion(1, dbMinor, dbRelease), new DatabaseVersion(26, guiMinor, 0), ProductType.Quantum);

    [Fact]
    public void The_database_versions_decide_and_only_a_tie_reads_the_GUI_versions()
    {
        var converter = new ProjectConverter();
        ApplicationVersion software = Version(140, 13, 4);

        // older, from a version a registered step starts at: converted after asking
        Assert.Equal((Result.DatabaseVersionLower, true), converter.Read(Version(44, 37, 4), software));
        // newer: refused (no step leaves it)
        Assert.Equal((Result.DatabaseVersionHigher, false), converter.Read(Version(141, 0, 4), software));
        // same database: a later GUI asks for the software's upgrade, the same opens as it is (recovery's match),
        // an earlier one converts without asking
        Assert.Equal((Result.GUIVersionHigher, false), converter.Read(Version(140, 13, 5), software));
        Assert.Equal((Result.GUIVersionSame, false), converter.Read(Version(140, 13, 4), software));
        Assert.Equal((Result.GUIVersionLower, true), converter.Read(Version(140, 13, 3), software));
        // no version in the file: an invalid project
        Assert.Equal(Result.Unknown, converter.Read(ApplicationVersion.InvalidApplicationVersion, software).Item1);

        // The products whose comparison is restricted (MyRoom, the Gulliver product: 007's older and newer cases name
        // them) still get the older and newer readings.
        Assert.Equal(Result.DatabaseVersionLower, ConversionManager.GUIVersionComparisonNotSupported(Result.DatabaseVersionLower));
        Assert.Equal(Result.DatabaseVersionHigher, ConversionManager.GUIVersionComparisonNotSupported(Result.DatabaseVersionHigher));
    }
}
