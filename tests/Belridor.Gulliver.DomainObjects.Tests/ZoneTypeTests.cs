using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The reopen: a preset assignment's row names its assignable object by the type the save wrote (the object's own
/// ObjectType), and the zone fetch finds an already-loaded zone in the cache under that type. A shade switch leg that
/// turns venetian or soft sheer (RecalculateShadeType) carries VenetianBlindSwitchLeg, which the save visits.
/// </summary>
[Collection("Configured")]
public class ZoneTypeTests
{
    private const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

    [Fact]
    public void A_preset_assignment_to_a_typed_zone_reopens_through_the_zone_fetch()
    {
        // The types the zone classes carry (FetchZone builds each); a row of any of them takes the Zone case, not the
        // default's NotImplementedException.
        ObjectType[] zoneTypes = [ObjectType.HVACZone, ObjectType.PhantomHVACZone, ObjectType.ShadeZone, ObjectType.SoftSheerZone,
            ObjectType.VenetianBlindZone, ObjectType.DeviceZone, ObjectType.ChromaZone];
        int zoneCase = CaseFor(ObjectType.Zone);
        Assert.NotEqual(CaseFor(ObjectType.Dummy), zoneCase);
        Assert.All(zoneTypes, type => Assert.Equal(zoneCase, CaseFor(type)));
        // Its twin in the project sync (016's preset assignment mock objects keep the object's own type).
        MethodInfo syncFetch = typeof(Factory.DomainObjectFactory).GetMethod(nameof(Factory.DomainObjectFactory.GetAssignableObject))!;
        int syncZoneCase = ProjectSaveRowTests.SwitchTarget(syncFetch, ObjectType.Zone);
        Assert.NotEqual(ProjectSaveRowTests.SwitchTarget(syncFetch, ObjectType.Dummy), syncZoneCase);
        Assert.All(zoneTypes, type => Assert.Equal(syncZoneCase, ProjectSaveRowTests.SwitchTarget(syncFetch, type)));

        // The HVAC zone the open already loaded is the one the fetch returns (the cache holds it under HVACZone).
        var zone = new HVACZone();
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(zone, 87_007u);
        // The parent area is seen only through its id and type (Area itself names WPF types).
        var area = (DomainObjectBase)RuntimeHelpers.GetUninitializedObject(typeof(ThirdPartyHVACProperties));
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(area, ObjectType.Area);
        zone.SetParent(new(area));
        // The cache is internal to the infrastructure assembly; the domain objects reach it as the test does here.
        Type cacheType = typeof(IDomainObject).Assembly.GetType("Belridor.Gulliver.Infrastructure.CachingFramework.Cache", true)!;
        object cache = cacheType.GetMethod("GetCache", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null)!;
        cacheType.GetMethod("Add", [typeof(IDomainObject)])!.Invoke(cache, [zone]);
        try
        {
            Assert.Same(zone, Zone.Fetch(zone.Id));
        }
        finally
        {
            cacheType.GetMethod("Remove", [typeof(IDomainObject)])!.Invoke(cache, [zone]);
        }
    }

    [Fact]
    public void A_venetian_or_soft_sheer_shade_leg_takes_the_venetian_leg_type_and_the_save_writes_it()
    {
        var leg = new ShadeSwitchLeg(ObjectType.ShadeSwitchLeg);
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(leg, 87_009u);
        leg.SuppressEvent = true;
        // RecalculateShadeType's venetian and soft-sheer branch, then its roller branch.
        leg.ChangeObjectType(ObjectType.VenetianBlindSwitchLeg);
        Assert.Equal(ObjectType.VenetianBlindSwitchLeg, leg.ObjectType);
        leg.ChangeObjectType(ObjectType.ShadeSwitchLeg);
        Assert.Equal(ObjectType.ShadeSwitchLeg, leg.ObjectType);
        // Any other type is still refused.
        Assert.ThrowsAny<Exception>(() => leg.ChangeObjectType(ObjectType.VenetianBlindZone));

        // The reopen builds the leg's fixture assignments by their parent's type.
        Assert.IsType<SwitchLegFixtureAssignment>(Factory.DomainObjectFactory.CreateFixtureAssignment(ObjectType.VenetianBlindSwitchLeg));

        // The save visits VenetianBlindSwitchLeg and writes it with the shade switch leg's procedures.
        Assert.Contains(ObjectType.VenetianBlindSwitchLeg, Visitor.ObjectTypesToVisit);
        new DBWriter(DatabaseName.Project).Initialize(ObjectType.VenetianBlindSwitchLeg);
        Assert.Equal("ins_ShadeSwitchLeg", WriterInfo.InfoDictionary[ObjectType.VenetianBlindSwitchLeg].InsertStoredProcedure);
    }

    /// <summary>
    /// Follows PresetAssignment.InitializeFromDatabase's switch on the row's AssignableObjectType through its IL (the
    /// method names WPF types, which do not load here) to the offset where the chosen case starts.
    /// </summary>
    internal static int CaseFor(ObjectType value)
    {
        MethodInfo method = typeof(PresetAssignment).GetMethod("InitializeFromDatabase", Instance)!;
        byte[] il = method.GetMethodBody()!.GetILAsByteArray()!;
        int at = 0, calls = -1;
        // The switch starts once the column is read: ldstr "AssignableObjectType", the reader's call, then .Value.
        while (calls < 2)
        {
            short code = il[at] == 0xFE ? unchecked((short)(0xFE00 | il[at + 1])) : il[at];
            OpCode opCode = ProjectSaveRowTests.OpCodesByValue[code];
            at += opCode.Size;
            if (opCode == OpCodes.Ldstr && method.Module.ResolveString(BitConverter.ToInt32(il, at)) == "AssignableObjectType")
            {
                calls = 0;
            }
            else if (calls >= 0 && (opCode == OpCodes.Call || opCode == OpCodes.Callvirt))
            {
                calls++;
            }
            at += ProjectSaveRowTests.OperandSize(opCode, il, at);
        }
        // The case's first instruction is its `this.assignableObject = ...` (or the default's throw).
        return ProjectSaveRowTests.SwitchTarget(il, at, new Stack<long>([(uint)value]), null);
    }
}
