/*
 * Static helpers that answer questions about enclosures, devices and sensors in the equipment
 * locations view. Two of them share one precedence rule: if any device in scope has a
 * device-sensor association, only associations are searched; otherwise only the devices' wireless
 * sensor connections are. The wireless compatibility check also shows a localized error dialog
 * when it fails, so callers get both the dialog and a false result. UpdateVisibleTabs walks from a
 * placeholder up to its enclosure device and refreshes that enclosure's accessors only for one
 * product and device combination. IsEnclosureVisibleOnEquipmentLocations filters the enclosures
 * the view lists. The class holds no state.
 */
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Common
{
    internal static class EquipmentLocationsUtility
    {
        /// <summary>
        /// Expression-bodied, so the service locator is asked again on every read; nothing is
        /// cached.
        /// </summary>
        private static IMessageDialogService MessageDialogService => Singleton<ServiceLocator>.Instance.GetMessageDialogService();
        /// <summary>
        /// Returns true when some device in the enclosure offers a sensor type whose flags share at
        /// least one bit with sensorTypes. For example, if the requested flags and every
        /// candidate's flags share no bits, each AND gives 0, no match is found, the error dialog
        /// appears and false is returned.
        /// </summary>
        internal static bool IsWirelessSensorTypeIsCompatibleWithDevice(SensorTypes sensorTypes,
                                                                        EnclosureModelView SelectedEnclosureModelView)
        {
            bool isSensorCompatibleWithDevice = true;
            // The choice of source is made for the whole enclosure, not per device. A single
            // device with one association makes every device's sensor connections irrelevant, even
            // on devices that have no associations.
            if (SelectedEnclosureModelView.DeviceModelViewCollection.Any(device => device.DeviceSensorAssociationModelViewCollection.Count != 0))
            {
                isSensorCompatibleWithDevice = SelectedEnclosureModelView.DeviceModelViewCollection
                                                                         .SelectMany(deviceModelView => deviceModelView.DeviceSensorAssociationModelViewCollection)
                                                                         .FirstOrDefault(deviceSAMV => (deviceSAMV.DeviceSensorAssociationInfo.SensorTypes & sensorTypes) > 0) !=
                                               null;
            }
            else
            {
                // Only connections whose own type is wireless count, so a wired connection with
                // overlapping flags never makes the sensor compatible.
                isSensorCompatibleWithDevice = SelectedEnclosureModelView.DeviceModelViewCollection
                                                                         .SelectMany(deviceModelView => deviceModelView.SensorConnectionModelViewCollection)
                                                                         .FirstOrDefault(sc => sc.SensorConnectionDetailInfo.SensorTypes.IsWireless() &&
                                                                                               (sc.SensorConnectionDetailInfo.SensorTypes & sensorTypes) > 0) !=
                                               null;
            }

            // The error is shown here, so callers only need to act on the returned false.
            if (!isSensorCompatibleWithDevice)
            {
                string message = BelridorI18NReader.GetReader()
                                                 .GetInstance()
                                                 .GetString((I18NStringKey)StringKeys.EQUIPMENT_LOCATION_LINK_DOES_NOT_SUPPORT_WIRELESS_SENSOR_ERROR_MESSAGE);
                MessageDialogService.ShowError(message);
            }

            return isSensorCompatibleWithDevice;
        }
        /// <summary>
        /// Update Visible Tabs for Limit Container 
        /// </summary>
        /// <param name="wiredDevicePlaceholder"></param>
        internal static void UpdateVisibleTabs(WiredDevicePlaceholder wiredDevicePlaceholder)
        {
            // The parent device comes from the sensor connection when there is one, otherwise from
            // the association. A null placeholder, or a parent that is not an
            // EnclosureDeviceModelView, leaves it null and nothing is refreshed.
            EnclosureDeviceModelView? deviceModelView = null;
            if (wiredDevicePlaceholder != null)
            {
                if (wiredDevicePlaceholder.SensorConnectionModelViewBase != null)
                {
                    deviceModelView = wiredDevicePlaceholder.SensorConnectionModelViewBase.ParentModelView as EnclosureDeviceModelView;
                }
                else if (wiredDevicePlaceholder.DeviceSensorAssociationModelView != null)
                {
                    deviceModelView = wiredDevicePlaceholder.DeviceSensorAssociationModelView.ParentModelView as EnclosureDeviceModelView;
                }
            }

            // Every condition must hold: that product type, a device on a standalone link, a QSIO
            // device and a known enclosure. In all other cases the call does nothing.
            if (GulliverConfiguration.Instance.ProductType == Infrastructure.Configuration.ProductType.QuantumTotalHomePro &&
                deviceModelView != null &&
                deviceModelView.IsDeviceAssignedOnStandaloneLink &&
                deviceModelView.ModelInfo.IsQSIODevice() &&
                deviceModelView.EnclosureModelView != null)
            {
                deviceModelView.EnclosureModelView.UpdateAccessors();
            }
        }
        //Check Zone Assignment belongs to Device
        internal static bool CheckIfZoneAssgnmentBelongsToCurrentDevice(ZoneAssignment SelectedZoneAssignment,
                                                                        EnclosureDeviceModelView SelectedEnclosureDeviceModelView)
        {
            // A null assignment gives false. Otherwise the assignment's device is compared with
            // the given device using ==.
            bool isZoneAssignmentOfCurrentDevice = false;
            if (SelectedZoneAssignment != null)
            {
                isZoneAssignmentOfCurrentDevice = SelectedZoneAssignment.AssignedToEnclosureDevice == SelectedEnclosureDeviceModelView;
            }
            return isZoneAssignmentOfCurrentDevice;
        }
        /// <summary>
        /// Check Incompatiable associtation of sensors are happening on the link 
        /// </summary>
        /// <param name="enclosureDeviceModelView"></param>
        /// <param name="sensorBase"></param>
        /// <returns></returns>
        internal static bool IsIncompatibleSensorAssigningOnLink(EnclosureDeviceModelView enclosureDeviceModelView,
                                                                 SensorBaseModelView sensorBase)
        {
            // False when the device has no link to a communications master. Otherwise the answer
            // comes entirely from that link's own check.
            return enclosureDeviceModelView.LinkToCommunicationsMasterDevice != null &&
                enclosureDeviceModelView.LinkToCommunicationsMasterDevice.IsIncompatibleSensorAssigningOnLink(sensorBase);
        }
        /// <summary>
        /// Check already sensor assigned to device 
        /// </summary>
        /// <param name="device"></param>
        /// <param name="sensorModelView"></param>
        /// <returns></returns>
        internal static bool CheckIfSensorAlreadyAssignedToDevice(DeviceModelViewBase device, SensorModelView sensorModelView)
        {
            // Same precedence as the compatibility check, applied to one device: if it has any
            // association, the result comes only from associations and its sensor connections are
            // never looked at.
            bool isSensorAlreadyAssignedToDevice = false;

            if (device.DeviceSensorAssociationModelViewCollection.Count != 0)
            {
                foreach (var deviceSensorAssociation in device.DeviceSensorAssociationModelViewCollection)
                {
                    // The null test means a null sensorModelView never matches an association that
                    // has no sensor.
                    if (deviceSensorAssociation.AssociatedSensor != null && deviceSensorAssociation.AssociatedSensor == sensorModelView)
                    {
                        isSensorAlreadyAssignedToDevice = true;
                        break;
                    }
                }
                return isSensorAlreadyAssignedToDevice;

            }

            // Only wireless connections are searched. A sensor counts as assigned when any
            // association under such a connection has it as its ParentModelView.
            foreach (var sensorConnection in device.SensorConnectionModelViewCollection.Where(sensorConnection => sensorConnection.SensorConnectionDetailInfo.SensorTypes.IsWireless()))
            {
                if (sensorConnection.SensorSensorConnectionAssociationModelViewCollection.Any(association => association.ParentModelView == sensorModelView))
                {

                    isSensorAlreadyAssignedToDevice = true;
                    break;
                }
            }

            return isSensorAlreadyAssignedToDevice;

        }
        #region Limit Container 

        /// <summary>
        /// Extension method. An enclosure is visible unless one of four exclusions applies, and
        /// only its first device is ever inspected.
        /// </summary>
        public static bool IsEnclosureVisibleOnEquipmentLocations(this EnclosureModelView enclosure)
        {
            // If the first device is not an EnclosureDeviceModelView, or there are no devices,
            // this is null and the device-based tests below treat it accordingly.
            var enclosureDeviceModelView = enclosure.DeviceModelViewCollection.FirstOrDefault() as EnclosureDeviceModelView;
            // Exclusions, in order: auto-added enclosures; EMI filter BALSW enclosures with no
            // usable first device or with a switch leg already assigned to the ballast; enclosures
            // whose first device is a device-specific plug-in power supply (null counts as not);
            // and, under a Quantum product, plug-in power stations whose first device is
            // third-party with its HVAC properties flag set.
            return !enclosure.IsAutoAdded &&
                   !(enclosure.EnclosureType == EnclosureType.EMIFilter_BALSW && (enclosureDeviceModelView == null || enclosureDeviceModelView.AssignedSwitchLegForBallast != null)) &&
                   !((enclosureDeviceModelView?.IsDeviceSpecificPluginPowerSupply).GetValueOrDefault(false)) &&
                   !(enclosure.EnclosureType == EnclosureType.Plugin_Power_Station &&
                     GulliverConfiguration.Instance.ProductType.IsQuantumProduct() &&
                     enclosureDeviceModelView is ThirdPartyDeviceModelView &&
                     (enclosureDeviceModelView as ThirdPartyDeviceModelView)!.ThirdPartyHVACPropertiesModelView.IsSchneiderHVAC);
        }
        #endregion
    }
}
