using System.Data.SQLite;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.SQLiteDataWriterService;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;

namespace Belridor.Gulliver.SQLiteDataReaders.Tests;

/// <summary>
/// A folder of the test's own with the configuration file the program reads (connection-string formats,
/// the readers' WHERE format, the global database's folder), and the transfer folder, where the
/// processor's extracted data files lie, pointed into it.
/// </summary>
public sealed class ConfiguredFolder : IDisposable
{
    public string Folder { get; } = Directory.CreateTempSubdirectory("sqlite-readers-").FullName;

    public ConfiguredFolder()
    {
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName), $"""
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <appSettings>
                <add key="SQLiteDatabaseConnectionString" value="Data Source={"{0}"}" />
                <add key="GlobalReferenceDataSQLiteConnectionString" value="Data Source={"{0}"}" />
                <add key="GlobalReferenceDBFolder" value="{Folder}" />
                <add key="WhereClauseFormat" value="{"{0}"} Where {"{1}"} = {"{2}"}" />
              </appSettings>
            </configuration>
            """);
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        GulliverCoreConfiguration.GulliverConfigurationResolver = new Resolver(new TransferFolder(Folder));
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }

    private sealed class TransferFolder(string folder) : GulliverCoreConfiguration
    {
        public override string TransferLogFileDirectory => folder;
        public override string ApplicationFolderPathForReadOnlyFiles => folder;
    }

    private sealed class Resolver(IGulliverCoreConfiguration configuration) : IGulliverConfigurationResolver
    {
        public IGulliverCoreConfiguration ResolveGulliverConfiguration() => configuration;
    }
}

/// <summary>A SQLite file at a path of the test's choosing.</summary>
public sealed record PlainFile(string FileName) : ISQLiteDataFile
{
    public string ConnectionString => $"Data Source={FileName}";
    public void Dispose() { }
}

public static class DataFiles
{
    /// <summary>Creates the table with one column a name, as the skeleton database holds it.</summary>
    public static void CreateTable(ISQLiteDataFile file, string table, IEnumerable<string> columns) =>
        Execute(file, $"CREATE TABLE {table} ({string.Join(",", columns)})");

    /// <summary>Writes the rows through 003's writer, as the program writes a data file.</summary>
    public static void Write(ISQLiteDataFile file, string table, params Dictionary<string, object>[] rows)
    {
        using var writer = new SQLiteWriterService(file, SQLiteDatabaseUtilities.GetInsertCommandText(rows[0].Keys, table), rows.ToList());
        writer.Write();
    }

    /// <summary>A change-log entry as the processor's DatabaseModifications table holds it.</summary>
    public static DatabaseModificationsDBData Modification(ISQLiteDataFile file, uint objectId, int objectType, int action)
    {
        Execute(file, "CREATE TABLE IF NOT EXISTS DatabaseModifications (ObjectID, DatabaseModificationsID, ObjectType, ModifiedTimestamp, DatabaseUpdateAction)");
        Execute(file, $"INSERT INTO DatabaseModifications SELECT {objectId}, COUNT(*) + 1, {objectType}, '2026-12-16T02:00:00Z', {action} FROM DatabaseModifications");
        using var connection = new SQLiteConnection(file.ConnectionString);
        connection.Open();
        using var command = new SQLiteCommand("SELECT * FROM DatabaseModifications ORDER BY DatabaseModificationsID DESC LIMIT 1", connection);
        using var reader = new SQLiteBelridorDataReader(command.ExecuteReader());
        reader.Read();
        return new DatabaseModificationsDBData(reader);
    }

    private static void Execute(ISQLiteDataFile file, string sql)
    {
        using var connection = new SQLiteConnection(file.ConnectionString);
        connection.Open();
        using var command = new SQLiteCommand(sql, connection);
        command.ExecuteNonQuery();
    }
}
