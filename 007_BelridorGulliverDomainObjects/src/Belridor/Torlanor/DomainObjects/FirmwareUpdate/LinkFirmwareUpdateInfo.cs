/*
 * Holds the firmware update state of one link on one processor: a first-in first-out queue of
 * update-device commands, per-file and per-device-class update info, a device-to-address map, and
 * counters of commands sent and finished. Callers add device firmware info and device classes,
 * enqueue command parameters, then repeatedly take the next command, which becomes the current
 * command and increments the sent count. The class takes no locks itself; the exposed
 * ReaderWriterLock is for callers that share an instance across threads. The returned dictionaries
 * are the live internal ones.
 */
using System;
using System.Text;
using System.Threading;
using System.Linq;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public class LinkFirmwareUpdateInfo
    {
        private Queue<UpdateDeviceCommandParameters> commandQueue;
        private Dictionary<string, QSFirmwareUpdateInfo> qsDeviceInfos;
        private Dictionary<DomainDeviceBase, uint?> qsDeviceToAddressOnLink;
        private Dictionary<DeviceInfo, QSDeviceClassFirmwareUpdateInfo> qsDeviceClassFirmwareUpdateInfos;

        public LinkFirmwareUpdateInfo(
            Link link,
            uint systemId,
            Processor processor,
            byte linkNumber)
        {
            this.Link = link;
            this.SystemId = systemId;
            this.Processor = processor;
            this.LinkNumber = linkNumber;

            this.commandQueue = new Queue<UpdateDeviceCommandParameters>();

            this.qsDeviceToAddressOnLink = new Dictionary<DomainDeviceBase, uint?>();
            this.qsDeviceClassFirmwareUpdateInfos = new Dictionary<DeviceInfo, QSDeviceClassFirmwareUpdateInfo>();
            this.qsDeviceInfos = new Dictionary<string, QSFirmwareUpdateInfo>();
            // MinValue marks that no progress update has been received for this link yet.
            this.LastUpdateRecievedTime = DateTime.MinValue;
            this.ReaderWriterLock = new ReaderWriterLock();
            this.LinkCommandsStatus = LinkCommandsStatus.NoCommandsSent;
        }

        public ReaderWriterLock ReaderWriterLock { get; private set; }
        
        public Link Link { get; private set; }

        public Processor Processor { get; private set; }

        public byte LinkNumber { get; private set; }

        public uint SystemId { get; private set; }

        /// <summary>
        /// Joins the raw system, processor and link names with backslashes, whereas LinkPath
        /// formats the system and link through RuntimeUtilities.GetDeviceName.
        /// </summary>
        public string CommunicationPathName => this.Processor.ProcessorSystemAssignedTo.Name + @"\" + this.Processor.DisplayName + @"\" + this.Link.Name;

        public string LinkPath
        {
            get
            {
                StringBuilder sbLinkPath = new StringBuilder();

                sbLinkPath.Append(RuntimeUtilities.GetDeviceName(this.Processor.ProcessorSystemAssignedTo, false));

                string processorName = this.Processor.DisplayName;
                sbLinkPath.Append(@"\" + processorName);

                sbLinkPath.Append(@"\" + RuntimeUtilities.GetDeviceName(this.Link, false));

                return sbLinkPath.ToString();
            }
        }

        /// <summary>
        /// Starts as NoCommandsSent and is set freely by callers.
        /// </summary>
        public LinkCommandsStatus LinkCommandsStatus { get; set; }

        public int UpdateDoneDeviceCount { get; internal set; }

        public UpdateDeviceCommandParameters CurrentCommandParameters { get; private set; }

        public DateTime LastUpdateRecievedTime { get; internal set; }

        /// <summary>
        /// Zero until the first non-null command has been taken from the queue.
        /// </summary>
        public int DeviceCountOfLastCommandSent
        {
            get 
            {
                if (this.CurrentCommandParameters != null)
                    return this.CurrentCommandParameters.DeviceCount;
                else
                    return 0;
            }
        }

        public int CommandCount
        {
            get 
            {
                if (this.commandQueue != null)
                    return this.commandQueue.Count;
                else
                    return 0;
            }
        }

        public int SentCommandsCount { get; private set; }

        /// <summary>
        /// Set by callers; nothing in this class increments it, and ResetCounts sets it back to
        /// zero.
        /// </summary>
        public float FinishedCommandsCount { get; internal set; }

        /// <summary>
        /// Returns the internal dictionary itself, so callers' changes alter this link's state.
        /// </summary>
        public Dictionary<string, QSFirmwareUpdateInfo> QSFirmwareUpdateInfos => this.qsDeviceInfos;

        public Dictionary<DomainDeviceBase, uint?> QSDeviceToLinkAddress => this.qsDeviceToAddressOnLink;

        /// <summary>
        /// Builds a new read-only list of the device classes added so far; later additions do not
        /// appear in a list already returned.
        /// </summary>
        public ReadOnlyCollection<DeviceInfo> DeviceInfos => this.qsDeviceClassFirmwareUpdateInfos.Keys.ToList().AsReadOnly();

        public void AddQSFirmwareUpdateInfo(DeviceFirmwareInfo qsDeviceFirmwareInfo, bool needToUpdate)
        {
            string osFileName = qsDeviceFirmwareInfo.OSFilenameOnProcessor;

            // A second call for the same OS file name is ignored, including its needToUpdate
            // value.
            if (!this.qsDeviceInfos.ContainsKey(osFileName))
            {
                this.qsDeviceInfos.Add(osFileName, new QSFirmwareUpdateInfo(qsDeviceFirmwareInfo, needToUpdate));
            }
        }

        public QSDeviceClassFirmwareUpdateInfo AddQSDeviceClassFirmwareUpdateInfo(DeviceFirmwareInfo qsDeviceFirmwareInfo)
        {
            DeviceInfo deviceInfo = qsDeviceFirmwareInfo.DeviceHardwareInformation;
            // Get-or-add keyed by DeviceInfo: the existing entry is returned, so callers keep
            // adding devices to one bitmap per device class.
            QSDeviceClassFirmwareUpdateInfo qsDeviceUpdateInfo = GetQSDeviceClassFirmwareUpdateInfo(deviceInfo);

            if (qsDeviceUpdateInfo == null)
            {
                qsDeviceUpdateInfo = new QSDeviceClassFirmwareUpdateInfo(qsDeviceFirmwareInfo);
                this.qsDeviceClassFirmwareUpdateInfos.Add(deviceInfo, qsDeviceUpdateInfo);
            }

            return qsDeviceUpdateInfo;
        }

        public QSFirmwareUpdateInfo GetQSFirmwareUpdateInfo(string firmwareFileName)
        {
            if (this.qsDeviceInfos.ContainsKey(firmwareFileName))
            {
                return this.qsDeviceInfos[firmwareFileName];
            }

            return null;
        }

        public QSDeviceClassFirmwareUpdateInfo GetQSDeviceClassFirmwareUpdateInfo(DeviceInfo deviceInfo)
        {
            if (this.qsDeviceClassFirmwareUpdateInfos.ContainsKey(deviceInfo))
            {
                return this.qsDeviceClassFirmwareUpdateInfos[deviceInfo];
            }

            return null;
        }

        public void AddUpdateFirmwareCommandToQueue(UpdateDeviceCommandParameters parameters)
        {
            this.commandQueue.Enqueue(parameters);
        }

        public UpdateDeviceCommandParameters GetNextCommandParameters()
        {
            if (this.commandQueue.Count != 0)
            {
                UpdateDeviceCommandParameters commandParameters = this.commandQueue.Dequeue();

                // A null entry is dequeued and returned but leaves CurrentCommandParameters and
                // SentCommandsCount unchanged; an empty queue also returns null.
                if (commandParameters != null)
                {
                    this.CurrentCommandParameters = commandParameters;
                    this.SentCommandsCount++;
                }

                return commandParameters;
            }

            return null;
        }

        /// <summary>
        /// Only the counters are cleared; queued commands, the current command and the info
        /// dictionaries are kept.
        /// </summary>
        internal void ResetCounts()
        {
            this.UpdateDoneDeviceCount = 0;
            this.SentCommandsCount = 0;
            this.FinishedCommandsCount = 0;
        }
    }
}
