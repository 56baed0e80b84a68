/*
 * Switches enclosures and enclosure devices to a new model info fetched by id, and supplies
 * lookups that decide which model or smart-lamp fixture type an enclosure should become. For an
 * Enclosure, Migrate replaces its drawing on the floor with one built from a template for the new
 * model. It then hands the old template to PaletteHelper.Delete, which removes it only when
 * nothing else uses it. Enclosure devices change model directly instead. Both public entry points
 * skip silently when the id fetches nothing, and send failures to the supplied handler, rethrowing
 * when none is given. The two static maps are fixed lookups that are only read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.AthenaMigration
{
    internal static class ModelInfoMigrationHelper
    {
        /// <summary>
        /// Map LD model info Vs Athena ModelInfo as given in below table with exceptions.
        /// 
        /// Initially, hex is loaded with model info Id from LD which then get updated.
        /// 
        ///  Model type                        Part Number     New Model Info Id      Ld Model Info Id
        ///  ProVue Precision Calibrated LED   PR-#C1LB1PC     1888                   2011
        ///  ProVue Precision Calibrated LED   PR-#C1FB1PC     1889                   2012
        ///  ProVue Premium Calibrated LED     PR-#C1P8         1887                   2015
        ///  Hex Precision Calibrated LED      HWI-#C2S13PW     2386                   2018
        /// </summary>
        public static void MigrateEnclosure(Project project, Enclosure enclosure, uint newModelInfoId, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, System.Threading.CancellationToken cancellationToken)
        {
            // When Fetch returns null for the id, the method returns without touching the
            // enclosure and without logging anything.
            var newModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(newModelInfoId);
            if (newModelInfo != null)
            {
                // With a handler present, a failure in Migrate is reported and the caller can go
                // on to the next enclosure; without one the bare throw lets the original exception
                // propagate with its stack intact.
                try
                {
                    Migrate(project, enclosure, newModelInfo, ExceptionHandler, MessageLogger, cancellationToken);
                }
                catch (Exception ex)
                {
                    if (ExceptionHandler != null)
                    {
                        ExceptionHandler(ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Map LD model info Vs Athena ModelInfo as given in below table with exceptions.
        /// 
        /// Initially, hex is loaded with model info Id from LD which then get updated.
        /// 
        ///  Model type                        Part Number     New Model Info Id      Ld Model Info Id
        ///  ProVue Precision Calibrated LED   PR-#C1LB1PC     1888                   2011
        ///  ProVue Precision Calibrated LED   PR-#C1FB1PC     1889                   2012
        ///  ProVue Premium Calibrated LED     PR-#C1P8         1887                   2015
        ///  Hex Precision Calibrated LED      HWI-#C2S13PW     2386                   2018
        /// </summary>
        public static void MigrateEnclosure(Project project, EnclosureDevice enclosureDevice, uint newModelInfoId, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, System.Threading.CancellationToken cancellationToken)
        {
            var newModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(newModelInfoId);
            if (newModelInfo != null)
            {
                try
                {
                    // Unlike the Enclosure overload, no template or drawing is replaced and
                    // nothing is logged; only the device's model info changes.
                    enclosureDevice.ChangeModelInfo(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(newModelInfoId));
                }
                catch (Exception ex)
                {
                    if (ExceptionHandler != null)
                    {
                        ExceptionHandler(ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// True only for enclosures whose model has enclosure info and whose enclosure type is a
        /// key of enclosureTypeToOblaniaFixtureTypeMap, such as OblaniaKitKat; the null-conditional
        /// chain turns a null enclosure, model info or enclosure info into false instead of an
        /// exception.
        /// </summary>
        internal static bool IsEnclosureToBeReplacedWithOblaniaLoad(this Enclosure enclosure)
        {
            return ((enclosure?.ModelInfo?.EnclosureInfo != null) && enclosureTypeToOblaniaFixtureTypeMap.ContainsKey(enclosure.ModelInfo.EnclosureInfo.EnclosureType));
        }

        /// <summary>
        /// Returns SmartLampFixtureType.None for any type not in the map, so callers can test the
        /// result against None; OblaniaN3Linear, for example, yields N3Linear.
        /// </summary>
        internal static SmartLampFixtureType GetSmartLampFixtureTypeForConversion(this EnclosureType enclosureType)
        {
            SmartLampFixtureType retType = SmartLampFixtureType.None;

            if (enclosureTypeToOblaniaFixtureTypeMap.ContainsKey(enclosureType)) {
                retType = enclosureTypeToOblaniaFixtureTypeMap[enclosureType];
            }

            return retType;
        }

        /// <summary>
        /// Unmapped ids pass straight through: 2011 yields 1888, while an id absent from
        /// athenaModelMap, such as 1888 itself, comes back unchanged, so converting an already
        /// converted id is harmless.
        /// </summary>
        internal static uint GetAthenaModelInfoForConversion(uint ldModelInfoId)
        {
            uint retModelInfoId = ldModelInfoId;

            if (athenaModelMap.ContainsKey(ldModelInfoId))
            {
                retModelInfoId = athenaModelMap[ldModelInfoId];
            }

            return retModelInfoId;
        }

        /// <summary>
        /// Looks up the project's template for the enclosure's current model first, because that
        /// template is deleted only after the enclosure has been moved off it.
        /// </summary>
        private static void Migrate(Project project, Enclosure enclosure, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo newModelInfo, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, System.Threading.CancellationToken cancellationToken)
        {
            var oldTemplate = project.ObservableDeviceTemplates.FirstOrDefault((DeviceTemplateReadOnly template) => template.ModelInfo.Id == enclosure.ModelInfo.Id);
            // With no matching template, an enclosure whose devices include a DALI or Eco ballast
            // type is not redrawn: the switch leg of the first such device's first controller has its
            // interface updated to the new model, and the method returns. Enclosures without such
            // devices fall through to the normal replacement.
            if (oldTemplate == null)
            {
                if (enclosure.ObservableEnclosureDevices.Any(ed => ed.ModelInfo.EnclosureDeviceInfo.IsDALIOrEcoBallastDeviceType))
                {
                    SwitchLeg swl = enclosure.ObservableEnclosureDevices.First(ed => ed.ModelInfo.EnclosureDeviceInfo.IsDALIOrEcoBallastDeviceType).GetSwitchLegControllers().First().AssignedSwitchLeg;
                    DomainObjectUtilities.UpdateInterface(newModelInfo, swl); // Make sure the enclosure device interface matches the new model.
                    return;
                }
            }

            // The template for the new model comes from the shared DeviceTemplateFactory instance
            // and is used by both replacement paths below.
            DeviceTemplateReadOnly newTemplate = DeviceTemplateFactory.Instance.GetTemplate(newModelInfo, true);

            GraphicalDomainObjectBase gEnclosure = enclosure.DefaultAssignedGraphicalObject;

            // An enclosure with a drawing is swapped on its parent floor using the drawing's
            // current shape data, so the new item takes the old one's place. One without a drawing
            // goes through ReplaceCanvasChildItemCommand on its default parent floor, with no
            // graphical object.
            if (gEnclosure != null)
            {
                GraphicalSheet parentFloor = gEnclosure.DefaultParentFloor;
                IShapeData shapeData = ((IGraphicalDomainObject)gEnclosure).GetDrawingData() as IShapeData;
                ((IGraphicalDomainObject)parentFloor.ReplaceCanvasChildItem(shapeData, gEnclosure, newTemplate)[0]).GetAssociatedDomainObject();
            }
            else
            {
                new ReplaceCanvasChildItemCommand(enclosure.DefaultParentFloor, null, enclosure, newTemplate).Execute();
            }

            // The old template is deleted last because PaletteHelper.Delete keeps any template
            // that still has users; calling it before the replacement would leave the template in
            // place.
            if (oldTemplate != null)
            {
                PaletteHelper.Delete(oldTemplate, ExceptionHandler, MessageLogger, cancellationToken);
            }
        }

        /// <summary>
        /// A model counts as non-Athena when its toolbox platform flags lack the Athena bit.
        /// </summary>
        internal static bool IsNonAthenaPlatform(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            return !IsAthenaToolboxPlatformType(modelInfo.ToolboxPlatformTypes);
        }

        internal static bool IsAthenaToolboxPlatformType(ToolboxPlatformTypes toolboxPlatformTypes)
        {
            // Bit test on a flags value: a model tagged for Athena plus other platforms still
            // passes, since masking with Athena leaves exactly Athena, while a value of zero
            // fails.
            return (toolboxPlatformTypes & ToolboxPlatformTypes.Athena) == ToolboxPlatformTypes.Athena;
        }

        private static Dictionary<EnclosureType, SmartLampFixtureType> enclosureTypeToOblaniaFixtureTypeMap = new Dictionary<EnclosureType, SmartLampFixtureType>()
        {
            { EnclosureType.OblaniaN3, SmartLampFixtureType.N3Linear },
            { EnclosureType.KitKatPowerSupply, SmartLampFixtureType.KitKat },
            { EnclosureType.Orluna, SmartLampFixtureType.OrlunaFixture },
        };

        /// <summary>
        /// Keys are the model info ids being converted and values the ids they become; read only by
        /// GetAthenaModelInfoForConversion.
        /// </summary>
        private static Dictionary<uint, uint> athenaModelMap = new Dictionary<uint, uint>()
        {
            { 2011u, 1888u },
            { 2012u, 1889u },
            { 2015u, 1887u },
            { 2018u, 2386u },
        };
    }
}
