/*
 * Loads and saves a keypad template's colour and back-box option. On load the colour comes from
 * the stored ColorInfoId, or, when that column is null, from the project's colour for the
 * template's ModelInfo. The RequiresBackBox flag is read as stored. On save the colour's Id and
 * the flag go back into their columns, and every other shared option column gets null or
 * string.Empty, the same layout the other templates write.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class KeypadDeviceTemplate : DeviceTemplateBase
    {
        #region Constructors 
        internal KeypadDeviceTemplate(DeviceTemplateParameters templateParameters)
            : base(templateParameters)
        {
        }

        private KeypadDeviceTemplate(ITemplateParameters deviceParameters,
                                 ProjectDomainObjectBase belridorParent) :
            base(deviceParameters, belridorParent)
        {

        }
        #endregion

        #region Create Methods 
        /// <summary>
        /// Builds a template under the given parent through the private constructor.
        /// </summary>
        internal static KeypadDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new KeypadDeviceTemplate(deviceParameters, belridorParent);
        }
        #endregion

        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            uint? colorInfoId = reader.GetUInt32("ColorInfoId");

            // A stored colour wins; the project lookup only fills in templates saved without one,
            // after which the next save stores that colour's Id.
            if (colorInfoId.HasValue is true)
            {
                DeviceTemplateParameters.SetProperty(Parameter.ColorInfo, ColorInfo.Fetch(colorInfoId.Value));
            }
            else
            {
                DeviceTemplateParameters.SetProperty(Parameter.ColorInfo, Project.Fetch().GetColorInfo(ModelInfo));
            }

            DeviceTemplateParameters.SetProperty(Parameter.RequiresBackBox, reader.GetBool(Parameter.RequiresBackBox));
            SuppressEvent = false;
        }

        protected override void WriteSpecificProperties(IWriter writer)
        {
            int? dummy = null;
            bool? opt = null;
            string dummyString = string.Empty;

            // Relies on the load having set ColorInfo; the Id written here is what the next load
            // finds in ColorInfoId.
            writer.Write(Parameter.ColorInfoId, DeviceTemplateParameters.GetProperty<ColorInfo>(Parameter.ColorInfo).Id);
            writer.Write(Parameter.PowerPanelModelSolutionId, dummy);
            writer.Write(Parameter.HardwareModelSolutionId, dummy);
            writer.Write(Parameter.PowerSupplyModelInfoId, dummy);
            writer.Write(Parameter.ShadeGroupCount, dummy);
            writer.Write(Parameter.UseLensMaskingKit, opt);
            writer.Write(Parameter.UseRecessedMountingBracket, opt);
            writer.Write(Parameter.RequiresTranslucentLid, opt);
            writer.Write(Parameter.RequiresPicoPedestal, opt);
            writer.Write(Parameter.RequiresReplacementKey, opt);
            // The flag goes back under the same RequiresBackBox name it was read from.
            writer.Write(Parameter.RequiresBackBox, DeviceTemplateParameters.GetProperty<bool>(Parameter.RequiresBackBox));
            writer.Write(Parameter.RequiresThirdPartySwitch, opt);

            writer.Write(Parameter.ModelNumber, dummyString);
            writer.Write(Parameter.Description, dummyString);
            writer.Write(Parameter.CustomControlData, dummyString);
        }
    }
}
