/*
 * Writes a report to one output (document viewer, PDF, Excel or CSV): the columns, then the
 * tables, then Write, which returns what was written. CreateWriter picks the writer for a WriteTo.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections.Generic;

    using Belridor.Gulliver.DomainObjects.Reports;

    /// <summary>
    /// Writes a report to one output.
    /// </summary>
    public interface IReportWriter
    {
        /// <summary>
        /// Gets the output this writer writes to.
        /// </summary>
        WriteTo Type { get; }

        void AddColumns(IList<IReportColumnAccessor> columnAccessors);

        void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, bool showDisclaimer);

        void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, TotalCost cost, bool showDisclaimer);

        void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, TotalCostLeadTimeDataHelper totalCostLeadTimeDataHelper);

        void AppendData(string data, bool isInBeginning);

        object Write();
    }
}
