/*
 * Builds the lists of model and setting choices for the device shown in the properties panel, and
 * applies a model change when SelectedModel is set. The UpdateModelCollectionFor… helpers rebuild
 * the shared ModelCollection for the device's family, and always add the device's current model
 * back to it. The SelectedModel setter checks the runtime type of the new value and then runs one
 * of three paths: a family-specific ChangeCSDModelInfo path, a sensor path or an enclosure path.
 * When certain PreValidationException codes occur, it restores the previous selection and
 * rethrows. The static level lists are built once on first read and then reused by every instance.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using static Belridor.Gulliver.InfoObjects.ModelInfo.FaceplateSystemInfo;
using static Belridor.Gulliver.ModelViews.DeviceModelViewBase;
using System.Windows;
using Belridor.Gulliver.UIFramework;

using ProcessorType = Belridor.Gulliver.InfoObjects.ModelInfo.ProcessorType;
namespace Belridor.Gulliver.ModelViews
{
    public partial class DevicePropertiesHelper : NotifiableDependencyObjectBase
    {
        /// <summary>
        /// Returns a new list and leaves the input unchanged. An entry is kept when it is a
        /// ModelInfo, or a FilterInfoBase that has a ModelInfo, and when that model is not obsolete
        /// or equals the device's current model. Entries that yield no ModelInfo are dropped.
        /// </summary>
        public IList FilterObsoleteModelsExcludingSelectedDevice(IList modelCollection)
        {
            IList availableModelCollection = new List<object>();
            // The current model is read from whichever of the two view types Device turns out to
            // be. If Device is neither type, this value is null.
            ModelInfo selectedModelInfo = (Device as DeviceModelViewBase)?.ModelInfo ?? (Device as SensorBaseModelView)?.ModelInfo;
            foreach (var model in modelCollection)
            {
                // Both forms are accepted, and the matching entry is added to the result as the
                // original object, not as its unwrapped ModelInfo.
                var modelInfo = (model as ModelInfo)?? (model as FilterInfoBase)?.ModelInfo;
                if (modelInfo != null)
                {
                    if(!modelInfo.IsObsolete || modelInfo.Equals(selectedModelInfo))
                    {
                        availableModelCollection.Add(model);
                    }   
                }
          
            }
            return availableModelCollection;
        }

        /// <summary>
        /// Replaces ModelCollection with the keypad filter infos for the device's family. Unlike
        /// the Palladiom and Pico versions, it does not remove obsolete models here.
        /// </summary>
        private void UpdateModelCollectionForKeypads()
        {
            ModelCollection = ProjectModelView.GetInstance.GetKeypadFilterInfosForFamily
                (ControlStationDevice.ModelInfo).ToList();
            KeypadFilterInfo currentModelInfo = KeypadFilterInfo.Fetch(ControlStationDevice.ModelInfo.Id);
            // Fetch can return null, and then nothing is appended. Otherwise the current model is
            // placed at the end when it is missing, so the device's own model always stays
            // choosable.
            if (currentModelInfo != null && !ModelCollection.Contains(currentModelInfo))
                ModelCollection.Add(currentModelInfo);
        }

        /// <summary>
        /// Removes obsolete models first, then appends the current model when it is missing. A
        /// device that already uses an obsolete model therefore still sees that model, as the last
        /// entry.
        /// </summary>
        private void UpdateModelCollectionForPalladiom()
        {
            ModelCollection = ProjectModelView.GetInstance.GetPalladiomFilterInfosForFamilyGroup
               (ControlStationDevice.ModelInfo).Where(modelInfo => !modelInfo.ModelInfo.IsObsolete).ToList();
            PalladiomFilterInfo currentModelInfo = PalladiomFilterInfo.Fetch(ControlStationDevice.ModelInfo.Id);
            if (currentModelInfo != null && !ModelCollection.Contains(currentModelInfo))
                ModelCollection.Add(currentModelInfo);
        }

        /// <summary>
        /// Returns the filter info fetched for the current model, which may be null. SelectedModel
        /// calls this after switching to a 4-button model and ignores the return value.
        /// </summary>
        private FilterInfoBase UpdateModelCollectionForPico()
        {
            ModelCollection = ProjectModelView.GetInstance.GetPicoFilterInfosForFamilyGroup
                (ControlStationDevice.ModelInfo).Where(modelInfo => !modelInfo.ModelInfo.IsObsolete).ToList();
            // In a demo project the list is narrowed further, to models with the same
            // FaceplateSystem as the device. Entries without ControlStationDeviceInfo are dropped,
            // and if the device itself has none, the list is empty until the current model is
            // added back below.
            if (ProjectModelView.GetInstance.IsDemoProject)
            {
                ModelCollection = ModelCollection.Cast<PicoFilterInfo>().Where
                    (m => m.ModelInfo.ControlStationDeviceInfo != null && ControlStationDevice.ControlStationDeviceInfo != null &&
                        m.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == ControlStationDevice.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem).ToList();
                if (SelectedModel != null)
                {
                    // If SelectedModel is not a PicoFilterInfo, this passes null.
                    UpdateProperties(SelectedModel as PicoFilterInfo);
                }
            }
            FilterInfoBase pFilterInfo = PicoFilterInfo.Fetch(ControlStationDevice.ModelInfo.Id);
            if (pFilterInfo != null && !ModelCollection.Contains(pFilterInfo))
                ModelCollection.Add(pFilterInfo);
            // Runs after the current model has been appended, so the family types it computes
            // include that model.
            UpdateFilteredFamilyTypesForModels(ModelCollection);
            return pFilterInfo;
        }

        /// <summary>
        ///  Notifies the ViewModel that the Model of Device has been changed
        /// </summary>
        public ModelInfoObjectBase SelectedModel
        {
            get
            {
                return selectedModel;
            }
            // Exactly one handling path runs for each type, and the plain ModelInfo branch is
            // tested last, after all the filter-info types. The keypad block is a separate if
            // statement, so the else-if chain that follows it is still evaluated for the same
            // value.
            set
            {
                // Assigning the reference that is already selected does nothing and raises no
                // notification.
                if (selectedModel != value)
                {
                    // A nonzero value means the selection moved from one GrafikEye model to
                    // another. Zero means the previous model was something else, and then loads
                    // are not reassigned further down.
                    int grafikEyeZones = 0;
                    ModelInfoObjectBase previousModel = selectedModel;
                    if (value is GrafikEyeFilterInfo && selectedModel is GrafikEyeFilterInfo)
                    {
                        grafikEyeZones = ((GrafikEyeFilterInfo)selectedModel).NumberOfZones;
                        previousModel = (GrafikEyeFilterInfo)selectedModel;
                    }
                    if (value is ModelInfo)
                    {
                        previousModel = selectedModel;
                    }
                    // The field holds the new value while the change is applied. Only the error
                    // codes listed in each catch restore previousModel, so any other failure, and
                    // any throw in a branch with no catch, leaves the new value in place.
                    selectedModel = value;
                    if (value is KeypadFilterInfo)
                    {
                        KeypadFilterInfo kFilterInfo = (KeypadFilterInfo)value;
                        // UpdateProperties runs before the model change, and a rejected change
                        // does not undo it.
                        UpdateProperties(kFilterInfo);
                        try
                        {
                            ChangeCSDModelInfo(kFilterInfo.ModelInfo);
                        }
                        catch (PreValidationException e)
                        {
                            // Only EntityLocked reverts the selection. The exception is rethrown
                            // in every case, so the caller always sees the rejection.
                            if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.EntityLocked)
                            {
                                selectedModel = previousModel;
                            }
                            throw;
                        }
                    }
                    // This is a new if statement, not an else-if, so this chain is tested again
                    // even after the keypad block above has run.
                    if (value is KeySwitchFilterInfo)
                    {
                        KeySwitchFilterInfo kFilterInfo = (KeySwitchFilterInfo)value;
                        UpdateProperties(kFilterInfo);
                        ChangeCSDModelInfo(kFilterInfo.ModelInfo);
                    }
                    else if (value is GrafikEyeFilterInfo)
                    {
                        GrafikEyeFilterInfo geFilterInfo = (GrafikEyeFilterInfo)value;
                        // The zones assigned under the old model are collected before
                        // ChangeCSDModelInfo, so that AssignLoads can put them back afterwards.
                        List<ZoneModelView> zoneModelViews = new List<ZoneModelView>();
                        foreach (ZoneControlUIModelView zoneControlUIModelView in ControlStationDevice.ZoneControlUIModelViewCollection)
                        {
                            zoneModelViews.Add(zoneControlUIModelView.AssignedZone);
                        }
                        try
                        {
                            ChangeCSDModelInfo(geFilterInfo.ModelInfo);
                        }
                        catch (PreValidationException e)
                        {
                            if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.GrafikEyeModelCannotBeChanged)
                            {
                                selectedModel = previousModel;
                            }
                            throw;
                        }
                        // For a shade-touch scroller, the parent control station's ShadeGroupCount
                        // is updated instead of calling UpdateProperties. This relies on Device
                        // being a ControlStationDeviceModelView whose parent is a
                        // ControlStationModelView; otherwise the casts throw.
                        if (ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikEyeShadeTouchScroller)
                        {
                            ControlStationModelView shadeTouchcontroller = (ControlStationModelView)((ControlStationDeviceModelView)Device).ParentModelView;
                            if (shadeTouchcontroller.ShadeGroupCount != geFilterInfo.NumberOfShadeGroups)
                            {
                                shadeTouchcontroller.ShadeGroupCount = geFilterInfo.NumberOfShadeGroups;
                            }
                        }
                        else
                        {
                            UpdateProperties(geFilterInfo);
                        }
                        // Example: a change from 6 zones to 8 zones first calls
                        // AssignDefaultLoads(6, null) and then reassigns the saved zones. A change
                        // from 8 to 6 skips the default loads and only reassigns.
                        if (grafikEyeZones > 0) // Not a new group
                        {
                            if (grafikEyeZones < geFilterInfo.NumberOfZones)
                            {
                                AssignDefaultLoads(grafikEyeZones, null);
                            }
                            AssignLoads(ControlStationDevice, zoneModelViews);
                        }
                    }
                    else if (value is QSSliderFilterInfo)
                    {
                        QSSliderFilterInfo qsFilterInfo = (QSSliderFilterInfo)value;
                        try
                        {
                            // The slider model is changed before UpdateProperties runs, so a
                            // rejected change leaves the properties as they were. Either of the
                            // two error codes reverts the selection.
                            ChangeSliderCSDModelInfo(qsFilterInfo.ModelInfo);
                            UpdateProperties(qsFilterInfo);
                        }
                        catch (PreValidationException e)
                        {
                            if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SliderModelCannotBeChanged ||
                                e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.GrafikEyeModelCannotBeChanged)
                            {
                                selectedModel = previousModel;
                            }
                            throw;
                        }
                    }
                    else if (value is TableTopFilterInfo)
                    {
                        // There is no catch here, so a rejection keeps the new selectedModel and
                        // the properties already updated.
                        TableTopFilterInfo tabTopFilterInfo = (TableTopFilterInfo)value;
                        UpdateProperties(tabTopFilterInfo);
                        ChangeCSDModelInfo(tabTopFilterInfo.ModelInfo);
                    }
                    else if (value is ViertiFilterInfo)
                    {
                        ViertiFilterInfo viertiFilterInfo = (ViertiFilterInfo)value;
                        ChangeCSDModelInfo(viertiFilterInfo.ModelInfo);
                    }
                    else if (value is PicoFilterInfo)
                    {
                        PicoFilterInfo pFilterInfo = (PicoFilterInfo)value;
                        // Properties are updated first, and only ModelChangeNotPossible reverts
                        // the selection.
                        UpdateProperties(pFilterInfo);
                        try
                        {
                            ChangeCSDModelInfo(pFilterInfo.ModelInfo);
                        }
                        catch (PreValidationException e)
                        {
                            if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ModelChangeNotPossible)
                            {
                                selectedModel = previousModel;
                            }
                            throw;
                        }
                        // After a switch to a 4-button model, the list is rebuilt so that
                        // demo-project filtering and family types reflect the new model.
                        if (pFilterInfo.ModelInfo.Is4ButtonPico)
                        {
                            UpdateModelCollectionForPico();
                        }

                        if (pFilterInfo.ModelInfo.Is4ButtonEngravable)
                        {
                            // This writes the backing field directly, so no change notification
                            // for the engraving type is raised here.
                            pico4ButtonEngraving = Pico4ButtonEngravingType.Custom;
                        }
                        else
                        {
                            pico4ButtonEngraving = Pico4ButtonEngravingType.Standard;
                        }
                    }
                    else if (value is InWallSensorFilterInfo)
                    {
                        InWallSensorFilterInfo inWallSensorFilterInfo = (InWallSensorFilterInfo)value;
                        // Notifications for in-wall sensor properties are raised before the model
                        // change is applied.
                        RaisePropertyChangesForInWallSensors();
                        ChangeCSDModelInfo(inWallSensorFilterInfo.ModelInfo);
                    }
                    else if (value is EcoSystemControlsFilterInfo)
                    {
                        EcoSystemControlsFilterInfo ecoSystemControlsFilterInfo = (EcoSystemControlsFilterInfo)value;
                        ChangeCSDModelInfo(ecoSystemControlsFilterInfo.ModelInfo);
                    }
                    else if (value is PalladiomFilterInfo)
                    {
                        PalladiomFilterInfo palladiomFilterInfo = (PalladiomFilterInfo)value;
                        try
                        {
                            // The model is changed first, and properties and the Palladiom list
                            // are refreshed only after it succeeds.
                            ChangeCSDModelInfo(palladiomFilterInfo.ModelInfo);
                        }
                        catch (PreValidationException e)
                        {
                            if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.PalladiomModelCannotBeChanged)
                            {
                                selectedModel = previousModel;
                            }
                            throw;
                        }

                        UpdateProperties(palladiomFilterInfo);
                        UpdateModelCollectionForPalladiom();
                    }
                    else if (value is SensorFilterInfo)
                    {
                        SensorFilterInfo sensorFilterInfo = (SensorFilterInfo)value;
                        UpdateProperties(sensorFilterInfo);
                        // Sensor and sensor-group views use ChangeSensorModelInfo, which also
                        // receives the previous model. All other devices go through
                        // ChangeCSDModelInfo.
                        if (Device is SensorModelView || Device is SensorGroupModelView)
                            ChangeSensorModelInfo(previousModel, sensorFilterInfo.ModelInfo);
                        else
                            ChangeCSDModelInfo(sensorFilterInfo.ModelInfo);
                        FilterInfoBase selectedModelFromModelInfoCollection = previousModel as FilterInfoBase;
                        // When the model left behind was obsolete, the cached occupancy/vacancy
                        // list is cleared and a notification is raised, so bindings read
                        // AvailableOccVacModels again.
                        if ((selectedModelFromModelInfoCollection != null) && selectedModelFromModelInfoCollection.ModelInfo.IsObsolete)
                        {
                            availableOccVacModels = null;
                            RaisePropertyChangedEvent("AvailableOccVacModels");
                        }
                    }
                    else if (value is AccessoryInfo)
                    {
                        AccessoryInfo accessoryInfo = (AccessoryInfo)value;
                        ChangeCSDModelInfo(accessoryInfo.ModelInfo);
                        // Amperage and accessory type depend on the accessory model, so both are
                        // announced after the change.
                        RaisePropertyChangedEvent("SelectedAmperage");
                        RaisePropertyChangedEvent("SelectedAccessoryType");
                    }
                    else if (value is ModelInfo)
                    {
                        if (Device is EnclosureDeviceModelView)
                        {
                            // If the previous selection was not a ModelInfo, null is passed as the
                            // old model. The parent view is told that IsJBoxModel may have
                            // changed.
                            ChangeEnclosureModelInfo(previousModel as ModelInfo, value as ModelInfo);
                            device.ParentModelView.OnPropertyChanged("IsJBoxModel");
                        }
                        else
                        {
                            try
                            {
                                ChangeCSDModelInfo(value as ModelInfo);
                            }
                            catch (PreValidationException e)
                            {
                                // Any one of these three codes (locked, or one of the two
                                // greenfield restrictions) reverts the selection before the
                                // exception is rethrown.
                                if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotChangeModelLocked
                                    || e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.GreenfieldModelCannotBeChangedUnlessSoftware
                                    || e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.GreenfieldStationModelCannotBeChangedWhenDevicesAreAssigned)
                                {
                                    selectedModel = previousModel;
                                }
                                throw;
                            }
                        }
                    }
                    // This is posted asynchronously at Render priority. It is reached only when no
                    // exception escaped, so a reverted change raises no SelectedModel notification
                    // from this setter.
                    RaisePropertyChangedEventAsync("SelectedModel", DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Built once and shared by every instance. Enum.GetValues returns a new array in ascending
        /// underlying-value order, and reversing it puts the highest value first.
        /// </summary>
        public static IList<LevelValuesForKeypadBacklightBrightness> BacklightLevels
        {
            get
            {
                if (backlightLevels == null)
                {
                    var Values = Enum.GetValues(typeof(LevelValuesForKeypadBacklightBrightness));
                    System.Array.Reverse(Values);
                    backlightLevels = Values.OfType<LevelValuesForKeypadBacklightBrightness>().ToList();
                }

                return backlightLevels;
            }
        }

        /// <summary>
        /// Uses a fixed display order instead of enum order, and the list is cached on first read.
        /// </summary>
        public static IList<PalladiomBacklightIntensity> PalladiomBacklightLevels
        {
            get
            {
                if (palladiomBacklightLevels == null)
                {
                    palladiomBacklightLevels = new List<PalladiomBacklightIntensity>();
                    palladiomBacklightLevels.Add(PalladiomBacklightIntensity.Default);
                    palladiomBacklightLevels.Add(PalladiomBacklightIntensity.HighAlt);
                    palladiomBacklightLevels.Add(PalladiomBacklightIntensity.HighMid);
                    palladiomBacklightLevels.Add(PalladiomBacklightIntensity.LowMid);
                    palladiomBacklightLevels.Add(PalladiomBacklightIntensity.LowAlt);
                    palladiomBacklightLevels.Add(PalladiomBacklightIntensity.DimLow);
                    palladiomBacklightLevels.Add(PalladiomBacklightIntensity.DimHigh);
                    palladiomBacklightLevels.Add(PalladiomBacklightIntensity.Max);
                }

                return palladiomBacklightLevels;
            }
        }

        /// <summary>
        /// Returns the raw array from Enum.GetValues, in underlying-value order, and caches it on
        /// first read.
        /// </summary>
        public static IEnumerable GrafikTHybridBacklightLevels
        {
            get
            {
                if (grafikTHybridBacklightLevels == null)
                {
                    grafikTHybridBacklightLevels = Enum.GetValues(typeof(GrafikTHybridBacklightIntensity));
                }
                return grafikTHybridBacklightLevels;
            }
        }

        /// <summary>
        /// Uses the same fixed order as PalladiomBacklightLevels, so the two drop-downs line up.
        /// </summary>
        public static IList<PalladiomStatusIntensity> PalladiomStatusIntensityLevels
        {
            get
            {
                if (palladiomStatusIntensityLevels == null)
                {
                    palladiomStatusIntensityLevels = new List<PalladiomStatusIntensity>();
                    palladiomStatusIntensityLevels.Add(PalladiomStatusIntensity.Default);
                    palladiomStatusIntensityLevels.Add(PalladiomStatusIntensity.HighAlt);
                    palladiomStatusIntensityLevels.Add(PalladiomStatusIntensity.HighMid);
                    palladiomStatusIntensityLevels.Add(PalladiomStatusIntensity.LowMid);
                    palladiomStatusIntensityLevels.Add(PalladiomStatusIntensity.LowAlt);
                    palladiomStatusIntensityLevels.Add(PalladiomStatusIntensity.DimLow);
                    palladiomStatusIntensityLevels.Add(PalladiomStatusIntensity.DimHigh);
                    palladiomStatusIntensityLevels.Add(PalladiomStatusIntensity.Max);
                }

                return palladiomStatusIntensityLevels;
            }
        }

        /// <summary>
        /// Offers only Max and Dimmed, even if the enum has more members.
        /// </summary>
        public static IList<LevelValuesForGrafikTBacklightBrightness> GrafikTBacklightLevels
        {
            get
            {
                if (grafikTBacklightLevels == null)
                {
                    grafikTBacklightLevels = new List<LevelValuesForGrafikTBacklightBrightness>();
                    grafikTBacklightLevels.Add(LevelValuesForGrafikTBacklightBrightness.Max);
                    grafikTBacklightLevels.Add(LevelValuesForGrafikTBacklightBrightness.Dimmed);
                }

                return grafikTBacklightLevels;
            }
        }

        /// <summary>
        /// Offers only the two muted speaker settings.
        /// </summary>
        public static IList<LevelValuesForSpeakerSettings> GrafikTSoundCollection
        {
            get
            {
                if (grafikTSound == null)
                {
                    grafikTSound = new List<LevelValuesForSpeakerSettings>();
                    grafikTSound.Add(LevelValuesForSpeakerSettings.MutedButClick);
                    grafikTSound.Add(LevelValuesForSpeakerSettings.Muted);
                }

                return grafikTSound;
            }
        }

        /// <summary>
        /// Maps display text to a level. The text for On comes from a localized string key, and the
        /// text for Off comes from the enum's value string. Both are captured on first read and
        /// cached. If the two strings were equal, Add would throw.
        /// </summary>
        public static Dictionary<string, LevelValuesForKeypadBacklightBrightness> ButtonBacklightLevels
        {
            get
            {
                if (buttonBacklightLevels == null)
                {
                    buttonBacklightLevels = new Dictionary<string, LevelValuesForKeypadBacklightBrightness>();
                    buttonBacklightLevels.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.buttonBacklightLevelsButtonBacklightON, null), LevelValuesForKeypadBacklightBrightness.On);
                    buttonBacklightLevels.Add(BelridorEnum.GetValueString(LevelValuesForKeypadBacklightBrightness.Off, null), LevelValuesForKeypadBacklightBrightness.Off);
                }

                return buttonBacklightLevels;
            }
        }

        /// <summary>
        /// Cached per instance on first read. Without an EnclosureDevice an empty list is cached,
        /// and it stays empty even if EnclosureDevice is set later, unless the field is reset.
        /// Models not allowed for the user channel are filtered out.
        /// </summary>
        public List<ModelInfo> AvailableETPHubModelCollection
        {
            get
            {
                if (availableETPHubModelCollection == null)
                {
                    if (EnclosureDevice != null)
                    {
                        availableETPHubModelCollection
                            = ProductInfoHelper.GetEnclosureModelInfoCollection(EnclosureDevice.EnclosureModelView.EnclosureType, ProjectModelView.GetInstance.GetModelFilterParameters()).Where(s => ProductInfoHelper.IsModelInfoAllowedForUserChannel(s.EnclosureInfo.ModelInfo)).ToList();
                    }
                    else
                    {
                        availableETPHubModelCollection = new List<ModelInfo>();
                    }
                }
                return availableETPHubModelCollection;
            }
        }

        /// <summary>
        /// Passes the collection straight through from ProductInfoHelper for binding.
        /// </summary>
        public static ReadOnlyCollection<int> QP2Processors => ProductInfoHelper.QP2Processors;

        public static ReadOnlyCollection<int> QP2EcosystemLoops => ProductInfoHelper.QP2EcosystemLoops;

        /// <summary>
        /// List of model types available for the selected global processor (SmartBridge or ETP)
        /// based on the filtered collection of models for the processor.
        /// </summary>
        public IEnumerable<ProcessorType> AvailableHubModelsType
        {
            // Models without ProcessorInfo are skipped, and Distinct keeps the first-seen order.
            // For example, types A, A, B yield A, B.
            get
            {
                return AvailableETPHubModelCollection
                    .Where(model => model.ProcessorInfo != null)
                    .Select(model => model.ProcessorInfo.ProcessorType)
                    .Distinct();
            }
        }

        public IEnumerable<ProcessorMountType> AvailableHubModelsMountType
        {
            // Built the same way as the types list, but projects MountType, so it also reflects
            // the cached collection.
            get
            {
                return AvailableETPHubModelCollection
                    .Where(model => model.ProcessorInfo != null)
                    .Select(model => model.ProcessorInfo.MountType)
                    .Distinct();
            }
        }
    }
}
