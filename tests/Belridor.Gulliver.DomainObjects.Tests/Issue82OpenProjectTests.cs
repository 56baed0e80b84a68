using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Opening a project: 033's ProjectModelView hands CacheLoader the types of 007's lists (sensor connections, zone
/// control UIs, area modes, control station devices), and rules and conversions hand it others; a type the loader's
/// switch has no case for has no writer registry row, so the loader returns at once instead of throwing.
/// </summary>
[Collection("Configured")]
public class Issue82OpenProjectTests
{
    [Fact]
    public void The_types_an_open_loads_that_the_cache_loader_cannot_load_have_no_registry_row()
    {
        var handedToTheLoader = SensorConnection.AvailableSensorConnectionTypes
            .Concat(AreaMode.AvailableAreaModeTypes)
            .Concat(ZoneControlUI.AvailableZoneControlUITypes.Where(type => type != ObjectType.ZoneControlUI))
            .Append(ObjectType.ControlStationDevice)
            .Concat([ObjectType.ChromaZone, ObjectType.DaliEmergencySwitchLegController, ObjectType.SingleActionProgrammingModel]);

        foreach (ObjectType type in handedToTheLoader)
        {
            Assert.False(WriterInfo.InfoDictionary.ContainsKey(type), type.ToString());
            CacheLoader.CacheLoader.GetAllObjectsOfType(type);
        }

        // The rows that an alias of a removed type named stay under the type their procedures name.
        Assert.Equal("sel_DomainNightLightModeAll", WriterInfo.InfoDictionary[ObjectType.DomainNightLightMode].SelectAllStoredProcedure);
        Assert.Equal("sel_OccVacSensorConnectionAll", WriterInfo.InfoDictionary[ObjectType.OccupancyVacancySensorConnection].SelectAllStoredProcedure);
    }
}
