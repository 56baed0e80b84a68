using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// File > Save: Project.Save's DataVisitor initializes 007's DBWriter for every type 029's Visitor lists, and DBWriter
/// looks each up in the writer registry. The device template, the two event schedules and the guest presence setting
/// carry the first commit's visited types; the types the open, the rules and 014's providers hand the cache loader,
/// which cannot load them, and the types no class carries still have no row.
/// </summary>
[Collection("Configured")]
public class Issue83ProjectSaveTests_m83a
{
    private static readonly ObjectType[] HandedToTheLoaderThatCannotLoadThem =
    [
        ObjectType.NightLightMode, ObjectType.EmergencyMode, ObjectType.DaliEmergencySwitchLegController,
        ObjectType.HeatingVentilationAirConditioningZoneControlUI, ObjectType.SliderZoneControlUI, ObjectType.DMXChannelZoneControlUI,
        ObjectType.ChromaZone, ObjectType.ControlStationDevice, ObjectType.SingleActionProgrammingModel,
        ObjectType.InfraredSensorConnection, ObjectType.RFDaylightingSensorConnection, ObjectType.RFShadowSensorConnection,
        ObjectType.RFOccupancyVacancySensorConnection, ObjectType.RFTemperatureSensorConnection, ObjectType.HumiditySensorConnection,
        ObjectType.DaylightingSensorConnection, ObjectType.ContactClosureInputSensorConnection, ObjectType.QSTemperatureSensorConnection,
        ObjectType.ShadeZone, ObjectType.SoftSheerZone, ObjectType.ShadeSwitchLegController,
        ObjectType.VenetianBlindSwitchLegController, ObjectType.Button, ObjectType.PegasusLinkNode,
    ];

    private static readonly ObjectType[] CarriedByNoClass =
    [
        ObjectType.VenetianBlindZone, ObjectType.VenetianBlindSwitchLeg, ObjectType.VenetianBlindFixture,
        ObjectType.FaceplateSystemColor, ObjectType.GraphicalFloorPlan, ObjectType.GraphicalItem,
        ObjectType.WarmDimCurve, ObjectType.FanConfiguration,
    ];

    [Fact]
    public void The_save_finds_a_registry_row_for_every_visited_type_but_those_named()
    {
        var writer = new DBWriter(DatabaseName.Project);
        var visited = Visitor.ObjectTypesToVisit.Concat(DataVisitor.AdditionalObjectTypesToVisit).Distinct().ToList();
        var withoutRow = HandedToTheLoaderThatCannotLoadThem.Concat(CarriedByNoClass).ToHashSet();

        foreach (ObjectType type in visited.Where(type => !withoutRow.Contains(type)))
        {
            writer.Initialize(type);
        }
        foreach (ObjectType type in withoutRow)
        {
            Assert.Contains(type, visited);
            Assert.Throws<KeyNotFoundException>(() => writer.Initialize(type));
        }
        foreach (ObjectType type in HandedToTheLoaderThatCannotLoadThem)
        {
            CacheLoader.CacheLoader.GetAllObjectsOfType(type);
        }

        // The classes' own types are the visited ones, each row from its class's write hook.
        Assert.Equal("sel_DeviceTemplateReadOnlyAll", WriterInfo.InfoDictionary[ObjectType.DeviceTemplate].SelectAllStoredProcedure);
        Assert.Equal("sel_TimeClockEventScheduleByDayAll", WriterInfo.InfoDictionary[ObjectType.EventScheduleByDay].SelectAllStoredProcedure);
        Assert.Equal("sel_TimeClockEventScheduleByDateAll", WriterInfo.InfoDictionary[ObjectType.EventScheduleByDate].SelectAllStoredProcedure);
        Assert.Equal("sel_GuestPresenceDetectionTemplateSettingAll", WriterInfo.InfoDictionary[ObjectType.GuestPresenceDetectionTemplate].SelectAllStoredProcedure);
        Assert.True(WriterInfo.InfoDictionary[ObjectType.PolygonShape].PropertyInfoList.ContainsKey("ParentType"));
    }
}
