/*
 * Checks the prerequisite installer against the list it reads itself. That list holds one registry
 * prerequisite with a single LocalDB sector-size condition, and its objects persist across
 * GetPrerequisites calls. Other tests cover the result when the sector size cannot be read, an
 * installation aimed at a newer Windows, an unknown registry root, and deleting installer copies
 * on Dispose. Every test but the last disposes its installer through using; the last calls Dispose
 * itself, because deletion is what it checks.
 */
using Belridor.Gulliver.PrerequisiteInstallation;
using Xunit;

namespace Belridor.Gulliver.PrerequisiteInstallation.Tests;

public class PrerequisiteInstallerTests
{
    [Fact]
    public void GetPrerequisitesReadsTheEmbeddedList()
    {
        using var installer = new PrerequisiteInstaller();

        IPrerequisite prerequisite = Assert.Single(installer.GetPrerequisites());
        Assert.Equal(PrerequisiteType.Registry, prerequisite.Type);
        // Assert.Single is nested: the prerequisite must have exactly one installation, and that
        // installation exactly one condition, or the test fails.
        InstallCondition condition = Assert.Single(Assert.Single(prerequisite.Installations).InstallConditions);
        Assert.Equal(InstallationConditionType.LocalDBRegistry, condition.ConditionType);
        Assert.Equal("ForcedPhysicalSectorSizeInBytes|MultiString|* 4095", condition.RegistryValue);
        // The same objects come back, so statuses and temp paths are kept between calls.
        Assert.Same(prerequisite, installer.GetPrerequisites().Single());
    }

    [Fact]
    public void TheLocalDBEntryIsNotRequiredWhenTheSectorSizeCannotBeRead()
    {
        // WMI is not there off Windows: the size stays unknown, so nothing is installed.
        using var installer = new PrerequisiteInstaller();
        IPrerequisite prerequisite = installer.GetPrerequisites().Single();

        // The status below is read from the object GetPrerequisites returned, so it is whatever
        // BeginInstallation left on that same object.
        installer.BeginInstallation(prerequisite);

        Assert.Equal(PrerequisiteInstallStatus.NotRequired, prerequisite.IsInstalled(prerequisite.Installations.Single()));
        // The parameterless IsInstalled treats an installation that is NotRequired as satisfied,
        // so this prerequisite reports true.
        Assert.True(prerequisite.IsInstalled());
    }

    [Fact]
    public void AnInstallationForANewerWindowsIsNotRequired()
    {
        // Major version int.MaxValue is above any real Windows version, so this installation
        // targets a newer system than the one running.
        var installation = new Installation { Name = "future", WindowsOSVersion = new Version(int.MaxValue, 0) };
        var prerequisite = new Prerequisite { Type = PrerequisiteType.Software, Installations = new[] { installation } };

        Assert.Equal(PrerequisiteInstallStatus.NotRequired, prerequisite.IsInstalled(installation));
    }

    [Fact]
    public void AnUnknownRegistryRootIsReportedAsAnInstallationError()
    {
        var installation = new Installation
        {
            Name = "bad path",
            InstallConditions = new[] { new InstallCondition { ConditionType = InstallationConditionType.RegistryExists, RegistryPath = "HKEY_NOWHERE" } },
        };
        using var installer = new PrerequisiteInstaller();

        // The bad root surfaces as PrerequisiteInstallationException, not a raw registry error,
        // and the message names the path.
        var error = Assert.Throws<PrerequisiteInstallationException>(() => installer.BeginInstallation(new Prerequisite { Type = PrerequisiteType.Registry, Installations = new[] { installation } }));
        Assert.Contains("HKEY_NOWHERE", error.Message);
    }

    [Fact]
    public void DisposeDeletesTheInstallerCopiesLeftInTemp()
    {
        // GetTempFileName creates an empty file, so the final assertion proves Dispose removed a
        // file that really existed.
        string copy = Path.GetTempFileName();
        var installer = new PrerequisiteInstaller();
        // Dispose deletes the file named by the installation's path, so setting the path here is
        // all that links the temp file to the installer.
        installer.GetPrerequisites().Single().Installations.Single().InstallationFilePath = copy;

        installer.Dispose();

        Assert.False(File.Exists(copy));
    }
}
