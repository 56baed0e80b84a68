/*
 * The last step of the engraving order wizard (written from its callers; the first commit lacks
 * it). StartProcessingEngravingOrder hands it the order's files, each .heo order file followed by
 * its BOM PDF copy; it uploads them one by one to the engraving-order FTP location of the settings
 * (GulliverConfiguration.EngravingOrderFTPServerLocation, through 029's BelridorFTPClient), showing
 * each upload's FTPCommunicationAndUploadStatus and percentage, and tells the wizard the outcome as
 * an EngravingOrderProcessStatus through WizardFinished: Sending while it runs, then Completed,
 * CommunicationFailed when the server cannot be reached, or UploadFailed when a file is refused.
 * CancelProcessingEngravingOrder stops the upload.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using FluentFTP;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi
{
    [BelridorLogging]
    public class EngravingOrderProcessingViewModel : ViewModelBase
    {
        /// <summary>
        /// Read timeout of each upload, in milliseconds.
        /// </summary>
        internal const int FTPUploadTimeoutTime = 60000;

        private static ILogger<EngravingOrderProcessingViewModel> Log => BelridorLogging<EngravingOrderProcessingViewModel>.Log;

        private CancellationTokenSource cancellationTokenSource;
        private FTPCommunicationAndUploadStatus uploadStatus = FTPCommunicationAndUploadStatus.Pending;
        private double uploadPercentage;
        private string currentFileName = string.Empty;

        public FTPCommunicationAndUploadStatus UploadStatus
        {
            get { return uploadStatus; }
            private set
            {
                uploadStatus = value;
                OnPropertyChanged(nameof(UploadStatus));
            }
        }

        public double UploadPercentage
        {
            get { return uploadPercentage; }
            private set
            {
                uploadPercentage = value;
                OnPropertyChanged(nameof(UploadPercentage));
            }
        }

        public string CurrentFileName
        {
            get { return currentFileName; }
            private set
            {
                currentFileName = value;
                OnPropertyChanged(nameof(CurrentFileName));
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnStartProcessingEngravingOrder, QuantumResiUICommunicationType.StartProcessingEngravingOrder,
                args => args.UIContext == QuantumResiUIContext.EngravingManagerWizard);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCancelProcessingEngravingOrder, QuantumResiUICommunicationType.CancelProcessingEngravingOrder,
                args => args.UIContext == QuantumResiUIContext.EngravingManagerWizard);
        }

        private async void OnStartProcessingEngravingOrder(UICommunicationEventArgs args)
        {
            List<string> filePaths = (args.Data as IEnumerable<string>)?.Where(path => !string.IsNullOrWhiteSpace(path)).ToList() ?? new List<string>();
            cancellationTokenSource?.Dispose();
            cancellationTokenSource = new CancellationTokenSource();
            CancellationToken token = cancellationTokenSource.Token;

            PublishProcessStatus(EngravingOrderProcessStatus.Sending);
            EngravingOrderProcessStatus result = await Task.Run(() => UploadOrderFiles(filePaths, GulliverConfiguration.Instance.EngravingOrderFTPServerLocation, token));
            if (!token.IsCancellationRequested)
            {
                PublishProcessStatus(result);
            }
        }

        private void OnCancelProcessingEngravingOrder(UICommunicationEventArgs args)
        {
            cancellationTokenSource?.Cancel();
        }

        private void PublishProcessStatus(EngravingOrderProcessStatus status)
        {
            UICommunicationEventArgs args = new(QuantumResiUIContext.EngravingManagerWizard, QuantumResiUICommunicationType.WizardFinished, status);
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Uploads every file into the folder of the server location (an ftp:// address; the host is
        /// the one the client connects to, its path the remote folder) and returns the outcome.
        /// </summary>
        internal EngravingOrderProcessStatus UploadOrderFiles(IList<string> filePaths, string serverLocation, CancellationToken token)
        {
            if (!Uri.TryCreate(serverLocation, UriKind.Absolute, out Uri serverUri))
            {
                Log.LogError("The engraving order FTP location {ServerLocation} is not an address", serverLocation);
                UploadStatus = FTPCommunicationAndUploadStatus.Failed;
                return EngravingOrderProcessStatus.CommunicationFailed;
            }

            BelridorFTPClient client;
            UploadStatus = FTPCommunicationAndUploadStatus.Pending;
            try
            {
                client = new BelridorFTPClient(serverUri.Host, FTPUploadTimeoutTime, token);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Connecting to the engraving order FTP server {Host} failed", serverUri.Host);
                UploadStatus = FTPCommunicationAndUploadStatus.Failed;
                return EngravingOrderProcessStatus.CommunicationFailed;
            }

            try
            {
                client.UploadPercentage += percentage => UploadPercentage = percentage;
                foreach (string filePath in filePaths)
                {
                    CurrentFileName = Path.GetFileName(filePath);
                    UploadPercentage = 0;
                    UploadStatus = FTPCommunicationAndUploadStatus.InProgress;
                    FtpStatus status = client.UploadFileAsync(filePath, serverUri.AbsolutePath.TrimEnd('/') + "/" + CurrentFileName).GetAwaiter().GetResult();
                    if (status == FtpStatus.Failed)
                    {
                        UploadStatus = FTPCommunicationAndUploadStatus.Failed;
                        return EngravingOrderProcessStatus.UploadFailed;
                    }
                }
                UploadStatus = FTPCommunicationAndUploadStatus.Complete;
                return EngravingOrderProcessStatus.Completed;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Uploading the engraving order {FileName} failed", CurrentFileName);
                UploadStatus = FTPCommunicationAndUploadStatus.Failed;
                return EngravingOrderProcessStatus.UploadFailed;
            }
            finally
            {
                client.Dispose();
            }
        }
    }
}
