using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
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
public class NamesTests_s47
{
    private const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

    [Fact]
    public void A_shade_zone_takes_each_type_its_switch_leg_hands_it()
    {
        // RecalculateShadeType reaches WPF here (its follow-up reads the preferences), so the types it hands
        // ChangeObjectType are read from its IL; those a shade switch leg refuses are the zone's.
        MethodInfo recalculate = typeof(ShadeSwitchLeg).GetMethod(nameof(ShadeSwitchLeg.RecalculateShadeType), Instance)!;
        MethodInfo canChange = typeof(ShadeSwitchLeg).GetMethod("CanChangeObjectType", Instance)!;
        object leg = RuntimeHelpers.GetUninitializedObject(typeof(ShadeSwitchLeg));
        var zoneTypes = ConstantsHandedTo(recalculate, typeof(DomainObjectBase).GetMethod(nameof(DomainObjectBase.ChangeObjectType), Instance)!)
            .Where(type => !(bool)canChange.Invoke(leg, [type])!).Distinct().ToList();
        Assert.Equal([ObjectType.VenetianBlindZone, ObjectType.SoftSheerZone, ObjectType.ShadeZone], zoneTypes);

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

    private static readonly Dictionary<short, OpCode> OpCodesByValue = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
        .Select(field => (OpCode)field.GetValue(null)!).ToDictionary(opCode => opCode.Value);

    /// <summary>The integer constants loaded just before each call of the callee (a method of the same module), in IL order.</summary>
    private static IEnumerable<ObjectType> ConstantsHandedTo(MethodInfo method, MethodInfo callee)
    {
        // Read from the file: GetMethodBody would load the locals' types, WPF's among them.
        using var file = new PEReader(File.OpenRead(method.Module.Assembly.Location));
        var definition = file.GetMetadataReader().GetMethodDefinition((MethodDefinitionHandle)MetadataTokens.Handle(method.MetadataToken));
        byte[] il = file.GetMethodBody(definition.RelativeVirtualAddress).GetILBytes()!;
        int? constant = null;
        for (int at = 0; at < il.Length;)
        {
            OpCode op = OpCodesByValue[il[at] == 0xFE ? (short)(0xFE00 | il[at + 1]) : il[at]];
            at += op.Size;
            int operand = op.OperandType switch
            {
                OperandType.InlineNone => 0,
                OperandType.ShortInlineBrTarget or OperandType.ShortInlineI or OperandType.ShortInlineVar => 1,
                OperandType.InlineVar => 2,
                OperandType.InlineI8 or OperandType.InlineR => 8,
                OperandType.InlineSwitch => 4 + 4 * BitConverter.ToInt32(il, at),
                _ => 4,
            };
            if ((op == OpCodes.Call || op == OpCodes.Callvirt) && constant != null && BitConverter.ToInt32(il, at) == callee.MetadataToken)
            {
                yield return (ObjectType)constant.Value;
            }
            constant = op == OpCodes.Ldc_I4 ? BitConverter.ToInt32(il, at) : op == OpCodes.Ldc_I4_S ? (sbyte)il[at] : null;
            at += operand;
        }
    }
}
