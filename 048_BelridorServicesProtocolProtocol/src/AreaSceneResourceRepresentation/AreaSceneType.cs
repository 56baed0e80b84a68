/*
 * Kind of scene an area holds: lighting, daylighting, slider, DMX or device deactivation.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AreaSceneResourceRepresentation
{
    public enum AreaSceneType
    {
        Unknown,
        Lighting,
        Daylighting,
        Slider,
        Dmx,
        DeactivateDevice
    }
}
