/*
 * Keeps a device's property panel in step with the device's model and settings. The constructor
 * stores the device and subscribes to its PropertyChanged event: a "ModelInfo" change recomputes
 * SelectedModel, and "IsDeleted" removes that subscription. For hybrid control stations, the
 * constructor also watches the first zone control, so a fade or preset change refreshes the
 * matching apply-to-all flag. Static lists are built on first read and then shared by every
 * instance. The replacement lookups filter ModelCollection against the selected model, drop soft
 * matches when none survive, and return the first remaining candidate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.ModelViews
{
    public partial class DevicePropertiesHelper : NotifiableDependencyObjectBase
    {
        /// <summary>
        /// The min low trim
        /// </summary>
        private const int MIN_LOW_TRIM = 1;

        /// <summary>
        /// The min high trim
        /// </summary>
        private const int MIN_HIGH_TRIM = 55;

        /// <summary>
        /// The min protected preset
        /// </summary>
        private const int MIN_PROTECTED_PRESET = 1;
        /// <summary>
        /// The fade multiply factor
        /// </summary>
        private const int FADE_MULTIPLY_FACTOR = 4;

        /// <summary>
        /// The minimum fade time
        /// </summary>
        private const ushort MIN_FADE_TIME = 0;

        /// <summary>
        /// The unaffected light level for fan
        /// </summary>
        private const int UNAFFECTED_LEVEL_FOR_FAN = -1;

        /// <summary>
        /// The disabled local preset value for fan
        /// </summary>
        private const int DISABLED_LOCAL_PRESET_FOR_FAN = -1;

        /// <summary>
        /// The selected model
        /// </summary>
        private ModelInfoObjectBase selectedModel;

        /// <summary>
        /// The device
        /// </summary>
        protected DomainObjectModelViewBase device;

        /// <summary>
        /// The model collection
        /// </summary>
        private IList modelCollection;

        /// <summary>
        /// The keypad back light colors
        /// </summary>
        private IList<BacklightColor> keypadBackLightColors;

        /// <summary>
        /// The is raise lower enabled
        /// </summary>
        private bool isRaiseLowerEnabled;

        /// <summary>
        /// The is top raise lower enabled
        /// </summary>
        private bool isTopRaiseLowerEnabled;

        /// <summary>
        /// The is bottom raise lower enabled
        /// </summary>
        private bool isBottomRaiseLowerEnabled;

        /// <summary>
        /// The is ir enabled
        /// </summary>
        private bool isIREnabled;

        /// <summary>
        /// The is dual enabled
        /// </summary>
        private bool isDualEnabled;

        /// <summary>
        /// Integer count kept per helper instance. It starts at zero, C#'s default for an int
        /// field.
        /// </summary>
        private int numberOfLinks;

        /// <summary>
        /// The available occ vac models
        /// </summary>
        private IList availableOccVacModels;
        /// <summary>
        /// Choice lists for in-wall sensors are held per instance, so each device's panel can offer
        /// its own subset. They are null until they are assigned.
        /// </summary>
        private IList<TechType> availableTechTypesForInWallSensors;
        private IList<PoleType> availablePoleTypesForInWallSensors;

        private IList<SensorTypes> availableSensorTypesForInWallSensors;
        private IList<AccessoryTypes> availableAccessoryTypes;
        private IList<BreakerSizeTypes> availableAmperages;
        /// <summary>
        /// Concrete List&lt;int&gt; rather than an interface, so callers reading the field get
        /// List-specific methods such as Sort or AddRange.
        /// </summary>
        private List<int> esnLinks;

        /// <summary>
        /// Photocell property to get/set availablePhotoCellModels
        /// </summary>
        private IList availablePhotoCellModels;

        /// <summary>
        /// The architrave faceplate type
        /// </summary>
        private ModelAppearanceType.ArchitraveFaceplateType architraveFaceplateType;
        /// <summary>
        /// Per-instance engraving choice. It starts at the enum's zero value until it is set.
        /// </summary>
        private Pico4ButtonEngravingType pico4ButtonEngraving;

        /// <summary>
        /// The architrave faceplate typelist
        /// </summary>
        private static IEnumerable architraveFaceplateTypeList;

        /// <summary>
        /// The backlight levels
        /// </summary>
        private static List<LevelValuesForKeypadBacklightBrightness> backlightLevels;

        /// <summary>
        /// Static, like the other level lists below. One list object is shared by all helper
        /// instances, so any change to its contents shows in every panel.
        /// </summary>
        static List<PalladiomBacklightIntensity> palladiomBacklightLevels;
        private static List<PalladiomAmbientLightLevel> palladiomAmbientLightLevels;
        private static List<PalladiomIntensityContrastLevel> palladiomIntensityContrastLevels;
        private static List<PalladiomIntlAmbientLightLevel> palladiomIntlAmbientLightLevels;
        private static List<GrafikTHybridAmbientLightLevel> grafikTHybridAmbientLightLevels;
        private static List<PalladiomStatusIntensity> palladiomStatusIntensityLevels;
        /// <summary>
        /// Typed only as IEnumerable, unlike its neighbours. Callers can enumerate it but can't
        /// index or count it without a cast.
        /// </summary>
        private static IEnumerable grafikTHybridBacklightLevels;
        /// <summary>
        /// The grafik t backlight levels
        /// </summary>
        private static List<LevelValuesForGrafikTBacklightBrightness> grafikTBacklightLevels;
        /// <summary>
        /// Static speaker-setting choices, shared across all instances in the same way as the
        /// backlight level lists.
        /// </summary>
        private static List<LevelValuesForSpeakerSettings> grafikTSound;

        /// <summary>
        /// The button backlight levels
        /// </summary>
        private static Dictionary<string, LevelValuesForKeypadBacklightBrightness> buttonBacklightLevels;

        /// <summary>
        /// The apply to all enabled dictionary
        /// </summary>
        private static Dictionary<ApplyToAllEnum, bool> applyToAllEnabledDictionary;
        /// <summary>
        /// The collection fields start as one empty list per instance; their setters replace
        /// them with the lists the selected model gives.
        /// </summary>
        private IList<int> buttons = new List<int>();


        /// <summary>
        /// Position and option lists start empty for each new helper. They hold no entries until
        /// something fills them.
        /// </summary>
        private IList<int> positions = new List<int>();
        private IList<KeyRemovalPositionType> keyRemovalOptions = new List<KeyRemovalPositionType>();
        private IList<ContactType> contactTypeOptions = new List<ContactType>();
        /// <summary>
        /// The apply to all enabled dictionary for fan dimmer
        /// </summary>
        private static Dictionary<ApplyToAllEnum, bool> applyToAllEnabledDictionaryForFanDimmer;
        /// <summary>
        /// Separate empty lists for zones, shade groups and sliders. Each instance owns its own, so
        /// filling one device's list never affects another's.
        /// </summary>
        private IList<int> zones = new List<int>();
        private IList<int> shadeGroups = new List<int>();
        private IList<int> sliders = new List<int>();
        /// <summary>
        /// Untyped ArrayList, so items are stored as object and readers must cast each entry back
        /// to its real type.
        /// </summary>
        private ArrayList masterSlider = new ArrayList();
        /// <summary>
        /// True until a slider model is selected, which sets it from that model's take switch.
        /// </summary>
        private bool includeTakeSwitch = true;
        /// <summary>
        /// Nullable ints, so an entry can be null as well as a number.
        /// </summary>
        private IList<int?> coverageRanges = new List<int?>();
        private List<ModelInfo> availableETPHubModelCollection;
        /// <summary>
        /// Null until assigned, like availableETPHubModelCollection above. Readers must handle a
        /// null list.
        /// </summary>
        private List<LowEndType> sliderLowEndTypes;
        /// <summary>
        /// The device properties helper
        /// </summary>
        /// <param name="parentDevice">The parent device.</param>
        public DevicePropertiesHelper(DomainObjectModelViewBase parentDevice)
        {
            // The next line subscribes through the field device, not the property, so this
            // assignment has to set that field first. Otherwise the subscription would dereference
            // null.
            Device = parentDevice;
            device.PropertyChanged += device_PropertyChanged;
            // ControlStationDevice can be null, for example when the device is some other kind of
            // device view. In that case the hybrid fade-setting hookup below is skipped entirely.
            if (ControlStationDevice != null)
            {
                // The device counts as hybrid either by family type or by the station type being
                // HybridWallstationKeypad or HybridWallstationPro. ControlStationDeviceInfo is
                // null-checked before its type is read.
                if (ControlStationDevice.DeviceFamilyType == Infrastructure.DomainObjectFramework.DeviceFamily.Hybrid || (ControlStationDevice.ControlStationDeviceInfo != null && (ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HybridWallstationKeypad || ControlStationDevice.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HybridWallstationPro)))
                {
                    // Guards the index below: with no zone controls there is nothing to watch.
                    // Only the first zone control is observed, even when the collection holds
                    // several.
                    if (ControlStationDevice.ZoneControlUIModelViewCollection.Count > 0)
                    {
                        ControlStationDevice.ZoneControlUIModelViewCollection[0].PropertyChanged += DevicePropertiesHelper_PropertyChanged;
                    }
                }
            }



        }

        /// <summary>
        /// Translates a zone control's property name into the apply-to-all flag it affects. Both
        /// "SaveAlways" and "LocalButtonPresetLevel" refresh LockedPresetLevel. Any other property
        /// name falls through the switch and does nothing.
        /// </summary>
        void DevicePropertiesHelper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "PressFadeOffTimeOrRateValue":
                    UpdateApplyToAll(ApplyToAllEnum.FadeOffRate);
                    break;
                case "PressFadeOnTimeOrRateValue":
                    UpdateApplyToAll(ApplyToAllEnum.FadeOnRate);
                    break;
                case "LongFadeToOffPrefadeTime":
                    UpdateApplyToAll(ApplyToAllEnum.DelayedLongFadeToOff);
                    break;
                case "SaveAlways":
                case "LocalButtonPresetLevel":
                    UpdateApplyToAll(ApplyToAllEnum.LockedPresetLevel);
                    break;
            }

        }

        /// <summary>
        /// Handles the PropertyChanged event of the device.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only two property names are handled. Every other change on the device is ignored by
            // this helper.
            if (e.PropertyName == "ModelInfo")
            {
                // Only control station views drive SelectedModel here. A ModelInfo change raised
                // by any other kind of device view leaves the selection untouched.
                if (sender is ControlStationDeviceModelView)
                {
                    // Unlike the constructor, this branch tests only DeviceFamilyType to detect a
                    // hybrid. A station recognised as hybrid only by its station type is not
                    // re-hooked when its model changes. With no zone controls there is nothing to watch.
                    if (ControlStationDevice.DeviceFamilyType == Infrastructure.DomainObjectFramework.DeviceFamily.Hybrid && ControlStationDevice.ZoneControlUIModelViewCollection.Count > 0)
                    {
                        // Removing before adding means the handler ends up attached exactly once.
                        // In C#, removing a handler that was never attached does nothing, so the
                        // pair is safe whether or not the constructor subscribed. It also attaches
                        // to whichever object is first in the collection now.
                        ControlStationDevice.ZoneControlUIModelViewCollection[0].PropertyChanged -= DevicePropertiesHelper_PropertyChanged;
                        ControlStationDevice.ZoneControlUIModelViewCollection[0].PropertyChanged += DevicePropertiesHelper_PropertyChanged;
                    }
                    // The sender's new ModelInfo goes through GetSelectedFilterInfo, and the
                    // result replaces SelectedModel. The SelectedModel setter then handles any
                    // knock-on updates.
                    SelectedModel = GetSelectedFilterInfo(((ControlStationDeviceModelView)sender).ModelInfo);
                }
            }
            else if (e.PropertyName == "IsDeleted")
            {
                // Detaching on deletion stops this helper from reacting to a deleted device. It
                // also stops the device's event from holding a reference to this helper.
                device.PropertyChanged -= device_PropertyChanged;
            }
        }

        /// <summary>
        /// The backing field is static, so every helper instance shares one dictionary. The first
        /// instance to read it builds it, and later instances reuse those flags.
        /// </summary>
        private Dictionary<ApplyToAllEnum, bool> ApplyToAllEnabledDictionary
        {
            get
            {
                //If apply to all is set to null, when position changes, the datatemplate may select a selector
                //and set the item to null. If the apply to all is set to null in this scenario - No ( Default selection as NO)
                //will automatically be set to the apply to all property.
                if (applyToAllEnabledDictionary == null)
                {
                    // All four flags start false. The field is assigned before UpdateApplyToAll
                    // runs, so a read of this property during that call finds the dictionary
                    // already set and does not rebuild it.
                    applyToAllEnabledDictionary = new Dictionary<ApplyToAllEnum, bool>
                                                      {
                                                          {ApplyToAllEnum.LockedPresetLevel, false},
                                                          {ApplyToAllEnum.FadeOnRate, false},
                                                          {ApplyToAllEnum.FadeOffRate, false},
                                                          {ApplyToAllEnum.DelayedLongFadeToOff, false}
                                                      };
                    // ApplyToAllEnum.All asks for every flag to be refreshed in one call, instead
                    // of one call per key.
                    UpdateApplyToAll(ApplyToAllEnum.All);
                }
                return applyToAllEnabledDictionary;
            }
        }
        /// <summary>
        /// Built on first read and cached in a static field, so every caller receives the same list
        /// instance.
        /// </summary>
        public static List<PalladiomIntlAmbientLightLevel> PalladiomIntlAmbientLightLevels
        {
            get
            {
                if (palladiomIntlAmbientLightLevels == null)
                {
                    // Six entries, ordered from Level5 down to Level0, so a bound list shows the
                    // highest level first. Each value is cast from DbUtility's ambient level enum
                    // into the international type, so the two types must keep matching underlying
                    // values.
                    palladiomIntlAmbientLightLevels = new List<PalladiomIntlAmbientLightLevel> { ((PalladiomIntlAmbientLightLevel)DbUtility.PalladiomAmbientLightLevel.Level5),
                        ((PalladiomIntlAmbientLightLevel)DbUtility.PalladiomAmbientLightLevel.Level4), ((PalladiomIntlAmbientLightLevel)DbUtility.PalladiomAmbientLightLevel.Level3),((PalladiomIntlAmbientLightLevel)DbUtility.PalladiomAmbientLightLevel.Level2),((PalladiomIntlAmbientLightLevel)DbUtility.PalladiomAmbientLightLevel.Level1), ((PalladiomIntlAmbientLightLevel)DbUtility.PalladiomAmbientLightLevel.Level0)};
                }
                return palladiomIntlAmbientLightLevels;
            }
        }

        public static List<PalladiomAmbientLightLevel> PalladiomAmbientLightLevels
        {
            get
            {
                if (palladiomAmbientLightLevels == null)
                {
                    // Same six source values and the same descending order as the international
                    // list, cast to PalladiomAmbientLightLevel instead.
                    palladiomAmbientLightLevels = new List<PalladiomAmbientLightLevel> { (PalladiomAmbientLightLevel) DbUtility.PalladiomAmbientLightLevel.Level5,
                        (PalladiomAmbientLightLevel)DbUtility.PalladiomAmbientLightLevel.Level4, (PalladiomAmbientLightLevel)DbUtility.PalladiomAmbientLightLevel.Level3,
                        (PalladiomAmbientLightLevel)DbUtility.PalladiomAmbientLightLevel.Level2,(PalladiomAmbientLightLevel)DbUtility.PalladiomAmbientLightLevel.Level1,
                        (PalladiomAmbientLightLevel) DbUtility.PalladiomAmbientLightLevel.Level0};
                }
                return palladiomAmbientLightLevels;
            }
        }

        public static List<PalladiomIntensityContrastLevel> PalladiomIntensityContrastLevels
        {
            get
            {
                if (palladiomIntensityContrastLevels == null)
                {
                    // Only three contrast levels, listed from Level3 down to Level1.
                    palladiomIntensityContrastLevels = new List<PalladiomIntensityContrastLevel> {
                        (PalladiomIntensityContrastLevel)DbUtility.PalladiomIntensityContrastLevel.Level3, (PalladiomIntensityContrastLevel)DbUtility.PalladiomIntensityContrastLevel.Level2, (PalladiomIntensityContrastLevel)DbUtility.PalladiomIntensityContrastLevel.Level1};
                }
                return palladiomIntensityContrastLevels;
            }
        }

        public static List<GrafikTHybridAmbientLightLevel> GrafikTHybridAmbientLightLevels
        {
            get
            {
                if (grafikTHybridAmbientLightLevels == null)
                {
                    // Five entries from Level5 down to Level1. Unlike the ambient lists above,
                    // there is no Level0 entry.
                    grafikTHybridAmbientLightLevels = new List<GrafikTHybridAmbientLightLevel> {((GrafikTHybridAmbientLightLevel)DbUtility.GrafikTHybridAmbientLightLevel.Level5),
                        ((GrafikTHybridAmbientLightLevel)DbUtility.GrafikTHybridAmbientLightLevel.Level4), ((GrafikTHybridAmbientLightLevel)DbUtility.GrafikTHybridAmbientLightLevel.Level3),
                        ((GrafikTHybridAmbientLightLevel)DbUtility.GrafikTHybridAmbientLightLevel.Level2),((GrafikTHybridAmbientLightLevel)DbUtility.GrafikTHybridAmbientLightLevel.Level1)
                    };
                }
                return grafikTHybridAmbientLightLevels;
            }
        }
        /// <summary>
        /// Gets the apply to all enabled dictionary for fan dimmer.
        /// </summary>
        /// <value>
        /// The apply to all enabled dictionary for fan dimmer.
        /// </value>
        private Dictionary<ApplyToAllEnum, bool> ApplyToAllEnabledDictionaryForFanDimmer
        {
            // Static and shared across instances, like ApplyToAllEnabledDictionary. It is kept
            // separate because a fan dimmer has only the locked-preset flag.
            get
            {
                //If apply to all is set to null, when position changes, the datatemplate may select a selector
                //and set the item to null. If the apply to all is set to null in this scenario - No ( Default selection as NO)
                //will automatically be set to the apply to all property.
                if (applyToAllEnabledDictionaryForFanDimmer == null)
                {
                    // The dictionary holds a single key. A lookup for any other ApplyToAllEnum key
                    // would not find an entry.
                    applyToAllEnabledDictionaryForFanDimmer = new Dictionary<ApplyToAllEnum, bool>
                                                                  {
                                                                      {ApplyToAllEnum.LockedPresetLevel, false}
                                                                  };
                    // Refreshes just the one flag the fan dictionary holds. The field is set
                    // first, so a re-entrant read during this call sees the new dictionary.
                    UpdateApplyToAll(ApplyToAllEnum.LockedPresetLevel);
                }
                return applyToAllEnabledDictionaryForFanDimmer;
            }
        }


        /// <summary>
        /// Occurs when [selected model changing event].
        /// </summary>
        public event EventHandler<BelridorPropertyChangingEventArgs> SelectedModelChangingEvent;


        /// <summary>
        /// Gets the model by raise lower.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <returns></returns>
        private KeypadFilterInfo GetKeypadModelByRaiseLower(bool value)
        {
            // The cast requires SelectedModel to be a KeypadFilterInfo. Any other model type makes
            // it throw InvalidCastException.
            var selectedKeypadFilterInfo = (KeypadFilterInfo)SelectedModel;
            List<KeypadFilterInfo> keypadFilterInfoList = null;

            // On ArchitraveExtraTall models, switching raise/lower trades two buttons. For
            // example, with 6 buttons selected, turning raise/lower on looks for a 4-button model
            // that has raise/lower, and turning it off looks for an 8-button model without it.
            // Both cases also require the same faceplate type.
            if (selectedKeypadFilterInfo.Family == FamilyType.ArchitraveExtraTall)
            {
                keypadFilterInfoList = ((IEnumerable)ModelCollection).Cast<KeypadFilterInfo>()
                    .Where(
                        model =>
                        model.NumberOfButtons ==
                        (value ? selectedKeypadFilterInfo.NumberOfButtons - 2 : selectedKeypadFilterInfo.NumberOfButtons + 2)
                        && model.HasRaiseLower == value
                        && GetArchitraveFaceplateType(model) == ArchitraveFaceplateType).ToList();
            }
            else
            {
                // Other families keep the same button count. Only the raise/lower flag differs
                // from the selected model.
                keypadFilterInfoList = ((IEnumerable)ModelCollection).Cast<KeypadFilterInfo>()
                    .Where(
                        model =>
                        model.NumberOfButtons == selectedKeypadFilterInfo.NumberOfButtons && model.HasRaiseLower == value).ToList();
            }

            // When IsIREnabled is false, the IR-button setting must match the selected model. When
            // it is true, matching IR is only preferred, in the soft filter below.
            if (!IsIREnabled)
            {
                keypadFilterInfoList = keypadFilterInfoList.Where(m => m.HasIRButton == selectedKeypadFilterInfo.HasIRButton).ToList();
            }

            // The same hard-versus-soft rule applied to the dual setting, driven by IsDualEnabled.
            if (!IsDualEnabled)
            {
                keypadFilterInfoList = keypadFilterInfoList.Where(m => m.IsDual == selectedKeypadFilterInfo.IsDual).ToList();
            }

            // Soft filter: prefer candidates that also match IR, dual, button kit style and
            // backlight colour. It is applied only if at least one candidate survives. Otherwise
            // the broader list from above is kept.
            List<KeypadFilterInfo> filterInfoList = keypadFilterInfoList.Where(
                model =>
                model.HasIRButton == selectedKeypadFilterInfo.HasIRButton
                && model.IsDual == selectedKeypadFilterInfo.IsDual
                && model.ButtonKitStyle == selectedKeypadFilterInfo.ButtonKitStyle
                && model.KeypadBackLightColor == selectedKeypadFilterInfo.KeypadBackLightColor).ToList();

            if (filterInfoList.Count() > 0)
            {
                keypadFilterInfoList = filterInfoList;
            }

            // The remaining candidates go through FilterOnSystemType together with the selected
            // model, and the first entry of its result is returned. The order of that result
            // therefore decides between equal candidates.
            return (KeypadFilterInfo)(FilterOnSystemType(keypadFilterInfoList.ToArray(), selectedKeypadFilterInfo)[0]);
        }

        /// <summary>
        /// Gets the model by raise lower.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <returns></returns>
        private KeypadFilterInfo GetKeypadModelByTopRaiseLower(bool value)
        {
            var selectedKeypadFilterInfo = (KeypadFilterInfo)SelectedModel;
            // Only dual models are considered, since top raise/lower is a dual-keypad option. The
            // button count is not constrained here.
            List<KeypadFilterInfo> keypadFilterInfoList = ((IEnumerable)ModelCollection).Cast<KeypadFilterInfo>()
                .Where(
                    model =>
                    model.IsDual && model.HasTopRaiseLower == value).ToList();

            // When bottom raise/lower can't be toggled, the bottom setting must match the selected
            // model exactly.
            if (!IsBottomRaiseLowerEnabled)
            {
                keypadFilterInfoList = keypadFilterInfoList.Where(m => m.HasBottomRaiseLower == selectedKeypadFilterInfo.HasBottomRaiseLower).ToList();
            }

            // Prefers the same bottom setting, button kit style and backlight colour. It falls
            // back to the wider list if none of them match.
            List<KeypadFilterInfo> filterInfoList = keypadFilterInfoList.Where(
                model =>
                model.HasBottomRaiseLower == selectedKeypadFilterInfo.HasBottomRaiseLower
                && model.ButtonKitStyle == selectedKeypadFilterInfo.ButtonKitStyle
                && model.KeypadBackLightColor == selectedKeypadFilterInfo.KeypadBackLightColor).ToList();

            if (filterInfoList.Count() > 0)
            {
                keypadFilterInfoList = filterInfoList;
            }

            // As in the other keypad lookups, the first entry after FilterOnSystemType is
            // returned.
            return (KeypadFilterInfo)(FilterOnSystemType(keypadFilterInfoList.ToArray(), selectedKeypadFilterInfo)[0]);
        }


        /// <summary>
        /// Public, and the only lookup here that does not pass its candidates through
        /// FilterOnSystemType.
        /// </summary>
        public PalladiomFilterInfo GetPalladiomBySecondCLRaiseLower(bool value)
        {
            var selectedPalladiomFilterInfo = (PalladiomFilterInfo)SelectedModel;

            // Hard filter: only the second-column raise/lower flag has to equal value.
            List<PalladiomFilterInfo> PalladiomFilterInfoList = ((IEnumerable)ModelCollection).Cast<PalladiomFilterInfo>()
            .Where(
                model =>
                model.HasSecondColumnRaiseLower == value).ToList();

                // Prefers keeping the selected model's first-column raise/lower setting. The
                // narrower list is used only when it is non-empty.
                List<PalladiomFilterInfo> filterInfoList = PalladiomFilterInfoList.Where(
                    model =>
                    model.HasFirstColumnRaiseLower == selectedPalladiomFilterInfo.HasFirstColumnRaiseLower).ToList();

                if (filterInfoList.Count() > 0)
                {
                    PalladiomFilterInfoList = filterInfoList;
                }

            // Picks the candidate with the most buttons. For example, among 4-, 6- and 8-button
            // matches, the 8-button model is returned. Ties keep their original collection order,
            // because OrderByDescending is a stable sort.
            return PalladiomFilterInfoList.OrderByDescending(model => model.NumberOfButtons).ElementAt(0);
        }

        /// <summary>
        /// Gets the model by bottom raise lower.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <returns></returns>
        private KeypadFilterInfo GetKeypadModelByBottomRaiseLower(bool value)
        {
            // Mirror of the top-raise/lower lookup, with the roles of top and bottom swapped.
            var selectedKeypadFilterInfo = (KeypadFilterInfo)SelectedModel;
            // Only dual models whose bottom raise/lower flag equals value are candidates.
            List<KeypadFilterInfo> keypadFilterInfoList = ((IEnumerable)ModelCollection).Cast<KeypadFilterInfo>()
                .Where(
                    model =>
                    model.IsDual && model.HasBottomRaiseLower == value).ToList();

            // When top raise/lower can't be toggled, the top setting is held to the selected
            // model's value.
            if (!IsTopRaiseLowerEnabled)
            {
                keypadFilterInfoList = keypadFilterInfoList.Where(m => m.HasTopRaiseLower == selectedKeypadFilterInfo.HasTopRaiseLower).ToList();
            }

            // Prefers the same top setting, button kit style and backlight colour, and falls back
            // to the wider list if none match.
            List<KeypadFilterInfo> filterInfoList = keypadFilterInfoList.Where(
                model =>
                model.HasTopRaiseLower == selectedKeypadFilterInfo.HasTopRaiseLower
                && model.ButtonKitStyle == selectedKeypadFilterInfo.ButtonKitStyle
                && model.KeypadBackLightColor == selectedKeypadFilterInfo.KeypadBackLightColor).ToList();

            if (filterInfoList.Count() > 0)
            {
                keypadFilterInfoList = filterInfoList;
            }

            // Returns the first candidate after FilterOnSystemType, the same selection rule as the
            // other keypad lookups.
            return (KeypadFilterInfo)(FilterOnSystemType(keypadFilterInfoList.ToArray(), selectedKeypadFilterInfo)[0]);
        }
    }
}
