/*
 * Builds the parameter set that describes a wanted device template: the model, plus type-specific
 * defaults such as colour, cover, mounting options, power panel or QS panel solution and hardware
 * solution. GetParameters first creates a fresh DeviceTemplateParameters and stores it in a shared
 * field. It then sets ModelInfo, looks up the project colour for control-station or enclosure
 * models, and switches on the template type to an initializer that writes into that field. Power
 * panel and QS panel solutions are computed once per model id and kept in dictionaries, so later
 * calls reuse them until the static Reset clears them. The class is used through its Singleton
 * Instance, and every Initialize method depends on the field having been set by the current call.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class is used to parse product specific object to initialize
    /// the template parameters. 
    /// The DeviceTemplateParameters are universal properties which are
    /// used to factory the actual template objects(see DeviceTemplateFactory.cs).
    /// Example, Used by the engraving api. 
    /// </summary>
    internal class DeviceTemplateParametersFactory : Belridor.Gulliver.CoreInfrastructure.Singleton<DeviceTemplateParametersFactory>
    {
        /// <summary>
        /// Holds the parameter set currently being filled; each public Get method replaces it with
        /// a new object before any initializer runs, and the returned object is this same
        /// reference.
        /// </summary>
        private DeviceTemplateParameters parameters;

        /// <summary>
        /// This method intialize the devicetemplate object with reqisite properties depending on
        /// the modelinfo type and other options.
        /// Overloaded method invoked from DeviceTemplateFactory.CreateTemplate
        /// </summary>        
        /// <param name="modelInfo">The model info <see cref="ModelInfo"/></param>
        /// <param name="isUserDefined">User defined status<see cref="bool"/></param>
        /// <returns>Device template for the product type with properties set<see cref="DeviceTemplateParameters"/></returns>
        internal DeviceTemplateParameters GetParameters(ModelInfo modelInfo, bool isUserDefined)
        {
            TemplateType templateType = modelInfo.TemplateType;
            // A new object on every call, so a set already returned to a caller is not changed by
            // later calls.
            parameters = new DeviceTemplateParameters(templateType, isUserDefined);
            // ModelInfo is set for every template type, including types the switch below does not
            // handle.
            InitializeDefaultParameters(modelInfo);
            ColorInfo colorInfo = null;
            // The project colour is fetched only for control-station or enclosure models; for any
            // other model colorInfo stays null unless the sensor case supplies one.
            if (modelInfo.ControlStationDeviceInfo != null ||
                modelInfo.GetEnclosureDeviceInfo() != null)
            {
                colorInfo = Project.Fetch().GetColorInfo(modelInfo);
            }
            // Template types with no case here get only the ModelInfo property and the flags
            // passed to the constructor.
            switch (templateType)
            {
                case TemplateType.QSGDeviceTemplate:
                    InitializeQSGDeviceParameters(modelInfo, colorInfo);
                    break;

                case TemplateType.PicoDeviceTemplate:
                    InitializePicoDeviceParameters(modelInfo, colorInfo);
                    break;

                case TemplateType.SensorDeviceTemplate:
                    // A sensor with no project colour falls back to the model's own colour data.
                    if (colorInfo == null)
                    {
                        colorInfo = GetSensorDeviceColorInfo(modelInfo);
                    }
                    InitializeSensorDeviceParameters(colorInfo);
                    break;

                case TemplateType.KeypadDeviceTemplate:
                    InitializeKeypadDeviceParameters(modelInfo, colorInfo);
                    break;

                case TemplateType.BacklightDeviceTemplate:
                    InitializeBacklightDeviceParameters(colorInfo);
                    break;

                case TemplateType.ColorablePartDeviceTemplate:
                    InitializeColorablePartDeviceParameters(colorInfo);
                    break;

                case TemplateType.ColorDeviceTemplate:
                    InitializeColorDeviceParameters(modelInfo, colorInfo);
                    break;

                case TemplateType.KeyswitchDeviceTemplate:
                    InitializeKeyswitchDeviceParameters(modelInfo, colorInfo);
                    break;

                case TemplateType.ExternalPowerSupplyDeviceTemplate:
                    InitializeExternalPowerSupplyDeviceParameters();
                    break;

                case TemplateType.PowerPanelDeviceTemplate:
                    InitializePowerPanelDeviceParameters(modelInfo);
                    break;

                case TemplateType.HardwareDeviceTemplate:
                    InitializeHardwareDeviceParameters(modelInfo);
                    break;

                case TemplateType.PowerPackDeviceTemplate:
                    InitializePowerPackDeviceParameters(modelInfo, colorInfo);
                    break;

                case TemplateType.QSPanelDeviceTemplate:
                    InitializeQSPanelDeviceParameters(modelInfo);
                    break;

                case TemplateType.ThirdPartyPanelDeviceTemplate:
                    InitializeThirdPartyPanelDeviceParameters(modelInfo);
                    break;

                case TemplateType.CustomControlTemplate:
                    InitializeCustomControlDeviceParameters(modelInfo);
                    break;
                case TemplateType.EnclosureColorDeviceTemplate:
                    InitializeEnclosureColorDeviceParameters(colorInfo);
                    break;
            }
            // The same object that is now in the parameters field is returned.
            return parameters;
        }

        internal DeviceTemplateParameters GetParametersBasedOnPowerPanelSolution(PowerPanelModelSolution powerPanelModelSolution)
        {
            // The model is loaded from the id stored in the solution, so the solution must carry a
            // valid ModelInfoId.
            ModelInfo modelInfo = ModelInfo.Fetch(powerPanelModelSolution.ModelInfoId);
            TemplateType templateType = modelInfo.TemplateType;
            // Parameters built this way are never user-defined.
            parameters = new DeviceTemplateParameters(templateType, false);
            InitializeDefaultParameters(modelInfo);
            // Non-power-panel models get only ModelInfo and no solution.
            switch (templateType)
            {
                case TemplateType.PowerPanelDeviceTemplate:
                    InitializePowerPanelDeviceParametersBasedOnPowerPanelSolution(powerPanelModelSolution);
                    break;
                default:
                    break;
            }
            return parameters;
        }

        public static void Reset()
        {
            // Cleanup is called first, and only then are the field and both solution caches
            // cleared on whatever Instance returns.
            DeviceTemplateParametersFactory.Cleanup();
            DeviceTemplateParametersFactory.Instance.parameters = null;
            DeviceTemplateParametersFactory.Instance.powerPanelModelSolutionCache.Clear();
            DeviceTemplateParametersFactory.Instance.qsPanelSolutionCache.Clear();
        }

        /// <summary>
        /// Keyed by model id; it is shared by the default path and the solution-based path, so
        /// whichever path fills an id first decides the solution both return until Reset.
        /// </summary>
        private Dictionary<uint, PowerPanelModelSolution> powerPanelModelSolutionCache = new Dictionary<uint, PowerPanelModelSolution>();
        /// <summary>
        /// Keyed by model id and holds the default QS panel solution computed for each QS panel
        /// model.
        /// </summary>
        private Dictionary<uint, QSPanelSolution> qsPanelSolutionCache = new Dictionary<uint, QSPanelSolution>();

        #region Private Methods...
        /// <summary>
        /// The private constructor keeps construction inside this class.
        /// </summary>
        private DeviceTemplateParametersFactory() { }
        /// <summary>
        /// Sets the properties common to all template types.
        /// </summary>
        /// <param name="modelInfo"></param>
        private void InitializeDefaultParameters(ModelInfo modelInfo)
        {
            parameters.SetProperty(Parameter.ModelInfo, modelInfo);
        }

        private void InitializeQSGDeviceParameters(ModelInfo modelInfo, ColorInfo colorInfo)
        {
            parameters.SetProperty(Parameter.ColorInfo, colorInfo);
            // GRAFIKEYE_QS models read their shade group count from their own filter info; every
            // other model, one without control station info included, uses the configured count.
            if (modelInfo.ControlStationDeviceInfo?.ControlStationDeviceType ==  ControlStationDeviceType.GrafikEyeQS)
            {
                parameters.SetProperty(Parameter.ShadeGroupCount, GrafikEyeFilterInfo.Fetch(modelInfo.Id).NumberOfShadeGroups);
            }
            else
            {
                parameters.SetProperty(Parameter.ShadeGroupCount, GulliverConfiguration.Instance.GetShadeGroupCount());
            }

            // Defaults to false when the model has no control station info or no faceplate system
            // group is found.
            bool hasTranslucentCover = false;
            if (modelInfo.ControlStationDeviceInfo != null)
            {
                FaceplateSystemGroupInfo faceplateSystemGroupInfo = FaceplateSystemGroupManager.GetManager().GetFaceplateSystemGroupInfo(modelInfo.ControlStationDeviceInfo, PreferenceTypes.Default);
                // The cover flag comes from the project's setting for the default faceplate system
                // group.
                if (faceplateSystemGroupInfo != null)
                {
                    hasTranslucentCover = Project.Fetch().GetHasTranslucentCover(faceplateSystemGroupInfo);
                }
            }
            parameters.SetProperty(Parameter.HasTranslucentCover, hasTranslucentCover);
        }

        private void InitializePicoDeviceParameters(ModelInfo modelInfo, ColorInfo colorInfo)
        {
            parameters.SetProperty(Parameter.ColorInfo, colorInfo);
            // Pico templates start without pedestal or cord mount.
            parameters.SetProperty(Parameter.UsePicoPedestal, false);
            parameters.SetProperty(Parameter.UsePicoCordMount, false);
        }

        private void InitializeSensorDeviceParameters(ColorInfo colorInfo)
        {
            parameters.SetProperty(Parameter.ColorInfo, colorInfo);
            parameters.SetProperty(Parameter.UseLensMaskingKit, false);
            parameters.SetProperty(Parameter.UseRecessedMountingBracket, false);
        }

        private void InitializeKeypadDeviceParameters(ModelInfo modelInfo, ColorInfo colorInfo)
        {
            parameters.SetProperty(Parameter.ColorInfo, colorInfo);
            // Keypad templates start without a back box.
            parameters.SetProperty(Parameter.RequiresBackBox, false);
        }

        private void InitializeBacklightDeviceParameters(ColorInfo colorInfo)
        {
            // Backlight parameters are colorable-part parameters plus a list of backlight
            // configurations, which starts empty.
            this.InitializeColorablePartDeviceParameters(colorInfo);
            parameters.SetProperty(Parameter.BacklightConfigurations, new List<BacklightConfiguration>());
        }

        private void InitializeColorablePartDeviceParameters(ColorInfo colorInfo)
        {
            parameters.SetProperty(Parameter.ColorInfo, colorInfo);
        }
        private void InitializeColorDeviceParameters(ModelInfo modelInfo, ColorInfo colorInfo)
        {
            parameters.SetProperty(Parameter.ColorInfo, colorInfo);
        }

        private void InitializeKeyswitchDeviceParameters(ModelInfo modelInfo, ColorInfo colorInfo)
        {
            parameters.SetProperty(Parameter.ColorInfo, colorInfo);
            parameters.SetProperty(Parameter.RequiresReplacementKey, false);
        }

        private void InitializeExternalPowerSupplyDeviceParameters()
        {
            // The power supply model is left null so that the template is created without one.
            parameters.SetProperty(Parameter.PowerSupplyModelInfo, null);
        }

        private void InitializePowerPanelDeviceParameters(ModelInfo modelinfo)
        {
            // QS DIN-rail panels get a bare solution with PowerPanelInfoId 1 instead of one
            // computed by PowerPanelCalculator.
            if (modelinfo.EnclosureInfo != null && modelinfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
            {
                if (!powerPanelModelSolutionCache.ContainsKey(modelinfo.Id))
                {
                    // Only the first call for an id creates the entry; later calls reuse it.
                    powerPanelModelSolutionCache.Add(modelinfo.Id, new PowerPanelModelSolution { PowerPanelInfoId = 1 });
                }                
            }
            else if (!powerPanelModelSolutionCache.ContainsKey(modelinfo.Id))
            {
                // Other power panels get the calculator's default solution for the model, computed
                // once per id.
                powerPanelModelSolutionCache.Add(modelinfo.Id, PowerPanelCalculator.Instance.GetDefaultPowerPanelModelSolution(modelinfo.Id));
            }
            // Reads the cache even when no entry was added in this call, so a solution cached
            // earlier by either path is what the parameters receive.
            parameters.SetProperty(Parameter.PowerPanelModelSolution, powerPanelModelSolutionCache[modelinfo.Id]);
        }

        private void InitializePowerPanelDeviceParametersBasedOnPowerPanelSolution(PowerPanelModelSolution powerPanelModelSolution)
        {
            uint modelInfoId = powerPanelModelSolution.ModelInfoId;
            // If the id is already cached (for example by GetParameters with the default
            // solution), the PowerPanelInfoId of the passed solution is ignored and the cached
            // solution is used.
            if (!powerPanelModelSolutionCache.ContainsKey(modelInfoId))
            {
                // The calculator builds the solution from the model id and the requested panel
                // info id.
                powerPanelModelSolutionCache.Add(modelInfoId, PowerPanelCalculator.Instance.GetPowerPanelModelSolution(modelInfoId, (uint)powerPanelModelSolution.PowerPanelInfoId));
            }
            parameters.SetProperty(Parameter.PowerPanelModelSolution, powerPanelModelSolutionCache[modelInfoId]);
        }

        private void InitializeQSPanelDeviceParameters(ModelInfo modelInfo)
        {
            // The default solution for a model is computed only once per id.
            if (!qsPanelSolutionCache.ContainsKey(modelInfo.Id))
            {
                qsPanelSolutionCache.Add(modelInfo.Id, QSPanelSolutionCalculator.Instance.GetDefaultQSPanelSolution(modelInfo.Id));
            }
            // A model without enclosure info is treated as NoneAssigned.
            var enclosureType = modelInfo.EnclosureInfo?.EnclosureType ?? EnclosureType.NoneAssigned;
            // The default module is picked from the enclosure type and the cached solution; it can
            // be null, which the CustomControlData step below allows for.
            var moduledModelInfo = QSPanelSolutionCalculator.Instance.GetDefaultModuleModelInfo(enclosureType, qsPanelSolutionCache[modelInfo.Id]);
            parameters.SetProperty(Parameter.QSPanelSolution, qsPanelSolutionCache[modelInfo.Id]);
            // The model number is built from the solution, a list holding the default module and
            // the enclosure type.
            parameters.SetProperty(Parameter.ModelNumber, FullBelridorModelNumber.GetModelNumberForModelInfos(qsPanelSolutionCache[modelInfo.Id], new List<ModelInfo>() { moduledModelInfo }, enclosureType));

            // Stores the default module's id, or an empty list when no module was found.
            parameters.SetProperty(Parameter.CustomControlData,
                moduledModelInfo != null ? new List<uint>() { moduledModelInfo.Id } : new List<uint>() { });
        }

        private void InitializeThirdPartyPanelDeviceParameters(ModelInfo modelInfo)
        {
            // Third-party panels carry only the base model number and description.
            parameters.SetProperty(Parameter.ModelNumber, modelInfo.BelridorModelNumberBase);
            parameters.SetProperty(Parameter.Description, modelInfo.Description);
        }

        private void InitializeCustomControlDeviceParameters(ModelInfo modelInfo)
        {
            parameters.SetProperty(Parameter.ModelNumber, modelInfo.BelridorModelNumberBase);
            parameters.SetProperty(Parameter.Description, modelInfo.Description);
            // Custom controls also start with the default custom image data.
            parameters.SetProperty(Parameter.CustomControlData, ControlCustomImageParamBase.GetDefaultControlCustomImageParam());
        }

        private void InitializeHardwareDeviceParameters(ModelInfo modelInfo)
        {
            // Desktop enclosures get a DesktopType solution; server and appliance enclosures share
            // a ServerType solution; any other enclosure type leaves HardwareModelSolution unset.
            switch (modelInfo.EnclosureInfo.EnclosureType)
            {
                case EnclosureType.Desktop:
                    parameters.SetProperty(Parameter.HardwareModelSolution, DesktopServerCalculator.Instance.GetDefaultModelSolution<DesktopType>(modelInfo.EnclosureInfo.EnclosureType));
                    break;
                case EnclosureType.Server:
                case EnclosureType.Appliance:
                    parameters.SetProperty(Parameter.HardwareModelSolution, DesktopServerCalculator.Instance.GetDefaultModelSolution<ServerType>(modelInfo.EnclosureInfo.EnclosureType));
                    break;
            }

        }


        private void InitializePowerPackDeviceParameters(
            ModelInfo modelInfo, ColorInfo colorInfo)
        {
            // Power packs start without a third-party switch.
            parameters.SetProperty(Parameter.ColorInfo, colorInfo);
            parameters.SetProperty(Parameter.RequiresThirdPartySwitch, false);
        }

        /// <summary>
        /// The GetDefaultColorInfo for sensor.
        /// </summary>
        /// <param name="modelInfo">The model info<see cref="ModelInfo"/></param>
        /// <returns>The <see cref="ColorInfo"/></returns>
        private static ColorInfo GetSensorDeviceColorInfo(ModelInfo modelInfo)
        {
            {
                // The first available colour of the sensor group is preferred, and its id is
                // passed to DefaultColorInfo.
                if (modelInfo.SensorGroupInfo != null)
                {
                    ColorInfo colorInfo = modelInfo.SensorGroupInfo.AvailableColors.FirstOrDefault();
                    if (colorInfo != null)
                    {
                        return modelInfo.DefaultColorInfo(colorInfo.Id);
                    }
                }
            }
            // Falls back to the first entry of the model's own colour list when there is no sensor
            // group or its colour list is empty.
            ColorInfo firstColorInfo = modelInfo.ColorInfoList.FirstOrDefault();
            // Returns null when the model lists no colours at all, and ColorInfo is then set to
            // null.
            if (firstColorInfo == null)
                return null;

            return modelInfo.DefaultColorInfo(firstColorInfo.Id);
        }

        private void InitializeEnclosureColorDeviceParameters(ColorInfo colorInfo)
        {
            // Enclosure colour templates carry only the colour fetched from the project, which is
            // null when the model has neither control station nor enclosure device info.
            parameters.SetProperty(Parameter.ColorInfo, colorInfo);
        }
        #endregion
    }
}
