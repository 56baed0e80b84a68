/*
 * Override states; Disabled is zero, and Unknown and Mixed carry no text id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum HyperionSensorOverrideStatus
    {
        [I18NInformation(20335)]
        Disabled,

        [I18NInformation(20334)]
        Enabled,

        Unknown,
        Mixed
    }
}
