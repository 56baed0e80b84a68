/*
 * Holds the settings a background report task reads: which task to run, the PDF output path,
 * whether to open the PDF, and a callback for generation errors. Every getter and setter takes the
 * same private lock, so each single read or write is atomic between the UI and worker threads.
 * Reading several properties in a row is not one atomic step, and another thread may change one of
 * them between reads.
 */
namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Encapsulates the necessary information needed for the task to be performed in the background while generating report
/// </summary>
internal class FlowDocumentThreadTaskInfo
{
    /// <summary>
    /// Gets or sets the task to be performed.
    /// </summary>
    /// <value>The task.</value>
    public FlowDocumentThreadTask TaskType
    {
        get 
        {
            lock (_lockObj)
            {
                return _taskType;
            }
        }
        set 
        {
            lock (_lockObj)
            {
                _taskType = value;
            }
        }
    }

    /// <summary>
    /// Holds the enum's default value until TaskType is set.
    /// </summary>
    FlowDocumentThreadTask _taskType;

    /// <summary>
    /// Gets or sets the PDF file path.
    /// </summary>
    /// <value>The PDF file path.</value>
    public string PdfFilePath
    {
        get 
        {
            lock (_lockObj)
            {
                return _pdfFilePath;
            }
        }
        set 
        {
            lock (_lockObj)
            {
                _pdfFilePath = value;
            }
        }
    }

    string _pdfFilePath;


    private readonly object _lockObj = new object();

    /// <summary>
    /// Defaults to true, so the PDF is opened unless a caller turns this off.
    /// </summary>
    private bool _openPdfFile = true;
    /// <summary>
    /// Gets or sets a value indicating whether to open pdf file or not.
    /// </summary>
    /// <value><c>true</c> if to open pdf file; otherwise, <c>false</c>.</value>
    public bool OpenPdfFile
    {
        get
        {
            lock (_lockObj)
            {
                return _openPdfFile;
            }
        }
        set
        {
            lock (_lockObj)
            {
                _openPdfFile = value;
            }
        }
    }

    /// <summary>
    /// Null until assigned, so the getter can return null and a caller must check before invoking
    /// it.
    /// </summary>
    private Action<string> _pdfGenerationErrorCallback = null;

    /// <summary>
    /// Gets or sets the callback function in case of any fault in PDF generation
    /// </summary>
    /// <value>error callback action</value>
    public Action<string> PdfGenerationErrorCallback
    {
        get
        {
            lock (_lockObj)
            {
                return _pdfGenerationErrorCallback;
            }
        }
        set
        {
            lock (_lockObj)
            {
                _pdfGenerationErrorCallback = value;
            }
        }
    }
}
