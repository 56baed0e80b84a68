/*
 * Loads and saves a sensor template's colour and its two mounting accessories, the lens masking
 * kit and the recessed mounting bracket. Unlike the other coloured templates, a null ColorInfoId
 * has no project fallback: the colour stays null and is written back as a null id. GetParameters
 * also watches for a ModelInfo change. When the model really changes, it hands back new parameters
 * carrying the new model with both accessories turned off.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class SensorDeviceTemplate : DeviceTemplateBase
    {
        #region Constructors 
        internal SensorDeviceTemplate(DeviceTemplateParameters templateParameters)
            : base(templateParameters)
        {
        }

        private SensorDeviceTemplate(ITemplateParameters deviceParameters,
                                 ProjectDomainObjectBase belridorParent) :
            base(deviceParameters, belridorParent)
        { }
        #endregion

        #region Create Methods 
        internal static SensorDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new SensorDeviceTemplate(deviceParameters, belridorParent);
        }
        #endregion

        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            uint? colorInfoId = reader.GetUInt32("ColorInfoId");
            // default(ColorInfo) is null here, which the ?.Id in the write method relies on.
            ColorInfo colorInfo = colorInfoId.HasValue is true ? ColorInfo.Fetch(colorInfoId.Value) : default(ColorInfo);

            DeviceTemplateParameters.SetProperty(Parameter.ColorInfo, colorInfo);

            DeviceTemplateParameters.SetProperty(Parameter.UseLensMaskingKit, reader.GetBool(Parameter.UseLensMaskingKit));
            DeviceTemplateParameters.SetProperty(Parameter.UseRecessedMountingBracket, reader.GetBool(Parameter.UseRecessedMountingBracket));

            SuppressEvent = false;
        }

        protected override void WriteSpecificProperties(IWriter writer)
        {
            int? dummy = null;
            bool? opt = null;
            string dummyString = string.Empty;

            // A null colour writes a null ColorInfoId, so the next load again skips
            // ColorInfo.Fetch.
            writer.Write(Parameter.ColorInfoId, DeviceTemplateParameters.GetProperty<ColorInfo>(Parameter.ColorInfo)?.Id);
            writer.Write(Parameter.PowerPanelModelSolutionId, dummy);
            writer.Write(Parameter.HardwareModelSolutionId, dummy);
            writer.Write(Parameter.PowerSupplyModelInfoId, dummy);
            writer.Write(Parameter.ShadeGroupCount, dummy);
            writer.Write(Parameter.UseLensMaskingKit, DeviceTemplateParameters.GetProperty<bool>(Parameter.UseLensMaskingKit));
            writer.Write(Parameter.UseRecessedMountingBracket, DeviceTemplateParameters.GetProperty<bool>(Parameter.UseRecessedMountingBracket));
            writer.Write(Parameter.RequiresTranslucentLid, opt);
            writer.Write(Parameter.RequiresPicoPedestal, opt);
            writer.Write(Parameter.RequiresReplacementKey, opt);
            writer.Write(Parameter.RequiresBackBox, opt);
            writer.Write(Parameter.RequiresThirdPartySwitch, opt);

            writer.Write(Parameter.ModelNumber, dummyString);
            writer.Write(Parameter.Description, dummyString);
            writer.Write(Parameter.CustomControlData, dummyString);
        }

        /// <summary>
        /// The ModelInfo check is by reference: a different ModelInfo object, even one describing
        /// an equal model, counts as a change, while passing the current instance falls through to
        /// the base.
        /// </summary>
        public override ITemplateParameters GetParameters(string propertyName, object value)
        {
            if (propertyName == Parameter.ModelInfo)
            {
                ModelInfo modelInfo = (ModelInfo)value;
                if (!ReferenceEquals(DeviceTemplateParameters.GetProperty<ModelInfo>(Parameter.ModelInfo), modelInfo))
                {
                    //reset mounting accessory params if model info changed
                    DeviceTemplateParameters templateParameters = new DeviceTemplateParameters((DeviceTemplateParameters)DeviceTemplateParameters);
                    // The changes are made on the new DeviceTemplateParameters object built from
                    // the current one and returned, not through SetProperty on this template's own
                    // parameters.
                    templateParameters.SetProperty(Parameter.ModelInfo, modelInfo);
                    templateParameters.SetProperty(Parameter.UseLensMaskingKit, false);
                    templateParameters.SetProperty(Parameter.UseRecessedMountingBracket, false);
                    return templateParameters;
                }
            }
            // Reached for every other property and for the ModelInfo instance the template already
            // holds.
            return base.GetParameters(propertyName, value);
        }

    }
}
