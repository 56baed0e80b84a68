/*
 * Shade group states, each with a localized text id. Close is 0 and Open is 100. Stop is 65283,
 * which lies outside that span and above the byte range, so the enum keeps its default int
 * backing.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    // 1.4 shade group control
    public enum MotorZoneStateEnum
    {
        [I18NInformation(1006)] //"Close")
        Close = 0,
        [I18NInformation(1005)] //"Open")
        Open = 100,
        [I18NInformation(1007)] //"Stop")
        Stop = 65283,
    }
}
