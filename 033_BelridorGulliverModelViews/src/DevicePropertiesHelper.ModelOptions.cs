/*
 * Keeps a device's chosen model and its option controls in step for the device properties dialog.
 * Each option setter asks a lookup helper for the model in the current collection that matches the
 * new value and assigns it to SelectedModel, while each getter reads the option back by testing
 * the selected filter info's type and falling back to a neutral value. Device is viewed as an
 * enclosure, control station or sensor through `as` casts, so members that dereference
 * ControlStationDevice without a check expect a control station device. The option lists sort
 * themselves when assigned and also raise change for their matching count property. Assigning
 * ModelCollection can reorder keypads and then reselects the model that matches the device's
 * current ModelInfo.
 */
using Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.ModelViews
{
#pragma warning disable CS1591
    /// <summary>
    /// Helper class for Device Properties win for Controlling the model,accessorytype, amperage etc behavior
    /// </summary>
    public partial class DevicePropertiesHelper : NotifiableDependencyObjectBase
    {
        /// <summary>
        /// Select AlternateModel for Qsm and reset modelcollection
        /// </summary>
        public void SelectAlternateQSMModel()
        {
            // Does nothing when no model is selected or the enclosure info has no alternate mount
            // model. Otherwise it swaps to the alternate and rebuilds the collection with the
            // project's filter parameters. SelectedModel must be a ModelInfo here because it is
            // cast directly.
            if (SelectedModel is not null)
            {
                var projectModel = ProjectModelView.GetInstance;
                var modelInfo = ((InfoObjects.ModelInfo.ModelInfo)SelectedModel).EnclosureDeviceInfo.AlternateMountModel;
                if (modelInfo is not null)
                {
                    // The selection is replaced before the collection, so the ModelCollection
                    // setter's KeypadFilterInfo test and reselection run against the alternate
                    // model.
                    SelectedModel = modelInfo;
                    ModelCollection =  ProductInfoHelper.GetQSMModelInfoCollection(modelInfo, projectModel.GetModelFilterParameters()).ToList();
                }
            }
        }
         
        /// <summary>
        /// These casts yield null when Device is some other kind of view model, so each accessor
        /// that goes through them needs the matching device kind.
        /// </summary>
        private EnclosureDeviceModelView EnclosureDevice => Device as EnclosureDeviceModelView;
        private ControlStationDeviceModelView ControlStationDevice => Device as ControlStationDeviceModelView;
        private bool IsCurrentControlStationFanController => ControlStationDevice.IsFanSpeedController;
        private bool IsCurrentControlStationDeviceSunnataFanControl => ControlStationDevice.IsSunnataFanControl;

        /// <summary>
        /// Only ModelInfo is null-checked here; ControlStationDevice itself must be non-null.
        /// </summary>
        private bool IsCurrentControlStationDartDimmer => ControlStationDevice.ModelInfo is not null
                     && ControlStationDevice.ModelInfo.IsDartDimmer();

        private SensorBaseModelView Sensor => Device as SensorBaseModelView;


        /// <summary>
        /// Model collection for the device
        /// </summary>
        public IList ModelCollection
        {
            get => modelCollection;
            set
            {
                // The comparison is by reference, so assigning the same list instance again skips
                // the reorder, the event and the reselection.
                if (modelCollection != value)
                {
                    modelCollection = value;
                    var keypadFilterInfo = SelectedModel as KeypadFilterInfo;
                    if (keypadFilterInfo is not null)
                    {
                        // Keypads are reordered only for these product types and only when the
                        // device's model is not a custom QS keypad. This line reads
                        // ControlStationDevice.ModelInfo, so it needs a control station device.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && !ControlStationDevice.ModelInfo.IsCustomQSKeypad())
                        {
                            // Keyed by BelridorModelNumberBase. SortedList.Add throws
                            // ArgumentException on a duplicate key, so every keypad in the
                            // collection must have a distinct base model number.
                            var KeypadsByBelridorModel = new SortedList<string, FilterInfoBase>(new AlphaNumericStringComparer());
                            // OfType drops any entry that is not a FilterInfoBase, so such entries
                            // are missing from the reordered collection.
                            var modelCollectionAsOfType = modelCollection.OfType<FilterInfoBase>().ToList();
                            foreach (FilterInfoBase modelInfo in modelCollectionAsOfType)
                            {
                                KeypadsByBelridorModel.Add(modelInfo.ModelInfo.BelridorModelNumberBase, modelInfo);
                            }
                            // Replaces the field with a new list in key order, so the stored
                            // collection is no longer the instance the caller passed in.
                            modelCollection = (KeypadsByBelridorModel.Select(modelInfo => modelInfo.Value)).ToList();
                        }
                        // Runs after the reorder, so the keypad option state is refreshed against
                        // the final collection contents.
                        this.UpdateProperties(keypadFilterInfo);
                    }
                    RaisePropertyChangedEvent("ModelCollection");

                    // For control station devices the selection is re-derived from the device's
                    // ModelInfo against the new collection, after listeners have seen the
                    // collection change.
                    if(ControlStationDevice is not null)
                    {
                        SelectedModel = this.GetSelectedFilterInfo(ControlStationDevice.ModelInfo);
                    }

                }
            }
        }

        /// <summary>
        /// The entry of ModelCollection that stands for the given model: a filter info whose model it
        /// is, or the model itself; null when the collection holds neither.
        /// </summary>
        public ModelInfoObjectBase GetSelectedFilterInfo(InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            if (modelInfo is null || ModelCollection is null)
            {
                return null;
            }
            return ModelCollection.OfType<ModelInfoObjectBase>().FirstOrDefault(entry => entry is FilterInfoBase filterInfo ? filterInfo.ModelInfo?.Id == modelInfo.Id : entry is InfoObjects.ModelInfo.ModelInfo model && model.Id == modelInfo.Id);
        }

        /// <summary>
        /// List of buttons
        /// </summary>
        public IList<int> Buttons
        {
            get => buttons;
            private set
            {
                // The list is sorted in place, so the caller's list is reordered too. It must be a
                // List<int>, or the cast throws InvalidCastException. NumberOfButtons is also
                // raised because its bound control depends on this list.
                if (buttons != value)
                {
                    buttons = value;
                    ((List<int>)buttons).Sort();
                    RaisePropertyChangedEvent("Buttons");
                    RaisePropertyChangedEvent("NumberOfButtons");
                }
            }
        }


        public IEnumerable<Pico4ButtonType> PicoTypeValues
        {
            get
            {
                // Recomputed on every read from ModelCollection. Only four-button Picos with a
                // non-default type count, and the results are deduplicated and ordered by enum
                // value. Example: four-button Picos of types B, A and B plus a two-button Pico
                // yield A then B.
                return (from pico in ModelCollection.OfType<PicoFilterInfo>().Where(pico => pico.NumberOfButtons == 4 && pico.Pico4ButtonType != default)
                        select pico.Pico4ButtonType)
                        .Distinct().OrderBy(type => type);
            }
        }

        /// <summary>
        /// List of zones
        /// </summary>
        public IList<int> Zones
        {
            get => zones;
            private set
            {
                if (zones != value)
                {
                    // Same rules as Buttons: the list is sorted in place, it must be a List<int>,
                    // and NumberOfZones is raised as well.
                    zones = value;
                    ((List<int>)zones).Sort();
                    RaisePropertyChangedEvent("Zones");
                    RaisePropertyChangedEvent("NumberOfZones");
                }
            }
        }
        /// <summary>
        /// List of shade groups
        /// </summary>
        public IList<int> ShadeGroups
        {
            get => shadeGroups;
            private set
            {
                if (shadeGroups != value)
                {
                    // Sorted in place like the other option lists; no count property is notified.
                    shadeGroups = value;
                    ((List<int>)shadeGroups).Sort();
                    RaisePropertyChangedEvent("ShadeGroups");
                }
            }
        }

        /// <summary>
        /// List of sliders
        /// </summary>
        public IList<int> Sliders
        {
            get => sliders;
            private set
            {
                if (sliders != value)
                {
                    // Sorted in place and must be a List<int>; NumberOfSliders is raised with the
                    // list.
                    sliders = value;
                    ((List<int>)sliders).Sort();
                    RaisePropertyChangedEvent("Sliders");
                    RaisePropertyChangedEvent("NumberOfSliders");
                }
            }
        }

        /// <summary>
        /// List of masterSlider
        /// </summary>
        public ArrayList MasterSliders
        {
            get => masterSlider;
            private set
            {
                if (masterSlider != value)
                {
                    // Unlike the other option lists, this ArrayList is stored as given, without
                    // sorting.
                    masterSlider = value;
                    RaisePropertyChangedEvent("MasterSliders");
                }
            }
        }

        /// <summary>
        /// Flag to indicate whether to include take switch when selected QSSlider is 3 or 6 slider with Take Switch
        /// </summary>
        public bool IncludeTakeSwitch
        {
            // Reports true for any selection that is not a QS slider, so the option reads as set
            // whenever it does not apply.
            get { return SelectedModel is not QSSliderFilterInfo || ((QSSliderFilterInfo)SelectedModel).IncludesTakeSwitch; }
            set
            {
                SelectedModel = this.GetQSSliderModelbyIncludeTakeSwitch(value);
                RaisePropertyChangedEvent("IncludeTakeSwitch");
            }
        }

        /// <summary>
        /// List of Coverage Ranges
        /// </summary>
        public IList<int?> CoverageRanges
        {
            get { return coverageRanges; }
            private set
            {
                if (coverageRanges != value)
                {
                    // Sorting uses the default comparer for int?, which puts null entries before
                    // all values. CoverageRange is raised too, since its available choices
                    // changed.
                    coverageRanges = value;
                    ((List<int?>)coverageRanges).Sort();
                    RaisePropertyChangedEvent("CoverageRanges");
                    RaisePropertyChangedEvent("CoverageRange");
                }
            }
        }

        /// <summary>
        /// List of available accessory types
        /// </summary>
        public IList<AccessoryTypes> AvailableAccessoryTypes
        {
            get
            {
                if (availableAccessoryTypes is null)
                {
                    // Built once on first read; later reads return the same two-entry list.
                    availableAccessoryTypes = new List<AccessoryTypes>() { AccessoryTypes.FanController, AccessoryTypes.LowVoltageVCRSwitch };
                }
                return availableAccessoryTypes;
            }
        }

        /// <summary>
        /// List of possible amperages for accessories
        /// </summary>
        public IList<BreakerSizeTypes> AvailableAmperages
        {
            get
            {
                if (availableAmperages is null)
                {
                    // Lazily created like the accessory types and reused afterwards.
                    availableAmperages = new List<BreakerSizeTypes>() { BreakerSizeTypes._2A, BreakerSizeTypes._8A };
                }
                return availableAmperages;
            }
        }

        /// <summary>
        /// Fan speed controller type
        /// </summary>
        public AccessoryTypes SelectedAccessoryType
        {
            // Valid only while SelectedModel is an AccessoryInfo; any other selection makes the
            // cast throw.
            get { return ((AccessoryInfo)SelectedModel).AccessoryType; }
            set
            {
                if (SelectedAccessoryType != value)
                {
                    //Reset Amperage only for low voltage.
                    if (value == AccessoryTypes.LowVoltageVCRSwitch)
                    {
                        // A low-voltage switch is matched on type alone, so the current amperage
                        // is dropped rather than carried over.
                        SelectedModel = ModelInfoController.GetController().Instance.GetAllAccessoryInfos(ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType).
                         FirstOrDefault(type => type.AccessoryType == value);
                    }
                    else
                    {
                        // Other types keep the current amperage. The lambda reads SelectedAmperage
                        // from the old model, because SelectedModel is assigned only after
                        // FirstOrDefault finishes. Example: switching from a low-voltage switch at
                        // _2A to FanController looks for a FanController at _2A. If nothing
                        // matches, SelectedModel becomes null.
                        SelectedModel = ModelInfoController.GetController().Instance.GetAllAccessoryInfos(ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType).
                         FirstOrDefault(type => type.AccessoryType == value && type.Amperage == SelectedAmperage);
                    }

                    // Both properties are raised because replacing the model can change both
                    // values at once.
                    RaisePropertyChangedEvent("SelectedAmperage");
                    RaisePropertyChangedEvent("SelectedAccessoryType");
                }
            }
        }

        /// <summary>
        /// Fan speed controller Amperage
        /// </summary>
        public BreakerSizeTypes SelectedAmperage
        {
            get { return ((AccessoryInfo)SelectedModel).Amperage; }
            set
            {
                if (SelectedAmperage != value)
                {
                    // Pairs the new amperage with the current accessory type, read from the old
                    // model during the search. The selection becomes null if no accessory has that
                    // combination.
                    SelectedModel = ModelInfoController.GetController().Instance.GetAllAccessoryInfos(ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType).
                        FirstOrDefault(type => type.Amperage == value && type.AccessoryType == SelectedAccessoryType);
                    RaisePropertyChangedEvent("SelectedAmperage");
                    RaisePropertyChangedEvent("SelectedAccessoryType");
                }
            }
        }

        /// <summary>
        /// Pico type
        /// </summary>
        public Pico4ButtonType SelectedPicoType
        {
            get
            {
                if (SelectedModel is PicoFilterInfo)
                {
                    return ((PicoFilterInfo)SelectedModel).Pico4ButtonType;
                }
                // Non-Pico selections report Standard.
                return Pico4ButtonType.Standard;
            }
            set
            {
                SelectedModel = this.GetPicoModelByPicoType(value);
            }
        }

        /// <summary>
        /// Pico 4 button engraving type
        /// </summary>
        public Pico4ButtonEngravingType Pico4ButtonEngraving
        {
            get { return pico4ButtonEngraving; }
            set
            {
                // The model is chosen before the field is updated, and the getter returns only the
                // stored field, not a value derived from the model.
                SelectedModel = this.GetPicoModelByEngravingType(value);
                pico4ButtonEngraving = value;
            }
        }


        /// <summary>
        /// Palladiom button engraving order
        /// </summary>
        public EngravingOrderStyle PalladiomEngravingOrderStyle
        {
            get
            {
                // Non-control-station devices report the enum's default value.
                EngravingOrderStyle engravingOrderStyle = default;
                if (ControlStationDevice != null)
                {
                    engravingOrderStyle = ControlStationDevice.EngravingOrderStyle;
                }
                return engravingOrderStyle;
            }
            set
            {
                if (PalladiomEngravingOrderStyle != value)
                {
                    // The change event is raised even when the value is unchanged, so bound
                    // controls always refresh after a set.
                    this.SetPalladiomEngravingOrderStyle(value);
                }
                RaisePropertyChangedEvent("PalladiomEngravingOrderStyle");
            }
        }

        /// <summary>
        /// NumberOfButtons
        /// </summary>
        public int NumberOfButtons
        {
            get
            {
                // The type is tested in this order, and any other selection reports 0 buttons.
                if (SelectedModel is KeypadFilterInfo)
                {
                    return ((KeypadFilterInfo)SelectedModel).NumberOfButtons;
                }
                if (SelectedModel is TableTopFilterInfo)
                {
                    return ((TableTopFilterInfo)SelectedModel).NumberOfButtons;
                }
                if (SelectedModel is PicoFilterInfo)
                {
                    return ((PicoFilterInfo)SelectedModel).NumberOfButtons;
                }
                if (SelectedModel is PalladiomFilterInfo)
                {
                    return ((PalladiomFilterInfo)SelectedModel).NumberOfButtons;
                }
                return 0;
            }
            set
            {
                // For selections that are none of these four types, the setter changes nothing.
                if (SelectedModel is KeypadFilterInfo)
                {
                    SelectedModel = this.GetKeypadModelByButtons(value);
                }
                else if (SelectedModel is TableTopFilterInfo)
                {
                    SelectedModel = this.GetTableTopModelByButtons(value);
                }
                else if (SelectedModel is PicoFilterInfo)
                {
                    SelectedModel = this.GetPicoModelByButtons(value);
                }
                else if (SelectedModel is PalladiomFilterInfo)
                {
                    SelectedModel = this.GetPalladiumModelByButtons(value);
                }
            }
        }

        /// <summary>
        /// nlight Pico form factor
        /// </summary>
        public FamilyGroupType FamilyGroupType
        {
            get
            {
                if (SelectedModel is PicoFilterInfo)
                {
                    // Reads the first family category entry, so a Pico model needs at least one
                    // entry in FamilyCategoryInfoList.
                    return ((PicoFilterInfo)SelectedModel).ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType;
                }
                return FamilyGroupType.Standard;

            }
            set
            {
                if (SelectedModel is PicoFilterInfo)
                {
                    this.SelectedModel = this.GetPicoModelByFamilyGroupType(value);
                }
                else
                {
                    // Unlike most setters here, this one rejects non-Pico selections instead of
                    // ignoring them.
                    throw new Exception("PicoType cannot be set for this FilterInfo");
                }
            }
        }

        public List<FamilyGroupType> FilteredFamilyGroupTypes { get; private set; }

        /// <summary>
        /// NumberOfZones
        /// </summary>
        public int NumberOfZones
        {
            get
            {
                if (SelectedModel is GrafikEyeFilterInfo)
                {
                    return ((GrafikEyeFilterInfo)SelectedModel).NumberOfZones;
                }
                return 0;
            }
            set
            {
                // No type check is made; the lookup helper decides the result for non-GrafikEye
                // selections.
                SelectedModel = this.GetGrafikEyeModelbyZones(value);
            }
        }

        /// <summary>
        /// NumberOfSliders
        /// </summary>
        public int NumberOfSliders
        {
            get
            {
                if (SelectedModel is QSSliderFilterInfo)
                {
                    return ((QSSliderFilterInfo)SelectedModel).NumberOfSliders;
                }
                return 0;
            }
            set
            {
                SelectedModel = this.GetQSSliderModelBySliders(value);
            }
        }

        /// <summary>
        /// Max Coverage Range
        /// </summary>
        public int? CoverageRange
        {
            // Valid only while a sensor filter info is selected, because the cast throws
            // otherwise.
            get => ((SensorFilterInfo)SelectedModel).MaxCoverageRange;
            set
            {
                // A null value is ignored and leaves the selection unchanged.
                if (value.HasValue)
                {
                    SelectedModel = GetSensorModelByCoverageRange(value);
                }
            }
        }

        /// <summary>
        /// Has Raise/Lower
        /// </summary>
        public bool HasRaiseLower
        {
            get
            {
                if (SelectedModel is KeypadFilterInfo)
                {
                    return ((KeypadFilterInfo)SelectedModel).HasRaiseLower;
                }
                // Any selection other than a keypad or Pico reports false.
                return SelectedModel is PicoFilterInfo && ((PicoFilterInfo)SelectedModel).HasRaiseLower;
            }
            set
            {
                if (SelectedModel is KeypadFilterInfo)
                {
                    SelectedModel = this.GetKeypadModelByRaiseLower(value);
                }
                else
                {
                    // Everything that is not a keypad goes to the Pico lookup, including non-Pico
                    // selections.
                    SelectedModel = this.GetPicoModelByRaiseLower(value);
                }

            }
        }

        /// <summary>
        /// Has Top Raise/Lower
        /// </summary>
        public bool HasTopRaiseLower
        {
            // False for any non-keypad selection; the setter always uses the keypad lookup.
            get { return SelectedModel is KeypadFilterInfo && ((KeypadFilterInfo)SelectedModel).HasTopRaiseLower; }
            set { SelectedModel = this.GetKeypadModelByTopRaiseLower(value); }
        }

        /// <summary>
        /// Has Bottom Raise/Lower
        /// </summary>
        public bool HasBottomRaiseLower
        {
            get { return SelectedModel is KeypadFilterInfo && ((KeypadFilterInfo)SelectedModel).HasBottomRaiseLower; }
            set { SelectedModel = this.GetKeypadModelByBottomRaiseLower(value); }
        }

        /// <summary>
        /// Has IR Button
        /// </summary>
        public bool HasIRButton
        {
            // False for non-keypads; setting it always asks the keypad lookup.
            get { return SelectedModel is KeypadFilterInfo && ((KeypadFilterInfo)SelectedModel).HasIRButton; }
            set { SelectedModel = this.GetKeypadModelByIRButton(value); }
        }

        /// <summary>
        /// Has First Column Raise/Lower
        /// </summary>
        public bool HasFirstColumnRaiseLower
        {
            get
            {
                // Only Palladiom selections can report true; the setter goes straight to the
                // Palladiom lookup.
                return SelectedModel is PalladiomFilterInfo palladiomFilterInfo && palladiomFilterInfo.HasFirstColumnRaiseLower;
            }
            set { SelectedModel = this.GetPalladiomByFirstCLRaiseLower(value); }
        }

        /// <summary>
        /// Has Second Column Raise/Lower
        /// </summary>
        public bool HasSecondColumnRaiseLower
        {
            get
            {
                return SelectedModel is PalladiomFilterInfo palladiomFilterInfo && palladiomFilterInfo.HasSecondColumnRaiseLower;
            }
            set { SelectedModel = this.GetPalladiomBySecondCLRaiseLower(value); }
        }


        /// <summary>
        /// Is Dual
        /// </summary>
        public bool IsDual
        {
            // False for non-keypads; the setter always uses the keypad dual lookup.
            get { return SelectedModel is KeypadFilterInfo && ((KeypadFilterInfo)SelectedModel).IsDual; }
            set { SelectedModel = this.GetKeypadModelByDual(value); }
        }

        /// <summary>
        /// Is Raise Lower Enabled
        /// </summary>
        public bool IsRaiseLowerEnabled
        {
            get { return isRaiseLowerEnabled; }
            private set
            {
                // These enable flags have private setters and raise change only on an actual
                // change, so repeated refreshes do not flood the view.
                if (isRaiseLowerEnabled != value)
                {
                    isRaiseLowerEnabled = value;
                    RaisePropertyChangedEvent("IsRaiseLowerEnabled");
                }
            }
        }

        /// <summary>
        /// Is Top Raise Lower Enabled
        /// </summary>
        public bool IsTopRaiseLowerEnabled
        {
            get { return isTopRaiseLowerEnabled; }
            private set
            {
                if (isTopRaiseLowerEnabled != value)
                {
                    isTopRaiseLowerEnabled = value;
                    RaisePropertyChangedEvent("IsTopRaiseLowerEnabled");
                }
            }
        }

        /// <summary>
        /// Is Bottom Raise Lower Enabled
        /// </summary>
        public bool IsBottomRaiseLowerEnabled
        {
            get { return isBottomRaiseLowerEnabled; }
            private set
            {
                if (isBottomRaiseLowerEnabled != value)
                {
                    isBottomRaiseLowerEnabled = value;
                    RaisePropertyChangedEvent("IsBottomRaiseLowerEnabled");
                }
            }
        }

        /// <summary>
        /// IS IR Enabled
        /// </summary>
        public bool IsIREnabled
        {
            get { return isIREnabled; }
            private set
            {
                if (isIREnabled != value)
                {
                    isIREnabled = value;
                    RaisePropertyChangedEvent("IsIREnabled");
                }
            }
        }

        /// <summary>
        /// Is Dual Enabled
        /// </summary>
        public bool IsDualEnabled
        {
            get { return isDualEnabled; }
            private set
            {
                if (isDualEnabled != value)
                {
                    isDualEnabled = value;
                    RaisePropertyChangedEvent("IsDualEnabled");
                }
            }
        }

        /// <summary>
        /// CeilingBasedCoverageRange
        /// </summary>
        public string CeilingBasedCoverageRange
        {
            get
            {
                if (SelectedModel is SensorFilterInfo)
                {
                    var selectedSensorFilterInfo = (SensorFilterInfo)SelectedModel;
                    // Only sensors whose range depends on ceiling height produce text; other
                    // sensors and other models return an empty string.
                    if (selectedSensorFilterInfo.CoverageRangeDependsOnCeilingHeight)
                    {
                        // Joins min, a localized word and max with no added spaces, so any spacing
                        // must come from the localized string. Example: min 10 and max 20 give
                        // "10", the localized text, then "20".
                        return selectedSensorFilterInfo.MinCoverageRange.ToString() + BelridorI18NReader.GetReader().GetInstance().
                            GetString(I18NStringKey.Device_CL_DevicePropertiesWindow_to, I18NManager.CurrentUICulture) + selectedSensorFilterInfo.MaxCoverageRange.ToString();
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets button kit style for button kit
        /// </summary>
        public OpeningType ButtonKitStyle
        {
            get { return ControlStationDevice.ControlStationModelView.ButtonKitStyle; }
            set
            {
                if (ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.KeySwitch)
                {
                    // Key switches and keypads use different lookups. The lookup runs before the
                    // new style is written to the model view.
                    SelectedModel = this.GetKeySwitchModelByOpeningType();
                }
                else
                {
                    SelectedModel = this.GetKeypadModelByOpeningType();
                }

                 ControlStationDevice.ControlStationModelView.ButtonKitStyle = value;
            }
        }

        public FaceplateSystem FaceplateStyle
        {
            // Null-conditional access lets non-control-station devices read the enum default
            // instead of throwing.
            get { return (ControlStationDevice?.ControlStationModelView?.FaceplateStyle).GetValueOrDefault(); }
            set
            {
                // The value is compared with the faceplate system in the device info, not with the
                // model view's current style.
                if(value != ControlStationDevice.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem)
                {
                    ControlStationDevice.ControlStationModelView.FaceplateStyle = value;
                    RaisePropertyChangedEvent("FaceplateStyle");
                }
            }
        }

        public FaceplateStyle SelectedFaceplateStyle
        {
            get { return ControlStationDevice.ControlStationModelView.SelectedFaceplateStyle; }
            set
            {
                // Both faceplate properties are raised because the displayed FaceplateStyle
                // follows the selected faceplate.
                if(value != ControlStationDevice.ControlStationModelView.SelectedFaceplateStyle)
                {
                    ControlStationDevice.ControlStationModelView.SelectedFaceplateStyle = value;
                    RaisePropertyChangedEvent("SelectedFaceplateStyle");
                    RaisePropertyChangedEvent("FaceplateStyle");
                }
            }
        }

        /// <summary>
        /// NumberOfLinks 
        /// </summary>
        public int NumberOfLinks
        {
            get
            {
                // Counts the link nodes marked as link owners. For a non-ModelInfo selection the
                // last computed count is returned. The getter updates the field without raising a
                // change event.
                if (SelectedModel is InfoObjects.ModelInfo.ModelInfo)
                {
                    numberOfLinks = ((InfoObjects.ModelInfo.ModelInfo)SelectedModel).LinkNodeInfoList.Where(linkNodeInfo => linkNodeInfo.IsLinkOwner).Count();
                }
                return numberOfLinks;
            }
            private set
            {
                if (numberOfLinks != value)
                {
                    numberOfLinks = value;
                    RaisePropertyChangedEvent("NumberOfLinks");
                }
            }
        }

        /// <summary>
        /// List of esn links
        /// </summary>
        public List<int> ESNLinks
        {
            get
            {
                // Built once from ModelCollection and reused until the field is cleared, so later
                // collection changes are not reflected.
                if (esnLinks is null)
                {
                    esnLinks = new List<int>();
                    // The foreach casts every entry, so each item in ModelCollection must be a
                    // ModelInfo.ModelInfo, or InvalidCastException is thrown.
                    foreach (InfoObjects.ModelInfo.ModelInfo modelInfo in ModelCollection)
                    {
                        esnLinks.Add(modelInfo.LinkNodeInfoList.Where(linkNode => linkNode.IsLinkOwner).Count());
                    }
                    // Each count appears once. Example: models with 2, 1 and 2 owner links give 1,
                    // 2.
                    esnLinks = esnLinks.Distinct().ToList();
                    esnLinks.Sort();
                }
                return esnLinks;
            }
        }

        /// <summary>
        /// PicoType Nightlight Pico
        /// </summary>
        public bool IsNightlightPico
        {
            get { return SelectedModel is PicoFilterInfo && ((PicoFilterInfo)SelectedModel).IsNightLight; }
            set
            {
                // Ignored for non-Pico selections, leaving the model unchanged.
                if (SelectedModel is PicoFilterInfo)
                {
                    SelectedModel = this.GetPicoModelByNightlight(value);
                }
            }
        }

        /// <summary>
        /// Find assigned Zone is high/low equal or not
        /// </summary>
        public bool HasAssignedZone
        {
            get
            {
                // Only the first zone control is checked, so the collection needs at least one
                // entry. The result is true only when a zone is assigned and its load type allows
                // editing both the high end and the low end.
                return ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone != null
                && LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(ControlStationDevice.ZoneControlUIModelViewCollection[0].AssignedZone.LoadType);
            }
        }
    }
#pragma warning restore CS1591
}
