/*
 * Builds reports into a single ReportFlowDocument created in the constructor. The viewer writer
 * fills that document in place, while PDF and CSV writers come from the base class, and every
 * write goes through WriteReport with the destination's column accessors. GetReportPaginator
 * builds the document, wraps it in a paginator and records the page count, checking the shared
 * cancellation token between steps. The class can also append a note-to-contractor page: localized
 * texts are placed in small string-typed DataTables, each turned into a styled table, and the
 * three tables are stacked as rows of an outer table at the end of the document's blocks.
 */
using System.Data;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Flow Document based report manager, provides a reportDocument. 
/// </summary>
public abstract class FlowReportDocumentBase : ReportDocumentBase
{
    /// <summary>
    /// Constructor to load the document using the already generated report templates data
    /// </summary>
    /// <param name="printCoverPage"></param>
    /// <param name="isPartOfReportPackage"></param>
    /// <param name="reportTemplates">Report templates used to fetch the report data for this report instance</param>
    public FlowReportDocumentBase(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
        : base(printCoverPage, isPartOfReportPackage, reportTemplates)
    {
        // Created once per instance; every later viewer write adds to this same document.
        ReportDocument = new ReportFlowDocument();
    }

    /// <summary>
    /// The flow document created for the report, only available for certaint report types.
    /// </summary>
    protected ReportFlowDocument ReportDocument { get; private set; }

    /// <summary>
    /// The paginator of the underlying flow document.
    /// </summary>
    public override DocumentPaginator DocumentPaginator
    {
        // Exposes the WPF paginator of the inner FlowDocument, which is separate from the
        // ReportPaginator returned by GetReportPaginator.
        get { return ((IDocumentPaginatorSource)ReportDocument.FlowDocument).DocumentPaginator; }
    }

    /// <summary>
    /// Used to initialize the paginator in subclasses to add any custom logic needed to display watermarks etc.
    /// </summary>
    protected virtual ReportPaginator InitializeReportPaginator()
    {
        // The default paginator, built with null as its second argument; subclasses override this
        // to supply their own.
        return new ReportPaginator(this, null);
    }

    /// <summary>
    /// get the paginator which can be set to the DocumentViewer
    /// </summary>
    /// <returns></returns>
    public override Paginator GetReportPaginator()
    {
        // ThrowIfCancellationRequested throws OperationCanceledException, so a cancel stops the
        // work at the next check: before building, before paginating, or after counting pages.
        var cancellationToken = Singleton<ReportCancellationTokenProvider>.Instance.Token;
        cancellationToken.ThrowIfCancellationRequested();
        CreateDocument();
        cancellationToken.ThrowIfCancellationRequested();
        ReportPaginator reportPaginator = InitializeReportPaginator();
        // The count is stored before the last check, so it is updated even when cancellation then
        // throws.
        TotalPageCountInReport = GetPageCount(reportPaginator);
        cancellationToken.ThrowIfCancellationRequested();
        return reportPaginator;
    }
    /// <summary>
    /// create the report document that will be used for displaying on page viewer
    /// </summary>
    /// <returns></returns>
    public override object CreateDocument()
    {
        // Fills ReportDocument for the viewer and returns that same instance.
        CreateDocument(WriteTo.DocumentViewer, null);
        return ReportDocument;
    }


    public override void PrintToPdf(IList<string> filePaths, string fileNamePDF, bool openPdf)
    {
        // Nothing is written when no path list is given or the PDF name is empty.
        if (filePaths != null && fileNamePDF != string.Empty)
        {
            CreateDocument(WriteTo.Pdf, fileNamePDF, filePaths, openPdf);
        }
    }

    public override void Export(string defaultFileName)
    {
        string filename = UtilityFunctions.GetFileNameFromFileService(csvFilterString, defaultFileName, true, csvFileExtension);
        if (!string.IsNullOrEmpty(filename))
        {
            CreateDocument(WriteTo.Csv, filename);
            // In test mode the CSV is written but not opened.
            if (!UtilityFunctions.IsInTestMode)
            {
                UtilityFunctions.OpenFile(filename);
            }
        }
    }

    /// <summary>
    ///low level utility method used by all to create a report document writer that can be used to write the report data
    /// based on the writeTo argument, the filePath is checked against null and taken into account while generating the writer
    /// </summary>
    /// <param name="writeTo"></param>
    /// <param name="filePath"></param>
    /// <param name="xpsFilePaths"></param>
    /// <param name="openPdf"></param>
    /// <returns></returns>
    public override IReportWriter CreateWriter(WriteTo writeTo, string filePath, IList<string> xpsFilePaths, bool openPdf)
    {
        if (writeTo == WriteTo.DocumentViewer)
        {
            // This writer fills ReportDocument directly; content width is the page width minus
            // both side margins.
            return new DocumentWriter(ReportDocument, PageSize.Width - LeftMargin - RightMargin);
        }
        else
        {
            return base.CreateWriter(writeTo, filePath, xpsFilePaths, openPdf);
        }
    }
    /// <summary>
    /// The default document writer, used to create the writer to populate the flow document etc. 
    /// </summary>
    /// <returns></returns>
    public override IReportWriter GetDocumentWriter()
    {
        // A viewer writer with no file path, targeting ReportDocument.
        return CreateWriter(WriteTo.DocumentViewer, null);
    }

    /// <summary>
    /// use the provided arguments to create the document. 
    /// </summary>
    /// <param name="writeTo"></param>
    /// <param name="filePath"></param>
    /// <returns></returns>
    private void CreateDocument(WriteTo writeTo, string filePath)
    {
        CreateDocument(writeTo, filePath, Collections<string>.EMPTY_LIST, true);
    }

    /// <summary>
    /// Create the document that can be provided to the viewer
    /// </summary>
    /// <param name="writeTo"></param>
    /// <param name="filePath"></param>
    /// <returns></returns>
    private void CreateDocument(WriteTo writeTo, string filePath, IList<string> filePaths, bool openPdf)
    {
        IReportWriter writer = CreateWriter(writeTo, filePath, filePaths, openPdf);
        // Accessors are chosen per destination, so the same document can expose different columns
        // in the viewer, PDF and CSV.
        WriteReport(GetColumnAccessors(writeTo), writer);
    }

    /// <summary>
    /// Appends rather than replaces, so each call adds another copy of the page. Inside the page
    /// the order is introduction, information, then warning.
    /// </summary>
    public void CreateNoteToContractorPage()
    {
        Table pageContainerTable = new Table();

        TableRow containerTableRow = new TableRow();

        // With a single star-sized column the factor has no effect; the column takes the full
        // width.
        pageContainerTable.Columns.Add(new TableColumn { Width = new GridLength(0.25, GridUnitType.Star) });

        // Ensures the row group exists, since the rows below are added to it by index 0.
        if (pageContainerTable.RowGroups.Count == 0)
        {
            pageContainerTable.RowGroups.Add(new TableRowGroup());
        }

        // Margins of 10 on each side inset the whole page from the document edges.
        pageContainerTable.Margin = new Thickness(10, 0, 10, 0);

        // cell 1
        containerTableRow = new TableRow();
        containerTableRow.Cells.Add(GetDataCell(CreateDataForIntroduction()));
        pageContainerTable.RowGroups[0].Rows.Add(containerTableRow);

        // cell 2
        containerTableRow = new TableRow();
        containerTableRow.Cells.Add(GetDataCell(CreateDataForInstruction()));
        pageContainerTable.RowGroups[0].Rows.Add(containerTableRow);

        // cell 3
        containerTableRow = new TableRow();
        containerTableRow.Cells.Add(GetDataCell(CreateDataForWarning()));
        pageContainerTable.RowGroups[0].Rows.Add(containerTableRow);

        // Added at the end of the flow document's blocks, after anything already written.
        ReportDocument.GetBlockCollection().Add(pageContainerTable);
    }

    private Table CreateDataForIntroduction()
    {
        return AddRows(GetReportData(ReportDataType.Introduction));
    }

    private Table CreateDataForInstruction()
    {
        return AddRows(GetReportData(ReportDataType.Information));
    }

    private Table CreateDataForWarning()
    {
        return AddRows(GetReportData(ReportDataType.Warning));
    }

    /// <summary>
    /// Produces one row with one styled cell per DataRow; an empty DataTable gives a container with
    /// no rows.
    /// </summary>
    private Table AddRows(DataTable dataTable)
    {
        Table dataContainer = new Table();
        dataContainer.RowGroups.Add(new TableRowGroup());

        dataContainer.Columns.Add(new TableColumn { Width = new GridLength(0.25, GridUnitType.Star) });
        foreach (DataRow dataRow in dataTable.Rows)
        {
            TableRow containerTableRow = new TableRow();

            // The columns were created without a type, so the flags are stored as the strings
            // "True"/"False" and Convert.ToBoolean parses them back. For example, the warning row
            // ("False","True") gives a 13-point bold cell.
            Style cellStyle = GetCellTextStyle(Convert.ToBoolean(dataRow["IsHeading"]), Convert.ToBoolean(dataRow["IsBold"]));

            // The text becomes a block through ReportDocument.CreateDataBlock before it is wrapped
            // in the cell.
            containerTableRow.Cells.Add(GetDataCell(ReportDocument.CreateDataBlock(dataRow["Content"].ToString()), cellStyle));

            dataContainer.RowGroups[0].Rows.Add(containerTableRow);
        }
        return dataContainer;
    }

    /// <summary>
    /// Builds the texts for one section in the report culture. The column order Content, IsHeading,
    /// IsBold must match the positional values passed to Rows.Add.
    /// </summary>
    private DataTable GetReportData(ReportDataType reportDataType)
    {
        DataTable dataTable = new DataTable();
        dataTable.Columns.Add("Content");
        dataTable.Columns.Add("IsHeading");
        dataTable.Columns.Add("IsBold");
        switch (reportDataType)
        {
            case ReportDataType.Introduction:
                {
                    // Introduction: a bold heading followed by a plain paragraph, both formatted
                    // with the current system name.
                    dataTable.Rows.Add(VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorIntroductionMessage,
                        ReportUtilities.ReportCultureInfo, DomainObjectUtilities.CurrentSystemName), true, true);
                    dataTable.Rows.Add(VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorIntroductionMessagePartTwo, ReportUtilities.ReportCultureInfo, DomainObjectUtilities.CurrentSystemName), false, false);
                }
                break;
            case ReportDataType.Information:
                {
                    // Information: a bold heading followed by four plain lines.
                    dataTable.Rows.Add(VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorInformationHeading, ReportUtilities.ReportCultureInfo), true, true);
                    dataTable.Rows.Add(VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorInformationLineOne, ReportUtilities.ReportCultureInfo), false, false);
                    dataTable.Rows.Add(VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorInformationLineTwo, ReportUtilities.ReportCultureInfo), false, false);
                    dataTable.Rows.Add(VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorInformationLineThird, ReportUtilities.ReportCultureInfo), false, false);
                    dataTable.Rows.Add(VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorInformationLineFourth, ReportUtilities.ReportCultureInfo), false, false);
                }
                break;
            case ReportDataType.Warning:
                // Warning: a single bold line that keeps body size because it is not a heading.
                dataTable.Rows.Add(VisualIdManager.GetManager().GetString(I18NStringKey.NoteToContractorWarningTable, ReportUtilities.ReportCultureInfo), false, true);
                break;
        }
        // A data type not handled above yields an empty table.
        return dataTable;
    }

    /// <summary>
    /// Wraps the block in a new cell and assigns the given style to it; protected so subclasses can
    /// build styled cells the same way.
    /// </summary>
    protected TableCell GetDataCell(Block reportData, Style cellStyle)
    {
        TableCell dynamicDataCell = new TableCell(reportData);
        dynamicDataCell.Style = cellStyle;
        return dynamicDataCell;
    }

    /// <summary>
    /// Unstyled overload used for the outer page cells, whose inner tables carry the styling.
    /// </summary>
    private TableCell GetDataCell(Block dataBlock)
    {
        return new TableCell(dataBlock);
    }

    /// <summary>
    /// The style targets TableCell so the text properties pass down to the cell's content. Headings
    /// get 15 points and other rows 13; all are Arial and justified, and bold is added only when
    /// requested.
    /// </summary>
    private Style GetCellTextStyle(bool isHeading, bool isBold)
    {
        Style textStyle = new Style(typeof(TableCell));

        if (isHeading)
        {
            textStyle.Setters.Add(new Setter { Property = TextElement.FontSizeProperty, Value = 15.0 });
        }
        else
        {
            textStyle.Setters.Add(new Setter { Property = TextElement.FontSizeProperty, Value = 13.0 });
        }
        textStyle.Setters.Add(new Setter { Property = TextElement.FontFamilyProperty, Value = new FontFamily("Arial") });
        textStyle.Setters.Add(new Setter { Property = TableCell.TextAlignmentProperty, Value = TextAlignment.Justify });

        if (isBold)
        {
            textStyle.Setters.Add(new Setter { Property = TextElement.FontWeightProperty, Value = FontWeights.Bold });
        }

        return textStyle;
    }
}
