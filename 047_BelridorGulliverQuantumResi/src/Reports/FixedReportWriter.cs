/*
 * Base IReportWriter for fixed-page reports. It holds the rows and column accessors for subclasses
 * and answers every writer call with a no-op. Write, AddColumns and the DrawTable overloads are
 * virtual, so subclasses such as FixedDocumentWriter can give them behaviour. Data arrives through
 * the constructor rather than through DrawTable, so the table-drawing calls add nothing here.
 * Write returns null unless a subclass overrides it.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Base implementation of IReportWriter, supposed to create a fixed document images
    /// </summary>
    public class FixedReportWriter : IReportWriter
    {
        /// <summary>
        /// Stores data for the report
        /// </summary>
        protected readonly IList dataRows;

        /// <summary>
        /// Stores column accessor objects
        /// </summary>
        protected readonly ICollection<IReportColumnAccessor> columnAccessors;

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedReportWriter" /> class
        /// </summary>
        /// <param name="dataRows">Data for the document</param>
        /// <param name="columnAccessors">Column accessor sources</param>
        protected FixedReportWriter(IList dataRows, ICollection<IReportColumnAccessor> columnAccessors)
        {
            // The caller's list and collection are stored by reference, not copied, so later
            // changes to them appear in the pages. readonly only stops the fields from being
            // reassigned.
            this.dataRows = dataRows;
            this.columnAccessors = columnAccessors;
        }

        /// <summary>
        /// Update columns and generate pages based on the provided columns
        /// </summary>
        /// <returns>Document</returns>
        public virtual object Write()
        {
            // dummy implementation
            return null;
        }

        /// <summary>
        /// Dummy implementation
        /// </summary>
        /// <param name="accesors">HeaderText written to the Excel, Csv file</param>
        public virtual void AddColumns(IList<IReportColumnAccessor> accesors)
        {
            // dummy implementation
        }

        /// <summary>
        /// Dummy implementation
        /// </summary>
        /// <typeparam name="T">The data type for the values to be echoed</typeparam>
        /// <param name="dataList">The values to be echoed.</param>
        /// <param name="accesors">Columns to be echoed, refer to for accessing different properties of columns of DataGrid.</param>
        /// <param name="tableHeader">The Table header</param>
        /// <param name="showDisclaimer">if set to <c>true</c> [show disclaimer].</param>
        public virtual void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, bool showDisclaimer)
        {
            // dummy implementation
        }

        /// <summary>
        /// Dummy implementation
        /// </summary>
        /// <typeparam name="T">The data type for the values to be echoed</typeparam>
        /// <param name="dataList">The values to be echoed.</param>
        /// <param name="accesors">Columns to be echoed, refer to for accessing different properties of columns of DataGrid.</param>
        /// <param name="tableHeader">The Table header</param>
        /// <param name="cost">Total Cost is written directly to the excel, CSV file</param>
        /// <param name="showDisclaimer">If set to true, show disclaimer will be displayed</param>
        public virtual void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, Belridor.Gulliver.DomainObjects.Reports.TotalCost cost, bool showDisclaimer)
        {
            // dummy implementation
        }

        /// <summary>
        /// Dummy implementation
        /// </summary>
        /// <typeparam name="T">The data type for the values to be echoed</typeparam>
        /// <param name="dataList">The values to be echoed.</param>
        /// <param name="accesors">Columns to be echoed, refer to for accessing different properties of columns of DataGrid.</param>
        /// <param name="tableHeader">The Table header</param>
        /// <param name="totalCostLeadTimeDataHelper">Cost and Lead Time Summary</param>
        public virtual void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, Belridor.Gulliver.DomainObjects.Reports.TotalCostLeadTimeDataHelper totalCostLeadTimeDataHelper)
        {
            // dummy implementation
        }

        /// <summary>
        /// gets Type.
        /// </summary>
        public WriteTo Type
        {
            get
            {
                // Type is not virtual, so every fixed writer, subclasses included, reports
                // DocumentViewer.
                return WriteTo.DocumentViewer;
            }
        }

        /// <summary>
        /// Append data at the end of the existing CSV file content - Dummy implementation.
        /// </summary>
        /// <param name="data"> String value to be appended in existing CSV file content.</param>
        /// <param name="isInBeginning">Indicates if intended to insert in the beginning of the file.</param>
        public void AppendData(string data, bool isInBeginning)
        {
        }
    }
}
