/*
 * OnDownloadStarted still receives a list of partial failures, while OnDownloadFailed receives its
 * own failure list. Both are read-only lists of strings.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Factors the strategy for handling status steps during the firmware content download process.
    /// </summary>
    public interface IDownloadStatusWatcher
    {
        void OnDownloadRequested();
        void OnDownloadStarted(IReadOnlyList<string> partialFailures);
        void OnDownloadCompleted();
        void OnDownloadCancelled();
        void OnDownloadFailed(IReadOnlyList<string> failures);
    }
}
