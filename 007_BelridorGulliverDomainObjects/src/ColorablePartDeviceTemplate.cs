/*
 * Extends the colour template with button-kit and adapter colours. These are kept in a separate
 * extended-properties record keyed by the template Id, not in the template row. On load, the base
 * colour is read first, then the extended record is fetched, or a default one is built when none
 * exists, and its two colour ids are resolved into ColorInfo parameters. On save, the base columns
 * are written first, then the current parameters are copied into the same DTO and the extended
 * record is written. Templates made through Create get a default record at once, so a later write
 * has a record to update.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
namespace Belridor.Gulliver.DomainObjects
{
	class ColorablePartDeviceTemplate : ColorDeviceTemplate
	{
		internal ColorablePartDeviceTemplate(DeviceTemplateParameters templateParameters) : base(templateParameters)
		{
		}

		protected ColorablePartDeviceTemplate(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent) : base(deviceParameters, belridorParent)
		{
		}

		internal static ColorablePartDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
		{
			var deviceTemplate = new ColorablePartDeviceTemplate(deviceParameters, belridorParent);
			// Built here because no database row is read for a new template, and
			// WriteExtendedProperties casts DeviceExtendedProperties.Data, so it needs a record to
			// exist.
			deviceTemplate.CreateDefaultExtendedProperties();
			return deviceTemplate;
		}

		protected override void InitializeSpecificProperties(IBelridorDataReader reader)
		{
			base.InitializeSpecificProperties(reader);
			InitializeExtendedProperties();
		}

		protected virtual void InitializeExtendedProperties()
		{
			// Looked up by the template Id, so the extended record must carry the same Id the
			// template was loaded with.
			DeviceExtendedProperties = DeviceExtendedProperties.Fetch<ColorablePartDeviceTemplateDto>(Id);
			// A template saved without an extended record gets a default DTO here, so the cast
			// below has data to read.
			if (DeviceExtendedProperties == null)
			{
				CreateDefaultExtendedProperties();
			}
			SetColorablePartParametersFrom((ColorablePartDeviceTemplateDto)DeviceExtendedProperties.Data);
		}

		protected void SetColorablePartParametersFrom(ColorablePartDeviceTemplateDto dto)
		{
			// A null id gives a null parameter; otherwise the id is cast to uint and resolved
			// through ColorInfo.Fetch.
			DeviceTemplateParameters.SetProperty(Parameter.ButtonKitColorInfo, dto.ButtonKitColorInfoId == null ? null : ColorInfo.Fetch((uint)dto.ButtonKitColorInfoId));
			DeviceTemplateParameters.SetProperty(Parameter.AdapterColorInfo, dto.AdapterColorInfoId == null ? null : ColorInfo.Fetch((uint)dto.AdapterColorInfoId));
		}

		protected override void WriteSpecificProperties(IWriter writer)
		{
			base.WriteSpecificProperties(writer);
			WriteExtendedProperties();
		}

		protected virtual void WriteExtendedProperties()
		{
			// Reuses the DTO already attached to the record, so any fields these methods do not
			// set keep their loaded values.
			var dto = (ColorablePartDeviceTemplateDto)DeviceExtendedProperties.Data;
			WriteColorablePartPropertiesTo(dto);
			DeviceExtendedProperties.Write<ColorablePartDeviceTemplateDto>();
		}

		protected void WriteColorablePartPropertiesTo(ColorablePartDeviceTemplateDto dto)
		{
			// An unset colour is stored as a null id, which SetColorablePartParametersFrom reads
			// back as a null parameter.
			dto.ButtonKitColorInfoId = DeviceTemplateParameters.GetProperty<ColorInfo>(Parameter.ButtonKitColorInfo)?.Id;
			dto.AdapterColorInfoId = DeviceTemplateParameters.GetProperty<ColorInfo>(Parameter.AdapterColorInfo)?.Id;
		}

		protected virtual void CreateDefaultExtendedProperties()
		{
			DeviceExtendedProperties = new DeviceExtendedProperties(Id, new ColorablePartDeviceTemplateDto());
		}
	}
}
