/*
 * Hands out spec-sheet cover data from whichever data provider SetDataProvider last stored, so
 * SetDataProvider must be called before GetReportData. The base URL is read once from the spec
 * submittal service address, with trailing slashes removed and "?sku=" appended.
 */
using System.Collections;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    public class SpecSheetsCoverReport
    {
        private ISpecSheetReportDataProvider dataProvider;
        internal static readonly string SpecSheetBaseURL = BelridorServiceConnectionUrlProvider.GetConnectionString("SpecSubmittalServiceHostAddress").TrimEnd('/') + "?sku=";

        public IList GetReportData()
        {
            return dataProvider.GetReportData() as IList;
        }

        public void SetDataProvider(ISpecSheetReportDataProvider specSheetDataProvider)
        {
            this.dataProvider = specSheetDataProvider;
        }
    }
}
