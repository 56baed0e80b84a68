/*
 * Test helpers for the SQLite writer. ProcessorDataFile creates a new, uniquely named database in
 * the temp folder when it is built and deletes the file on Dispose. Its Execute and Query each
 * open their own connection, so no connection stays open between calls. DamageIndexEntry
 * overwrites bytes of the file directly to corrupt a single index entry. ConfiguredFolder writes
 * the configuration file, makes its folder the current directory, and sets the I18N resource
 * folder and culture that the writer's error texts use.
 */
using System.Data.SQLite;
using System.Globalization;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriterService.Tests;

/// <summary>
/// A processor data file in the temp folder with the Zone and Scene tables in the column order of 036's
/// ZoneTableColumns and SceneTableColumns; a scene's ParentID refers to a zone.
/// </summary>
public sealed class ProcessorDataFile : ISQLiteDataFile
{
    public ProcessorDataFile()
    {
        // Both tables and the Name index are created in one Execute call as a single batch of
        // statements.
        Execute(CreateTable(SQLiteTables.Zone, Enum.GetNames<ZoneTableColumns>()) + $"CREATE INDEX ZoneName ON {SQLiteTables.Zone} (Name);" +
                CreateTable(SQLiteTables.Scene, Enum.GetNames<SceneTableColumns>()));
    }

    /// <summary>
    /// The N format gives 32 hex digits, so each instance gets its own file.
    /// </summary>
    public string FileName { get; } = Path.Combine(Path.GetTempPath(), $"processor-{Guid.NewGuid():N}.db");

    public string ConnectionString => $"Data Source={FileName}";

    public void Dispose() => File.Delete(FileName);

    /// <summary>
    /// A zone row with only ObjectID, Name and ZoneNumber; the other columns stay null.
    /// </summary>
    public static Dictionary<string, object> Zone(long objectId, string name, long zoneNumber) =>
        new() { [nameof(ZoneTableColumns.ObjectID)] = objectId, [nameof(ZoneTableColumns.Name)] = name, [nameof(ZoneTableColumns.ZoneNumber)] = zoneNumber };

    public void Execute(string sql)
    {
        using var connection = new SQLiteConnection(ConnectionString);
        connection.Open();
        using var command = new SQLiteCommand(sql, connection);
        command.ExecuteNonQuery();
    }

    public List<string> Query(string sql)
    {
        using var connection = new SQLiteConnection(ConnectionString);
        connection.Open();
        using var command = new SQLiteCommand(sql, connection);
        using var reader = command.ExecuteReader();
        var rows = new List<string>();
        while (reader.Read())
        {
            // A row's values are joined with "|"; for example, 1, Foyer and 2 give "1|Foyer|2".
            rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue)));
        }
        return rows;
    }

    /// <summary>Overwrites, in the index's root page, the stored text <paramref name="value"/> with another of the same length.</summary>
    public void DamageIndexEntry(string indexName, string value, string replacement)
    {
        // SQLite numbers pages from 1, which is why a page's byte offset is (rootPage − 1) ×
        // pageSize.
        int rootPage = int.Parse(Query($"SELECT rootpage FROM sqlite_master WHERE name = '{indexName}'")[0]);
        // For example, with a page size of 4096 and a root page of 3, the page starts at byte
        // 8192.
        int pageSize = int.Parse(Query("PRAGMA page_size")[0]);
        byte[] bytes = File.ReadAllBytes(FileName);
        // The search is limited to the root page, so at is an offset within that page.
        int at = bytes.AsSpan((rootPage - 1) * pageSize, pageSize).IndexOf(Encoding.UTF8.GetBytes(value));
        // The replacement overwrites bytes in place, so it must have the same UTF-8 byte length as
        // the value for the record layout to stay intact.
        Encoding.UTF8.GetBytes(replacement).CopyTo(bytes, (rootPage - 1) * pageSize + at);
        File.WriteAllBytes(FileName, bytes);
    }

    /// <summary>
    /// ObjectID becomes an INTEGER PRIMARY KEY, and Scene's ParentID references Zone(ObjectID);
    /// every other column stays untyped.
    /// </summary>
    private static string CreateTable(SQLiteTables table, string[] columns) =>
        $"CREATE TABLE {table} ({string.Join(",", columns.Select(column => column switch
        {
            "ObjectID" => "ObjectID INTEGER PRIMARY KEY",
            "ParentID" when table == SQLiteTables.Scene => $"ParentID INTEGER REFERENCES {SQLiteTables.Zone}(ObjectID)",
            _ => column,
        }))});";
}

/// <summary>
/// The configuration file the program looks for in the current directory, which the localized
/// error texts of the writer need.
/// </summary>
public sealed class ConfiguredFolder : IDisposable
{
    /// <summary>
    /// Each fixture gets a new temp folder for its configuration file.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory("sqlite-writer-").FullName;

    public ConfiguredFolder()
    {
        File.WriteAllText(Path.Combine(folder, ConfigAgent.MultipleInstanceConfigurationFileName), """
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <appSettings>
                <add key="IsI18NFeatureBeingTested" value="false" />
                <add key="CrashOnMissingI18NStringKeys" value="false" />
              </appSettings>
            </configuration>
            """);
        // The file is written before the current directory and search order point at this folder,
        // so the program finds it there.
        Environment.CurrentDirectory = folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        // The resource strings are read from beside the test binaries, not from the temp folder.
        I18NConfiguration.ResourceFolderPath = Path.Combine(AppContext.BaseDirectory, I18NConfiguration.resourceFolderName);
        I18NConfiguration.CurrentUICulture = new CultureInfo("en-US");
    }

    public void Dispose()
    {
        // The current directory is moved out of the folder before the folder is deleted.
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(folder, true);
    }
}
