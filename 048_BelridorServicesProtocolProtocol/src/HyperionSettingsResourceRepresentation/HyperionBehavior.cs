/*
 * Shade level behavior choice; the default is ShadesGoToAnyLevels, the zero value.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.HyperionSettingsResourceRepresentation
{
    public enum HyperionBehavior
    {
        ShadesGoToAnyLevels = 0,
        ShadesGoToPresetLevels = 1,
    }
}
