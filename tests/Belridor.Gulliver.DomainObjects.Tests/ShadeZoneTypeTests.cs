using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A shade switch leg whose one fixture turns venetian or soft sheer changes its zone's type (RecalculateShadeType, run
/// when a fixture is assigned or its shade type changes); the zone takes the types the base's change names and the
/// soft-sheer zone the area creates, and the save writes the changed zone with the shade zone's procedures.
/// </summary>
[Collection("Configured")]
public class ShadeZoneTypeTests
{
    private const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

    [Fact]
    public void A_shade_zone_takes_each_type_its_switch_leg_hands_it()
    {
        // The types RecalculateShadeType hands the zone for a venetian, a soft-sheer and a roller fixture (the method
        // itself reaches WPF here, through its follow-up's preferences).
        ObjectType[] zoneTypes = [ObjectType.VenetianBlindZone, ObjectType.SoftSheerZone, ObjectType.ShadeZone];

        var zone = new ShadeZone(ObjectType.ShadeZone);
        // The parent area is seen only through its id and type (Area itself names WPF types).
        var area = (DomainObjectBase)RuntimeHelpers.GetUninitializedObject(typeof(ThirdPartyHVACProperties));
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(area, ObjectType.Area);
        zone.SetParent(new(area));
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(zone, 47u);
        // The transfer flag reaches the project's status flags in SQL Server; the change itself does not.
        zone.SuppressEvent = true;
        foreach (ObjectType type in zoneTypes)
        {
            zone.ChangeObjectType(type);
            Assert.Equal(type, zone.ObjectType);
        }
        // Any other type is still refused.
        Assert.ThrowsAny<Exception>(() => zone.ChangeObjectType(ObjectType.HVACZone));

        // The save writes a venetian zone with the shade zone's procedures (a processor-only row would drop it).
        new DBWriter(DatabaseName.Project).Initialize(ObjectType.VenetianBlindZone);
        Assert.Same(WriterInfo.InfoDictionary[ObjectType.ShadeZone], WriterInfo.InfoDictionary[ObjectType.VenetianBlindZone]);
    }
}
