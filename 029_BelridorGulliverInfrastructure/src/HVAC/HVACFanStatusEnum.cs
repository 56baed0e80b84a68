/*
 * Byte-backed fan speed states. Zero is Unknown, so an unset value is not mistaken for Off, which
 * is 1.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.HVAC
{
    public enum HVACFanStatusEnum : byte
    {
        [I18NInformation(ResourceIndex.UnknownString)]
        Unknown = 0,
        [I18NInformation(ResourceIndex.ModeOptionOff)]
        Off = 1,
        [I18NInformation(ResourceIndex.High)]
        High = 2,
        [I18NInformation(ResourceIndex.Medium)]
        Medium = 3,
        [I18NInformation(ResourceIndex.Low)]
        Low = 4
    }
}
