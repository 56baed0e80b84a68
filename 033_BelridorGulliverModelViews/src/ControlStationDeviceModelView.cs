/*
 * Wraps one ControlStationDevice domain object for the WPF views. Most members forward to the
 * device and raise the property-changed notifications that bindings need. InitializeMyself wires
 * everything up: it resolves cached child view-models, subscribes to the device and to the parent
 * ControlStationModelView, and seeds the area's integration-id counts. Engraving-order state flows
 * up from per-kit EngravingButtonKitHelper objects into IsDeviceOrderedForEngraving and the
 * ancestor areas, and a station-level order change flows back down through UpdateEngravingorder.
 * Model swaps go through ChangeModelInfo, which snapshots engraving order and family data, lets
 * the domain object change, then rebuilds dependent caches in UpdateCSDAfterModelInfoChange.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using System.Diagnostics.CodeAnalysis;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;
using MV = Belridor.Gulliver.ModelViews;
using ZMV = Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{

    /// <summary>
    /// Represents the ModelView Type for ControlStation.
    /// </summary>
    [BelridorLogging]
    public class ControlStationDeviceModelView : DeviceModelViewBase,
                                   IEngravableItemModelView,
                                   IFaceplateEngraving,
                                   IFaceplateSize,
                                   IPoEPortConnectableModelView,
                                   IParentModelViewType<ControlStationModelView, ControlStation>
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        #region Private Declarations
        /// <summary>
        /// Parent station view-model. InitializeMyself sets it, and it is replaced when the device
        /// reports a BelridorParent change, with the PropertyChanged subscription moved along with
        /// it. The private setter ignores null, so this always holds the last non-null parent
        /// assigned.
        /// </summary>
        private ControlStationModelView controlStationModelView;
        // List to store mv for each engraving positions
        //Contains all mv of engravings that will be used to engrave on a faceplate
        private ObservableCollection<EngravingButtonKitHelper> allEngravableButtonKitCollection;
        /// <summary>
        /// Child component view-models. InitializeMyself fetches them from the caches when the
        /// domain device has the matching component. The sensor one is fetched again after a model
        /// swap whose new model lists sensors.
        /// </summary>
        private SensorBaseModelView sensorModelView;
        private SpeakerModelView speakerModelView;
        private DisplayComponentModelView displayComponentModelView;
        private bool isVisibleForViewToggle;
        /// <summary>
        /// Lazily built wrappers over the domain object's observable collections. They stay null
        /// until their getters first run, and each is then reused.
        /// </summary>
        private SensorModelViewCollection sensorModelViewCollection;
        private ALDSensorModelView aldSensorModelView;
        private LedModelViewCollection ledModelViewCollection;
        private FanSpeedConfigurationModelView fanSpeedConfigurationModelView;
        /// <summary>
        /// Also lazy. UpdateCSDAfterModelInfoChange resets it to null so the next read wraps the
        /// engraving positions of the new model.
        /// </summary>
        private EngravingPositionModelViewCollection engravingPositionModelViewCollection;
        /// <summary>
        /// Event when an error is occurred while updating buttons for custom keypad
        /// </summary>
        public event EventHandler ErrorOccurredOnCustomKeypadUpdate;
        /// <summary>
        /// When true, backlight and status-on intensity are linked: changing
        /// PalladiomBackLightLevel also rewrites StatusOnIntensity. It is recomputed from
        /// IsPalladiomLightLevelsSame at init and whenever the domain object reports a
        /// StatusOnIntensity change. Those recomputations write the field directly and raise no
        /// notification.
        /// </summary>
        private bool isSetDefaultStatusIntensity;
        /// <summary>
        /// Cached on the first successful lookup. While no OccVacSensorConnection entry exists,
        /// every read searches the sensor connections again.
        /// </summary>
        private OccVacSensorConnectionModelView occVacSensorConnectionModelView;

        #endregion

        #region constructor
        /// <summary>
        /// constructor.
        /// </summary>
        public ControlStationDeviceModelView()
        {

        }
        #endregion

        /// <summary>
        /// Gets whether ControlstationDevice is See Temp keypad.
        /// </summary>
        public bool IsSeeTempKeypad
        {
            // Reads through ModelInfo.ControlStationDeviceInfo with no null checks, so the device
            // must have model info that carries control station device info.
            get { return this.ControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsSeeTempKeypad(); }
        }

        /// <summary>
        /// Indicates whether the current Device is LED Device.
        /// </summary>
        /// <remarks>Always round LED customer is maestro color change multi button led keypad,icseeling lighting kit, Maestro Occupancy 10V Dimmer light kit and RA3 sunnata wallbox light kit</remarks>
        public bool IsLEDDeviceType
        {
            get
            {
                bool isLEDdeviceType = false;
                // Four MaestroDeviceType values count as LED device types. Every other value,
                // including the enum's default, leaves the result false.
                switch (MaestroDeviceType)
                {
                    case MaestroDeviceType.MaestroMultiButtonWithColorChange:
                    case MaestroDeviceType.IcelingMultiButtonLightKit:
                    case MaestroDeviceType.MaestroOcc10VDimmerLightKit:
                    case MaestroDeviceType.SunnataLoadControlLightKit:
                        isLEDdeviceType = true;
                        break;
                    default:
                        break;
                }
                return isLEDdeviceType;
            }
        }

        /// <summary>
        /// Gets/sets custom button kit model number
        /// </summary>
        public string CustomButtonKitModelNumber
        {
            get
            {
                return ControlStationDevice.CustomButtonKitModelNumber;
            }

            set
            {
                // The domain value is written only when it differs.
                if (value != ControlStationDevice.CustomButtonKitModelNumber)
                {
                    ControlStationDevice.CustomButtonKitModelNumber = value;
                }

                // BelridorModelNumber is re-raised on every assignment, even an equal one, so views
                // showing the composed model number refresh. No notification is raised for
                // CustomButtonKitModelNumber itself.
                OnPropertyChanged("BelridorModelNumber");
            }
        }

        /// <summary>
        /// Gets and sets MaestroDeviceType of a control station device.
        /// </summary>
        public MaestroDeviceType MaestroDeviceType
        {
            get { return ControlStationDevice.MaestroDeviceType; }
            set
            {
                if (value != ControlStationDevice.MaestroDeviceType)
                {
                    ControlStationDevice.MaestroDeviceType = value;
                }

                // IsLEDDeviceType is computed from this value, so it is re-notified on every
                // assignment. No event names MaestroDeviceType itself here.
                OnPropertyChanged("IsLEDDeviceType");
            }
        }

        /// <summary>
        /// Gets/sets the comments
        /// </summary>
        public string Comments
        {
            get
            {
                return ControlStationDevice.Comments;
            }

            set
            {
                // The domain object is written only on change. This setter raises no
                // property-changed event of its own.
                if (value != ControlStationDevice.Comments)
                {
                    ControlStationDevice.Comments = value;
                }
            }
        }

        /// <summary>
        /// Gets the gang position for the Control.
        /// </summary>
        public byte GangPosition
        {
            get
            {
                // Casts Device rather than using the ControlStationDevice helper. The cast throws
                // InvalidCastException if Device is not a ControlStationDevice.
                return ((ControlStationDevice)this.Device).GangPosition;
            }
        }

        /// <summary>
        /// Gets and sets IsAuto to ControlStationDevice.
        /// </summary>
        public bool IsAuto
        {
            get { return ControlStationDevice.IsAuto; }
            // Unlike most setters in this class, this assigns without an equality check and raises
            // no notification.
            set { ControlStationDevice.IsAuto = value; }
        }

        /// <summary>
        /// Gets a value indicating whether IsDeviceOrderedForEngraving has value or not.
        /// </summary>
        public bool IsDeviceOrderedForEngravingInitialized
        {
            get { return ControlStationDevice.IsDeviceOrderedForEngravingInitialized; }
        }

        /// <summary>
        /// Gets boolean to evaluate if only standard personalization will be supported
        /// </summary>
        public new bool IsStandardPersonalizationSupported
        {
            // Declared with new, so it hides the base member. Code that holds this object through
            // a base-typed reference gets the base implementation, not this device-class check.
            get { return ControlStationDevice.DeviceClassType.IsStandardPersonalizationSupported(); }
        }

        /// <summary>
        /// Gets/sets whether ControlStation's button or faceplate or faceplate PIP should be engraved by default in a new project.
        /// When it is not set, the value (i.e. engraving state) for a ControlStationDevice type is calculated based on its lock default engraving behavior
        /// (See ProjectWareManager::InitializeKeypadButtonModelViewCollection()).
        /// </summary>
        public bool? IsDeviceOrderedForEngraving
        {
            // Null means the flag has not been set. RefreshAllEngravableButtonKitCollection reads
            // null as false through GetValueOrDefault.
            get { return ControlStationDevice.IsDeviceOrderedForEngraving; }
            set { ControlStationDevice.IsDeviceOrderedForEngraving = value; }
        }

        /// <summary>
        /// Gets if button or faceplate should be engraved or not
        /// </summary>
        public bool IsEngraved
        {
            //if IsDeviceOrderedForEngraving has been set manually, MaestroDeviceTypeEngravingRules must change
            get { return ControlStationDevice.IsEngraved; }
        }

        /// <summary>
        /// Indicates whether the devices have any user engraving provided
        /// </summary>
        public bool IsUserEngraved
        {
            get
            {
                return ControlStationDevice.IsUserEngraved;
            }
        }

        #region Backlight Related Member

        /// <summary>
        /// Gets/sets whether device is manually programmed.
        /// </summary>
        public bool IsManuallyProgrammed
        {
            get
            {
                return ControlStationDevice.IsManuallyProgrammed;
            }

            set
            {
                if (value != ControlStationDevice.IsManuallyProgrammed)
                {
                    ControlStationDevice.IsManuallyProgrammed = value;
                }
            }
        }

        /// <summary>
        /// If a device is not manually programmed, the back light and status intensity are synchronized
        /// </summary>
        public int PalladiomBackLightLevel
        {
            get
            {
                return Device.BacklightLevel;
            }

            set
            {
                // PalladiomBackLightLevel, KeypadBackLightLevel and
                // GrafikTHybridKeypadBacklightLevel all share Device.BacklightLevel. Only this
                // setter carries the change on to StatusOnIntensity.
                if (this.PalladiomBackLightLevel != value)
                {
                    Device.BacklightLevel = value;
                    if (this.isSetDefaultStatusIntensity)
                    {
                        // The status intensity follows the backlight only while the two are
                        // linked. The value is mapped through GetCorrespondingStatusIntensity, and
                        // the assignment goes through the property so its own equality check
                        // applies.
                        this.StatusOnIntensity = IntensityHelperMethods.GetCorrespondingStatusIntensity(value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets whether or not these backlight level is auto set by the thermostat.
        /// Get/set backlight for the keypad in the palladiom thermostat.
        /// </summary>
        public int KeypadBackLightLevel
        {
            get
            {
                return Device.BacklightLevel;
            }

            set
            {
                // Writes the same storage as PalladiomBackLightLevel but never touches
                // StatusOnIntensity, so the backlight/status link is not applied through this
                // property.
                if (this.KeypadBackLightLevel != value)
                {
                    Device.BacklightLevel = value;
                }
            }
        }

        /// <summary>
        /// Gets/sets the keypad backlight level for a GrafikT Hybrid. The value will belong to 
        /// <see cref="GrafikTHybridBacklightIntensity"/>.
        /// </summary>
        public GrafikTHybridBacklightIntensity GrafikTHybridKeypadBacklightLevel
        {
            // Casts the stored int straight to the enum. C# enum casts do not validate, so a
            // stored number with no matching member still converts and is returned as that raw
            // value.
            get { return (GrafikTHybridBacklightIntensity)this.Device.BacklightLevel; }
            set
            {
                if (this.GrafikTHybridKeypadBacklightLevel != value)
                {
                    // The enum is written back as its underlying int into the shared
                    // BacklightLevel field.
                    this.Device.BacklightLevel = (int)value;
                }
            }
        }

        /// <summary>
        /// Gets/sets the status on backlight level.
        /// </summary>
        public int StatusOnIntensity
        {
            get
            {
                return ControlStationDevice.StatusOnIntensity;
            }

            set
            {
                // Writes only on change. The StatusOnIntensity change reported by the domain
                // object is what makes DomainObject_PropertyChanged recompute the link flag.
                if (this.StatusOnIntensity != value)
                {
                    ControlStationDevice.StatusOnIntensity = value;
                }
            }
        }

        /// <summary>
        /// Gets/sets Adaptive or Circadian Active Level Scale. 
        /// Adaptive:      Range is from 1 (low light), 2 (normal), 3 (bright) to 4 (ultra-bright). 99 for default value.
	    /// Circadian:     Range is 1~32. 99 means default value has not been programmed and will be updated in Runtime.
        /// </summary>
        public ushort AmbientLightLevel
        {
            get
            {
                return ControlStationDevice.AmbientLightLevel;
            }

            set
            {
                // No range check is made here. Any ushort is forwarded, and the meaning of a value
                // depends on which scale the device uses.
                if (this.AmbientLightLevel != value)
                {
                    ControlStationDevice.AmbientLightLevel = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Boolean to check default status intensity
        /// </summary>
        public bool IsSetDefaultStatusIntensity
        {
            get
            {
                return this.isSetDefaultStatusIntensity;
            }

            set
            {
                // Only a real change of the flag runs the code below, so setting an equal value
                // never rewrites the intensities.
                if (this.isSetDefaultStatusIntensity != value)
                {
                    this.isSetDefaultStatusIntensity = value;
                    // Switching the link on immediately aligns StatusOnIntensity with the current
                    // backlight. Switching it off leaves both intensities as they are.
                    if (this.isSetDefaultStatusIntensity)
                    {
                        this.StatusOnIntensity = IntensityHelperMethods.GetCorrespondingStatusIntensity(this.PalladiomBackLightLevel);
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets whether or not these backlight level is auto set by the keypad or thermostat.
        /// </summary>
        public bool AutoSetIntensityValues
        {
            get
            {
                return ControlStationDevice.AutoSetIntensityValues;
            }

            set
            {
                // Guarded write with no notification here.
                // GrafikTHybridDynamicBacklightingManagement and
                // PalladiomTStatBacklightIntensityLevel both derive their values from this flag.
                if (this.AutoSetIntensityValues != value)
                {
                    ControlStationDevice.AutoSetIntensityValues = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Control Station Device supports active and inactive intensities
        /// </summary>
        public bool SupportsActiveInactiveIntensity
        {
            get
            {
                return ControlStationDevice.SupportsActiveInactiveIntensity;
            }
        }

        /// <summary>
        /// Gets/sets the status for GrafiT Dynamic Backlighting Management.
        /// </summary>
        public GrafikTHybridDynamicBacklightingManagement GrafikTHybridDynamicBacklightingManagement
        {
            get
            {
                // Maps the boolean onto the two-member On/Off enum. True gives On.
                return AutoSetIntensityValues ? GrafikTHybridDynamicBacklightingManagement.On : GrafikTHybridDynamicBacklightingManagement.Off;
            }
            set
            {
                // Convert.ToBoolean on an enum uses its underlying number, so the flag becomes
                // true exactly when the value is non-zero. This writes the domain object directly,
                // skipping the AutoSetIntensityValues equality check, and always raises its own
                // notification.
                ControlStationDevice.AutoSetIntensityValues = Convert.ToBoolean(value);
                RaisePropertyChangedEvent("GrafikTHybridDynamicBacklightingManagement");
            }
        }

        /// <summary>
        /// Gets/sets the state for Backlight intensity
        /// </summary>
        public PalladiomTStatAmbientLightOptions PalladiomTStatBacklightIntensityLevel
        {
            get
            {
                // The option is derived, not stored. BasedOnAmbientLight when intensities are auto-set; otherwise
                // Off when the display backlight's active intensity is 0, else Fixed. For
                // example, AutoSetIntensityValues false with ActiveBacklightIntensity 0 gives Off.
                // DisplayBacklightComponentModelView is null unless IsPalladiomThermostat, so the
                // manual branch needs that kind of device.
                PalladiomTStatAmbientLightOptions backlightIntensityLevel = PalladiomTStatAmbientLightOptions.BasedOnAmbientLight;
                //IsManuallyProgrammed is inversely proportional to AutoSetIntensityValues
                if (!this.AutoSetIntensityValues)
                {
                    backlightIntensityLevel = PalladiomTStatAmbientLightOptions.Fixed;
                    //Zero intensity is either medium or off. This depends on the file being opened.
                    if (this.DisplayBacklightComponentModelView.ActiveBacklightIntensity == 0)
                    {
                        backlightIntensityLevel = PalladiomTStatAmbientLightOptions.Off;
                    }
                }

                return backlightIntensityLevel;
            }
            set
            {
                //Status LED should be synchronized with display intensity.
                this.AutoSetIntensityValues = PalladiomTStatAmbientLightOptions.BasedOnAmbientLight == value;
                // Pushes the chosen option into the first backlight component of every LED that
                // has one. This keeps the status LEDs in step with the display, and LEDs without
                // backlight components are skipped.
                this.LedModelViewCollection.ToList().ForEach((led) =>
                {
                    if (led.BacklightComponentModelViewCollection.Count > 0)
                    {
                        led.BacklightComponentModelViewCollection[0].SetIntensityValues(value);
                    }
                });

                // Raised unconditionally, because the getter recomputes the value from other state
                // rather than reading a field.
                this.RaisePropertyChangedEvent("PalladiomTStatBacklightIntensityLevel");
            }
        }

        /// <summary>
        /// CHANGED to property notify if 2B is split for a Radio Ra2 keypad
        /// Indicates whether 2B is split for a Radio Ra2 keypad
        /// </summary>
        public bool IsConfiguredForSplitZone
        {
            get
            {
                return ControlStationDevice.IsConfiguredForSplitZone;
            }
        }

        /// <summary>
        /// Gets/sets whether fake HVAC Device should be added for Bacnet.
        /// </summary>
        public bool EnableForwardingTempAndHumidityOverBacnet
        {
            get
            {
                return ControlStationDevice.DoesFakeHVACDevicePresentForBacnet;
            }
            set
            {
                //We don't want to deal with any case, when the 'FakeHVAC' is associated with more than one thermostat or 'FakeHVAC' is associated with zone.
                if (this.EnableForwardingTempAndHumidityOverBacnet != value)
                {
                    // The domain call takes no argument. The inequality guard is therefore what
                    // makes a repeated assignment of the current value a no-op.
                    ControlStationDevice.AddOrDeleteFakeHVACDeviceForBACnet();
                }

                // Queued at Render priority and raised even when nothing changed, so bindings
                // re-read the device's actual state after the domain call.
                RaisePropertyChangedEventAsync("EnableForwardingTempAndHumidityOverBacnet", DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// Synchronizes the zone(s) of the ControlStation to its assigned HVAC or
        /// to the 'primary' zone of its assigned HVAC (for 'split' system).
        /// </summary>
        /// <remarks>No-op if controlStation is not a Palladiom.</remarks>
        public void AdjustThermostatForSplitZoneConfiguration()
        {
            // Pure delegation. Any device-type check lives in the domain method.
            ControlStationDevice.AdjustThermostatForSplitZoneConfiguration();
        }

        /// <summary>
        /// indicate if keypad is Palladiom International
        /// </summary>
        public bool IsPalladiomInternational
        {
            get { return ModelInfo.IsPalladiomInternationalKeypad(); }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether the Thermostat has a Schneider HVAC or not.
        /// </summary>
        public bool HasSchneiderHVAC
        {
            get { return ControlStationDevice.HasSchneiderHVAC; }
            set
            {
                if (this.HasSchneiderHVAC != value)
                {
                    ControlStationDevice.HasSchneiderHVAC = value;
                }
            }
        }

        /// <summary>
        /// Gets the Selected FanCoilUnit controller.
        /// </summary>
        public ModelInfo.ModelInfo SelectedFanCoilUnitController
        {
            get
            {
                return ControlStationDevice.SelectedFanCoilUnitController;
            }

            set
            {
                // Assigns with no equality check and no notification from this class.
                ControlStationDevice.SelectedFanCoilUnitController = value;
            }
        }

        /// <summary>
        /// Gets the Available fan coil unit model infos.
        /// </summary>
        public ReadOnlyCollection<ModelInfo.ModelInfo> AvailableFanCoilUnitControllers
        {
            get
            {
                return ControlStationDevice.AvailableFanCoilUnitControllers;
            }
        }

        /// <summary>
        /// Gets the available fan coil unit controller types.
        /// </summary>
        public IEnumerable<FanCoilUnitControllerType> AvailableFanCoilUnitControllerTypes
        {
            get
            {
                // Lazy projection of each available controller to its type. Every enumeration
                // reads AvailableFanCoilUnitControllers again.
                return this.AvailableFanCoilUnitControllers.Select(f => f.FanCoilUnitControllerInfo.FanCoilUnitControllerType);
            }
        }

        /// <summary>
        /// Gets/sets the control type of the palladium thermostat.
        /// </summary>
        public PalladiomThermostatControlType? SelectedControlType
        {
            get { return ControlStationDevice.SelectedControlType; }
            set
            {
                try
                {
                    // The domain setter can throw PreValidationException when validation rejects
                    // the choice. That message is shown to the user instead of propagating; other
                    // exception types still propagate after the finally block.
                    ControlStationDevice.SelectedControlType = value;
                }
                catch (PreValidationException pvex)
                {
                    // HACK to handle TI 19208 -- validation failure if selection would make stages allocated >15
                    ServiceLocator.Instance.GetMessageDialogService().ShowError(pvex.Message);
                }
                finally
                {
                    //always refresh after value set to ensure UI is in sync with project state
                    Log.LogInformation("SelectedControlType for thermostat has been successfully changed to {SelectedControlType}", ControlStationDevice.SelectedControlType);
                    // Runs in finally, so the view is re-notified whether or not the assignment
                    // was accepted. The logged value is read back from the device, so after a
                    // rejection it shows the value that was kept.
                    RaisePropertyChangedEventAsync("SelectedControlType", DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Gets boolean value to denote whether Thermostat is Master or not
        /// </summary>
        public bool IsMasterPalladiomThermostat
        {
            get { return this.ControlStationDevice.IsMasterPalladiomThermostat; }
        }

        /// <summary>
        /// Gets the selected HVAC zone model view for Thermostat
        /// </summary>
        public ZoneModelView SelectedHVACZoneForThermostat
        {
            // Takes the assigned zone of the first zone-control entry, so at least one entry must
            // exist.
            get { return this.ZoneControlUIModelViewCollection[0].AssignedZone; }
        }

        /// <summary>
        /// Gets the list of available HVAC Zone for Master Thermostat. 
        /// </summary>
        public List<HVACZoneModelView> AvailableMasterThermostatZones
        {
            get
            {
                // Wraps each domain zone from GenerateAvailableHVACZonesInSameSubsystem in its
                // cached HVACZoneModelView. A new list is built on every read.
                return this.ControlStationDevice.GenerateAvailableHVACZonesInSameSubsystem().Select(zone => ModelViewCache.GetModelView<HVACZoneModelView>(zone)).ToList();
            }
        }

        /// <summary>
        /// Static and read from the ControlStationDevice type, so every instance sees the same
        /// list.
        /// </summary>
        public static ReadOnlyCollection<PalladiomThermostatControlType> AvailableControlTypes
        {
            get { return ControlStationDevice.AvailableControlTypes; }
        }



        /// <summary>
        /// Gets the PoE port that this device is assigned to.
        /// </summary>
        public PoEPortModelView PoEPortAssignedTo
        {
            get
            {
                // Maps the domain port to its cached view-model. It is null when the device is not
                // assigned to a PoE port.
                return ControlStationDevice.PoEPortAssignedTo != null ? ModelViewCache.GetModelView<PoEPortModelView>(ControlStationDevice.PoEPortAssignedTo) : null;
            }
        }

        public IPoEPortConnectable PoEPortConnectable
        {
            // Exposes the domain device itself as the endpoint that the PoE contract connects.
            get { return this.ControlStationDevice; }
        }

        /// <summary>
        /// Gets the device group model view.
        /// </summary>
        public DeviceGroupModelViewBase ParentDeviceModelView
        {
            // Null whenever the parent is not a DeviceGroupModelViewBase, because of the as cast.
            get { return this.ParentModelView as DeviceGroupModelViewBase; }
        }

        /// <summary>
        /// Gets/sets the engraving style model view for GUI.
        /// </summary>
        public EngravingStyleModelView EngravingStyleModelView { get; private set; }

        /// <summary>
        /// Gets a value indicating whether thermostat explicitly supports the assignment of all HVAC zones
        /// through which dealers will have the freedom to assign or unassign any zone even from Thermostat end also.
        /// </summary>
        /// <remarks>Note: Getting True value from DoesSupportExplicitHVACZoneAssignment is mandatory for this property.</remarks>
        public bool DoesSupportExplicitAssignmentOfAllHVACZones
        {
            get
            {
                // True only when explicit zone assignment is allowed and this model's id is not a
                // key in the third-party HVAC manager's device-to-controller map.
                return DoesSupportExplicitHVACZoneAssignment
                        && !ThirdPartyHvacDeviceManager.GetManager().DeviceAndCompatibleHVACControllerModelIds.ContainsKey(this.ModelInfo.Id);
            }
        }

        /// <summary>
        /// Gets a value indicating whether control station explicitly supports the assignment of HVAC zones
        /// through which dealers will have the freedom to assign or unassign any zone even from Thermostat end also.
        /// For RadioRA3, In Tools, SeeTemps do not have the freedom to assign or unassign zones anymore
        /// </summary>
        public bool DoesSupportExplicitHVACZoneAssignment
        {
            // Either condition is enough: a SeeTemp keypad device class or a thermostat reported
            // by IsPalladiomThermostat.
            get { return DeviceClassType.IsSeeTempKeypad() || this.IsPalladiomThermostat; }
        }

        /// <summary>
        /// Gets a value indicating whether control station has any companion stat
        /// (existing or new).
        /// </summary>
        public bool HasCompanionThermostats
        {
            get
            {
                // GetCompanionThermostats is called once for the null check and again for the
                // count. A null result counts as having no companions.
                if (ControlStationDevice.GetCompanionThermostats() == null)
                {
                    return false;
                }

                return ControlStationDevice.GetCompanionThermostats().Count > 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is Voice keypad device.
        /// </summary>
        public bool IsVoiceKeypadDevice
        {
            get
            {
                return ControlStationDevice.IsVoiceCommandKeypadDevice;
            }
        }

        /// <summary>
        /// Gets the engraving order style to be used by this device.
        /// </summary>
        public EngravingOrderStyle EngravingOrderStyle
        {
            get
            {
                return ControlStationDevice.GetEngravingOrderStyle();
            }
        }

        /// <summary>
        /// Gets the BacklightComponentModelView for the display component of Palladiom thermostat's UI
        /// </summary>
        public BacklightComponentModelView DisplayBacklightComponentModelView
        {
            get
            {
                // Null unless IsPalladiomThermostat. GetBacklightComponentModelView performs the
                // lookup.
                return this.GetBacklightComponentModelView(BacklightComponentType.ThermostatLCDBacklight);
            }
        }

        /// <summary>
        /// Gets the BacklightComponentModelView for the NightLight component of Palladiom thermostat's UI
        /// </summary>
        public BacklightComponentModelView NightlightBacklightComponentModelView
        {
            get
            {
                return this.GetBacklightComponentModelView(BacklightComponentType.ThermostatNightLight);
            }
        }

        /// <summary>
        /// Gets the ModelViews of Leds for UI of Palladiom Thermostat
        /// </summary>
        public LedModelViewCollection LedModelViewCollection
        {
            get
            {
                // Built once, on first read, over the domain object's ObservableLeds, and reused
                // for the life of this view-model.
                if (this.ledModelViewCollection == null)
                {
                    this.ledModelViewCollection = new LedModelViewCollection(this.ControlStationDevice.ObservableLeds, this);
                }

                return this.ledModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the SensorModelView collection for control station device.
        /// </summary>
        public override SensorModelViewCollection SensorModelViewCollection
        {
            get
            {
                if (this.sensorModelViewCollection == null)
                {
                    // Overrides the base collection with one built lazily over the domain object's
                    // ObservableSensors and kept for later reads.
                    this.sensorModelViewCollection = new SensorModelViewCollection(this.ControlStationDevice.ObservableSensors, this);
                }

                return this.sensorModelViewCollection;
            }
        }

        /// <summary>
        /// Gets a value indicating whether default engraving is supported or not.
        /// </summary>
        public bool IsDefaultEngravingSupported
        {
            get { return this.ControlStationDevice.IsDefaultEngravingSupported; }
        }

        /// <summary>
        /// Gets a value indicating whether the device type is GrafikT or not..
        /// </summary>
        public bool IsGrafikT
        {
            get { return this.ControlStationDevice.IsGrafikT; }
        }

        /// <summary>
        /// Gets a value indicating whether the control station device is a child.
        /// </summary>
        public bool ChildComponentForGUIOnly
        {
            get { return this.ControlStationDevice.ChildComponentForGUIOnly; }
        }

        /// <summary>
        /// Gets a value indicating whether the device has an IR button or not.
        /// </summary>
        public bool HasIRButton
        {
            get
            {
                return ControlStationDevice.HasIRButton;
            }
        }

        /// <summary>
        /// Hides the base member with new, so base-typed references do not see this engraving-based
        /// check.
        /// </summary>
        public new bool HasSpellErrors
        {
            get
            {
                // Spelling errors count only when no personalization id is set, the device can be
                // ordered for engraving and engraving data exists. Then the result is true if any
                // engraving in a valid button group has a spelling error count above zero.
                if (!this.PersonalizationId.HasValue && this.CanDeviceBeOrderedForEngraving && this.EngravingDataList != null)
                {
                    return this.EngravingDataList.Any((engravingData) => engravingData.IsAssignedButtonGroupValid() && engravingData.SpellingErrorCount > 0);
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a boolean to indicating whether the given device is a wallbox power module or not.
        /// </summary>
        public bool IsWallboxPowerModule
        {
            get
            {
                return this.DeviceClassType.IsDeviceClassForWallboxPowerModule();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the ControlStationDevice has a keypad or not..
        /// </summary>
        public bool IsKeypad
        {
            get
            {
                return this.ControlStationDevice.IsKeypad;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the ControlStationDevice is a 2B keypad.
        /// </summary>
        public bool Is2BKeypad
        {
            get { return this.ControlStationDevice.Is2BKeypad; }
        }

        /// <summary>
        /// Gets a value indicating whether atleast one option is selected for each keypad button;
        /// <br/>if all keypad buttons are not valid (see KeypadButtonModelView::IsValid)
        /// <br/>then it doesn't matter whether option is selected or not
        /// </summary>
        public bool IsButtonEngravingOptionsValid
        {
            get
            {
                // True as soon as any one button reports valid engraving options. A device with no
                // buttons gives false.
                return ControlStationDevice.ObservableButtons
                                .Any(button => button.IsButtonEngravingOptionsValid);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device is a 4B pico or not.
        /// </summary>
        public bool Is4BPico
        {
            get
            {
                return this.ControlStationDevice.Is4ButtonPico;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device is a Palladiom keypad with Post Defined Engraving.
        /// </summary>
        public bool IsPostDefinedPalladiomKeypad
        {
            get
            {
                // Needs both conditions: a keypad of that family and the post-defined faceplate
                // engraving order style.
                return this.ControlStationDevice.IsPalladiomKeypad && this.ControlStationDevice.GetEngravingOrderStyle() == EngravingOrderStyle.PostDefinedPalladiomFaceplate;
            }
        }

        /// <summary>
        /// Indicates whether the current Device is Maestro Occupancy 10V Dimming Switch.
        /// </summary>
        /// <remarks>Always true for Maestro Occupancy 10V Dimming Switch</remarks>
        public bool IsMaestroOccupancy10VDimmer
        {
            // The type test comes first, so the unboxing cast runs only when ModelAppearance
            // actually holds a MaestroColorChangeKits value.
            get { return this.ModelAppearance is MaestroColorChangeKits && (MaestroColorChangeKits)ModelAppearance == MaestroColorChangeKits.MaestroOcc10VDimmerLightKit; }
        }

        /// <summary>
        /// Gets a value indicating whether the device is a standard engraving palladiom keypad.
        /// </summary>
        public bool IsStandardEngravingPalladiomKeypad
        {
            get { return ControlStationDevice.IsStandardEngravingPalladiomKeypad; }
        }

        /// <summary>
        /// Gets whether ControlstationDevice is RemoteDimmer/RemoteSwitch or not.
        /// </summary>
        public bool IsRemoteDimmerOrRemoteSwitch
        {
            get { return this.ControlStationDevice.IsRemoteDimmerOrRemoteSwitch; }
        }

        /// <summary>
        /// Gets whether the DeviceClass is standalone device or not.
        /// </summary>
        public bool IsStandAloneDevice
        {
            get { return this.ControlStationDevice.IsStandaloneDevice; }
        }

        /// <summary>
        /// Gets or sets whether the DeviceModelView should be visible if view is switched between Workspace and Engraving View
        /// </summary>
        public bool IsVisibleForViewToggle
        {
            get { return this.isVisibleForViewToggle; }
            set
            {
                // Raises a notification only on a real change. The flag lives only in this
                // view-model.
                if (this.isVisibleForViewToggle != value)
                {
                    this.isVisibleForViewToggle = value;
                    this.OnPropertyChanged("IsVisibleForViewToggle");
                }
            }
        }

        /// <summary>
        /// Gets whether the instance is device is lockable device or not.
        /// </summary>
        /// <remarks>Note: Swivl Mini device is excluded for lock feature.</remarks>
        public override bool IsDeviceLockable
        {
            get
            {
                // Starts from the base answer and can only narrow it. Without
                // ControlStationDeviceInfo, the base answer stands.
                bool isDeviceLockable = base.IsDeviceLockable;
                if (isDeviceLockable && this.ControlStationDeviceInfo != null)
                {
                    ControlStationDeviceType csDeviceType = this.ControlStationDeviceInfo.ControlStationDeviceType;
                    // A device type that is not lockable, or is one of the two excluded types,
                    // turns a true base answer into false.
                    if (!csDeviceType.IsLockableDevice()
                        || csDeviceType == ControlStationDeviceType.SwivlMini
                        || csDeviceType == ControlStationDeviceType.SmartLampDimmer)
                    {
                        isDeviceLockable = false;
                    }
                }

                return isDeviceLockable;
            }
        }

        /// <summary>
        /// Gets a consolidated observableCollection of all engravable button kits
        /// </summary>
        /// <remarks>
        /// 1. This feature is added to support Task 21077 for filtering multiple button kit
        /// 2. For a device, if MultipleButtonKitSupported==False, we will have a collection with one object.
        /// 3. For a device, if MultipleButtonKitSupported==True, we will have a collection with the number of buttonkit.
        /// 4. If there is no buttonKit for the device, an empty collection will be returned
        /// </remarks>
        public ObservableCollection<EngravingButtonKitHelper> AllEngravableButtonKitCollection
        {
            get
            {
                // A null field means the collection must be rebuilt. RefreshDeviceForEngravingView
                // clears the field to force this.
                if (this.allEngravableButtonKitCollection == null)
                {
                    RefreshAllEngravableButtonKitCollection();
                }

                // Every read, not only the first, replaces the field with a new collection sorted
                // by ButtonGroupNumber. Each get therefore returns a different instance, and
                // callers holding an old one do not see later additions.
                this.allEngravableButtonKitCollection = new ObservableCollection<EngravingButtonKitHelper>(this.allEngravableButtonKitCollection.OrderBy(item => item.ButtonGroupNumber));
                return this.allEngravableButtonKitCollection;
            }
        }

        private void RefreshAllEngravableButtonKitCollection()
        {
            // Starts empty, so a device that supports neither multiple button kits nor engraving
            // ends up with an empty collection.
            this.allEngravableButtonKitCollection = new ObservableCollection<EngravingButtonKitHelper>();
            // Multi-kit devices get one helper per ButtonKit button group. Other devices get at
            // most one helper that wraps this view-model, seeded from IsDeviceOrderedForEngraving
            // with null read as false.
            if (ControlStationDeviceInfo.ControlStationDeviceType.IsMultipleButtonKitSupported())
            {
                RefreshEngravableButtonKitCollectionForMultipleButtonKitSupportedDevice();
            }
            else
            {
                if (IsEngravingSupported)
                {
                    // This single helper is not subscribed to
                    // engravingButtonKitHelper_PropertyChanged. Only the multi-kit path attaches
                    // that handler.
                    EngravingButtonKitHelper newItem = new EngravingButtonKitHelper(this, IsDeviceOrderedForEngraving.GetValueOrDefault());
                    this.allEngravableButtonKitCollection.Add(newItem);
                }
            }
        }

        /// <summary>
        /// When a dictionary is passed, as ChangeModelInfo does, each group's IsOrderedForEngraving
        /// is first restored from the value captured before the model swap, keyed by the group's
        /// Index. A group whose Index is missing from the dictionary, or any group when no
        /// dictionary is passed, takes its state from the group itself.
        /// </summary>
        private void RefreshEngravableButtonKitCollectionForMultipleButtonKitSupportedDevice(Dictionary<int, bool> buttonGroupOrderedForEngravingDic = null)
        {
            foreach (ButtonGroupModelView buttonGroup in this.ChildButtonGroupModelViewCollection)
            {
                // Only groups of LogicalButtonTypes.ButtonKit become engraving entries. Other
                // logical button types are skipped.
                if (buttonGroup.LogicalButtonTypes == LogicalButtonTypes.ButtonKit)
                {
                    EngravingButtonKitHelper helper;
                    if (buttonGroupOrderedForEngravingDic != null && buttonGroupOrderedForEngravingDic.ContainsKey(buttonGroup.Index))
                    {
                        buttonGroup.IsOrderedForEngraving = buttonGroupOrderedForEngravingDic[buttonGroup.Index];
                        helper = new EngravingButtonKitHelper(buttonGroup, buttonGroup.IsOrderedForEngraving);
                    }
                    else
                    {
                        helper = new EngravingButtonKitHelper(buttonGroup);

                    }
                    // The handler is attached before the helper is added. Raising
                    // IsOrderedForEngraving right after the add then makes the handler recompute
                    // the device-level flag from all helpers so far, so after the last group the
                    // flag reflects every kit.
                    helper.PropertyChanged += new PropertyChangedEventHandler(this.engravingButtonKitHelper_PropertyChanged);
                    this.allEngravableButtonKitCollection.Add(helper);
                    helper.OnPropertyChanged("IsOrderedForEngraving");
                }
            }
        }

        internal ControlStationDevice ControlStationDevice
        {
            get
            {
                // Hard cast of DomainObject. It throws InvalidCastException for another domain
                // type and returns null while DomainObject is null.
                return (ControlStationDevice)this.DomainObject;
            }
        }

        public bool IsQSCustomKeypad()
        {
            // Judged from the model info's device class: either of two custom keypad classes
            // qualifies.
            return (this.ControlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClass.QSCustomKeypad
                    || this.ControlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceClassType == DeviceClass.RadioRA3CustomKeypad);
        }

        /// <summary>
        /// Gets the text to be displayed in the Assigned To column for the device
        /// </summary>
        public override string AssignedTo
        {
            get
            {
                // Branches are tried in order and the first match wins: a link to a communications
                // master, a QSE link, a wallbox power module link, a single sensor, partition
                // sensors, then a PoE port. With no match the result stays empty.
                string assignedTo = string.Empty;
                LinkNode linkNode = this.LinkNodeToCommunicationsMasterDevice;
                // This branch needs the link node, its assigned link and a link node on the
                // communications master. The label then joins a parent path and, for wired links,
                // the link number with a localized separator.
                if (linkNode != null && linkNode.LinkAssignedTo != null && this.LinkNodeOnCommunicationsMasterDevice != null)
                {
                    // For the product types checked by IsQuantumResiOrRadioRa3, or an LV16 link
                    // node, the path comes from the master link node's direct parent and uses
                    // display names.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() || this.LinkNodeOnCommunicationsMasterDevice.IsAssignedToLV16())
                    {
                        assignedTo = string.Format(
                            "{0}" + VisualIdManager.GetManager().GetString(I18NStringKey.TELNERIA_GlobalLabel_DotBwtnTwoTerms) + "{1}",
                            (this.LinkNodeOnCommunicationsMasterDevice.BelridorParent as ProjectDomainObjectBase).Path.FullPathWithoutRootAreaWithDisplayName,
                            linkNode.LinkAssignedTo.GetLinkNumber());
                    }
                    else if (linkNode.LinkAssignedTo.LinkInfo.LinkType.IsWirelessLinkConnection())
                    {
                        // A wireless link shows only the grandparent's path, with no link number.
                        assignedTo = (this.LinkNodeOnCommunicationsMasterDevice.BelridorParent.BelridorParent as ProjectDomainObjectBase).Path.FullPathWithoutRootArea;
                    }
                    else
                    {
                        // Any other wired link uses the grandparent's path plus the link number.
                        assignedTo = string.Format(
                            "{0}" + VisualIdManager.GetManager().GetString(I18NStringKey.TELNERIA_GlobalLabel_DotBwtnTwoTerms) + "{1}",
                            (this.LinkNodeOnCommunicationsMasterDevice.BelridorParent.BelridorParent as ProjectDomainObjectBase).Path.FullPathWithoutRootArea,
                            linkNode.LinkAssignedTo.GetLinkNumber());
                    }
                }
                else if (linkNode != null && linkNode.LinkAssignedTo != null && linkNode.LinkAssignedTo.LinkInfo.LinkType == LinkType.QSE)
                {
                    // QSE and wallbox links show a localized label and the link's name joined by a
                    // hyphen.
                    assignedTo = string.Format(
                        "{0}-{1}",
                        VisualIdManager.GetManager().GetString(I18NStringKey.TELNERIA_GlobalLabel_QSEngine),
                        linkNode.LinkAssignedTo.Name);
                }
                else if (linkNode != null && linkNode.LinkAssignedTo != null && linkNode.LinkAssignedTo.LinkInfo.LinkType == LinkType.WallBoxPowerModule)
                {
                    assignedTo = string.Format(
                        "{0}-{1}",
                        VisualIdManager.GetManager().GetString(I18NStringKey.TELNERIA_GlobalLabel_WallboxPowerModule),
                        linkNode.LinkAssignedTo.Name);
                }
                else if (this.SensorModelView != null
                        && !this.DeviceClassType.IsDeviceClassForPalladiomThermostat()
                        && this.DeviceClassType != DeviceClass.RadioRA3DeviceClassForSeeTempGT)
                {
                    // Assuming one Sensor per DeviceModelView MV, since devices are not shown as individual rows anymore
                    assignedTo = this.SensorModelView.AssignedTo;
                }
                else if (this.SensorConnectionModelViewCollection
                                .Where(scmv => (scmv.SensorConnection.SensorConnectionDetailInfo.DefaultSensorType & SensorTypes.Partition) != 0)
                                .Count() > 0)
                {
                    // Each partition sensor's path is appended with a trailing newline, across
                    // every partition-type connection. Two sensors give two lines.
                    foreach (var sensorConnectionSensor in
                        this.SensorConnectionModelViewCollection
                            .Where(scmv => (scmv.SensorConnection.SensorConnectionDetailInfo.DefaultSensorType & SensorTypes.Partition) != 0))
                    {
                        foreach (SensorModelView partitionSensor in sensorConnectionSensor.SensorModelViewCollection)
                        {
                            //TI 26605: Removing the assumption that there will be only one partition sensor in sensorModelCollection.
                            //so we will need to start with a blank string instead of first partition sensor.
                            assignedTo += partitionSensor.FullPathWithoutRootArea + Environment.NewLine;
                        }
                    }

                    // Trim drops the newline left after the last path.
                    assignedTo = assignedTo.Trim();
                }
                else if (this.PoEPortAssignedTo != null)
                {
                    // A PoE port path is the last fallback before the empty string.
                    assignedTo = this.PoEPortAssignedTo.FullPathWithoutRootArea;
                }
                return assignedTo;
            }
        }

        /// <summary>
        /// Gets the faceplate orientation of each engraving slot.
        /// </summary>
        public IList<EngravingData> FaceplateEngravingsData
        {
            get
            {
                // One entry per engraving position, in EngravingPositionList order. Each is looked
                // up in the parent station's data by slot number, so the parent must hold every
                // slot this device uses.
                var engravingsData = new List<EngravingData>();
                foreach (var engravingPosition in this.ControlStationDevice.EngravingPositionList)
                {
                    engravingsData.Add(this.controlStationModelView.FaceplateEngravingsData[engravingPosition.PositionInfo.EngravingSlotNumber]);
                }

                return engravingsData;
            }
        }

        /// <summary>
        /// Gets the current engraving on faceplate.
        /// </summary>
        public IDictionary<uint, EngravingData> FaceplateEngravings
        {
            get
            {
                // Re-keys the parent's engravings. The parent is indexed by EngravingSlotNumber,
                // and this dictionary by PositionIndependentEngravingSlotNumber. The indexer
                // assignment means a later position with the same independent number overwrites an
                // earlier one instead of throwing.
                var faceplateEngravings = new Dictionary<uint, EngravingData>();
                foreach (var engravingPosition in this.EngravingPositionModelViewCollection)
                {
                    faceplateEngravings[engravingPosition.PositionIndependentEngravingSlotNumber] = this.controlStationModelView.FaceplateEngravings[engravingPosition.EngravingSlotNumber];
                }

                return faceplateEngravings;
            }
        }

        /// <summary>
        /// Gets the color info object that represents the color of the engraving text on the faceplate.
        /// Color of faceplate engraving text is determined by the color of faceplate and color of faceplate insert (if any).
        /// </summary>
        public ColorInfo FaceplateEngravingTextColor
        {
            // Taken from the parent station, which decides the text color for its whole faceplate.
            get { return ControlStationModelView.FaceplateEngravingTextColor; }
        }
        /// <summary>
        /// Gets the mv of controlstation this CSD belongs to
        /// </summary>
        public ControlStationModelView ControlStationModelView
        {
            get { return controlStationModelView; }
            private set
            {
                ControlStationModelView newValue = value;
                // Null assignments are ignored, so the field keeps its previous parent.
                if (newValue != null)
                {
                    this.controlStationModelView = newValue;
                }
            }
        }

        /// <summary>
        /// Gets the color of ControlStationDevice.
        /// </summary>
        public ColorInfo DeviceColor
        {
            get { return this.ControlStationDevice.DeviceColor; }
        }

        /// <summary>
        /// Gets the count of shades assigned
        /// </summary>
        public int ShadeGroupCount
        {
            // The parent must be a ControlStationModelView; with any other parent the as cast
            // gives null.
            get { return (this.ParentModelView as ControlStationModelView).ShadeGroupCount; }
        }

        /// <summary>
        /// Gets/sets the color of the button and insert components of the device. Returns user confiured color only if supported by the device, else returns "NotManaged"
        /// </summary>
        public ColorInfo ButtonColor
        {
            get { return this.ControlStationDevice.ButtonColor; }

            // Assigns with no equality check or notification. The parent station re-notifies
            // ButtonColor when it reports a ColorInfo change.
            set { this.ControlStationDevice.ButtonColor = value; }
        }

        /// <summary>
        /// Gets/sets the color of the ped, also the imini. Returns user confiured color only if supported by the device, else returns "NotManaged".
        /// </summary>
        public ColorInfo AdapterColor
        {
            get { return this.ControlStationDevice.AdapterColor; }

            set { this.ControlStationDevice.AdapterColor = value; }
        }

        /// <summary>
        /// Gets the color of the button engraving text of the device.
        /// </summary>
        public ColorInfo ButtonEngravingTextColor
        {
            get
            {
                return this.ControlStationDevice.ButtonEngravingTextColor;
            }
        }


        /// <summary>
        /// Gets the faceplate system (style) of the device.
        /// </summary>
        public FaceplateSystem FaceplateSystem
        {
            get { return this.ControlStationDevice.FaceplateSystem; }
        }

        /// <summary>
        /// Gets the color finish of the device.
        /// </summary>
        public ColorFinish ColorFinish
        {
            get { return this.ControlStationDevice.ColorFinish; }
        }

        /// <summary>
        /// Gets a value indicating whether device is glass Faceplate or not.
        /// </summary>
        public bool IsGlassFaceplate
        {
            get { return this.ControlStationDevice.IsGlassFaceplate; }
        }

        /// <summary>
        /// Gets FamilyCategoryModelInfoList
        /// </summary>
        public List<ModelInfo.ModelInfo> FamilyCategoryModelInfoList
        {
            get
            {
                var list = new List<ModelInfo.ModelInfo>();
                // A null ModelInfo gives an empty list.
                if (this.ModelInfo != null)
                {
                    // Only models of the first family category are copied, so
                    // FamilyCategoryInfoList must have at least one entry.
                    for (int i = 0; i < this.ModelInfo.FamilyCategoryInfoList[0].ModelInfos.Count; i++)
                    {
                        list.Add(this.ModelInfo.FamilyCategoryInfoList[0].ModelInfos[i]);
                    }
                }

                return list;
            }
        }

        private ControlStationDeviceRuntimeDomainObject ControlStationDeviceRuntimeDomainObject
        {
            // Hard cast of RuntimeDomainObject. In this class it is read only by the refresh
            // methods, after they call ActivateRuntime.
            get { return (ControlStationDeviceRuntimeDomainObject)this.RuntimeDomainObject; }
        }

        /// <summary>
        /// Gets the list of ModelView objects for each EngravingPosition for a faceplate.
        /// //not the restricted set
        /// </summary>
        public MV.EngravingPositionModelViewCollection EngravingPositionModelViewCollection
        {
            get
            {
                // Built lazily while a domain object exists; otherwise the result is null.
                // UpdateCSDAfterModelInfoChange clears the field so the next read wraps the new
                // model's positions.
                if (this.engravingPositionModelViewCollection == null && this.ControlStationDevice != null)
                {
                    this.engravingPositionModelViewCollection = new MV.EngravingPositionModelViewCollection(this.ControlStationDevice.ObservableEngravingPositions, this);
                }

                return this.engravingPositionModelViewCollection;
            }
        }

        /// <summary>
        /// Gets or sets the sensor MV.
        /// </summary>
        public SensorBaseModelView SensorModelView
        {
            get { return this.sensorModelView; }
            set
            {
                // Raises its own name only on change. InitializeMyself and
                // UpdateCSDAfterModelInfoChange fill it from the sensor cache, and
                // CanAddToParentList checks it.
                if (value != this.sensorModelView)
                {
                    this.sensorModelView = value;
                    this.OnPropertyChanged("SensorModelView");
                }
            }
        }

        /// <summary>
        /// Gets or sets the speaker MV.
        /// </summary>
        public SpeakerModelView SpeakerModelView
        {
            get { return this.speakerModelView; }
            set
            {
                // Same pattern: the field is replaced and notified only on change, filled from
                // ModelViewCache at init.
                if (value != this.speakerModelView)
                {
                    this.speakerModelView = value;
                    this.OnPropertyChanged("SpeakerModelView");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Display component MV.
        /// </summary>
        public DisplayComponentModelView DisplayComponentModelView
        {
            get
            {
                return this.displayComponentModelView;
            }

            set
            {
                // Same change-only pattern. Only InitializeMyself assigns it in this class.
                if (value != this.displayComponentModelView)
                {
                    this.displayComponentModelView = value;
                    this.OnPropertyChanged("DisplayComponentModelView");
                }
            }
        }

        /// <summary>
        /// Gets or sets ALD Sensor MV.
        /// </summary>
        public ALDSensorModelView ALDSensorModelView
        {
            get
            {
                return this.aldSensorModelView;
            }

            set
            {
                // Same change-only pattern for the ALD sensor component.
                if (value != this.aldSensorModelView)
                {
                    this.aldSensorModelView = value;
                    this.OnPropertyChanged("ALDSensorModelView");
                }
            }
        }

        /// <summary>
        /// Gets or sets FanSpeedConfiguration ModelView.
        /// </summary>
        public FanSpeedConfigurationModelView FanSpeedConfigurationModelView
        {
            get
            {
                return this.fanSpeedConfigurationModelView;
            }

            set
            {
                if (value != this.fanSpeedConfigurationModelView)
                {
                    this.fanSpeedConfigurationModelView = value;
                    // Raised through RaiseCallerPropertyChangedEvent rather than with a literal
                    // name, as the other setters here use.
                    this.RaiseCallerPropertyChangedEvent();
                }
            }
        }

        /// <summary>
        /// Gets the engraving code type applied to this control station device.
        /// </summary>
        public EngravingCodeType AppliedEngravingCode
        {
            get
            {
                return this.ControlStationDevice.AppliedEngravingCode;
            }
        }

        /// <summary>
        /// Gets the engraving suggestion info object.
        /// </summary>
        public EngravingSuggestionInfo EngravingSuggestionInfo
        {
            get
            {
                return this.ControlStationDevice.EngravingSuggestionInfo;
            }
        }

        public uint NumberOfAssignedSwitchLegControllers
        {
            // Forwarded as is. The domain object does the counting.
            get { return this.ControlStationDevice.NumberOfAssignedSwitchLegControllers; }
        }

        public bool IsArchitraveKeypad
        {
            get
            {
                // Guards against an empty family list before testing only the first family's type.
                // Either of two architrave family types qualifies.
                return this.ModelInfo.FamilyCategoryInfoList.Count > 0 &&
                      ((this.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.RA3ArchitraveKeypad)
                      || (this.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.RA3HWIArchitraveKeypad));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the wireless device is standalone or not.
        /// </summary>
        public bool IsStandaloneWirelessDevice
        {
            get { return this.ControlStationDevice.IsStandaloneWirelessDevice; }
        }

        /// <summary>
        /// Gets a value indicating whether the device is dimmer or switch device or not.
        /// </summary>
        public bool IsDimmerOrSwitch
        {
            get { return this.ControlStationDevice.IsDimmerOrSwitch; }
        }

        public bool IsLargeButtonArchitraveKeypad
        {
            get
            {
                // Same guard. Either of two large-button architrave family types qualifies.
                return this.ModelInfo.FamilyCategoryInfoList.Count > 0 &&
                      ((this.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.RA3LargeButtonArchitraveKeypad)
                      || (this.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.RA3HWILargeButtonArchitraveKeypad));
            }
        }

        public bool IsHWISlimKeypad
        {
            get
            {
                // Same guard. Exactly one family type qualifies.
                return this.ModelInfo.FamilyCategoryInfoList.Count > 0 &&
                      (this.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.RA3HWIArchitraveSlimKeypad);
            }
        }

        /// <summary>
        /// Gets all engraving items on all button groups and faceplate
        /// </summary>
        public IEnumerable<EngravingData> EngravingDataList
        {
            get
            {
                IEnumerable<EngravingData> engravingData = null;

                // The two architrave outline types take their engraving from the faceplate. Every
                // other type uses the per-button KeypadButtonEngravings. Both return the
                // dictionary's Values.
                switch (ControlStationDeviceInfo.ControlStationDeviceType)
                {
                    case ControlStationDeviceType.PalladiomArchitraveOutlineKeypad:
                    case ControlStationDeviceType.PalladiomArchitraveBeadedEdgeKeypad:
                        {
                            engravingData = FaceplateEngravings.Values;
                            break;
                        }
                    default:
                        {
                            engravingData = KeypadButtonEngravings.Values;
                            break;
                        }
                }

                return engravingData;
            }
        }

        /// <summary>
        /// Determines whether the device has any custom programming or engraving (changing to default is also considered as custom programming).
        /// </summary>
        public override bool IsDeviceHasCustomProgrammingOrEngraving
        {
            get
            {
                // Extends the base check: if the base finds nothing custom, a changed default
                // faceplate engraving still counts.
                bool isDeviceHasCustomProgrammingOrEngraving = base.IsDeviceHasCustomProgrammingOrEngraving;
                if (!isDeviceHasCustomProgrammingOrEngraving)
                {
                    isDeviceHasCustomProgrammingOrEngraving = ControlStationDevice.IsFaceplateDefaultEngravingChanged;
                }

                return isDeviceHasCustomProgrammingOrEngraving;
            }
        }
        public bool IsCustomQSKeypad
        {
            get { return this.ControlStationDevice.IsCustomQSKeypad; }
        }

        /// <summary>
        /// Gets a value indicating whether the device is Momentary switch or not.
        /// </summary>
        public bool IsMomentarySwitch
        {
            get { return this.ControlStationDevice.ModelInfo.ControlStationDeviceInfo.IsMomentarySwitch; }
        }

        /// <summary>
        /// Gets a value indicating whether the device is custom control device or not.
        /// </summary>
        public bool IsCustomControl
        {
            get { return this.ControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.CustomLightControl; }
        }

        /// <summary>
        /// Gets a value indicating whether the device is a shade pico device
        /// </summary>
        public bool IsShade4ButtonPico
        {
            get
            {
                return DeviceClassType == DeviceClass.Shade4ButtonPico;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Button engraving is supported or not.
        /// </summary>
        public bool IsButtonEngravingSupported
        {
            get
            {
                return ControlStationDevice.IsEngravingSupported;
            }
        }

        /// <summary>
        /// Checks whether faceplate can be engraved or not
        /// </summary>
        public bool IsFaceplateEngravingSupported
        {
            get
            {
                return this.ControlStationDevice.IsFaceplateEngravingSupported;
            }
        }

        /// <summary>
        /// Checks whether faceplate below button can be engraved or not
        /// </summary>
        public bool IsFaceplateEngravingBelowButtonSupported
        {
            get
            {
                return this.ControlStationDevice.IsFaceplateEngravingBelowButtonSupported;
            }
        }

        /// <summary>
        /// Checks whether button kit engravign order feature is supported or not
        /// </summary>
        /// <remarks>Note: This is a poor approach to resolve TFS there where we cannot determine type of the devices dynamically but we will need to implement property for every device object.</remarks>
        public override bool IsButtonKitEngravingOrderSupported
        {
            get
            {
                // Needs engraving support, and excludes keypads for which ModelInfo.IsHWIKeypad
                // returns true and GrafikT hybrid keypads.
                return this.IsEngravingSupported && !this.ModelInfo.IsHWIKeypad() && !this.IsGrafikTHybridKeypad;
            }
        }

        /// <summary>
        /// Gets the OccVac sensor connection MV of the device.
        /// </summary>
        public OccVacSensorConnectionModelView OccVacSensorConnectionModelView
        {
            get
            {
                if (this.occVacSensorConnectionModelView == null)
                {
                    // The as cast gives null if the first OccVacSensorConnection entry is not an
                    // OccVacSensorConnectionModelView, and a null result is looked up again on the
                    // next read.
                    this.occVacSensorConnectionModelView = this.SensorConnectionModelViewCollection.FirstOrDefault((s) => s.ObjectType == ObjectType.OccupancyVacancySensorConnection) as OccVacSensorConnectionModelView;
                }

                return this.occVacSensorConnectionModelView;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Palladiom's light levels are same or not.
        /// </summary>
        public bool IsPalladiomLightLevelsSame
        {
            get
            {
                // Drives the link flag: IsSetDefaultStatusIntensity is reset from this comparison
                // at init and on status changes.
                return IntensityHelperMethods.AreEqualIntensities(this.PalladiomBackLightLevel, this.StatusOnIntensity);
            }
        }

        /// <summary>
        /// Gets/Sets the device model number.
        /// </summary>
        public string CustomDeviceModelNumber
        {
            get
            {
                // Read from the associated template, so AssociatedTemplate must be non-null. The
                // setter instead writes through SetProperty by name.
                return ControlStationDevice.AssociatedTemplate.GetProperty<string>(Parameter.ModelNumber);
            }

            set
            {
                // All three notifications fire on every assignment, because the number,
                // description and composed model number shown may all change.
                this.ControlStationDevice.SetProperty("CustomDeviceModelNumber", value);
                this.OnPropertyChanged("CustomDeviceModelNumber");
                this.OnPropertyChanged("CustomDeviceDescription");
                this.OnPropertyChanged("BelridorModelNumber");
            }
        }

        /// <summary>
        /// Gets/sets CustomDeviceDescription.
        /// </summary>
        public string CustomDeviceDescription
        {
            get
            {
                return ControlStationDevice.AssociatedTemplate.GetProperty<string>(Parameter.Description);
            }

            set
            {
                // Raises both the custom description and the general Description, even when the
                // value is unchanged.
                this.ControlStationDevice.SetProperty("CustomDeviceDescription", value);
                this.OnPropertyChanged("CustomDeviceDescription");
                this.OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Gets SensorModelViewCollection's OccupancySensorMV.  This property is to make available this item for binding.
        /// </summary>
        public OccupancySensorModelView OccupancySensor
        {
            get
            {
                // First sensor view-model that is an OccupancySensorModelView, or null if there is
                // none.
                return this.SensorModelViewCollection.FirstOrDefault(sensor => (sensor is OccupancySensorModelView)) as OccupancySensorModelView;
            }
        }

        /// <summary>
        /// Gets or sets the personalization id for control station device.
        /// </summary>
        public Guid? PersonalizationId
        {
            get
            {
                return ControlStationDevice.PersonalizationId;
            }

            set
            {
                // Compares the string forms case-insensitively. string.Compare orders null before
                // any string, so null against a value counts as a change and null against null
                // does not.
                if (string.Compare(this.ControlStationDevice.PersonalizationId?.ToString(), value?.ToString(), true) != 0)
                {
                    this.ControlStationDevice.PersonalizationId = value;
                    this.OnPropertyChanged("PersonalizationId");
                }
            }
        }

        public bool IsSunnataLoadControllerWithNoProgramming
        {
            get { return this.ControlStationDevice.IsSunnataLoadControllerWithNoProgramming(); }
        }

        /// <summary>
        /// Gets and sets backlight configurations.
        /// </summary>
        public IReadOnlyList<BacklightConfiguration> BacklightConfigurations
        {
            get
            {
                return this.ControlStationDevice.BacklightConfigurations;
            }

            set
            {
                // Forwarded without a check or notification.
                this.ControlStationDevice.BacklightConfigurations = value;
            }
        }

        /// <summary>
        /// To check narrow faceplate model
        /// </summary>
        public bool IsNarrowFaceplateModel
        {
            get { return this.ModelInfo.IsNarrowFaceplateModel; }
        }

        #region Private Methods

        /// <summary>
        /// Updates Engravingorder
        /// </summary>
        void engravingButtonKitHelper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOrderedForEngraving")
            {
                // The device flag is recomputed from scratch on every helper change. Reading
                // AllEngravableButtonKitCollection here also re-sorts and replaces the cached
                // collection.
                bool isControlStationOrderedForEngraving = false;
                foreach (EngravingButtonKitHelper engravableButtonKitHelper in this.AllEngravableButtonKitCollection)
                {
                    // One valid, ordered helper is enough for true. Invalid helpers are ignored
                    // even when they are checked.
                    if (engravableButtonKitHelper.IsValid && engravableButtonKitHelper.IsOrderedForEngraving)
                    {
                        isControlStationOrderedForEngraving = true;
                        break;
                    }
                }

                this.IsDeviceOrderedForEngraving = isControlStationOrderedForEngraving;

                // Fix for Bug id 24763 & 24774 "Engraving column is not updating on when uncheking"
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    // For the product types checked by IsQuantumResiOrRadioRa3, every area from
                    // the station's parent upward recalculates its all-ordered flag, and the walk
                    // stops once the next area is the root. The cast chain needs a
                    // ControlStationModelView parent whose own parent is an AreaModelView.
                    AreaModelView areaModelView = (this.ParentModelView as ControlStationModelView).ParentModelView as AreaModelView;

                    do
                    {
                        areaModelView.RecalculateAreAllDevicesOrderedForEngraving();
                        areaModelView = areaModelView.ParentAreaModelView;
                    }
                    while (!areaModelView.IsRoot);
                }
            }
        }

        /// <summary>
        /// Gets the Programming lost type.
        /// </summary>
        /// <param name="id">The boxed association id for the device.</param>
        /// <returns>The programming lost type.</returns>
        public override ProgrammingLostType IsProgrammingLost(uint id)
        {
            // For scaling dimmers and fan speed controllers, since any load can be assigned to the device, there is no reason for programming lost.
            if (this.IsDimmer || this.IsFanSpeedController)
            {
                // A load of any kind can be assigned to these devices. Every other device defers
                // to the base rule.
                return ProgrammingLostType.None;
            }

            return base.IsProgrammingLost(id);
        }

        /// <summary>
        /// Listen for events from our ControlStationModelView
        /// </summary>
        protected void ControlStationModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When the parent reports IsControlStationOrderedChecked, its order state is pushed
            // down to every valid helper through UpdateEngravingorder.
            if (e.PropertyName == "IsControlStationOrderedChecked")
            {
                // We change this functionality for Quantum Resi and Radio RA3 to update the engraving order
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && this.IsEngravingSupported)
                {
                    // On product types where IsQuantumResiOrRadioRa3 is true, any
                    // engraving-capable device follows the station.
                    UpdateEngravingorder();
                }
                else if (this.IsEngravingSupported && this.DeviceClassType != DeviceClass.Shade4ButtonAnd2ButtonPico
                        && this.ModelInfo.IsShadeTableTopSupportEngraving)
                {
                    // Elsewhere the device must also not be of the Shade4ButtonAnd2ButtonPico
                    // class, and its model must support shade table-top engraving.
                    UpdateEngravingorder();
                }
            }

            // A parent color change re-notifies ButtonColor, whose value is read through the
            // domain object.
            if (e.PropertyName == "ColorInfo")
            {
                //to fix: 9367
                this.OnPropertyChanged("ButtonColor");
            }

            // A change in the parent's device list can change which end caps show, so both
            // visibility properties are re-raised and the sensor's display name is refreshed.
            if (e.PropertyName == "DeviceModelViewCollection")
            {
                this.OnPropertyChanged("RightEndCapVisibility");
                this.OnPropertyChanged("LeftEndCapVisibility");

                if (this.SensorModelView != null)
                {
                    this.SensorModelView.OnPropertyChanged("DisplayName");
                }
            }
            else if (e.PropertyName == "ShadeGroupCount")
            {
                // Relays the parent's count so bindings on this view-model update.
                this.OnPropertyChanged("ShadeGroupCount");
            }
        }

        /// <summary>
        /// Listens for events from our control station device.
        /// </summary>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first. The cases below add counters and notifications specific
            // to control station devices.
            base.DomainObject_PropertyChanged(sender, e);

            DomainDeviceBase domainDeviceBase = sender as DomainDeviceBase;

            switch (e.PropertyName)
            {
                case "HasIntegrationId":
                    {
                        // Update integrationId device count on property change.
                        if (domainDeviceBase != null)
                        {
                            // HasIntegrationId is read after the change, so gaining an id adds 1
                            // and losing it subtracts 1 from the area's count. InitializeMyself
                            // supplies the initial +1.
                            AreaModelView.UpdateIntegrationIDDeviceCount(this.HasIntegrationId ? 1 : -1, this);
                        }

                        break;
                    }

                case "AppliedEngravingCode":
                    {
                        // Update the applied engraving code.
                        this.OnPropertyChanged("AppliedEngravingCode");
                        // Relayed because AppliedEngravingCode is read straight from the domain
                        // object.
                        break;
                    }

                case "StatusOnIntensity":
                    {
                        //Update IsSetDefaultStatusIntensity property.
                        this.isSetDefaultStatusIntensity = this.IsPalladiomLightLevelsSame;
                        // Resyncs the link field directly. This skips both the notification and
                        // the setter's side effect of rewriting StatusOnIntensity.
                        break;
                    }

                // After a model change, power packs make the parent update its accessors. PICO
                // devices re-raise IsEngravingSupported on every keypad button, because the new
                // model info changes that answer.
                case "ModelInfo":
                    {
                        //If device is power pack, then update its parents accessors
                        if (this.ControlStationDeviceInfo.IsPowerPack)
                        {
                            (this.ParentModelView as ControlStationModelView).UpdateAccessors();
                        }

                        // In case of PICO, ModelInfo is added on-demand so update IsEngravingSupported property.
                        if (this.IsPICO)
                        {
                            // IsEngravingSupported of button model will change.
                            foreach (KeypadButtonModelView keypadButtonModelView in this.KeypadButtonModelViewCollection)
                            {
                                keypadButtonModelView.OnPropertyChanged("IsEngravingSupported");
                            }
                        }

                        break;
                    }

                case "PersonalizationId":
                    {
                        // Relayed so bindings on this view-model see personalization changes made
                        // on the domain side.
                        this.OnPropertyChanged("PersonalizationId");
                        break;
                    }

                case "IsMasterPalladiomThermostat":
                    {
                        // A change of the master flag matters only when this device controls the
                        // area's only zone. Then the parent recomputes its accessors.
                        ControlStationDevice controlStationDevice = this.Device as ControlStationDevice;
                        if (controlStationDevice != null)
                        {
                            if (controlStationDevice.ControlsTheOnlyZoneOfTheArea())
                            {
                                (this.ParentModelView as ControlStationModelView).UpdateAccessors();
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Does rules check for CSD
        /// </summary>
        protected override bool CanAddToParentList()
        {
            // Only devices without a sensor view-model may be added to the parent's list.
            return this.SensorModelView == null;
        }

        public void RefreshDeviceForEngravingView()
        {
            // The station is found through the ancestor chain rather than the cached field. It
            // first recomputes whether it shows in the engraving view and which child devices are
            // engravable.
            ControlStationModelView controlStationModelView = this.GetAncestorObject(ObjectType.ControlStation) as ControlStationModelView;

            // Update the flag visible to engraving view
            controlStationModelView.UpdateIsControlStationShownInEngravingView();

            // Update the engravable child devices inside the control stations
            controlStationModelView.RefreshEngravableChildDevice();

            this.AreaModelView.UpdateEngravingView();
            // After the area refreshes its engraving view, the local button kit cache is dropped
            // so the next read rebuilds it. The station then reloads its collection from this
            // device.
            allEngravableButtonKitCollection = null;
            OnPropertyChanged("AllEngravableButtonKitCollection");
            OnPropertyChanged("IsButtonKitEngravingOrderSupported");
            OnPropertyChanged("IsEngravingSupported");
            controlStationModelView.ReloadAllEngravableButtonKitCollection(this);
        }

        /// <summary>
        /// Notify IsPartitionSensorAssigned property change to refresh Customization UI column.
        /// </summary>
        internal void RaiseIsPartitionSensorAssigned()
        {
            this.RaisePropertyChangedEvent("IsPartitionSensorAssigned");
        }

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // Base initialization runs before anything here reads the device.
            base.InitializeMyself(domainObject);
            if (this.ControlStationDevice.EngravingStyle != null)
            {
                this.EngravingStyleModelView = ModelViewCache.GetModelView<EngravingStyleModelView>(this.ControlStationDevice.EngravingStyle);
            }

            if (this.ControlStationDeviceInfo != null
                && this.ControlStationDeviceInfo.ControlStationDeviceType.IsNonPhysicalKeypad())
            {
                // Non-physical keypads get their button engraving data built up front.
                this.UpdateKeypadButtonEngravingData();
            }

            if (this.ControlStationDevice.Sensor != null)
            {
                // The sensor comes from the sensor-specific cache helper. The other components
                // come from ModelViewCache by type.
                this.SensorModelView = MV.SensorModelView.GetSensorModelViewFromCache(this.ControlStationDevice.Sensor);
            }

            if (this.ControlStationDevice.Speaker != null)
            {
                this.SpeakerModelView = ModelViewCache.GetModelView<SpeakerModelView>(this.ControlStationDevice.Speaker);
            }

            if (this.ControlStationDevice.DisplayComponent != null)
            {
                this.DisplayComponentModelView = ModelViewCache.GetModelView<DisplayComponentModelView>(this.ControlStationDevice.DisplayComponent);
            }

            if (this.ControlStationDevice.ALDSensor != null)
            {
                this.ALDSensorModelView = ModelViewCache.GetModelView<ALDSensorModelView>(this.ControlStationDevice.ALDSensor);
            }

            if (this.ControlStationDevice.FanSpeedConfiguration != null)
            {
                this.FanSpeedConfigurationModelView = ModelViewCache.GetModelView<FanSpeedConfigurationModelView>(this.ControlStationDevice.FanSpeedConfiguration);
            }

            // Set up the parent ModelView
            if (this.Device != null)
            {
                // This subscription handles ModelInfo and BelridorParent changes in
                // ControlStationDevice_PropertyChanged.
                this.Device.PropertyChanged += new PropertyChangedEventHandler(this.ControlStationDevice_PropertyChanged);
            }

            // The parent must be a ControlStationModelView. The subscription below dereferences
            // the field with no null check.
            this.ControlStationModelView = this.ParentModelView as ControlStationModelView;

            // What we are actually after here is the CSMV not the CSDMV.
            this.ControlStationModelView.PropertyChanged += new PropertyChangedEventHandler(this.ControlStationModelView_PropertyChanged);

            if (this.HasIntegrationId && this.AreaModelView != null)
            {
                // Counts this device once in the area's integration-id total.
                // DomainObject_PropertyChanged adjusts the count later.
                this.AreaModelView.UpdateIntegrationIDDeviceCount(1, this);
            }

            // The link starts on when the backlight and status intensities already match.
            this.isSetDefaultStatusIntensity = this.IsPalladiomLightLevelsSame;

            if (this.SensorModelView != null
                && this.SensorModelView.SensorEventHandlerModelView != null
                && this.SensorModelView.SensorEventHandlerModelView.HasIntegrationId
                && this.AreaModelView != null)
            {
                // Thermostat-mode integration ids are counted under the sensor event handler's id,
                // when that handler has an integration id.
                this.AreaModelView.UpdateIntegrationIDThermostatModeCount(1, this.SensorModelView.SensorEventHandlerModelView.Id);
            }

            SetUpZoneControlUICollectionChanged();
        }

        public override String ToString()
        {
            return "ControlStationDeviceMV: " + Name;
        }

        private void UpdateCustomButtonKitNumber(bool reset)
        {
            // Fills the number from the button kit's base model number when it is empty, or always
            // when reset is true. With reset true, ButtonKitInfo is read with no guard, so it must
            // be non-null.
            if ((this.ControlStationDeviceInfo.ButtonKitInfo != null && string.IsNullOrEmpty(this.CustomButtonKitModelNumber))
                || reset)
            {
                this.CustomButtonKitModelNumber = this.ControlStationDeviceInfo.ButtonKitInfo.ModelInfo.BelridorModelNumberBase;
            }
        }

        /// <summary>
        /// Listens for events from our Device (csdomainObject if parent was changed).
        /// </summary>
        private void ControlStationDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A model change makes the parent rebuild its button group collection and re-raise its
            // GrafikT dimmer warning flag.
            if (e.PropertyName == "ModelInfo")
            {
                // ControlstationDevice frame no longer updated because the ControlStationMV kits collection is redundant and directly updated by all its CSDMVs themselves.
                (this.ParentModelView as ControlStationModelView).UpdateAllButtonGroupCollection();
                (this.ParentModelView as ControlStationModelView).OnPropertyChanged("IsWarningMessageRequiredForGrafikTDimmer");
            }
            else if (e.PropertyName == "BelridorParent")
            {
                // CHANGED for ProjectWareManager.SetParentModelViews (called on redundancy switch) no longer fires ParentModelView to be reassigned.
                // those static calls to Assets that implicitly forced this to fire for XML deserialize are not called when the new parent is constructed (which it seems innocuous).
                // Note that our ControlStationMV has been cached per ControlStation (see ControlStationModelView).
                this.ControlStationModelView.PropertyChanged -= new PropertyChangedEventHandler(this.ControlStationModelView_PropertyChanged);
                // On reparenting, the handler is removed from the old parent before the field is
                // replaced, then attached to the new one. Removing with a freshly built delegate
                // works because delegate equality compares target and method.
                this.ControlStationModelView = this.ParentModelView as ControlStationModelView;
                this.ControlStationModelView.PropertyChanged += new PropertyChangedEventHandler(this.ControlStationModelView_PropertyChanged);
            }
        }

        /// <summary>
        /// Gets the full path of the device.
        /// </summary>
        /// <returns>The full path.</returns>
        public override string GetFullPath()
        {
            // Device path prefix followed by DeviceName, which carries the station, box and zone
            // details.
            return this.Device.DisplayPathWithoutDeviceName + this.DeviceName;
        }

        /// <summary>
        /// Gets the Device name.
        /// </summary>
        /// <returns>The Device name.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public override string DeviceName
        {
            get
            {
                // get the parent CS MV name with box number
                string deviceName = this.ControlStationModelView.NameWithBoxNumber;
                // Starts from the station name with box number. Non-thermostat devices append the
                // path separator and their own name.
                if (!ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThermostat())
                {
                    deviceName += PathProvider.Separator + this.Name;
                }

                // A zone suffix is added only when exactly one item is assigned and that item is a
                // Zone.
                if (this.AssignedZones.Count == 1 && this.AssignedZones[0].ObjectType == ObjectType.Zone)
                {
                    ZoneModelView zmv = this.AssignedZones[0];
                    // The suffix starts with a space and interleaves three localized strings with
                    // the zone name and zone number, in that order.
                    deviceName = deviceName + string.Format(
                        " {0}{1}{2}{3}{4}",
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TELNERIA_GenericWord_OnLower),
                        zmv.Name,
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TELNERIA_GenericWord_ZoneSingular),
                        zmv.ZoneNumber,
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TELNERIA_GenericWord_AssignedToPoundSignSingular));
                }

                return deviceName;
            }
        }

        /// <summary>
        /// Gets the display name for grafik eye.
        /// </summary>
        /// <returns>The display name for grafik eye.</returns>
        public string DisplayNameForGrafikEye
        {
            get
            {
                // Joins the area name, the device group name and this object's name with ' > '
                // separators.
                return string.Format("{0} > {1} > {2}", this.AreaModelView.AssignableObjectName, this.DeviceGroupModelView.Name, this.AssignableObjectName);
            }
        }

        /// <summary>
        /// Switch the Thermostat to 'Master Thermostat'
        /// </summary>
        public void SwitchThermostatToMaster()
        {
            // Passes null as the argument, while the companion switch passes a zone.
            this.ControlStationDevice.SwitchToMasterThermostat(null);
        }

        /// <summary>
        /// Switch the thermostat to 'Companion Thermostat' of the given zone.
        /// </summary>
        /// <param name="zone">Zone to which CSD_Stat is being switched to</param>
        public void SwitchThermostatToCompanion(ZoneModelView zone)
        {
            // Unwraps the zone view-model to its domain Zone, so zone must be non-null.
            this.ControlStationDevice.SwitchToCompanionThermostat(zone.Zone);
        }

        /// <summary>
        /// Paste engraving for keypad button.
        /// </summary>
        /// <param name="sourceCSDModelView">Source ControlStation MV.</param>
        public void PasteEngraving(ControlStationDeviceModelView sourceCSDModelView)
        {
            // Works on domain devices. CanPasteEngraving lets callers check the same source first.
            this.ControlStationDevice.PasteEngraving(sourceCSDModelView.ControlStationDevice);
        }

        /// <summary>
        /// Determines wheather pasting of engraving is supported or not.
        /// </summary>
        /// <param name="sourceCSDModelView">Source CS Model View.</param>
        /// <returns>True if supported otherwise false.</returns>
        public bool CanPasteEngraving(ControlStationDeviceModelView sourceCSDModelView)
        {
            return this.ControlStationDevice.CanPasteEngraving(sourceCSDModelView.ControlStationDevice);
        }

        /// <summary>
        /// Refreshes device state
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        public void RefreshDeviceState(CancellationToken cancellationToken = default)
        {
            // ActivateRuntime is called before the runtime object is read, because the property
            // below casts RuntimeDomainObject.
            this.ActivateRuntime();
            this.ControlStationDeviceRuntimeDomainObject.RefreshDeviceState(cancellationToken);
        }

        public void RefreshDeviceFirmwareStatus(CancellationToken cancellationToken)
        {
            // Same order as RefreshDeviceState: activate first, then delegate with the caller's
            // cancellation token.
            this.ActivateRuntime();
            ControlStationDeviceRuntimeDomainObject.RefreshDeviceFirmwareStatus(cancellationToken);
        }

        /// <summary>
        /// UpdatedZoneControlUIPlaceholderCollection.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void SetUpZoneControlUICollectionChanged()
        {
            this.ZoneControlUIModelViewCollection.CollectionChanged -= this.ZoneControlUIModelViewCollection_CollectionChanged;
            this.ZoneControlUIModelViewCollection.CollectionChanged += this.ZoneControlUIModelViewCollection_CollectionChanged;
        }

        private void ZoneControlUIModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove rebuild the station's placeholder collections. Replace, Move and
            // Reset are ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    (this.ParentModelView as ControlStationModelView).UpdateAllDevicesZoneControlUIPlaceHolderCollection();
                    break;
            }
        }

        /// <summary>
        /// This method gets the BacklightComponentModelView for the specified backlightComponentType
        /// </summary>
        /// <param name="backlightComponentType">BacklightComponentType for UI of Palladiom Thermostat</param>
        /// <returns> BacklightComponentModelView for the specified backlight type (eg: DisplayBacklight or NightLight) </returns>
        private BacklightComponentModelView GetBacklightComponentModelView(BacklightComponentType backlightComponentType)
        {
            BacklightComponentModelView backlightComponentModelView = null;
            if (this.IsPalladiomThermostat)
            {
                // Takes the first LED that has a component of the requested type, then that LED's
                // first component. First throws InvalidOperationException when no LED matches, so
                // a thermostat needs a matching LED for each type requested. Other devices get
                // null.
                backlightComponentModelView = this.LedModelViewCollection.Where(l => l.BacklightComponentModelViewCollection.Count > 0 && l.BacklightComponentType == backlightComponentType).First().BacklightComponentModelViewCollection.FirstOrDefault();
            }

            return backlightComponentModelView;
        }

        private void UpdateEngravingorder()
        {
            // Copies the station's order decision to every valid helper. Value throws
            // InvalidOperationException if IsControlStationOrderedForEngraving is null.
            ControlStationModelView controlStationModelViewObj = this.GetAncestorObject(ObjectType.ControlStation) as ControlStationModelView;
            foreach (EngravingButtonKitHelper engravableButtonKitHelper in this.AllEngravableButtonKitCollection)
            {
                if (engravableButtonKitHelper.IsValid)
                {
                    engravableButtonKitHelper.IsOrderedForEngraving = controlStationModelViewObj.IsControlStationOrderedForEngraving.Value;
                }
            }
        }

        /// <summary>
        /// Checks for Validation errors
        /// </summary>
        /// <returns></returns>
        private bool CanDrop(object draggedControlStationDeviceMV)
        {
            // Only another ControlStationDeviceModelView that passes CheckDraggedItemIsDropable
            // can be dropped.
            return (draggedControlStationDeviceMV is ControlStationDeviceModelView
                    && CheckDraggedItemIsDropable(draggedControlStationDeviceMV as DeviceModelViewBase, this));
        }

        /// <summary>
        /// Returns false if the dragged item is a non-control station or non-gangable device or not in a gang and the target is in a gang
        /// Returns false if faceplate styles dont match
        /// Returns false for a three-gang control station (we cannot add any ControlStation inside it)
        /// Returns false if the user is attempting to gang a 2-channel Flourescent (or similar) with any other kind of device
        /// Belridor bug 13576: Dimmer is ganged up with Pico.
        /// </summary>
        private static bool CheckDraggedItemIsDropable(DeviceModelViewBase draggedControlStationDeviceMV, DeviceModelViewBase targetControlStationDeviceMV)
        {
            bool canDrop = false;
            ControlStationModelView draggedControlStationModelView = draggedControlStationDeviceMV.ParentModelView as ControlStationModelView;
            ControlStationModelView targetControlStationModelView = targetControlStationDeviceMV.ParentModelView as ControlStationModelView;

            // Devices under the same station always pass. This also holds when both parents are
            // null, since null equals null.
            if (draggedControlStationModelView == targetControlStationModelView)
            {
                canDrop = true;
            }
            else if (draggedControlStationDeviceMV.IsGangable && targetControlStationDeviceMV.IsGangable)
            {
                // FWD IFR0035320 - IN.AST.QSE.ESP.GF 7.0:The empty space is not coming in faceplate in all build properties, LCPG over print proofs, during operational mode
                if (targetControlStationModelView.FaceplateSystemInfo != null && draggedControlStationModelView.FaceplateSystemInfo != null)
                {
                    // Across stations both devices must be gangable, and with faceplate info on
                    // both sides the faceplate systems must match. Even then a target with BoxSize
                    // 6 rejects. For example, matching systems with target BoxSize 3 give true.
                    if (draggedControlStationModelView.FaceplateSystemInfo.FaceplateSystem == targetControlStationModelView.FaceplateSystemInfo.FaceplateSystem)
                    {
                        if (targetControlStationModelView.BoxSize == 6)
                        {
                            canDrop = false;
                        }
                        else
                        {
                            canDrop = true;
                        }
                    }
                    else
                    {
                        canDrop = false;
                    }
                }
                else if (targetControlStationDeviceMV.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.RemoteControlKeypad &&
                    draggedControlStationDeviceMV.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.RemoteControlKeypad)
                {
                    // When either side lacks faceplate info, both must belong to the
                    // RemoteControlKeypad family, and the same BoxSize 6 rule applies.
                    if (targetControlStationModelView.BoxSize == 6)
                    {
                        canDrop = false;
                    }
                    else
                    {
                        canDrop = true;
                    }
                }
                else
                {
                    canDrop = false;
                }
            }
            else
            {
                canDrop = false;
            }

            return canDrop;
        }

        /// <summary>
        /// Gets a map of engraving button kit index and boolean that denotes whether it is ordered for engraving.
        /// </summary>
        /// <returns>A dictionary containing key and values; Key denotes index of button kit and value denotes a boolean.</returns>
        private Dictionary<int, bool> CreateDictionaryOfButtonKitOrderedEngraving()
        {
            // Snapshots IsOrderedForEngraving for every child button group, whatever its logical
            // type, keyed by Index. Add throws ArgumentException on a duplicate Index.
            var buttonGroupOrderedForEngravingDic = new Dictionary<int, bool>();
            foreach (ButtonGroupModelView buttonGroup in this.ChildButtonGroupModelViewCollection)
            {
                buttonGroupOrderedForEngravingDic.Add(buttonGroup.Index, buttonGroup.IsOrderedForEngraving);
            }

            return buttonGroupOrderedForEngravingDic;
        }

        #endregion

        internal void RemoveBackBoxOption()
        {
            this.ControlStationDevice.RemoveBackBoxOption();
        }

        /// <summary>
        /// Change the face plate style.
        /// </summary>
        /// <param name="faceplateStyle">faceplate style.</param>
        /// <returns>The old model info.</returns>
        internal ModelInfo.ModelInfo ChangeFaceplateStyle(FaceplateSystem faceplateStyle)
        {
            // The counterpart model is used whatever style is requested; faceplateStyle is only
            // compared against the current one. If there is no control station info, the current
            // style already matches, or there is no counterpart, nothing changes.
            var oldModelInfo = this.ModelInfo;
            // The face plate style may be same as current, return the current model info.
            if ((this.ModelInfo.ControlStationDeviceInfo != null)
                && (this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo != null)
                && (this.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem != faceplateStyle)
                && (this.ModelInfo.ControlStationDeviceInfo.FaceplateStyleCounterPartInfo != null))
            {
                // Booster model and chain count are captured per output, in OutputNumber order,
                // before the swap. They are reapplied by position to the re-read collection, so
                // the new model needs at least as many controllers.
                var switchLegControllerModelViews = this.SwitchLegControllerModelViewCollection.OrderBy(p => p.OutputNumber).ToList();
                var controllerCount = switchLegControllerModelViews.Count;
                if (controllerCount > 0)
                {
                    var boosterModelInfos = new List<ModelInfo.ModelInfo>(controllerCount);
                    var boosterChainCounts = new List<int>(controllerCount);
                    for (var i = 0; i < controllerCount; i++)
                    {
                        var switchLegControllerModelView = switchLegControllerModelViews[i];
                        boosterModelInfos.Add(switchLegControllerModelView.PowerBoosterModelInfo);
                        boosterChainCounts.Add(switchLegControllerModelView.PowerBoosterChainCount);
                    }

                    this.ChangeModelInfo(this.ModelInfo.ControlStationDeviceInfo.FaceplateStyleCounterPartInfo);
                    switchLegControllerModelViews = this.SwitchLegControllerModelViewCollection.OrderBy(p => p.OutputNumber).ToList();
                    for (var i = 0; i < controllerCount; i++)
                    {
                        var boosterModelInfo = boosterModelInfos[i];
                        var boosterChainCount = boosterChainCounts[i];
                        if (boosterModelInfo != null)
                        {
                            // Outputs that had no booster are left alone. For example, outputs 1
                            // and 2 with boosters A and null: after the swap, only output 1 gets A
                            // again.
                            switchLegControllerModelViews[i].SwitchLegController.UpdateAssociatedPowerBoosterChain(boosterModelInfo, boosterChainCount);
                        }
                    }
                }
                else
                {
                    this.ChangeModelInfo(this.ModelInfo.ControlStationDeviceInfo.FaceplateStyleCounterPartInfo);
                }
            }

            // Returns the model from before the call, even when nothing changed.
            return oldModelInfo;
        }

        /// <summary>
        /// Gets the ButtonKit number to be shown to user in palladiom keypad
        /// </summary>
        /// <returns>ButtonKit number</returns>
        public string GetButtonKitNumber()
        {
            return ControlStationDevice.GetButtonKitNumber();
        }

        /// <summary>
        /// Resets Control station device's IsTransferred State.
        /// </summary>
        public void ResetTransferState()
        {
            // Sets CanTranfer back to null, its unset state.
            ControlStationDevice.CanTranfer = null;
        }

        /// <summary>
        /// This method is Used to check whether given sensor type can be assigned to control station device.
        /// </summary>
        /// <param name="sensorType">Sensor type.</param>
        /// <returns>True if @sensorType can be assigned to control station device.</returns>
        public bool CanAssignSensor(SensorTypes sensorType)
        {
            return this.ControlStationDevice.CanAssignSensor(sensorType);
        }

        internal void ChangeModelToCompatibleVoltage(VoltageTypes voltage)
        {
            // Walks the compatible models in the order returned and switches to the first with
            // control station info that lists the voltage. If none matches, the model is
            // unchanged.
            foreach (ModelInfo.ModelInfo modelInfo in ProjectModelView.GetInstance.GetCompatibleModelInfosBasedOnLocationAndProduct(this.ModelInfo))
            {
                if (modelInfo.ControlStationDeviceInfo != null)
                {
                    if (modelInfo.VoltageTypeList.Any(voltagetype => voltagetype == voltage))
                    {
                        // to check whether the modelnumber has correct voltage
                        this.ChangeModelInfo(modelInfo);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// This method is used to change to corresponding model number if current RemoteMaestro model number does not exist in constraint tables.
        /// Eg: "LRMJK2-5F-TL" model not exist in constraint tables and will be auto corrected to "LRMJK2-5F-WH" which exist in constraint tables and vice versa.
        /// </summary>
        /// <param name="errorCodeEnum">Business rule's error code.</param>
        /// <returns>true if model is auto changed, otherwise false.</returns>
        public bool ChangeRemoteMaestroModelNumber(BusinessRulesErrorCodeEnum errorCodeEnum)
        {
            // Predictive mode off, so a matching model is actually changed.
            return this.ChangeRemoteMaestroModelNumber(errorCodeEnum, false);
        }

        /// <summary>
        /// This method is used to change to corresponding model number if current RemoteMaestro model number does not exist in constraint tables.
        /// Eg: "LRMJK2-5F-TL" model not exist in constraint tables and will be auto corrected to "LRMJK2-5F-WH" which exist in constraint tables and vice versa.
        /// </summary>
        /// <param name="errorCodeEnum">Business rule's error code.</param>
        /// <param name="isInPredictiveMode"> Indicates whether it's performing in predictive mode or not.</param>
        /// <returns>true if model is auto changed, otherwise false.</returns>
        public bool ChangeRemoteMaestroModelNumber(BusinessRulesErrorCodeEnum errorCodeEnum, bool isInPredictiveMode)
        {
            // Only the default branches set this to false. The result therefore says whether the
            // current id has a mapping, even in predictive mode where nothing changes. Any other
            // error code returns true without changing anything.
            bool autoChanged = true;
            if (errorCodeEnum == BusinessRulesErrorCodeEnum.MaestroModelMustBeChangedToRemoteControl)
            {
                // In this direction every listed id swaps with a partner id and the partner swaps
                // back, so the mapping is symmetric.
                switch (this.ModelInfo.Id)
                {
                    #region MaestroToRemoteMaestroModelNumberChange

                    case 2684:
                        //LMAJKWH-7F-XX will be changed to LRMJK2-7F-WH
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(2685);
                        }

                        break;
                    case 2685:
                        //LMAJKTL-7F-XX will be changed to LRMJK2-7F-TL
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(2684);
                        }

                        break;
                    case 2689:
                        //LMAJK2WH-5F-XX will be changed to LRMJRKE-5F-WH
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(2690);
                        }

                        break;
                    case 2690:
                        //LMAJK2TL-5F-XX will be changed to LRMJRKE-5F-TL
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(2689);
                        }

                        break;
                    case 1295:
                        //English- LMAKE-5DLT-ELV-WH will be changed to LMAKE-5DLT-ELV-IV
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1296);
                        }

                        break;
                    case 1296:
                        //English- LMAKE-5DLT-ELV-IV will be changed to LMAKE-5DLT-ELV-WH
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1295);
                        }

                        break;
                    case 2703:
                        //French- LMAKE-5DLT-ELV-WH will be changed to LMAKE-5DLT-ELV-IV
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(2704);
                        }

                        break;
                    case 2704:
                        //French- LMAKE-5DLT-ELV-IV will be changed to LMAKE-5DLT-ELV-WH
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(2703);
                        }

                        break;
                    case 1544:
                        //LMAJKSWH-3F-XX will be changed to LRMJKS-3F-WH
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1548);
                        }

                        break;
                    case 1548:
                        //LMAJKSTL-3F-XX will be changed to LRMJKS-3F-TL
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1544);
                        }

                        break;
                    case 1546:
                        //LMAJKMWH-3F-XX will be changed to LRMJKM-3F-WH
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1551);
                        }

                        break;
                    case 1551:
                        //LMAJKMTL-3F-XX will be changed to LRMJKM-3F-TL
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1546);
                        }

                        break;
                    case 1545:
                        //LMAJKS2WH-5F-XX will be changed to LRMKEJ-3F-WH
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1549);
                        }

                        break;
                    case 1549:
                        //LMAJKS2TL-5F-XX will be changed to LRMKEJ-3F-TL
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1545);
                        }

                        break;
                    case 1547:
                        //LMAJKM2WH-5F-XX will be changed to LRMKEJ-5F-WH
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1550);
                        }

                        break;
                    case 1550:
                        //LMAJKM2TL-5F-XX will be changed to LRMKEJ-5F-TL
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1547);
                        }

                        break;
                    case 5057:
                        //LMAJK2WH-3F-XX will be changed to LKRMRK-3F-WH
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(5059);
                        }

                        break;
                    case 5059:
                        //LMAJK2TL-3F-XX will be changed to LKRMRK-3F-TL
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(5057);
                        }

                        break;
                    case 5116:
                        //LMAJKSJWH-HF-XX will be changed to LRMJSJM-HF-WH
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(5118);
                        }

                        break;
                    case 5118:
                        //LMAJKSJTL-HF-XX will be changed to LRMJSJM-HF-TL
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(5116);
                        }
                        break;

                    #endregion

                    default:
                        autoChanged = false;
                        break;
                }
            }
            else if (errorCodeEnum == BusinessRulesErrorCodeEnum.RemoteControlModelMustBeChangedToMaestro)
            {
                // A different pairing from the other direction: here 1544 goes to 1546, while the
                // switch above sends 1544 to 1548.
                switch (this.ModelInfo.Id)
                {
                    #region RemoteMaestroToMaestroModelNumberChange

                    case 1544:
                        //RMAJKSWH-30F-TL will be changed to RMAJKM-30F-TL
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1546);
                        }

                        break;
                    case 1548:
                        //LRMJKSTL-3F-XX changed to LMAJKM-3F-TL
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1551);
                        }

                        break;
                    case 1546:
                        //LRMJKMWH-3F-XX changed to LMAJKS-3F-WH
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1544);
                        }

                        break;
                    case 1551:
                        //LRMJKMTL-3F-XX changed to LMAJKS-3F-TL
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1548);
                        }

                        break;
                    case 1545:
                        //LRMAKEWH-5F-XX changed to LMAJKS2-5F-WH
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1547);
                        }

                        break;
                    case 1549:
                        //LRMAKETL-5F-XX changed to LMAJKS2-5F-TL
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1550);
                        }

                        break;
                    case 1547:
                        //LRMAKE2WH-5F-XX changed to LMAJKM2-5F-WH
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1545);
                        }

                        break;
                    case 1550:
                        //LRMAKE2TL-5F-XX changed to LMAJKM2-5F-TL
                        if (!isInPredictiveMode)
                        {
                            this.ChangeModelInfo(1549);
                        }

                        break;
                    #endregion

                    default:
                        autoChanged = false;
                        break;
                } //case ends
            }

            return autoChanged;
        }

        /// <summary>
        /// Updates the interface model.
        /// </summary>
        /// <param name="zoneControlUIModelView">zone control UI model view.</param>
        /// <param name="interfaceModel">The interface model info.</param>
        /// <param name="interfaceQty">The interface quantity.</param>
        public void UpdateInterfaceForDevice(ZoneControlUIModelView zoneControlUIModelView, ModelInfo.ModelInfo interfaceModel, int interfaceQty)
        {
            // A null model is passed to both paths: to the ballast path when a zone is assigned,
            // and always to the load path. The load path reads
            // AssignedSwitchLegControllerModelView with no check, so it must be set.
            if (interfaceModel == null)
            {
                if (zoneControlUIModelView.AssignedZone != null)
                {
                    this.UpdateBallastInterfaceForDevice(zoneControlUIModelView.AssignedZone.Zone, interfaceModel);
                }

                this.UpdateLoadInterfaceForDevice(zoneControlUIModelView.AssignedSwitchLegControllerModelView.OutputNumber, zoneControlUIModelView.DeviceModelView.ModelInfo, interfaceModel, interfaceQty);
            }
            else if (interfaceModel.EnclosureDeviceInfo != null && interfaceModel.EnclosureDeviceInfo.InterfaceTypeForEnclosure.IsBallastInterface())
            {
                // A model whose enclosure interface type is a ballast interface updates only the
                // ballast, and only when a zone is assigned.
                if (zoneControlUIModelView.AssignedZone != null)
                {
                    this.UpdateBallastInterfaceForDevice(zoneControlUIModelView.AssignedZone.Zone, interfaceModel);
                }
            }
            else
            {
                // Every other model updates the load interface of the assigned output.
                this.UpdateLoadInterfaceForDevice(zoneControlUIModelView.AssignedSwitchLegControllerModelView.OutputNumber, zoneControlUIModelView.DeviceModelView.ModelInfo, interfaceModel, interfaceQty);
            }
        }

        /// <summary>
        /// Updates ballast interface.
        /// </summary>
        /// <param name="zone">zone to which the ballast device belongs.</param>
        /// <param name="model">The ballast interface model info/</param>
        private void UpdateBallastInterfaceForDevice(ZMV.Zone zone, ModelInfo.ModelInfo model)
        {
            // Each update is followed by rebuilding the station-wide placeholder collection so
            // every device's zone control UI reflects the change.
            this.ControlStationDevice.UpdateBallastInterfaceForDevice(zone, model);
            ((ControlStationModelView)ParentModelView).UpdateAllDevicesZoneControlUIPlaceHolderCollection();
        }

        /// <summary>
        /// Updates load interface.
        /// </summary>
        /// <param name="outputNumber">The output number.</param>
        /// <param name="deviceModelInfo">The device model info.</param>
        /// <param name="loadInterface">The load interface model info.</param>
        /// <param name="loadInterfaceQty">The load interface quantity.</param>
        public void UpdateLoadInterfaceForDevice(uint outputNumber, ModelInfo.ModelInfo deviceModelInfo, ModelInfo.ModelInfo loadInterface, Int32 loadInterfaceQty)
        {
            this.ControlStationDevice.UpdateLoadInterfaceForDevice(outputNumber, deviceModelInfo, loadInterface, loadInterfaceQty);
            ((ControlStationModelView)ParentModelView).UpdateAllDevicesZoneControlUIPlaceHolderCollection();
        }

        /// <summary>
        /// Add new Button
        /// </summary>
        /// <param name="name">button name</param>
        /// <returns>Returns new keypad button model-view.</returns>
        public KeypadButtonModelView AddNewButton(string name)
        {
            // The new domain button is looked up in KeypadButtonModelViewCollection to return its
            // view-model.
            var newKeypadButton = this.ControlStationDevice.AddNewButton(name);
            return this.KeypadButtonModelViewCollection.GetModelView(newKeypadButton);
        }

        /// <summary>
        /// Add new Button
        /// </summary>
        /// <returns>Returns new keypad button model-view.</returns>
        public KeypadButtonModelView AddNewButton()
        {
            var newKeypadButton = this.ControlStationDevice.AddNewButton();

            var newKeypadButtonMV = this.KeypadButtonModelViewCollection.GetModelView(newKeypadButton);

            // Unlike the named overload, non-physical keypads also get engraving data for the new
            // button.
            if (this.ControlStationDeviceInfo != null 
                && this.ControlStationDeviceInfo.ControlStationDeviceType.IsNonPhysicalKeypad())
            {
                this.UpdateKeypadButtonEngravingData(newKeypadButtonMV);
            }

            return newKeypadButtonMV;
        }

        /// <summary>
        /// Update button with customButton type
        /// </summary>
        /// <param name="customKeypadInfo">info of custom keypad type and new button number and removing button componentNumber</param>
        /// <returns>false if update failed.</returns>
        public bool UpdateButtonsForCustomKeypad(CustomKeypadButtonTypeInfo customKeypadInfo)
        {
            bool canUpdate = true;
            try
            {
                // Only the IR-receiver engraving-option rule is absorbed. It raises
                // ErrorOccurredOnCustomKeypadUpdate with a null sender and args, and the method
                // returns false.
                ControlStationDevice.UpdateCustomKeypadButtons(customKeypadInfo.SelectedCustomButtonType, customKeypadInfo.PreviousSelectedCustomButtonType, customKeypadInfo.NewButtonComponentNumbers, customKeypadInfo.RemovingButtonComponentNumbers);
            }
            catch (PreValidationException ex)
            {
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ButtonEngravingOptionMustNotbeSetToDifferentSetforIRReceiverSeeTempColorZone)
                {
                    if (ErrorOccurredOnCustomKeypadUpdate != null)
                    {
                        ErrorOccurredOnCustomKeypadUpdate(null, null);
                    }
                }
                else
                {
                    // Any other PreValidationException propagates. The finally block still runs
                    // first.
                    throw;
                }

                canUpdate = false;
            }
            finally
            {
                // IR-related collections refresh only when the IR receiver type is on either side
                // of the change.
                if (customKeypadInfo.PreviousSelectedCustomButtonType == CustomKeypadButtonType.IRReceiver || customKeypadInfo.SelectedCustomButtonType == CustomKeypadButtonType.IRReceiver)
                {
                    this.RaisePropertyChangedEvent("IRKeypadButtonModelViewCollection");
                    ControlStationModelView.OnPropertyChanged("IsControlStationHavingIRKeypadButton");
                }

                //Refresh collection
                this.UpdateKeypadButtonEngravingData();

                OnPropertyChanged("KeypadButtonEngravings");
                OnPropertyChanged("CanBacklightBrightnessBeChanged");
                this.RaisePropertyChangedEvent("KeypadButtonModelViewCollection");
            }

            return canUpdate;
        }

        /// <summary>
        /// Add new BackBox.
        /// </summary>
        /// <param name="availableOptionalInfo">Available option model info.</param>
        /// <returns>Available option MV.</returns>
        public AvailableOptionModelView AddNewBackBox(ModelInfo.ModelInfo availableOptionalInfo)
        {
            return this.AddNewAvailableOption(availableOptionalInfo);
        }

        public void Paste(ControlStationDeviceModelView target)
        {
            // Pastes this device's domain object into the target's, then refreshes the target's
            // engraving rule line, not this one's.
            this.DomainObject.PasteObjectIn(target.DomainObject);
            target.RefreshEngravingRuleLine();
        }

        /// <summary>
        /// Sets the engraving order style.
        /// </summary>
        /// <param name="engravingOrderStyle">The engraving order style.</param>
        public void SetEngravingOrderStyle(EngravingOrderStyle engravingOrderStyle)
        {
            this.ControlStationDevice.SetEngravingOrderStyle(engravingOrderStyle);

            // Keypads for which IsPalladiomKeypad is true also refresh the standard-engraving flag
            // and the area's pre-engraved and total keypad counts.
            if (IsPalladiomKeypad)
            {
                this.OnPropertyChanged("IsStandardEngravingPalladiomKeypad");
                AreaModelView.RaisePropertyChangedEvent("PreEngravedPalladiomKeypadsCount");
                AreaModelView.RaisePropertyChangedEvent("PalladiomKeypadsCount");
            }
        }

        /// <summary>
        /// This ChangeModelInfo should be called inside this class for Keeping EngravingData in UI in Sync with the BackEnd Engraving made.
        /// News button will be added to the EngravingData UI
        /// </summary>
        public void ChangeModelInfo(ModelInfo.ModelInfo newModelInfo)
        {
            // Opening type, family group and per-group engraving order are captured before the
            // domain swap. UpdateCSDAfterModelInfoChange compares against the old values and
            // restores the order, and FamilyCategoryInfoList must be non-empty.
            OpeningType oldOpeningType = this.ControlStationDeviceInfo.OpeningType;
            FamilyGroupType oldFamilyGroupType = this.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType;
            Dictionary<int, bool> buttonGroupOrderedForEngravingDic = this.CreateDictionaryOfButtonKitOrderedEngraving();

            this.ControlStationDevice.ChangeModelInfo(newModelInfo);
            UpdateCSDAfterModelInfoChange(newModelInfo, oldOpeningType, oldFamilyGroupType, buttonGroupOrderedForEngravingDic);
        }

        /// <summary>
        /// This ChangeModelInfo should be called inside this class for Keeping EngravingData in UI in Sync with the BackEnd Engraving made.
        /// News button will be added to the EngravingData UI
        /// CB 812795
        /// </summary>
        public void ChangeModelInfoWhenChangingParent(ModelInfo.ModelInfo newModelInfo)
        {
            OpeningType oldOpeningType = this.ControlStationDeviceInfo.OpeningType;
            FamilyGroupType oldFamilyGroupType = this.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType;
            Dictionary<int, bool> buttonGroupOrderedForEngravingDic = this.CreateDictionaryOfButtonKitOrderedEngraving();

            // Same as ChangeModelInfo, except the domain call gets true as its second argument.
            this.ControlStationDevice.ChangeModelInfo(newModelInfo, true);
            UpdateCSDAfterModelInfoChange(newModelInfo, oldOpeningType, oldFamilyGroupType, buttonGroupOrderedForEngravingDic);
        }

        /// <summary>
        /// Updates the CSD object with new Model Info.
        /// </summary>
        /// <param name="newModelInfo">new modelinfo of CSD</param>
        /// <param name="oldOpeningType">oldOpeningType</param>
        /// <param name="oldFamilyGroupType">oldFamilyGroupType</param>
        /// <param name="buttonGroupOrderedForEngravingDic">List of buttonGourp and its engraving status</param>
        public void UpdateCSDAfterModelInfoChange(ModelInfo.ModelInfo newModelInfo, OpeningType oldOpeningType, FamilyGroupType oldFamilyGroupType, Dictionary<int, bool> buttonGroupOrderedForEngravingDic)
        {
            ControlStationModelView csmv = (ControlStationModelView)ParentModelView;
            // Placeholders are rebuilt for every device of the station before the family
            // comparison below.
            csmv.UpdateAllDevicesZoneControlUIPlaceHolderCollection();
            // No auto updation of IsCSMV with firmware when load interface of dimmer changes. Auto updation should happen only if CS modelinfo changes.
            if (this.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType != oldFamilyGroupType)
            {
                csmv.UpdateAccessors();
            }

            csmv.UpdateAllDevicesSensorConnectionModelViewCollection();

            // Multi-kit devices get a fresh helper collection, rebuilt with the captured order;
            // the station then reloads from it. Button groups new to this model keep their own
            // order state.
            if (this.ControlStationDeviceInfo.ControlStationDeviceType.IsMultipleButtonKitSupported())
            {
                this.allEngravableButtonKitCollection = new ObservableCollection<EngravingButtonKitHelper>();
                this.RefreshEngravableButtonKitCollectionForMultipleButtonKitSupportedDevice(buttonGroupOrderedForEngravingDic);
                csmv.ReloadAllEngravableButtonKitCollection(this);
                OnPropertyChanged("AllEngravableButtonKitCollection");
            }

            //Update SensorModelView
            if (newModelInfo.SensorInfoList.Count > 0)
            {
                // The sensor view-model is fetched again only when the new model lists sensors;
                // otherwise the previous one stays. The cast throws if the cached view-model is
                // another SensorBaseModelView subtype.
                this.SensorModelView = MV.SensorModelView.GetSensorModelViewFromCache(this.ControlStationDevice.Sensor);
                ((SensorModelView)SensorModelView).InitializeDeviceSensorModelViewCollection();
            }

            // The cached engraving data, the rule line width and the position collection are
            // dropped, so their next reads rebuild from the new model.
            this.KeypadButtonEngravings = null;
            this.engravingRuleLineMaxWidth = null;
            this.RaisePropertyChangedEvent("EngravingRuleLineMaxWidth");

            this.RaisePropertyChangedEvent("IRKeypadButtonModelViewCollection");

            this.engravingPositionModelViewCollection = null;
            this.RaisePropertyChangedEvent("FaceplateEngravings");

            if (this.IsCustomQSKeypad)
            {
                // For custom QS keypads, a new opening type clears the custom faceplate number.
                if (this.ControlStationDeviceInfo.OpeningType != oldOpeningType)
                {
                    ControlStationModelView.CustomFaceplateModelNumber = string.Empty;
                }

                // A new family group also resets the button kit number to the model default and
                // clears the custom description, comments and faceplate number.
                if (this.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType != oldFamilyGroupType)
                {
                    UpdateCustomButtonKitNumber(true);
                    OnPropertyChanged("CustomButtonKitModelNumber");
                    this.ControlStationDevice.CustomDescription = null;
                    Comments = string.Empty;
                    ControlStationModelView.CustomFaceplateModelNumber = string.Empty;
                }
            }

            ControlStationModelView.OnPropertyChanged("CustomFaceplateModelNumber");
            ControlStationModelView.OnPropertyChanged("IsControlStationHavingCustomFaceplate");
            ControlStationModelView.OnPropertyChanged("BoxSize");
            ControlStationModelView.OnPropertyChanged("AssignedTo");
            // PICO and Palladiom keypads also refresh the whole engraving view, which drops the
            // button kit collection once more.
            if (IsPICO || IsPalladiomKeypad)
            {
                RefreshDeviceForEngravingView();
            }
        }

        /// <summary>
        /// Change the insert style.
        /// </summary>
        /// <param name="openingType">opening style.</param>
        /// <returns>The old model info.</returns>
        public ModelInfo.ModelInfo ChangeInsertStyle(OpeningType openingType)
        {
            return this.ControlStationDevice.ChangeInsertStyle(openingType);
        }

        /// <summary>
        /// Clears the engraving from CSD for given device.
        /// </summary>
        public void ClearButtonEngraving()
        {
            // The engraving cache is cleared after the domain call so the next read rebuilds it.
            this.ControlStationDevice.ClearButtonEngraving();
            this.KeypadButtonEngravings = null;
        }

        public void ClearEngraving()
        {
            // The domain clear runs only when button or faceplate engraving is supported. The
            // cache reset and rule line refresh always run.
            if (this.IsButtonEngravingSupported || this.IsFaceplateEngravingSupported)
            {
                this.ControlStationDevice.ClearEngraving();
            }

            this.KeypadButtonEngravings = null;
            this.RefreshEngravingRuleLine();
        }

        public virtual void ResetEngraving()
        {
            // Virtual, so subclasses can change the reset. This version resets the domain
            // engraving, then clears the cache and refreshes the rule line.
            this.ControlStationDevice.ResetEngraving();
            this.KeypadButtonEngravings = null;
            this.RefreshEngravingRuleLine();
        }

        public void UpdatePersonalizedEngravingData()
        {
            // Only personalized devices update; each button engraving refreshes its personalized
            // data.
            if (this.PersonalizationId != null)
            {
                foreach (var keypadButtonEngraving in KeypadButtonEngravings)
                {
                    keypadButtonEngraving.Value.UpdatePersonalizedEngravingData();
                }
            }
        }

        private void AddAvailableOption()
        {
            // Only two device types add an option; any other type does nothing. One picks the
            // first filtered option of type RemoteSensorBackbox, the other the first filtered
            // option. Both throw if the filtered list has no suitable entry.
            switch (this.ControlStationDeviceInfo.ControlStationDeviceType)
            {
                case ControlStationDeviceType.SeeSnapTempDigital:
                    this.AddNewAvailableOption(ModelInfoController.GetController().GetModelInfo(this.AvailableOptionalModelInfoListFiltered.First(
                        availableOption => availableOption.AvailableOptionalModelType == AvailableOptionalModelType.RemoteSensorBackbox).AvailableOptionalModelInfoId));
                    break;
                case ControlStationDeviceType.AdhesivePersonalityCardFrame:
                    this.AddNewAvailableOption(ModelInfoController.GetController().GetModelInfo(this.AvailableOptionalModelInfoListFiltered[0].AvailableOptionalModelInfoId));
                    break;
            }
        }

        public bool HasAvailableOption
        {
            get
            {
                bool hasAvailableOption = false;
                // True only when options are available and at least one has been added.
                if (this.AvailableOptionalModelInfoListFiltered.Count > 0 && this.AvailableOptionModelViewCollection.Count > 0)
                {
                    hasAvailableOption = true;
                }

                return hasAvailableOption;
            }

            set
            {
                // Setting true adds an option when any is available. Setting false deletes the
                // first added option, so at least one must exist.
                if (value == true)
                {
                    if (this.AvailableOptionalModelInfoListFiltered.Count > 0)
                    {
                        this.AddAvailableOption();
                    }
                }
                else //false
                {
                    this.AvailableOptionModelViewCollection[0].Delete();
                }
            }
        }

        /// <summary>
        /// Gets the ModbusLinkNode
        /// </summary>
        public LinkNodeModelView ModbusLinkNode
        {
            // The first link node that this device owns and that is a Modbus link, or null.
            get { return this.LinkNodeModelViewCollection.FirstOrDefault((linkNode) => linkNode.IsLinkOwner && linkNode.LinkType == LinkType.MODBUS); }
        }

        /// <summary>
        /// Clears engraving from csd for button kit.
        /// </summary>
        public void ClearEngravingFromCSD()
        {
            // Clears the cache after the domain call, like ClearButtonEngraving.
            this.ControlStationDevice.ClearEngravingFromCSD();
            this.KeypadButtonEngravings = null;
        }

        public void UpdateCustomKeypadModelOnTopRaiseLowerChange()
        {
            // Looks for the one other keypad filter model in the same family group.
            // SingleOrDefault throws when more than one matches, and a null result makes
            // filterModel.ModelInfo throw, so exactly one counterpart must exist.
            var filterModel = this.PropertiesModelView.ModelCollection.Cast<KeypadFilterInfo>().SingleOrDefault(kpi =>
                kpi.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType == this.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType &&
                kpi.ModelInfo.Id != this.ModelInfo.Id);
            this.ChangeModelInfo(filterModel.ModelInfo);
        }

        private List<AvailableOptionalModelInfo> GetBackboxModelsFromAvailableOptions()
        {
            // Keeps only the filtered available options whose type is a back box.
            return AvailableOptionalModelInfoListFiltered.Where(modelInfo => modelInfo.AvailableOptionalModelType.IsBackBox()).ToList();
        }

        public AvailableOptionModelView BackboxModelFromAddedOptions
        {
            get
            {
                // The first added option whose model id matches any back box option, or null when
                // there are no back box options or none has been added.
                AvailableOptionModelView backboxOption = null;
                List<AvailableOptionalModelInfo> availableOptionalModelInfos = this.GetBackboxModelsFromAvailableOptions();
                if (availableOptionalModelInfos.Count > 0)
                {
                    backboxOption =
                        this.AvailableOptionModelViewCollection.FirstOrDefault(
                            (availableOption) =>
                                availableOptionalModelInfos.Any(
                                    (availableOptionModelInfo) =>
                                        availableOptionModelInfo.AvailableOptionalModelInfoId ==
                                        availableOption.AvailableOptionalModelInfo.Id));
                }

                return backboxOption;
            }
        }

        public AvailableOptionalModelInfo BackBoxType()
        {
            // Prefers the option matching the added back box. Otherwise it returns the first back
            // box option, and index 0 throws when there are none.
            var backBox = BackboxModelFromAddedOptions;

            if (backBox != null)
            {
                return this.AvailableOptionalModelInfoListFiltered.First(
                        (val) => val.AvailableOptionalModelInfoId == backBox.AvailableOptionalModelInfo.Id);
            }

            return GetBackboxModelsFromAvailableOptions()[0];
        }

        public void AddDefaultPresetAssignmentsToSunnataLoadControllerButtons(ZoneModelView zone)
        {
            // Only devices for which IsSunnataLoadControllerWithNoProgramming is true get
            // defaults. All others return at once.
            if (!this.IsSunnataLoadControllerWithNoProgramming)
            {
                return;
            }

            // Iterates a copy made by ToList. Buttons without a preset are skipped silently.
            foreach (var button in this.KeypadButtonModelViewCollection.ToList())
            {
                var preset = button.ProgrammingModelView?.FirstPreset;
                if (preset != null)
                {
                    // Raise buttons get a new assignment for the zone and lower buttons a default
                    // off assignment; continue skips the log line. A button with a preset but any
                    // other physical type is only logged.
                    switch (button.PhysicalButtonType)
                    {
                        case PhysicalButtonType.RaiseButton:
                            preset.AddNewPresetAssignment(zone);
                            continue;
                        case PhysicalButtonType.LowerButton:
                            preset.AddDefaultOffPresetAssignment(zone);
                            continue;
                    }

                    Log.LogDebug("No programming assigned to Button {buttonName} because it has no PhysicalButtonType property", button.Name);
                }
            }
        }

        public override string WhereProgrammedDisplayString(WhereProgrammedDisplayObjectType displayObjectType)
        {
            // Starts from the base string, fetched without the display type. With one or no
            // sensors, it is returned unchanged.
            string whereProgrammed = base.WhereProgrammedDisplayString();

            if (displayObjectType == WhereProgrammedDisplayObjectType.Sensors)
            {
                // With more than one sensor, the first temperature sensor's name replaces the base
                // string. A localized suffix is added when SensorModelView's event handler is
                // advanced conditional; that check reads SensorModelView, not the sensor picked
                // here.
                if (this.SensorModelViewCollection.Count > 1)
                {
                    if (this.SensorModelViewCollection.Any(sensor => sensor.IsTemperatureSensor))
                    {
                        whereProgrammed = this.SensorModelViewCollection.First(sensor => sensor.IsTemperatureSensor).DisplayName;
                        if (this.SensorModelView.SensorEventHandlerModelView.IsProgrammingAdvancedConditional)
                        {
                            whereProgrammed += string.Format(" ({0})", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TELNERIA_GenericWord_AdvancedConditional));
                        }
                    }
                }
            }
            else if (displayObjectType == WhereProgrammedDisplayObjectType.Occupancy)
            {
                // Same rule for occupancy, using the first occupancy or vacancy sensor and the
                // same suffix check on SensorModelView.
                if (this.SensorModelViewCollection.Count > 1)
                {
                    if (this.SensorModelViewCollection.Any(sensor => sensor.IsOccVacSensor))
                    {
                        whereProgrammed = this.SensorModelViewCollection.First(sensor => sensor.IsOccVacSensor).DisplayName;
                        if (this.SensorModelView.SensorEventHandlerModelView.IsProgrammingAdvancedConditional)
                        {
                            whereProgrammed += string.Format(" ({0})", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TELNERIA_GenericWord_AdvancedConditional));
                        }
                    }
                }
            }

            return whereProgrammed;
        }
    }
}
