/*
 * Produces fixed-page reports. CreateReportDataAsync fetches rows on a BackgroundWorker; when the
 * load finishes, it passes them to the caller's callback together with a ReportType taken from the
 * first template's function type. The synchronous paths (viewer paginator, PDF, CSV) call
 * GetReportData, which runs the first template, lets subclasses adjust the table in PreProcess and
 * returns its rows. Every writer is built in the same order: column accessors for the destination
 * are fetched, registered through FillColumnDictionary, then handed to CreateWriter. CreateWriter
 * makes a FixedDocumentWriter for the viewer and uses the base class for other destinations.
 */
using System.Collections;
using System.ComponentModel;
using System.Data;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Fixed document based report creation
/// </summary>
[BelridorLogging]
public abstract class FixedReportDocumentBase : ReportDocumentBase
{
    /// <summary>
    /// Taken from the shared ReportCancellationTokenProvider each time CreateReportDataAsync starts
    /// a load.
    /// </summary>
    private CancellationToken cancellationToken;

    public FixedReportDocumentBase(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
        : base(printCoverPage, isPartOfReportPackage, reportTemplates)
    { }

    private static ILogger<FixedReportDocumentBase> Log => BelridorLogging<FixedReportDocumentBase>.Log;

    #region Public functions

    /// <summary>
    /// Runs on the worker thread. The argument array is positional and must match the order built
    /// in CreateReportDataAsync: callback, previous page count, total page count.
    /// </summary>
    private void worker_DoWork(object sender, DoWorkEventArgs e)
    {
        object[] arguments = (object[])e.Argument;

        Action<IList, ReportType> reportLoadedCallback = (Action<IList, ReportType>)arguments[0];

        try
        {
            int startingPageNumber = (int)arguments[1];
            int totalAvailablePageCount = (int)arguments[2];

            // A positive previous page count is kept as passed unless the page-number preference
            // is Application, in which case both counts are reset to zero.
            if (startingPageNumber > 0)  //if new configuration opens from scenerio where there's existing configuration printed
            {
                //We might need to refetch the existing page as there might be change to formatting of the existing page
                //At present, that would impact the floor plan page only, as it is the only report with variable page count per floor plan
                PreferenceEnumerations.PrintPageNumberUserOptions printPageNumberUserOptions =
                    (PreferenceEnumerations.PrintPageNumberUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("PrintPageNumbersUserOptions",
                                                                                                         "PrintPageNumbersOptions",
                                                                                                         InfoObjects.ReferenceInfo.PreferenceTypes.ApplicationPreference);

                if (printPageNumberUserOptions == PreferenceEnumerations.PrintPageNumberUserOptions.Application)
                {
                    startingPageNumber = 0;
                    totalAvailablePageCount = 0;
                }
            }
            else if (StartingPageNumber > 0)
            {
                //old configuration to trigger loading of new configuration scenario
                startingPageNumber = StartingPageNumber - 1;
                totalAvailablePageCount = StartingPageNumber - 1;
            }

            // Receives the counts as adjusted above. For example, with no previous count and
            // StartingPageNumber 5, both arguments become 4.
            IList reportData = FetchReportData(startingPageNumber, totalAvailablePageCount);

            // A two-element result (rows, callback) marks a finished load;
            // worker_RunWorkerCompleted tells it apart from the cancelled case by its length.
            object result = new object[] { reportData, reportLoadedCallback };

            e.Result = result;
        }
        catch (OperationCanceledException)
        {
            // On cancellation only the callback is returned, so the completion handler still calls
            // it, but with null data.
            object result = new object[] { reportLoadedCallback };

            e.Result = result;

            Log.LogInformation("Operation Canceled Exception Raised");
        }
        catch (Exception ex)
        {
            // On any other failure the callback gets an empty row list, so the section is built
            // empty and the load still ends.
            object result = new object[] { new ArrayList(), reportLoadedCallback };

            e.Result = result;

            Log.LogError(ex, "Report data load failed");
        }
    }

    /// <summary>
    /// Raised through the SynchronizationContext captured when RunWorkerAsync was called, so a load
    /// started from the UI thread delivers its callback there.
    /// </summary>
    private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        object[] result = (object[])e.Result;

        IList reportData = null;
        Action<IList, ReportType> reportLoadedCallback = null;

        // Length 2 means rows were fetched; length 1 is the cancelled case and leaves reportData
        // null.
        if (result.Count() == 2)
        {
            reportData = (IList)result[0];
            reportLoadedCallback = (Action<IList, ReportType>)result[1];
        }
        else
        {
            reportLoadedCallback = (Action<IList, ReportType>)result[0];
        }

        ReportType reportType = ReportType.None;
        // Only the first template decides the report type; both engraving function types map to
        // Engraving.
        switch (ReportTemplates[0].ReportFunction.FunctionType)
        {
            case ReportFunctionType.OneLineReport:
                reportType = ReportType.OneLine;
                break;
            case ReportFunctionType.Engraving:
            case ReportFunctionType.EngravingStandard:
                reportType = ReportType.Engraving;
                break;
            case ReportFunctionType.LoadWiringReport:
                reportType = ReportType.LoadWiring;
                break;
            case ReportFunctionType.RiserReport:
                reportType = ReportType.Riser;
                break;
            case ReportFunctionType.ControlIntent:
                reportType = ReportType.ControlIntent;
                break;
        }

        // Function types not listed above leave the type at None, and the callback is then never
        // called.
        if (reportType != ReportType.None)
        {
            reportLoadedCallback(reportData, reportType);
        }
    }

    internal override void CreateReportDataAsync(Action<IList, ReportType> reportDataGeneratedCallBack, int previousPageCount, int totalPageCount)
    {
        cancellationToken = Singleton<ReportCancellationTokenProvider>.Instance.Token;

        object[] arguments = new object[] { reportDataGeneratedCallBack, previousPageCount, totalPageCount };

        // A new worker is created per call, so each load runs on its own and reports through its
        // own callback.
        BackgroundWorker worker = new BackgroundWorker();
        worker.DoWork += new DoWorkEventHandler(worker_DoWork);
        worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);

        worker.RunWorkerAsync(arguments);
    }
    /// <summary>
    /// get the paginator which can be set to the DocumentViewer
    /// </summary>
    /// <returns></returns>
    public override Paginator GetReportPaginator()
    {
        // Builds a viewer writer from freshly fetched data. The cast relies on CreateWriter
        // returning a FixedDocumentWriter for the DocumentViewer destination, as the
        // implementation below does.
        return (GetDocumentWriter() as FixedDocumentWriter).DocumentPaginator as Paginator;
    }


    public override void PrintToPdf(IList<string> filePaths, string fileNamePDF, bool openPdf)
    {
        // Nothing is written when no path list is given or the PDF name is empty.
        if (filePaths != null && fileNamePDF != string.Empty)
        {
            CreateDocument(GetReportData(), WriteTo.Pdf, fileNamePDF, filePaths, openPdf);
        }
    }

    public override void Export(string defaultFileName)
    {
        // A null or empty name skips both the export and opening the file.
        string filename = UtilityFunctions.GetFileNameFromFileService(csvFilterString, defaultFileName, true, csvFileExtension);
        if (!string.IsNullOrEmpty(filename))
        {
            CreateDocument(GetReportData(), WriteTo.Csv, filename);
            // The written CSV is opened right after export.
            UtilityFunctions.OpenFile(filename);
        }
    }

    /// <summary>
    /// The 'as' cast yields null if the written result is not a FixedDocument.
    /// </summary>
    public override object CreateDocument()
    {
        //calls the protected function CreateDocument(reportData, writeTo, filePath) with the data from GetReportData()
        return CreateDocument(GetReportData(), WriteTo.DocumentViewer, null) as System.Windows.Documents.FixedDocument;
    }

    public override IReportWriter GetDocumentWriter()
    {
        // A viewer writer with no file paths. openPdf is passed as true, but the viewer branch of
        // CreateWriter does not use it.
        return GetDocumentWriter(GetReportData(), WriteTo.DocumentViewer, null, Collections<string>.EMPTY_LIST, true);
    }

    #endregion

    /// <summary>
    /// Does any preprocessing of the drawing report data. 
    /// </summary>
    /// <param name="reportData"></param>
    protected virtual void PreProcess(DataTable reportData)
    {
        //does nothing by default
    }

    /// <summary>
    /// Hook used by the background load. The default ignores both page counts and returns the same
    /// rows as GetReportData; overrides can make use of the counts.
    /// </summary>
    protected virtual IList FetchReportData(int previousPageCount, int totalPageCount)
    {
        return GetReportData();
    }

    protected virtual IList GetReportData()
    {
        // Only the first template is executed, and PreProcess sees the whole table before rows are
        // taken from it.
        DataTable reportData = ReportTemplates.FirstOrDefault().Execute();

        PreProcess(reportData);

        // Select() with no filter returns every row as a DataRow array, which satisfies IList for
        // the writers.
        return reportData.Select();
    }

    protected object CreateDocument(IList reportData, WriteTo writeTo, string filePath)
    {
        return CreateDocument(reportData, writeTo, filePath, Collections<string>.EMPTY_LIST, true);
    }

    /// <summary>
    /// Creates a document using the arguments, the reportData 
    /// </summary>
    /// <param name="reportData"></param>
    /// <param name="writeTo"></param>
    /// <param name="filePath"></param>
    /// <param name="filePaths"></param>
    /// <returns></returns>
    protected object CreateDocument(IList reportData, WriteTo writeTo, string filePath, IList<string> filePaths, bool openPdf)
    {
        IReportWriter writer = GetDocumentWriter(reportData, writeTo, filePath, filePaths, openPdf);
        // Column accessors are passed as null here. They have already been registered in
        // GetDocumentWriter, and the viewer writer receives them through its constructor.
        return WriteReport(null, writer);
    }

    /// <summary>
    /// Create a writer based on the arguments, that can be used to write the report data provided
    /// </summary>
    /// <param name="reportData">the document report data, could be IList, DataRow or any other format that the writer is capable of writing</param>
    /// <param name="writeTo"></param>
    /// <param name="filePath"></param>
    /// <param name="filePaths"></param>
    /// <returns></returns>
    protected IReportWriter GetDocumentWriter(IList reportData, WriteTo writeTo, string filePath, IList<string> filePaths, bool openPdf)
    {
        // Synchronous by default; only GetReportPaginator(IList, bool) can request an async
        // writer.
        return GetDocumentWriter(reportData, writeTo, filePath, filePaths, openPdf, false);
    }

    /// <summary>
    /// Create a writer based on the arguments, that can be used to write the report data provided
    /// </summary>
    /// <param name="reportData">the document report data, could be IList, DataRow or any other format that the writer is capable of writing</param>
    /// <param name="writeTo"></param>
    /// <param name="filePath"></param>
    /// <param name="filePaths"></param>
    /// <returns></returns>
    protected IReportWriter GetDocumentWriter(IList reportData, WriteTo writeTo, string filePath, IList<string> filePaths, bool openPdf, bool createWriterAsync)
    {
        // Accessors depend on the destination, so the viewer, PDF and CSV can expose different
        // columns. They are registered with FillColumnDictionary before the writer is created.
        IList<IReportColumnAccessor> columnAccessors = GetColumnAccessors(writeTo);
        FillColumnDictionary(columnAccessors);
        return CreateWriter(writeTo, reportData, columnAccessors, filePath, filePaths, openPdf, createWriterAsync);

    }
    /// <summary>
    /// creates the report paginator without generating the complete document first
    /// </summary>
    /// <param name="reportData"></param>
    /// <param name="createAsyncWriter"></param>
    /// <returns></returns>
    public override Paginator GetReportPaginator(IList reportData, bool createAsyncWriter)
    {
        // Uses data the caller already holds instead of fetching it, so it can be paired with the
        // rows delivered by the background load callback.
        return ((FixedDocumentWriter)GetDocumentWriter(reportData, WriteTo.DocumentViewer, null, Collections<string>.EMPTY_LIST, true, createAsyncWriter)).DocumentPaginator as Paginator;
    }

    protected virtual IReportWriter CreateWriter(WriteTo writeTo, IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, string filePath, IList<string> xpsFilePaths, bool openPdf)
    {
        // The synchronous variant; delegates with createAsyncWriter set to false.
        return CreateWriter(writeTo, dataRows, columnAccessors, filePath, xpsFilePaths, openPdf, false);
    }

    /// <summary>
    /// Created a writer that can be used to write report data, the data is passed in as populatePageCollection method
    /// </summary>
    /// <param name="writeTo"></param>
    /// <param name="dataRows"></param>
    /// <param name="columnAccessors"></param>
    /// <param name="filePath"></param>
    /// <param name="xpsFilePaths"></param>
    /// <returns></returns>
    protected virtual IReportWriter CreateWriter(WriteTo writeTo, IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, string filePath, IList<string> xpsFilePaths, bool openPdf, bool createAsyncWriter)
    {
        if (writeTo == WriteTo.DocumentViewer)
        {
            // Content width is the page width minus both side margins; for example, 816 wide with
            // 48 on each side gives 720. Only this branch uses the rows, the accessors and the
            // async flag.
            return new FixedDocumentWriter(this, dataRows, columnAccessors, PageSize.Width - LeftMargin - RightMargin, createAsyncWriter);
        }
        else
        {
            // PDF and CSV writers come from the base class and receive only the path(s) and the
            // open flag, not the rows or accessors.
            return base.CreateWriter(writeTo, filePath, xpsFilePaths, openPdf);
        }
    }
}
