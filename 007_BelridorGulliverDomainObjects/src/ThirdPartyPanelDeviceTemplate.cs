/*
 * Loads and saves a third-party panel template, whose only specific data are the free-text model
 * number and description. Both strings are copied from the reader into the template parameters on
 * load and written back under the same names on save. Every other shared option column is written
 * as null, and CustomControlData as string.Empty. There is no colour or model-solution lookup, so
 * nothing beyond the reader is consulted.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ThirdPartyPanelDeviceTemplate : DeviceTemplateBase
    {
        internal ThirdPartyPanelDeviceTemplate(DeviceTemplateParameters parameters) : base(parameters)
        {
        }

        #region Constructors 
        private ThirdPartyPanelDeviceTemplate(ITemplateParameters deviceParameters,
                                      ProjectDomainObjectBase belridorParent ) :
            base(deviceParameters, belridorParent)
        {
        }
        #endregion

        #region Create Methods 
        /// <summary>
        /// Builds a parented template through the private constructor.
        /// </summary>
        internal static ThirdPartyPanelDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new ThirdPartyPanelDeviceTemplate(deviceParameters, belridorParent);
        }
        #endregion

        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            SuppressEvent = true;

            // Strings are stored as read, with no trimming or check, so whatever text the column
            // holds is kept unchanged, null included.
            DeviceTemplateParameters.SetProperty(Parameter.ModelNumber, reader.GetString(Parameter.ModelNumber));
            DeviceTemplateParameters.SetProperty(Parameter.Description, reader.GetString(Parameter.Description));

            SuppressEvent = false;
        }

        protected override void WriteSpecificProperties(IWriter writer)
        {
            int? dummy = null;
            bool? opt = null;
            string dummyString = string.Empty;

            writer.Write(Parameter.ColorInfoId, dummy);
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
            writer.Write(Parameter.RequiresThirdPartySwitch, opt);

            // Written from the parameters the load set, so a load followed by a save stores the
            // same two strings.
            writer.Write(Parameter.ModelNumber, DeviceTemplateParameters.GetProperty<string>(Parameter.ModelNumber));
            writer.Write(Parameter.Description, DeviceTemplateParameters.GetProperty<string>(Parameter.Description));
            writer.Write(Parameter.CustomControlData, dummyString);
        }
    }
}
