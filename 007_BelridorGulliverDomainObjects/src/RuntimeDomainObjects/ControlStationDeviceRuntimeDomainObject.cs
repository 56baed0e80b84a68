/*
 * Tracks the live state of a control-station device: whether it answers the device-response
 * request and, for devices with a known class or a legacy model, its firmware revision status.
 * Server pushes arrive through Update, which routes the response state to its property and decodes
 * firmware payloads in UpdateFirmwareStatus, while RefreshDeviceState forces fresh reads of both.
 * Decoding caches the firmware info found for the reported device. AvailableQSDeviceFirmwareInfo
 * reads that cache for QS-linked devices in QSX, Quantum or MyRoom products, so the cache must be
 * written before the status is computed.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Diagnostics;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;
using System.Windows;
using System.IO;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using System.Threading;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{

    public class ControlStationDeviceRuntimeDomainObject : DomainDeviceBaseRuntimeDomainObject
    {
        #region Private Declarations

        /// <summary>
        /// Stays null for devices whose class is unknown and that are not legacy models; every use
        /// in this class checks for that.
        /// </summary>
        private readonly MonitorableRuntimeProperty<FirmwareRevStatus> firmwareRevStatus;
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseRecieved;
        /// <summary>
        /// Firmware info looked up for the device named in the last firmware status payload; null
        /// until one arrives.
        /// </summary>
        private DeviceFirmwareInfo availableDeviceFirmwareInfo;
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion

        #region Constructor

        internal ControlStationDeviceRuntimeDomainObject(IDomainObject domainObject)
            : base(domainObject)
        {
            // Fails fast on any other domain object, since later members cast DomainObject to
            // ControlStationDevice.
            Trace.Assert(domainObject is ControlStationDevice, stringManager.GetExceptionString(I18NStringKey.InvalidDomainObjectIs, "ControlStationDevice"));
            /*
             1. Device Response Requested is required while the user is doing the device replace operation of the device. 
             * During the replace operation of the control station device, User can choose a new firmware which is not yet saved in the client configuration.
             * To verify whether LCD with Versilla device is connected to system 
             * or not , Physical Device is send back message for Device Response Requested runtime parameter.
             * 2. It is separate parameter given from Firmware Rev Status as the Device Response Requested can be required 
             * for the devices which do not need Firmware Rev Status(Controller Interface Device etc.)
            */
            responseRecieved = new MonitorableRuntimeProperty<DeviceResponseStateEnum>("ResponseRecieved", RuntimePropertyNumberEnum.DEVICE_RESPONSE_STATE, this);

            ControlStationDevice device = (ControlStationDevice)DomainObject;
            // Only devices with a known class, or legacy models, get a firmware status property;
            // the response-state property above is created for every device.
            if (device.ModelInfo.ControlStationDeviceInfo.DeviceClassType != DeviceClass.Unknown ||
                device.ModelInfo.IsGRXLegacyDevice())
                firmwareRevStatus = new MonitorableRuntimeProperty<FirmwareRevStatus>("FirmwareRevStatus", ConfigurationPropertyNumberEnum.FirmwareRevStatus, this) { Tolerance = null };
        }
        #endregion

        #region Private Properties

        private bool IsDeviceOnQSLink
        {
            get
            {
                // True only when the device has a link to a communications master and that link's
                // type is QS or MyRoom-plus-QS.
                return ((ControlStationDevice)(DomainObject)).LinkToCommunicationsMasterDevice != null && ((ControlStationDevice)(DomainObject)).LinkToCommunicationsMasterDevice.LinkInfo.LinkType.IsQSOrMyRoomPlusQSLink();
            }
        }

        #endregion

        #region Public Properties

        public List<DeviceFirmwareInfo> AvailableQSDeviceFirmwareInfo
        {
            get
            {
                ControlStationDevice device = (ControlStationDevice)(DomainObject);
                // Outside QSX, Quantum and MyRoom products the list comes from the firmware map,
                // looked up by the model's family and product type and the device's hardware
                // revision; a device of unknown class falls through to null.
                if (GulliverConfiguration.Instance.ProductType != ProductType.QSX &&
                    !GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                {
                    // Let's do a lookup for the device, based on the circuit type info
                    var deviceInfo = device.ModelInfo.ControlStationDeviceInfo;
                    if (deviceInfo.DeviceClassType != DeviceClass.Unknown)
                    {
                        DeviceInfo info = new DeviceInfo(
                            deviceInfo.DeviceFamilyType,
                            deviceInfo.DeviceProductType,
                            device.HardwareRevision,
                            1);

                        return Singleton<DeviceFirmwareInfoMap>.Instance.GetQSDeviceFirmwareInfo(info);
                    }
                }
                else if (IsDeviceOnQSLink)
                {
                    List<DeviceFirmwareInfo> deviceFirmwareInfos = new List<DeviceFirmwareInfo>();

                    if (availableDeviceFirmwareInfo != null)
                        deviceFirmwareInfos.Add(availableDeviceFirmwareInfo);

                    return deviceFirmwareInfos;
                }

                // Reached for unknown-class devices in other products, and for devices not on a QS
                // link in QSX, Quantum or MyRoom products.
                return null;
            }
        }

        public FirmwareRevStatus FirmwareRevStatus
        {
            // Null when the device has no firmware status property.
            get { return firmwareRevStatus?.PropertyValue; }
        }

        [MonitorableRuntimeProperty("ResponseRecieved", true, true, RuntimePropertyNumberEnum.DEVICE_RESPONSE_STATE)]
        public DeviceResponseStateEnum ResponseRecieved
        {
            get { return responseRecieved.PropertyValue; }
        }
        #endregion

        #region Public Methods

        public override void Update(MonitorValue value)
        {
            // Run-time values: the response state goes to its own property and any other run-time
            // number is passed to the base class. Configuration values must be firmware status
            // payloads, and any other number throws.
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                if (((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber == (ushort)RuntimePropertyNumberEnum.DEVICE_RESPONSE_STATE)
                    responseRecieved.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                else
                    base.Update(value);
            }
            else
            {
                if (((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber == ((ushort)ConfigurationPropertyNumberEnum.FirmwareRevStatus))
                    UpdateFirmwareStatus((byte[])value.ParameterValue);
                else
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Maps a property number back to its registered name; a number this class does not own
        /// throws, and every configuration number throws when the firmware property was never
        /// created.
        /// </summary>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                if (propertyNumber == ((ushort)RuntimePropertyNumberEnum.DEVICE_RESPONSE_STATE))
                     return responseRecieved.PropertyName;
                
                throw new InvalidOperationException();
            }
            else
            {
                if(firmwareRevStatus == null)
                    throw new InvalidOperationException();

                if (propertyNumber == ((ushort)ConfigurationPropertyNumberEnum.FirmwareRevStatus))
                    return firmwareRevStatus.PropertyName;
                
                throw new InvalidOperationException();
            }
        }

        public void RefreshDeviceState(CancellationToken cancellationToken = default)
        {
            // Forces a read of the response state first, then of the firmware status unless
            // cancellation was requested between the two.
            responseRecieved.ForceGetPropertyValue(cancellationToken: cancellationToken);
            
            if(cancellationToken.IsCancellationRequested)
                return;

            RefreshDeviceFirmwareStatus(cancellationToken);
        }

        public void RefreshDeviceFirmwareStatus(CancellationToken cancellationToken)
        {
           // No-op for devices without a firmware status property.
           if(firmwareRevStatus == null)
                return;

            firmwareRevStatus.ForceGetPropertyValue(cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Decodes a payload in this fixed order: the available revision as three UInt16 values
        /// (major, minor, field), the running revision as three more, then one byte each for
        /// family, product, hardware revision and network number, 16 bytes in all. For example,
        /// leading values 2, 5 and 0 give an available revision of major 2, minor 5, field 0.
        /// </summary>
        private void UpdateFirmwareStatus(byte[] bytes)
        {
            DeviceInfo oOnlineDeviceInfo = null;
            DeviceFirmwareInfo presentDeviceFirmwareInfo = null;

            using (MemoryStream ms = new MemoryStream(bytes))
            {
                GulliverProtocolReader r = new GulliverProtocolReader(ms);

                UInt16 availableApplicationMajorRev = r.ReadUInt16();
                UInt16 availableApplicationMinorRev = r.ReadUInt16();
                UInt16 availableApplicationFieldRev = r.ReadUInt16();
                DeviceFirmwareRev availableDeviceFirmwareRev = new DeviceFirmwareRev(null, availableApplicationMajorRev, availableApplicationMinorRev, availableApplicationFieldRev);

                UInt16 runningApplicationMajorRev = r.ReadUInt16();
                UInt16 runningApplicationMinorRev = r.ReadUInt16();
                UInt16 runningApplicationFieldRev = r.ReadUInt16();
                DeviceFirmwareRev runningDeviceFirmwareRev = new DeviceFirmwareRev(null, runningApplicationMajorRev, runningApplicationMinorRev, runningApplicationFieldRev);

                DeviceFamily deviceFamilyType = (DeviceFamily)r.ReadByte();
                DeviceProduct deviceProductType = (DeviceProduct)r.ReadByte();
                byte deviceHardwareRevision = r.ReadByte();
                byte deviceNetworkNumber = r.ReadByte();

                oOnlineDeviceInfo = new DeviceInfo(deviceFamilyType, deviceProductType, deviceHardwareRevision, deviceNetworkNumber);

                 presentDeviceFirmwareInfo = new DeviceFirmwareInfo(availableDeviceFirmwareRev, runningDeviceFirmwareRev, oOnlineDeviceInfo, false);

            }

            FirmwareRevStatus replaceDeviceStatus;

            // The cache must be refreshed before AvailableQSDeviceFirmwareInfo is read below,
            // because on a QS link that property returns this cached entry.
            if (oOnlineDeviceInfo != null)
                availableDeviceFirmwareInfo = Singleton<DeviceFirmwareInfoMap>.Instance.GetDeviceFirmwareInfo(oOnlineDeviceInfo);            

            replaceDeviceStatus = FirmwareRevStatus.GetFirmwareRevStatusForGivenDevice(oOnlineDeviceInfo, presentDeviceFirmwareInfo, AvailableQSDeviceFirmwareInfo);

            // The status is still computed and the cache updated when the device has no firmware
            // property; only publishing the result is skipped.
            if (firmwareRevStatus == null)
                return;

            firmwareRevStatus.UpdateValueByServer(replaceDeviceStatus);
        }

        #endregion

    }
}
