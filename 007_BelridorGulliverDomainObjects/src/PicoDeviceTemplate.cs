/*
 * Loads and saves a Pico remote template: its colour, its pedestal option, and its cord-mount
 * option. The cord-mount option lives in a separate extended-properties record keyed by the
 * template Id. The constructor attaches an empty PicoExtendedPropertiesDto only for tabletop
 * models; the load then replaces DeviceExtendedProperties with whatever is fetched for the Id. The
 * save writes the DTO back only when one is present. UsePicoPedestal in memory maps to the
 * RequiresPicoPedestal column in both directions.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData;

namespace Belridor.Gulliver.DomainObjects
{
    internal class PicoDeviceTemplate : DeviceTemplateBase
    {
        #region Constructors 
        internal PicoDeviceTemplate(DeviceTemplateParameters templateParameters)
            : base(templateParameters)
        {
        }

        private PicoDeviceTemplate(ITemplateParameters deviceParameters,
                                 ProjectDomainObjectBase belridorParent) :
            base(deviceParameters, belridorParent)
        {
            // Only tabletop models get an extended-properties record here, so a new non-tabletop
            // template starts with none.
            if (ModelInfo.IsPicoTableTop())
                DeviceExtendedProperties = new DeviceExtendedProperties(Id, new PicoExtendedPropertiesDto());
        }
        #endregion

        #region Create Methods 
        internal static PicoDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new PicoDeviceTemplate(deviceParameters, belridorParent);
        }
        #endregion

        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            uint? colorInfoId = reader.GetUInt32("ColorInfoId");

            if (colorInfoId.HasValue is true)
            {
                DeviceTemplateParameters.SetProperty(Parameter.ColorInfo, ColorInfo.Fetch(colorInfoId.Value));
            }
            else
            {
                DeviceTemplateParameters.SetProperty(Parameter.ColorInfo, Project.Fetch().GetColorInfo(ModelInfo));
            }

            // The column name and the property name differ: RequiresPicoPedestal on disk,
            // UsePicoPedestal in memory.
            DeviceTemplateParameters.SetProperty(Parameter.UsePicoPedestal, reader.GetBool(Parameter.RequiresPicoPedestal));

            // This overwrites whatever the constructor attached; if the fetch returns null, or
            // data of another type, the pattern below fails and UsePicoCordMount is left unset.
            DeviceExtendedProperties =
                DeviceExtendedProperties.Fetch<PicoExtendedPropertiesDto>(Id);

            if (DeviceExtendedProperties?.Data is PicoExtendedPropertiesDto extendedPropertiesDto)
            {
                DeviceTemplateParameters.SetProperty(Parameter.UsePicoCordMount,
                    extendedPropertiesDto.UsePicoCordMount);
            }
            SuppressEvent = false;
        }

        protected override void WriteSpecificProperties(IWriter writer)
        {
            int? dummy = null;
            bool? opt = null;
            string dummyString = string.Empty;

            writer.Write(Parameter.ColorInfoId, DeviceTemplateParameters.GetProperty<ColorInfo>(Parameter.ColorInfo).Id);
            writer.Write(Parameter.PowerPanelModelSolutionId, dummy);
            writer.Write(Parameter.HardwareModelSolutionId, dummy);
            writer.Write(Parameter.PowerSupplyModelInfoId, dummy);
            writer.Write(Parameter.ShadeGroupCount, dummy);
            writer.Write(Parameter.UseLensMaskingKit, opt);
            writer.Write(Parameter.UseRecessedMountingBracket, opt);
            writer.Write(Parameter.RequiresTranslucentLid, opt);
            writer.Write(Parameter.RequiresPicoPedestal, DeviceTemplateParameters.GetProperty<bool>(Parameter.UsePicoPedestal));
            writer.Write(Parameter.RequiresReplacementKey, opt);
            writer.Write(Parameter.RequiresBackBox, opt);
            writer.Write(Parameter.RequiresThirdPartySwitch, opt);

            writer.Write(Parameter.ModelNumber, dummyString);
            writer.Write(Parameter.Description, dummyString);
            writer.Write(Parameter.CustomControlData, dummyString);

            // Copies the current cord-mount choice into the DTO and then persists it; with no Pico
            // DTO attached, nothing about cord mounting is written.
            if (DeviceExtendedProperties?.Data is PicoExtendedPropertiesDto extendedPropertiesDto)
            {
                extendedPropertiesDto.UsePicoCordMount = DeviceTemplateParameters.GetProperty<bool>(Parameter.UsePicoCordMount);
                DeviceExtendedProperties.Write<PicoExtendedPropertiesDto>();
            }
        }
    }
}
