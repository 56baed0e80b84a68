/*
 * Written here from its one caller, PresetAssignment.CompileValues.cs; inferred: the unaffected level is 0xFF00
 * (65280), the value 029's ControlTypeExtensionMethods.IsValidUnaffectedLevelValue and 036's
 * OccupancyScenesExtended take as "unaffected".
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum BuiltInLevelType
    {
        UnAffected = 0xFF00
    }
}
