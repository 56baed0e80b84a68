/*
 * Holds the state of one spec sheet download as bindable values: a whole-number percentage, the
 * megabytes received so far and, when the size is known, the total megabytes. Each setter stores
 * its value and raises PropertyChanged with its own property name, so a bound view updates just
 * that field.
 */
using System.ComponentModel;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports;

[BelridorLogging]
public class SpecSheetDownloadProgress : INotifyPropertyChanged
{
    /// <summary>
    /// Block downloading progress percentage tracker.
    /// </summary>
    private int percentageDownloaded;
    /// <summary>
    /// When the file is large for downloading, it will show how much amount of data are downloaded.
    /// Note that this value should represent megabytes.
    /// </summary>
    private double mbDownloaded;

    /// <summary>
    /// [Optional] If the file download size is available, keep track of TotalDataToDownload.
    /// Like with percentageDownloaded this only gets used if the data size to download is available.
    /// </summary>
    /// <remarks>Note that this value should represent megabytes.</remarks>
    private double mbTotalDataToDownload;

    public int PercentageDownloaded
    {
        get => percentageDownloaded;
        set
        {
            // The value is stored and announced unconditionally, so assigning the same number
            // again still raises PropertyChanged.
            percentageDownloaded = value;
            OnPropertyChanged(nameof(PercentageDownloaded));
        }
    }

    public double MbDownloaded
    {
        get => mbDownloaded;
        set
        {
            mbDownloaded = value;
            OnPropertyChanged(nameof(MbDownloaded));
        }
    }

    public double MbTotalDataToDownload
    {
        get => mbTotalDataToDownload;
        set
        {
            mbTotalDataToDownload = value;
            OnPropertyChanged(nameof(MbTotalDataToDownload));
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        // The delegate is copied to a local before the null check, so a handler removed between
        // the check and the call cannot make the invocation hit null.
        var handler = PropertyChanged;
        handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
