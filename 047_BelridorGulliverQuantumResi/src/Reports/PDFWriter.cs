/*
 * Acts as the PDF report writer by collecting already rendered XPS page files and a destination
 * path. On Write it passes them to a converter that produces the PDF. The constructor prepares the
 * destination: it refuses a read-only existing file and deletes any other existing one. Write
 * resolves the converter from the service locator each time and falls back to the out-of-process
 * engine when none can be resolved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Accepts all the requests thats required to add a column and add a table instructions to a document writer.
/// </summary>
/// <seealso cref="Belridor.Gulliver.QuantumResi.Reports.IReportWriter" />
[BelridorLogging]
public class PDFWriter : IReportWriter
{
    /// <summary>
    /// Destination file name
    /// </summary>
    private string destinationFileName;

    /// <summary>
    /// A list of XPS file paths to be converted to PDF
    /// </summary>
    private IList<string> xpsFilePaths;

    /// <summary>
    /// A value indicating whether to open the PDF file after generating.
    /// </summary>
    private bool openPdf;

    /// <summary>
    /// Initializes a new instance of the <see cref="PDFWriter"/> class.
    /// </summary>
    /// <param name="filePaths">A list of XPS file paths to be converted to PDF.</param>
    /// <param name="pdfFilePath">The destination PDF file path.</param>
    /// <param name="openPdf">if set to <c>true</c> [open PDF when completed].</param>
    /// <exception cref="Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorException">The output file must not be read only.</exception>
    public PDFWriter(IList<string> filePaths, string pdfFilePath, bool openPdf)
    {
        // The destination is checked here at construction, so a read-only target fails before any
        // conversion work starts.
        this.destinationFileName = pdfFilePath;
        this.xpsFilePaths = filePaths;
        this.openPdf = openPdf;

        // If the file already exists check for its attributes
        if (File.Exists(this.destinationFileName))
        {
            // It shouldn't be read only
            if ((File.GetAttributes(this.destinationFileName) & FileAttributes.ReadOnly) > 0)
            {
                // A read-only existing file stops construction, and in that case nothing is
                // deleted.
                throw new BelridorException(I18NStringKey.OutputFileNotReadOnly);
            }
            // Since its just a report delete the file if already exists
            File.Delete(this.destinationFileName);
        }
    }

    /// <summary>
    /// Sets the page setup.
    /// </summary>
    /// <param name="accesors">The list of report column accessors.</param>
    public void AddColumns(IList<IReportColumnAccessor> accesors)
    {
        // Not implemented
    }

    /// <summary>
    /// Converts a Report Table to a XPS FlowDocument.
    /// </summary>
    /// <typeparam name="T">Object type in the Datalist. Supported types are ReportResidual, ReportDevice, ReportDimmer, ReportGeneric.</typeparam>
    /// <param name="dataList">List of objects of type T.</param>
    /// <param name="accesors">List of Column Accessors.</param>
    /// <param name="tableHeader">Table Header.</param>
    /// <param name="showDisclaimer">Show Disclaimer.</param>
    public void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, bool showDisclaimer)
    {
        // Not implemented
    }

    /// <summary>
    /// Converts a Report Table to a XPS FlowDocument.
    /// </summary>
    /// <typeparam name="T">Object type in the Datalist. Supported types are ReportResidual, ReportDevice, ReportDimmer, ReportGeneric.</typeparam>
    /// <param name="dataList">List of objects of type T.</param>
    /// <param name="accesors">List of Column Accessors.</param>
    /// <param name="tableHeader">Table Header.</param>
    /// <param name="cost">TotalCost.</param>
    /// <param name="showDisclaimer">Show Disclaimer.</param>
    public void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, TotalCost cost, bool showDisclaimer)
    {
        // Not implemented
    }

    /// <summary>
    /// Converts a Report Table to a XPS FlowDocument.
    /// </summary>
    /// <typeparam name="T">Object type in the Datalist. Supported types are ReportResidual, ReportDevice, ReportDimmer, ReportGeneric.</typeparam>
    /// <param name="dataList">List of objects of type T.</param>
    /// <param name="accesors">List of Column Accessors.</param>
    /// <param name="tableHeader">Table Header.</param>
    /// <param name="totalCostLeadTimeDataHelper">lead time and cost.</param>
    public void DrawTable<T>(IList<T> dataList, IList<IReportColumnAccessor> accesors, string tableHeader, TotalCostLeadTimeDataHelper totalCostLeadTimeDataHelper)
    {
        // Not implemented
    }

    /// <summary>
    /// Called after all the required information is added to the writer object.
    /// It's the final method that gets called, as all the formatting information are supplied and default values are set on properties.
    /// </summary>
    /// <returns>
    /// returns a object which can be used after document is generated to perform any action.
    /// This object can be a FlowDocument or a DOCX WordprocessingDocument or any combination of these.
    /// </returns>
    public object Write()
    {
        // The converter is resolved on every Write, so a registration made after this writer was
        // constructed is still picked up.
        var pdfEngine = ResolveConverter();
        // A list that already implements IReadOnlyList<string>, such as List<string>, is passed
        // through unchanged. Any other IList is copied with ToList.
        pdfEngine.Convert(this.xpsFilePaths as IReadOnlyList<string> ?? this.xpsFilePaths.ToList(), this.destinationFileName, this.openPdf);
        // Always returns null; the result of Write is the PDF file at the destination path.
        return null;
    }

    /// <summary>
    /// Resolves the <see cref="IXpsToPdfConverter"/> for the current runtime environment.
    /// Falls back to <see cref="OutOfProcessXpsToPdfConverter"/> when no in-process converter is registered in the container.
    /// </summary>
    private static IXpsToPdfConverter ResolveConverter()
    {
        // Any exception from the locator is treated as having no converter: it is logged as a
        // warning instead of being rethrown.
        try
        {
            return Singleton<ServiceLocator>.Instance.Get<IXpsToPdfConverter>();
        }
        catch (Exception ex)
        {
            Log.LogWarning(ex, "No IXpsToPdfConverter resolved from the container; falling back to out-of-process conversion.");
            // A new converter instance is created on each fallback. It holds no instance state,
            // only a static logger.
            return new OutOfProcessXpsToPdfConverter();
        }
    }

    /// <summary>
    /// Gets the type of the document writer.
    /// </summary>
    /// <returns>Type of the document writer.</returns>
    public WriteTo Type => WriteTo.Pdf;

    /// <summary>
    /// Appends the specified data to the PDF report.
    /// </summary>
    /// <param name="data">The data to append.</param>
    /// <param name="isInBeginning">
    /// If set to <c>true</c>, the data will be appended at the beginning of the generated PDF file.  
    /// If <c>false</c>, it will be appended at the end.
    /// </param>
    public void AppendData(string data, bool isInBeginning)
    {
        // Not implemented
    }

    /// <summary>
    /// Logger
    /// </summary>
    private static ILogger<PDFWriter> Log => BelridorLogging<PDFWriter>.Log;
}
