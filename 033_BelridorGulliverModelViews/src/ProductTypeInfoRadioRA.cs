/*
 * Firmware details for every product type not listed in ProductTypeInfo. It returns the same
 * product type and revision as the base, and it inherits the base minimum OS version of 3.0.14.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class ProductTypeInfoRadioRA : ProductTypeInfoBase
    {
        #region Private Properties
        private const byte oSFirmwareDeviceHardwareRevision = 3;
        #endregion Private Properties

        #region Public Properties
        public override DeviceProduct OSFirmwareDeviceProductType
        {
            get
            {
                return DeviceProduct.RRD_UR;
            }
        }
        public override byte OSFirmwareDeviceHardwareRevision
        {
            get
            {
                return oSFirmwareDeviceHardwareRevision;
            }
        }
        #endregion Public Properties

    }
}
