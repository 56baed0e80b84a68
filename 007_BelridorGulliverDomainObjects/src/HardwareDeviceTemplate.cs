/*
 * Loads and saves the hardware-controller options of a device template. On load it picks a model
 * solution according to the enclosure type of the template's ModelInfo. On save it writes that
 * solution's id into the shared column set. InitializeSpecificProperties must run before
 * WriteSpecificProperties, because the write reads the HardwareModelSolution property, which only
 * the load sets. Every other option column is written as null, and the three text columns as
 * string.Empty.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    internal class HardwareDeviceTemplate : DeviceTemplateBase
    {
        #region Constructors 
        internal HardwareDeviceTemplate(DeviceTemplateParameters templateParameters)
            : base(templateParameters)
        {
        }

        private HardwareDeviceTemplate(ITemplateParameters deviceParameters,
                                 ProjectDomainObjectBase belridorParent) :
            base(deviceParameters, belridorParent)
        { }
        #endregion

        #region Create Methods 
        /// <summary>
        /// Factory entry point for templates tied to a parent; the private constructor it wraps is
        /// reached only from here.
        /// </summary>
        internal static HardwareDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new HardwareDeviceTemplate(deviceParameters, belridorParent);
        }
        #endregion
        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            // The enclosure type decides both the calculator's type argument and whether any
            // solution is set at all; for an enclosure type outside the three tested below,
            // HardwareModelSolution is left as it was.
            var serverSystemInformation = GetProperty<ModelInfo>(Parameter.ModelInfo);
            if (serverSystemInformation.EnclosureInfo.EnclosureType is EnclosureType.QSNET_SYSTEM_CONTROLLER)
            {
                // Value makes a non-null HardwareModelSolutionId a precondition for this enclosure
                // type; a null id throws InvalidOperationException.
                DeviceTemplateParameters.SetProperty(Parameter.HardwareModelSolution,
                    DesktopServerCalculator.Instance.GetModelSolution<DesktopType>(reader.GetUInt32(Parameter.HardwareModelSolutionId).Value, serverSystemInformation.EnclosureInfo.EnclosureType));
            }
            else if (serverSystemInformation.EnclosureInfo.EnclosureType is EnclosureType.TABLETOP_SYSTEM_CONTROLLER ||
                serverSystemInformation.EnclosureInfo.EnclosureType is EnclosureType.TOUCHSCREEN_1)
            {
                // Tabletop controllers and TOUCHSCREEN_1 share the ServerType lookup; the
                // enclosure type is still passed along with the id.
                DeviceTemplateParameters.SetProperty(Parameter.HardwareModelSolution,
                    DesktopServerCalculator.Instance.GetModelSolution<ServerType>(reader.GetUInt32(Parameter.HardwareModelSolutionId).Value, serverSystemInformation.EnclosureInfo.EnclosureType));
            }
            SuppressEvent = false;
        }

        protected override void WriteSpecificProperties(IWriter writer)
        {
            int? dummy = null;
            bool? opt = null;
            string dummyString = string.Empty;

            writer.Write(Parameter.ColorInfoId, dummy);
            writer.Write(Parameter.PowerPanelModelSolutionId, dummy);
            // This is the only column given a value: the DesktopServerInfoId of the solution set
            // during load, which the next load reads back as HardwareModelSolutionId.
            writer.Write(Parameter.HardwareModelSolutionId, DeviceTemplateParameters.GetProperty<HardwareModelSolution>(Parameter.HardwareModelSolution).DesktopServerInfoId);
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
