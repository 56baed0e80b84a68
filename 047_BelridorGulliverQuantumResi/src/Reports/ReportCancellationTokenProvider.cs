/*
 * Holds two independent cancellation sources as one shared instance: one for report refresh and
 * one for saving to PDF. Callers read a token before starting work. A Request…Cancel call cancels
 * every token already handed out from that source, and a later Generate… call swaps in a fresh
 * source only if the old one was cancelled. Each change raises PropertyChanged for the matching
 * Cancelled property so bound views can update.
 */
using System.Threading;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <inheritdoc />
/// <summary>
/// ReportCancellationTokenProvider
/// </summary>
public sealed class ReportCancellationTokenProvider : Singleton<ReportCancellationTokenProvider>, INotifyPropertyChanged
{
    #region Constructor

    /// <summary>
    /// The constructor is private, so no outside code can create instances; both sources start
    /// uncancelled.
    /// </summary>
    private ReportCancellationTokenProvider()
    {
        cancellationTokenSource = new CancellationTokenSource();
        saveToPdfCancellationTokenSource = new CancellationTokenSource();
    }

    #endregion Constructor

    #region Members
    private CancellationTokenSource cancellationTokenSource;
    private CancellationTokenSource saveToPdfCancellationTokenSource;
    #endregion,

    #region Properties

    /// <summary>
    /// Returns the cancellation token.
    /// </summary>
    public CancellationToken Token
    {
        // A token read before a new source is generated keeps pointing at the old source, so it
        // stays cancelled.
        get { return cancellationTokenSource.Token; }
    }

    /// <summary>
    /// Returns the cancellation token for save to pdf task.
    /// </summary>
    public CancellationToken SaveToPdfToken
    {
        get { return saveToPdfCancellationTokenSource.Token; }
    }

    /// <summary>
    /// Is report refresh cancelled.
    /// </summary>
    public bool ReportsRefreshCancelled
    {
        get { return Token.IsCancellationRequested; }
    }

    /// <summary>
    /// Is report generation for save to pdf cancelled.
    /// </summary>
    public bool SaveToPdfCancelled
    {
        get { return SaveToPdfToken.IsCancellationRequested; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Generate new cancellation token.
    /// </summary>
    public void GenerateNewCancellationToken()
    {
        // Only a cancelled source is replaced, so calling this twice in a row keeps the same
        // token. The change notification is raised either way.
        if (cancellationTokenSource.IsCancellationRequested)
        {
            cancellationTokenSource = new CancellationTokenSource();
        }

        OnPropertyChanged("ReportsRefreshCancelled");
    }

    /// <summary>
    /// Generate new cancellation token for save to pdf task.
    /// </summary>
    public void GenerateNewSaveToPdfCancellationToken()
    {
        if (saveToPdfCancellationTokenSource.IsCancellationRequested)
        {
            saveToPdfCancellationTokenSource = new CancellationTokenSource();
        }

        OnPropertyChanged("SaveToPdfCancelled");
    }

    /// <summary>
    /// Request report refresh cancel
    /// </summary>
    public void RequestReportRefreshCancel()
    {
        // Passing true makes Cancel rethrow the first exception thrown by a registered callback at
        // once, so the remaining callbacks do not run.
        cancellationTokenSource.Cancel(true);
        OnPropertyChanged("ReportsRefreshCancelled");
    }

    /// <summary>
    /// Request report save to pdf cancel
    /// </summary>
    public void RequestSaveToPdfCancel()
    {
        saveToPdfCancellationTokenSource.Cancel(true);
        OnPropertyChanged("SaveToPdfCancelled");
    }
    #endregion Methods

    #region Property change event

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion Property change event
}
