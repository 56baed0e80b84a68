/*
 * Loads and saves a keyswitch template's colour and replacement-key option. The colour is taken
 * from the stored ColorInfoId when that column has a value, and otherwise from the project's
 * colour for the template's ModelInfo. RequiresReplacementKey is copied straight from the reader.
 * The save writes the colour's Id and the flag, and fills every other shared option column with
 * null or string.Empty, the same column set the other templates write.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    internal class KeyswitchDeviceTemplate : DeviceTemplateBase
    {
        #region Constructors 
        internal KeyswitchDeviceTemplate(DeviceTemplateParameters templateParameters)
            : base(templateParameters)
        {
        }

        private KeyswitchDeviceTemplate(ITemplateParameters deviceParameters,
                                ProjectDomainObjectBase belridorParent) :
            base(deviceParameters, belridorParent)
        {

        }
        #endregion

        #region Create Methods 
        /// <summary>
        /// Builds a template under the given parent; the private constructor is reached only from
        /// here.
        /// </summary>
        internal static KeyswitchDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new KeyswitchDeviceTemplate(deviceParameters, belridorParent);
        }
        #endregion

        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            uint? colorInfoId = reader.GetUInt32("ColorInfoId");

            // With a null ColorInfoId the project supplies the colour; the next save stores its
            // Id, so later loads take the first branch.
            if (colorInfoId.HasValue is true)
            {
                DeviceTemplateParameters.SetProperty(Parameter.ColorInfo, ColorInfo.Fetch(colorInfoId.Value));
            }
            else
            {
                DeviceTemplateParameters.SetProperty(Parameter.ColorInfo, Project.Fetch().GetColorInfo(ModelInfo));
            }

            DeviceTemplateParameters.SetProperty(Parameter.RequiresReplacementKey, reader.GetBool(Parameter.RequiresReplacementKey));
            SuppressEvent = false;
        }

        protected override void WriteSpecificProperties(IWriter writer)
        {
            int? dummy = null;
            bool? opt = null;
            string dummyString = string.Empty;

            // The Id of whichever colour the load chose, stored or project-supplied.
            writer.Write(Parameter.ColorInfoId, DeviceTemplateParameters.GetProperty<ColorInfo>(Parameter.ColorInfo).Id);
            writer.Write(Parameter.PowerPanelModelSolutionId, dummy);
            writer.Write(Parameter.HardwareModelSolutionId, dummy);
            writer.Write(Parameter.PowerSupplyModelInfoId, dummy);
            writer.Write(Parameter.ShadeGroupCount, dummy);
            writer.Write(Parameter.UseLensMaskingKit, opt);
            writer.Write(Parameter.UseRecessedMountingBracket, opt);
            writer.Write(Parameter.RequiresTranslucentLid, opt);
            writer.Write(Parameter.RequiresPicoPedestal, opt);
            // The replacement-key flag goes back under the column it was read from; it is the only
            // option column this template fills.
            writer.Write(Parameter.RequiresReplacementKey, DeviceTemplateParameters.GetProperty<bool>(Parameter.RequiresReplacementKey));
            writer.Write(Parameter.RequiresBackBox, opt);
            writer.Write(Parameter.RequiresThirdPartySwitch, opt);

            writer.Write(Parameter.ModelNumber, dummyString);
            writer.Write(Parameter.Description, dummyString);
            writer.Write(Parameter.CustomControlData, dummyString);
        }
    }
}
