/*
 * Default firmware details for a product family: device product RRD_UR, hardware revision 3,
 * minimum OS version 3.0.14. Subclasses override the properties they change.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.ModelViews
{
    public abstract class ProductTypeInfoBase
    {
        #region Private Properties
        private const byte oSFirmwareDeviceHardwareRevision = 3;
        /// <summary>
        /// Parsed once per instance, and the property returns this same Version object every time.
        /// </summary>
        private Version minimumRequiredOSCodeRev = new Version("3.0.14");
        #endregion Private Properties

        #region Public Methods
        public virtual DeviceProduct OSFirmwareDeviceProductType
        {
            get
            {
                return DeviceProduct.RRD_UR;
            }
        }

        public virtual Version MinimumRequiredOSCodeRev
        {
            get
            {
                return minimumRequiredOSCodeRev;
            }
        }

        public virtual byte OSFirmwareDeviceHardwareRevision
        {
            get
            {
                return oSFirmwareDeviceHardwareRevision;
            }
        }
        #endregion Public Methods
    }
}
