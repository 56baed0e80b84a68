/*
 * Device list filter choices numbered 0 to 3, each with an I18N display text; All = 0 is the
 * default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum ActivationDeviceListFilterOptions
    {
        [I18NInformation(Id.IDS_ALL)] All = 0,
        [I18NInformation(Id.IDS_SHADES)] Shades = 1,
        [I18NInformation(Id.IDS_DIMMER_SWITCHES)] DimmersSwitches = 2,
        [I18NInformation(Id.IDS_FANS)] Fans = 3,
    }
}
