/*
 * Builds a temporary folder that holds a configuration file and an SQLite preference database, and
 * points the process's current directory and config search at it. SQLiteGlobalDatabaseConverter
 * then runs against databases of chosen versions. Every class in the 'configured folder'
 * collection shares this fixture, and the collection runs without parallelization because the
 * fixture changes the current directory and static configuration. Each test recreates the database
 * with CreateDatabase and reads the version row back with ReadVersion to see what the converter
 * left.
 */
using System.Data.SQLite;
using System.Globalization;
using Belridor.Gulliver.Conversion.SQLite;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.Tests;

/// <summary>
/// The global SQLite preference database, GlobalPreferenceInfo.sqlite, in a folder that the
/// configuration names (GlobalReferenceDBFolder), with its version table.
/// </summary>
public sealed class GlobalDatabaseFolder : IDisposable
{
    /// <summary>
    /// A unique prefixed temp subdirectory, created once per fixture and deleted recursively in
    /// Dispose.
    /// </summary>
    public readonly string Folder = Directory.CreateTempSubdirectory("global-db-").FullName;

    public GlobalDatabaseFolder()
    {
        // The interpolated {"{0}"} emits a literal {0} placeholder into the connection string,
        // while Folder is written in as the database folder.
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName), $"""
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <appSettings>
                <add key="IsI18NFeatureBeingTested" value="false" />
                <add key="CrashOnMissingI18NStringKeys" value="false" />
                <add key="GlobalReferenceDBFolder" value="{Folder}" />
                <add key="GlobalReferenceDataSQLiteConnectionString" value="Data Source={"{0}"}" />
              </appSettings>
            </configuration>
            """);
        // This is process-wide state, which is why the collection turns off parallel runs.
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        // Resources are read from the test output folder and the culture is fixed to en-US, so
        // message comparisons are stable.
        I18NConfiguration.ResourceFolderPath = Path.Combine(AppContext.BaseDirectory, I18NConfiguration.resourceFolderName);
        I18NConfiguration.CurrentUICulture = new CultureInfo("en-US");
    }

    public string DatabaseFile => Path.Combine(Folder, "GlobalPreferenceInfo.sqlite");

    /// <summary>Writes a fresh database at the given version, with one preference row.</summary>
    public void CreateDatabase(int major, int minor, int release)
    {
        // Pooled connections can keep the file open, so the pools are cleared before the delete;
        // deleting a missing file is not an error, so the first call works too.
        SQLiteConnection.ClearAllPools();
        File.Delete(DatabaseFile);
        using var connection = new SQLiteConnection($"Data Source={DatabaseFile}");
        connection.Open();
        using var command = connection.CreateCommand();
        // Several statements run in one ExecuteNonQuery, and the version values are interpolated
        // integers, so CreateDatabase(2, 0, 5) writes the row 2, 0, 5.
        command.CommandText = "create table TblDatabaseVersion (MajorVersion integer, MinorVersion integer, ReleaseVersion integer);" +
                              "create table Preference (PreferenceID integer primary key, PreferenceValue text);" +
                              "insert into Preference values (1, 'kept');" +
                              $"insert into TblDatabaseVersion values ({major}, {minor}, {release});";
        command.ExecuteNonQuery();
    }

    public string ReadVersion()
    {
        using var connection = new SQLiteConnection($"Data Source={DatabaseFile}");
        connection.Open();
        using var command = connection.CreateCommand();
        // SQLite's || concatenates the three integers as text, so the row 2, 0, 5 reads back as
        // "2.0.5", the form the tests compare.
        command.CommandText = "select MajorVersion || '.' || MinorVersion || '.' || ReleaseVersion from TblDatabaseVersion";
        return (string)command.ExecuteScalar();
    }

    public void Dispose()
    {
        // Releases pooled handles and moves the current directory out of the folder before the
        // recursive delete; without this the delete can fail on an open file or a busy directory.
        SQLiteConnection.ClearAllPools();
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// DisableParallelization keeps these tests from overlapping with any other collection, since they
/// share the current directory and static configuration.
/// </summary>
[CollectionDefinition("configured folder", DisableParallelization = true)]
public class ConfiguredFolderCollection : ICollectionFixture<GlobalDatabaseFolder> { }

[Collection("configured folder")]
public class GlobalDatabaseConversionTests(GlobalDatabaseFolder folder)
{
    [Fact]
    public void An_older_database_is_converted_from_its_own_version_and_stops_at_the_first_script()
    {
        folder.CreateDatabase(2, 0, 5);
        var converter = new SQLiteGlobalDatabaseConverter();

        // The converter reads 2.0.5 from the file and the software's 2.0.8, so it runs the steps
        // from 2.0.5; the first one (2.0.5 to 2.0.6) asks for its embedded script, which the first
        // commit does not hold, so the conversion stops there and the version is not written.
        var thrown = Record.Exception(() => converter.Convert());

        var failure = Assert.IsType<Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorDatabaseException>(thrown);
        Assert.IsType<ArgumentNullException>(failure.InnerException);
        Assert.Contains("Conversion_2_0_6.PerformConversion2_0_5To2_0_6", failure.InnerException.StackTrace);
        // The failed step leaves the version row at its starting value.
        Assert.Equal("2.0.5", folder.ReadVersion());
    }

    [Fact]
    public void A_database_at_the_software_version_is_left_alone()
    {
        // This matches the version the converter reads for the software, so Convert has no step to
        // run.
        folder.CreateDatabase(2, 0, 8);

        new SQLiteGlobalDatabaseConverter().Convert();

        Assert.Equal("2.0.8", folder.ReadVersion());
    }

    [Fact]
    public void Writing_the_version_updates_the_version_row()
    {
        folder.CreateDatabase(2, 0, 2);
        // WriteVersion is called directly, without Convert, so the row moves from 2.0.2 to 2.0.8
        // with no conversion step run.
        var softwareVersion = new ApplicationVersion(new DatabaseVersion(2, 0, 8), new DatabaseVersion(2, 0, 8), Configuration.ProductType.Unknown);

        new SQLiteGlobalDatabaseConverter().WriteVersion(softwareVersion);

        Assert.Equal("2.0.8", folder.ReadVersion());
    }
}
