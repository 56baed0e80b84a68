/*
 * Validates a wired device's serial number, but only when the device's link toward its
 * communications master is of type C_BUS or MARK_TEN. It normalizes an 11-character value to 12
 * characters and checks the format and checksum. It then asks SerialNumberHelper whether another
 * device on the same link already uses that number.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This Business rule is to validate the serial number for wired dimmer.
    /// </summary>
    class SerialNumberForWiredDimmerUniqueForDevicesOnSameLinkRule : PreValidationBusinessRuleBase
    {
        private SerialNumberForWiredDimmerUniqueForDevicesOnSameLinkRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) :
            base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static SerialNumberForWiredDimmerUniqueForDevicesOnSameLinkRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new SerialNumberForWiredDimmerUniqueForDevicesOnSameLinkRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// A device not on one of these link types, or with no link, passes. So does a device whose
        /// serial number still requires calculation; neither the format nor uniqueness is checked
        /// for it.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            DomainDeviceBase device = target as DomainDeviceBase;
            LinkNode tempLinkNode = device.LinkNodeToCommunicationsMasterDevice;
            string serialNumber = (string)propertyValue;
            //dimmer serial number can be having more than 12 digit
            if (tempLinkNode != null && tempLinkNode.LinkAssignedTo != null &&
                                       (tempLinkNode.LinkAssignedTo.LinkInfo.LinkType == LinkType.C_BUS || tempLinkNode.LinkAssignedTo.LinkInfo.LinkType == LinkType.MARK_TEN))
            {
                if (serialNumber.Length == 11)
                {
                    // Left padding with '0' turns "12345678901" into "012345678901", so the
                    // uniqueness check compares the 12-character form.
                    serialNumber = serialNumber.PadLeft(12, '0');
                }

                //Phantom devices pass empty string, when calling DomainObjectFactory.CreateDomainObject() in DomainDeviceBase.OriginalValues
                if (device.IsSerialNumberCalculationRequired() == false)
                {
                    // Its return value is ignored, because a bad format surfaces as a thrown
                    // PreValidationException.
                    IsSerialNumberValid(serialNumber);

                    // A non-null result from the helper means a conflicting device exists on the
                    // same link, so the rule fails.
                    return (SerialNumberHelper.CheckSerialNumberUniquenessForDevicesOnSameLink(tempLinkNode.LinkAssignedTo, device, serialNumber) == null);
                }
            }
            return true;
        }

        /// <summary>
        /// Either returns true or throws. Null or empty values pass. Every other failure throws the
        /// same LengthInvalid key, including a bad prefix or a checksum mismatch.
        /// </summary>
        private bool IsSerialNumberValid(string value)
        {
            bool result = true;

            string serialNumber = value;

            if (string.IsNullOrEmpty(serialNumber) == true)
            {
                return result;
            }

            if (serialNumber.Length < 11 || serialNumber.Length > 12)
            {
                throw new PreValidationException(I18NStringKey.Prop_Validation_SerialNumber_LengthInvalid);
            }

            UInt16 temp = 0;
            UInt16 tempChkSum = 0;
            // The first two characters must parse as 2, 10 or 15, for example "02", "10" or "15".
            // Any other value falls through to the throw at the end.
            if (UInt16.TryParse(serialNumber.Substring(0, 2), out temp))
            {
                switch (temp)
                {
                    case 2:
                    case 10:
                    case 15:
                        // The three characters from index 9 are compared with CalculateCheckSum
                        // over the first nine characters. This reads a 12-character value, which
                        // the padding in ValidateRule ensures for 11-character input.
                        if (UInt16.TryParse(serialNumber.Substring(9, 3), out tempChkSum))
                        {
                            int checkSum = DomainDeviceBase.CalculateCheckSum(serialNumber.Substring(0, 9));
                            if (tempChkSum == Convert.ToUInt16(checkSum))
                            {
                                result = true;
                                return result;
                            }
                        }
                        break;
                }
            }

            throw new PreValidationException(I18NStringKey.Prop_Validation_SerialNumber_LengthInvalid);
        }
    }
}
