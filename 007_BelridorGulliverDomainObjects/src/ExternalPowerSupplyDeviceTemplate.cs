/*
 * Device template for external power supplies, which keeps one extra setting, the power supply
 * model info, in its template parameters. Database loads use the parameters-only constructor,
 * while new templates are made through Create with a parent. On load, the optional
 * PowerSupplyModelInfoId column becomes a ModelInfo parameter. On save, the full set of template
 * columns is written, with every column this type does not use given null or strVal.
 */
using Belridor.Gulliver.Infrastructure;
using DAL = Belridor.PCDesigner.DatabaseAccessServices;
using Infra = Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    using InfoObjects = Belridor.Gulliver.InfoObjects.ModelInfo;

    internal class ExternalPowerSupplyDeviceTemplate : DeviceTemplateBase
    {
        internal ExternalPowerSupplyDeviceTemplate(DeviceTemplateParameters templateParameters)
            : base(templateParameters)
        {
        }

        private ExternalPowerSupplyDeviceTemplate(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
            : base(deviceParameters, belridorParent)
        {
        }

        internal static ExternalPowerSupplyDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new ExternalPowerSupplyDeviceTemplate(deviceParameters, belridorParent);
        }

        protected override void InitializeSpecificProperties(DAL.IBelridorDataReader reader)
        {
            // Events are suppressed so that setting the parameter raises no change notifications,
            // and then switched off again.
            this.SuppressEvent = true;

            uint? powerSupply = reader.GetUInt32("PowerSupplyModelInfoId");
            // A null column leaves the parameter unset, so the template has no power supply model.
            if (powerSupply != null)
            {
                this.DeviceTemplateParameters.SetProperty(Parameter.PowerSupplyModelInfo, InfoObjects.ModelInfoController.GetController().GetModelInfo((uint)powerSupply));
            }

            this.SuppressEvent = false;
        }

        protected override void WriteSpecificProperties(Infra.DomainObjectFramework.IWriter writer)
        {
            int? intVal = null;
            bool? boolVal = null;
            string strVal = string.Empty;

            // Columns this template kind doesn't use are written as null, so every saved row
            // carries the complete column set.
            writer.Write("ColorInfoId", intVal);
            writer.Write("PowerPanelModelSolutionId", intVal);
            writer.Write("HardwareModelSolutionId", intVal);


            // A template with no power supply writes null here, so a later load leaves the
            // parameter unset again.
            InfoObjects.ModelInfo powerSupplyModelInfo = this.DeviceTemplateParameters.GetProperty<InfoObjects.ModelInfo>(Parameter.PowerSupplyModelInfo);
            if (powerSupplyModelInfo != null)
            {
                writer.Write("PowerSupplyModelInfoId", powerSupplyModelInfo.Id);
            }
            else
            {
                writer.Write("PowerSupplyModelInfoId", intVal);
            }

            writer.Write("ShadeGroupCount", intVal);
            writer.Write("UseLensMaskingKit", boolVal);
            writer.Write("UseRecessedMountingBracket", boolVal);
            writer.Write("RequiresTranslucentLid", boolVal);
            writer.Write("RequiresPicoPedestal", boolVal);
            writer.Write("RequiresReplacementKey", boolVal);
            writer.Write("RequiresBackBox", boolVal);
            writer.Write("RequiresThirdPartySwitch", boolVal);
            writer.Write("ModelNumber", strVal);
            writer.Write("Description", strVal);
            writer.Write("CustomControlData", strVal);
        }


    }
}
