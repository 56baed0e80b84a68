/*
 * Defines a device template for backlights, built on the colourable-part template, whose extra
 * settings travel in a BacklightConfigurationDto held in DeviceExtendedProperties. Create builds
 * the template and gives it an empty configuration list. On load, InitializeExtendedProperties
 * fetches the stored DTO (or falls back to the default) and copies the colourable-part values and
 * the configuration list into DeviceTemplateParameters. WriteExtendedProperties copies them back
 * into the DTO and saves it.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData;

namespace Belridor.Gulliver.DomainObjects
{
    internal class BacklightDeviceTemplate : ColorablePartDeviceTemplate
    {
        #region constructors

        internal BacklightDeviceTemplate(DeviceTemplateParameters templateParameters)
            : base(templateParameters)
        {
        }

        /// <summary>
        /// Private, so new templates must come through Create, which also sets up the extended
        /// properties.
        /// </summary>
        private BacklightDeviceTemplate(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
            : base(deviceParameters, belridorParent)
        {
        }

        #endregion constructors

        internal static BacklightDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            var backlightDeviceTemplate = new BacklightDeviceTemplate(deviceParameters, belridorParent);
            // A new template has no stored extended properties yet, so the default DTO is attached
            // at once; WriteExtendedProperties can then cast Data without a null object.
            backlightDeviceTemplate.CreateDefaultExtendedProperties();
            return backlightDeviceTemplate;
        }

        protected override void InitializeExtendedProperties()
        {
            // Loads the stored DTO for this template's id; the null check below covers a template
            // with nothing stored.
            DeviceExtendedProperties = DeviceExtendedProperties.Fetch<BacklightConfigurationDto>(Id);

            if (DeviceExtendedProperties == null)
            {
                // With nothing stored, the default DTO with an empty list is used, so the cast and
                // copies below always have an object.
                CreateDefaultExtendedProperties();
            }

            BacklightConfigurationDto backlightConfigurationDto = (BacklightConfigurationDto)DeviceExtendedProperties.Data;
            SetColorablePartParametersFrom(backlightConfigurationDto);
            // The configuration list is placed in the template parameters, which is where
            // WriteExtendedProperties reads it from again.
            DeviceTemplateParameters.SetProperty(Parameter.BacklightConfigurations, backlightConfigurationDto.BacklightConfigurations);
        }

        protected override void WriteExtendedProperties()
        {
            // Mirrors InitializeExtendedProperties: the colourable-part values and the
            // configuration list are copied from the parameters back into the DTO before it is
            // saved.
            BacklightConfigurationDto backlightConfigurationDto = (BacklightConfigurationDto)DeviceExtendedProperties.Data;
            WriteColorablePartPropertiesTo(backlightConfigurationDto);
            backlightConfigurationDto.BacklightConfigurations = DeviceTemplateParameters.GetProperty<List<BacklightConfiguration>>(Parameter.BacklightConfigurations);
            DeviceExtendedProperties.Write<BacklightConfigurationDto>();
        }

        protected override void CreateDefaultExtendedProperties()
        {
           // The default holds an empty configuration list rather than null, so code reading
           // BacklightConfigurations gets a list.
           DeviceExtendedProperties = new DeviceExtendedProperties(Id,
               new BacklightConfigurationDto()
               {
                    BacklightConfigurations = new List<BacklightConfiguration>(),
               });
        }
    }
}
