/*
 * Event data for device upload progress: the event args carry a list of UpdateDeviceArguments, one
 * per reported item. Each UpdateDeviceArguments is built in one of two shapes. The first holds
 * only a TransferProgressParameters with counts of what has been sent. The second holds an upload
 * status and type, a domain object id and ObjectType, and optionally a component number, a device
 * href with processor id, and a firmware update status. Fields a constructor does not take keep
 * their defaults, so a reader can tell the shapes apart by whether TransferProgressParameters or
 * DomainObjectId is null. TransferProgressParameters adds four sent counters and four fixed totals
 * into one overall completed-of-total pair.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public class UpdateDeviceUploadProgressEventArgs : EventArgs
    {
        /// <summary>
        /// The list is stored by reference, so handlers see the same list the sender built,
        /// including later changes to it.
        /// </summary>
        private List<UpdateDeviceArguments> uploadResults;
        public List<UpdateDeviceArguments> GetUploadResults
        {
            get { return uploadResults; }
        }

        public UpdateDeviceUploadProgressEventArgs(List<UpdateDeviceArguments> arguments)
        {
            uploadResults = arguments;
        }
    }

    public class UpdateDeviceArguments
    {
        private TransferProgressParameters transferProgressParameters;
        /// <summary>
        /// Readonly and set only by the seven-argument constructor; every other construction leaves
        /// it at the enum's default value.
        /// </summary>
        private readonly CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.FirmwareUpdateStatus firmwareUpdateStatus;
        private uint? domainObjectId;
        private ObjectType objectType;
        /// <summary>
        /// Null unless the five-argument constructor is given one; the chained constructors never
        /// pass it, so it is null whenever DeviceHref is set.
        /// </summary>
        private ushort? componentNumber;
        private CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadStatus uploadStatus;
        private CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadType uploadType;
        /// <summary>
        /// deviceHref stays null and processorId stays 0 unless one of the two longest constructors
        /// sets them.
        /// </summary>
        private readonly string deviceHref;
        private readonly uint processorId;

        public uint ProcessorId
        {
            get { return processorId; }
        }

        public string DeviceHref
        {
            get { return deviceHref; }
        }

        public ushort? ComponentNumber
        {
            get { return componentNumber; }
        }

        public uint? DomainObjectId
        {
            get { return domainObjectId; }
        }

        public ObjectType ObjectType
        {
            get { return objectType; }
        }

        public CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadStatus UploadStatus
        {
            get { return uploadStatus; }
        }

        public TransferProgressParameters TransferProgressParameters
        {
            get { return transferProgressParameters; }
        }

        public CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadType UploadType
        {
            get { return uploadType; }
        }

        public CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.FirmwareUpdateStatus FirmwareUpdateStatus
        {
            get { return firmwareUpdateStatus; }
        }

        /// <summary>
        /// Progress-only shape: DomainObjectId and ComponentNumber stay null, and the status enums
        /// and ObjectType keep their defaults.
        /// </summary>
        public UpdateDeviceArguments(TransferProgressParameters transferProgressParameters)
        {
            this.transferProgressParameters = transferProgressParameters;
        }

        /// <summary>
        /// Status shape: transferProgressParameters stays null; ComponentNumber is null unless
        /// passed.
        /// </summary>
        public UpdateDeviceArguments(CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadStatus uploadStatus, CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadType uploadType, uint domainObjectId, ObjectType objectType, ushort? componentNumber = null)
        {
            this.componentNumber = componentNumber;
            this.domainObjectId = domainObjectId;
            this.objectType = objectType;
            this.uploadStatus = uploadStatus;
            this.uploadType = uploadType;
        }

        public UpdateDeviceArguments(CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadStatus uploadStatus, CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadType uploadType, uint domainObjectId, ObjectType objectType, string deviceHref, uint processorId)
            : this(uploadStatus, uploadType, domainObjectId, objectType)
        {
            this.deviceHref = deviceHref;
            this.processorId = processorId;
        }

        /// <summary>
        /// Chains through the six- and five-argument constructors, then adds the firmware status.
        /// </summary>
        public UpdateDeviceArguments(CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadStatus uploadStatus, CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadType uploadType, uint domainObjectId, ObjectType objectType, string deviceHref, uint processorId, CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.FirmwareUpdateStatus firmwareUpdateStatus)
            : this(uploadStatus, uploadType, domainObjectId, objectType, deviceHref, processorId)
        {
            this.firmwareUpdateStatus = firmwareUpdateStatus;
        }
    }

    public class TransferProgressParameters
    {
        #region Properties

        /// <summary>
        /// Any holder of the instance can change the sent counters, which start at 0, while the
        /// four totals are fixed by the constructor.
        /// </summary>
        public uint NumberOfComponentsSent { get; set; }

        public uint TotalDeviceComponents { get; private set; }

        public uint NumberOfPresetsSent { get; set; }

        public uint TotalMaxPresets { get; private set; }
        public uint NumberOfFilterTableChunksSent { get; set; }
        public uint TotalMaxFilterTableChunks { get; private set; }

        public uint NumberOfLinksSent { get; set; }
        public uint TotalNumberOfLinks { get; private set; }

        //component weight
        public uint ComponentsCompleted => NumberOfComponentsSent + NumberOfPresetsSent + NumberOfFilterTableChunksSent + NumberOfLinksSent;

        /// <summary>
        /// Sum of the four fixed totals, paired with ComponentsCompleted. For example, totals 10,
        /// 20, 4 and 6 give 40; with 10 components and 5 presets sent, ComponentsCompleted is 15,
        /// so 15 of 40 are done. Each sent item counts equally, whatever its kind.
        /// </summary>
        public uint TotalComponents => TotalDeviceComponents + TotalMaxPresets + TotalMaxFilterTableChunks + TotalNumberOfLinks;

        #endregion

        public TransferProgressParameters(uint totalDeviceComponents, uint totalMaxPresets, uint totalMaxFilterTableChunks, uint totalNumberOfLinks)
        {
            TotalDeviceComponents = totalDeviceComponents;
            TotalMaxPresets = totalMaxPresets;
            TotalMaxFilterTableChunks = totalMaxFilterTableChunks;
            TotalNumberOfLinks = totalNumberOfLinks;
        }
    }
}
