/*
 * Writes the control-intent report one laid-out page per fixed page (ControlIntentReportFixedDocument
 * makes it for the document viewer). The data rows are the laid-out pages; each page's drawing is
 * rendered by the document when the page is asked for, with the page number the page breaker gave
 * it, as the DXF export renders it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Documents;
using Belridor.Gulliver.OneLineDrawLibrary;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class ControlIntentDocumentWriter : OneRecordPerPageDocumentWriter
{
    public ControlIntentDocumentWriter(FixedReportDocumentBase reportDocument, IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, double contentWidth, bool writePageContentAsync) : base(reportDocument, dataRows, columnAccessors, contentWidth, writePageContentAsync)
    {
    }

    public IList ControlIntentPages
    {
        get
        {
            return dataRows;
        }
    }

    public override DocumentPaginator DocumentPaginator
    {
        get
        {
            return new ControlIntentReportFixedPaginator(reportDocument, this);
        }
    }

    protected override object GetPageModel(int pageNumber)
    {
        var page = (IControlIntentPage)base.GetPageModel(pageNumber);
        return ((ControlIntentReportFixedDocument)reportDocument).GetControlIntentPageModel(page, writePageContentAsync, page.PageNumber);
    }
}
