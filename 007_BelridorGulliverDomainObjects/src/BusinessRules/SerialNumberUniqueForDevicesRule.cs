/*
 * A pre-validation rule for device serial numbers, run either for link commands or when a device's
 * or sensor's serial property is set. For assignment commands it checks the device on the target
 * link node. With one product type that means against devices on the same link; otherwise it means
 * across the project through SerialNumberHelper. For move and merge commands it compares the
 * serial numbers of the two links' devices. For property sets it first enforces the 0xEFFFFFFF
 * upper bound by throwing PreValidationException, then looks for a clash through
 * SerialNumberHelper. Zero counts as unset throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This Business Rules checkes for Serial Number uniqueness in the system.
	/// This Business Rule is invoked to check Serial Number uniqueness by checking command parameters.
    /// It is invoked during LinkToDeviceAssignment, MoveAssignmentsOnLink,MergeLinksCommand and MergeLinkAsTTapCommand.
    /// </summary>
    internal class SerialNumberUniqueForDevicesRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Private Constructor of the class.
        /// </summary>
        /// <param name="commandType">commandType</param>
        /// <param name="domainObjectType">domainObjectType</param>
        /// <param name="errorMessageStringKey">I18NStringKey</param>
		private SerialNumberUniqueForDevicesRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Both constructors set the same error code, which the range checks pass into
            // PreValidationException.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SerialNumberUniqueForDeviceIdenticalPropertiesException;
        }

        /// <summary>
        /// Invokes on property set for proper setting of serial numbers
        /// </summary>
        private SerialNumberUniqueForDevicesRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SerialNumberUniqueForDeviceIdenticalPropertiesException;
        }

		/// <summary>
		/// Creates an instance of the SerialNumberUniqueForDevicesRule
		/// </summary>
		/// <param name="commandType">Type of the command</param>
		/// <param name="domainObjectType">Type of the DomainObject</param>
		/// <param name="errorMessageStringKey">I18N key of the user-facing message to be configured in Error messages.xml</param>
		/// <returns>An instance of the SerialNumberUniqueForDevicesRule implementation.</returns>
        public static SerialNumberUniqueForDevicesRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
			return new SerialNumberUniqueForDevicesRule(commandType, domainObjectType, errorMessageStringKey);
        }
        /// <summary>
        /// Creates an instance of the SerialNumberUniqueForDevicesRule
        /// </summary>
        public static SerialNumberUniqueForDevicesRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new SerialNumberUniqueForDevicesRule(domainObjectType, propertyName, errorMessageStringKey);
        }
		/// <summary>
		/// Returns true if the target device is not having same serial number between identical properties devices 
		/// for the given command. Otherwise returns false.
		/// </summary>
		/// <param name="command">command</param>
		/// <param name="target">The target device</param>
		/// <returns>True if the the device isn't identical property the devices.</returns>
		protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
            LinkNode parentLinkNode = null;
            Link parentLink = null;

            // For these commands the target is the node being assigned and parameter 1 is the
            // link. A failed cast leaves null, which skips the check further down.
            if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink || command is AssignWirelessSensorToRFLinkCommand)
            {
                parentLinkNode = target as LinkNode;
                                
                parentLink = command.CommandParameters[1] as Link;
            }

            if (command is MoveAssignmentsOnLinkCommand || command is MergeLinksCommand || command is MergeLinkAsTTapCommand)
            {
                //For MergeLink and MovementAssignment its should be unique across the system.
                Link SourceLink = (Link)command.CommandParameters[1];
                // Parameter 1 is the source link and parameter 0 the target link. Both are cast
                // directly, so any other parameter type throws InvalidCastException.
                Link targetLink = (Link)command.CommandParameters[0];
                // Devices already on both links are dropped from the source side so they are not
                // counted as clashing with themselves.
                IEnumerable<ILinkAssignable> devicesWithMatchingLinks = SourceLink.DevicesOnLink.Intersect(targetLink.DevicesOnLink);
                IEnumerable<uint> sourceLinkUniqueDeviceSerialNumbers = SourceLink.DevicesOnLink.Except(devicesWithMatchingLinks).Where(device => device.SerialNumber != uint.MinValue).Select(device => device.SerialNumber);
                IEnumerable<uint> targetLinkUniqueDeviceSerialNumbers = targetLink.DevicesOnLink.Where(device => device.SerialNumber != uint.MinValue).Select(device => device.SerialNumber);
                // Zero serials are removed on both sides first. For example, if source-only
                // devices hold 10 and 20 and the target link holds 20 and 30, the intersection
                // {20} has count 1 and the command is rejected.
                int IsDuplicateSerialNumberExists = sourceLinkUniqueDeviceSerialNumbers.Intersect(targetLinkUniqueDeviceSerialNumbers).Count();
                if (IsDuplicateSerialNumberExists > 0) return false;
                return true;
            }
            // Runs only when both the node and the link were found, and never for nodes of the one
            // excluded link type.
            if ((null != parentLinkNode) && (null != parentLink) && (parentLinkNode.LinkType != LinkType.RadioRA2SensorsLink))
            {
                DomainDeviceBase deviceBeingAffected = (DomainDeviceBase)parentLinkNode.BelridorParent;
                // A device with an unset serial cannot clash; a device whose serial is calculated
                // falls through to true.
                if (deviceBeingAffected.SerialNumber == uint.MinValue)
                {
                    return true;
                }
                if (!deviceBeingAffected.IsSerialNumberCalculationRequired())
                {
                    // For the tested product type, only devices on the same link are compared, and
                    // a clash throws with a message naming the device. Otherwise the project-wide
                    // scan runs, and success means it found no clashing object.
                    if (GulliverConfiguration.Instance.ProductType == ProductType.QS)
                    {
                        return CheckSerialNumberUniquenessForDevicesOnSameLink(parentLink, deviceBeingAffected, deviceBeingAffected.SerialNumber);
                    }
                    else
                    {
                        return SerialNumberHelper.CheckSerialNumberUniquenessAcrossSystem(deviceBeingAffected, deviceBeingAffected.SerialNumber) == null;
                    }
                }
            }

            return true;
		}

        /// <summary>
        /// The property-set path. A device is checked only when its node to the communications
        /// master is assigned to a link and its serial is not calculated. Any target that is not a
        /// DomainDeviceBase is cast to Sensor, which throws InvalidCastException for other types.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            DomainDeviceBase device = target as DomainDeviceBase;
            if (device != null)
            {
                LinkNode linkNodeOnDevice = device.LinkNodeToCommunicationsMasterDevice;
                if (linkNodeOnDevice != null && linkNodeOnDevice.LinkAssignedTo != null)
                {
                    if (!device.IsSerialNumberCalculationRequired())
                    {
                        // Called only for its exception, since it always returns true. Whether the
                        // bound applies depends on the link type.
                        IsSerialNumberValid(linkNodeOnDevice.LinkAssignedTo, propertyValue);
                        return SerialNumberHelper.CheckForDuplicateSerialNumber(device, (uint)propertyValue) == null;
                    }
                    return true;
                }
            }
            else
            {
                Sensor sensor = (Sensor)target;
                if (sensor.SensorConnectionAssignedTo != null)
                {
                    IsSerialNumberValid(propertyValue);
                    // A sensor is checked only once it is assigned to a sensor connection, and
                    // then against the whole project.
                    return SerialNumberHelper.CheckSerialNumberUniquenessAcrossSystem(sensor, (uint)propertyValue) == null;
                }
            }
            return true;
        }

        private bool IsSerialNumberValid(object value)
        {
            uint serialNumber = (uint)value;
            // Zero passes, and so does any value up to 0xEFFFFFFF. For example, 0xF0000000 throws
            // with OUT_OF_RANGE.
            if (serialNumber != uint.MinValue && serialNumber > 0xEFFFFFFF)
            {
                throw new PreValidationException(I18NStringKey.OUT_OF_RANGE, businessRulesErrorCodeEnum);
            }
            return true;
        }

        private bool IsSerialNumberValid(Link link, object value)
        {
            uint serialNumber = (uint)value;
            LinkType linkType = link.LinkInfo.LinkType;
            // The bound applies only on links that pass IsQSOrMyRoomPlusQSLink or IsRFLink; on
            // other link types any uint is accepted.
            if (linkType.IsQSOrMyRoomPlusQSLink() || linkType.IsRFLink())
            {
                if (serialNumber != uint.MinValue && serialNumber > 0xEFFFFFFF)
                {
                    throw new PreValidationException(I18NStringKey.OUT_OF_RANGE, businessRulesErrorCodeEnum);
                }
            }
            return true;
        }

        /// <summary>
        /// Throws instead of returning false so the message can carry the names of the clashing
        /// device's parent and of that parent's parent. Every node's parent is cast directly to
        /// DomainDeviceBase.
        /// </summary>
        private bool CheckSerialNumberUniquenessForDevicesOnSameLink(Link link, DomainDeviceBase deviceBeingAffected, uint serialNumber)
        {
            foreach (LinkNode linkNode in link.GetAssignedLinkNodes())
            {
                DomainDeviceBase device = (DomainDeviceBase)linkNode.BelridorParent;

                if (device == deviceBeingAffected)
                {
                    continue;
                }
                else if (device.SerialNumber != uint.MinValue && device.SerialNumber == serialNumber)
                {
                    throw new PreValidationException(I18NStringKey.DUPLICATE_SERIAL_NUMBER_EXCEPTION, new object[] {device.BelridorParent.Name , device.BelridorParent.BelridorParent.Name});
                }
            }
            return true;
        }
        /// <summary>
        /// Returns false only when sensor is a different instance from targetSensor and holds the
        /// same nonzero serial.
        /// </summary>
        private static bool CheckUniquenessOfSerialNumber(Sensor targetSensor, uint serialNumber, Sensor sensor)
        {
            bool retVal = true;
            if(sensor != targetSensor && (sensor.SerialNumber != uint.MinValue)&& (serialNumber == sensor.SerialNumber))
            {
                retVal = false;
            }
            return retVal;
        }
    }
}
