/*
 * Comparison baselines for reports; only FullOn is defined besides the Unknown default of zero.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    public enum ComparedToType
    {
        [I18NInformation(ResourceIndex.UnknownString)]
        Unknown,
        [I18NInformation(ResourceIndex.ComparedToTypeFullOn)]
        FullOn,
        // members named by 007, written here; numbers not in the first commit
        LastPeriod,
        TemplatePeriod
    }
}
