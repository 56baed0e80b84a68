/*
 * Contract for a report line: control category option, model info and model number string.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.DomainObjects.Reports
{
    public interface IReportItem
    {
        ReportControlCategoryTypeOptions ReportControlCategoryTypeOption { get; }
        ModelInfo ModelInfo { get; }
        string ModelNumber { get; }

    }
}
