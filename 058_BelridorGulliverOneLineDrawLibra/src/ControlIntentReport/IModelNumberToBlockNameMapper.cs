/*
 * Declares a contract that fills in a report block's block name and catalog.
 */
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.OneLineDrawLibrary.ControlIntentReport;
public interface IModelNumberToBlockNameMapper
{
    void UpdateBlockNameAndCatalog(ReportBlockInfo blockInfo);
}
