/*
 * Runs stored-procedure names against an in-memory provider that keeps its tables in stores named
 * by a string. The static constructor registers the command descriptions once for the whole class.
 * Each test instance then gets its own GUID-named store, opens a provider on it, and seeds one
 * area and three zones through the same insert command the tests use. Prepare, Run and Names all
 * work through that one provider and clear its parameters first, so one command's parameters never
 * reach the next. Dispose releases the provider and then cleans up its store.
 */
using System.Data;
using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Xunit;

// The provider's command registry and table stores are static, as the tests of one program share them.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.DatabaseMockingFramework.Tests;

public class MockDBProviderTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test method, and the "N" format gives 32 hex digits
    /// with no hyphens, so every test writes to a store no other test touches.
    /// </summary>
    private readonly string store = $"{typeof(MockDBProviderTests).FullName}.{Guid.NewGuid():N}";
    private readonly MockDBProvider provider;

    /// <summary>
    /// A static constructor runs once, before the first instance is built. The command registry is
    /// therefore filled before any constructor seeds rows, and a duplicate name, which the registry
    /// refuses, is never registered.
    /// </summary>
    static MockDBProviderTests()
    {
        // Registering the assembly runs the methods marked with the registration attribute; the
        // check on ins_Zone below shows that RegisterZoneCommands ran.
        MockDBProvider.RegisterCommandInfos(typeof(MockDBProviderTests).Assembly);
    }

    public MockDBProviderTests()
    {
        // The store is registered and initialized before the provider is opened on it; the
        // registration test later finds this name in registeredTestClasses.
        MockDBProvider.RegisterTestClass(store);
        MockDBProvider.OnTestInitialize(store);
        provider = new MockDBProvider(store);
        // Area 10 holds zones 1 and 2. Zone 3 points at area 20, which has no row, so the join
        // test can show that an unmatched zone is dropped.
        Run("ins_Area", ("@AreaID", 10), ("@Name", "Ground floor"));
        Run("ins_Zone", ("@ZoneID", 1), ("@AreaID", 10), ("@Name", "Lobby"));
        Run("ins_Zone", ("@ZoneID", 2), ("@AreaID", 10), ("@Name", "Hall"));
        Run("ins_Zone", ("@ZoneID", 3), ("@AreaID", 20), ("@Name", "Stairs"));
    }

    public void Dispose()
    {
        // The provider is released before its store is cleaned up.
        provider.Dispose();
        MockDBProvider.OnTestCleanup(store);
    }

    [MockDBProviderRegistration]
    private static void RegisterZoneCommands()
    {
        MockDBProvider.RegisterCommandInfo(new MockDBInsertCommandInfo("ins_Zone", "tblZone").Add("@ZoneID", "ZoneID").Add("@AreaID", "AreaID").Add("@Name", "Name"));
        MockDBProvider.RegisterCommandInfo(new MockDBInsertCommandInfo("ins_Area", "tblArea").Add("@AreaID", "AreaID").Add("@Name", "Name"));
        // SingleColumnMatch keeps the rows whose column, mapped from the named parameter, equals
        // that parameter's value.
        MockDBProvider.RegisterCommandInfo(new MockDBSelectCommandInfo("sel_Zone", "tblZone", FilterFuncs.SingleColumnMatch("@ZoneID")).Add("@ZoneID", "ZoneID"));
        MockDBProvider.RegisterCommandInfo(new MockDBSelectCommandInfo("sel_ZoneAll", "tblZone", FilterFuncs.AllInTable()));
        MockDBProvider.RegisterCommandInfo(new MockDBUpdateCommandInfo("upd_Zone", "tblZone", FilterFuncs.SingleColumnMatch("@ZoneID")).Add("@ZoneID", "ZoneID").Add("@Name", "Name"));
        MockDBProvider.RegisterCommandInfo(new MockDBDeleteCommandInfo("del_Zone", "tblZone", FilterFuncs.SingleColumnMatch("@ZoneID")).Add("@ZoneID", "ZoneID"));
        MockDBProvider.RegisterCommandInfo(new MockDBSelectScalarCommandInfo("sel_ZoneName", "tblZone") { ColumnName = "Name", FilterFunc = FilterFuncs.SingleColumnMatch("@ZoneID") }.Add("@ZoneID", "ZoneID"));
        // The two inner selects have empty names and are not registered on their own. They only
        // supply the zone and area rows that are joined on AreaID.
        MockDBProvider.RegisterCommandInfo(new MockDBInnerJoinSelectCommandInfo("sel_ZoneWithArea", "AreaID",
            new MockDBSelectCommandInfo("", "tblZone", FilterFuncs.AllInTable()),
            new MockDBSelectCommandInfo("", "tblArea", FilterFuncs.AllInTable())));
        MockDBProvider.RegisterCommandInfo(new MockDBSelectCommandInfo("sel_ZoneByAreaAndName", "tblZone", FilterFuncs.MultipleColumnMatch("@AreaID", "@Name"))
            .Add("@AreaID", "AreaID").Add("@Name", "Name"));
        // Finds the one zone row named Lobby and renames it Entrance. Field names are held in
        // upper case (NAME, as AREAID below), and Single throws if no row or more than one row
        // matches.
        MockDBProvider.RegisterCommandInfo(new MockDBFreeFormNoReturnCommandInfo("Scripts.RenameLobby.sql", command =>
            FilterFuncs.SingleColumnMatch("tblZone", "Name", "Lobby")(command).Single().Fields.First(field => field.FieldName == "NAME").SetValue("Entrance")));
    }

    /// <summary>
    /// Returns the shared provider itself, so anything it returns is reset by the next Prepare
    /// call.
    /// </summary>
    private IDBProvider Prepare(string procedure, params (string Name, object Value)[] parameters)
    {
        IDBProvider db = provider;
        db.ClearParameters();
        db.SetCommandText(procedure);
        foreach (var (name, value) in parameters)
        {
            db.AddWithValue(name, value);
        }
        return db;
    }

    private void Run(string procedure, params (string Name, object Value)[] parameters) => Prepare(procedure, parameters).ExecuteNonQuery();

    /// <summary>
    /// Collects the Name column of every row in reader order, which follows insertion order (Lobby,
    /// Hall, Stairs).
    /// </summary>
    private List<string> Names(string procedure, params (string Name, object Value)[] parameters)
    {
        var reader = Prepare(procedure, parameters).ExecuteReader();
        var names = new List<string>();
        while (reader.Read())
        {
            names.Add(reader.GetString("Name"));
        }
        return names;
    }

    [Fact]
    public void InsertedRowsAreSelectedByKeyAndReadByName()
    {
        IDBProvider db = provider;
        db.ClearParameters();
        db.SetCommandText("sel_Zone");
        // The parameter name is lower case and its value is the string "2", yet it matches @ZoneID
        // against the int 2: names are matched without regard to case, and values are converted to
        // the column's type.
        db.Add("@zoneid", "2");
        var reader = db.ExecuteReader();

        Assert.True(reader.Read());
        Assert.Equal(2, reader.GetNotNullInt32("ZoneID"));
        Assert.Equal(10, reader.GetInt32("areaid"));
        Assert.Equal("Hall", reader.GetString("Name"));
        // The key filter matched exactly one row.
        Assert.False(reader.Read());
        Assert.Equal(new[] { "Lobby", "Hall", "Stairs" }, Names("sel_ZoneAll"));
    }

    [Fact]
    public void UpdateAndDeleteTouchOnlyTheMatchingRows()
    {
        Run("upd_Zone", ("@ZoneID", 2), ("@Name", "Corridor"), ("@AreaID", 99));
        Run("del_Zone", ("@ZoneID", 1));

        // Zone 2 is renamed in place and zone 1 is gone, so zone 2 is now the first row, and the
        // area check below reads that row.
        Assert.Equal(new[] { "Corridor", "Stairs" }, Names("sel_ZoneAll"));
        // @AreaID is not mapped by upd_Zone, so the area stays
        Assert.Equal(10, MockDBProvider.GetTableStore(store)["tblZone"].Rows.First().Fields.Single(field => field.FieldName == "AREAID").FieldValue);
    }

    [Fact]
    public void ScalarCommandsReturnTheFirstMatchAndReserveObjectIds()
    {
        Assert.Equal("Stairs", Prepare("sel_ZoneName", ("@ZoneID", 3)).ExecuteScalar());

        // No command above is named sel_NextObjectID. Reserving 5 ids returns the first one, 1;
        // the second call on the same prepared command returns 1 + 5 = 6.
        IDBProvider db = Prepare("sel_NextObjectID", ("@NumberOfIdsToReserve", 5));
        Assert.Equal(1, db.ExecuteInt32Scalar());
        Assert.Equal(6, db.ExecuteInt32Scalar());

        // wiping the project restarts the ids
        Run("del_ObjectByObject");
        // The wipe also empties the zone table.
        Assert.Empty(Names("sel_ZoneAll"));
        Assert.Equal(1, Prepare("sel_NextObjectID", ("@NumberOfIdsToReserve", 1)).ExecuteInt32Scalar());
    }

    [Fact]
    public void InnerJoinSelectJoinsZonesToTheirArea()
    {
        var reader = Prepare("sel_ZoneWithArea").ExecuteReader();

        var rows = new List<(string, int, string)>();
        while (reader.Read())
        {
            // The int ZoneID comes back as the string "1", which shows that
            // GetStringIfFieldNameExists converts the value it finds.
            rows.Add((reader.GetString("Name"), reader.GetNotNullInt32("AreaID"), reader.GetStringIfFieldNameExists("ZoneID")));
        }

        // zone 3's area 20 has no row; both tables name a column Name, and the zone's comes first
        Assert.Equal(new[] { ("Lobby", 10, "1"), ("Hall", 10, "2") }, rows);
    }

    [Fact]
    public void MultipleColumnMatchNeedsEveryParameter()
    {
        // The string "10" matches the int column. With area 20 the name Hall no longer matches,
        // and leaving out @Name matches nothing.
        Assert.Equal(new[] { "Hall" }, Names("sel_ZoneByAreaAndName", ("@AreaID", "10"), ("@Name", "Hall")));
        Assert.Empty(Names("sel_ZoneByAreaAndName", ("@AreaID", 20), ("@Name", "Hall")));
        Assert.Empty(Names("sel_ZoneByAreaAndName", ("@AreaID", 10)));
        // A string that cannot be converted to the column's type throws FormatException instead of
        // simply failing to match.
        Assert.Throws<FormatException>(() => Names("sel_ZoneByAreaAndName", ("@AreaID", "ten"), ("@Name", "Hall")));
    }

    [Fact]
    public void CommittedChangesStayAndACompletedTransactionIsRefused()
    {
        IDbTransaction transaction = provider.BeginTransaction();
        Run("del_Zone", ("@ZoneID", 3));
        transaction.Commit();

        Assert.Equal(new[] { "Lobby", "Hall" }, Names("sel_ZoneAll"));
        // A transaction that has already been committed cannot be rolled back.
        Assert.Throws<InvalidOperationException>(() => transaction.Rollback());
    }

    [Fact]
    public void RollbackAndAnUncommittedDisposePutTheStoreBack()
    {
        IDbTransaction transaction = provider.BeginTransaction();
        Run("upd_Zone", ("@ZoneID", 1), ("@Name", "Foyer"));
        Run("del_Zone", ("@ZoneID", 2));
        // No @AreaID is given, so the inserted zone has no area value.
        Run("ins_Zone", ("@ZoneID", 4), ("@Name", "Roof"));
        Run("del_ObjectByObject");
        transaction.Rollback();

        Assert.Equal(new[] { "Lobby", "Hall", "Stairs" }, Names("sel_ZoneAll"));
        // The rollback restores the table set as well as the rows, including tblNextObjectId,
        // which reserving and wiping ids touch. The keys are sorted before they are compared.
        Assert.Equal(new[] { "tblArea", "tblNextObjectId", "tblZone" }, MockDBProvider.GetTableStore(store).Keys.Order());

        // Disposing a transaction that was never committed puts zone 1 back, as a rollback would.
        using (provider.BeginTransaction())
        {
            Run("del_Zone", ("@ZoneID", 1));
        }
        Assert.Equal(new[] { "Lobby", "Hall", "Stairs" }, Names("sel_ZoneAll"));
    }

    [Fact]
    public void RegistrationRunsTheMarkedMethodsOnceAndRefusesRepeatsAndNoAssembly()
    {
        Assert.IsType<MockDBInsertCommandInfo>(MockDBProvider.CommandInfos["ins_Zone"]);
        Assert.Contains(store, MockDBProvider.registeredTestClasses);
        // A second description named del_Zone is refused, because names in the static registry are
        // unique.
        Assert.Throws<ArgumentException>(() => MockDBProvider.RegisterCommandInfo(new MockDBDeleteCommandInfo("del_Zone")));
        Assert.Throws<ArgumentNullException>(() => MockDBProvider.RegisterCommandInfos(null));
    }

    [Fact]
    public void UnregisteredCommandsGiveNothingAndScriptsRunTheirHandler()
    {
        IDBProvider db = Prepare("sel_Unknown");
        // An unregistered name returns an empty reader and a null scalar, and does not throw.
        Assert.False(db.ExecuteReader().Read());
        Assert.Null(db.ExecuteScalar());

        db.ExecuteResourceScript("Scripts.RenameLobby.sql");
        // An unregistered script name does nothing, so only the Lobby rename shows in the result.
        db.ExecuteResourceScript("Scripts.Unknown.sql");
        Assert.Equal(new[] { "Entrance", "Hall", "Stairs" }, Names("sel_ZoneAll"));
    }

    [Fact]
    public void ConnectionCommandsRunTheRegisteredHandlers()
    {
        // Commands created from this connection run the same registered handlers as the provider.
        IDbConnection connection = provider.CreateConnection("store");
        IDbCommand command = connection.CreateCommand();
        command.CommandText = "ins_Zone";
        ((IMockDbCommand)command).AddParameter("@ZoneID", 5);
        ((IMockDbCommand)command).AddParameter("@Name", "Garden");
        command.ExecuteNonQuery();

        // The same command, which still holds both parameters, is switched to sel_Zone. That
        // command maps only @ZoneID, so zone 5 is found.
        command.CommandText = "sel_Zone";
        using var reader = command.ExecuteReader();
        Assert.True(reader.Read());
        Assert.Equal("Garden", reader["Name"]);
        // Adding a parameter through the Parameters collection, and setting Connection, both throw
        // on this command.
        Assert.Throws<InvalidOperationException>(() => command.Parameters.Add("@Name"));
        Assert.Throws<InvalidOperationException>(() => command.Connection = null);
    }

    [Fact]
    public void ColumnsAreBoundToTheAdapterCommandsTheFlagsName()
    {
        // The names are given in the order delete, insert, select, update, followed by a factory
        // for the commands.
        provider.DataAdapater = new MockDbDataAdapter("del_Zone", "ins_Zone", "sel_ZoneAll", "upd_Zone", () => new MockDbCommand(provider));
        var name = new DataColumn("Name", typeof(string)) { MaxLength = 40 };
        // Only the insert and update commands get @Name. Its DbType comes from the string column
        // and its Size from MaxLength 40.
        provider.AddColumnToDataSetCommands(name, "@Name", DataSetCommandTypes.Insert | DataSetCommandTypes.Update);
        // This overload takes its DbType, here Decimal, from the argument instead of from the
        // column's int type.
        provider.AddColumnToDataSetCommands(new DataColumn("ZoneID", typeof(int)), DbType.Decimal, "@ZoneID", DataSetCommandTypes.UpdateDeleteInsert);

        // The upper-case lookup still finds @Name.
        var inserted = (IDbDataParameter)provider.DataAdapater.InsertCommand.Parameters["@NAME"];
        Assert.Equal((DbType.String, 40, "Name"), (inserted.DbType, inserted.Size, inserted.SourceColumn));
        // The update command holds @Name and @ZoneID. The select command was given neither
        // parameter, so it is empty.
        Assert.Equal(2, provider.DataAdapater.UpdateCommand.Parameters.Count);
        Assert.Equal(DbType.Decimal, ((IDbDataParameter)provider.DataAdapater.DeleteCommand.Parameters["@ZONEID"]).DbType);
        Assert.Empty(provider.DataAdapater.SelectCommand.Parameters);
        Assert.Throws<InvalidOperationException>(() => SqlDbType.Image.ToDbType());
    }

    [Fact]
    public void SavingATableRunsTheAdapterCommandsOnTheChangedRows()
    {
        provider.DataAdapater = new MockDbDataAdapter("del_Zone", "ins_Zone", "sel_ZoneAll", "upd_Zone", () => new MockDbCommand(provider));
        var table = new DataTable();
        table.Columns.Add("ZoneID", typeof(int));
        table.Columns.Add("Name", typeof(string));
        table.Rows.Add(1, "Lobby");
        table.Rows.Add(2, "Hall");
        table.Rows.Add(3, "Stairs");
        // AcceptChanges marks the three rows unchanged. Without it they would all be Added and
        // would be sent as inserts.
        table.AcceptChanges();
        provider.AddColumnToDataSetCommands(table.Columns["ZoneID"], "@ZoneID", DataSetCommandTypes.UpdateDeleteInsert);
        provider.AddColumnToDataSetCommands(table.Columns["Name"], "@Name", DataSetCommandTypes.Insert | DataSetCommandTypes.Update);

        table.Rows[1]["Name"] = "Corridor";
        table.Rows[2].Delete();
        // Only zone 2's update and zone 3's delete run; zone 1 is left alone.
        provider.SaveDataTable(table);

        Assert.Equal(new[] { "Lobby", "Corridor" }, Names("sel_ZoneAll"));
    }
}
