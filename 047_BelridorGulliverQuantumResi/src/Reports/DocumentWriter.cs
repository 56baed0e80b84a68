/*
 * Passes report tables to a ReportFlowDocument, which does all layout and drawing; this writer
 * keeps no content of its own. The document gets its content width at construction. Each DrawTable
 * overload forwards to a matching AddRows overload, and Write and AppendData do nothing. Rendering
 * therefore happens wherever that document is shown or printed.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections.Generic;

    /// <summary>
    /// Class to write the report as Document
    /// </summary>
    public class DocumentWriter : IReportWriter
    {
        /// <summary>
        /// The report document.
        /// </summary>
        private ReportFlowDocument reportDocument;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentWriter"/> class.
        /// </summary>
        /// <param name="reportDocument">The report document.</param>
        /// <param name="contentWidth">Width of the report.</param>
        public DocumentWriter(ReportFlowDocument reportDocument, double contentWidth)
        {
            this.reportDocument = reportDocument;
            // Sets the width on the caller's document object itself, so it stays in force for
            // every later use of that document.
            this.reportDocument.ContentWidth = contentWidth;
        }

        /// <summary>
        /// Add columns to document
        /// </summary>
        /// <param name="accesors">HeaderText written to the Document</param>
        public void AddColumns(IList<IReportColumnAccessor> accesors)
        {
            // Columns are forwarded as given; this writer keeps no copy of them.
            this.reportDocument.AddColumns(accesors);
        }

        /// <summary>
        /// Load data into document to draw table.
        /// </summary>
        /// <typeparam name="T">The data type for the values to be echoed</typeparam>
        /// <param name="dataList">The values to be echoed.</param>
        /// <param name="accesors">Columns to be echoed, refer to for accessing different properties of columns of DataGrid.</param>
        /// <param name="tableHeader">The Table header</param>
        /// <param name="showDisclaimer">shows or hides discalimer</param>
        public void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, bool showDisclaimer)
        {
            // tableHeader is not forwarded here, and false is passed in the place where the cost
            // overload passes a TotalCost.
            this.reportDocument.AddRows<T>(dataList, accesors, false, showDisclaimer);
        }
        
        /// <summary>
        /// Load data into document to draw table.
        /// </summary>
        /// <typeparam name="T">The data type for the values to be echoed</typeparam>
        /// <param name="dataList">The values to be echoed.</param>
        /// <param name="accesors">Columns to be echoed, refer to for accessing different properties of columns of DataGrid.</param>
        /// <param name="tableHeader">The Table header</param>
        /// <param name="cost">The total cost of the table to be drawn</param>
        /// <param name="showDisclaimer">shows or hides discalimer</param>
        public void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, Belridor.Gulliver.DomainObjects.Reports.TotalCost cost, bool showDisclaimer)
        {
            // The table header is dropped, while the cost and the disclaimer flag go to the
            // document.
            this.reportDocument.AddRows<T>(dataList, accesors, cost, showDisclaimer);
        }
        
        /// <summary>
        /// Load data into document to draw table.
        /// </summary>
        /// <typeparam name="T">The data type for the values to be echoed</typeparam>
        /// <param name="dataList">The values to be echoed.</param>
        /// <param name="accesors">Columns to be echoed, refer to for accessing different properties of columns of DataGrid.</param>
        /// <param name="tableHeader">The Table header</param>
        /// <param name="totalCostLeadTimeDataHelper">Cost and Lead Time Summary</param>
        public void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, Belridor.Gulliver.DomainObjects.Reports.TotalCostLeadTimeDataHelper totalCostLeadTimeDataHelper)
        {
            // Only this overload passes tableHeader on, together with the combined cost and
            // lead-time data.
            this.reportDocument.AddRows<T>(dataList, accesors, tableHeader, totalCostLeadTimeDataHelper);
        }

        /// <summary>
        /// Write the content into Document - dummy implementation.
        /// </summary>
        /// <returns>Null</returns>
        public object Write()
        {
            // Content is written indirectly from Printing Engine.           
            return null;
        }

        /// <summary>
        /// gets Type.
        /// </summary>
        public WriteTo Type
        {
            get
            {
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
