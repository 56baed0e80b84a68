/*
 * Wraps one SwitchLeg domain object, a single lighting load, for WPF binding. Most properties read
 * or write straight through SwitchLeg, while aggregate ones fold values across the fixture
 * assignment collection built in InitializeMyself. Changes flow through two handlers:
 * DomainObject_PropertyChanged reacts to domain property names and pushes notifications to the
 * zone, area, enclosure panel, switch-leg groups and project. SwitchLegModelView_PropertyChanged
 * reacts to this view's own notifications. Related model views are looked up on every read rather
 * than stored, and the emergency and nightlight setters call one another and raise notifications
 * asynchronously at Render priority.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Threading;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.Interfaces;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Acts as a child view type under both areas and load control station devices. It exposes the
    /// load to zoning and daylighting code through IZonableModelView and IDaylightableModelView,
    /// both backed by the same SwitchLeg.
    /// </summary>
    public class SwitchLegModelView : AssignableObjectModelViewBase, IParentModelViewType<AreaModelView, Area>,
        IParentModelViewType<LoadControlStationDeviceModelView, LoadControlStationDevice>, IZonableModelView, IContextAware, IDaylightableModelView
    {
        #region Variables

        /// <summary>
        /// Cached nightlight level, where -1 means no level is held and the NightlightLevel getter
        /// then fills it from the nightlight preset assignment. DomainObject_PropertyChanged
        /// resynchronises it whenever the domain reports NightlightLevel.
        /// </summary>
        private int nightlightLevel = -1;

        /// <summary>
        /// Lazily built option list for EmergencyValues. It is reset to null on a LoadType change
        /// so the extra DALI or T-series entry is recomputed for the new load type.
        /// </summary>
        private Dictionary<int, string> emergencyValues;

        /// <summary>
        /// These three fields hold the value each aggregate getter last computed. The matching
        /// setter compares against it, so a write reaches the fixtures only when it differs from
        /// what was last read.
        /// </summary>
        uint? fixtureWattage;
        uint? lampWattage;
        uint? lampQty;

        #endregion

        #region Properties

        /// <summary>
        /// Casts DomainObject on every read, so this view must only be initialized with a
        /// SwitchLeg; any other type throws InvalidCastException here.
        /// </summary>
        internal SwitchLeg SwitchLeg
        {
            get { return (SwitchLeg)this.DomainObject; }
        }
        public IZonable Zonable
        {
            get { return SwitchLeg; }
        }

        /// <summary>
        /// Explicit implementation returning the same SwitchLeg as Zonable, so zoning and
        /// daylighting code see one object.
        /// </summary>
        IDaylightable IDaylightableModelView.Daylightable
        {
            get { return SwitchLeg; }
        }
        public ModelInfo BallastInterface
        {
            get { return this.SwitchLeg.BallastInterface; }
            // Written by name through SetProperty. DomainObject_PropertyChanged handles a
            // BallastInterface notification by refreshing interface properties here and on the
            // zone, including its collections.
            set { this.SwitchLeg.SetProperty("BallastInterface", value); }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "No need to add validate externals arguments for property evaluation")]
        public bool ContainsFixtureScheduleWithBallastInterfaceAssigned
        {
            // True when any assignment's fixture has a ballast interface. Unlike
            // ContainsUserDefinedFixture, deleted assignments are not filtered out here. The
            // result feeds InterfaceQuantity.
            get { return this.AssociatedFixtureAssignmentModelViewCollection.Any(f => f.AssignedFixtureModelView.BallastInterface != null); }
        }

        public ReadOnlyCollection<ModelInfo> BallastInterfaceResults
        {
            get { return this.SwitchLeg.BallastInterfaceResults; }
        }

        public ModelInfo InterfaceSolution
        {
            get { return this.SwitchLeg.GetInterfaceSolution(); }
        }

        public LinkModelView AssociatedBallastLink
        {
            get
            {
                // Returns null when the load has no ballast link; otherwise it maps the domain
                // link to its model view.
                if (this.SwitchLeg.AssociatedBallastLink != null)
                {
                    return LinkModelView.GetModelView(this.SwitchLeg.AssociatedBallastLink);
                }

                return null;
            }
        }

        public bool IsBallastAddressed
        {
            // All four conditions must hold: a smart load, an assigned controller, a controller
            // device that is a ballast, and a link node flagged as ballast-addressed.
            // Short-circuiting means the controller is only dereferenced after its null check.
            get { return IsSmartLoad && this.SwitchLegControllerAssignedTo != null && this.SwitchLegControllerAssignedTo.DeviceModelView.IsBallast && this.SwitchLegControllerAssignedTo.LinkNodeMVForSwitchlegController.IsBallastAddressed; }
        }

        public uint? BallastAddressOnLink
        {
            // Resolves the address in priority order. A link-assigned, ballast-addressed node
            // gives its own address first. Otherwise a device whose serial number state is
            // Unaddressed gives its first link node's address. Otherwise the result is null, and
            // non-smart or unassigned loads always get null.
            get
            {
                if (IsSmartLoad && this.SwitchLegControllerAssignedTo != null)
                {
                    var deviceModelView = this.SwitchLegControllerAssignedTo.DeviceModelView;

                    if (IsAssignedToLink && this.SwitchLegControllerAssignedTo.LinkNodeMVForSwitchlegController.IsBallastAddressed)
                    {
                        return this.SwitchLegControllerAssignedTo.LinkNodeMVForSwitchlegController.AddressOnLink;
                    }
                    else if (deviceModelView.SerialNumberState == SerialNumberState.Unaddressed)
                    {
                        // Reads index 0 of the device's link node collection, so this branch
                        // expects the device to have at least one link node.
                        return deviceModelView.LinkNodeModelViewCollection[0].AddressOnLink;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Refreshes this load's interface properties, then asks the zone to refresh both its
        /// interfaces and its collections. The BallastInterface case of
        /// DomainObject_PropertyChanged uses this path.
        /// </summary>
        internal void RefreshInterfacesAndCollections()
        {
            this.RefreshInterfaces();
            if (this.AssociatedZone != null)
            {
                this.AssociatedZone.RefreshInterfacesAndCollections();
            }
        }

        /// <summary>
        /// Like RefreshInterfacesAndCollections, but the zone refreshes only its interface
        /// properties and leaves its collections alone. The controller-reassignment case uses this
        /// path.
        /// </summary>
        internal void RefreshInterfacesExceptCollection()
        {
            this.RefreshInterfaces();

            if (this.AssociatedZone != null)
            {
                this.AssociatedZone.RefreshInterfaces();
            }
        }

        /// <summary>
        /// Raises change notifications for the three interface-derived properties so bindings
        /// re-read them. Nothing is recomputed here because all three getters compute on read.
        /// </summary>
        private void RefreshInterfaces()
        {
            this.OnPropertyChanged("ContainsFixtureScheduleWithBallastInterfaceAssigned");
            this.OnPropertyChanged("InterfaceSolution");
            this.OnPropertyChanged("InterfaceQuantity");
        }

        public int InterfaceQuantity
        {
            // A controller with a power booster model takes precedence and reports its chain
            // count. Otherwise one interface is counted if any fixture or the load itself has a
            // ballast interface, else zero. Example: a controller chaining 3 boosters gives 3 even
            // when a ballast interface is also set.
            get
            {
                var quantity = 0;

                if (this.SwitchLegControllerAssignedTo != null && this.SwitchLegControllerAssignedTo.PowerBoosterModelInfo != null)
                {
                    quantity = this.SwitchLegControllerAssignedTo.PowerBoosterChainCount;
                }
                else if (this.ContainsFixtureScheduleWithBallastInterfaceAssigned || this.BallastInterface != null)
                {
                    quantity++;
                }

                return quantity;
            }
        }

        public bool IsSmartLoad
        {
            get
            {
                return this.SwitchLeg.IsSmartLoad;
            }
        }

        public bool IsCustomized
        {
            get { return this.SwitchLeg.IsCustomized; }
        }

        public bool IsColorTempLoad
        {
            get
            {
                return this.LoadType.IsColorTempLoad();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "No need to add validate externals arguments for property evaluation")]
        public bool ContainsUserDefinedFixture
        {
            get
            {
                // Deleted assignments are skipped first, so a deleted user-defined fixture no
                // longer makes this true.
                return this.AssociatedFixtureAssignmentModelViewCollection.Where(fa => !fa.IsDeleted).Any(fa => fa.AssignedFixtureModelView.IsUserDefined);
            }
        }

        public bool IsLoadTypeSupportedOnEditFixture
        {
            // Depends on the product type in global configuration, so the same load type can give
            // different answers under different product configurations.
            get { return this.LoadType.IsLoadTypeSupportedOnEditFixture(GulliverConfiguration.Instance.ProductType); }
        }

        public bool IsLoadTypeIntensity
        {
            get { return this.LoadType.IsIntensityLoadTypeForWhiteTune(); }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Only needed for returning a value and no external dependency needed to dispose")]
        public bool IsAssignedToLegacyPanel
        {
            get
            {
                // Walks from the controller to its parent as an EnclosureDeviceModelView, then to
                // that parent as an EnclosureModelView. Any missing link or type mismatch yields
                // null and so false.
                var enclosure = (this.SwitchLegControllerAssignedTo?.ParentModelView as EnclosureDeviceModelView)?.ParentModelView as EnclosureModelView;
                return enclosure != null && enclosure.EnclosureType.DoesSupportQSInterfaceForPanel();
            }
        }

        public bool IsOblaniaLinearOrSmartLamp
        {
            get { return this.LoadType.IsOblaniaLinearOrSmartLamp(); }
        }

        public bool IsLoadTypeDMX
        {
            get { return this.LoadType.IsDMXLoad(); }
        }

        public bool CanAllowSingleFixtureOnly
        {
            get
            {
                return this.SwitchLeg.CanAllowSingleFixtureOnly;
            }
        }

        public bool HasIntegratedController
        {
            get { return SwitchLeg.HasIntegratedController; }
        }

        public bool IsNonStairWellLightingControlType
        {
            // Mirrors SupportsDaylighting. The controller-assignment, load-type and fixture-change
            // handlers re-raise this name so bindings re-query it.
            get { return SupportsDaylighting(); }
        }

        public bool IsAssignedToLink
        {
            get { return this.SwitchLeg.IsAssignedToLink; }
        }

        public bool IsMultipleFixtureLoad
        {
            get
            {
                return this.SwitchLeg.IsMultipleFixtureLoad;
            }
        }

        public WiringControlType WiringControlType
        {
            get
            {
                return this.SwitchLeg.WiringControlType;
            }
        }

        public bool ContainsMultipleFixtureLoadOfSameLoadType
        {
            get
            {
                // Counts distinct load types across assigned fixtures and is true only for exactly
                // one. Two fixtures of one type give true. No fixtures give a count of 0 and so
                // false.
                return this.SwitchLeg.AssignedFixture.Select(x => x.LoadType).Distinct().Count() == 1;
            }
        }

        public bool SupportMixingFixturesInLoad
        {
            get { return this.SwitchLeg.SupportMixingFixturesInLoad; }
        }

        public uint? LampQuantity
        {
            get
            {
                // Returns the lamp quantity shared by every assignment, or null if the collection
                // is empty or any two values differ. Example: 2, 2, 2 gives 2, while 2, 2, 4 stops
                // at the third and gives null. The result also stays in lampQty for the setter's
                // comparison.
                lampQty = null;
                foreach (var fixtureAssign in AssociatedFixtureAssignmentModelViewCollection)
                {
                    if (lampQty == null)
                        lampQty = fixtureAssign.AssignedFixtureModelView.LampQuantity;

                    if (lampQty != fixtureAssign.AssignedFixtureModelView.LampQuantity)
                    {
                        lampQty = null;
                        break;
                    }
                }

                return lampQty;
            }
            set
            {
                // Ignores null and any value equal to the last read. User-defined fixtures keep
                // their own quantity, so the getter can still return null afterwards if they
                // disagree with the new value.
                if (lampQty != value && value != null)
                {
                    foreach (var fixtureAssign in AssociatedFixtureAssignmentModelViewCollection)
                    {
                        if (!fixtureAssign.AssignedFixtureModelView.IsUserDefined)
                        {
                            fixtureAssign.AssignedFixtureModelView.LampQuantity = value.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this Switchleg is an Integrated Control Switchleg or not.
        /// </summary>
        public bool IsIntegratedControlSwitchleg
        {
            get { return this.SwitchLeg.IsIntegratedControlSwitchleg; }
        }

        public uint? FixtureWattage
        {
            get
            {
                // Same fold as LampQuantity over fixture wattage: 60, 60 gives 60; 60, 75 gives
                // null; an empty collection gives null. The result is cached in fixtureWattage.
                fixtureWattage = null;
                foreach (var fixtureAssign in AssociatedFixtureAssignmentModelViewCollection)
                {
                    if (fixtureWattage == null)
                        fixtureWattage = fixtureAssign.AssignedFixtureModelView.FixtureWattage;

                    if (fixtureWattage != fixtureAssign.AssignedFixtureModelView.FixtureWattage)
                    {
                        fixtureWattage = null;
                        break;
                    }
                }

                return fixtureWattage;
            }
            set
            {
                // Writes only to non-user-defined fixtures, and only when the value is non-null
                // and differs from the last value the getter cached.
                if (fixtureWattage != value && value != null)
                {
                    foreach (var fixtureAssign in AssociatedFixtureAssignmentModelViewCollection)
                    {
                        if (!fixtureAssign.AssignedFixtureModelView.IsUserDefined)
                        {
                            fixtureAssign.AssignedFixtureModelView.FixtureWattage = value.Value;
                        }
                    }
                }
            }
        }

        public uint? LampWattage
        {
            get
            {
                // Folds lamp wattage the same way and caches the common value, or null, in
                // lampWattage.
                lampWattage = null;
                foreach (var fixtureAssign in AssociatedFixtureAssignmentModelViewCollection)
                {
                    if (lampWattage == null)
                        lampWattage = fixtureAssign.AssignedFixtureModelView.LampWattage;

                    if (lampWattage != fixtureAssign.AssignedFixtureModelView.LampWattage)
                    {
                        lampWattage = null;
                        break;
                    }
                }

                return lampWattage;
            }
            set
            {
                // Same guard as the other aggregate setters; a null value is a no-op rather than a
                // clear.
                if (lampWattage != value && value != null)
                {
                    foreach (var fixtureAssign in AssociatedFixtureAssignmentModelViewCollection)
                    {
                        if (!fixtureAssign.AssignedFixtureModelView.IsUserDefined)
                        {
                            fixtureAssign.AssignedFixtureModelView.LampWattage = value.Value;
                        }
                    }
                }
            }
        }

        public FixtureModelView AssignedFixtureModelView
        {
            // Returns the first assignment's fixture when there is exactly one assignment or when
            // no assigned fixture is user-defined. A multi-assignment load with any user-defined
            // fixture gives null. FixtureAssignmentModelView reads index 0, so this expects at
            // least one assignment.
            get { return this.AssociatedFixtureAssignmentModelViewCollection.Count == 1 || this.AssociatedFixtureAssignmentModelViewCollection.All(fa => !fa.AssignedFixtureModelView.IsUserDefined) ?
                this.FixtureAssignmentModelView.AssignedFixtureModelView : null; }
        }

        public virtual ZoneModelView AssociatedZone
        {
            get
            {
                // A null zone returns null. HVAC zones get an HVACZoneModelView from the cache so
                // callers see the subtype, and all other zones get a plain ZoneModelView.
                if (this.SwitchLeg.AssociatedZone == null)
                {
                    return null;
                }

                return this.SwitchLeg.AssociatedZone is HVACZone
                    ? ModelViewCache.GetModelView<HVACZoneModelView>(this.SwitchLeg.AssociatedZone)
                    : ModelViewCache.GetModelView<ZoneModelView>(this.SwitchLeg.AssociatedZone);
            }
        }

        public GainGroupModelView GainGroupAssignedTo
        {
            get { return this.SwitchLeg.GainGroupAssignedTo == null ? null : ModelViewCache.GetModelView(this.SwitchLeg.GainGroupAssignedTo, typeof(GainGroupModelView)) as GainGroupModelView; }
            // The setter does not store the value; it only raises GainGroupAssignedTo.
            // SwitchLegModelView_PropertyChanged turns that into a recount of sensor-assigned
            // daylightables for the area and zone.
            set
            {
                OnPropertyChanged(nameof(this.GainGroupAssignedTo));
            }
        }

        public ushort? LightLevel
        {
            // Reads the live level from the runtime domain object, which must be a
            // SwitchLegRuntimeDomainObject or the cast throws.
            get { return ((SwitchLegRuntimeDomainObject)this.SwitchLeg.RuntimeDomainObject).LightLevel; }
        }

        public bool IsDimmedLoad
        {
            get
            {
                return this.LoadType.IsLoadTypeDimmable();
            }
        }

        public bool IsDaliLoad
        {
            get { return this.LoadType.IsDALI(); }
        }

        public bool CanRetainDaylightAssignmentOnLoadChange(LoadType changedLoadType)
        {
            return this.SwitchLeg.CanRetainDaylightAssignmentOnLoadChange(changedLoadType);
        }

        public virtual SwitchLegControllerModelView SwitchLegControllerAssignedTo
        {
            get
            {
                if (this.SwitchLeg.SwitchLegControllerAssignedTo != null)
                {
                    // Channel controllers get a ChannelSwitchLegControllerModelView from the
                    // cache, and every other controller type gets a plain
                    // SwitchLegControllerModelView. Both are returned as the base type.
                    return this.SwitchLeg.SwitchLegControllerAssignedTo.ObjectType == ObjectType.ChannelSwitchLegController ? ModelViewCache.GetModelView(this.SwitchLeg.SwitchLegControllerAssignedTo, typeof(ChannelSwitchLegControllerModelView)) as SwitchLegControllerModelView : ModelViewCache.GetModelView(this.SwitchLeg.SwitchLegControllerAssignedTo, typeof(SwitchLegControllerModelView)) as SwitchLegControllerModelView;
                }

                return null;
            }
        }

        [SuppressMessage("Gulliver", "SACS1003:Symbol should have declared API documentation.", Justification = "Changes pending with UX, Internal team. For Preview this warning is not valid.")]
        public ushort LowEnd
        {
            get { return this.SwitchLeg.LowEnd; }
            set
            {
                // Writes only on a real change, so setting the current value never reaches the
                // domain. A domain LowEnd or HighEnd notification is forwarded to the zone and
                // re-raises IsCustomized.
                if (this.SwitchLeg.LowEnd != value)
                {
                    this.SwitchLeg.LowEnd = value;
                }
            }
        }

        [SuppressMessage("Gulliver", "SACS1003:Symbol should have declared API documentation.", Justification = "Changes pending with UX, Internal team. For Preview this warning is not valid.")]
        public DaylightingDesignType DaylightingDesignType
        {
            get { return this.SwitchLeg.DaylightingDesignType; }
            set
            {
                // Same change-only write. The domain notification for DaylightingDesignType
                // updates the parent area and the zone.
                if (this.SwitchLeg.DaylightingDesignType != value)
                {
                    this.SwitchLeg.DaylightingDesignType = value;
                }
            }
        }

        public ushort HighEnd
        {
            get { return this.SwitchLeg.HighEnd; }
            set
            {
                // Change-only write, handled downstream the same way as LowEnd.
                if (this.SwitchLeg.HighEnd != value)
                {
                    this.SwitchLeg.HighEnd = value;
                }
            }
        }

        /// <summary>
        /// Built once in InitializeMyself over the domain object's observable fixture assignments.
        /// Many getters here index it at 0 or fold over it.
        /// </summary>
        public FixtureAssignmentModelViewCollection AssociatedFixtureAssignmentModelViewCollection { get; private set; }

        public byte AbsoluteMinimumLevel
        {
            get { return this.SwitchLeg.AbsoluteMinimumLevel; }
            // Written by name through SetProperty. The domain AbsoluteMinimumLevel notification is
            // forwarded to the zone under the same name.
            set { this.SwitchLeg.SetProperty("AbsoluteMinimumLevel", value); }
        }

        [SuppressMessage("Gulliver", "SACS1003:Symbol should have declared API documentation.", Justification = "Changes pending with UX, Internal team. For Preview this warning is not valid.")]
        public bool EmergencyModeType
        {
            // Exposes the enum-valued domain mode as a flag through IsEmergencyModeType.
            get { return this.SwitchLeg.EmergencyModeType.IsEmergencyModeType(); }
            set
            {
                // On a real change, applies the mapped mode to the load and all its assigned
                // graphical objects. It then clears the level when turning off and tells the zone
                // that both the mode and the level moved.
                if (this.SwitchLeg.EmergencyModeType.IsEmergencyModeType() != value)
                {
                    this.SwitchLeg.SetEmergencyForSWLAndGraphicalItem(GetEmergencyModeType(value),
                        this.SwitchLeg.GetAssignedGraphicalObjects().ToList<GraphicalObjectBase>());

                    if (value == false)
                    {
                        // By now the getter already returns -1 because the mode is off, so this
                        // nested set returns early unless ContainsMixedEmergencyFixtures is true.
                        // In that case its reentrant EmergencyModeType = false lands in the else
                        // branch below, so the calls do not loop.
                        this.EmergencyLevel = -1;
                    }

                    if (this.AssociatedZone != null)
                    {
                        this.AssociatedZone.OnPropertyChanged(nameof(this.EmergencyModeType));//Update Emergency configuration value on the Zone level for Emergency attribute change
                        this.AssociatedZone.OnPropertyChanged(nameof(this.EmergencyLevel));//Update Emergency value on the Zone level for Emergency mode type change
                    }
                }
                else
                {
                    // When the flag already matches, the mode is applied again, but only to
                    // assigned graphical objects that are GraphicalObjectBase. The zone is not
                    // notified.
                    this.SwitchLeg.SetEmergencyForSWLAndGraphicalItem(GetEmergencyModeType(value),
                        this.SwitchLeg.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList());
                }
            }
        }

        public IGraphicalData GraphicalData
        {
            get { return this.SwitchLeg.GraphicalData; }
        }

        public bool ContainsMixedEmergencyFixtures
        {
            get
            {
                return this.SwitchLeg.ContainsMixedEmergencyFixtures;
            }
        }
        public PresetAssignmentModelView EmergencyModePresetAssignment
        {
            get
            {
                // Null when the domain load has no emergency preset; otherwise the cached preset
                // model view.
                var presetAssignment = this.SwitchLeg.EmergencyModePresetAssignment;
                PresetAssignmentModelView presetAssignmentMV = null;
                if (presetAssignment != null)
                {
                    presetAssignmentMV = ModelViewCache.GetModelView<PresetAssignmentModelView>(presetAssignment);
                }
                return presetAssignmentMV;
            }
        }

        public bool IsEmergencyModeSupported
        {
            get { return this.SwitchLeg.IsEmergencyModeSupported; }
        }

        public int EmergencyLevel
        {
            // -1 stands for emergency off or no known level. While emergency is on, relay loads
            // always report 100; other loads report their emergency preset's level, or -1 without
            // a preset.
            get
            {
                if (!this.EmergencyModeType)
                {
                    return -1;
                }
                else if (this.LoadType == LoadType.RelayLoad)
                {
                    return 100;
                }
                else if (EmergencyModePresetAssignment != null)
                {
                    return EmergencyModePresetAssignment.Level;
                }

                return -1;
            }
            set
            {
                // Proceeds on a changed value, or on any value while
                // ContainsMixedEmergencyFixtures is true, even one equal to the current level.
                if (value != this.EmergencyLevel || this.ContainsMixedEmergencyFixtures)
                {
                    if (value == -1)
                    {
                        // -1 switches emergency off, and the EmergencyModeType setter then handles
                        // clearing the level.
                        this.EmergencyModeType = false;
                    }
                    else
                    {
                        // Enables the mode before writing the preset level. Without an emergency
                        // preset assignment, only the mode and the domain-wide setting change.
                        this.EmergencyModeType = true;

                        if (this.EmergencyModePresetAssignment != null)
                        {
                            this.EmergencyModePresetAssignment.Level = value;
                        }
                        // Any explicit level marks the domain-wide emergency set-level type as
                        // Manual.
                        this.DomainModelView.Domain.DomainEmergencyMode.SetProperty("EmergencySetLevelType",
                            EmergencySetLevelType.Manual);
                    }

                    // Notifications are queued at Render priority rather than raised inline.
                    // Mixed-emergency state is then refreshed for this load or its group members,
                    // and finally the zone recomputes its emergency and nightlight summary.
                    this.RaisePropertyChangedEventAsync("EmergencyLevel", DispatcherPriority.Render);
                    this.RaisePropertyChangedEventAsync("EmergencyModeType", DispatcherPriority.Render);
                    this.RaisePropertyChangeForContainsMixedEmergencyForAllSwitchlegs();
                    UpdateAssociatedZone();
                }
            }
        }

        public Dictionary<int, string> ColorTempEmergencyValues
        {
            get
            {
                // Builds a fresh dictionary on each read: the load's color-temperature values at
                // 100 and 75, plus -1 for the localized LegacyNo label. The initializer calls Add,
                // so the two computed keys must differ from each other and from -1.
                return new Dictionary<int, string>
                {
                    { SwitchLeg.GetColorTempLevelValue(100),SwitchLeg.GetColorTempLevelValue(100).ToString()},
                    { SwitchLeg.GetColorTempLevelValue(75),SwitchLeg.GetColorTempLevelValue(75).ToString()},
                    { -1, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LegacyNo) }
                };
            }
        }

        public Dictionary<int, string> ColorTempNightLightValues
        {
            get
            {
                // Same shape as ColorTempEmergencyValues, but with the 25 level in place of 75.
                return new Dictionary<int, string>
                {
                    { SwitchLeg.GetColorTempLevelValue(100),SwitchLeg.GetColorTempLevelValue(100).ToString()},
                    { SwitchLeg.GetColorTempLevelValue(25),SwitchLeg.GetColorTempLevelValue(25).ToString()},
                    { -1, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LegacyNo) }
                };
            }
        }

        public void UpdateAssociatedZone()
        {
            // Does nothing for a load without a zone.
            if (this.AssociatedZone != null)
                this.AssociatedZone.UpdateEmergencyAndNightlight();
        }

        public int NightlightLevel
        {
            get
            {
                // Loads the preset level lazily while the cached field still holds -1. A stored
                // non-negative level is returned as is.
                if (this.NightlightPresetAssignment != null && this.nightlightLevel == -1)
                    this.nightlightLevel = this.NightlightPresetAssignment.Level;
                return this.nightlightLevel;
            }
            set
            {
                // Acts only on a change from the cached field. -1 turns nightlight off and caches
                // -1. Any other value turns nightlight on and writes it to the nightlight preset,
                // which this expects to exist once IsNightLight is true.
                if (value != this.nightlightLevel)
                {
                    if (value == -1)
                    {
                        this.IsNightLight = false;
                        this.nightlightLevel = value;
                    }
                    else
                    {
                        this.IsNightLight = true;
                        this.NightlightPresetAssignment.Level = value;
                        this.nightlightLevel = value;
                    }

                    this.RaisePropertyChangedEventAsync("NightlightLevel", DispatcherPriority.Render);
                    this.UpdateAssociatedZone();
                }
            }
        }

        public bool IsNightLight
        {
            get { return this.SwitchLeg.IsNightLight; }
            set
            {
                // Written by name, then announced asynchronously at Render priority.
                this.SwitchLeg.SetProperty("IsNightLight", value);
                this.RaisePropertyChangedEventAsync("IsNightLight", DispatcherPriority.Render);
            }
        }

        public PresetAssignmentModelView NightlightPresetAssignment
        {
            get
            {
                var presetAssignment = this.SwitchLeg.NightlightPresetAssignment;
                PresetAssignmentModelView presetAssignmentMV = null;
                if (presetAssignment != null)
                {
                    presetAssignmentMV = ModelViewCache.GetModelView<PresetAssignmentModelView>(presetAssignment);
                }

                return presetAssignmentMV;
            }
        }

        public bool IsNightlightCompatible
        {
            get
            {
                return this.LoadType.SupportsNightlight();
            }
        }

        public FixtureAssignmentModelView FixtureAssignmentModelView
        {
            get
            {
                // Always index 0, so callers must only read this while at least one assignment
                // exists.
                return this.AssociatedFixtureAssignmentModelViewCollection[0];
            }
        }

        public FixtureAssignmentModelView UserDefineFixtureAssignmentModelView
        {
            get
            {
                // Returns the first assignment whose fixture is user-defined, or null when there
                // is none; the Count check makes an empty collection give null.
                if (this.AssociatedFixtureAssignmentModelViewCollection.Count > 0 && this.AssociatedFixtureAssignmentModelViewCollection.Any(fxtureAssignment => fxtureAssignment.AssignedFixtureModelView.IsUserDefined == true))
                {
                    return this.AssociatedFixtureAssignmentModelViewCollection.First(fxtureAssignment => fxtureAssignment.AssignedFixtureModelView.IsUserDefined == true);
                }

                return null;
            }
        }

        public LoadType LoadType
        {
            get { return SwitchLeg.LoadType; }
        }

        public string ControllableOutputNumber
        {
            get { return this.SwitchLeg.ControllableOutputNumber; }
            // Trims surrounding whitespace before storing; null is stored as null.
            set { this.SwitchLeg.ControllableOutputNumber = value == null ? value : value.Trim(); }
        }

        public string Feed
        {
            get { return this.SwitchLeg.Feed; }
            // Same trimming rule as ControllableOutputNumber.
            set { this.SwitchLeg.Feed = value == null ? value : value.Trim(); }
        }

        [SuppressMessage("Gulliver", "SACS1003:Symbol should have declared API documentation.", Justification = "Changes pending with UX, Internal team. For Preview this warning is not valid.")]
        public byte ElectronicBypassLevel
        {
            get 
            {
                // Reuses EmergencyLevel through a string round trip, and only text that parses as
                // a byte survives. Off (-1) and anything above 255, such as 65280, therefore read
                // as 0. Example: level 75 reads 75.
                byte level = 0;
                byte.TryParse(this.EmergencyLevel.ToString(), out level);
                return level;
            }
            // Delegates to EmergencyLevel, so writing here can switch emergency mode on and mark
            // the set-level type Manual.
            set { this.EmergencyLevel = value; }
        }

        public byte ManualOverrideLevel
        {
            get { return this.SwitchLeg.ManualOverrideLevel; }
            set { this.SwitchLeg.ManualOverrideLevel = value; }
        }

        public LevelValuesForSwitchedLoad ManualOverrideLevelForSwitchedLoads
        {
            // Reinterprets the stored byte as LevelValuesForSwitchedLoad. A domain
            // ManualOverrideLevel notification also re-raises this name.
            get { return (LevelValuesForSwitchedLoad)this.ManualOverrideLevel; }
            set
            {
                // Narrows the enum back to a byte and raises the name immediately, besides the
                // domain notification path.
                this.ManualOverrideLevel = (byte)value;
                this.RaisePropertyChangedEvent("ManualOverrideLevelForSwitchedLoads");
            }
        }

        public bool AFCI
        {
            get { return this.SwitchLeg.AFCI; }
            set { this.SwitchLeg.AFCI = value; }
        }

        public VoltageTypes Voltage
        {
            get { return this.SwitchLeg.Voltage; }
            set
            {
                if (this.SwitchLeg.Voltage != value)
                {
                    this.SwitchLeg.Voltage = value;
                }
            }
        }

        public PhaseControl PhaseControl
        {
            get { return this.SwitchLeg.PhaseControl; }
            set { this.SwitchLeg.PhaseControl = value; }
        }

        public bool VoltageCompensationAlgorithm
        {
            get { return this.SwitchLeg.VoltageCompensationAlgorithm; }
            set { this.SwitchLeg.VoltageCompensationAlgorithm = value; }
        }

        public bool SoftStart
        {
            get { return this.SwitchLeg.SoftStart; }
            set { this.SwitchLeg.SoftStart = value; }
        }

        public Slushing Slushing
        {
            get { return this.SwitchLeg.Slushing; }
            set { this.SwitchLeg.Slushing = value; }
        }

        public SoftwarePll SoftwarePll
        {
            get { return this.SwitchLeg.SoftwarePll; }
            set { this.SwitchLeg.SoftwarePll = value; }
        }

        public float JogTime
        {
            // Stored as a byte count scaled by 80/1000 on read. Example: a stored 25 reads as 25 ×
            // 80 / 1000 = 2.0.
            get { return (float)this.SwitchLeg.JogTime * 80 / 1000; }
            set
            {
                // Reverses the scale and truncates: 1.0 gives 12.5, stores 12 and reads back 0.96.
                // The decimal-to-byte cast throws OverflowException once the scaled value reaches
                // 256, which happens for inputs from 20.48 up.
                var tmp = value * 1000;
                tmp /= 80;
                this.SwitchLeg.JogTime = (byte)(decimal)tmp;
            }
        }

        public float TimeToOff
        {
            // Stored byte scaled by 1024/100 on read. Example: a stored 50 reads as 50 × 1024 /
            // 100 = 512.0.
            get { return (float)this.SwitchLeg.TimeToOff * 1024 / 100; }
            set
            {
                // Inverse scale with truncation: 100 gives 9.765625, stores 9 and reads back
                // 92.16. Inputs from 2621.44 scale to 256 or more and make the decimal-to-byte
                // cast throw OverflowException.
                var tmp = value * 100;
                tmp /= 1024;
                this.SwitchLeg.TimeToOff = (byte)(decimal)tmp;
            }
        }

        public InterlockDelay InterlockDelay
        {
            get { return this.SwitchLeg.InterlockDelay; }
            set { this.SwitchLeg.InterlockDelay = value; }
        }

        public JogToLatchTime JogToLatchTime
        {
            get { return this.SwitchLeg.JogToLatchTime; }
            set { this.SwitchLeg.JogToLatchTime = value; }
        }


        /// <summary>
        /// gets the full path without area, with the load name after the zone path
        /// </summary>
        public override string FullPathWithoutAreaWithAngleSeparator
        {
            get
            {
                // Requires an associated zone. Example: zone path P and load name Load 1 give "P
                // (Load 1)".
                return string.Format(CultureInfo.CurrentCulture, "{0} ({1})", this.AssociatedZone.FullPathWithoutAreaWithAngleSeparator, this.Name);
            }
        }

        public uint TotalFixtureQuantity
        {
            get { return this.SwitchLeg.TotalFixtureQuantity; }
            set
            {
                // Rejected with NotSupportedException for multi-fixture loads.
                if (IsMultipleFixtureLoad)
                    throw new NotSupportedException("Total fixtureQuantity can not be set for multi fixture load.");
                // Zero and unchanged values are ignored; otherwise the whole count is written to
                // the first assignment's NumberOfFixtures.
                if (this.TotalFixtureQuantity != value && value > 0)
                {
                    this.AssociatedFixtureAssignmentModelViewCollection.First().NumberOfFixtures = value;
                }
            }
        }

        public uint TotalWattage
        {
            get { return this.SwitchLeg.TotalWattage; }
        }

        public bool IsLowEndHighEndEditable
        {
            get
            {
                // Editability is decided by load type alone through LoadTypeDefaultValues.
                return LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(LoadType);
            }

        }

        public Dictionary<int, string> EmergencyValues
        {
            get
            {
                // Built once per load type. Keys 100, 75, 0 and -1 map to localized bypass-high,
                // bypass-low, on and off labels. DomainObject_PropertyChanged clears the cache on
                // a LoadType change.
                if (this.emergencyValues == null)
                {
                    IBelridorI18NReaderInstance ILI18NReader = BelridorI18NReader.GetReader().GetInstance();
                    this.emergencyValues = new Dictionary<int, string>();
                    this.emergencyValues.Add(100, ILI18NReader.GetString(I18NStringKey.ElectronicBypassHighAndOff100));
                    this.emergencyValues.Add(75, ILI18NReader.GetString(I18NStringKey.ElectronicBypassLowAndOff75));
                    this.emergencyValues.Add(0, ILI18NReader.GetString(I18NStringKey.ON));
                    this.emergencyValues.Add(-1, ILI18NReader.GetString(I18NStringKey.Off));

                    // The extra 65280 entry, labelled LegacyDimming, appears only for DALI or
                    // T-series load types.
                    if (IsDaliLoad || this.LoadType.IsTSeries())
                    {
                        this.emergencyValues.Add(65280, ILI18NReader.GetString(I18NStringKey.LegacyDimming));
                    }
                }

                return this.emergencyValues;
            }
        }

        public AreaModelView ParentAreaModelView
        {
            get { return this.ParentModelView as AreaModelView; }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Only needed for returning a value and no external dependency needed to dispose")]
        public bool IsActivated
        {
            get
            {
                // A ballast link takes precedence: the load counts as activated when the device
                // owning the link's node is activated. Otherwise the controller's device counts if
                // it is activated or passes any of the three processor-related checks. A load with
                // neither link nor controller is not activated.
                var isActivated = false;
                if (AssociatedBallastLink != null)
                {
                    // load type is fluorescent if associated with LINK so check if LINK is activated
                    isActivated = ((IActivatableObjectModelView)AssociatedBallastLink.OwnerLinkNode.DeviceModelView).IsActivated;
                }
                else if (ZonableControllerModelView != null)
                {
                    if (ZonableControllerModelView.DeviceModelView.IsActivated || ZonableControllerModelView.DeviceModelView.IsHWICCODeviceAndAssignedOnProcessor() ||
                        ZonableControllerModelView.DeviceModelView.IsIntegraleDeviceAndAssignedOnProcessor() || ZonableControllerModelView.DeviceModelView.IsDeviceControlledByQSLinkOfProcessor())
                    {
                        isActivated = true;
                    }
                }
                return isActivated;
            }
        }

        #endregion
        #region Constructor & Initialization

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);

            // Seeds PreviousControlType from the current ControlType;
            // SwitchLegModelView_PropertyChanged re-seeds it on each LoadType change.
            this.PreviousControlType = this.ControlType;
            // Wraps the domain's observable assignments with this view as owner. This runs before
            // the subscription below.
            this.AssociatedFixtureAssignmentModelViewCollection = new FixtureAssignmentModelViewCollection(this.SwitchLeg.ObservableFixtureAssignments, this);

            UpdateProductOptionsVisibility();

            // Subscribes to this view's own notifications, so names raised anywhere in the class
            // pass through SwitchLegModelView_PropertyChanged.
            this.PropertyChanged += this.SwitchLegModelView_PropertyChanged;
        }

        /// <summary>
        /// Runs after the base handling and switches on the domain property name. Level and
        /// emergency names are forwarded to the zone. Zone, load type and controller changes fan
        /// out to panels, areas, groups and fixture assignments. Derived properties on this view
        /// are re-raised.
        /// </summary>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case "AbsoluteMinimumLevel":
                case "LowEnd":
                case "HighEnd":
                case "ElectronicBypassLevel":
                case "ManualOverrideLevel":
                case "EmergencyModeType":
                    // Each of these names is forwarded to the zone unchanged, as long as the load
                    // has a zone.
                    if (this.AssociatedZone != null)
                    {
                        this.AssociatedZone.OnPropertyChanged(e.PropertyName);
                    }
                    // ManualOverrideLevel also re-raises its enum view, and HighEnd or LowEnd
                    // re-raise IsCustomized.
                    if (e.PropertyName == "ManualOverrideLevel")
                        this.RaisePropertyChangedEvent("ManualOverrideLevelForSwitchedLoads");

                    if (e.PropertyName == "HighEnd" || e.PropertyName == "LowEnd")
                    {
                        this.RaisePropertyChangedEvent("IsCustomized");
                    }
                    break;
                case "AssociatedZone":
                    // On a zone change, the controller's parent device notifies its power supply
                    // output. An enclosure two levels up that is a DMX interface re-evaluates
                    // IsAllDMXZonesRemotelyAssigned. Then every fixture assignment hears
                    // AssociatedZone.
                    if (this.ZonableControllerModelView != null)
                    {
                        // Solspace will not have any 10V module associated for it so can be null.
                        var tenVModule = this.ZonableControllerModelView.ParentModelView as DeviceModelViewBase;
                        if (tenVModule != null && tenVModule.PowerSupplyOutputAssignedTo != null)
                        {
                            tenVModule.PowerSupplyOutputAssignedTo.OnPropertyChanged(e.PropertyName);
                        }
                        // Reads ParentModelView twice, so the controller is expected to have a
                        // parent model view here.
                        var panel = this.ZonableControllerModelView.ParentModelView.ParentModelView as EnclosureModelView;

                        if (panel != null && panel.EnclosureType == EnclosureType.DmxInterface)
                        {
                            panel.OnPropertyChanged("IsAllDMXZonesRemotelyAssigned");
                        }
                    }

                    this.AssociatedFixtureAssignmentModelViewCollection.ForEach(fa =>
                    {
                        fa.OnPropertyChanged(e.PropertyName);
                    });

                    break;
                case "LoadType":
                    // Panel updates happen only when the load has a zone. The project flags,
                    // nightlight and emergency support and the emergency option cache update on
                    // every load type change.
                    if (this.AssociatedZone != null)
                    {//added to udpate the DaliEmergencyGroup
                        this.AssociatedZone.OnPropertyChanged(e.PropertyName);

                        // update ComponentsToIC details
                        if (this.ZonableControllerModelView != null)
                        {
                            var panel = this.ZonableControllerModelView.ParentModelView.ParentModelView as EnclosureModelView;
                            if (panel != null)
                            {
                                if (panel.EnclosureType == EnclosureType.DmxInterface)
                                {
                                    panel.OnPropertyChanged("IsAllDMXZonesRemotelyAssigned");
                                }

                                if (panel.IsGenericPanel)
                                {
                                    panel.OnPropertyChanged(nameof(panel.Description));
                                }
                            }
                        }
                    }
                    UpdateProductOptionsVisibility();
                    //emergency value and nightlight value to update on property change
                    this.OnPropertyChanged("IsNightlightCompatible");
                    this.OnPropertyChanged("IsEmergencyModeSupported");
                    this.RaisePropertyChangedEventAsync("ContainsMixedEmergencyFixtures", DispatcherPriority.Render);
                    // Clearing the cache makes the next EmergencyValues read rebuild it for the
                    // new load type.
                    this.emergencyValues = null;
                    break;
                case "IsCustomized":
                    // Every switch-leg group containing this load is told first; then this view
                    // re-raises the name for its own bindings.
                    foreach (var swlg in this.AssociatedSwitchLegGroupModelViews)
                    {
                        swlg.OnPropertyChanged(e.PropertyName);
                    }
                    this.OnPropertyChanged(e.PropertyName);
                    break;
                case "ZonableControllerAssignedTo":
                    // The area's assigned count moves by one on each notification: up when a
                    // controller is present after the change, down when none is.
                    if (this.ZonableControllerModelView != null)
                    {
                        var area = this.ParentModelView as AreaModelView;
                        if (area != null)
                        {
                            area.AssignedSwitchLegObjectCount++;
                        }
                    }
                    else
                    {
                        var area = this.ParentModelView as AreaModelView;
                        if (area != null)
                        {
                            area.AssignedSwitchLegObjectCount--;
                        }
                    }
                    // Skipped for a load without a zone. Otherwise the zone's flags for assigned
                    // loads and multiple loads are refreshed, along with the area's
                    // user-assignable flag.
                    if (this.AssociatedZone != null)
                    {
                        this.AssociatedZone.OnPropertyChanged("IsAnySwitchLegAssignedForZone");
                        //Instead of regenerating collection, update the flag using this.
                        this.AssociatedZone.AreaModelView.UpdateHasUserAssignableObjects();
                        this.AssociatedZone.OnPropertyChanged("HasMultipleSwitchLeg");
                    }
                    // Interface properties are refreshed without the zone rebuilding its
                    // collections; then IsSmartLoad and the daylighting flag are re-raised.
                    this.RefreshInterfacesExceptCollection();
                    this.OnPropertyChanged(nameof(this.IsSmartLoad));
                    this.OnPropertyChanged(nameof(this.IsNonStairWellLightingControlType));
                    break;

                case "BallastInterface":
                    // A ballast interface change also has the zone refresh its collections.
                    this.RefreshInterfacesAndCollections();
                    this.OnPropertyChanged(nameof(this.IsSmartLoad));
                    break;
                case "TotalFixtureQuantity":
                    // Re-raises ContainsMixedEmergencyFixtures for this load, or for every load in
                    // its groups when it belongs to any.
                    this.RaisePropertyChangeForContainsMixedEmergencyForAllSwitchlegs();
                    break;
                case "NightlightLevel":
                    // Resyncs the cached field from the preset, or to -1 when there is none, so
                    // the lazy getter does not return a stale level.
                    this.nightlightLevel = this.NightlightPresetAssignment != null ? this.NightlightPresetAssignment.Level : -1;
                    this.OnPropertyChanged(nameof(this.NightlightLevel));
                    break;
                case "IsSmartLoadType":
                    this.OnPropertyChanged(nameof(this.IsSmartLoad));
                    break;
                // Updates the parent area's property and its in-fixture daylighting count, plus
                // the zone's HasDaylightingLoadAssignedToIFS flag.
                case nameof(DaylightingDesignType):
                    this.ParentAreaModelView?.OnPropertyChanged(nameof(this.DaylightingDesignType));
                    this.ParentAreaModelView?.UpdateDescendantInFixtureDaylightingProgrammedZonableCountProperty();
                    if (this.AssociatedZone != null)
                    {
                        this.AssociatedZone.OnPropertyChanged(nameof(ZoneModelView.HasDaylightingLoadAssignedToIFS));
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles this view's own notifications, including those raised by its setters and by
        /// DomainObject_PropertyChanged. Each is fanned out to dependent properties and to the
        /// zone, panel or area.
        /// </summary>
        private void SwitchLegModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "LoadType":
                    // Re-seeds PreviousControlType before ControlType is announced.
                    this.PreviousControlType = this.ControlType;
                    this.OnPropertyChanged(nameof(this.ControlType));
                    this.OnPropertyChanged(nameof(this.IsSmartLoad));
                    this.OnPropertyChanged(nameof(this.IsNonStairWellLightingControlType));
                    this.OnPropertyChanged(nameof(this.IsLoadTypeDMX));
                    if (this.AssociatedZone != null)
                    {
                        this.AssociatedZone.OnPropertyChanged("HaveIncompatibleDaylightSensorLoad");
                    }
                    // Raise/lower configuration is revisited only when a controller is assigned;
                    // the delegate itself also needs a zone.
                    if (this.ZonableControllerModelView != null)
                    {
                        this.UpdateRaiseLowerConfigurationIfRequired();
                    }

                    break;
                case "Voltage":
                    if (this.ZonableControllerModelView != null)
                    {
                        // Only generic panels re-raise Description and GenericPanelVoltage on a
                        // voltage change.
                        var panel = this.ZonableControllerModelView.ParentModelView.ParentModelView as EnclosureModelView;
                        if (panel != null && panel.IsGenericPanel)
                        {
                            panel.OnPropertyChanged(nameof(panel.Description));
                            panel.OnPropertyChanged(nameof(EnclosureModelView.GenericPanelVoltage));
                        }
                    }
                    break;
                case "GainGroupAssignedTo":
                    // The GainGroupAssignedTo setter raises this name. The area count is always
                    // updated, and the zone count only when a zone exists.
                    this.AreaModelView.UpdateDescendantSensorAssignedDaylightableCountProperty(this);
                    if (this.AssociatedZone != null)
                    {
                        this.AssociatedZone.UpdateDescendantSensorAssignedDaylightableCountProperty();
                    }
                    break;
                case nameof(this.IsSmartLoad):
                    this.OnPropertyChanged(nameof(this.CanAllowSingleFixtureOnly));
                    break;
                // AssignToLink and UnassignFromLink raise this name after the domain change.
                case "SwitchLegControllerAssignedTo":
                    //Emergency will get Changed in cascading operation
                    this.UpdateRaiseLowerConfigurationIfRequired();

                    //Daliflags will get changed.
                    this.UpdateDescendantDaliGroupAssignedZonableCountForAreaAndZone();
                    break;
                case "AssignedFixtureModelView":
                    //For Unassigned to Assigned fixture changes
                    this.OnPropertyChanged(nameof(this.IsNonStairWellLightingControlType));
                    //we should enable ContainsMixedEmergencyFixtures on fixture change as we some times enable ContainsMixedEmergencyFixtures from combo only
                    this.RaisePropertyChangedEventAsync("ContainsMixedEmergencyFixtures", DispatcherPriority.Render);
                    break;

            }
        }

        /// <summary>
        /// Delegates to the zone and does nothing for a load without one.
        /// </summary>
        private void UpdateRaiseLowerConfigurationIfRequired()
        {
            if (this.AssociatedZone != null)
            {
                this.AssociatedZone.UpdateRaiseLowerConfigurationIfRequired();
            }
        }


        /// <summary>
        /// With group membership, every load in every such group is notified, so a load in two
        /// groups hears it twice. With no groups, only this load is notified.
        /// </summary>
        private void RaisePropertyChangeForContainsMixedEmergencyForAllSwitchlegs()
        {
            //For switchleg group we need refresh the status of all the switchlegs in group
            if (this.AssociatedSwitchLegGroupModelViews.Any())
            {
                this.AssociatedSwitchLegGroupModelViews.SelectMany(swlg => swlg.AssociatedSwitchLegModelViews).ForEach(swlMV => swlMV.RaisePropertyChangedEventAsync("ContainsMixedEmergencyFixtures", DispatcherPriority.Render));
            }
            else
            {
                this.RaisePropertyChangedEventAsync("ContainsMixedEmergencyFixtures", DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// Updates the descendant sensor assigned switch leg count for area and zone.
        /// </summary>
        public void UpdateDescendantSensorAssignedSwitchLegCountForAreaAndZone()
        {
            // Performs the same updates as the GainGroupAssignedTo case, callable directly.
            this.AreaModelView.UpdateDescendantSensorAssignedDaylightableCountProperty(this);
            if (this.AssociatedZone != null)
            {
                this.AssociatedZone.UpdateDescendantSensorAssignedDaylightableCountProperty();
            }
        }

        /// <summary>
        /// Updates the descendant DALI group assigned zonable count for area and zone.
        /// </summary>
        public void UpdateDescendantDaliGroupAssignedZonableCountForAreaAndZone()
        {
            // Order: this view's DALI test flag, then the area's load properties and DALI count,
            // then the zone's DALI count, then the domain-wide emergency counts.
            this.OnPropertyChanged(nameof(this.SupportsDaliEmergencyTest));

            this.AreaModelView.UpdateDescendentLoadProperties();

            this.AreaModelView.UpdateDescendantDaliGroupAssignedZonableCountProperty(this);

            if (this.AssociatedZone != null)
            {
                this.AssociatedZone.UpdateDescendantDaliGroupAssignedZonableCountProperty();
            }

            this.DomainModelView.RaisePropertyChangedEvent("EmergencyLoadsNotAssignedToDaliEmergencyGroupCount");
            this.DomainModelView.RaisePropertyChangedEvent("IsEmergencyLoadPresent");
        }

        /// <summary>
        /// Reset selectedRowIndex For the Area and Zone
        /// </summary>
        public void ResetSelectedRowIndexForAreaAndZone()
        {
            // Updates indexes across all areas, not only the parent area.
            this.AreaModelView.UpdateSelectedRowIndexForAllAreas();
            if (this.AssociatedZone != null)
            {
                this.AssociatedZone.UpdateSelectedRowIndexForZone();
            }
        }

        public bool IsSwitchLegAssignedToZonableControllerNotToLink()
        {
            // A load not assigned to a link gives true outright. Otherwise the result is true only
            // if the controller's device has a first link node that is not deleted. This branch
            // dereferences ZonableControllerModelView, so it expects a controller whenever
            // IsAssignedToLink is true.
            return !this.IsAssignedToLink || (this.ZonableControllerModelView.DeviceModelView.LinkNodeModelViewCollection.Count > 0
                           && !this.ZonableControllerModelView.DeviceModelView.LinkNodeModelViewCollection[0].IsDeleted);
        }

        public void UpdateEmergencyAndNightlightWithDefaultValuesOnLoadTypeSwitch()
        {
            // Resets only loads with nightlight on and a nightlight-capable type: dimmed loads go
            // to 25, others to 100. IsDimmedLoad is re-raised either way.
            if (this.IsNightLight && this.IsNightlightCompatible)
            {
                if (this.IsDimmedLoad)
                {
                    this.NightlightLevel = 25;
                }
                /*SW24-1322: We can see the existing value in the UI for nightlight incase the load type is changed
                from dim to switching*/
                else
                {
                    this.NightlightLevel = 100;
                }
            }
            this.OnPropertyChanged(nameof(this.IsDimmedLoad));
        }

        /// <summary>
        /// Maps true to ElectronicBypassHighAndOff100 and false to ElectronicBypassOff.
        /// </summary>
        private static EmergencyModeType GetEmergencyModeType(bool value)
        {
            if (value)
                return DomainObjects.EmergencyModeType.ElectronicBypassHighAndOff100;
            return DomainObjects.EmergencyModeType.ElectronicBypassOff;
        }

        /// <summary>
        /// Static and project-wide: re-raises the four product-presence flags on the
        /// ProjectModelView singleton. It runs on initialization and on every load type change.
        /// </summary>
        internal static void UpdateProductOptionsVisibility()
        {
            ProjectModelView.GetInstance.OnPropertyChanged(nameof(ProjectModelView.IsBelridorFixtureLoadAdded));
            ProjectModelView.GetInstance.OnPropertyChanged(nameof(ProjectModelView.IsEcoSystemEmbeddedFixtureLoadAdded));
            ProjectModelView.GetInstance.OnPropertyChanged(nameof(ProjectModelView.IsLedFixtureLoadAdded));
            ProjectModelView.GetInstance.OnPropertyChanged(nameof(ProjectModelView.IsBallastsAndDriversAdded));
        }

        #endregion
        #region Methods
        /// <summary>
        /// Only validates; the domain object decides and nothing changes.
        /// </summary>
        public BusinessRuleValidationResult CanAssignToLink(LinkModelView linkModelView, uint? addressOnLink)
        {
            return SwitchLeg.ValidateAssignmentOfSwitchLegToLink(linkModelView.Link, addressOnLink);
        }

        public void AssignToLink(LinkModelView linkModelView, uint? addressOnLink)
        {
            // Fetches the Link by the model view's Id, then raises SwitchLegControllerAssignedTo
            // so the handler updates raise/lower configuration and DALI counts.
            this.SwitchLeg.AssignSwitchLegToLink(Link.Fetch(linkModelView.Id), addressOnLink);
            this.OnPropertyChanged("SwitchLegControllerAssignedTo");
        }

        public void UnassignFromLink()
        {
            // Raises the same notification as AssignToLink, so the same follow-up updates run.
            this.SwitchLeg.UnassignFromLink();
            this.OnPropertyChanged("SwitchLegControllerAssignedTo");
        }
        /// <summary>
        /// gets the full path for the switchleg
        /// </summary>
        /// <returns>the full path</returns>
        public override string GetFullPath()
        {
            // Example: parent path A\B and display name L give A\B\L.
            return this.ParentModelView.GetFullPath() + "\\" + this.SwitchLeg.DisplayName;
        }

        public bool IsAssignedToNonSystemDevice()
        {
            // True only for a controller whose device class is None; no controller gives false.
            return this.ZonableControllerModelView != null && this.ZonableControllerModelView.DeviceModelView.DeviceClassType == DeviceClass.None;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Proper need validation done internally throwing proper exception.")]
        public void UpdateFeedForAllSWLCAssignedToDevice(string feed)
        {
            // Both feed updates pass the raw string to the domain object; unlike the Feed setter,
            // neither trims it here.
            this.SwitchLeg.UpdateFeedValue(feed);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Proper need validation done internally throwing proper exception.")]
        public void UpdateFeedForCurrentSwitchLeg(string feed)
        {
            this.SwitchLeg.UpdateFeedValueOnCurrentSwitchLeg(feed);
        }

        public bool IsFeedUpdationRequired()
        {
            return this.SwitchLeg.IsFeedUpdationRequired();
        }

        public bool CanSetEmptyFeed()
        {
            return this.SwitchLeg.CanSetEmptyFeed();
        }

        public bool SupportsDaylighting()
        {
            return this.SwitchLeg.SupportsDaylighting();
        }

        public bool IsAssignedOnController()
        {
            // Checks the domain reference directly, so it is true even for controller types that
            // ZonableControllerModelView maps to null.
            return SwitchLeg.ZonableControllerAssignedTo != null;
        }

        public ZoneParameters ZoneParameters 
        { 
            get
            {
                return SwitchLeg.GetZoneParameters();
            }
        }

        public void UpdateParentSelectedRowIndex()
        {
            // Selects the row just after the gain group's position, so sort order 2 gives zone row
            // index 3. It needs both a gain group and a zone; otherwise nothing changes.
            if (this.GainGroupAssignedTo != null)
            {
                int sortOrder = GainGroupAssignedTo.SortOrder + 1;
                if (AssociatedZone != null)
                {
                    AssociatedZone.SelectedRowIndex = sortOrder;
                }
            }
        }

        public bool IsAssignedToTenVoltModuleSupportedEnclosure
        {
            get
            {
                bool tvmSupportedPanel = false;
                // True only when the controller's grandparent model view is an enclosure reporting
                // IsTVMSupported.
                if (this.ZonableControllerModelView != null)
                {
                    var panel = this.ZonableControllerModelView.ParentModelView.ParentModelView as EnclosureModelView;
                    if (panel != null)
                    {
                        if (panel.IsTVMSupported)
                        {
                            tvmSupportedPanel = true;
                        }
                    }
                }
                return tvmSupportedPanel;
            }
        }

        public void AssignFixtureGroup(FixtureGroupModelView fixtureGroup, FixtureAssignmentModelView fixtureAssignment)
        {
            this.SwitchLeg.AssignFixtureGroup(fixtureGroup.FixtureGroup, fixtureAssignment.FixtureAssignment);
        }

        public ReadOnlyCollection<SwitchLegGroupModelView> AssociatedSwitchLegGroupModelViews
        {
            get
            {
                // Builds a new read-only list on each read, mapping each domain group to its
                // cached model view.
                return this.SwitchLeg.GetAssociatedSwitchLegGroups()
                    .Select(swlg => ModelViewCache.GetModelView<SwitchLegGroupModelView>(swlg)).ToList().AsReadOnly();
            }
        }

        public IZonableControllerModelView ZonableControllerModelView
        {
            get
            {
                var zonableControllerModelView = (IZonableControllerModelView)null;

                // Pattern-matches the domain controller. Switch-leg controllers reuse
                // SwitchLegControllerAssignedTo, so channel controllers keep their subtype.
                // Emitter controllers come from the cache, and null or any other type gives null.
                switch (this.SwitchLeg.ZonableControllerAssignedTo)
                {
                    case SwitchLegController switchLegCntrlr:
                        zonableControllerModelView = this.SwitchLegControllerAssignedTo;
                        break;
                    case EmitterController emitterController:
                        zonableControllerModelView = ModelViewCache.GetModelView<EmitterControllerModelView>(emitterController);
                        break;
                }

                return zonableControllerModelView;
            }
        }
        /// <summary>
        /// Gets or sets property value to reset the SupportsDaliEmergencyTest flag in unitUI
        /// </summary>
        public bool SupportsDaliEmergencyTest
        {
            get
            {
                // Requires an assigned controller and a load type that supports the DALI emergency
                // test.
                return this.ZonableControllerModelView != null && this.LoadType.IsLoadTypeSupportDaliEmergencyTest();
            }
            set
            {
                // The setter ignores the value and only re-raises the name, so any assignment
                // makes bindings re-read the computed getter.
                this.RaiseCallerPropertyChangedEvent("SupportsDaliEmergencyTest");
            }
        }

        /// <summary>
        /// Gets a value indicating whether load is assigned to any dali group.
        /// </summary>
        public bool IsLoadAssignedToAnyDAliGroup
        {
            get
            {
                // False without DALI test support; otherwise true when the controller has a DALI
                // emergency test group.
                return this.SupportsDaliEmergencyTest && this.ZonableControllerModelView?.DaliEmergencyTestGroupAssignedTo != null;
            }
        }

        public ushort MinAllowableHighEnd
        {
            get
            {
                // Each allowable bound is recomputed by the domain object on every read.
                return SwitchLeg.MinAllowableHighEnd();
            }
        }

        public ushort MaxAllowableHighEnd
        {
            get
            {
                return SwitchLeg.MaxAllowableHighEnd();
            }
        }

        public ushort MinAllowableLowEnd
        {
            get
            {
                return SwitchLeg.MinAllowableLowEnd();
            }
        }

        public ushort MaxAllowableLowEnd
        {
            get
            {
                return SwitchLeg.MaxAllowableLowEnd();
            }
        }

        public void AddNewFixtureAssignment()
        {
            // Fixture assignment changes go to the domain object; the view collection wraps the
            // domain's observable assignments.
            SwitchLeg.AddNewFixtureAssignment();
        }

        public void MoveFixtureAssignmentModelView(FixtureAssignmentModelView fixtureAssignmentModelView)
        {
            SwitchLeg.MoveFixtureAssignment(fixtureAssignmentModelView.FixtureAssignment);
        }

        public void SetHighEndAndLowEndValues(ushort newHighEnd, ushort newLowEnd)
        {
            // Sets both ends in one domain call, while the LowEnd and HighEnd setters each write
            // one end.
            SwitchLeg.SetHighEndAndLowEndValues(newHighEnd, newLowEnd);
        }

        public ushort GetColorTempPercentage(ushort levelValue)
        {
            return SwitchLeg.GetColorTempPercentage(levelValue);
        }

        public string GetAssociatedLoadName()
        {
            // Returns the model view's Name, not the SwitchLeg.DisplayName that GetFullPath uses.
            return Name;
        }

        /// <summary>
        /// Passes every argument unchanged to the runtime domain object, which must implement
        /// IGotoLoadRuntimeDomainObject or the cast throws.
        /// </summary>
        public void GoToLoadState(ushort? level, ushort fadeTime, ushort delay, double? chromaticityX, double? chromaticityY, byte? vibrancy, int? warmDimCurveId, ushort? cct)
        {
            ((IGotoLoadRuntimeDomainObject)SwitchLeg.RuntimeDomainObject).GoToLoadState(level, fadeTime, delay, chromaticityX, chromaticityY, vibrancy, warmDimCurveId, cct);
        }
        #endregion
    }
}
