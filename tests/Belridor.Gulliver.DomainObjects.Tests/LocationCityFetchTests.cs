/*
 * Marks a city id as queued for deletion in DeleteManager's static map, hands a one-row reader
 * carrying that id to LocationCity's loader and expects null.
 */
using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A state's city list hands each row of the reference and global readers to LocationCity's loader.
/// </summary>
[Collection("Configured")]
public class LocationCityFetchTests
{
    [Fact]
    public void A_row_naming_a_city_queued_for_deletion_loads_as_no_city()
    {
        uint id = 98_631u;
        DeleteManager.dictionary[ObjectType.LocationCity] = new() { [id] = id };
        try
        {
            var reader = new MockBelridorDataReader([new MockDBTableRow([new MockDBTableField("LocationCityID", id)])]);
            reader.Read();
            Assert.Null(LocationCity.CreateNewIfNotInCacheElseReturnCachedVersion(reader, true));
        }
        finally
        {
            // The whole LocationCity key is removed, not only the id, so later tests find no
            // LocationCity entry in the shared map.
            DeleteManager.dictionary.Remove(ObjectType.LocationCity);
        }
    }
}
