using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData
{
    /// <summary>
    /// Model class representing extendedPropertiesObject for the Backlight device template.
    /// </summary>
    public class BacklightConfigurationDto : ColorablePartDeviceTemplateDto
    {
        /// <summary>
        /// key/value pairs of buttonNumbers and their corresponding backlight colors.
        /// </summary>
        public required List<BacklightConfiguration> BacklightConfigurations { get; set; }
    }
}
