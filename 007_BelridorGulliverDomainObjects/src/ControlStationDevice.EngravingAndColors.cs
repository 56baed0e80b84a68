/*
 * Each read works its answer out again from three sources: the device's ModelInfo, its
 * AssociatedTemplate, and the parent, which is cast to ControlStation. Members that touch the
 * parent therefore assume it is a ControlStation. Writes mostly go through SetProperty by property
 * name. A few values are computed or fetched once on first read and then cached:
 * SelectedControlType, IsDeviceOrderedForEngraving, the fan-coil controller option, the speaker
 * child and the PD indicator associations. Colours are resolved in a fixed order: a custom colour
 * from the template when the part supports one, otherwise the faceplate system's default for the
 * parent's faceplate colour. Engraving flags from buttons and engraving members feed
 * IsEngravingSupported, CanDeviceBeOrderedForEngraving and then IsDeviceOrderedForEngraving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a
    ///  * 1. physical (e.g. SmartBridge Pro)
    ///  * 2. or virtual (e.g. Rev B) device which contains the following members:
    ///  * I) At least 0 leds  (e.g. SmartBridge Pro has 2, Main repeater has 9)
    ///  * II) At least 0 buttons (e.g. SmartBridge Pro has 0 buttons, a 4-Button SunnataKeypad has 4)
    ///  * III) At least 0 sensors (e.g. SmartBridge Pro has 0)
    ///  *
    ///  *
    ///  * A ControlStation Device can be either Sunnata OR GRAFIK Eye
    ///  *
    ///  *
    ///  * Sunnata Keypads   - have 4,6, or 8 buttons.
    ///  *                    Each button can have a LED behind it.
    ///  *                    Physical Argonite and non-argonite keypads support sensors
    ///  *                    Physical Argonite and non-argonite keypads support custom engraving
    ///  *                    Some GRAFIK Eye like devices can be 5 buttons.
    ///  *
    ///  *
    ///  * GRAFIK Eye QS    - have multiple buttons or scenes. Each button can have a LED behind it.
    ///  *                    Supports special scenes i.e. On and Off. These scenes are not legs.
    ///  * GRAFIK Eye       - Typically have seven buttons or scenes. Each button can have a LED behind it.
    ///  *                    Supports special scenes i.e. On and Off. These scenes are not legs.
    ///  */
    public partial class ControlStationDevice : DomainDeviceBase,
        IFinishedGood,
        IEngravableItem,
        IDeviceTemplateUser,
        IPresenceDetectionGroupIndicator,
        IInstanceDataProvider<ControlStationDeviceInstanceData>
    {
        /// <summary>
        /// Gets or sets the status on intensities.
        /// </summary>
        /// <value>The status on intensities.</value>
        public int StatusOnIntensity
        {
            get
            {
                // Only the first child LED is consulted, so a device with no LEDs reports 0 and
                // any further LEDs never affect the result.
                int statusOnIntensity = 0;
                Led statusLed = ChildLeds.FirstOrDefault<Led>();

                if (statusLed != null)
                {
                    statusOnIntensity = statusLed.StatusOnIntensity;
                }

                return statusOnIntensity;
            }

            set
            {
                // Writes are stored under the name "StatusOnIntensity" through SetProperty, while
                // reads always come from the first LED.
                SetProperty("StatusOnIntensity", value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is engraved.
        /// </summary>
        /// <value><c>true</c> if this instance is engraved; otherwise, <c>false</c>.</value>
        public bool IsEngraved
        {
            get
            {
                // IsEngraved and IsUserEngraved differ only in the flag handed to
                // CheckIfDeviceIsEngraved: false here, true for the user variant.
                return CheckIfDeviceIsEngraved(false);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is engraved by SDU user.
        /// </summary>
        /// <value><c>true</c> if this instance is engraved by SDU user; otherwise, <c>false</c>.</value>
        public bool IsUserEngraved
        {
            get
            {
                return CheckIfDeviceIsEngraved(true);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is completely engraved.
        /// </summary>
        /// <returns><c>true</c> if this instance is completely engraved; otherwise, <c>false</c>.</returns>
        public bool IsEngravedCompletely
        {
            get
            {
                bool isEngraved;
                // Architrave keypads are judged only by their child engraving members and every
                // other device only by its buttons; the two checks are never combined.
                if (IsArchitraveKeypad || IsLargeAchitraveKeypad)
                {
                    isEngraved = AreAllChildEngravingMembersCompletelyEngraved();
                }
                else
                {
                    isEngraved = AreAllChildButtonsCompletelyEngraved();
                }

                return isEngraved;
            }
        }

        public bool IsFaceplateEngraved
        {
            get
            {
                bool isFaceplateEngraved = false;
                // One engraved member is enough to return true; an empty EngravingMembers list
                // gives false.
                if (EngravingMembers.Any(engravingMember => engravingMember.IsEngraved))
                {
                    isFaceplateEngraved = true;
                }

                return isFaceplateEngraved;
            }
        }

        /// <summary>
        /// Gets the engraving suggestion information.
        /// </summary>
        /// <value>The engraving suggestion information.</value>
        public EngravingSuggestionInfo EngravingSuggestionInfo
        {
            get
            {
                // The field is a lazy-load holder, and null means no suggestion was ever assigned,
                // which makes the property read as null.
                if (engravingSuggestionInfo != null)
                {
                    return engravingSuggestionInfo.Value;
                }

                return null;
            }

            private set
            {
                // With a holder already present, the value is replaced only when it differs, so
                // OnEngravingSuggestionInfoUpdated fires once per real change; assigning null here
                // stores null in the holder rather than dropping it.
                if (engravingSuggestionInfo != null)
                {
                    if (engravingSuggestionInfo.Value != value)
                    {
                        engravingSuggestionInfo.Value = value;
                        OnEngravingSuggestionInfoUpdated();
                    }
                }
                else if (value != null)
                {
                    // A holder is created only for a non-null first value; assigning null before
                    // any value exists does nothing and raises no update.
                    engravingSuggestionInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, EngravingSuggestionInfo>(value);
                    OnEngravingSuggestionInfoUpdated();
                }
            }
        }

        /// <summary>
        /// Gets the applied engraving code.
        /// </summary>
        /// <value>The applied engraving code.</value>
        public EngravingCodeType AppliedEngravingCode
        {
            get
            {
                // A model-level suggestion for the current suggestion info wins and is resolved
                // against this device's colour; otherwise an engraved device reports
                // EngravingSuggestionUserIndividual, and an unengraved one NONE.
                ModelEngravingSuggestionInfo modelEngravingSuggestionInfo = ModelInfo.GetModelEngravingSuggestionInfo(EngravingSuggestionInfo);
                if (modelEngravingSuggestionInfo != null)
                {
                    return modelEngravingSuggestionInfo.GetEngravingCode(ColorInfo);
                }
                else if (IsEngraved)
                {
                    return EngravingCodeType.EngravingSuggestionUserIndividual;
                }

                return EngravingCodeType.NONE;
            }
        }

        /// <summary>
        /// Gets the color of the device.
        /// </summary>
        /// <value>The color of the device.</value>
        public ColorInfo DeviceColor
        {
            get { return FullBelridorModelNumber.GetDeviceColor(this, this.ColorInfo); }
        }

        /// <summary>
        /// Color of button
        /// </summary>
        /// <value>The button color.</value>
        public ColorInfo ButtonColor
        {
            get
            {
                // The parent's ColorInfo serves as the faceplate colour; a parent that is not a
                // ControlStation makes this cast throw.
                return GetButtonColor(AssociatedTemplate, ModelInfo, ((ControlStation)BelridorParent).ColorInfo);
            }
            set
            {
                // Reads never return the stored value directly; they are always recomputed by
                // GetButtonColor from the template and model.
                SetProperty("ButtonColor", value);
            }
        }

        /// <summary>
        /// Color of adapter
        /// </summary>
        /// <value>The adapter color.</value>
        public ColorInfo AdapterColor
        {
            get
            {
                // Returns null when the model or template does not allow a custom adapter colour,
                // so callers must handle a missing adapter colour.
                return GetAdapterColor(AssociatedTemplate, ModelInfo, ((ControlStation)BelridorParent).ColorInfo);
            }

            set
            {
                SetProperty("AdapterColor", value);
            }
        }

        /// <summary>
        /// Gets the color of the button.
        /// </summary>
        /// <returns>Button color</returns>
        internal static ColorInfo GetButtonColor(DeviceTemplateReadOnly template, ModelInfo modelInfo, ColorInfo faceplateColor)
        {
            // A template colour is used only when the button kit is custom-colourable. If that
            // colour is null or not allowed, the faceplate system's default button colour for the
            // given faceplate colour is used. For example, a plain template always gets the
            // faceplate default.
            ColorInfo buttonColor = null;
            if (IsCustomColorPartTypeSupported(template, modelInfo, ColorablePartType.ButtonKit))
            {
                buttonColor = template.GetProperty<ColorInfo>(Parameter.ButtonKitColorInfo);
            }

            return buttonColor ?? modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetButtonColor(faceplateColor);
        }

        /// <summary>
        /// Gets the color of the adapter.
        /// </summary>
        /// <returns>Adapter color.</returns>
        internal static ColorInfo GetAdapterColor(DeviceTemplateReadOnly template, ModelInfo modelInfo, ColorInfo faceplateColor)
        {
            if (IsCustomColorPartTypeSupported(template, modelInfo, ColorablePartType.Adapter))
            {
                // When custom adapter colours are allowed but the template has none, the adapter
                // follows the button colour. That colour may itself fall back to the faceplate
                // default, so an adapter colour is never null in this branch unless both lookups
                // are null.
                return template.GetProperty<ColorInfo>(Parameter.AdapterColorInfo) ?? GetButtonColor(template, modelInfo, faceplateColor);
            }

            return null;
        }

        /// <summary>
        /// Determines whether a custom color is supported for the given colorable part type.
        /// </summary>
        /// <returns><c>true</c> if the template supports colorable parts and the model has color groups for the part type; otherwise, <c>false</c>.</returns>
        private static bool IsCustomColorPartTypeSupported(DeviceTemplateReadOnly template, ModelInfo modelInfo, ColorablePartType colorablePartType)
        {
            // A null template fails the type test and gives false, and the model must list colour
            // groups for this exact part type. Both must hold, so a colourable template on a model
            // without groups still uses defaults.
            return template is ColorablePartDeviceTemplate && modelInfo.ControlStationDeviceInfo.GetAvailableColorGroups(colorablePartType) != null;
        }

        /// <summary>
        /// Gets/Sets Device button color
        /// </summary>
        /// <value>The button engraving text color.</value>
        public ColorInfo ButtonEngravingTextColor
        {
            get
            {
                // Text colour is derived from ButtonColor, so a custom button kit colour from the
                // template changes the engraving text colour as well.
                return this.FaceplateSystemInfo.GetButtonEngravingTextColor(ButtonColor);
            }
        }

        /// <summary>
        /// Gets or sets the color of the stripe.
        /// </summary>
        /// <value>The color of the stripe.</value>
        public ColorInfo StripeColor
        {
            get
            {
                // Stripe colour depends only on the parent's faceplate colour, not on any template
                // button or adapter colour.
                return FaceplateSystemInfo.GetStripeColor(((ControlStation)BelridorParent).ColorInfo);
            }
        }

        /// <summary>
        /// Gets the color of the Thermostat touch area.
        /// </summary>
        /// <value>The color of the thermostat sensor.</value>
        public ColorInfo ThermostatSensorColor
        {
            get
            {
                // Like the stripe, the thermostat touch-area colour is looked up from the parent's
                // faceplate colour alone.
                return FaceplateSystemInfo.GetThermostatSensorColor(((ControlStation)BelridorParent).ColorInfo);
            }
        }

        /// <summary>
        /// Gets or sets the color finish.
        /// </summary>
        /// <value>The color finish.</value>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish ColorFinish
        {
            get
            {
                // The parent is taken with an "as" cast and then dereferenced, so this member
                // requires a ControlStation parent.
                return (this.BelridorParent as ControlStation).ColorFinish;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is glass faceplate.
        /// </summary>
        /// <value><c>true</c> if this instance is glass faceplate; otherwise, <c>false</c>.</value>
        public bool IsGlassFaceplate
        {
            get
            {
                return (this.BelridorParent as ControlStation).IsGlassFaceplate;
            }
        }

        /// <summary>
        /// Gets the faceplate system info.
        /// </summary>
        public FaceplateSystemInfo FaceplateSystemInfo
        {
            get
            {
                // Requires ModelInfo and its ControlStationDeviceInfo to be present; every colour
                // member above that uses FaceplateSystemInfo inherits this requirement.
                return this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo;
            }
        }

        /// <summary>
        /// Gets the faceplate system.
        /// </summary>
        /// <value>The faceplate system.</value>
        public FaceplateSystem FaceplateSystem
        {
            get
            {
                return ((ControlStation)BelridorParent).FaceplateSystem;
            }
        }

        /// <summary>
        /// Gets the speaker child object if available.
        /// </summary>
        /// <value>The speaker single child.</value>
        private SpeakerSingleChild SpeakerSingleChild
        {
            get
            {
                // The speaker child wrapper is built and fetched on the first access only and then
                // reused, so Fetch runs at most once per device instance.
                if (speakerSingleChild == null)
                {
                    speakerSingleChild = new SpeakerSingleChild(this, "Speaker");
                    speakerSingleChild.Fetch();
                }

                return speakerSingleChild;
            }
        }

        /// <summary>
        /// This method returns the first occupancy sensor assigned to the ButtonStation
        /// </summary>
        /// <returns>Sensor</returns>
        public Sensor Sensor
        {
            get
            {
                // Thermostat device classes return the first child sensor whose type equals
                // Thermostat, or null if none matches; all other devices return the first child
                // sensor of any type.
                if (DeviceClassType.IsDeviceClassForPalladiomThermostat())
                {
                    return ChildSensors.FirstOrDefault(sensor => sensor.SensorTypes == SensorTypes.Thermostat);
                }
                else if (ChildSensors.Count > 0)
                {
                    return ChildSensors[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the Speaker assigned if available.
        /// </summary>
        /// <value>The speaker.</value>
        public Speaker Speaker
        {
            get
            {
                return this.SpeakerSingleChild.Value;
            }

            internal set
            {
                // The value is set and the object marked dirty only when the speaker actually
                // changes; assigning the same speaker again is a no-op.
                if (this.SpeakerSingleChild.Value != value)
                {
                    this.SpeakerSingleChild.Set(value);
                    this.RaisePropertyChangeAndMarkDirty("Speaker");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [same feed required].
        /// </summary>
        /// <value><c>true</c> if [same feed required]; otherwise, <c>false</c>.</value>
        public override bool SameFeedRequired
        {
            get
            {
                // Exactly three device classes require the same feed; every other class reports
                // false.
                if (DeviceClassType == DeviceClass.QSCentrallyPoweredPico ||
                    DeviceClassType == DeviceClass.RadioPowrSavrSevenButtonKeypad ||
                    DeviceClassType == DeviceClass.ConnexionCentrallyPoweredPico)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the number of assigned switch leg controllers.
        /// </summary>
        /// <returns>Number of assigned swicth leg controllers</returns>
        public uint NumberOfAssignedSwitchLegControllers
        {
            get
            {
                // Counts only switch leg controllers that have a leg assigned; unassigned
                // controllers are ignored.
                return (uint)ChildSwitchLegControllers.Where(p => p.AssignedSwitchLeg != null).Count();
            }
        }

        /// <summary>
        /// Gets the assigned pd group pd indicator associations.
        /// </summary>
        /// <returns>Assigned pd group pd indicator associations</returns>
        internal AssociationList<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase> AssignedPDGroupPDIndicatorAssociations
        {
            get
            {
                // The associations are fetched on first read; the fetch is expected to fill the
                // field, and if it stays null the next read fetches again.
                if (assignedPDGroupPDIndicatorAssociations == null)
                {
                    FetchAssignedPDGroupPDIndicatorAssociations();
                }

                return assignedPDGroupPDIndicatorAssociations;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is remote dimmer or remote switch.
        /// </summary>
        /// <returns><c>true</c> if this instance is remote dimmer or remote switch; otherwise, <c>false</c>.</returns>
        public bool IsRemoteDimmerOrRemoteSwitch
        {
            get { return ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDevice(); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is standalone device.
        /// </summary>
        public bool IsStandaloneDevice
        {
            get { return ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsStandAloneDevice(); }
        }

        /// <summary>
        /// Gets or sets the type of the maestro device.
        /// </summary>
        /// <value>
        /// The type of the maestro device.
        /// </value>
        public MaestroDeviceType MaestroDeviceType
        {
            get
            {
                return maestroDeviceType;
            }

            set
            {
                SetProperty("MaestroDeviceType", value);
            }
        }

        /// <summary>
        /// Gets or sets the custom engraving key code.
        /// </summary>
        /// <value>The custom engraving key code.</value>
        public string CustomButtonKitModelNumber
        {
            get
            {
                return customButtonKitModelNumber;
            }

            set
            {
                SetProperty("CustomButtonKitModelNumber", value);
            }
        }

        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        /// <value>The comments.</value>
        public string Comments
        {
            get
            {
                return comments;
            }

            set
            {
                SetProperty("Comments", value);
            }
        }

        /// <summary>
        /// Gets or sets the custom description.
        /// </summary>
        /// <value>The custom description.</value>
        public string CustomDescription
        {
            get
            {
                return GetCustomDescription();
            }

            set
            {
                // Only a changed value is stored, and the notification raised is "Description"
                // rather than this property's own name; SetProperty is not used, so the object is
                // not marked dirty here.
                if (value != customDescription)
                {
                    customDescription = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Gets the customized description based on the culture. If culture is not defined, it uses current language culture.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <returns>Name of the Belridor product.</returns>
        public string GetCustomDescription(CultureInfo culture = null)
        {
            // The field is returned only after UpdateDescriptionForCustomKeypad has run for the
            // given culture, so every read of CustomDescription passes through that update first.
            this.UpdateDescriptionForCustomKeypad(culture);
            return customDescription;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is available for led state condition.
        /// </summary>
        /// <value><c>true</c> if this instance is available for led state condition; otherwise, <c>false</c>.</value>
        public bool IsAvailableForLedStateCondition
        {
            get
            {
                // Every condition must hold: at least one LED, not the Nema family, not a virtual
                // workspace station, and not a centrally powered Pico, thermostat or Bluetooth
                // class.
                return ChildLeds.Count > 0 &&
                    this.DeviceFamilyType != DeviceFamily.Nema &&
                    ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.VirtualWorkspaceAreaControlStation &&
                    DeviceClassType != DeviceClass.ConnexionCentrallyPoweredPico &&
                    !DeviceClassType.IsDeviceClassForPalladiomThermostat() &&
                    DeviceClassType != DeviceClass.BlueTooth;
            }
        }

        /// <summary>
        /// Gets the full graphical path without root area and processor system name with angle separator.
        /// </summary>
        /// <value>The full graphical path without root area and processor system name with angle separator.</value>
        public override string GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator
        {
            get
            {
                ControlStation parentControlStation = (ControlStation)BelridorParent;
                // A non-gangable model, or a station holding one device, simply uses the parent's
                // path. Otherwise the 1-based position is appended: SortOrder 1 yields the parent
                // path followed by " (2)".
                if (!this.ModelInfo.ControlStationDeviceInfo.IsGangable || parentControlStation.ObservableControlStationDevices.Count == 1)
                {
                    return parentControlStation.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;
                }
                else
                {
                    return string.Format("{0} ({1})", parentControlStation.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, this.SortOrder + 1);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has schneider HVAC.
        /// </summary>
        /// <returns><c>true</c> if this instance has schneider HVAC; otherwise, <c>false</c>.</returns>
        public bool HasSchneiderHVAC
        {
            get
            {
                return hasSchneiderHVAC;
            }

            set
            {
                // Changes raise a notification only when the value differs and bypass SetProperty,
                // so no dirty marking happens here.
                if (hasSchneiderHVAC != value)
                {
                    hasSchneiderHVAC = value;
                    OnPropertyChanged("HasSchneiderHVAC");
                }
            }
        }

        /// <summary>
        /// Gets or sets the model info of the selected fan coil unit controller.
        /// </summary>
        public ModelInfo SelectedFanCoilUnitController
        {
            get
            {
                // Returns null whenever no fan-coil controllers are available. Otherwise the first
                // read picks the first child option and updates the HVAC controller model to
                // match, so this getter can change state.
                if (AvailableFanCoilUnitControllers.Count > 0)
                {
                    if (selectedFanCoilUnitController == null)
                    {
                        selectedFanCoilUnitController = ChildAvailableOptions.FirstOrDefault();
                        UpdateHVACControllerModel(selectedFanCoilUnitController);
                    }
                }
                else
                {
                    return null;
                }

                // The returned value is the model info held by the selected option, not the option
                // object itself.
                return selectedFanCoilUnitController != null ? selectedFanCoilUnitController.AvailableOptionalModelInfo : null;
            }

            set
            {
                // Before anything else, the chosen controller type is saved as the default
                // preference. The setter dereferences both the new value and the current option,
                // so it needs a non-null value and a selection made earlier, for example by a
                // prior read of the getter.
                PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.DefaultFanCoilUnitController, PreferenceTypes.InstalledFanCoilUnitControllerPreferenceType, value.FanCoilUnitControllerInfo.FanCoilUnitControllerType);
                selectedFanCoilUnitController.AvailableOptionalModelInfo = value;
                UpdateHVACControllerModel(selectedFanCoilUnitController);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is power unit selected.
        /// </summary>
        /// <value><c>true</c> if this instance is power unit selected; otherwise, <c>false</c>.</value>
        public bool IncludeFCUPowerInLinkPDUCount
        {
            get
            {
                return includeFCUPowerInLinkPDUCount;
            }

            set
            {
                SetProperty("IncludeFCUPowerInLinkPDUCount", value);
            }
        }

        /// <summary>
        ///  Gets a value indicating whether this instance is commercial palladiom thermostat which has Fan Coil Unit control.
        /// </summary>
        public bool IsCommercialPalladiomThermostatWithFCUControl
        {
            get
            {
                // Only commercial thermostat classes can qualify, and then only when the control
                // type in use is FanCoilUnit.
                if (DeviceClassType.IsCommercialPalladiomThermostat())
                {
                    return SelectedControlType == PalladiomThermostatControlType.FanCoilUnit;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the available fan coil unit controllers.
        /// </summary>
        public ReadOnlyCollection<ModelInfo> AvailableFanCoilUnitControllers
        {
            get
            {
                // Filters the available options down to fan-coil controllers and resolves each id
                // to its ModelInfo through the controller. The result is sorted by controller type
                // and a fresh read-only snapshot is built on every read.
                return AvailableOptionalModelInfoListFiltered
                           .Where(availableOptionalModelInfo => availableOptionalModelInfo.AvailableOptionalModelType == AvailableOptionalModelType.FanCoilUnitController)
                           .Select(availableOptionalModelInfo => ModelInfoController.GetController().GetModelInfo(availableOptionalModelInfo.AvailableOptionalModelInfoId))
                           .OrderBy(availableOptionalModelInfo => availableOptionalModelInfo.FanCoilUnitControllerInfo.FanCoilUnitControllerType)
                           .ToList()
                           .AsReadOnly();
            }
        }

        /// <summary>
        /// Gets or sets the control type - BACnet or Fan Coil Unit.
        /// </summary>
        public PalladiomThermostatControlType? SelectedControlType
        {
            get
            {
                // Computed once from GetControlType and cached; setting null through SetProperty
                // makes the next read compute it again.
                if (!selectedControlType.HasValue)
                {
                    selectedControlType = GetControlType();
                }

                return selectedControlType;
            }

            set
            {
                SetProperty("SelectedControlType", value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is master palladiom thermostat.
        /// </summary>
        /// <value><c>true</c> if this instance is master palladiom thermostat; otherwise, <c>false</c>.</value>
        public bool IsMasterPalladiomThermostat
        {
            get
            {
                // Both master and companion checks read the first zone control UI, so a thermostat
                // of this kind is expected to have at least one.
                if (IsMyRoomPalladiomThermostat)
                {
                    ZoneControlUI control = GetZoneControlUIs()[0];
                    if (control.AssignedZone != null)
                    {
                        // True only when the Modbus link's directly assigned devices include an
                        // enclosure device. A missing link node or link makes the nullable
                        // comparison false, so the device then counts as neither master nor
                        // companion.
                        return ModbusLinkNode?.LinkAssignedTo?.GetDirectAssignedDevices(true).OfType<EnclosureDevice>().Any() == true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is companion palladiom thermostat.
        /// </summary>
        /// <value><c>true</c> if this instance is companion palladiom thermostat; otherwise, <c>false</c>.</value>
        public bool IsCompanionPalladiomThermostat
        {
            get
            {
                if (IsMyRoomPalladiomThermostat)
                {
                    ZoneControlUI control = GetZoneControlUIs()[0];
                    if (control.AssignedZone != null)
                    {
                        // The mirror of the master check: the link exists but holds no enclosure
                        // device. As with master, a missing link or node gives false here too.
                        return ModbusLinkNode?.LinkAssignedTo?.GetDirectAssignedDevices(true).OfType<EnclosureDevice>().Any() == false;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the available Control Type's of the thermostat.
        /// </summary>
        public static ReadOnlyCollection<PalladiomThermostatControlType> AvailableControlTypes
        {
            get
            {
                // The static list is built once with FanCoilUnit before BACnet, and each read
                // wraps that same list in a new read-only view.
                if (availableControlTypes == null)
                {
                    availableControlTypes = new List<PalladiomThermostatControlType>();
                    availableControlTypes.Add(PalladiomThermostatControlType.FanCoilUnit);
                    availableControlTypes.Add(PalladiomThermostatControlType.BACnet);
                }

                return availableControlTypes.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <returns>
        /// PalladiomThermostatControlType
        /// </returns>
        private PalladiomThermostatControlType GetControlType()
        {
            // Checked in priority order: an existing fan-coil controller of class
            // PDPalladiomFcuBacIl gives FanCoilUnit, then a companion thermostat gives RemoteZone,
            // and everything else defaults to BACnet.
            if (DoesHVACControllerExistsForThermostat(DeviceClass.PDPalladiomFcuBacIl))
            {
                return PalladiomThermostatControlType.FanCoilUnit;
            }
            else if (this.IsCompanionPalladiomThermostat)
            {
                return PalladiomThermostatControlType.RemoteZone;
            }
            else
            {
                return PalladiomThermostatControlType.BACnet;
            }
        }

        /// <summary>
        /// Gets the number of gangs.
        /// </summary>
        /// <value>The number of gangs.</value>
        public virtual uint NumberOfGangs
        {
            get
            {
                // A device sharing its station with a slider reports zero gangs when at SortOrder
                // 1; every other device reports the model's gang count. Example: slider at 0 and
                // keypad at 1 gives the keypad 0 gangs.
                return IsGangedWithQSSlider && SortOrder == 1 ? 0 : ModelInfo.ControlStationDeviceInfo.NumberOfGangs;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is ganged with qs slider.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is ganged with qs slider; otherwise, <c>false</c>.
        /// </value>
        public bool IsGangedWithQSSlider
        {
            get
            {
                // Looks only at the first slider device in the parent station; the result is true
                // when such a slider exists and is not this device.
                ControlStationDevice controlStationDevice = ((ControlStation)BelridorParent).ObservableControlStationDevices.FirstOrDefault(csd => csd is SliderControlStationDevice);
                if (controlStationDevice != null && !controlStationDevice.Equals(this))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the belridor model number base.
        /// </summary>
        /// <value>The belridor model number base.</value>
        internal virtual string BelridorModelNumberBase
        {
            get { return ModelInfo.BelridorModelNumberBase; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is wall control device.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is wall control device; otherwise, <c>false</c>.
        /// </value>
        internal virtual bool IsWallControlDevice
        {
            get { return ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsWallControl(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [automatic set intensity values].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automatic set intensity values]; otherwise, <c>false</c>.
        /// </value>
        public bool AutoSetIntensityValues
        {
            get
            {
                bool autoSetIntValues = false;
                // Without an ALD sensor the value is false; the setter stores through SetProperty
                // rather than writing the sensor's ALDSetting.
                if (ALDSensor != null)
                {
                    autoSetIntValues = ALDSensor.ALDSetting;
                }

                return autoSetIntValues;
            }

            set
            {
                SetProperty("AutoSetIntensityValues", value);
            }
        }

        /// <summary>
        /// Gets or sets the ambeint light level in the range.
        /// </summary>
        /// <value>
        /// The ambient light level.
        /// </value>
        public ushort AmbientLightLevel
        {
            get
            {
                ushort ambientLightLevel = 0;
                if (ALDSensor != null)
                {
                    // The level is the ALD sensor's Gain, and 0 when there is no sensor.
                    ambientLightLevel = ALDSensor.Gain;
                }

                return ambientLightLevel;
            }

            set
            {
                // Gain is written only when a sensor exists, but the change notification is raised
                // in both cases.
                if (ALDSensor != null)
                {
                    ALDSensor.Gain = value;
                }

                OnPropertyChanged("AmbientLightLevel");
            }
        }

        /// <summary>
        /// Gets a value indicating whether [momentary switch assigned].
        /// </summary>
        /// <value><c>true</c> if [momentary switch assigned]; otherwise, <c>false</c>.</value>
        public bool IsMomentarySwitchAssigned
        {
            get
            {
                // True when at least one sensor connection accepts a momentary switch input and
                // has no sensors assigned to it.
                return ObservableSensorConnections.Where<SensorConnection>(sc => sc.ConnectionTypes.Contains((ConnectionType)InputConnection.MomentarySwitch) && sc.ObservableAssignedSensors.Count == 0).Count() > 0;
            }
        }

        /// <summary>
        /// Gets or sets the personalization id.
        /// </summary>
        /// <value>The personalization id.</value>
        public Guid? PersonalizationId
        {
            get
            {
                return personalizationId;
            }

            set
            {
                SetProperty("PersonalizationId", value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is connected on ethernet connection.
        /// </summary>
        /// <returns><c>true</c> if this instance is connected on ethernet connection; otherwise, <c>false</c>.</returns>
        public override bool IsConnectedOnEthernetConnection
        {
            get
            {
                return (this.BelridorParent as ControlStation).IsConnectedOnEthernetConnection;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [should contribute to presence detection by default].
        /// </summary>
        /// <value><c>true</c> if [should contribute to presence detection by default]; otherwise, <c>false</c>.</value>
        public bool ShouldContributeToPresenceDetectionByDefault
        {
            // Corridor Pico models and RF occupancy/vacancy sensors default to not contributing;
            // all other devices contribute.
            get { return !this.ModelInfo.IsCorridorPico() && !this.IsRFOccVacSensor; }
        }

        /// <summary>
        /// Gets the Rentable spaces to which this device is assigned.
        /// </summary>
        public IEnumerable<RentableSpace> AssociatedRentableSpaces
        {
            get
            {
                // Uses the nearest Area ancestor and requires one to exist, since the "as" result
                // is dereferenced directly.
                return (GetAncestorObject(ObjectType.Area) as Area).GetAssociatedRentableSpaces();
            }
        }

        /// <summary>
        /// Gets the number of components.
        /// </summary>
        /// <value>The number of components.</value>
        public override uint NumberOfComponents
        {
            get
            {
                uint numberOfComponents = 0;
                // Missing model or device info gives 0 components; custom QS keypads compute their
                // count separately instead of using the model's fixed value.
                if (ModelInfo != null && ModelInfo.ControlStationDeviceInfo != null)
                {
                    if (IsCustomQSKeypad)
                    {
                        numberOfComponents = this.GetNumberOfComponentsForCustomQSKeypad();
                    }
                    else
                    {
                        numberOfComponents = ModelInfo.ControlStationDeviceInfo.NumberOfComponents;
                    }
                }

                return numberOfComponents;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is faceplate engraving below button supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is faceplate engraving below button supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsFaceplateEngravingBelowButtonSupported
        {
            get
            {
                // Only the first family category decides; a null or empty category list gives
                // false.
                return ModelInfo.FamilyCategoryInfoList != null &&
                    ModelInfo.FamilyCategoryInfoList.Count > 0 &&
                    ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsFaceplateEngravingBelowButtonSupported();
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is hidden in engraving report].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is hidden in engraving report]; otherwise, <c>false</c>.
        /// </value>
        internal virtual bool IsHiddenInEngravingReport
        {
            get
            {
                // The category list must be non-empty before any of the three reasons can apply. A
                // third-party receptacle with an empty list is therefore not hidden.
                return ModelInfo.FamilyCategoryInfoList != null && ModelInfo.FamilyCategoryInfoList.Count > 0 && (ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsHiddenInEngravingReport()
                    || IsHWIArchitecturalNonInsertKeypad || ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThirdPartyDownStreamReceptacle());
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is custom keypad and it has custom faceplate.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is custom keypad and it has custom faceplate; otherwise, <c>false</c>.
        /// </value>
        public bool IsCustomKeypadAndHasCustomFaceplate
        {
            get
            {
                // Both the custom QS keypad flag and the parent station's custom faceplate flag
                // must be true.
                return this.IsCustomQSKeypad && ((ControlStation)this.BelridorParent).IsControlStationHavingCustomFaceplate;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is HWI architectural non insert keypad.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is HWI architectural non insert keypad; otherwise, <c>false</c>.
        /// </value>
        internal bool IsHWIArchitecturalNonInsertKeypad
        {
            get { return this.ModelInfo.ControlStationDeviceInfo.FaceplateStyle == FaceplateStyle.NonInsertArchitectural && this.ModelInfo.IsHWIKeypad(); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a voice command keypad.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is voice command keypad; otherwise, <c>false</c>.
        /// </value>
        public bool IsVoiceCommandKeypadDevice
        {
            get { return this is VoiceCommandKeypad; }
        }

        /// <summary>
        /// Gets a value indicating whether the device is an RRD-8ANS, whose incandescent halogen non-dim loads 047's
        /// ProjectOpenedHandler re-assigns when a project opens (the rule is read from that handler's name).
        /// </summary>
        public bool IsRetrofitDimDevice
        {
            get { return ModelInfo.BelridorModelNumberBase?.StartsWith("RRD-8ANS", StringComparison.Ordinal) == true; }
        }

        /// <summary>
        /// Gets a value indicating whether the device is supporting engraving or not.
        /// Returns a true if any of the buttons or engraving members are engravable.
        /// </summary>
        public override bool IsEngravingSupported
        {
            get
            {
                bool isEngravingSupported = false;

                // Device-level engraving members alone make engraving supported; buttons are
                // checked only when there are none.
                if (EngravingMembers.Count > 0)
                {
                    isEngravingSupported = true;
                }
                else if (IsButtonEngravingSupported)
                {
                    foreach (KeypadButton button in ChildButtons)
                    {
                        // Buttons flagged as IR are skipped; a null IsIRButton counts as not IR,
                        // so such a button can still make the device engravable.
                        if (button.IsIRButton != null && button.IsIRButton.Value)
                        {
                            continue;
                        }

                        if (button.EngravingMembers.Count > 0)
                        {
                            isEngravingSupported = true;
                            break;
                        }
                    }
                }

                return isEngravingSupported;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device supports faceplate engraving.
        /// </summary>
        public bool IsFaceplateEngravingSupported
        {
            get
            {
                bool isEngravingSupported = false;
                ControlStation controlStation = this.BelridorParent as ControlStation;
                // Requires a ControlStation parent with at least one engraving position; without a
                // parent the result is false.
                isEngravingSupported = controlStation != null && controlStation.ObservableEngravingPositions.Count > 0;

                // With positions present, the first family type decides; an empty family list
                // leaves the result true from the positions alone.
                if (isEngravingSupported && ModelInfo.FamilyCategoryInfoList.Count > 0)
                {
                    isEngravingSupported = ModelInfo.FamilyCategoryInfoList[0].FamilyType.IsFaceplateEngravingSupported();
                }

                return isEngravingSupported;
            }
        }

        /// <summary>
        /// Gets a value indicating whether button engraving is supported or not
        /// </summary>
        /// <returns><c>true</c> if [is button engraving supported]; otherwise, <c>false</c>Check button engraving supported or not</returns>
        public bool IsButtonEngravingSupported
        {
            get
            {
                // Pico-class devices pass this first gate only when the model is four-button
                // engravable; every non-Pico class passes it.
                if (!DeviceClassType.IsDeviceClassSupportedForPICO() || ModelInfo.Is4ButtonEngravable)
                {
                    // Devices passing the gate are still excluded for below-button faceplate
                    // engraving, large architrave keypads, the Radio001PBusKeypad class, and
                    // standard, Alisse or Aviena engraving keypads.
                    if (!IsFaceplateEngravingBelowButtonSupported && !IsLargeAchitraveKeypad &&
                        DeviceClassType != DeviceClass.Radio001PBusKeypad && !ModelInfo.IsStandardEngravingKeypad() && !ModelInfo.IsAlisseKeypad() && !ModelInfo.IsAvienaKeypad())
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can device be ordered for engraving.
        /// </summary>
        /// <value><c>true</c> if this instance can device be ordered for engraving; otherwise, <c>false</c>.</value>
        public override bool CanDeviceBeOrderedForEngraving
        {
            get
            {
                // Ordering for engraving needs engraving support and also excludes terminal,
                // phantom, associated-component and connected-bridge devices, models without shade
                // table-top engraving, and homeowner keypads.
                return IsEngravingSupported &&
                    ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.Terminal &&
                    !ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPhantomKeypad() &&
                    ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.AssociatedComponent &&
                    DeviceClassType != DeviceClass.ConnectedBridgeKeypad &&
                    ModelInfo.IsShadeTableTopSupportEngraving &&
                    IsHomeownerKeypad == false;
            }
        }

        /// <summary>
        /// Gets the remote area controllable name.
        /// </summary>
        /// <value>
        /// The remote area controllable name.
        /// </value>
        public override string RemoteAreaControllableName
        {
            get
            {
                var areaControllableName = BelridorParent.Name;
                // A ganged device appends its own name after a backslash: a parent "Hall" and
                // device "Keypad 2" give "Hall\Keypad 2"; ungrouped devices use the parent name
                // alone.
                if (this is ControlStationDevice controlStationDevice && controlStationDevice.IsGanged)
                {
                    areaControllableName = areaControllableName + "\\" + Name;
                }

                return areaControllableName;
            }
        }

        /// <summary>
        /// Get a values indicating whether the <see cref="IsDeviceOrderedForEngraving"/> has been initialized or not.
        /// </summary>
        public bool IsDeviceOrderedForEngravingInitialized
        {
            get { return isDeviceOrderedForEngraving != (bool?)null; }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the device is being engraved or not. 
        /// Returns null if value not set.
        /// </summary>
        public bool? IsDeviceOrderedForEngraving
        {
            get
            {
                // The first read fills the value through the setter: IsEngraved when the device
                // can be ordered for engraving, otherwise false. Because the setter is used, that
                // first read raises a change notification and marks the object dirty.
                if (isDeviceOrderedForEngraving == null)
                {
                    if (CanDeviceBeOrderedForEngraving)
                    {
                        IsDeviceOrderedForEngraving = IsEngraved;
                    }
                    else
                    {
                        IsDeviceOrderedForEngraving = false;
                    }
                }

                return isDeviceOrderedForEngraving;
            }

            set
            {
                // Only real changes are stored and marked dirty; assigning null resets the value
                // so the next read computes it again.
                if (isDeviceOrderedForEngraving != value)
                {
                    isDeviceOrderedForEngraving = value;
                    RaisePropertyChangeAndMarkDirty("IsDeviceOrderedForEngraving");
                }
            }
        }

        /// <summary>
        /// Gets the default assigned graphical object.
        /// </summary>
        /// <value>The default assigned graphical object.</value>
        public override GraphicalDomainObjectBase DefaultAssignedGraphicalObject
        {
            // The default graphical object is always the parent station's, so every device in a
            // station shares it.
            get { return ((ControlStation)BelridorParent).DefaultAssignedGraphicalObject; }
        }
    }
}
