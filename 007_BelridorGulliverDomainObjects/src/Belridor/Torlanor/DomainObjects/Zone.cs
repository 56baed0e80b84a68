/*
 * Models one lighting zone as a domain object: constructors fix its number, link address,
 * configuration and identifier, and for some product types an integration id. Most read-only
 * properties are worked out on each read from the zone's switch legs, zonables with their
 * fixtures, and zone control UIs. The association lists behind these are built on first access and
 * then cached in fields. Dimming limits combine per-load-type defaults into the narrowest range,
 * and wattage and fixture counts are sums over switch legs. Lock, security and natural-show
 * support depend on the control type, the load type and the device type of the first assigned
 * control UI.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Services.Core.LAPFramework;


namespace Belridor.Gulliver.DomainObjects
{
    public partial class Zone : AssignableObjectBase, IComponent, IAreaBasedAssignableObject, IObjectActivationState,IGloballyUniquelyIdentifiable
    {
        #region Constructor

        /// <summary>
        /// Chains through the ObjectType.Zone overload, so the zone number is stored only after the
        /// core constructor has set the Leaf configuration, the integration id and the guid.
        /// </summary>
        protected Zone(string name, ProjectDomainObjectBase parent, uint zoneNumber)
            : this(ObjectType.Zone, name, parent, zoneNumber)
        {
        }

        /// <summary>
        /// Runs the core constructor first, then writes the zone number straight into the field,
        /// without going through SetProperty as the ZoneNumber setter does.
        /// </summary>
        protected Zone(ObjectType objectType, string name, ProjectDomainObjectBase parent, uint zoneNumber)
            : this(objectType, name, parent)
        {
            this.zoneNumber = zoneNumber;
        }

        /// <summary>
        /// This overload always uses ObjectType.Zone. groupId becomes the value AddressOnLink
        /// returns. isLeaf true keeps the Leaf configuration set by the core constructor, and false
        /// replaces it with Standard.
        /// </summary>
        protected Zone(string name, ProjectDomainObjectBase parent, uint zoneNumber, uint groupId, bool isLeaf)
            : this(ObjectType.Zone, name, parent)
        {
            this.zoneNumber = zoneNumber;
            this.addressOnLink = groupId;
            if (!isLeaf)
            {
                // Overrides the Leaf default that the chained core constructor has already
                // assigned.
                zoneConfiguration = ZoneConfigurations.Standard;
            }
        }

       
        /// <summary>
        /// Every named overload ends here. The base constructor runs first, so ObjectType is
        /// already set when the shade-zone check below reads it.
        /// </summary>
        protected Zone(ObjectType objectType, string name, ProjectDomainObjectBase parent)
            : base(objectType, name, parent)
        {
            zoneConfiguration = ZoneConfigurations.Leaf;
            // Shade zones never get an integration id here. Other zone types get one only when the
            // configured product type passes IsQuantumResiOrRadioRa3.
            if (this.ObjectType != ObjectType.ShadeZone && TorlanorConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {              
               SetIntegrationId();
               
            }
            // Each construction through this chain draws a new guid. Copies made through these
            // constructors therefore never share one.
            guid = GuidGenerator.NewGuid();
        }
        /// <summary>
        /// Sets only ObjectType. It does not run the chain above, so the guid, the zone
        /// configuration and the integration id keep whatever values their fields start with.
        /// </summary>
        protected Zone()
        {
            this.ObjectType = ObjectType.Zone;
        }

        #endregion

        /// <summary>
        /// This identifier helps match the corresponding database zone and modify the properties if changed.
        /// </summary>
        public Guid Guid
        {
            get
            {
                return guid;
            }
        }
        #region Properties

        /// <summary>
        /// Switch-leg controller interfaces are added only when exactly one switch leg is assigned
        /// and that leg sits on a controller. Ballast interfaces are always appended, so a zone
        /// with zero or several switch legs returns the ballast list alone.
        /// </summary>
        public ReadOnlyCollection<ModelInfo> CompatibleInterfaceSolutionModelInfos
        {
            get
            {
                List<ModelInfo> compatibleInterfaceModelInfos = new List<ModelInfo>();
                if (GetAssignedSwitchLegs().Count() == 1 && GetAssignedSwitchLegs().First().SwitchLegControllerAssignedTo != null)
                {
                    // Still need to add the model infos based on the ZCUIs for the RIGs programmed for control.
                    IEnumerable<ZoneControlUI> switchLegZoneControlUIs = AssignedZoneControlUIs
                        .Where(zcUI => !zcUI.IsRemoteZone);

                    // If the first local (non-remote) control UI belongs to a controller other
                    // than the one holding the switch leg, that UI's controller is asked for the
                    // interfaces matching this leg. Otherwise the holding controller's own
                    // compatible list is used.
                    if (switchLegZoneControlUIs.Any() &&
                        switchLegZoneControlUIs.First().AssociatedSwitchLegController != GetAssignedSwitchLegs().First().SwitchLegControllerAssignedTo)
                    {
                        compatibleInterfaceModelInfos.AddRange(GetAssignedZoneControlUIs()[0].AssociatedSwitchLegController
                            .GetLoadInterfacesForSwitchLeg(GetAssignedSwitchLegs().First(), true));
                    }
                    else
                    {
                        compatibleInterfaceModelInfos.AddRange(GetAssignedSwitchLegs().First().SwitchLegControllerAssignedTo.CompatibleLoadInterfaceModelInfos);
                    }
                }
                compatibleInterfaceModelInfos.AddRange(GetCompatibleBallastInterfaceList());
                return compatibleInterfaceModelInfos.AsReadOnly();
            }
        }

        public static ReadOnlyCollection<ObjectType> AvailableZoneTypes
        {
            get
            {
                // The static list is filled on the first read only. Every later read wraps that
                // same list in a new read-only view.
                if (zoneTypes == null)
                {
                    zoneTypes = new List<ObjectType> {
                    ObjectType.Zone,
                    ObjectType.ContactClosureZone,
                    ObjectType.DLWZone,
                    ObjectType.DSNAPZone,
                    ObjectType.ShadeZone,
                    ObjectType.LoadGroup,
                    ObjectType.WBLoadGroup,
                    ObjectType.VirtualDALIZone};
                }
                return zoneTypes.AsReadOnly();
            }
        }

        public virtual bool IsLockUnlockProgrammingValid
        {
            get
            {
                // All three conditions must hold. Through IsZoneAttachedToDeviceThatCanBeLocked, a
                // device that supports only local lock also qualifies on product types that pass
                // IsQuantumOrHomeworks.
                return ControlType.IsLightingControlType() && !LoadType.IsDMXLoad() && IsZoneAttachedToDeviceThatCanBeLocked;
            }
        }

        public virtual bool CanApplySecurityModeProgramming
        {
            get
            {
                // Starts true, so a zone with a null or empty control UI list passes this check.
                // The result then depends on control type and load type alone.
                bool isZoneLockEnabled = true;
                ReadOnlyCollection<ZoneControlUI> assingedControlUIs = GetAssignedZoneControlUIs(); 
                if (assingedControlUIs?.Count>0)
                {
                    // Only the device type of the first assigned control UI is consulted, and only
                    // full zone lock support counts here. Local lock support is not enough.
                    isZoneLockEnabled = GetControlStationDeviceType(assingedControlUIs[0]).DoesSupportZoneLockProgramming();
                }
                return isZoneLockEnabled && ControlType.IsLightingControlType() && !LoadType.IsDMXLoad();
            }
        }
        public bool IsZoneAttachedToDeviceThatCanBeLocked
        {
            get
            {
                // Defaults to true, so a zone without control UIs counts as lockable.
                bool isZoneLockUnlockProgrammingValid = true;
                
                ReadOnlyCollection<ZoneControlUI> assingedControlUIs = GetAssignedZoneControlUIs(); 
                if (assingedControlUIs?.Count > 0)
                {
                    ControlStationDeviceType deviceType = GetControlStationDeviceType(assingedControlUIs[0]);
                    // The first control UI's device must support zone lock. Failing that, it
                    // qualifies when the product type passes IsQuantumOrHomeworks and the device
                    // supports local lock.
                    isZoneLockUnlockProgrammingValid = deviceType.DoesSupportZoneLockProgramming() || 
                        (TorlanorConfiguration.Instance.ProductType.IsQuantumOrHomeworks() && deviceType.DoesSupportsZoneLocalLockProgramming());
                }
                return isZoneLockUnlockProgrammingValid;
            }
        }

        public bool DoesSupportLocalLockControl
        {
            get
            {
                // Local lock is reported only on product types that pass IsQuantumOrHomeworks. On
                // any other product type the answer is false even if the device supports it.
                if (!TorlanorConfiguration.Instance.ProductType.IsQuantumOrHomeworks())
                {
                    return false;
                }
                ReadOnlyCollection<ZoneControlUI> assingedControlUIs = GetAssignedZoneControlUIs();
                // Unlike the lock checks above, a zone with no control UIs gives false here rather
                // than true.
                if (assingedControlUIs == null || assingedControlUIs.Count <= 0)
                {
                    return false;
                }
                return GetControlStationDeviceType(assingedControlUIs[0]).DoesSupportsZoneLocalLockProgramming();
            }
        }

        /// <summary>
        /// Gets or sets the zone's address on a QS Link.
        /// </summary>
        public uint? AddressOnLink
        {
            get
            {
                return this.addressOnLink;
            }
            set
            {
                // The value is handed to SetProperty under the name "AddressOnLink", so the name
                // string must match the property. Null is allowed because the type is uint?.
                this.SetProperty("AddressOnLink", value);
            }
        }

        /// <summary>
        /// Gets or sets the zone color. History is not logged for zone color changes.
        /// </summary>
        public ZoneColorInfo ZoneColor
        {
            get 
            { 
                return this.zoneColor; 
            }
            internal set
            {
                // Assigns only when the value differs. It neither raises a property-change
                // notification nor marks the object dirty, unlike RaiseLowerConfiguration.
                if (this.zoneColor != value)
                {
                    this.zoneColor = value;
                }
            }
        }

        private bool IsCurrentPasteTypeZone
        {
            get
            {
                bool isCurrentPasteTypeZone = false;
                // The Zone option takes priority. ShadeZone is read only when no Zone entry
                // exists, and with neither entry the answer is false. The stored value is unboxed
                // to bool, so a value of any other type throws InvalidCastException.
                if (ClipboardContext.Instance.Options.ContainsKey(PasteTypes.Zone))
                {
                    isCurrentPasteTypeZone =(bool) ClipboardContext.Instance.Options[PasteTypes.Zone];
                }
                else if (ClipboardContext.Instance.Options.ContainsKey(PasteTypes.ShadeZone))
                {
                    isCurrentPasteTypeZone = (bool)ClipboardContext.Instance.Options[PasteTypes.ShadeZone];
                }
                return isCurrentPasteTypeZone;
            }
        }

        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> TimeclockAssignableObjectAssociations
        {
            get
            {
                // Filled on first access by FetchTimeclockAssignableObjectAssociationsForThisZone,
                // which must assign the field or null is returned. Both the method and the
                // observable property below read through here, so either one triggers the fetch.
                if (this.timeclockAssignableObjectAssociations == null)
                {
                    this.FetchTimeclockAssignableObjectAssociationsForThisZone();
                }
                return this.timeclockAssignableObjectAssociations;
            }
        }

        /// <summary>
        /// Returns read only collection of Assigned timeclock/press assignable object associations of a zone.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<TimeclockAssignableObjectAssociation> GetAssignedTimeclockAssignableObjectAssociations()
        {
            return this.TimeclockAssignableObjectAssociations.GetContents();
        }

        public BelridorObservableReadOnlyCollection<TimeclockAssignableObjectAssociation> ObservableAssignedTimeclockAssignableObjectAssociations
        {
            get
            {
                return this.TimeclockAssignableObjectAssociations.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets the association list that represents the zone's zonables.
        /// </summary>
        private AssociationList<IZonable, Zone> Zonables
        {
            get
            {
                // Built by CreateAssignedZonablesList on first use. Voltage, LoadTypes,
                // AssignedFixture and the four allowable-end limits all read fixtures through this
                // list.
                if (this.zonables == null)
                {
                    this.CreateAssignedZonablesList();
                }
                return this.zonables;
            }
        }

        public bool DoesSupportNaturalShowProgramming
        {
            get
            {
                // Radio, ThreeDimensional and ClassicStudio always qualify.
                // NaturalLightingForWallStations depends on the fixture controller, and every
                // other control type gives false. CanTransferNaturalShowOnDevice applies the same
                // rules, so change both together.
                switch (ControlType)
                {
                    case ControlType.Radio:
                    case ControlType.ThreeDimensional:
                    case ControlType.ClassicStudio:
                        {
                            return true;
                        }
                    case ControlType.NaturalLightingForWallStations:
                        {
                            // The fixture returned is used without a null check, so this branch
                            // relies on the zone having a first assigned fixture. A fixture with
                            // no controller model info gives false.
                            ModelInfo lcpModelInfo = GetFirstAssignedFixture().FixtureControllerModelInfo;
                            if (lcpModelInfo == null)
                            {
                                return false;
                            }
                            return lcpModelInfo.IsHerculesController();
                        }
                    default:
                        return false;
                }
            }
        }

        internal void RefreshNaturalShowProgramming()
        {
            // Presets are reloaded before the change notification is raised. Listeners that
            // re-read DoesSupportNaturalShowProgramming in response therefore see the reloaded
            // assignments.
            PresetAssignment.LoadAllPresetAssignments(this);
            OnPropertyChanged(nameof(DoesSupportNaturalShowProgramming));
        }

        public bool CanTransferNaturalShowOnDevice()
        {
            // Repeats the switch in DoesSupportNaturalShowProgramming case for case. The two must
            // stay in step when control-type rules change.
            if (ControlType == ControlType.Radio || ControlType == ControlType.ThreeDimensional || ControlType == ControlType.ClassicStudio)
            {
                return true;
            }
            else if (ControlType == ControlType.NaturalLightingForWallStations)
            {
                ModelInfo lcpModelInfo = GetFirstAssignedFixture().FixtureControllerModelInfo;
                if (lcpModelInfo == null)
                {
                    return false;
                }
                return lcpModelInfo.IsHerculesController();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the association list that represents the zone's zone control UIs.
        /// </summary>
        private AssociationList<ZoneControlUI, Zone> AssignedZoneControlUIs
        {
            get
            {
                // Built by CreateAssignedZoneControlUIList on first use. The list holds remote
                // control UIs too, which LocallyAssignedZoneControlUI filters out.
                if (this.assignedZoneControlUIs == null)
                {
                    this.CreateAssignedZoneControlUIList();
                }
                return this.assignedZoneControlUIs;
            }
        }
        #region Active Inactive members

        /// <summary>
        /// Gets or sets Object Activation State
        /// </summary>
        public ObjectActivationState ObjectActivationState
        {
            get
            {
                return this.objectActivationState;
            }
            set
            {
                // Goes through SetProperty under the shared ObjectActivationStatePropertyName
                // constant rather than a literal name.
                this.SetProperty(Zone.ObjectActivationStatePropertyName, value);
            }
        }

        #endregion
        // Keep track of the layer that this zone exists on.
        public ZoneLayerType ZoneLayer
        {
            get
            {
                return zoneLayer;
            }
            set
            {
                // Stored through SetProperty under the name "ZoneLayer". The getter returns the
                // zoneLayer field.
                this.SetProperty("ZoneLayer", value);
            }
        }
        /// <summary>
        /// Gets the indication whether all the switch legs are assigned to Switch Leg Controllers (including RIGs
        /// and Shades).
        /// </summary>
        /// <returns>true if all the switch legs are assigned to
        /// Switch Leg Controllers(including RIGs and Shades); false, otherwise.</returns>
        public bool AreAllSwitchLegsAssignedToSwitchLegController
        {
            get
            {
                // A zone with no switch legs gives false. Without this guard, All over an empty
                // sequence would return true.
                if (GetAssignedSwitchLegs().Any())
                {
                    return GetAssignedSwitchLegs().All(swl => swl.IsAssignedToSwitchLegController);
                }
                return false;
            }
            internal set
            {
                // The incoming value is ignored. The setter only raises a change notification, so
                // bound views re-read the computed getter.
                this.OnPropertyChanged("AreAllSwitchLegsAssignedToSwitchLegController");
            }
        }

        /// <summary>
        /// Gets the indication whether any of the zone control UIs assigned to this zone, including remote ones,
        /// is a GRAFIK Eye child.
        /// </summary>
        public bool IsZoneControlledByGrafikEye
        {
            get
            {
                // Uses GetAllAssignedZoneControlUIs, which includes remote control UIs.
                // IsZoneControlledLocallyByGrafikEye uses GetAssignedZoneControlUIs instead.
                return GetAllAssignedZoneControlUIs().Any(zcui => zcui.IsGrafikEyeChild);
            }
        }

        /// <summary>
        /// Gets the indication whether any of the zone control UIs assigned to this zone is a GRAFIK Eye child.
        /// </summary>
        public bool IsZoneControlledLocallyByGrafikEye
        {
            get
            {
                return GetAssignedZoneControlUIs().Any(zcui => zcui.IsGrafikEyeChild);
            }
        }

        /// <summary>
        /// Gets the indication whether any of the switch legs are assigned to Switch Leg Controllers (including RIGs
        /// and Shades).
        /// </summary>
        /// <returns>true if any of the switch legs is assigned to
        /// Switch Leg Controllers(including RIGs and Shades); false, otherwise.</returns>
        public bool IsAnySwitchLegAssignedToSwitchLegController
        {
            get
            {
                return GetAssignedSwitchLegs().Any(swl => swl.IsAssignedToSwitchLegController);
            }
        }

        public bool IsAnyLoadAssignedOnPowPakFixtureController
        {
            get
            {
                // This and the two following properties scan every switch leg, and each returns
                // false for a zone without switch legs.
                return GetAssignedSwitchLegs().Any(swl => swl.IsAssignedOnPowPakFixtureController);
            }
        }

        public bool IsAnyLoadAssignedOnNonPowPakFixtureController
        {
            get
            {
                return GetAssignedSwitchLegs().Any(swl => swl.IsAssignedOnNonPowPakFixtureController);
            }
        }

        public bool ContainsMultipleFixtureLoad
        {
            get
            {
                return GetAssignedSwitchLegs().Any(swl => swl.IsMultipleFixtureLoad);
            }
        }
        public ZoneControlUI LocallyAssignedZoneControlUI
        {
            get
            {
                // Returns the first control UI that is not remote. It is null when the zone has
                // none or when all of them are remote.
                return this.AssignedZoneControlUIs.FirstOrDefault(zcui => !zcui.IsRemoteZone);
            }
        }

        /// <summary>
        /// Gets or sets the zone number.
        /// </summary>
        public uint ZoneNumber
        {
            get
            {
                return this.zoneNumber;
            }
            set
            {
                this.SetProperty("ZoneNumber", value);
            }
        }
        /// <summary>
        /// Gets the control type associated with this zone.
        /// </summary>
        public override ControlType ControlType
        {
            get
            {
                // Read-only here: the value comes from the currentControlType field, and this
                // property offers no setter.
                return this.currentControlType;
            }
        }

        /// <summary>
        /// Gets the BACnet object instance ids of the zone, keyed by instance type.
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<BACnetObjectInstanceType, uint> GetAllObjectInstanceIdsForBacnet()
        {
            // Returns an empty dictionary when BACNetId is null. Otherwise it holds a single Level
            // entry, for example BACNetId 42 gives {Level: 42}. Being virtual, derived zone types
            // may override it to return other keys.
            Dictionary<BACnetObjectInstanceType, uint> engraverTypeDictionary = new Dictionary<BACnetObjectInstanceType, uint>();
            if (this.BACNetId == null)
            {
                return engraverTypeDictionary;
            }
            engraverTypeDictionary[BACnetObjectInstanceType.Level] = this.BACNetId.Value; 
            return engraverTypeDictionary;


        }
        /// <summary>
        /// Gets the raise and lower configuration.
        /// </summary>
        public RaiseLowerConfiguration RaiseLowerConfiguration
        {
            get { return this.raiseLowerConfiguration; }
            set
            {
                // Marks the object dirty and raises a notification only on a real change, so
                // assigning the current value does nothing.
                if (this.raiseLowerConfiguration != value)
                {
                    this.raiseLowerConfiguration = value;
                    this.RaisePropertyChangeAndMarkDirty("RaiseLowerConfiguration");
                }
            }
        }

        /// <summary>
        /// Gets a list of voltages for all the fixtures in this zone.
        /// </summary>
        public ReadOnlyCollection<VoltageTypes> Voltage
        {
            get
            {
                List<VoltageTypes> voltages = new List<VoltageTypes>();
                // Collects distinct fixture voltages in first-seen order across all zonables, and
                // an empty zone gives an empty list. Unlike LoadTypes, null fixtures are not
                // skipped here.
                foreach (Fixture fixture in this.Zonables.SelectMany(z => z.GetAssociatedFixtures()))
                {
                    if (!voltages.Contains(fixture.Voltage))
                    {
                        voltages.Add(fixture.Voltage);
                    }
                }
                return voltages.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the total wattage in a zone.
        /// </summary>
        public virtual uint TotalWattage
        {
            get
            {
                // Sums the switch legs as uint, for example legs of 300 W and 450 W give 750. In
                // the default unchecked context an overflowing sum wraps around.
                uint totalWatts = 0;
                foreach (SwitchLeg swLeg in this.GetAssignedSwitchLegs())
                {
                    totalWatts += swLeg.TotalWattage;
                }
                return totalWatts;
            }
        }

        /// <summary>
        /// Gets TotalFixtureQuantity for this zone.
        /// </summary>
        public virtual uint TotalFixtureQuantity
        {
            get
            {
                uint totalFixtureQuantity = 0;
                // Only switch legs that belong to no switch-leg group are summed, and each group
                // then adds exactly 1. Example: ungrouped legs with 3 and 4 fixtures plus two
                // groups give 3 + 4 + 2 = 9.
                foreach (SwitchLeg swLeg in this.GetAssignedSwitchLegs().Where(swl => swl.GetAssociatedSwitchLegGroups().Count == 0))
                {
                    totalFixtureQuantity += swLeg.TotalFixtureQuantity; //This includes fixture quantity of SWLGroups and Switchlegs in this zone
                }
                //To add the fixture quantity of SWLgroups of this zone which dint have any associated switch leg

                totalFixtureQuantity = totalFixtureQuantity + (uint)this.GetAssignedSwitchLegGroups().Count();
                return totalFixtureQuantity;
            }

            set
            {
                // The value goes to SetProperty, but the getter always recomputes from switch legs
                // and groups. A value set here is therefore not what the getter returns.
                this.SetProperty("TotalFixtureQuantity", value);
            }
        }

        public ReadOnlyCollection<EmergencyModeType> EmergencyModeType
        {
            get
            {
                List<EmergencyModeType> emergencyModeTypes = new List<EmergencyModeType>();
                // Distinct emergency modes in first-seen switch-leg order. A zone without switch
                // legs gives an empty list.
                foreach (SwitchLeg swLeg in this.GetAssignedSwitchLegs())
                {
                    if (!emergencyModeTypes.Contains(swLeg.EmergencyModeType))
                    {
                        emergencyModeTypes.Add(swLeg.EmergencyModeType);
                    }
                }
                return emergencyModeTypes.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a list of load types for all the fixtures in this zone.
        /// </summary>
        public ReadOnlyCollection<LoadType> LoadTypes
        {
            get
            {
                List<LoadType> loadTypes = new List<LoadType>();
                foreach (Fixture fixture in this.Zonables.SelectMany(z => z.GetAssociatedFixtures()))
                {
                    // Null fixtures are skipped, and each load type appears once, in first-seen
                    // order.
                    if ((fixture != null) && !loadTypes.Contains(fixture.LoadType))
                    {
                        loadTypes.Add(fixture.LoadType);
                    }
                }
                return loadTypes.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a list of high ends for all the switch legs in this zone.
        /// </summary>
        public ReadOnlyCollection<ushort> HighEndsofSwitchLegs
        {
            get
            {
                List<ushort> highEnds = new List<ushort>();
                // Distinct high ends in switch-leg order, for example legs at 100, 100 and 90 give
                // [100, 90]. LowEndsofSwitchLegs below works the same way.
                foreach (SwitchLeg swLeg in this.GetAssignedSwitchLegs())
                {
                    if (!highEnds.Contains(swLeg.HighEnd))
                    {
                        highEnds.Add(swLeg.HighEnd);
                    }
                }
                return highEnds.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a list of low ends for all the switch legs in this zone.
        /// </summary>
        public ReadOnlyCollection<ushort> LowEndsofSwitchLegs
        {
            get
            {
                List<ushort> lowEnds = new List<ushort>();
                foreach (SwitchLeg swLeg in this.GetAssignedSwitchLegs())
                {
                    if (!lowEnds.Contains(swLeg.LowEnd))
                    {
                        lowEnds.Add(swLeg.LowEnd);
                    }
                }
                return lowEnds.AsReadOnly();
            }
        }

        /// <summary>
        /// Sets the high end of the zone.
        /// </summary>
        public ushort HighEnd
        {
            set
            {
                // Write-only: the zone has no high-end getter of its own. The per-leg values are
                // read through HighEndsofSwitchLegs.
                this.SetProperty("HighEnd", value);
            }
        }

        /// <summary>
        /// Sets the low end of the zone.
        /// </summary>
        public ushort LowEnd
        {
            set
            {
                // Write-only like HighEnd. The per-leg values are read through
                // LowEndsofSwitchLegs.
                this.SetProperty("LowEnd", value);
            }
        }

        /// <summary>
        /// Gets the min allowable high end for the zone
        /// </summary>
        public ushort MinAllowableHighEnd
        {
            get
            {
                // Takes the largest per-load-type minimum, starting from 0, so an empty zone gives
                // 0. Example: fixtures whose load types allow minimums of 20 and 35 give 35.
                ushort minAllowableHighEnd = 0;
                foreach (Fixture fixture in this.Zonables.SelectMany(z => z.GetAssociatedFixtures()))
                {
                    ushort minHighEndForThisFixture = LoadTypeDefaultValues.GetMinAllowableHighEnd(fixture.LoadType);
                    if (minHighEndForThisFixture > minAllowableHighEnd)
                    {
                        minAllowableHighEnd = minHighEndForThisFixture;
                    }
                }
                return minAllowableHighEnd;
            }
        }

        /// <summary>
        /// Gets the max allowable high end for the zone
        /// </summary>
        public ushort MaxAllowableHighEnd
            {
            get
            {
                // Takes the smallest per-load-type maximum, starting from 65535 (ushort.MaxValue),
                // which is also what an empty zone returns. Together with MinAllowableHighEnd this
                // gives the range every fixture accepts. Nothing checks that the minimum stays at
                // or below the maximum.
                ushort maxAllowableHighEnd = 65535;
                foreach (Fixture fixture in this.Zonables.SelectMany(z => z.GetAssociatedFixtures()))
                {
                    ushort maxHighEndForThisFixture = LoadTypeDefaultValues.GetMaxAllowableHighEnd(fixture.LoadType);
                    if (maxAllowableHighEnd > maxHighEndForThisFixture)
                    {
                        maxAllowableHighEnd = maxHighEndForThisFixture;
                    }
                }
                return maxAllowableHighEnd;
            }
        }

        /// <summary>
        /// Gets the min allowable low end for the zone
        /// </summary>
        public ushort MinAllowableLowEnd
        {
            get
            {
                // Same folding as MinAllowableHighEnd, using the low-end minimums, so an empty
                // zone gives 0.
                ushort minAllowableLowEnd = 0;
                foreach (Fixture fixture in this.Zonables.SelectMany(z => z.GetAssociatedFixtures()))
                {
                    ushort minLowEndForThisFixture = LoadTypeDefaultValues.GetMinAllowableLowEnd(fixture.LoadType);
                    if (minLowEndForThisFixture > minAllowableLowEnd)
                    {
                        minAllowableLowEnd = minLowEndForThisFixture;
                    }
                }
                return minAllowableLowEnd;
            }
        }

        /// <summary>
        /// Gets the max allowable low end for the zone
        /// </summary>
        public ushort MaxAllowableLowEnd
        {
            get
            {
                // Same folding as MaxAllowableHighEnd, using the low-end maximums, so an empty
                // zone gives 65535.
                ushort maxAllowableLowEnd = 65535;
                foreach (Fixture fixture in this.Zonables.SelectMany(z => z.GetAssociatedFixtures()))
                {
                    ushort maxLowEndForThisFixture = LoadTypeDefaultValues.GetMaxAllowableLowEnd(fixture.LoadType);
                    if (maxAllowableLowEnd > maxLowEndForThisFixture)
                    {
                        maxAllowableLowEnd = maxLowEndForThisFixture;
                    }
                }
                return maxAllowableLowEnd;
            }
        }

        /// <summary>
        /// Gets the load type when there is only one load type.
        /// If there are more load types it will return LoadType.Undefined.
        /// </summary>
        public LoadType LoadType
        {
            get
            {
                // Two or more distinct load types give UNDEFINED. With no fixtures, FirstOrDefault
                // returns the enum's zero value, and exactly one load type returns that type.
                // LoadTypes is rebuilt for each read.
                if (this.LoadTypes.Count > 1)
                {
                    return LoadType.Undefined;
                }
                else
                {
                    return this.LoadTypes.FirstOrDefault();
                }
            }
            set
            {
                // Stored through SetProperty, but the getter derives the load type from the
                // fixtures, not from a stored value.
                this.SetProperty("LoadType", value);
            }
        }

        /// <summary>
        /// Gets the list of all fixtures assigned to this zone.
        /// </summary>
        public ReadOnlyCollection<Fixture> AssignedFixture
        {
            get
            {
                // Flattens fixtures from all zonables without removing duplicates. A fixture
                // returned by two zonables therefore appears twice.
                return this.Zonables.SelectMany(z => z.GetAssociatedFixtures()).ToList().AsReadOnly();
            }
        }

        public bool CanAllowMultipleFixtures
        {
            get
            {
                // One switch leg that allows only a single fixture makes the result false. A zone
                // with no switch legs gives true.
                bool isMultipleFixturesAllowed = true;
                foreach (SwitchLeg switchLeg in this.GetAssignedSwitchLegs())
                {
                    if (switchLeg.CanAllowSingleFixtureOnly)
                    {
                        isMultipleFixturesAllowed = false;
                    }
                }
                return isMultipleFixturesAllowed;
            }
        }

        public bool IsStairwellLoadZone
        {
            get
            {
                // Only the first assigned switch leg is checked, and a zone without switch legs
                // gives false.
                return GetAssignedSwitchLegs().Any() && GetAssignedSwitchLegs().First().IsStairwellLoad;
            }
        }

        public bool DoesLoadZoneHaveAutoAddedDevice
        {
            get
            {
                // True when any fixture on any zonable has an integrated controller.
                return GetAssignedZonables().Any(zonable => zonable.GetAssociatedFixtures().Any(fix => fix.HasIntegratedController));
            }
        }

        public string ZoneDescription
        {
            get
            {
                return zoneDescription;
            }
            set
            {
                this.SetProperty("ZoneDescription", value);
            }
        }

        public bool IsZoneColorSupported
        {
            get
            {
                // only support color for plain old zone (Loadgroups have no dimming capability)
                return this.ObjectType == ObjectType.Zone || this.ObjectType == ObjectType.VirtualDALIZone;
            }
        }

        public bool IsWhiteTuningZone
        {
            get
            {
                // Compares the result of GetZoneType with ColorTemperature, so the answer follows
                // GetZoneType rather than the ObjectType of the zone.
                return GetZoneType() == ZoneType.ColorTemperature;
            }
        }

        /// <summary>
        /// Gets or sets the configuration of the zone. This is used to define whether a zone is
        /// standard, central or subtrahend.
        /// </summary>
        public ZoneConfigurations ZoneConfiguration
        {
            get
            {
                return zoneConfiguration;
            }
            set
            {
                this.SetProperty("ZoneConfiguration", value);
            }
        }

        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // The runtime wrapper is created on first access and then reused, so every caller
                // gets the same instance for this zone.
                if (this.runtimeZone == null)
                {
                    this.runtimeZone = new ZoneRuntimeDomainObject(this);
                }
                return this.runtimeZone;
            }
        }
        #endregion Properties

        #region PublicMethods
        private bool IsPresetProgrammedInAreaScene(PresetAssignment presetAssignment)
        {
            // Requires an Area ancestor and a presetAssignment whose BelridorParent is a Scene,
            // otherwise the casts fail. It returns true when any preset assignment in the area is
            // a Scene command carrying a PresetNumber parameter equal to that scene's Number.
            return ((Area)this.GetAncestorObject(ObjectType.Area)).GetAllAssociatedPresetAssignments().Any(scenePresetAssignment =>
                 scenePresetAssignment.AssignmentCommandType == AssignmentCommandType.Scene &&
                 scenePresetAssignment.ObservableAssignmentCommandParameters.Any(assignmentCommandParameter =>
                 assignmentCommandParameter.ParameterType == AssignmentCommandParameterType.PresetNumber &&
                 assignmentCommandParameter.ParameterValue == ((Scene)presetAssignment.BelridorParent).Number
                )
                );
        }

        // Handling the new proper way to allow user to select different ballast interface when multiple liner controllers are selected or none
        internal void SetBallastInterface(ModelInfo newBallastInterface)
        {
            // A null interface clears the ballast interface on every switch leg. A non-null
            // interface is applied only to legs that list it among their ballast interface results
            // and have no fixture assignment with its own BallastInterface. Other legs keep their
            // current value.
            foreach (SwitchLeg switchlegs in this.GetAssignedSwitchLegs())
            {

                if (newBallastInterface != null)
                {
                    if (!switchlegs.GetBallastInterfaceResults().Any(result => result.LoadInterfaceModelInfo.Equals(newBallastInterface)))
                    {
                        continue;
                    }
                    if (switchlegs.GetFixtureAssignments().FirstOrDefault(f => f.AssignedFixture.BallastInterface != null) != null)
                    {
                        continue;
                    }
                }
                switchlegs.BallastInterface = newBallastInterface;
            }
        }
        #endregion

        private ushort componentNumber = UInt16.MaxValue;

        /// <summary>
        /// Starts as an empty string, so a new zone's ZoneDescription getter returns empty text
        /// rather than null.
        /// </summary>
        private string zoneDescription = string.Empty;
    }
}
