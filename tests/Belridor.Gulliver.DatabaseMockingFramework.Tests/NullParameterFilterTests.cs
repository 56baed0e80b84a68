/*
 * Checks that a null parameter in the mock provider's filters matches only the rows whose column
 * has no value. The static constructor registers a door insert and two door selects. Each instance
 * opens its own GUID-named store and adds door 1 in room 7 and door 2 with no room, both named
 * Front. DoorIds selects with a null room id, adding the name when asked, and returns the matched
 * door ids in reader order.
 */
using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Xunit;

namespace Belridor.Gulliver.DatabaseMockingFramework.Tests;

/// <summary>A null parameter against a column that holds numbers (FilterFuncs).</summary>
public class NullParameterFilterTests : IDisposable
{
    private readonly string store = $"{typeof(NullParameterFilterTests).FullName}.{Guid.NewGuid():N}";
    private readonly MockDBProvider provider;

    /// <summary>
    /// Registered directly rather than through the registration attribute; the static constructor
    /// does this once for the type.
    /// </summary>
    static NullParameterFilterTests()
    {
        MockDBProvider.RegisterCommandInfo(new MockDBInsertCommandInfo("ins_Door", "tblDoor").Add("@DoorID", "DoorID").Add("@RoomID", "RoomID").Add("@Name", "Name"));
        MockDBProvider.RegisterCommandInfo(new MockDBSelectCommandInfo("sel_DoorByRoom", "tblDoor", FilterFuncs.SingleColumnMatch("@RoomID")).Add("@RoomID", "RoomID"));
        MockDBProvider.RegisterCommandInfo(new MockDBSelectCommandInfo("sel_DoorByRoomAndName", "tblDoor", FilterFuncs.MultipleColumnMatch("@RoomID", "@Name"))
            .Add("@RoomID", "RoomID").Add("@Name", "Name"));
    }

    public NullParameterFilterTests()
    {
        MockDBProvider.OnTestInitialize(store);
        provider = new MockDBProvider(store);
        Door(1, 7u, "Front");
        // Door 2 has no room, so it is the only row a null filter should match.
        Door(2, null, "Front");
    }

    public void Dispose()
    {
        provider.Dispose();
        MockDBProvider.OnTestCleanup(store);
    }

    private void Door(int doorId, uint? roomId, string name)
    {
        IDBProvider db = provider;
        db.ClearParameters();
        db.SetCommandText("ins_Door");
        db.Add("@DoorID", doorId);
        // A uint? with no value boxes to null, so the stored RoomID is null.
        db.Add("@RoomID", roomId);
        db.Add("@Name", name);
        db.ExecuteNonQuery();
    }

    private List<int> DoorIds(string procedure, bool byName)
    {
        IDBProvider db = provider;
        db.ClearParameters();
        db.SetCommandText(procedure);
        // A nullable id with no value, as the data-access code hands it on.
        db.Add("@RoomID", (uint?)null);
        if (byName)
        {
            db.Add("@Name", "Front");
        }
        var reader = db.ExecuteReader();
        var ids = new List<int>();
        while (reader.Read())
        {
            ids.Add(reader.GetNotNullInt32("DoorID"));
        }
        return ids;
    }

    [Fact]
    public void ANullParameterSelectsOnlyTheRowsWithoutAValue()
    {
        // Door 1 in room 7 is not matched by the null, whether or not the name filter is also
        // applied.
        Assert.Equal(new[] { 2 }, DoorIds("sel_DoorByRoom", byName: false));
        Assert.Equal(new[] { 2 }, DoorIds("sel_DoorByRoomAndName", byName: true));
    }
}
