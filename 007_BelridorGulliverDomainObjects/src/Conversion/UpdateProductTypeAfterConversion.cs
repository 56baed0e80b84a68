/*
 * When a project saved as a Quantum product is opened by a build configured as a StandAlone
 * product, switches the project to the configured product type. It first replaces every
 * third-party device whose model is flagged IsTwoThirtyVoltsThermostat with a device built from
 * the template for model id 4121. Next it runs the UpdateProductType.sql resource script. Finally
 * it calls upd_Version with the current software's DB and GUI versions, the configured product
 * type and operation type 1. The device replacement saves the project before the script runs.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.DomainObjects.Conversion
{
    /// <summary>
    /// Database Version is forced upgraded except in cases where Product Type changes as well
    /// In such project the original version has to be key.
    /// Eg: .lidf converted to StandAlone we need to up Product Type GUI and DB both from .lidf to StandAlone.
    /// </summary>
    public class UpdateProductTypeAfterConversion
    {
		// The Quantum/StandAlone product management is maintained across some 3 places AND it uses switch statements without default conditions
		// Therefore any change of a ProductType enum value from one category to another (Quantum->StandAlone, or LiDF->Quantum) will lead
		// to a product crash without a big number of specific handling/changes in several places
		// At this moment QS traverses towards reduction of product types (merging two into one) only and therefore we need the below conversion
		// But if at any time QS product devision splits or changes - the below will have to be modified
        private const string SQLSERVER_SCRIPT_PATH = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.PostConversionScripts.";
		/// <summary>
		/// File name appended to SQLSERVER_SCRIPT_PATH to form the resource name.
		/// </summary>
		private const string UpdateProductType = "UpdateProductType.sql";
		private const byte ForcedUpdateOperationType = 1;
		/// <summary>
		/// Model id whose template replaces each matching thermostat.
		/// </summary>
		private const uint EcoStatControlModelInfoId = 4121;

		public static void Convert(GulliverApplicationId softwareApplicationId, ProductType dbProductType, IDBConversionInformation dbConversionInformation)
        {
            // Both conditions must hold: the project's stored product type is Quantum and the
            // running configuration is StandAlone.
            if (dbProductType.IsQuantumProduct() && GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())
            {
                //PlugInUnit converted to Thermostat assigned to link.
                ReplaceDeviceBeforeChangingProductType();

                // The script's connection is disposed before the version update, which uses its
                // own provider.
                using (dbConversionInformation.CreateNewOpenConnectionWithOptionalTransaction())
                {
                    ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, SQLSERVER_SCRIPT_PATH + UpdateProductType);
                }

                // All six version numbers come from the current software version, so the project
                // is recorded at the running version together with its new product type.
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("upd_Version"))
                {
                    provider.Add("@DBMajorVersion", DatabaseVersionManager.CurrentSoftwareVersion.DBVersion.MajorVersion);
                    provider.Add("@DBMinorVersion", DatabaseVersionManager.CurrentSoftwareVersion.DBVersion.MinorVersion);
                    provider.Add("@DBReleaseVersion", DatabaseVersionManager.CurrentSoftwareVersion.DBVersion.ReleaseVersion);
                    provider.Add("@GUIMajorVersion", DatabaseVersionManager.CurrentSoftwareVersion.GUIVersion.MajorVersion);
                    provider.Add("@GUIMinorVersion", DatabaseVersionManager.CurrentSoftwareVersion.GUIVersion.MinorVersion);
                    provider.Add("@GUIReleaseVersion", DatabaseVersionManager.CurrentSoftwareVersion.GUIVersion.ReleaseVersion);
                    // The enum is sent as its int value.
                    provider.Add("@ProductType", (int)GulliverConfiguration.Instance.ProductType);
                    provider.Add("@VersionOperationType", ForcedUpdateOperationType);
                    provider.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Replaces each matching thermostat in the cache with a device built from the model 4121
        /// template, then saves. The save happens only when at least one device was found.
        /// </summary>
        private static void ReplaceDeviceBeforeChangingProductType()
        {
            //PlugInUnit converted to Thermostat assigned to link 
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.ThirdPartyDevice);
            // Deferred query: Any and ForEach below each scan the cached third-party devices
            // again.
            var allPlugInUnitThermostats = Cache.GetCache()
                                .GetAll(ObjectType.ThirdPartyDevice)
                                .OfType<ThirdPartyDevice>()
                                .Where(device => device.ModelInfo.IsTwoThirtyVoltsThermostat);
            if(allPlugInUnitThermostats.Any())
            {
                allPlugInUnitThermostats.ForEach(thermoStatDevice =>
                {
                    // The template is fetched again for every device.
                    var templateToReplace = DeviceTemplateFactory.Instance.GetTemplate(ModelInfo.Fetch(EcoStatControlModelInfoId), true);
                    // A device with a default graphical object is replaced on its parent floor's
                    // canvas using that object's drawing data. Otherwise the replacement goes
                    // through ReplaceCanvasChildItemCommand on the parent enclosure's floor.
                    if (thermoStatDevice.DefaultAssignedGraphicalObject != null)
                    {
                        var graphicalObject = thermoStatDevice.DefaultAssignedGraphicalObject;
                        var parentFloor = thermoStatDevice.DefaultParentFloor;
                        (parentFloor.ReplaceCanvasChildItem(graphicalObject.GetDrawingData() as IShapeData, graphicalObject, templateToReplace)[0] as IGraphicalDomainObject).GetAssociatedDomainObject();
                    }
                    else
                    {
                        // A thermostat without a graphical object must have an Enclosure parent;
                        // the direct cast throws InvalidCastException otherwise.
                        var enclosure = (Enclosure)thermoStatDevice.BelridorParent;
                        // A null graphical object is passed because this device has none on the
                        // canvas.
                        var command = new Gulliver.DomainObjects.Commands.ReplaceCanvasChildItemCommand(enclosure.DefaultParentFloor, null, enclosure, templateToReplace);
                        command.Execute();
                        var newDevice = command.NewDomainObject;
                    }
                });

                // Runs once after all replacements.
                Project.SaveProject(false, true);
                Project.Fetch().Dispose();
            }
        }
    }
}
