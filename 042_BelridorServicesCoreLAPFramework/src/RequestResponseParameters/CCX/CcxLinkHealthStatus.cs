/*
 * Link health from Offline at 0 up to Good at 3, so a larger value means a healthier link.
 */
namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCX
{
    public enum CcxLinkHealthStatus
    {
        Offline,
        Poor,
        Okay,
        Good,
    }
}
