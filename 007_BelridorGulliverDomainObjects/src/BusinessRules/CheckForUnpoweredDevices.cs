/*
 * Warns about devices that draw power from their communication link but have no power source of
 * their own. A device is reported when its model has no power supply, it has no power-supply link
 * association, and no power-supply output is assigned to it. ValidateRule branches on the target's
 * ObjectType, handling several control-station types as ControlStationDevice and FFSwitch100 as
 * EnclosureDevice. It builds a localized message naming the device class, the link power draw and
 * a path. The rule is registered with Error severity, but the errors it produces carry Warning
 * severity. When nothing is found it returns an empty ValidationError.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class CheckForUnpoweredDevices : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor to pass info to BusinessRuleBase
        /// </summary>
        /// <param name="domainObjectType">DomainObject this rule covers</param>
        private CheckForUnpoweredDevices(Type domainObjectType)
            : base(domainObjectType, true, LO_MessageID.checkForUnpoweredDevicesMsg, BusinessRuleSeverity.Error)
        {
            // The localized string reader is fetched once per rule instance and reused for every
            // message.
            i18nManager = BelridorI18NReader.GetReader().GetInstance();
        }

        private readonly IBelridorI18NReaderInstance i18nManager;

        /// <summary>
        /// Create CheckForUnpoweredDevices rule
        /// </summary>
        /// <param name="domainObjectType">DomainObject this rule covers</param>
        /// <returns>CheckForUnpoweredDevices rule object</returns>
        public static CheckForUnpoweredDevices Create(Type domainObjectType)
        {
            return new CheckForUnpoweredDevices(domainObjectType);
        }

        /// <summary>
        /// Checks if the device draws power from its link, has no power supply of its own and no power supply assigned
        /// </summary>
        /// <param name="target">Device to validate</param>
        /// <returns>Warning for an unpowered device, otherwise an empty validation error</returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            int unpoweredDeviceMessageID = LO_MessageID.unpoweredDevice;

            ObjectType objectType = target.ObjectType;

            // Object types not listed here fall through to the empty result.
            switch (objectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.RadioPowr:
                case ObjectType.FourFiveSix:
                case ObjectType.C16AT:
                    // Wireless transmitters are exempt and return at once, before any power
                    // checks.
                    if (objectType == ObjectType.ControlStationDevice && DeviceClassUtility.IsWirelessTransmitter(((ControlStationDevice)target).DeviceClassType))
                    {
                        return ValidationError.CreateEmpty();
                    }
                    // All four listed object types are cast to ControlStationDevice, so each must
                    // be one at run time.
                    ControlStationDevice csDevice = (ControlStationDevice)target;
                    // Every condition must hold. A device with no link to a communications master,
                    // no link power draw, or any power association is not reported. If
                    // ControlStationDeviceInfo is null, the two null-conditional comparisons yield
                    // true and do not block the warning.
                    if (    csDevice.ModelInfo.PowerSupplyInfo == null 
                         && csDevice.PowerDrawFromLink > 0 
                         && csDevice.LinkToCommunicationsMasterDevice != null
                         && csDevice.ModelInfo.ControlStationDeviceInfo?.DeviceType != Belridor.Gulliver.InfoObjects.ModelInfo.DeviceType.None 
                         && csDevice.ModelInfo.ControlStationDeviceInfo?.DeviceClassType != DeviceClass.None 
                         && !csDevice.ObservablePowerSupplyLinkAssociations.Any()
                         && csDevice.PowerSupplyOutputAssignedTo == null
                       )
                    {
                        ControlStation csDeviceParent = (ControlStation)csDevice.BelridorParent;
                        // If the parent station holds more than one device, the device's own path
                        // is shown so the user can tell which one it is. With a single device, the
                        // station path is used.
                        string targetName = csDeviceParent.GetControlStationDevices().Count > 1 ? csDevice.Path.FullPathWithoutRootArea : csDeviceParent.Path.FullPathWithoutRootArea;
                        // Message arguments, in order: the display string of the device class, the
                        // link power draw, and the chosen path.
                        return new ValidationError(i18nManager.GetString(unpoweredDeviceMessageID,
                                                                         BelridorEnum.GetValueString(csDevice.ModelInfo.ControlStationDeviceInfo?.DeviceClassType, null), csDevice.PowerDrawFromLink, targetName),
                                                   errorMessage,
                                                   BusinessRuleSeverity.Warning);
                    }
                    
                    break;
                case ObjectType.FFSwitch100:
                    EnclosureDevice enclosureDevice = (EnclosureDevice)target;
                    // Same conditions as the control-station branch, but EnclosureDeviceInfo is
                    // dereferenced directly rather than through the null-conditional operator.
                    if (    enclosureDevice.ModelInfo.PowerSupplyInfo == null
                         && enclosureDevice.PowerDrawFromLink > 0
                         && enclosureDevice.LinkToCommunicationsMasterDevice != null
                         && enclosureDevice.ModelInfo.EnclosureDeviceInfo.DeviceType != Belridor.Gulliver.InfoObjects.ModelInfo.DeviceType.None
                         && enclosureDevice.ModelInfo.EnclosureDeviceInfo.DeviceClassType != DeviceClass.None
                         && !enclosureDevice.ObservablePowerSupplyLinkAssociations.Any()
                         && enclosureDevice.PowerSupplyOutputAssignedTo == null
                       )
                    {
                        // A shade enclosure device is identified by the path of its first assigned
                        // switch leg; other devices are identified by their enclosure's path.
                        string targetName = enclosureDevice.IsShadeEnclosureDevice() ?
                                            enclosureDevice.GetAssignedSwitchLegs().First().Path.FullPathWithoutRootArea
                                            : ((Enclosure)enclosureDevice.BelridorParent).Path.FullPathWithoutRootArea;
                        return new ValidationError(i18nManager.GetString(unpoweredDeviceMessageID,
                                                                         BelridorEnum.GetValueString(enclosureDevice.ModelInfo.EnclosureDeviceInfo.DeviceClassType, null), enclosureDevice.PowerDrawFromLink, targetName),
                                                   errorMessage,
                                                   BusinessRuleSeverity.Warning);
                    }

                    break;
            }

            // When nothing is reported, the result is an empty ValidationError rather than null.
            return ValidationError.CreateEmpty();
        }
    }
}
