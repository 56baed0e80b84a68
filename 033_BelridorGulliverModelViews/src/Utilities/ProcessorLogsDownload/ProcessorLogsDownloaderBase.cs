/*
 * Holds state shared by the local and remote downloaders: the target processor, the
 * isLogsGenerated flag their response handlers set, and a wait handle their event handlers signal.
 * A subclass sends its request, calls WaitHandler when the processor replies that work is in
 * progress, then reads isLogsGenerated. Subclasses dispose the wait handle in their own
 * Dispose(bool).
 */
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.LeapRequests;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload
{
    public abstract class ProcessorLogsDownloaderBase : IDisposable
    {
        protected const int SupportFileGenerationTimeout = /* 13 minutes */ 780000;
        protected bool isDisposed;
        protected bool isLogsGenerated;
        protected abstract CommunicationClientType CommunicationClientType { get; }
        public abstract bool DownloadProcessorLogs(SupportFileTypes supportFileType, string targetFilePath);
        public ProcessorModelView Processor { get; private set; }
        protected readonly ManualResetEvent responseWaitHandle = new ManualResetEvent(false);
        protected ProcessorLogsDownloaderBase(ProcessorModelView processor)
        {
            Processor = processor;
        }

        #region IDisposable
        protected virtual void WaitHandler()
        {
            // WaitOne takes the timeout in milliseconds. A timeout and a signal both return here,
            // and callers tell them apart only through isLogsGenerated.
            responseWaitHandle.WaitOne(SupportFileGenerationTimeout);
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) lets subclass overrides release the wait handle before finalization is
            // suppressed.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            
        }
        #endregion IDisposable
    }
}
