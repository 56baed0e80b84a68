/*
 * On/off light state stored as a byte, each value paired with a localized text id. Unknown is 0,
 * the value of an uninitialized field.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum LightLevelState : byte
    {
        [I18NInformation(8014)] // Unknown
        Unknown = 0,
        [I18NInformation(2252)] // Off
        Off = 1,
        [I18NInformation(2251)] // On
        On = 2,
    }
}
