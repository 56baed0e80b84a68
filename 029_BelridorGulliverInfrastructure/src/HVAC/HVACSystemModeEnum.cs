/*
 * Byte-backed zone modes Normal, Away and Green, numbered 0 to 2.
 */
namespace Belridor.Gulliver.Infrastructure.HVAC
{
    public enum HVACSystemModeEnum : byte // number here is based on zone_info_t.zone_mode for PAL call values
    {
        Normal = 0,
        Away = 1,
        Green = 2
    }
}
