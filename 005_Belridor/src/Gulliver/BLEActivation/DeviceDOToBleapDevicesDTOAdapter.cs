/*
 * Sends devices as the "/device" message and writes the tool's results back onto them. Going out,
 * each device the filter keeps gets the next sort order, starting at 0, plus links to its area and
 * zone. Coming back, each reported device is found through BLEAPGeneratorHelper by href and gets
 * its serial number, serial state and hardware revision. Devices that change are added to
 * RecentlyActivatedDevices. A failure, or an active device left with hardware revision 0, adds a
 * record to ActivatableObjectAnalyticsData. An "already activated" rejection is sent to
 * SwapDevice.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CcxActivation;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.BLEActivation
{
    [BelridorLogging]
    public class DeviceDOToBleapDevicesDTOAdapter : DOToDTOAdapterBase
    {
        public DeviceDOToBleapDevicesDTOAdapter() : base(MessageBodyType.MultipleDeviceDefinition, "/device")
        {
        }

        private static ILogger<DeviceDOToBleapDevicesDTOAdapter> Log => BelridorLogging<DeviceDOToBleapDevicesDTOAdapter>.Log;

        protected override IBleapObjectDTO GetBody(IEnumerable<IDomainObject> domainObjects)
        {
            // The sort order counts only devices that pass the filter. For example, three kept
            // devices get 0, 1 and 2.
            int sortOrder = 0;
            List<BleapDevice> deviceList = new List<BleapDevice>();

            foreach (var dl in BleapExportFilter.GetFilteredDomainObjects(domainObjects))
            {
                deviceList.Add(GetBleapDeviceDTO(dl, sortOrder));
                sortOrder = sortOrder + 1;
            }

            BleapDeviceCollection deviceCollection = new BleapDeviceCollection { Devices = deviceList };
            // Returns null when the filter keeps nothing, so no device message is sent.
            if (!deviceCollection.Devices.Any())
            {
                return null;
            }

            return deviceCollection;
        }

        public override void UpdateDomainObjectFromBleapResponse(BleapResponseDTO bleapResponse)
        {
            // The body must be a BleapDeviceCollection. Any other body type throws
            // InvalidCastException before any device is processed.
            BleapDeviceCollection deviceCollection = (BleapDeviceCollection)bleapResponse.Body;
            IBleapActivatableObject cachedDevice = null;
            uint serialNumber = 0;
            deviceCollection.Devices.ForEach((bleapDevice) =>
            {
                // These values are reset for every reported device, so one device's failure state
                // is never carried into the next.
                SerialNumberState? oldSerialNumberState = null;
                ActivatableObjectAnalyticsData activationDataForAnalytics = null;
                byte? hardwareRevision = null;
                uint? processorType = null;
                try
                {

                    // Cache hardware revision for later as the operation may fail
                    if (bleapDevice.DeviceClass != null)
                    {
                        processorType = bleapDevice.DeviceClass.U32;
                        // The hardware revision is worked out from the processor class the tool
                        // reports. It stays null when the tool sent no DeviceClass.
                        hardwareRevision = BLEAPGeneratorHelper.GetDeviceHardwareRevision(processorType.Value);
                    }

                    serialNumber = bleapDevice.SerialNumber;
                    cachedDevice = BLEAPGeneratorHelper.GetCachedDevice(bleapDevice.href);
                    // If no cached device is found, this stays null. Later that stops any
                    // analytics record being made for this entry.
                    oldSerialNumberState = cachedDevice?.SerialNumberState;
                    // A serial number of 0 marks the device Inactive. Any other value marks it
                    // Active.
                    UpdateDevice(cachedDevice, serialNumber, serialNumber != 0 ? SerialNumberState.Verified : SerialNumberState.Unknown, hardwareRevision);
                }
                catch (PreValidationException preValidationException)
                {
                    activationDataForAnalytics = CreateActivationDataForAnalytics(cachedDevice, oldSerialNumberState, preValidationException.Message);
                    HandlePreValidationException(preValidationException, cachedDevice, serialNumber, hardwareRevision);
                }
                catch (Exception ex)
                {
                    activationDataForAnalytics = CreateActivationDataForAnalytics(cachedDevice, oldSerialNumberState, ex.Message);
                    Log.LogError(ex, "Error occurred while updating devices from imported BLE actication file - {ErrorMessage}", ex.Message);
                }

                // Analytics are recorded only for devices whose state before the update was read.
                // This check runs after success as well as after failure.
                if (cachedDevice != null && oldSerialNumberState.HasValue)
                {
                    // An active device with hardware revision 0 counts as an error even when no
                    // exception was thrown. If an error record already exists, the message is
                    // added to it instead of creating a second record.
                    if (cachedDevice.SerialNumberState == SerialNumberState.Verified && cachedDevice.HardwareRevision == 0)
                    {
                        Log.LogError("Hardware Revision is 0 for activated CCX device, Guid: {DeviceGuid}", cachedDevice.Guid);

                        if (activationDataForAnalytics == null)
                        {
                            activationDataForAnalytics = ActivatableObjectAnalyticsData.ForError(cachedDevice, oldSerialNumberState.Value, "BLE Activation: Hardware Revision is 0 for activated CCX device");
                        }
                        else
                        {
                            activationDataForAnalytics.AppendError("Hardware Revision is 0 for activated CCX device");
                        }
                    }

                    if (activationDataForAnalytics != null)
                    {
                        // Adds the device's state after the update, and the reported processor
                        // class, to the record before it is stored.
                        activationDataForAnalytics.UpdateAfterActivation(cachedDevice, processorType);
                        BLEAPGeneratorHelper.ActivatableObjectAnalyticsData.Add(activationDataForAnalytics);
                    }
                }
            });
        }

        private static ActivatableObjectAnalyticsData CreateActivationDataForAnalytics(IBleapActivatableObject cachedDevice, SerialNumberState? oldSerialNumberState, string error)
        {
            // Returns null when there is no device or no earlier state to compare against. In that
            // case the failure is only logged.
            if (cachedDevice == null || !oldSerialNumberState.HasValue)
            {
                return null;
            }

            return ActivatableObjectAnalyticsData.ForError(cachedDevice, oldSerialNumberState.Value, "BLE Activation: " + error);
        }

        public void HandlePreValidationException(PreValidationException ex, IBleapActivatableObject cachedDevice, uint serialNumber, byte? hardwareRevision)
        {
            // Only an ActivatedDeviceFound error on a known device tries a swap. If the swap does
            // not happen, that is logged as information. Every other rule error is logged as an
            // error.
            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SerialNumberUniqueForDeviceIdenticalPropertiesException && cachedDevice != null)
            {
                if (SwapDevice(cachedDevice, serialNumber, hardwareRevision) == false)
                {
                    Log.LogInformation(
                        "While updating devices from imported BLE actication file, could not set {SerialNumber} for device with guid - {DeviceGuid} as it is already in use.",
                        serialNumber, cachedDevice.Guid);
                }
            }
            else
            {
                Log.LogError(ex, "Error occurred while updating devices with guid - {DeviceGuid} from imported BLE actication file - {ErrorMessage}", cachedDevice?.Guid.ToString(), ex.Message);
            }
        }

        public override IEnumerable<IBleapDataValidator> GetDataValidators()
        {
            return new List<IBleapDataValidator>()
            {
                new BleapDevicesDataValidator(),
            };
        }

        /// <summary>
        /// Virtual so that a subclass can change the zone link. The cast to DomainDeviceBase throws
        /// for any other object type. The area link comes from the nearest ancestor area, and the
        /// zone link comes from BelridorParent.
        /// </summary>
        protected virtual BleapDevice GetBleapDeviceDTO(IDomainObject domainObject, int sortOrder)
        {
            DomainDeviceBase device = (DomainDeviceBase)domainObject;
            BleapDevice bleapDevice = new BleapDevice();
            bleapDevice.href = BLEAPGeneratorHelper.GetFormattedPath(device.Guid.ToString());
            bleapDevice.AssociatedArea = new BleapBelridorParentDTO();
            bleapDevice.AssociatedArea.href = BLEAPGeneratorHelper.GetFormattedPath((device.GetAncestorObject(ObjectType.Area) as IGloballyUniquelyIdentifiable).Guid.ToString());
            bleapDevice.SortOrder = sortOrder;
            bleapDevice.Name = device.PrepareDeviceNameForTransfer();
            bleapDevice.BLEAPinZone = new BleapBelridorParentDTO();
            bleapDevice.BLEAPinZone.href = BLEAPGeneratorHelper.GetFormattedPath((device.BelridorParent as IGloballyUniquelyIdentifiable).Guid.ToString());
            bleapDevice.DeviceClass = new DeviceClassInfo()
            {
                U32 = device.GetDeviceClassForProcessor()
            };

            bleapDevice.DeviceType = LeapDeviceTypeInfo.GetLeapDeviceType(device.ModelInfo.Id);
            bleapDevice.SerialNumber = device.SerialNumber;
            bleapDevice.ModelNumber = device.BelridorModelNumber;
            return bleapDevice;
        }

        private void UpdateDevice(IBleapActivatableObject device, uint serialNumber, SerialNumberState serialNumberState, byte? hardwareRevision)
        {
            // It's possible that operation of a sequence fails and calls in this method are made multiple times for the same device. Only update/add if required.
            if (device != null && ((IActivatableObject)device).SerialNumber != serialNumber)
            {
                device.SerialNumber = serialNumber;
                device.SerialNumberState = serialNumberState;

                // A null revision keeps the device's current HardwareRevision.
                if (hardwareRevision.HasValue)
                {
                    device.HardwareRevision = hardwareRevision.Value;
                }

                // This runs only when the serial number actually changes. Repeating a call with
                // the same serial does not add the device to the list a second time.
                BLEAPGeneratorHelper.RecentlyActivatedDevices.Add(device);
            }
        }

        /// <summary>
        /// Finds the device that currently holds the serial number. The swap goes ahead only if the
        /// cached device is listed in SwappedDevices. For example, if A holds 1234 as Active and B
        /// is swapped, A becomes 0 and Inactive, and B gets 1234 as Active. Returns false if no
        /// holder is found, if B is not listed, or if either update throws.
        /// </summary>
        private bool SwapDevice(IBleapActivatableObject cachedDevice, uint serialNumber, byte? hardwareRevision)
        {
            bool swapped = false;

            IBleapActivatableObject deviceAlreadyWithSerialNumber = BLEAPGeneratorHelper.GetDeviceWithSerialNumber(serialNumber);

            if (deviceAlreadyWithSerialNumber != null)
            {
                try
                {
                    // If a device swap has taken place, the device with active serial# will be found first, but we have to change its state to Inactive/None
                    // because only the data from cached device should be given to object to update, cached device is only updated once swap report is confirmed successfully received.
                    // When the device with the shared active serial# is found, if it is not swapped, it doesn't have cached device. Only then this method is called to find the cache of the device with same serial# and mark it inactive.
                    if (BLEAPGeneratorHelper.SwappedDevices.Contains(cachedDevice.Guid))
                    {
                        // The holder's state must be read before UpdateDevice clears it, because
                        // the cached device takes over that state.
                        SerialNumberState originalSerialNumState = deviceAlreadyWithSerialNumber.SerialNumberState;
                        UpdateDevice(deviceAlreadyWithSerialNumber, 0, SerialNumberState.Unknown, 1);
                        Log.LogInformation("While updating devices from imported BLE activation file, logical devices {OtherDeviceGuid} is swapped with {CachedDeviceGuid}", deviceAlreadyWithSerialNumber.Guid, cachedDevice.Guid);

                        // now update the cached device
                        UpdateDevice(cachedDevice, serialNumber, originalSerialNumState, hardwareRevision);
                        swapped = true;
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Could not set serial# to {SerialNumber} of device with guid {DeviceGuid} due to exception - {ErrorMessage}", serialNumber, cachedDevice.Guid.ToString(), ex.Message);
                    swapped = false;
                }
            }

            return swapped;
        }
    }
}
