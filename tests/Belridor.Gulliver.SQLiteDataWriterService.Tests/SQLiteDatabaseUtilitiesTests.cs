/*
 * Checks the SQL text builders in SQLiteDatabaseUtilities and the connection provider of the
 * SQLite writer service. The first test fixes the exact statement strings. Each has one "?" per
 * column in column order, with an optional Where on ObjectID or on a named column, and each gives
 * an empty string when the column list is null. The second test seeds a ProcessorDataFile and
 * reads a row back through the provider's connection. It then shows that disposing the provider
 * leaves that connection unusable.
 */
using System.Data;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Xunit;

namespace Belridor.Gulliver.SQLiteDataWriterService.Tests;

public class SQLiteDatabaseUtilitiesTests
{
    [Fact]
    public void CommandTextsTakeOnePlaceholderPerColumn()
    {
        // nameof ties the column strings to the ZoneTableColumns members, so renaming a member
        // changes the expected text along with it.
        string[] columns = [nameof(ZoneTableColumns.Name), nameof(ZoneTableColumns.ZoneNumber)];

        Assert.Equal("Insert Into Zone (Name,ZoneNumber) Values (?,?)", SQLiteDatabaseUtilities.GetInsertCommandText(columns, "Zone"));
        Assert.Equal("Insert OR Replace Into Zone (Name,ZoneNumber) Values (?,?)", SQLiteDatabaseUtilities.GetInsertOrReplaceCommandText(columns, SQLiteTables.Zone));
        Assert.Equal("Update Zone Set Name = ?,ZoneNumber = ? Where ObjectID = 5", SQLiteDatabaseUtilities.GetUpdateCommandText(columns, SQLiteTables.Zone, 5u));
        // This overload puts the named key column in place of ObjectID, and it writes the id value
        // itself into the text rather than a placeholder.
        Assert.Equal("Update Scene Set Name = ? Where ParentID = 2", SQLiteDatabaseUtilities.GetUpdateCommandText(["Name"], SQLiteTables.Scene, "ParentID", 2u));
        // Without an id the update has no Where clause; without columns there is no statement at all.
        Assert.Equal("Update Zone Set Name = ?,ZoneNumber = ?", SQLiteDatabaseUtilities.GetUpdateCommandText(columns, SQLiteTables.Zone));
        // Unlike update, delete binds the key value through a placeholder, so each row given to
        // the writer must carry that column.
        Assert.Equal("Delete from Zone where ObjectID = ?", SQLiteDatabaseUtilities.GetDeleteCommandText(SQLiteTables.Zone, "ObjectID"));
        Assert.Equal(string.Empty, SQLiteDatabaseUtilities.GetInsertCommandText(null, "Zone"));
        Assert.Equal(string.Empty, SQLiteDatabaseUtilities.GetInsertOrReplaceCommandText(null, SQLiteTables.Zone));
        Assert.Equal(string.Empty, SQLiteDatabaseUtilities.GetUpdateCommandText(null, SQLiteTables.Zone, 5u));
    }

    [Fact]
    public void ConnectionProviderOpensTheFileAndClosesItsLastConnectionOnDispose()
    {
        using var file = new ProcessorDataFile();
        file.Execute("INSERT INTO Zone (ObjectID, Name) VALUES (7, 'Hall')");
        var provider = new SQLiteDatabaseConnectionProvider(file);

        IDbConnection connection = provider.GetConnection();
        // The provider hands the connection out unopened, so the caller must Open it before
        // running any command.
        Assert.Equal(ConnectionState.Closed, connection.State);
        connection.Open();
        using (IDbCommand command = connection.CreateCommand())
        {
            command.CommandText = "SELECT Name FROM Zone WHERE ObjectID = 7";
            Assert.Equal("Hall", command.ExecuteScalar());
        }

        provider.Dispose();
        // ObjectDisposedException from Open shows that disposing the provider disposed the very
        // connection it handed out, not merely closed it.
        Assert.Throws<ObjectDisposedException>(connection.Open);
    }
}
