/*
 * Blocks turning on the scene-save flag for a device whose device class does not support scene
 * save, while always allowing the flag to be turned off.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;


using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule to check if ScaneSaveApplicableToDevice property does not get set to true for devices 
    /// whose model does not support scaneSave
    /// </summary>
    class SceneSaveApplicableToDevice : PreValidationBusinessRuleBase
    {
        private SceneSaveApplicableToDevice(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Failures carry the error code set aside for this scene-save flag.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SceneSaveApplicableToDevice;

        }

        public static SceneSaveApplicableToDevice Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new SceneSaveApplicableToDevice(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The property value is unboxed as a bool; true passes only when the device class type
            // reports scene-save support, and false passes whatever the device is.
            DomainDeviceBase parentDevice = target as DomainDeviceBase;
            bool isPropertyValidToSet = false;
            if ((bool)propertyValue)
            {
                if (parentDevice.DeviceClassType.IsSceneSaveSupported())
                {
                    isPropertyValidToSet = true;
                }

            }
            else
            {
                isPropertyValidToSet = true;
            }
            return isPropertyValidToSet;
        }

    }
}
