/*
 * Preset mock object kinds by position, and preset kinds with explicit values from Unknown 0.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum PresetMockObjectType
    {
        None,
        OnPreset,
        OffPreset,
        DoubleTap
    }

    public enum PresetType
    {
        Unknown = 0,
        Regular = 1,
        Macro = 2,
        SharedScene = 3
    }
}
