/*
 * Loads and saves a power panel template's model solution, which is keyed by the template's
 * ModelInfo Id together with a stored solution id. On load, a stored PowerPanelModelSolutionId
 * picks a specific solution from PowerPanelCalculator, and a null id takes the calculator's
 * default for the model. On save, the solution's PowerPanelInfoId goes into that same column. All
 * other shared option columns are written as null or string.Empty.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class PowerPanelDeviceTemplate : DeviceTemplateBase
    {
        #region Constructors 
        internal PowerPanelDeviceTemplate(DeviceTemplateParameters templateParameters)
            : base(templateParameters)
        {
        }

        private PowerPanelDeviceTemplate(ITemplateParameters deviceParameters,
                                ProjectDomainObjectBase belridorParent) :
            base(deviceParameters, belridorParent)

        {

        }
        #endregion

        #region Create Methods 
        internal static PowerPanelDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new PowerPanelDeviceTemplate(deviceParameters, belridorParent);
        }
        #endregion

        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            // ment is the template's ModelInfo; only its Id is used, as the calculator's lookup
            // key.
            var ment = GetProperty<ModelInfo>(Parameter.ModelInfo);

            // Example: a stored id of 4 asks the calculator for solution 4 of this model; a null
            // id falls through to the default, whose PowerPanelInfoId is then saved, so a later
            // load finds an id and takes this first branch.
            if (reader.GetUInt32(Parameter.PowerPanelModelSolutionId).HasValue)
            {
                DeviceTemplateParameters.SetProperty(Parameter.PowerPanelModelSolution,
                   PowerPanelCalculator.Instance.GetPowerPanelModelSolution(ment.Id, reader.GetUInt32(Parameter.PowerPanelModelSolutionId).Value));
            }
            else
            {
                DeviceTemplateParameters.SetProperty(Parameter.PowerPanelModelSolution,
                    PowerPanelCalculator.Instance.GetDefaultPowerPanelModelSolution(ment.Id));
            }

            SuppressEvent = false;
        }

        protected override void WriteSpecificProperties(IWriter writer)
        {
            int? dummy = null;
            bool? opt = null;
            string dummyString = string.Empty;

            writer.Write(Parameter.ColorInfoId, dummy);
            // The solution's PowerPanelInfoId is what GetPowerPanelModelSolution receives as its
            // second argument on the next load.
            writer.Write(Parameter.PowerPanelModelSolutionId, DeviceTemplateParameters.GetProperty<PowerPanelModelSolution>(Parameter.PowerPanelModelSolution).PowerPanelInfoId);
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

            writer.Write(Parameter.ModelNumber, dummyString);
            writer.Write(Parameter.Description, dummyString);
            writer.Write(Parameter.CustomControlData, dummyString);
        }
    }
}
