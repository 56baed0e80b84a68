/*
 * Supplies the spec sheet cover items that a report lists.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    public interface ISpecSheetReportDataProvider
    {
        IList<SpecSheetsCoverItem> GetReportData();
    }
}
