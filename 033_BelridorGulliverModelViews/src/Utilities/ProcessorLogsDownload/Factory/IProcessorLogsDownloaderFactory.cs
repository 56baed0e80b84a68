namespace Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload.Factory
{
    /// <summary>
    /// Factory interface for creating instances of <see cref="ProcessorLogsDownloaderBase" />.
    /// </summary>
    public interface IProcessorLogsDownloaderFactory
    {
        /// <summary>
        /// Gets the processor logs downloader.
        /// </summary>
        /// <param name="processorModelView">The processor model view.</param>
        /// <returns>ProcessorLogsDownloaderBase.</returns>
        ProcessorLogsDownloaderBase GetProcessorLogsDownloader(ProcessorModelView processorModelView);
    }
}
