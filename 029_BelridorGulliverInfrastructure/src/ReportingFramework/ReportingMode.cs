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
        QuantumVue
    }
}
