/*
 * Gives a device template one colour, held as the ColorInfo parameter and stored in the
 * ColorInfoId column. Loading reads that column and, when it is null, takes the colour the project
 * gives for the template's model. Saving writes the colour id and fills every other type-specific
 * column with null or an empty string.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ColorDeviceTemplate : DeviceTemplateBase
    {
        internal ColorDeviceTemplate(DeviceTemplateParameters templateParameters) : base(templateParameters)
        {
        }

        protected ColorDeviceTemplate(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent) : base(deviceParameters, belridorParent)
        {
        }

        internal static ColorDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new ColorDeviceTemplate(deviceParameters, belridorParent);
        }

        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            // SuppressEvent stays true while the colour parameter is set and is cleared at the
            // end, in the same way as InitializeFromDatabase in the base class.
            SuppressEvent = true;
            uint? dbValue = reader.GetUInt32("ColorInfoId");
            if (dbValue != null)
            {
                DeviceTemplateParameters.SetProperty(Parameter.ColorInfo, ColorInfo.Fetch((uint)dbValue));
            }
            else
            {
				// A null ColorInfoId means no colour was stored, so the project supplies one for
				// this model. ModelInfo is already set, because the base reads it before it calls
				// this method.
				ColorInfo colorInfo = Project.Fetch().GetColorInfo(ModelInfo);
                DeviceTemplateParameters.SetProperty(Parameter.ColorInfo, colorInfo);
            }
            SuppressEvent = false;
        }

        protected override void WriteSpecificProperties(IWriter writer)
        {
            // Typed locals, so each Write call gets a null int, a null bool or an empty string for
            // the columns this template type does not use.
            int? value = null;
            bool? valueBool = null;
            string valueString = string.Empty;

            // A null colour parameter is written as a null id, which the load path replaces with
            // the project's colour for the model.
            writer.Write("ColorInfoId", DeviceTemplateParameters.GetProperty<ColorInfo>(Parameter.ColorInfo)?.Id);
            writer.Write("PowerPanelModelSolutionId", value);
            writer.Write("HardwareModelSolutionId", value);
            writer.Write("PowerSupplyModelInfoId", value);
            writer.Write("ShadeGroupCount", value);
            writer.Write("UseLensMaskingKit", valueBool);
            writer.Write("UseRecessedMountingBracket", valueBool);
            writer.Write("RequiresTranslucentLid", valueBool);
            writer.Write("RequiresPicoPedestal", valueBool);
            writer.Write("RequiresReplacementKey", valueBool);
            writer.Write("RequiresBackBox", valueBool);
            writer.Write("RequiresThirdPartySwitch", valueBool);
            writer.Write("ModelNumber", valueString);
            writer.Write("Description", valueString);
            writer.Write("CustomControlData", valueString);
        }
    }
}
