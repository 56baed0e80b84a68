/*
 * Zone sequence order: LightingZone 0 as default, MotorZone 1.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum ZoneSequenceOrder
    {
        LightingZone,
        MotorZone
    }
}
