/*
 * Byte-backed kind of minimum light level, each value paired with a localized display text id.
 * NoMinLevel is 0 and so is the default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum MinimumLightLevelType : byte
    {
        [I18NInformation(7884)] //"No Min Level"
        NoMinLevel = 0,
        [I18NInformation(24661)] //"Night Light Min Level"
        NightLightMinLevel = 1,
        [I18NInformation(24662)] //"Chicago Min Level"
        ChicagoMinLevel = 2,
    }
}
