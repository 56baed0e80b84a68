/*
 * Checks how a mock reader serves in-memory rows. Field names match regardless of case, and stored
 * values convert to the requested type. A field that a row lacks reads as null, as a default or as
 * an exception, depending on the getter. Read advances one row at a time until it returns false.
 */
using System.Globalization;
using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Xunit;

namespace Belridor.Gulliver.DatabaseMockingFramework.Tests;

public class MockBelridorDataReaderTests
{
    [Fact]
    public void FieldsAreReadByNameWithNullsForAbsentOnes()
    {
        I18NConfiguration.ResourceFolderPath = Path.Combine(AppContext.BaseDirectory, "res");
        I18NConfiguration.CurrentUICulture = new CultureInfo("en-US");
        var guid = Guid.NewGuid();
        var row = new MockDBTableRow(new[] { new MockDBTableField("Id", 7L), new MockDBTableField("Guid", guid), new MockDBTableField("Level", "75") });
        IBelridorDataReader reader = new MockBelridorDataReader(new[] { row, new MockDBTableRow("Id", 8) });

        // Before the first Read, no row is current, so the value is null.
        Assert.Null(reader.GetActualValue("Id"));
        Assert.True(reader.Read());
        // "id" finds the field "Id", and the long 7 is read as an int.
        Assert.Equal(7, reader.GetNotNullInt32("id"));
        // The string "75" converts to the byte 75.
        Assert.Equal((byte)75, reader.GetByte("Level"));
        Assert.Equal(guid, reader.GetGuid("GUID"));
        Assert.True(reader.Read());
        // The second row has only Id, so Level reads as null, and the not-null getter falls back
        // to 0.
        Assert.Null(reader.GetInt32("Level"));
        Assert.Equal(0, reader.GetNotNullInt32("Level"));
        // The flag chooses the result for an absent Guid: true gives Guid.Empty and false gives
        // null.
        Assert.Equal(Guid.Empty, reader.GetNullableGuid("Guid", true));
        Assert.Null(reader.GetNullableGuid("Guid", false));
        Assert.Throws<DatabaseException>(() => reader.GetGuid("Guid"));
        Assert.False(reader.Read());
        // A null row list behaves as no rows.
        Assert.False(new MockBelridorDataReader(null).Read());
    }
}
