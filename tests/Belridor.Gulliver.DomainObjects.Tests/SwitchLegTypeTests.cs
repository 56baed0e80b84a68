using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Switch-leg types where the code pins them: a load control station device's switch leg (DeviceSwitchLeg) gets its
/// fixture assignment, a venetian leg's copy takes the shade branch, and a preset assignment to a HyperionInfo reopens.
/// </summary>
[Collection("Configured")]
public class SwitchLegTypeTests
{
    private const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

    [Fact]
    public void A_load_control_station_devices_switch_leg_is_found_loaded_and_gets_its_fixture_assignments()
    {
        // A device switch leg the open already loaded is the one SwitchLeg.Fetch returns (the cache holds it under
        // DeviceSwitchLeg), not a second copy read from the database.
        var leg = new DeviceSwitchLeg();
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(leg, 87_011u);
        Type cacheType = typeof(IDomainObject).Assembly.GetType("Belridor.Gulliver.Infrastructure.CachingFramework.Cache", true)!;
        object cache = cacheType.GetMethod("GetCache", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null)!;
        cacheType.GetMethod("Add", [typeof(IDomainObject)])!.Invoke(cache, [leg]);
        try
        {
            Assert.Same(leg, SwitchLeg.Fetch(leg.Id));
        }
        finally
        {
            cacheType.GetMethod("Remove", [typeof(IDomainObject)])!.Invoke(cache, [leg]);
        }
        // Its fixture assignments (the first one each new leg's constructor adds, and their reload by ParentType).
        Assert.IsType<SwitchLegFixtureAssignment>(Factory.DomainObjectFactory.CreateFixtureAssignment(ObjectType.DeviceSwitchLeg));
    }

    [Fact]
    public void A_venetian_leg_is_copied_as_a_shade_leg_and_a_hyperion_assignment_reopens()
    {
        // SwitchLeg.CloneInternal's switch on the leg's own type, read right after the new name.
        MethodInfo clone = typeof(SwitchLeg).GetMethod("CloneInternal", Instance | BindingFlags.DeclaredOnly, [typeof(DomainObjectBase)])!;
        int shadeCase = CaseAfter(clone, "GetNextAvailableNameInList", ObjectType.ShadeSwitchLeg);
        Assert.NotEqual(CaseAfter(clone, "GetNextAvailableNameInList", ObjectType.SwitchLeg), shadeCase);
        Assert.Equal(shadeCase, CaseAfter(clone, "GetNextAvailableNameInList", ObjectType.VenetianBlindSwitchLeg));

        // The preset assignment load: a HyperionInfo (the type its class carries) takes a case, not the default's throw.
        Assert.NotEqual(ZoneTypeTests.CaseFor(ObjectType.Dummy), ZoneTypeTests.CaseFor(ObjectType.HyperionInfo));
    }

    [Fact]
    public void The_transfer_reads_venetian_legs_and_zones_under_the_types_they_carry()
    {
        // 014's venetian providers read the cache and CacheLoader under their SourceDomainObjectType; a venetian leg and
        // zone carry VenetianBlindSwitchLeg and VenetianBlindZone (ShadeSwitchLeg.RecalculateShadeType).
        Assert.Equal(ObjectType.VenetianBlindSwitchLeg, ((DataProviderObjects.DataProviderBase)RuntimeHelpers.GetUninitializedObject(
            typeof(DataProviderObjects.VenetianSwitchLegDataProvider))).SourceDomainObjectType);
        Assert.Equal(ObjectType.VenetianBlindZone, ((DataProviderObjects.DataProviderBase)RuntimeHelpers.GetUninitializedObject(
            typeof(DataProviderObjects.VenetianZoneDataProvider))).SourceDomainObjectType);
    }

    /// <summary>
    /// The offset of the case a switch chooses, where the switch is on the value the call after the named call returns.
    /// The IL and the called names are read from the assembly's metadata: the method's locals name WPF types, which do
    /// not load here.
    /// </summary>
    private static int CaseAfter(MethodInfo method, string calledBefore, ObjectType value)
    {
        using var pe = new PEReader(File.OpenRead(method.Module.Assembly.Location));
        MetadataReader metadata = pe.GetMetadataReader();
        var definition = metadata.GetMethodDefinition((MethodDefinitionHandle)MetadataTokens.Handle(method.MetadataToken));
        byte[] il = pe.GetMethodBody(definition.RelativeVirtualAddress).GetILBytes()!;
        int at = 0, calls = -1;
        while (calls < 1)
        {
            short code = il[at] == 0xFE ? unchecked((short)(0xFE00 | il[at + 1])) : il[at];
            OpCode opCode = ProjectSaveRowTests.OpCodesByValue[code];
            at += opCode.Size;
            if (opCode == OpCodes.Call || opCode == OpCodes.Callvirt)
            {
                EntityHandle called = MetadataTokens.EntityHandle(BitConverter.ToInt32(il, at));
                if (calls >= 0)
                {
                    calls++;
                }
                else if (called.Kind == HandleKind.MethodDefinition
                    && metadata.GetString(metadata.GetMethodDefinition((MethodDefinitionHandle)called).Name) == calledBefore)
                {
                    calls = 0;
                }
            }
            at += ProjectSaveRowTests.OperandSize(opCode, il, at);
        }
        return ProjectSaveRowTests.SwitchTarget(il, at, new Stack<long>([(uint)value]), null);
    }
}
