/*
 * Resolves the log downloader factory and the log uploader from a Unity container on every call.
 * Container must be set before either Get method is used.
 */
using Unity;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload.Factory
{
    public class ProcessorLogsDownloaderFactoryProvider : Singleton<ProcessorLogsDownloaderFactoryProvider>
    {
        private ProcessorLogsDownloaderFactoryProvider()
        {
        }

        public IUnityContainer Container { private get; set; }

        public IProcessorLogsDownloaderFactory GetProcessorLogsDownloadFactory()
        {
            return Container.Resolve<IProcessorLogsDownloaderFactory>();
        }

        public IProcessorLogsUploader GetProcessorLogsUploader()
        {
            return Container.Resolve<IProcessorLogsUploader>();
        }
    }
}
