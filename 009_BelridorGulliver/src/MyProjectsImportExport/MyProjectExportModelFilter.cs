/*
 * Decides, per model and project object, whether the item may go into a project export, and
 * records each item it filters out. Four lists of unsupported model numbers, enclosure device
 * types, control station device types and family category types load lazily from an embedded JSON
 * resource the first time any list is read. IsModelSupported runs the panel feature-switch check
 * first and then the list checks. For a rejected model it adds an export error with the area path,
 * family and name, logs it, and reports the model base number to the tracking logger.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Quote.Common;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.MyProjectsImportExport;

[BelridorLogging]
public class MyProjectExportModelFilter : IModelFilter
{
    /// <summary>
    /// Null until the first property read. After loading starts, all four lists are non-null even
    /// if reading the resource fails.
    /// </summary>
    private IList<string> unsupportedModelNumbers;
    private IList<EnclosureDeviceType> unsupportedEnclosureDeviceTypes;
    private IList<ControlStationDeviceType> unsupportedControlStationDeviceTypes;
    private IList<FamilyCategoryType> unsupportedFamilyCategoryTypes;

    /// <summary>
    /// Used only in log messages. The data itself is read through the manifest resource name below.
    /// </summary>
    private const string UnsupportedModelNumbersFileName = "MyProjectExportUnsupportedModels.json";
    private const string ManifestResourceName = "Belridor.Gulliver.MyProjectsImportExport.MyProjectsExportManagement.MyProjectExportUnsupportedModels.json";

    private static ILogger<MyProjectExportModelFilter> Log => BelridorLogging<MyProjectExportModelFilter>.Log;

    /// <summary>
    /// Any of the four lazy properties triggers one load that fills all four lists.
    /// InitializeCollections replaces every null field with an empty list, so the load never
    /// repeats, even when it fails.
    /// </summary>
    private IList<string> UnsupportedModelNumbers
    {
        get
        {
            if (unsupportedModelNumbers is null)
            {
                PopulateUnsupportedModels();
            }
            return unsupportedModelNumbers;
        }
    }

    private IList<EnclosureDeviceType> UnsupportedEnclosureDeviceTypes
    {
        get
        {
            if (unsupportedEnclosureDeviceTypes is null)
            {
                PopulateUnsupportedModels();
            }
            return unsupportedEnclosureDeviceTypes;
        }
    }

    private IList<ControlStationDeviceType> UnsupportedControlStationDeviceTypes
    {
        get
        {
            if (unsupportedControlStationDeviceTypes is null)
            {
                PopulateUnsupportedModels();
            }
            return unsupportedControlStationDeviceTypes;
        }
    }

    private IList<FamilyCategoryType> UnsupportedFamilyCategoryTypes
    {
        get
        {
            if (unsupportedFamilyCategoryTypes is null)
            {
                PopulateUnsupportedModels();
            }
            return unsupportedFamilyCategoryTypes;
        }
    }

    private bool IsPanelAllowed(ProjectDomainObjectBase projectDomainObject)
    {
        // True for non-enclosures, for enclosures that are not panels, or when the panels feature
        // switch is on. A panel is blocked only when the switch is off.
        return projectDomainObject is not Enclosure enclosure || !enclosure.IsPanel() || FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.MyProjectsTabPanels);
    }

    public bool IsModelSupported(ModelInfo modelInfo, ProjectDomainObjectBase domainObject)
    {
        // Stays true when modelInfo is null, so a null model counts as supported and nothing is
        // logged or tracked.
        bool isPanelAllowed = true;
        if (modelInfo is not null)
        {
            // A device inside an enclosure is judged by that parent enclosure. Only an object
            // without an enclosure parent is judged by itself, so a device in a panel is rejected
            // with the switch off even when no list matches.
            if (domainObject.BelridorParent is Enclosure parent)
            {
                isPanelAllowed = IsPanelAllowed(parent);
            }
            else if (domainObject is Enclosure encolosure)
            {
                isPanelAllowed = IsPanelAllowed(encolosure);
            }
            if (isPanelAllowed)
            {
                // Checks run in order and stop at the first match: exact full model number, then
                // control station device type, then enclosure device type, then only the first
                // family category of the model.
                if (UnsupportedModelNumbers.Any(modelNumber => modelNumber.Equals(modelInfo.GetFullBelridorModelNumber())))
                {
                    isPanelAllowed = false;
                }
                else if (modelInfo.ControlStationDeviceInfo is not null && UnsupportedControlStationDeviceTypes.Any(deviceType => deviceType.Equals(modelInfo.ControlStationDeviceInfo.ControlStationDeviceType)))
                {
                    isPanelAllowed = false;
                }
                else if (modelInfo.EnclosureDeviceInfo is not null && UnsupportedEnclosureDeviceTypes.Any(deviceType => deviceType.Equals(modelInfo.EnclosureDeviceInfo.EnclosureDeviceType)))
                {
                    isPanelAllowed = false;
                }
                else if (modelInfo.FamilyCategoryInfoList.Any() && UnsupportedFamilyCategoryTypes.Any(familyCategoryType => familyCategoryType.Equals(modelInfo.FamilyCategoryInfoList.First().FamilyCategoryType)))
                {
                    isPanelAllowed = false;
                }
            }
            if (!isPanelAllowed)
            {
                // Adding the error can still be skipped inside HandleUnsupportedModel for shade
                // enclosures. The tracking call below does not depend on that.
                HandleUnsupportedModel(modelInfo, domainObject);
            }
        }
        if (!isPanelAllowed)
        {
            ((MyProjectTrackingDataLogger)MyProjectExportServicesContainer.GetTrackingDataLogger()).LogFilteredDevices(modelInfo.BelridorModelNumberBase);
        }
        return isPanelAllowed;
    }
    private void PopulateUnsupportedModels()
    {
        try
        {
            InitializeCollections();
            // If the resource is not found, the StreamReader constructor throws. The catch then
            // logs the error and leaves the lists empty, so every model passes the list checks.
            using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ManifestResourceName);
            using var streamReader = new StreamReader(stream);
            var unsupportedModelsDataDto = JsonConvert.DeserializeObject<UnsupportedModelsDataDto>(streamReader.ReadToEnd());
            if (unsupportedModelsDataDto is not null)
            {
                if (unsupportedModelsDataDto.ModelNumbers is not null)
                {
                    // The deserialized list replaces the empty one directly, so the model numbers
                    // must match GetFullBelridorModelNumber exactly, including case.
                    unsupportedModelNumbers = unsupportedModelsDataDto.ModelNumbers;
                }
                PopulateUnsupportedEnclosureDeviceTypes(unsupportedModelsDataDto.EnclosureDeviceTypes);
                PopulateUnsupportedControlStationDeviceTypes(unsupportedModelsDataDto.ControlStationDeviceTypes);
                PopulateUnsupportedFamilyCategoryTypes(unsupportedModelsDataDto.FamilyCategoryTypes);
            }
        }
        catch (Exception exception)
        {
            // An exception after InitializeCollections can leave some lists filled and others
            // empty, and no reload happens.
            Log.LogError(exception, "Exception occured while reading data from {FileName}", UnsupportedModelNumbersFileName);
        }
    }

    private void InitializeCollections()
    {
        unsupportedModelNumbers = new List<string>();
        unsupportedEnclosureDeviceTypes = new List<EnclosureDeviceType>();
        unsupportedControlStationDeviceTypes = new List<ControlStationDeviceType>();
        unsupportedFamilyCategoryTypes = new List<FamilyCategoryType>();
    }

    private void PopulateUnsupportedEnclosureDeviceTypes(List<string> enclosureDeviceTypes)
    {
        if (enclosureDeviceTypes is not null)
        {
            foreach (var deviceType in enclosureDeviceTypes)
            {
                // Enum.TryParse is case-sensitive here and also accepts numeric strings. A name
                // that is not a member is logged as a warning and skipped, not added.
                if (Enum.TryParse(deviceType, out EnclosureDeviceType enclosureDeviceType))
                {
                    unsupportedEnclosureDeviceTypes.Add(enclosureDeviceType);
                }
                else
                {
                    Log.LogWarning("Unknown enclosure device type {DeviceType} added to {UnsupportedModelNumbersFileName}", deviceType, UnsupportedModelNumbersFileName);
                }
            }
        }
    }

    /// <summary>
    /// Follows the same parse-or-warn pattern as the enclosure types, for control station device
    /// types.
    /// </summary>
    private void PopulateUnsupportedControlStationDeviceTypes(List<string> controlStationDeviceTypes)
    {
        if (controlStationDeviceTypes is not null)
        {
            foreach (var deviceType in controlStationDeviceTypes)
            {
                if (Enum.TryParse(deviceType, out ControlStationDeviceType controlStationDeviceType))
                {
                    unsupportedControlStationDeviceTypes.Add(controlStationDeviceType);
                }
                else
                {
                    Log.LogWarning("Unknown control station device type {DeviceType} added to {UnsupportedModelNumbersFileName}", deviceType, UnsupportedModelNumbersFileName);
                }
            }
        }
    }

    /// <summary>
    /// Follows the same parse-or-warn pattern, for family category types.
    /// </summary>
    private void PopulateUnsupportedFamilyCategoryTypes(List<string> familyCategoryTypes)
    {
        if (familyCategoryTypes is not null)
        {
            foreach (var familyType in familyCategoryTypes)
            {
                if (Enum.TryParse(familyType, out FamilyCategoryType familyCategoryType))
                {
                    unsupportedFamilyCategoryTypes.Add(familyCategoryType);
                }
                else
                {
                    Log.LogWarning("Unknown family category type {FamilyType} added to {UnsupportedModelNumbersFileName}", familyType, UnsupportedModelNumbersFileName);
                }
            }
        }
    }

    private void HandleUnsupportedModel(ModelInfo modelInfo, ProjectDomainObjectBase domainObject)
    {
        // Shade enclosures are still filtered out of the export but add no visible error or info
        // log entry.
        if (modelInfo is not null && domainObject is not null && CanShowError(domainObject))
        {
            var modelNumber = modelInfo.GetFullBelridorModelNumber();
            var path = GetFullPath(domainObject);
            var family = GetFamilyType(modelInfo, domainObject);
            // A smart lamp with optional models, whose fixture supports à la carte ordering and
            // whose ordering preference is Discrete, gets one error per optional model. Every
            // other object gets a single error for its own model number.
            if (domainObject is SmartLamp smartLamp && smartLamp.SmartLampInfo.ModelInfo.AvailableOptionalModelInfoList.Any() && smartLamp.AssignedFixture.FixtureProductType.SupportsALaCarte && PreferenceHelper.GetOrderingPreference(smartLamp.AssignedFixture.LoadType, smartLamp.AssignedFixture.FixtureProductType, Singleton<PreferenceManager>.Instance) == PreferenceEnumerations.DeviceOrderingPreference.Carte)
            {
                HandleUnsupportedTapeLightModels(smartLamp, path);
            }
            else
            {
                // The last argument is the localized temporary-device text, passed the same way in
                // both error branches.
                Singleton<MyProjectExportErrorHandler>.Instance.AddError(path, family, GetName(domainObject), modelNumber, VisualIdManager.GetManager().GetString(I18NStringKey.TemporaryDevice));
            }
            Log.LogInformation("Model {ModelNumber} is filtered from myProject export added at location {Path}", modelNumber, path);
        }
    }

    private void HandleUnsupportedTapeLightModels(SmartLamp smartLamp, string path)
    {
        // Each optional model id is looked up through the model info controller. Its description
        // serves as the family column and its full model number as the model column, so two
        // optional models give two error rows at the same path.
        foreach (var optionalModelInfoId in smartLamp.SmartLampInfo.ModelInfo.AvailableOptionalModelInfoList.Select(info => info.AvailableOptionalModelInfoId))
        {
            var optionalModelInfo = ModelInfoController.GetController().GetModelInfo(optionalModelInfoId);
            Singleton<MyProjectExportErrorHandler>.Instance.AddError(path, optionalModelInfo.Description, GetName(smartLamp), optionalModelInfo.GetFullBelridorModelNumber(), VisualIdManager.GetManager().GetString(I18NStringKey.TemporaryDevice));
        }
    }

    private static string GetName(ProjectDomainObjectBase domainObject)
    {
        string name = domainObject.Name;
        // Control stations and their devices are named together with their parent's name. For an
        // EnclosureDevice its GetName result is used, otherwise the plain Name.
        if (domainObject.ObjectType == ObjectType.ControlStation || domainObject.ObjectType == ObjectType.ControlStationDevice)
        {
            name = LineItemNameFormatter.ModifyName((domainObject as EnclosureDevice)?.GetName() ?? domainObject.Name, domainObject.BelridorParent.Name);
        }
        return name;
    }

    private bool CanShowError(ProjectDomainObjectBase domainObject)
    {
        return domainObject is not Enclosure enclosure || !enclosure.IsShadeEnclosure;
    }

    private string GetFullPath(ProjectDomainObjectBase domainObject)
    {
        // The path comes from the nearest Area ancestor, cast directly, so the object must sit
        // under an Area.
        return ((Area)domainObject.GetAncestorObject(ObjectType.Area)).GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;
    }

    private string GetFamilyType(ModelInfo modelInfo, ProjectDomainObjectBase domainObject)
    {
        string familyType;
        // Shade enclosure devices report the localized shade bundle name, and smart lamps report
        // their fixture product type description.
        if (domainObject is EnclosureDevice device && device.IsShadeEnclosureDevice())
        {
            familyType = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeBundleName, null);
        }
        else if (domainObject is SmartLamp lamp)
        {
            familyType = lamp.SmartLampInfo.FixtureProductType.GetDescription();
        }
        else
        {
            // Reads the first family category entry by index, or an empty string when the model
            // has none.
            familyType = modelInfo.FamilyCategoryInfoList.Any() ? modelInfo.FamilyCategoryInfoList[0].FamilyType.GetValueString(null) : string.Empty;
        }
        return familyType;
    }
}
