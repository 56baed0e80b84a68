/*
 * Collects support logs from a list of processors in parallel into a temporary folder, using one
 * downloader per processor. Before downloading, it runs discovery for activated DHCP processors
 * and waits until each MAC address has an IP or the timeout passes. It then corrects each
 * processor's IP before that processor's file path is built. Each processor is recorded in a
 * shared dictionary before its attempt and removed on success, so whatever remains afterwards is
 * written to a not-responding file and reported in a dialog. A version-code file is always
 * appended last, even for an empty list.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload.Factory;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Belridor.Gulliver.ModelViews.Utilities.ProcessorLogsDownload
{
    [BelridorLogging]
    public class ProcessorLogsDownloadManager : IDisposable
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private bool isDisposed;
        /// <summary>
        /// Longest wait, in milliseconds, for discovery to resolve every DHCP processor's address;
        /// 6000 ms is six seconds.
        /// </summary>
        const int DiscoveryWaitTimeout = 6000;
        const int AthenaVersionCodeForSupportFile = 0;
        const string SupportFilePathFormat = "{0}\\supportfile_{1}.tar.gz";
        const string ProcessorsNotResponding = "ProcessorsNotResponding.txt";
        const string ProcessorMetaDataFileName = "ProcessorMetaData.json";
        /// <summary>
        /// Set by the discovery callback once every MAC has an address, which releases the thread
        /// blocked in GetIPAddressForProcessorsOnDHCP.
        /// </summary>
        readonly AutoResetEvent discoveryWaitHandle = new AutoResetEvent(false);

        /// <summary>
        /// Maps each MAC address to its discovered IP, where a null value means that processor has
        /// not been found yet; it is rebuilt on each run and read by the parallel workers.
        /// </summary>
        ConcurrentDictionary<string, IPAddress> macAndIPAddressMapForDHCPEnabledProcs;

        //EventHandlers
        public event Action ProcessorLogsDownloadStarted;
        /// <summary>
        /// Raised from worker threads for each successful processor, carrying its support file
        /// path.
        /// </summary>
        public event Action<string> ProcessorLogsDownloadSuccess;
        /// <summary>
        /// Raised after every attempt, success or failure, so it fires once for each processor not
        /// skipped by cancellation.
        /// </summary>
        public event Action ProcessorLogsDownloadComplete;
        /// <summary>
        /// Raised with the metadata file path after the file is written.
        /// </summary>
        public event Action<string> MetaDataFileCreation;

        public void DownloadProcessorLogs(List<ProcessorModelView> processors, SupportFileTypes supportFileType, string tempLogFolder, CancellationToken cancellationToken = default)
        {
            ConcurrentDictionary<string, ProcessorModelView> processorCollection = new ConcurrentDictionary<string, ProcessorModelView>();
            // An empty list skips discovery, downloads and the metadata file, so only the
            // version-code file is written.
            if (processors.Count > 0)
            {
                ProcessorLogsDownloadStarted?.Invoke();

                GetIPAddressForProcessorsOnDHCP();

                Parallel.ForEach(processors, (processor) =>
                {
                    // The factory returns null for client types other than Mqtt and Leap; using
                    // skips Dispose on null, and the inner method treats a null downloader as a
                    // failure.
                    using (ProcessorLogsDownloaderBase processorLogsDownloader = Singleton<ProcessorLogsDownloaderFactoryProvider>.Instance.GetProcessorLogsDownloadFactory().GetProcessorLogsDownloader(processor))
                    {
                        try
                        {
                            // Cancellation is checked once per processor before it starts, and a
                            // download already in progress is not interrupted. A skipped processor
                            // never enters processorCollection, so it is not reported as not
                            // responding.
                            if (!cancellationToken.IsCancellationRequested)
                            {
                                DownloadProcessorLogs(supportFileType, tempLogFolder, processor, processorCollection, processorLogsDownloader);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Logging and swallowing here keeps one failing processor from ending
                            // the other parallel downloads. Because the processor was already
                            // added to processorCollection, it is still reported as not
                            // responding.
                            Log.LogError(ex, "Processor IP : {ProcessorIPAddress}", processor.IPAddress);
                        }
                    }
                });

                //Creating Processor Logs Meta Data File
                if (processors.Exists(p => p.CommunicationClientType == CommunicationClientType.MQTTCommunicationClient))
                {
                    string metaDataFileLocation = Path.Combine(tempLogFolder, ProcessorMetaDataFileName);
                    Log.LogInformation("Started creating Processor Logs Meta data file at location: {ProcessorLogsMetaDataFileLocation}", metaDataFileLocation);
                    Singleton<ProcessorLogsDetailManager>.Instance.CreateJsonFile(metaDataFileLocation);
                    MetaDataFileCreation?.Invoke(metaDataFileLocation);
                }
            }

            // Any entry left here is a processor whose download failed, threw, or had no
            // downloader.
            if (processorCollection.Any())
            {
                //If some processor logs were not downloaded
                CreateFileForNotRespondingProcs(processorCollection, tempLogFolder);
                // For example, 10 processors with 3 left in the collection give the dialog the
                // numbers 7 and 10.
                DisplayNotRespondingProcessorMessage(processors.Count, processorCollection.Count);
            }

            CreateAthenaVersionCodeFile(tempLogFolder);
        }

        private void DownloadProcessorLogs(SupportFileTypes supportFileType, string tempLogFolder, ProcessorModelView processor, ConcurrentDictionary<string, ProcessorModelView> processorCollection, ProcessorLogsDownloaderBase? processorLogsDownloader)
        {
            // Keyed by system id followed by processor id. Adding the entry before the attempt
            // means every failure path leaves the processor recorded.
            processorCollection.GetOrAdd(processor.SystemId.ToString() + "_" + processor.Id.ToString(), processor);
            // Must run before the path is built so the file name uses the discovered IP.
            UpdateProcessorIPAddress(processor);
            string supportFilePath = string.Format(SupportFilePathFormat, tempLogFolder, processor.IPAddress.ToString());

            // Only a true result from the downloader counts as success; a null downloader or a
            // false result keeps the entry.
            if (processorLogsDownloader != null && processorLogsDownloader.DownloadProcessorLogs(supportFileType, supportFilePath))
            {
                processorCollection.TryRemove(processor.SystemId.ToString() + "_" + processor.Id.ToString(), out _);
                ProcessorLogsDownloadSuccess?.Invoke(supportFilePath);
            }
            else
            {
                Log.LogError("Error in downloading the processor logs for Processor IP Address: {ProcessorIPAddress}, Processor ID: {ProcessorId}", processor.IPAddress, processor.Id);
            }
            ProcessorLogsDownloadComplete?.Invoke();
        }

        private void GetIPAddressForProcessorsOnDHCP()
        {
            // A new map on each run keeps addresses found in an earlier run from being applied.
            macAndIPAddressMapForDHCPEnabledProcs = new ConcurrentDictionary<string, IPAddress>();
            
            //Select all activated DHCP enabled processors
            ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.SelectMany(ps => ps.ProcessorModelViewCollection).Where(proc => proc.IsActivated && proc.DHCPEnabled)
                .ToList().ForEach(p => { macAndIPAddressMapForDHCPEnabledProcs.TryAdd(p.MacAddress, null); });

            // With no activated DHCP processors, the discovery wait is skipped entirely.
            if (macAndIPAddressMapForDHCPEnabledProcs.Any())
            {
                var processorDiscoverer = new ProcessorDiscoverer();
                processorDiscoverer.DeviceFound += ProcessorDiscoverer_DeviceFound;

                Log.LogInformation("Discovery started to update DHCP enabled processor's IP address");
                discoveryWaitHandle.Reset();
                processorDiscoverer.StartDiscovery();
                // Blocks the calling thread until the handler sets the event or 6000 ms pass. Any
                // MAC still unresolved keeps a null value, and its processor keeps its stored IP.
                discoveryWaitHandle.WaitOne(DiscoveryWaitTimeout);
                processorDiscoverer.StopDiscovery();

                // Detaches the handler from the discoverer before it is disposed.
                processorDiscoverer.DeviceFound -= ProcessorDiscoverer_DeviceFound;
                Log.LogInformation("Discovery finished to update DHCP enabled processor's IP address");

                processorDiscoverer.Dispose();
            }
        }

        /// <summary>
        /// Runs for each discovered device; event args of any other type are ignored.
        /// </summary>
        private void ProcessorDiscoverer_DeviceFound(object sender, EventArgs e)
        {
            if (e is DeviceDiscoveryEventArgs device)
            {
                string macAddress = device.TextRecords[TxtRecordFields.MACADDR];
                IPAddress ipAddress = IPAddress.Parse(device.TextRecords[TxtRecordFields.IPADDRESS]);

                // Only MACs already in the map are filled in. The dictionary's default string
                // comparer is case-sensitive, so the discovered text must match the stored MAC
                // exactly.
                if (ipAddress != null && macAndIPAddressMapForDHCPEnabledProcs.ContainsKey(macAddress))
                {
                    macAndIPAddressMapForDHCPEnabledProcs[macAddress] = ipAddress;
                    Log.LogInformation("Found IPAddress: {IPAddress} for macAddress: {MacAddress}", ipAddress, macAddress);
                }

                //Signal if we have got all the required IP Addresses
                if (!macAndIPAddressMapForDHCPEnabledProcs.Values.Any(ip => ip == null))
                {
                    discoveryWaitHandle.Set();
                    Log.LogInformation("Found IPAddress for all DHCP enabled processors");
                }
            }
        }

        /// <summary>
        /// Replaces the IP only when the processor uses DHCP, has a non-null discovered address,
        /// and that address differs from the current one; otherwise the stored IP is kept.
        /// </summary>
        private void UpdateProcessorIPAddress(ProcessorModelView processorModelView)
        {
            if (processorModelView.DHCPEnabled && macAndIPAddressMapForDHCPEnabledProcs.ContainsKey(processorModelView.MacAddress)
                && macAndIPAddressMapForDHCPEnabledProcs[processorModelView.MacAddress] != null
                && !processorModelView.IPAddress.Equals(macAndIPAddressMapForDHCPEnabledProcs[processorModelView.MacAddress]))
            {
                //Update the IP Address with the latest value
                processorModelView.IPAddress = macAndIPAddressMapForDHCPEnabledProcs[processorModelView.MacAddress];
            }
        }

        /// <summary>
        /// Builds a header line followed by one line per processor with its system id, processor id
        /// and IP; a null IP prints as empty.
        /// </summary>
        private string CreateMessageForNotRespondingProcs(ConcurrentDictionary<string, ProcessorModelView> processorCollection)
        {
            StringBuilder messageForNotRespondingProcs = new StringBuilder();
            messageForNotRespondingProcs.Append("Proc-Logs are not fetched for the below Processors:");
            foreach (var processorModelView in processorCollection)
            {
                messageForNotRespondingProcs.Append(Environment.NewLine);
                messageForNotRespondingProcs.Append("SystemID: " + processorModelView.Value.SystemId.ToString() + " ProcessorID: " + processorModelView.Value.Processor.Id.ToString() + " IPAddress: " + processorModelView.Value.IPAddress?.ToString());
            }
            return messageForNotRespondingProcs.ToString();
        }

        protected virtual void CreateFileForNotRespondingProcs(ConcurrentDictionary<string, ProcessorModelView> processorCollection, string tempLogFolder)
        {
            string messageForNotRespondingProcs = CreateMessageForNotRespondingProcs(processorCollection);
            // AppendAllText creates the file if it is missing and otherwise adds to it, so
            // repeated runs into the same folder accumulate entries.
            File.AppendAllText(Path.Combine(tempLogFolder, ProcessorsNotResponding), messageForNotRespondingProcs);
        }

        protected virtual void CreateAthenaVersionCodeFile(string tempLogFolder)
        {
            // Writes AthenaVersionCode.txt containing the fixed text AthenaVersionCode: 0,
            // appended rather than overwritten.
            File.AppendAllText(Path.Combine(tempLogFolder, Path.ChangeExtension("AthenaVersionCode", "txt")), $"AthenaVersionCode: {AthenaVersionCodeForSupportFile}");
        }

        public virtual void DisplayNotRespondingProcessorMessage(int totalProcessorCount, int notRespondingProcessorCount)
        {
            // Closes any current busy indicator before showing the dialog; a null instance is
            // skipped.
            BusyAnimationIndicator.GetCurrentInstance()?.Dispose();
            // Dispatcher.Invoke runs the dialog call on the UI thread and blocks the caller until
            // the delegate returns.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PROCLOGS_UPLOAD_COMPLETE, (totalProcessorCount - notRespondingProcessorCount), totalProcessorCount));
            });
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The isDisposed flag makes repeat calls do nothing; the wait handle and the map are
        /// released on the first call only.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                discoveryWaitHandle.Dispose();

                if (macAndIPAddressMapForDHCPEnabledProcs != null)
                {
                    macAndIPAddressMapForDHCPEnabledProcs.Clear();
                    macAndIPAddressMapForDHCPEnabledProcs = null;
                }

                this.isDisposed = true;
            }
        }
        #endregion
    }

    public class ProcessorLogsMetaData
    {
        /// <summary>
        /// Processor Serial Tracking Number
        /// </summary>
        public string TrackerCode { get; set; }

        /// <summary>
        /// Processor MAC Address
        /// </summary>
        public string MACAddress { get; set; }

        /// <summary>
        /// Processor Type
        /// </summary>
        public int Type { get; set; }
    }
}
