/*
 * Firmware details for the family chosen by ProductTypeInfo's listed types. It overrides all three
 * base values with RRD_SB, hardware revision 1 and minimum OS version 1.1.0.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.ModelViews
{
    public class ProductTypeInfoHWQS : ProductTypeInfoBase
    {
        #region Private Properties
        private const byte oSFirmwareDeviceHardwareRevision = 1;
        /// <summary>
        /// A separate field is needed because the base class's field is private, and the overriding
        /// property below returns this one.
        /// </summary>
        private Version minimumRequiredOSCodeRev = new Version("1.1.0");
        #endregion Private Properties

        #region Public Properties
        public override DeviceProduct OSFirmwareDeviceProductType
        {
            get
            {
                return DeviceProduct.RRD_SB;
            }
        }
        public override byte OSFirmwareDeviceHardwareRevision
        {
            get
            {
                return oSFirmwareDeviceHardwareRevision;
            }
        }
        public override Version MinimumRequiredOSCodeRev
        {
            get
            {
                return minimumRequiredOSCodeRev;
            }
        }
        #endregion Public Properties

    }
}
