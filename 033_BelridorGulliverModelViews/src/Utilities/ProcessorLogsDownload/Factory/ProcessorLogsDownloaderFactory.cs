/*
 * Maps a processor's communication client type to a new downloader built for that processor. Mqtt
 * and Leap each get their own downloader, and any other type returns null, which the download
 * manager counts as a failed download.
 */
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload.Factory
{
    public class ProcessorLogsDownloaderFactory : IProcessorLogsDownloaderFactory
    {
        public ProcessorLogsDownloaderBase GetProcessorLogsDownloader(ProcessorModelView processorModelView)
        {
            ProcessorLogsDownloaderBase? processorLogsDownloader = null;

            switch (processorModelView.CommunicationClientType)
            {
                case CommunicationClientType.MQTTCommunicationClient:
                    processorLogsDownloader = new MqttProcessorLogsDownloader(processorModelView);
                    break;

                case CommunicationClientType.LeapCommunicationClient:
                    processorLogsDownloader = new LeapProcessorLogsDownloader(processorModelView);
                    break;
            }

            return processorLogsDownloader;
        }
    }
}
