using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Belridor.Gulliver.SQLiteDataWriters.Tests;

[CollectionDefinition("Configured")]
public sealed class ConfiguredCollection : ICollectionFixture<ConfiguredFolder>
{
}

/// <summary>
/// A folder of the test's own with the settings file the program reads (the SQLite connection-string format),
/// the read-only files folder holding the skeleton database that ships beside 011's assembly, and the transfer
/// folder, where the processor data files are written and where 022's readers look for them.
/// </summary>
public sealed class ConfiguredFolder : IDisposable
{
    public string Folder { get; } = Directory.CreateTempSubdirectory("sqlite-writers-").FullName;

    public ConfiguredFolder()
    {
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName), """
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <appSettings>
                <add key="SQLiteDatabaseConnectionString" value="Data Source={0}" />
                <add key="WhereClauseFormat" value="{0} Where {1} = {2}" />
              </appSettings>
            </configuration>
            """);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "belridor-athena-db-skeleton.sqlite"), Path.Combine(Folder, "belridor-athena-db-skeleton.sqlite"));
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.GulliverConfigurationResolver = new Resolver(new Folders(Folder));
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
    }

    /// <summary>The data files the transfer writes, one a system, at the place 022's readers read them from.</summary>
    public static ProcessorSystemFileManager<SQLiteProcessorSystemDataFile> DataFiles() =>
        new(systemId => new SQLiteProcessorSystemDataFile(systemId, ReaderFileName(systemId)));

    public static string ReaderFileName(uint systemId)
    {
        using var file = new SQLiteDataReaders.SQLiteProcessorSystemDataFile(systemId);
        return file.FileName;
    }

    public static List<object[]> Rows(uint systemId, string query)
    {
        using var connection = new SqliteConnection($"Data Source={ReaderFileName(systemId)}");
        connection.Open();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = query;
        using SqliteDataReader reader = command.ExecuteReader();
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        return rows;
    }

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }

    private sealed class Folders(string folder) : GulliverCoreConfiguration
    {
        public override string TransferLogFileDirectory => folder;
        public override string ApplicationFolderPathForReadOnlyFiles => folder;
    }

    private sealed class Resolver(IGulliverCoreConfiguration configuration) : IGulliverConfigurationResolver
    {
        public IGulliverCoreConfiguration ResolveGulliverConfiguration() => configuration;
    }
}
