/*
 * Writes one-line diagram reports one record per page. Pagination goes to
 * OneLineReportFixedPaginator, and each page's drawing model is built by the owning
 * OneLineReportFixedDocument. GetPageModel maps page numbers to content: when the document inserts
 * a cover page, page 0 is the cover and later pages are one-line pages built from the base page
 * model. Without a cover page, every page is a one-line page. The data rows double as the list of
 * one-line pages.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Documents;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class OneLineDocumentWriter : OneRecordPerPageDocumentWriter
{
    /// <summary>
    /// Initializes a new instance of the <see cref="OneLineDocumentWriter" /> class.
    /// </summary>
    /// <param name="reportDocument">The report document.</param>
    /// <param name="dataRows">The data rows.</param>
    /// <param name="columnAccessors">The column accessors.</param>
    /// <param name="contentWidth">The width of the content.</param>
    /// <param name="writePageContentAsync">Whether we need to write page content asynchrnously</param>
    public OneLineDocumentWriter(FixedReportDocumentBase reportDocument, IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, double contentWidth, bool writePageContentAsync) : base(reportDocument, dataRows, columnAccessors, contentWidth, writePageContentAsync)
    {
    }

    /// <summary>
    /// The one line document pages
    /// </summary>
    public IList OneLinePages
    {
        get
        {
            return dataRows;
        }
    }


    /// <summary>
    /// Gets the document paginator.
    /// </summary>
    /// <value>The document paginator.</value>
    public override DocumentPaginator DocumentPaginator
    {
        get
        {
            // Each read creates a new paginator over this writer and its report document.
            return new OneLineReportFixedPaginator(reportDocument, this);
        }
    }

    /// <summary>
    /// Gets the page model.
    /// </summary>
    /// <param name="pageNumber">The page number.</param>
    /// <returns>Model data for new Dxf drawing engine</returns>
    protected override object GetPageModel(int pageNumber)
    {
        IDxfPageModel onlinePage = null;
        // Both the cover page and the one-line page models come from the report document viewed as
        // a OneLineReportFixedDocument.
        var onelineDocument = reportDocument as OneLineReportFixedDocument;

        // The offset is 1 with a cover page and 0 without. With a cover, page 0 is the cover and
        // pages 1 onward are one-line pages; without one, page 0 is already a one-line page.
        int coverPageOffSet = (onelineDocument.InsertCoverPage == true) ? 1 : 0;

        var pageModel = base.GetPageModel(pageNumber) as Page;
        if (pageNumber < coverPageOffSet)
        {
            onlinePage = onelineDocument.GetCoverPage(writePageContentAsync);
        }
        else
        {
            // The page number is passed unchanged, not reduced by the cover offset.
            onlinePage = onelineDocument.GetOneLinePageModel(pageModel, writePageContentAsync, pageNumber);
        }        
        return onlinePage;
    }        
}
