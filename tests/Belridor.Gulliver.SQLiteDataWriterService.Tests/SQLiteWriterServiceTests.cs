/*
 * Runs SQLiteWriterService against a fresh ProcessorDataFile in each test and reads the file back
 * to check the effect. A writer is built from a command text and a list of row dictionaries. Write
 * runs the text once per row inside one transaction, so a failing row undoes the rows written
 * before it. The one-argument constructor serves CheckDatabaseIntegrity, which turns a foreign key
 * violation into the refetch message and other damage into the generic transfer error.
 */
using System.Data.SQLite;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Xunit;

namespace Belridor.Gulliver.SQLiteDataWriterService.Tests;

public class SQLiteWriterServiceTests : IClassFixture<ConfiguredFolder>
{
    /// <summary>
    /// The expected message comes from the same I18N reader and key, so the test follows the
    /// localized text rather than a literal.
    /// </summary>
    private readonly string GenericError = BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.Transfer_DB_GenericError);

    [Fact]
    public void WriteRunsTheStatementOncePerRowInOneTransaction()
    {
        using var file = new ProcessorDataFile();
        var rows = new List<Dictionary<string, object>> { ProcessorDataFile.Zone(1, "Hall", 3), ProcessorDataFile.Zone(2, "Kitchen", 4) };

        // As the table writers of 011 build it: the columns of the first row, the table's name.
        using (var writer = new SQLiteWriterService(file, SQLiteDatabaseUtilities.GetInsertCommandText(rows[0].Keys, SQLiteTables.Zone.ToString()), rows))
        {
            writer.Write();
        }

        Assert.Equal(["1|Hall|3", "2|Kitchen|4"], file.Query("SELECT ObjectID, Name, ZoneNumber FROM Zone ORDER BY ObjectID"));
    }

    [Fact]
    public void AFailingRowRollsBackEveryRowOfTheWrite()
    {
        using var file = new ProcessorDataFile();
        // Both rows carry ObjectID 1, so the second insert fails on the key after the first has
        // succeeded; the empty table afterwards proves the first row was rolled back too.
        var rows = new List<Dictionary<string, object>> { ProcessorDataFile.Zone(1, "Hall", 3), ProcessorDataFile.Zone(1, "Kitchen", 4) };
        using var writer = new SQLiteWriterService(file, SQLiteDatabaseUtilities.GetInsertCommandText(rows[0].Keys, "Zone"), rows);

        var error = Assert.Throws<BelridorTransferException>(writer.Write);

        Assert.Equal(GenericError, error.Message);
        Assert.Empty(file.Query("SELECT * FROM Zone"));
    }

    [Fact]
    public void ReplaceUpdateAndDeleteTextsRunThroughTheWriter()
    {
        using var file = new ProcessorDataFile();
        file.Execute("INSERT INTO Zone (ObjectID, Name, ZoneNumber) VALUES (1, 'Hall', 3), (2, 'Kitchen', 4), (3, 'Porch', 5)");

        // Zone(1, "", 0) serves only for its key set, which gives the column list matching the
        // Zone(1, "Lobby", 9) row.
        Write(file, SQLiteDatabaseUtilities.GetInsertOrReplaceCommandText(ProcessorDataFile.Zone(1, "", 0).Keys, SQLiteTables.Zone), ProcessorDataFile.Zone(1, "Lobby", 9));
        Write(file, SQLiteDatabaseUtilities.GetUpdateCommandText(["Name"], SQLiteTables.Zone, 2u), new() { ["Name"] = "Pantry" });
        // The delete's placeholder is bound from the row's ObjectID entry; 3L is the long integer
        // that matches the stored key.
        Write(file, SQLiteDatabaseUtilities.GetDeleteCommandText(SQLiteTables.Zone, "ObjectID"), new() { ["ObjectID"] = 3L });

        // Row 1 is replaced, and row 2 is renamed but keeps ZoneNumber 4 because the update names
        // only Name. Row 3 is gone.
        Assert.Equal(["1|Lobby|9", "2|Pantry|4"], file.Query("SELECT ObjectID, Name, ZoneNumber FROM Zone ORDER BY ObjectID"));
    }

    [Fact]
    public void IntegrityCheckPassesACleanFileAndAsksForARefetchOnAForeignKeyViolation()
    {
        using var file = new ProcessorDataFile();
        file.Execute("INSERT INTO Zone (ObjectID, Name) VALUES (1, 'Hall'); INSERT INTO Scene (ObjectID, ParentID, Name) VALUES (10, 1, 'Evening')");
        // As the processor transfer checks each system's file once every table is written.
        using var service = new SQLiteWriterService(file);
        service.CheckDatabaseIntegrity();

        // Scene 11 points at ParentID 9, which has no Zone row, so the next check meets a foreign
        // key violation.
        file.Execute("INSERT INTO Scene (ObjectID, ParentID, Name) VALUES (11, 9, 'Night')");
        var error = Assert.Throws<BelridorTransferException>(service.CheckDatabaseIntegrity);

        Assert.Equal(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DatabaseIssueRefetch, null), error.Message);
    }

    [Fact]
    public void DamagedFilesFailTheIntegrityCheckWithTheGenericError()
    {
        using var damagedIndex = new ProcessorDataFile();
        damagedIndex.Execute("INSERT INTO Zone (ObjectID, Name) VALUES (1, 'Hall'), (2, 'Kitchen')");
        // The file's ZoneName index is damaged at the Kitchen key; such a file must fail with the
        // generic error, not the refetch message.
        damagedIndex.DamageIndexEntry("ZoneName", "Kitchen", "Kitchem");
        using var notADatabase = new ProcessorDataFile();
        // 4096 bytes of 'x' overwrite the file, so it is no longer a valid SQLite database.
        File.WriteAllText(notADatabase.FileName, new string('x', 4096));

        foreach (var file in new[] { damagedIndex, notADatabase })
        {
            using var service = new SQLiteWriterService(file);
            Assert.Equal(GenericError, Assert.Throws<BelridorTransferException>(service.CheckDatabaseIntegrity).Message);
        }
    }

    /// <summary>
    /// Wraps a single row in a one-item list and disposes the writer right after its one Write.
    /// </summary>
    private static void Write(ProcessorDataFile file, string commandText, Dictionary<string, object> row)
    {
        using var writer = new SQLiteWriterService(file, commandText, [row]);
        writer.Write();
    }
}
