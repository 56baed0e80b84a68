/*
 * Lists the reporting modes; Unknown is 0, so a default-initialized value reads as Unknown.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    public enum ReportingMode
    {
        Unknown = 0,
        ControlAndMonitor,
        GreenGlance,
        QuantumVue,
        // members named by 007, written here; numbers not in the first commit
        GulliverReportingMode = 4,
        Serial = 5,
        BOMCIR = 6,
        DWGS = 7
    }
}
