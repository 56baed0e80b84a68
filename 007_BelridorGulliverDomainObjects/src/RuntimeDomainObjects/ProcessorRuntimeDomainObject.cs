/*
 * Holds the client-side runtime view of one processor. Server pushes arrive through Update, and
 * the Refresh methods pull values on demand. Firmware, safe-mode and ping results come from
 * explicit calls instead, which store plain fields and raise change notifications.
 * GetCompositeMonitorIdentifier builds combined monitors whose children come from each link's
 * runtime object, so the processor's totals are calculated from its links. Every write to the
 * processor's own response state goes through one locked helper.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Diagnostics;
using System.Threading;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Wraps a Processor domain object. Six values are monitorable properties whose property
    /// numbers are mapped both ways by Update and GetPropertyName, so a new monitorable value must
    /// be added to both switches and to the constructor.
    /// </summary>
    public class ProcessorRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty
    {

        /// <summary>
        /// The three response aggregates and the failure count are composite values: their
        /// server-side results are built from the monitors returned by
        /// GetCompositeMonitorIdentifier.
        /// </summary>
        private MonitorableRuntimeProperty<DeviceResponseStateEnum>  responseRecievedForAllConnectedDevices;
        private MonitorableRuntimeProperty<uint> numberOfDeviceFailure;
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseRecieved;
        /// <summary>
        /// These three fields are not monitorable; they change only through UpdateFirmwareRevStatus
        /// and UpdateProcessorSafeModeStatus.
        /// </summary>
        private FirmwareRevStatus firmwareRevStatus;
        private DeviceFirmwareInfo processorDeviceFirmwareInfo;
        private bool isProcessorInSafeMode;
        private MonitorableRuntimeProperty<DeviceDiagInfo> deviceDiagInfo;
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseReceivedForAllConnectedDevicesWithoutBallasts;
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseReceivedForAllConnectedBallasts;
        /// <summary>
        /// Serialises writes to responseRecieved, which can arrive from both server updates and
        /// firmware checks on different threads.
        /// </summary>
        private readonly object lockObject = new object();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        internal ProcessorRuntimeDomainObject(IDomainObject domainObject)
            : base(domainObject)
        {
            // Every other member casts DomainObject to Processor, so a wrong type is reported here
            // with a localised message before those casts can fail.
            Trace.Assert(domainObject is Processor, stringManager.GetString(I18NStringKey.InvalidTypeOfDomainObjectPassed, "Processor"));
            // Each property is created with its display name, its property number and this object
            // as owner; the number is what Update and GetPropertyName switch on.
            responseRecievedForAllConnectedDevices = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, RunTimeDoPropertyName.ResponseRecievedForAllConnectedDevices, RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, this);
            responseReceivedForAllConnectedDevicesWithoutBallasts = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, RunTimeDoPropertyName.ResponseReceivedForAllConnectedDevicesWithoutBallasts, RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts, this);
            responseReceivedForAllConnectedBallasts = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, RunTimeDoPropertyName.ResponseReceivedForAllConnectedBallasts, RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts, this);
            responseRecieved = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(RunTimeDoPropertyName.ResponseRecieved, RuntimePropertyNumberEnum.ResponseRecieved, this);
            deviceDiagInfo = new MonitorableRuntimeProperty<DeviceDiagInfo>(RunTimeDoPropertyName.DeviceDiagInfo, RuntimePropertyNumberEnum.DeviceDiagInfo, this);
            numberOfDeviceFailure = new MonitorableRuntimeProperty<uint>(false, RunTimeDoPropertyName.NumberOfDeviceFailure, RuntimePropertyNumberEnum.NumberOfDeviceFailure, this);
        }

        public DeviceResponseStateEnum ResponseRecievedForAllConnectedDevices
        {
            get { return responseRecievedForAllConnectedDevices.PropertyValue; }
        }

        public DeviceResponseStateEnum ResponseReceivedForAllConnectedDevicesWithoutBallasts
        {
            get { return responseReceivedForAllConnectedDevicesWithoutBallasts.PropertyValue; }
        }
        public DeviceResponseStateEnum ResponseReceivedForAllConnectedBallasts
        {
            get { return responseReceivedForAllConnectedBallasts.PropertyValue; }
        }
        [MonitorableRuntimeProperty(RunTimeDoPropertyName.NumberOfDeviceFailure, true, false, RuntimePropertyNumberEnum.NumberOfDeviceFailure)]
        public uint NumberOfDeviceFailure
        {
            get { return numberOfDeviceFailure.PropertyValue; }
        }

        public DeviceResponseStateEnum ResponseRecieved
        {
            get { return responseRecieved.PropertyValue; }
        }

        public FirmwareRevStatus FirmwareRevStatus
        {
            get { return firmwareRevStatus; }
        }

        public DeviceFirmwareInfo AvailableDeviceFirmwareInfo
        {
            get
            {
                // Comes from a shared singleton, so every processor sees the same available
                // firmware; it can be null, which UpdateFirmwareRevStatus handles.
                return Belridor.Gulliver.CoreInfrastructure.Singleton<DeviceFirmwareInfoMap>.Instance.AvailableProcessorFirmwareInfo;
            }
        }

        public DeviceFirmwareInfo ProcessorDeviceFirmwareInfo
        {
            get { return processorDeviceFirmwareInfo; }
        }

        public bool IsProcessorInSafeMode
        {
            get { return isProcessorInSafeMode; }
        }

        [MonitorableRuntimeProperty(RunTimeDoPropertyName.DeviceDiagInfo, true, true, RuntimePropertyNumberEnum.DeviceDiagInfo)]
        public DeviceDiagInfo DeviceDiagInfo
        {
            get { return deviceDiagInfo.PropertyValue; }
        }

        /// <summary>
        /// Routes a monitor value to its property by casting the identifier to
        /// WildcardMonitorIdentifier and reading its property number; any unlisted runtime number
        /// throws InvalidOperationException.
        /// </summary>
        public override void Update(MonitorValue value)
        {
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                RuntimePropertyNumberEnum runtimePropertyNumberEnum = (RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber;
                switch (runtimePropertyNumberEnum)
                {
                    case RuntimePropertyNumberEnum.ResponseRecieved:
                        // Goes through the locked helper rather than writing directly, because
                        // UpdateFirmwareRevStatus can write the same property concurrently.
                        UpdateResponseReceivedValue((DeviceResponseStateEnum)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.DeviceDiagInfo:
                        deviceDiagInfo.UpdateValueByServer((DeviceDiagInfo)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices:
                        responseRecievedForAllConnectedDevices.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts:
                        responseReceivedForAllConnectedDevicesWithoutBallasts.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts:
                        responseReceivedForAllConnectedBallasts.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        break;

                    case RuntimePropertyNumberEnum.NumberOfDeviceFailure:
                        // Convert.ToUInt32 accepts any numeric boxed type, for example an int 3
                        // becomes 3u, but a negative value throws OverflowException.
                        numberOfDeviceFailure.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                // No persistable properties are handled here, so every non-runtime value ends in
                // the exception below.
                ConfigurationPropertyNumberEnum persistablePropertyNumber =
                    (ConfigurationPropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber;
                switch (persistablePropertyNumber)
                {
                    default:
                        throw new InvalidOperationException();
                }
            }

        }

        /// <summary>
        /// Reverse of the Update mapping: returns the registered name for a runtime property
        /// number, and throws for persistable numbers or any unknown runtime number.
        /// </summary>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                RuntimePropertyNumberEnum runtimePropertyNumberEnum = (RuntimePropertyNumberEnum)propertyNumber;
                switch (runtimePropertyNumberEnum)
                {
                    case RuntimePropertyNumberEnum.ResponseRecieved:
                        return responseRecieved.PropertyName;
                    case RuntimePropertyNumberEnum.DeviceDiagInfo:
                        return deviceDiagInfo.PropertyName;
                    case RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices:
                        return responseRecievedForAllConnectedDevices.PropertyName;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts:
                        return responseReceivedForAllConnectedDevicesWithoutBallasts.PropertyName;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts:
                        return responseReceivedForAllConnectedBallasts.PropertyName;
                    case RuntimePropertyNumberEnum.NumberOfDeviceFailure:
                        return numberOfDeviceFailure.PropertyName;
                    default:
                        throw new InvalidOperationException();

                }

            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Sends a ping to this processor and reports true only when the result exists, did not
        /// fail and contains a response keyed by this processor's Id; a reply from another device
        /// or an empty response set gives false.
        /// </summary>
        public bool IsProcessorResponding(CancellationToken cancellationToken)
        {
            IDataTransferCommand dataTransferCommand = DataTransferCommand.CreatePingCommand(DomainObject as Processor, cancellationToken);
            // Checked before and after the blocking Execute, so cancellation raises
            // OperationCanceledException instead of returning false.
            cancellationToken.ThrowIfCancellationRequested();
            MessageResult messageResult = dataTransferCommand.Execute();
            cancellationToken.ThrowIfCancellationRequested();
            if (messageResult != null && !messageResult.Failed)
            {
                if (messageResult.Responses.ContainsKey(DomainObject.Id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the operating mode from the given info, which must not be null; unlike the
        /// firmware update, no change notification is raised.
        /// </summary>
        public void UpdateProcessorSafeModeStatus(DeviceFirmwareInfo deviceFirmwareInfo)
        {
            isProcessorInSafeMode = deviceFirmwareInfo.DeviceInfoForFirmwareUpdate.OperatingMode == ProcessorOperatingModes.SafeMode;
        }

        /// <summary>
        /// Stores the processor's reported firmware and derives its revision status; a null
        /// argument is treated as the processor not answering.
        /// </summary>
        public void UpdateFirmwareRevStatus(DeviceFirmwareInfo firmwareInfo)
        {
            if (firmwareInfo != null)
            {
                processorDeviceFirmwareInfo = firmwareInfo;
                // Publishes the hardware information on a static member of DeviceFirmwareInfoMap,
                // so the last processor updated wins for every reader.
                DeviceFirmwareInfoMap.ProcessorDeviceInfo = firmwareInfo.DeviceHardwareInformation;
                // Pairs installed and available revisions of OS and boot images plus the available
                // minimum and timing data; with no available firmware the available fields are
                // null and both times 0, so only the installed side is known.
                firmwareRevStatus = AvailableDeviceFirmwareInfo != null ? new FirmwareRevStatus(processorDeviceFirmwareInfo.DeviceOSInformation.RevString,
                                                                                                 AvailableDeviceFirmwareInfo.DeviceOSInformation.RevString,
                                                                                                 processorDeviceFirmwareInfo.DeviceBootInformation.RevString,
                                                                                                 AvailableDeviceFirmwareInfo.DeviceBootInformation.RevString,
                                                                                                 processorDeviceFirmwareInfo.DeviceOSInformation.RevStringForDisplay,
                                                                                                 AvailableDeviceFirmwareInfo.DeviceOSInformation.RevStringForDisplay,
                                                                                                 AvailableDeviceFirmwareInfo.DeviceOSInformation.MinimumRequiredRevString,
                                                                                                 AvailableDeviceFirmwareInfo.DeviceOSInformation.MinimumUpgradableRevString,
                                                                                                 AvailableDeviceFirmwareInfo.DeviceOSInformation.TimeRequiredToUpdateFirmware,
                                                                                                 AvailableDeviceFirmwareInfo.DeviceOSInformation.DeltaTimeForFirmwareUpdate) : new
                                                                                                                                                                               FirmwareRevStatus(
                                                                                                                                                                               processorDeviceFirmwareInfo.DeviceOSInformation.RevString,
                                                                                                                                                                               null,
                                                                                                                                                                               processorDeviceFirmwareInfo.DeviceBootInformation.RevString,
                                                                                                                                                                               null,
                                                                                                                                                                               processorDeviceFirmwareInfo.DeviceOSInformation.RevStringForDisplay,
                                                                                                                                                                               null,
                                                                                                                                                                               null,
                                                                                                                                                                               null, 0, 0);
                // Notify about the property change after the value updation.
                OnRuntimePropertyChanged(RunTimeDoPropertyName.FirmwareRevStatus);
                // Receiving firmware information proves the processor answered, so its response
                // state is set without a separate ping.
                UpdateResponseReceivedValue(DeviceResponseStateEnum.ResponseReceived);
            }
            else
            {
                // Clearing the status before notifying lets listeners see the missing firmware
                // together with the timed-out state set next.
                firmwareRevStatus = null;
                // Notify about the property change after the value updation.
                OnRuntimePropertyChanged(RunTimeDoPropertyName.FirmwareRevStatus);
                UpdateResponseReceivedValue(DeviceResponseStateEnum.ResponseTimedOut);
            }
        }

        /// <summary>
        /// Pulls current values from the server for the processor, all connected devices and the
        /// failure count, with no cancellation support.
        /// </summary>
        public void RefreshDeviceState()
        {
            //Use ForceGetPropertyValue to get the value from the server and update the client DO value
            responseRecieved.ForceGetPropertyValue();
            responseRecievedForAllConnectedDevices.ForceGetPropertyValue();
            numberOfDeviceFailure.ForceGetPropertyValue();
        }

        /// <summary>
        /// Same as RefreshDeviceState but for the non-ballast aggregate; cancellation is checked
        /// between calls, so a cancelled refresh can leave later values stale.
        /// </summary>
        public void RefreshDeviceStateWithoutBallasts(CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
                return;
            //Use ForceGetPropertyValue to get the value from the server and update the client DO value
            responseRecieved.ForceGetPropertyValue(cancellationToken);
            if (cancellationToken.IsCancellationRequested)
                return;
            responseReceivedForAllConnectedDevicesWithoutBallasts.ForceGetPropertyValue(cancellationToken);
            if (cancellationToken.IsCancellationRequested)
                return;
            numberOfDeviceFailure.ForceGetPropertyValue(cancellationToken);
        }

        /// <summary>
        /// Refreshes the processor's own response and the ballast aggregate; the failure count is
        /// left untouched.
        /// </summary>
        public void RefreshBallastState(CancellationToken cancellationToken)
        {
            //Use ForceGetPropertyValue to get the value from the server and update the client DO value
            responseRecieved.ForceGetPropertyValue(cancellationToken);
            if (cancellationToken.IsCancellationRequested)
                return;
            responseReceivedForAllConnectedBallasts.ForceGetPropertyValue(cancellationToken);
        }

        private void UpdateResponseReceivedValue(DeviceResponseStateEnum responseState)
        {
            //Update the ResponseRecieved value with lock as its getting called from different threads. 

            lock (lockObject)
            {
                responseRecieved.UpdateValueByServer(responseState);
            }
        }

        /// <summary>
        /// Builds the combined monitor for one of four aggregate property names, with each link
        /// contributing its own composite under the same name; any other name returns null.
        /// </summary>
        public CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
        {
            Processor processor = (Processor)DomainObject;
            CompositeMonitorIdentifier cmi = null;
            LeafMonitorIdentifier lmi = null;
            //Create the CompositeMonitorIdentifier based on the property

            switch (propertyName)
            {
                case RunTimeDoPropertyName.ResponseRecievedForAllConnectedDevices:
                    // DeviceStateForConnectedDevices over every link's composite for this property.
                    cmi = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, true, MonitorValueCalculatorType.DeviceStateForConnectedDevices);
                    AddLinkNodeChildCompositeMoniter(propertyName, cmi);
                    break;
                case RunTimeDoPropertyName.ResponseReceivedForAllConnectedDevicesWithoutBallasts:
                    cmi = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts, true, MonitorValueCalculatorType.DeviceStateForConnectedDevices);
                    AddLinkNodeChildCompositeMoniter(propertyName, cmi);
                    break;
                case RunTimeDoPropertyName.ResponseReceivedForAllConnectedBallasts:
                    // Ballasts use the DeviceStateForConnectedBallasts calculator.
                    cmi = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts, true, MonitorValueCalculatorType.DeviceStateForConnectedBallasts);
                    AddLinkNodeChildCompositeMoniter(propertyName, cmi);
                    break;
                case RunTimeDoPropertyName.NumberOfDeviceFailure:
                    // Failure count is a Sum whose children are the processor's own response leaf
                    // plus one composite per link.
                    cmi = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.NumberOfDeviceFailure, true, MonitorValueCalculatorType.DeviceFailure);
                    // The leaf is typed as Panel and watches the processor's ResponseRecieved
                    // property by its Id.
                    lmi = new LeafMonitorIdentifier(processor.Id, ObjectType.Panel, (ushort)RuntimePropertyNumberEnum.ResponseRecieved, true);
                    cmi.AddChild(lmi);
                    // Each link's runtime object must be a LinkRuntimeDomainObject, or the cast
                    // throws InvalidCastException.
                    foreach (LinkNode linkNode in processor.GetLinkNodes())
                    {
                        cmi.AddChild(((LinkRuntimeDomainObject)linkNode.LinkAssignedTo.RuntimeDomainObject).GetCompositeMonitorIdentifier(propertyName));
                    }
                    break;
            }
            return cmi;
        }

        /// <summary>
        /// Adds one child per link node; a processor with no links yields a composite with no
        /// children.
        /// </summary>
        private void AddLinkNodeChildCompositeMoniter(string propertyName, CompositeMonitorIdentifier cmi)
        {
            //Get devices connected to all the processor links.
            foreach (LinkNode linkNode in ((Processor)DomainObject).GetLinkNodes())
            {
                cmi.AddChild(((LinkRuntimeDomainObject)linkNode.LinkAssignedTo.RuntimeDomainObject).GetCompositeMonitorIdentifier(propertyName));
            }
        }
    }
}
