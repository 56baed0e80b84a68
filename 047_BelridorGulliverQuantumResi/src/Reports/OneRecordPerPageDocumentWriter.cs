/*
 * Gives each data row its own fixed page by narrowing the row range that
 * FixedDocumentWriter.AddContents iterates over. Pagination, page building and row models all come
 * from the base class.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections.Generic;
    using System.Windows.Controls;

    /// <summary>
    /// One record per Page Document Writer is responsible for rendering entire data into single fixed width
    /// </summary>
    public class OneRecordPerPageDocumentWriter : FixedDocumentWriter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneRecordPerPageDocumentWriter" /> class
        /// </summary>
        /// <param name="reportDocument">Report document to generate</param>
        /// <param name="dataRows">Data for the document</param>
        /// <param name="columnAccessors">Column accessor sources</param>
        /// <param name="contentWidth">Page content width</param>
        /// <param name="writePageContentAsync">Indicates if the page content should be written asynchronously (currently ignored by this class)</param>
        public OneRecordPerPageDocumentWriter(FixedReportDocumentBase reportDocument, System.Collections.IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, double contentWidth, bool writePageContentAsync)
            : base(reportDocument, dataRows, columnAccessors, contentWidth, writePageContentAsync)
        {            
        }

        /// <summary>
        /// Retrives End record for iteration
        /// </summary>
        /// <param name="startRecord">current start record number</param>
        /// <returns>Row model</returns>
        protected override int GetEndRecordForIteration(int startRecord)
        {
            // The end is exclusive, so only row startRecord is tried; a start of 4 gives an end of
            // 5. A row taller than the page is not added, and AddContents still returns
            // startRecord.
            return startRecord + 1;
        }
    }
}
