/*
 * Loads and saves a panel template whose solution is looked up by ModelInfo Id and a stored id. It
 * also keeps a model number and a list of uint values stored as JSON text. The solution id shares
 * the PowerPanelModelSolutionId column with power panel templates, and the list lives in the
 * CustomControlData column. Load must run before save, since the save reads QSPanelSolution and
 * the list from the template parameters.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Newtonsoft.Json;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects
{
    internal class QSPanelDeviceTemplate : DeviceTemplateBase
    {
        internal QSPanelDeviceTemplate(DeviceTemplateParameters parameters) : base(parameters)
        {
        }

        #region Constructors 
        private QSPanelDeviceTemplate(ITemplateParameters deviceParameters,
                                      ProjectDomainObjectBase belridorParent ) :
            base(deviceParameters, belridorParent)
        {
        }
        #endregion

        #region Create Methods 
        internal static QSPanelDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new QSPanelDeviceTemplate(deviceParameters, belridorParent);
        }
        #endregion

        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            SuppressEvent = true;

            // Value makes a non-null PowerPanelModelSolutionId a precondition: unlike power panels
            // there is no default solution, and a null id throws InvalidOperationException.
            DeviceTemplateParameters.SetProperty(Parameter.QSPanelSolution, 
                Singleton<QSPanelSolutionCalculator>.Instance.GetQSPanelSolution(ModelInfo.Id, reader.GetUInt32(Parameter.PowerPanelModelSolutionId).Value));
            DeviceTemplateParameters.SetProperty(Parameter.ModelNumber, reader.GetString(Parameter.ModelNumber));

            var customControlData = reader.GetString(Parameter.CustomControlData);
            // A null column leaves CustomControlData unset. Example: the text [3,7] becomes a
            // List<uint> holding 3 and 7.
            if (customControlData != null)
            {
                DeviceTemplateParameters.SetProperty(Parameter.CustomControlData, JsonConvert.DeserializeObject<List<uint>>(customControlData));
            }

            SuppressEvent = false;
        }

        protected override void WriteSpecificProperties(IWriter writer)
        {
            int? dummy = null;
            bool? opt = null;
            string dummyString = string.Empty;

            writer.Write(Parameter.ColorInfoId, dummy);
            // QSPanelInfoId goes into the column the load reads as the solution id.
            writer.Write(Parameter.PowerPanelModelSolutionId, DeviceTemplateParameters.GetProperty<QSPanelSolution>(Parameter.QSPanelSolution).QSPanelInfoId);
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

            writer.Write(Parameter.ModelNumber, DeviceTemplateParameters.GetProperty<string>(Parameter.ModelNumber));
            writer.Write(Parameter.Description, dummyString);
            // Newtonsoft writes a null list as the text null, which the load deserialises back to
            // a null list; a list of 3 and 7 is written as [3,7].
            writer.Write(Parameter.CustomControlData, JsonConvert.SerializeObject(DeviceTemplateParameters.GetProperty<List<uint>>(Parameter.CustomControlData)));
        }
    }
}
