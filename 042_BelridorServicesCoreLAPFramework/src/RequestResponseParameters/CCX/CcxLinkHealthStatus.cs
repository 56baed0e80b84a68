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
        // members named by 047, written here; numbers not in the first commit
        CcxModerate = 4,
        CcxOffline = 5,
        CcxStrong = 6,
        CcxWeak = 7,
        OK = 8
    }
}
