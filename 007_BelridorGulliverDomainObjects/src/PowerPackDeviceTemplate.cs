/*
 * Loads and saves a power pack template's colour and third-party-switch option. The colour comes
 * from the stored ColorInfoId, or, for a null id, from the project's colour for the template's
 * ModelInfo. The switch flag is copied from the reader. On save the colour Id and the flag are
 * written, and every other shared option column gets null or string.Empty.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class PowerPackDeviceTemplate : DeviceTemplateBase
    {
        #region Constructors 
        internal PowerPackDeviceTemplate(DeviceTemplateParameters templateParameters)
            : base(templateParameters)
        {
        }

        private PowerPackDeviceTemplate(ITemplateParameters deviceParameters,
                                ProjectDomainObjectBase belridorParent) :
            base(deviceParameters, belridorParent)
        {

        }
        #endregion

        #region Create Methods 
        /// <summary>
        /// Builds a parented template via the private constructor.
        /// </summary>
        internal static PowerPackDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new PowerPackDeviceTemplate(deviceParameters, belridorParent);
        }
        #endregion

        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            uint? colorInfoId = reader.GetUInt32("ColorInfoId");

            // A stored colour id is fetched directly; a null one falls back to the project, and
            // that colour's Id is what the next save writes.
            if (colorInfoId.HasValue is true)
            {
                DeviceTemplateParameters.SetProperty(Parameter.ColorInfo, ColorInfo.Fetch(colorInfoId.Value));
            }
            else
            {
                DeviceTemplateParameters.SetProperty(Parameter.ColorInfo, Project.Fetch().GetColorInfo(ModelInfo));
            }

            // Read by a literal column name rather than a Parameter constant; the write below uses
            // Parameter.RequiresThirdPartySwitch, so the two names must stay the same for the flag
            // to round-trip.
            DeviceTemplateParameters.SetProperty(Parameter.RequiresThirdPartySwitch, reader.GetBool("RequiresThirdPartySwitch"));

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
            writer.Write(Parameter.RequiresPicoPedestal, opt);
            writer.Write(Parameter.RequiresReplacementKey, opt);
            writer.Write(Parameter.RequiresBackBox, opt);
            // The flag written here is the one the load set from the reader.
            writer.Write(Parameter.RequiresThirdPartySwitch, DeviceTemplateParameters.GetProperty<bool>(Parameter.RequiresThirdPartySwitch));

            writer.Write(Parameter.ModelNumber, dummyString);
            writer.Write(Parameter.Description, dummyString);
            writer.Write(Parameter.CustomControlData, dummyString);
        }
    }
}
