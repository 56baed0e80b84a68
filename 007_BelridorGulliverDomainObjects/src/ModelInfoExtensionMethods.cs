/*
 * Extension methods on ModelInfo that classify a device model by the first entry of its family
 * category list, by its enclosure or control station device info, or by its model appearance enum,
 * and that answer capacity and rendering questions. Several methods share one lookup: they fetch
 * the integrated fixture controllers from the FixtureControllerCalculator singleton and match on
 * the model Id. Canvas images come from a device template when one exists, and otherwise from the
 * static control image provider. CanRenderOnCanvas combines that image check with product master
 * list availability and template support. Link capacities come from the model's link info unless
 * ModelInfoController holds an override.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public static class ModelInfoExtensionMethods
    {
        public static CanvasImage GetCanvasImage(this ModelInfo modelInfo)
        {
            CanvasImage canvasImage = null;

            // The existence check has to come first because GetTemplate is only called for models
            // the factory reports as having a template.
            if (DeviceTemplateFactory.Instance.DoesTemplateExists(modelInfo))
            {
                canvasImage = DeviceTemplateFactory.Instance.GetTemplate(modelInfo).CanvasImage;
            }
            else
            {
                // With no template, the model's plain Image-type static image is used instead.
                canvasImage = GetCanvasImage(modelInfo, ImageType.Image);
            }
            return canvasImage;
        }

        public static CanvasImage GetCanvasImage(this ModelInfo modelInfo, ImageType imageType)
        {
            // The image name for the requested type is wrapped in a ControlStaticImageParam and
            // resolved by the shared control image provider.
            return DeviceTemplateReadOnly.GetControlImageProvider().GetCanvasImage(new ControlStaticImageParam(modelInfo.GetImageName(imageType)));
        }

        public static IEnumerable<LoadType> GetControllableLoadTypes(this ModelInfo modelInfo)
        {
            // When the model has any switch-leg controllers, only their load types are returned
            // and link nodes are ignored. Otherwise load types are derived from every link's type
            // through its ballast-link compatibility list. SelectMany does not remove duplicates,
            // and the result is evaluated lazily on enumeration.
            return modelInfo.SwitchLegControllerInfoList.Any() ? modelInfo.SwitchLegControllerInfoList.SelectMany(swlc => swlc.ControllableLoadTypeList)
                                      : modelInfo.LinkNodeInfoList.SelectMany(ln => ln.LinkInfoList).SelectMany(l => l.LinkType.GetCompatibleLoadTypeForBallastLinkType());
        }

        public static bool IsFanCoilUnitController(this ModelInfo modelInfo)
        {
            // Only the first family category decides; an empty list gives false rather than an
            // index error.
            return modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.FanCoilUnitController;
        }

        public static bool IsPalladiomFanCoilUnitController(this ModelInfo modelInfo)
        {
            return modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.PalladiomFCU;
        }



        /// <summary>
        /// Determines if a model(Enclosure Device Or Control Station Device) is a HVAC controller
        /// </summary>
        /// <param name="modelInfo">The model info</param>
        /// <returns>A boolean indicating whether the model is an HVAC controller or not</returns>
        public static bool IsFCUOrHVACController(this ModelInfo modelInfo)
        {
            // True for either a fan-coil unit controller by family category or a model that
            // IsResidentialHVACController accepts.
            return (IsFanCoilUnitController(modelInfo) || modelInfo.IsResidentialHVACController());
        }

        public static ObjectType GetFixtureTypeForIntegratedController(this ModelInfo modelInfo)
        {
            // GenericFixture is the result when the model is neither an integrated receptacle
            // controller nor a known integrated fixture controller.
            ObjectType fixtureType = ObjectType.GenericFixture;
            if (modelInfo.ControlStationDeviceInfo != null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.IntegratedReceptacleController)
            {
                fixtureType = ObjectType.ReceptacleFixture;                
            }
            else
            {
                // The first integrated controller whose model Id equals this model's Id wins;
                // other fields are not compared.
                var fixtureController = FixtureControllerCalculator.GetCalculator().GetFixtureControllers(FixtureControllerType.IntegratedController).FirstOrDefault(controller => controller.FixtureControllerModelInfo.Id == modelInfo.Id);
                if (fixtureController != null)
                {
                    fixtureType = FixtureControllerCalculator.GetCalculator().GetFixtureTypeForFixtureController(fixtureController);
                }
            }
            return fixtureType;
        }

        public static FixtureControllerMountType GetFixtureControllerMountType(this ModelInfo modelInfo)
        {
            var fixtureControllerMountType = FixtureControllerMountType.None;
            // Same Id-based lookup as above; None is returned when no integrated controller
            // matches.
            var fixtureController = FixtureControllerCalculator.GetCalculator().GetFixtureControllers(FixtureControllerType.IntegratedController).FirstOrDefault(controller => controller.FixtureControllerModelInfo.Id == modelInfo.Id);
            if (fixtureController != null)
            {
                fixtureControllerMountType = fixtureController.FixtureControllerMountType;
            }
            return fixtureControllerMountType;
        }

        public static bool IsLinkAssignableStandaloneDevice(this ModelInfo modelInfo)
        {
            // Only ETP devices can qualify; any link on any link node that supports device
            // assignment is enough.
            if (modelInfo.IsETPDevice())
            {
                return modelInfo.LinkNodeInfoList.Any(lni => lni.LinkInfoList.Any(li => li.LinkType.IsDeviceAssignmentSupported()));
            }
            else
            {
                return false;
            }
        }

        public static bool IsOblaniaFixtureController(this ModelInfo modelInfo)
        {
            var fixtureController = FixtureControllerCalculator.GetCalculator().GetFixtureControllers(FixtureControllerType.IntegratedController).FirstOrDefault(controller => controller.FixtureControllerModelInfo.Id == modelInfo.Id);
            // Reuses the integrated-controller lookup, then compares the matched controller's own
            // FixtureControllerType.
            return fixtureController != null && fixtureController.FixtureControllerType == FixtureControllerType.Oblania;
        }

        public static bool IsLimelightFixtureController(this ModelInfo modelInfo)
        {
            var fixtureController = FixtureControllerCalculator.GetCalculator().GetFixtureControllers(FixtureControllerType.IntegratedController).FirstOrDefault(controller => controller.FixtureControllerModelInfo.Id == modelInfo.Id);
            return fixtureController != null && fixtureController.FixtureControllerType == FixtureControllerType.Limelight;
        }

        public static bool CanRenderOnCanvas(this ModelInfo modelInfo)
        {
            bool canRender = false;

            // Models missing from the product master list never render, whatever their image or
            // obsolete state.
            if (ProductInfoHelper.IsModelinfoAvailableForProductMasterList(modelInfo.Id))
            {
                {
                    // A model renders if it has a canvas image or is not obsolete. For example, an
                    // obsolete model with no image gives false. GetCanvasImage is evaluated first,
                    // so the template or static image lookup always runs here.
                    canRender = modelInfo.GetCanvasImage() != null || (modelInfo.IsObsolete == false);
                }
            }
            // Even a renderable model is rejected when its enclosure or control station type does
            // not support device templates.
            return canRender && DoesDeviceSupportTemplate(modelInfo);
        }

        private static bool DoesDeviceSupportTemplate(ModelInfo modelInfo)
        {
            // Defaults to true for models with neither enclosure info nor control station device
            // info.
            bool doesDeviceSupportTemplate = true;
            
            // Enclosure info is checked before control station info, so a model with both is
            // judged only by its enclosure type.
            if (modelInfo.EnclosureInfo != null)
            {
                doesDeviceSupportTemplate = !modelInfo.EnclosureInfo.EnclosureType.IsDeviceTemplateNotSupported();
            }
            else if (modelInfo.ControlStationDeviceInfo != null)
            {
                // Integrated receptacle controllers and WirelessOutOfBoxExperience devices are the
                // control station types excluded.
                doesDeviceSupportTemplate =  modelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.IntegratedReceptacleController && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.WirelessOutOfBoxExperience;
            }

            return doesDeviceSupportTemplate;
        }

        public static bool IsCompatibleWithLinkType(this ModelInfo modelInfo, LinkType linkType)
        {
            // True when any link info on any link node has exactly the given link type.
            return modelInfo.LinkNodeInfoList
                            .SelectMany(ln => ln.LinkInfoList)
                            .Select(li => li.LinkType)
                            .Any(lt => lt == linkType);
        }

        public static int GetMaximumNumberOfBallastsOnEachLoop(this ModelInfo modelInfo)
        {
            // Enclosure device type takes precedence. An enclosure device of an unlisted type
            // returns 0 at once, without checking control station info.
            if (modelInfo.EnclosureDeviceInfo != null)
            {
                switch (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                {
                    case EnclosureDeviceType.QSM3Controller:
                    case EnclosureDeviceType.QSM4MhToBallastInterface:
                    case EnclosureDeviceType.QSMQ:
                    case EnclosureDeviceType.QSMUController:
                    case EnclosureDeviceType.QSLitController:
                        // For example, a QSMQ enclosure device allows 64 ballasts per loop, a
                        // QSMH3 controller 32 and the residential low-voltage controllers 3.
                        return 64;
                    case EnclosureDeviceType.QSMH3Controller:
                    case EnclosureDeviceType.QSMHSQController:
                        return 32;
                    case EnclosureDeviceType.ResiDinRailKPLVController4L:
                    case EnclosureDeviceType.ResiDinRailKPLVController2L:
                    case EnclosureDeviceType.ResiLVController:
                        return 3;
                    default:
                        return 0;
                }
            }

            if (modelInfo.ControlStationDeviceInfo != null)
            {
                // Only the two listed control station types report 64; every other model falls
                // through to 0.
                switch (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType)
                {
                    case ControlStationDeviceType.QSWMhQSEController:
                    case ControlStationDeviceType.HydrawiseSW:
                        return 64;
                }
            }

            return 0;
        }

        public static uint GetMaximumNumberOfDevices(this ModelInfo modelInfo, LinkInfo linkInfo)
        {
            // An override stored for this model Id and link type replaces the link's own limit,
            // but only when its maximum actually has a value.
            var linkInfoOverrideData = ModelInfoController.GetController().GetLinkInfoOverrideData(modelInfo.Id, linkInfo.LinkType);
            if (linkInfoOverrideData != null && linkInfoOverrideData.MaximumNumberOfDeivces.HasValue)
            {
                return linkInfoOverrideData.MaximumNumberOfDeivces.Value;
            }
            return linkInfo.MaximumNumberOfDevices;
        }

        public static bool IsSupportedInLineItems(this ModelInfo modelInfo)
        {
            // Each exclusion is a negative rule, so any single match removes the model from line
            // items. The null-conditional comparisons treat missing control station or enclosure
            // info as no match rather than throwing.
            return !(modelInfo.IsHWILegacyDevice() || modelInfo.IsGRXLegacyDevice() || modelInfo.IsCustomQSKeypad()
                    || modelInfo.ControlStationDeviceInfo?.ControlStationDeviceType == ControlStationDeviceType.MaximaController
                    || modelInfo.IsKIWIController() || modelInfo.IsAlisseKeypad()
                    || modelInfo.Is4ButtonEngravable || modelInfo.EnclosureInfo?.EnclosureType.IsQSDinRailPanel() == true);
        }

        public static bool IsScreamingCowbirdSensor(this ModelInfo modelInfo)
        {
            // Matches only when the first family category's Id is 1230 or 1231.
            return (modelInfo.FamilyCategoryInfoList.Count > 0 && (modelInfo.FamilyCategoryInfoList[0].Id == 1230 || modelInfo.FamilyCategoryInfoList[0].Id == 1231));
        }

        /// <summary>
        /// Returns True if the modelInfo parameter object is a corridor pico.
        /// </summary>
        /// <param name="modelInfo"></param>
        /// <returns></returns>
        public static bool IsCorridorPico(this ModelInfo modelInfo)
        {
            // ModelAppearance holds values of several appearance enums, so the type test must come
            // before the cast. Any other appearance kind returns false.
            if (modelInfo.ModelAppearance is ModelAppearanceType.PicoKits)
            {
                var picoKits = (ModelAppearanceType.PicoKits)modelInfo.ModelAppearance;
                return (picoKits == ModelAppearanceType.PicoKits.RoomCycleControlCorridorKit ||
                        picoKits == ModelAppearanceType.PicoKits.RoomCycleControlCorridorSimpleKit
                );
            }
            return false;
        }

        public static bool IsLVResiDinPanel(this ModelInfo modelInfo)
        {
            // Either condition qualifies: a residential DIN rail enclosure type, or a PNLKits
            // appearance of kpen_a or kpen.
            return modelInfo.EnclosureInfo.EnclosureType.IsResiDinRailPanel() ||
                   (modelInfo.ModelAppearance is ModelAppearanceType.PNLKits && (ModelAppearanceType.PNLKits)modelInfo.ModelAppearance == ModelAppearanceType.PNLKits.kpen_a) ||
                   (modelInfo.ModelAppearance is ModelAppearanceType.PNLKits && (ModelAppearanceType.PNLKits)modelInfo.ModelAppearance == ModelAppearanceType.PNLKits.kpen);
        }

        public static bool IsResiBreakerDinPanel(this ModelInfo modelInfo)
        {
            // Unlike IsLVResiDinPanel, both conditions are required: a residential DIN rail
            // enclosure and a PNLKits appearance of kto2 or kto2_a.
            return modelInfo.EnclosureInfo.EnclosureType.IsResiDinRailPanel() &&
                  ((modelInfo.ModelAppearance is ModelAppearanceType.PNLKits && (ModelAppearanceType.PNLKits)modelInfo.ModelAppearance == ModelAppearanceType.PNLKits.kto2) ||
                   (modelInfo.ModelAppearance is ModelAppearanceType.PNLKits && (ModelAppearanceType.PNLKits)modelInfo.ModelAppearance == ModelAppearanceType.PNLKits.kto2_a));
        }

        public static bool IsFakeBacNetHvacController(this ModelInfo modelInfo)
        {
            var enclosureDeviceInfo = modelInfo.EnclosureDeviceInfo;

            // Models without enclosure device info are never treated as this controller kind.
            if (enclosureDeviceInfo == null)
            {
                return false;
            }

            return enclosureDeviceInfo.EnclosureDeviceType.IsFakeBacnetHvacController();
        }

        public static bool IsDeviceConnectedToBuildingNetwork(this IConnectionOwner connectionOwner)
        {
            // The pattern match gives false for null or non-Enclosure owners; only an Enclosure
            // whose model IsLTEModem counts.
            return connectionOwner is Enclosure enclosure && enclosure.ModelInfo.IsLTEModem();
        }

        public static bool MatchesFamilyTypeInCategoryList(this ModelInfo modelInfo, FamilyType familyType)
        {
            // A null or empty list returns false instead of throwing.
            if (modelInfo.FamilyCategoryInfoList == null || modelInfo.FamilyCategoryInfoList.Count == 0)
            {
                return false;
            }

            // Only the first category's FamilyType is compared with the requested type.
            return modelInfo.FamilyCategoryInfoList[0].FamilyType == familyType;
        }

        public static bool IsLOS2Sensor(this ModelInfo modelInfo)
        {
            // True for either the LS2_CDT or the LS2_CIR ceiling-mount sensor appearance; the type
            // test guards both casts.
            return modelInfo.ModelAppearance is ModelAppearanceType.CeilingMountOccSensorKits &&
                  (((ModelAppearanceType.CeilingMountOccSensorKits)modelInfo.ModelAppearance == ModelAppearanceType.CeilingMountOccSensorKits.LS2_CDT) ||
                   ((ModelAppearanceType.CeilingMountOccSensorKits)modelInfo.ModelAppearance == ModelAppearanceType.CeilingMountOccSensorKits.LS2_CIR));
        }
    }
}
