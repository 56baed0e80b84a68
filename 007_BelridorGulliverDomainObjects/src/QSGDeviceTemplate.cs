/*
 * Loads and saves a shade-control template's colour, shade group count and translucent-cover
 * option. Colour follows the same rule as the other coloured templates: use the stored id, or else
 * the project default. The count and the cover flag are copied between the reader and the template
 * parameters. HasTranslucentCover in memory is stored under the RequiresTranslucentLid column,
 * while ShadeGroupCount keeps the same name on both sides.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    class QSGDeviceTemplate : DeviceTemplateBase
    {
        #region Constructors 
        internal QSGDeviceTemplate(DeviceTemplateParameters templateParameters)
            : base(templateParameters)
        {
        }

        private QSGDeviceTemplate(ITemplateParameters deviceParameters,
                                 ProjectDomainObjectBase belridorParent) :
            base(deviceParameters, belridorParent)

        {

        }
        #endregion

        #region Create Methods 
        /// <summary>
        /// Builds a parented template through the private constructor.
        /// </summary>
        internal static QSGDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new QSGDeviceTemplate(deviceParameters, belridorParent);
        }
        #endregion

        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            uint? colorInfoId = reader.GetUInt32("ColorInfoId");

            // Stored colour first; a null ColorInfoId takes the project's colour for this
            // ModelInfo, which the next save then persists by Id.
            if (colorInfoId.HasValue is true)
            {
                DeviceTemplateParameters.SetProperty(Parameter.ColorInfo, ColorInfo.Fetch(colorInfoId.Value));
            }
            else
            {
                DeviceTemplateParameters.SetProperty(Parameter.ColorInfo, Project.Fetch().GetColorInfo(ModelInfo));
            }

            // The count is read with GetInt32 and written back below through GetProperty<int>, so
            // the column holds a whole number of groups.
            DeviceTemplateParameters.SetProperty(Parameter.ShadeGroupCount, reader.GetInt32(Parameter.ShadeGroupCount));
            // Note the rename: the lid column feeds the HasTranslucentCover property, and the
            // write below maps it back.
            DeviceTemplateParameters.SetProperty(Parameter.HasTranslucentCover, reader.GetBool(Parameter.RequiresTranslucentLid));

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
            // Only the colour Id, the count and the cover flag carry values; every other option
            // column is null.
            writer.Write(Parameter.ShadeGroupCount, DeviceTemplateParameters.GetProperty<int>(Parameter.ShadeGroupCount));
            writer.Write(Parameter.UseLensMaskingKit, opt);
            writer.Write(Parameter.UseRecessedMountingBracket, opt);
            writer.Write(Parameter.RequiresTranslucentLid, DeviceTemplateParameters.GetProperty<bool>(Parameter.HasTranslucentCover));
            writer.Write(Parameter.RequiresPicoPedestal, opt);
            writer.Write(Parameter.RequiresReplacementKey, opt);
            writer.Write(Parameter.RequiresBackBox, opt);
            writer.Write(Parameter.RequiresThirdPartySwitch, opt);

            writer.Write(Parameter.ModelNumber, dummyString);
            writer.Write(Parameter.Description, dummyString);
            writer.Write(Parameter.CustomControlData, dummyString);
        }
    }

}
