/*
 * Wraps an HVACZone domain object for the WPF UI. Capability flags, power ratings and schedule
 * actions pass straight through to that object, and this class adds view-only logic on top. Many
 * answers depend on AssignedController, which is read from the controller of the first assigned
 * switch leg. When that controller's parent is a ThirdPartyDeviceModelView, third-party rules
 * apply to the operating-mode list, the sensor counts, the preset level overlay and device
 * compatibility. Daily schedules are exposed in two ways: a lazily built model-view collection,
 * and a CompositeCollection that adds one trailing placeholder entry after it. Domain property
 * changes are relayed as view notifications, and a change to HasBACNetId is also pushed to every
 * sibling zone in the same area.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.Diagnostics;
using Belridor.Gulliver.Infrastructure.HVAC;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Windows.Data;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Model view for one HVAC zone. The underlying domain object must be an HVACZone, because the
    /// internal HVACZone property casts DomainObject with no check.
    /// </summary>
    public class HVACZoneModelView : ZoneModelView
    {
        #region Private Variables

        /// <summary>
        /// Filled on the first read of AvailableOperatingModesList and never rebuilt here, so a
        /// later change of controller does not alter the cached list.
        /// </summary>
        private List<OperatingModes> availableOperatingModesList;
        private HvacDailyScheduleModelViewCollection hvacDailyScheduleModelViewCollection;
        private CompositeCollection hvacDailyScheduleCompositeCollection;
        /// <summary>
        /// Running total that only changes through deltas passed to
        /// UpdateTheActiveAssignableObjectCount; nothing here recounts it from the associations.
        /// </summary>
        private int descendantActiveSensorAssociationCount;
        /// <summary>
        /// Preset overlay state written by UpdateLevelValue: LevelValue holds the common level, and
        /// isVaryingLevelValue is true when that level is null.
        /// </summary>
        private bool isVaryingLevelValue;
        private ParameterValueDisplayObject levelValue;

        #endregion

        #region Public Constants...

        /// <summary>
        /// Maximum of four Palladiom thermostats are allowed per HVAC zone
        /// </summary>
        public const int MaxAllowingThermostatPerHVACZone = 4;

        #endregion

        #region Internal Properties...


        /// <summary>
        /// Property to return the model object (HVACZone) associated with this model view (HVACZoneModelView)
        /// </summary>
        internal HVACZone HVACZone => (HVACZone)DomainObject;

        #endregion

        #region Protected methods...

        /// <summary>
        /// Initializes the HVAC Zone model view
        /// </summary>
        /// <param name="domainObject"></param>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
        }

        /// <summary>
        /// Gets the operating modes that the zone can allow
        /// </summary>
        /// <returns>List containing the operation modes available for HVAC Zone</returns>
        protected List<OperatingModes> OperatingModesAvailableForZone()
        {
            // Every OperatingModes value except Unknown, in enum declaration order, as a new list
            // on each call, so the removal below cannot affect other callers.
            List<OperatingModes> operatingModesList =
                Enum.GetValues(typeof(OperatingModes))
                    .Cast<OperatingModes>()
                    .Where(operatingMode => operatingMode != OperatingModes.Unknown)
                    .ToList();
            // When there is no controller, or it is another kind of model view, the cast gives
            // null and the full list is returned unchanged.
            ThirdPartyDeviceModelView thirdPartyDeviceModelView = AssignedController as ThirdPartyDeviceModelView;

            if (thirdPartyDeviceModelView != null && thirdPartyDeviceModelView.ModelInfo.IsAirzoneWhiteLabelController())
            {
                // EcoOff is removed only for a third-party controller whose ModelInfo passes
                // IsAirzoneWhiteLabelController; every other mode stays.
                operatingModesList.Remove(OperatingModes.EcoOff);
            }

            return operatingModesList;
        }

        #endregion

        #region Public methods...

        /// <summary>
        /// Gets the count of all the sensors (assigned to the HVAC controller)
        /// sensor will only add in the count if it is assignable
        /// </summary>
        public int DescendantAssignableSensorAssociationCount
        {
            get
            {
                // Stays 0 when the zone has no controller or the controller is not third-party;
                // otherwise the controller's own count is returned as it stands.
                int descendantAssignableSensorAssociationcount = 0;
                ThirdPartyDeviceModelView thirdPartyDeviceModelView = AssignedController as ThirdPartyDeviceModelView;

                if (thirdPartyDeviceModelView != null)
                {
                    descendantAssignableSensorAssociationcount = thirdPartyDeviceModelView.DescendantAssignableSensorAssociationCount;
                }

                return descendantAssignableSensorAssociationcount;
            }
        }
        #endregion

        #region Public Properties...

        /// <summary>
        /// Indicates how many programmable sensorAssociations (links and settings) are active to this zone.
        /// Key value here - not all associations may be assignable, this count indicate only active assigned objects count
        /// </summary>
        /// <returns></returns>
        public int DescendantActiveSensorAssociationCount
        {
            get
            {
                return descendantActiveSensorAssociationCount;
            }
            set
            {
                // The equality guard stops PropertyChanged from firing on no-op writes, for
                // example when UpdateTheActiveAssignableObjectCount is given a delta of 0.
                if (descendantActiveSensorAssociationCount != value)
                {
                    descendantActiveSensorAssociationCount = value;
                    OnPropertyChanged("DescendantActiveSensorAssociationCount");
                }
            }
        }

        /// <summary>
        /// Property to get whether this zone supports setting fan speeds or not
        /// </summary>
        /// <returns></returns>
        public bool DoesSupportFanSpeeds => HVACZone.DoesSupportFanSpeeds;

        /// <summary>
        /// This and the neighbouring capability flags are read live from the domain object on each
        /// access; nothing is cached here.
        /// </summary>
        public bool DoesSupportSingleSetPoint => HVACZone.DoesSupportSingleSetPoint;

        public bool DoesSupportHalfDegreeCelsius => HVACZone.DoesSupportHalfDegreeCelsius;

        public bool DoesSupportDrift => HVACZone.DoesSupportDrift;

        /// <summary>
        /// Property to get the operating mode
        /// </summary>
        /// <returns></returns>
        public OperatingModes ValidOperatingModes => HVACZone.ValidHVACOperatingModes;

        /// <summary>
        /// BACNet ID defines in BACNet Manager
        /// </summary>
        public HVACZoneBACnetIDEnum HVACZoneBACNetID
        {
            get
            {
                // NONE is returned when the zone has no ID. Otherwise the stored number is cast to
                // the enum, and C# allows that cast even when the number matches no named member.
                HVACZoneBACnetIDEnum hVACZoneBACnetID = HVACZoneBACnetIDEnum.None;
                if (Zone.HasBACNetId)
                {
                    hVACZoneBACnetID = (HVACZoneBACnetIDEnum)Zone.BACNetId.Value;
                }
                return hVACZoneBACnetID;
            }
            set
            {
                uint bacNetID = (uint)value;
                // Zone.BACNetId is nullable here, so when the zone has no ID the comparison is
                // always unequal and any value, NONE included, goes to the manager.
                if (bacNetID != Zone.BACNetId)
                {
                    // The update runs between BeginEdit and EndEdit on the shared manager
                    // instance, and these three calls must stay in this order.
                    BACNetIdManager.GetManager().BeginEdit();
                    BACNetIdManager.GetManager().UpdateBACNetId(Zone, bacNetID);
                    BACNetIdManager.GetManager().EndEdit();
                }
            }
        }

        /// <summary>
        /// can assign bac-net ID to hvac zone
        /// </summary>
        /// <returns></returns>
        public bool CanAssignBACnetIDToHVACZone
        {
            get
            {
                // A zone that already holds an ID always returns true, so it can keep or change
                // its ID whatever the area total is.
                if (HasBACNetId == false)
                {
                    // Only non-deleted zones that already hold an ID are counted, and this zone is
                    // not one of them on this path. Example: if 5 other zones hold IDs, 5 <= 5
                    // gives true; if 6 do, the result is false.
                    return (AreaModelView.HVACZonesCollection.Count(hvac => hvac.IsDeleted == false && hvac.HasBACNetId == true) <= 5);
                }
                return true;
            }
        }

        /// <summary>
        /// Property to get the fan speeds
        /// </summary>
        /// <returns></returns>
        public FanSpeeds ValidFanSpeeds => HVACZone.ValidFanSpeeds;

        /// <summary>
        /// List containing the operating modes available for HVAC Zone
        /// </summary>
        public List<OperatingModes> AvailableOperatingModesList
        {
            get
            {
                // Built once for each model-view instance.
                if (availableOperatingModesList == null)
                {
                    availableOperatingModesList = OperatingModesAvailableForZone();
                }
                return availableOperatingModesList;
            }
        }

        /// <summary>
        /// To determine if HVAC Zone is assgined on Residential Thermostat
        /// </summary>
        public bool IsHvacZoneAssignedOnResidentialController => HVACZone.IsHvacZoneAssignedOnResidentialController;
        #endregion

        #region Methods...

        /// <summary>
        /// Update the descendant active sensor assocaition count
        /// </summary>
        /// <param name="updateCount"></param>
        public void UpdateTheActiveAssignableObjectCount(int updateCount)
        {
            // Applies the delta locally, which notifies only if the delta is nonzero, then
            // forwards the same delta to the area tagged as HvacZone so the area total moves with
            // it. Callers pass a negative number to decrement.
            DescendantActiveSensorAssociationCount += updateCount;
            AreaModelView.UpdateTheActiveAssignableObjectCount(updateCount, AssignObjectType.HvacZone);
        }

        public ControlStationDeviceModelView MasterPalladiomThermostat
        {
            get
            {
                // Gets the zone control UIs that have IsRemoteZone = false, then takes the first one.
                List<ZoneControlUIModelView> nonRemoteControls = AssociatedZoneControlUIModelViewCollection
                    .Where(zCUI => zCUI.IsRemoteZone == false)
                    .ToList<ZoneControlUIModelView>();

                // Precondition: at least one non-remote control UI must exist, because with an
                // empty list this index throws ArgumentOutOfRangeException.
                return nonRemoteControls[0].ParentControlStationDevice;
            }
        }

        /// <summary>
        /// To get HVAC operating modes ParameterValueDisplayObject list
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<ParameterValueDisplayObject> GetHvacOperatingModeDisplayParameterValues()
        {
            // The parameterless overload always uses AssignHvacZoneMode.
            return this.GetHvacOperatingModeDisplayParameterValues(AssignmentCommandType.AssignHvacZoneMode);
        }

        /// <summary>
        /// To get HVAC operating modes ParameterValueDisplayObject list
        /// </summary>
        /// <param name="assignmentCommandType"></param>
        /// <returns></returns>
        public ReadOnlyCollection<ParameterValueDisplayObject> GetHvacOperatingModeDisplayParameterValues(AssignmentCommandType assignmentCommandType)
        {
            List<ParameterValueDisplayObject> displayParameterValues = new List<ParameterValueDisplayObject>();

            // The domain results are copied into a new list, so the read-only wrapper is detached
            // from whatever the domain returned.
            displayParameterValues.AddRange(HVACZone.GetOperatingModeParameters(assignmentCommandType));

            return displayParameterValues.AsReadOnly();
        }

        /// <summary>
        /// HVAC fan speed ParameterValueDisplayObject list to be used in assignment
        /// </summary>
        public ReadOnlyCollection<ParameterValueDisplayObject> HvacFanSpeedDisplayParameterValues
        {
            get
            {
                // Rebuilt on every read, so bindings see the fan speeds as they are at that
                // moment.
                return this.GetFanSpeedDisplayParameterValues(AssignmentCommandType.AssignHvacZoneMode);
            }
        }

        /// <summary>
        /// To get HVAC fan speed ParameterValueDisplayObject list
        /// </summary>
        /// <param name="assignmentCommandType"></param>
        /// <returns></returns>
        public ReadOnlyCollection<ParameterValueDisplayObject> GetFanSpeedDisplayParameterValues(AssignmentCommandType assignmentCommandType)
        {
            List<ParameterValueDisplayObject> displayParameterValues = new List<ParameterValueDisplayObject>();

            displayParameterValues.AddRange(HVACZone.GetFanSpeedParameters(assignmentCommandType));

            return displayParameterValues.AsReadOnly();
        }

        /// <summary>
        /// To get available (allowed) setpoint values in current set of operating mode(s)
        /// </summary>
        public AvailableSetPointValueForHVACZones AvailableSetPointValueForHVACZones
        {
            get
            {
                // Unknown is only a starting value; every branch below overwrites it.
                AvailableSetPointValueForHVACZones avaialbleSetPoints = AvailableSetPointValueForHVACZones.Unknown;
                List<ParameterValueDisplayObject> paramValues = new List<ParameterValueDisplayObject>(GetHvacOperatingModeDisplayParameterValues());
                // SingleOrDefault throws if two parameters carry the same display value, so the
                // domain list is expected to hold each mode at most once.
                ParameterValueDisplayObject heatValue = paramValues.SingleOrDefault(param => param.DisplayValue == (uint)HvacOperatingMode.Heat);
                ParameterValueDisplayObject coolValue = paramValues.SingleOrDefault(param => param.DisplayValue == (uint)HvacOperatingMode.Cool);
                ParameterValueDisplayObject variableValue = paramValues.SingleOrDefault(param => param.DisplayValue == (uint)OperatingModes.Variable);
                // Example: Heat with Cool gives Both; Variable alone also gives Both; Heat alone
                // gives HeatOnly; Cool alone gives CoolOnly; none of the three gives None.
                if ((heatValue != null && coolValue != null) || variableValue != null)
                {
                    avaialbleSetPoints = AvailableSetPointValueForHVACZones.Both;
                }
                else if (heatValue != null)
                {
                    avaialbleSetPoints = AvailableSetPointValueForHVACZones.HeatOnly;
                }
                else if (coolValue != null)
                {
                    avaialbleSetPoints = AvailableSetPointValueForHVACZones.CoolOnly;
                }
                else
                {
                    avaialbleSetPoints = AvailableSetPointValueForHVACZones.None;
                }
                return avaialbleSetPoints;
            }
        }
        /// <summary>
        /// To Set Cool Setpoint temperatures for HVAC zone
        /// Before calling this method make sure that minCoolSetPoint and maxCoolSetpoint are not equal
        /// </summary>
        /// <param name="minCoolSetPoint">Minimum Cool Setpoint for the HVAC Zone.</param>
        /// <param name="maxCoolSetPoint">Maximum Cool Setpoint for the HVAC Zone.</param>
        public void SetMinMaxCoolSetPoint(double minCoolSetPoint, double maxCoolSetPoint)
        {
            // Both original values are captured before either write, so a rejection by either
            // setter can restore the pair. Example: min set to 18 succeeds, max set to 16 is
            // rejected, and min goes back to its old value.
            double originalMinCoolSetPoint = AssignedFixtureModelView.MinCoolSetpoint;
            double originalMaxCoolSetpoint = AssignedFixtureModelView.MaxCoolSetpoint;
            try
            {
                this.AssignedFixtureModelView.MinCoolSetpoint = minCoolSetPoint;
                this.AssignedFixtureModelView.MaxCoolSetpoint = maxCoolSetPoint;
            }
            catch (PreValidationException)
            {
                //Reset the Min and Max cool setpoints to its original value and throw the exception
                //MaxCool should not be less than min cool 

                this.AssignedFixtureModelView.MinCoolSetpoint = originalMinCoolSetPoint;
                this.AssignedFixtureModelView.MaxCoolSetpoint = originalMaxCoolSetpoint;
                // A bare throw rethrows the same PreValidationException with its stack intact,
                // after the rollback.
                throw;
            }
        }

        /// <summary>
        /// this is added for the bacnet wattage editing
        /// </summary>
        public ushort Heat1Power
        {
            get
            {
                return HVACZone.Heat1Power;
            }
            set
            {
                // The guard calls the domain setter only when the value really changes. The eight
                // power-rating properties below follow the same pattern, each a ushort from 0 to
                // 65535.
                if (HVACZone.Heat1Power != value)
                {
                    HVACZone.Heat1Power = value;
                }
            }
        }
        public ushort Heat2Power
        {
            get
            {
                return HVACZone.Heat2Power;
            }
            set
            {
                if (HVACZone.Heat2Power != value)
                {
                    HVACZone.Heat2Power = value;
                }
            }
        }
        public ushort Heat3Power
        {
            get
            {
                return HVACZone.Heat3Power;
            }
            set
            {
                if (HVACZone.Heat3Power != value)
                {
                    HVACZone.Heat3Power = value;
                }
            }
        }
        public ushort EmergencyHeatPower
        {
            get
            {
                return HVACZone.EmergencyHeatPower;
            }
            set
            {
                if (HVACZone.EmergencyHeatPower != value)
                {
                    HVACZone.EmergencyHeatPower = value;
                }
            }
        }
        public ushort Cool1Power
        {
            get
            {
                return HVACZone.Cool1Power;
            }
            set
            {
                if (HVACZone.Cool1Power != value)
                {
                    HVACZone.Cool1Power = value;
                }
            }
        }
        public ushort Cool2Power
        {
            get
            {
                return HVACZone.Cool2Power;
            }
            set
            {
                if (HVACZone.Cool2Power != value)
                {
                    HVACZone.Cool2Power = value;
                }
            }
        }
        public ushort FanHighPower
        {
            get
            {
                return HVACZone.FanHighPower;
            }
            set
            {
                if (HVACZone.FanHighPower != value)
                {
                    HVACZone.FanHighPower = value;
                }
            }
        }
        public ushort FanMediumPower
        {
            get
            {
                return HVACZone.FanMediumPower;
            }
            set
            {
                if (HVACZone.FanMediumPower != value)
                {
                    HVACZone.FanMediumPower = value;
                }
            }
        }
        public ushort FanLowPower
        {
            get
            {
                return HVACZone.FanLowPower;
            }
            set
            {
                if (HVACZone.FanLowPower != value)
                {
                    HVACZone.FanLowPower = value;
                }
            }
        }

        /// <summary>
        /// Property to get the all possible fan speed values
        /// </summary>
        static public List<FanSpeeds> AllFanSpeeds
        {
            get
            {
                // Unknown and ECO are left out. The result is a new list in enum order and, being
                // static, does not depend on any zone's ValidFanSpeeds.
                return Enum.GetValues(typeof(FanSpeeds)).Cast<FanSpeeds>()
                    .Where(p => p != FanSpeeds.Unknown && p != FanSpeeds.ECO).ToList<FanSpeeds>();
            }
        }

        /// <summary>
        /// Returns the NWK Device ModelView for the HVAC Controller that this zone is assigned to
        /// </summary>
        public DomainObjectModelViewBase AssignedController
        {
            get
            {
                DomainObjectModelViewBase assignedController = null;

                // Only the first assigned switch leg is checked. The result is null when there are
                // no legs or the first leg has no controller, even if later legs have one. It is
                // recomputed on each read.
                List<SwitchLegModelView> assignedSwitchLegs = GetAssignedSwitchLegModelViews().ToList<SwitchLegModelView>();
                if (assignedSwitchLegs.Any() == true && assignedSwitchLegs[0].SwitchLegControllerAssignedTo != null)
                {
                    assignedController = assignedSwitchLegs[0].SwitchLegControllerAssignedTo.ParentModelView;
                }

                return assignedController;
            }
        }

        /// <summary>
        /// Gets the Varying Level Values are used for Preset Overlay
        /// </summary>
        public bool IsVaryingLevelValue
        {
            get
            {
                return isVaryingLevelValue;
            }
            set
            {
                if (value != this.isVaryingLevelValue)
                {
                    // Notifies only on a real change, like the other settable properties here.
                    this.isVaryingLevelValue = value;
                    OnPropertyChanged(nameof(IsVaryingLevelValue));
                }
            }
        }

        /// <summary>
        /// Gets the Level Value are used for Preset Overlay
        /// </summary>
        public ParameterValueDisplayObject LevelValue
        {
            get
            {
                return levelValue;
            }
            set
            {
                if (this.levelValue != value)
                {
                    this.levelValue = value;
                    OnPropertyChanged(nameof(LevelValue));
                }
            }
        }

        /// <summary>
        /// Returns true if the assigned controller has any programmed sensor association, false otherwise
        /// </summary>
        public bool IsAnySensorAssociationProgrammed
        {
            get
            {
                // Despite the variable's name, this is true when any sensor association on a
                // third-party controller is programmed; in every other case it stays false.
                bool bIsThermopileSensor = false;
                ThirdPartyDeviceModelView thirdPartyDeviceModelView = AssignedController as ThirdPartyDeviceModelView;

                if (thirdPartyDeviceModelView != null)
                {
                    bIsThermopileSensor = thirdPartyDeviceModelView.DeviceSensorAssociationModelViewCollection.Any(x => x.IsProgrammed);
                }
                return bIsThermopileSensor;
            }
        }

        /// <summary>
        /// Returns true if the Zone requires to be marked in fault summary depending on its relationship to devices.
        /// </summary>
        public override bool IsActivated
        {
            get
            {
                // Green-mode zones and zones on a third-party controller are always reported as
                // activated; only other zones defer to the base rule.
                var isActivated = true;
                if (this.ObjectType != ObjectType.GreenModeHvacZone && this.AssignedController as ThirdPartyDeviceModelView == null)
                {
                   isActivated = base.IsActivated;
                }
                return isActivated;
            }
        }

        #endregion

        /// <summary>
        /// To Load composite collection first with Daily schedule collection and
        /// then a dummy schedueler for displaying + View/Add new schedule
        /// </summary>
        private void LoadCompositeCollectionHvacDailySchedules()
        {
            // The container wraps the live schedule collection, and the placeholder is added after
            // it, so the placeholder always comes last.
            CollectionContainer collHvacDailySchedules = new CollectionContainer();
            collHvacDailySchedules.Collection = HvacDailyScheduleModelViewCollection;
            HvacDailyScheduleCompositeCollection.Add(collHvacDailySchedules);
            HvacDailyScheduleCompositeCollection.Add(new EnableNextHvacScheduleModelView());
            
        }

        /// <summary>
        /// To get Active daily schedules count
        /// </summary>
        public int EnabledScheduleCount
        {
            get 
            {
                int enabledScheduleCount = 0;
                
                // Counted afresh on every read, so it tracks enable and disable changes without
                // any cached state.
                foreach (HvacDailyScheduleModelView scheduleModelView in HvacDailyScheduleModelViewCollection)
                {
                    if (scheduleModelView.ScheduleEnabled)
                    {
                        enabledScheduleCount += 1;
                    }
                }
                return enabledScheduleCount;
            }
        }

        /// <summary>
        /// To enable next schedule
        /// </summary>
        /// <returns></returns>
        public HvacDailyScheduleModelView EnableNextHvacDailyScheduleModelView()
        {
            // The domain object enables a schedule and returns it; the collection then maps that
            // schedule to its model view.
            return HvacDailyScheduleModelViewCollection.GetModelView(HVACZone.EnableNextHvacDailySchedule());
        }

        /// <summary>
        /// Determines if we can add more active daily schedules
        /// </summary>
        /// <returns></returns>
        public bool CanEnableAnotherHvacDailySchedule()
        {
            return HVACZone.CanEnableAnotherHvacDailySchedule();
        }

        /// <summary>
        /// Returns the HVAC daily schedule collection
        /// </summary>
        public HvacDailyScheduleModelViewCollection HvacDailyScheduleModelViewCollection
        {
            get
            {
                if (hvacDailyScheduleModelViewCollection == null)
                {
                    // Wraps the domain's observable schedule list with this zone as parent and
                    // keeps that one instance afterwards.
                    hvacDailyScheduleModelViewCollection = new HvacDailyScheduleModelViewCollection(HVACZone.ObservableHvacDailySchedules, this);
                }

                return hvacDailyScheduleModelViewCollection;
            }
        }

        /// <summary>
        /// Property for the HVAC Schedule Composite Collection.
        /// </summary>
        public CompositeCollection HvacDailyScheduleCompositeCollection
        {
            get
            {
                if (hvacDailyScheduleCompositeCollection == null)
                {
                    // The field is assigned before loading, because
                    // LoadCompositeCollectionHvacDailySchedules reads this property. Assigning it
                    // later would make the getter enter itself again without end.
                    hvacDailyScheduleCompositeCollection = new CompositeCollection();
                    LoadCompositeCollectionHvacDailySchedules();
                }
                return hvacDailyScheduleCompositeCollection;
            }
        }

        /// <summary>
        /// To re-arrange the schedule set after addition/deletion/disablement/enablement of schedule
        /// </summary>
        public void RearrangeChildHvacDailySchedules()
        {
            this.HVACZone.RearrangeChildHvacDailySchedules();
        }

        /// <summary>
        /// To paste daily schedules between this zone and the given zone
        /// </summary>
        /// <param name="targetZone"></param>
        /// <returns></returns>
        public bool PasteHvacDailySchedules(HVACZoneModelView targetZone)
        {
            // A null target returns false without calling the domain; any other target gets the
            // domain's validate-and-paste result.
            if(targetZone == null)
            {
                return false;
            }
            return HVACZone.ValidateAndPasteHVACDailySchedules(targetZone.HVACZone);
        }

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // AssignedController comes from switch-leg assignment, so a change in that
                // assignment state re-notifies it.
                case "AreAllSwitchLegsAssignedToSwitchLegController":
                    OnPropertyChanged("AssignedController");
                    break;
                case "HasBACNetId":
                    {
                        // Every zone in the area is re-notified, because each zone's
                        // CanAssignBACnetIDToHVACZone depends on the ID count across the whole
                        // area. The cast requires every entry to be an HVACZoneModelView.
                        foreach (ZoneModelView zone in AreaModelView.HVACZonesCollection)
                        {
                            ((HVACZoneModelView)zone).OnPropertyChanged(nameof(CanAssignBACnetIDToHVACZone));
                        }
                        break;
                    }
            }

            // The base handler runs after the cases above, for every property name.
            base.DomainObject_PropertyChanged(sender, e);
        }

        public void UpdateLevelValue()
        {
            // Nothing happens unless the controller is third-party.
            ThirdPartyDeviceModelView device = this.AssignedController as ThirdPartyDeviceModelView;
            {
                if (device != null)
                {
                    // LevelValue is taken from the first association that has a preset: the level
                    // parameter whose command and value match that preset. If no such association
                    // exists, LevelValue keeps its earlier value.
                    var dsm = device.DeviceSensorAssociationModelViewCollection.FirstOrDefault(ds => ds.AssociatedPresetAssignmentModelView != null);

                    if (dsm != null)
                    {
                        this.LevelValue = dsm.AssociatedPresetAssignmentModelView.LevelParameterCollection.FirstOrDefault(
                            val => val.DisplayObjectCommand == dsm.AssociatedPresetAssignmentModelView.AssignmentCommandType &&
                                   val.DisplayValue == dsm.AssociatedPresetAssignmentModelView.Level);
                    }

                    var tmp = device.DeviceSensorAssociationModelViewCollection
                        .Any(ds => ds.AssociatedPresetAssignmentModelView != null &&
                                   (this.LevelValue == null || ds.AssociatedPresetAssignmentModelView.Level != this.LevelValue.DisplayValue));

                    if (tmp)
                    {
                        this.LevelValue = null;
                        
                    }

                    // Varying is true exactly when LevelValue ended up null, either because the
                    // levels differ or because no matching parameter was found.
                    this.IsVaryingLevelValue = this.LevelValue == null;
                }
            }
        }

        public void AdjustSetPointsToIntegerValue()
        {
            this.HVACZone.AdjustSetpointsToIntegerValue();
        }

        public bool IsCompatibleWithDevice(ControlStationDeviceModelView device)
        {
            // The device flag is the starting point; when it is false, none of the checks below
            // run.
            var compatible = device.DoesSupportExplicitHVACZoneAssignment;
            if (compatible)
            {
                ThirdPartyDeviceModelView thirdPartyDevice = AssignedController as ThirdPartyDeviceModelView;
                if (thirdPartyDevice != null)
                {
                    // For third-party controllers, devices that pass IsSeeTempKeypad are excluded.
                    // The device model ID must also appear in the manager's table, and ContainsKey
                    // guards the indexer. Its list must contain the controller's model ID.
                    compatible = !device.DeviceClassType.IsSeeTempKeypad()
                        && ThirdPartyHvacDeviceManager.GetManager().DeviceAndCompatibleHVACControllerModelIds.ContainsKey(device.ModelInfo.Id)
                        && ThirdPartyHvacDeviceManager.GetManager().DeviceAndCompatibleHVACControllerModelIds[device.ModelInfo.Id].Contains(thirdPartyDevice.ThirdPartyHVACPropertiesModelView.ThirdPartyHVACModelProperties.ModelId);
                }
                else
                {
                    // A zone on an enclosure flagged IsFakeBacnetHvacController accepts only
                    // devices whose IsMyRoomPalladiomThermostat is true.
                    if (this.AssignedController is EnclosureDeviceModelView bac && bac.EnclosureDeviceType.IsFakeBacnetHvacController())
                    {
                        compatible = device.IsMyRoomPalladiomThermostat;
                    }
                    else
                    {
                        // This branch also covers zones with no controller at all.
                        compatible = device.DoesSupportExplicitAssignmentOfAllHVACZones;
                    }
                }
            }
            return compatible;
        }

        public bool CanBeAssignedOnDevice(ZoneControlUIModelView zoneControlUIModelView)
        {
            var device = zoneControlUIModelView.ParentControlStationDevice;
            // The UI slot must still be empty, and the device must support explicit assignment.
            if (device.DoesSupportExplicitHVACZoneAssignment && zoneControlUIModelView.AssignedZone == null)
            {
                if (!device.DoesSupportExplicitAssignmentOfAllHVACZones)
                {
                    if (this.IsCompatibleWithDevice(device))
                    {
                        // Only associated UIs on thermostat-type devices count. Example: 3 gives 3
                        // < 4, so true; 4 gives false.
                        var sharedControls = this.AssociatedZoneControlUIModelViewCollection.Count(ui => ui.ParentControlStationDeviceType.IsPalladiomThermostat());
                        return sharedControls < HVACZoneModelView.MaxAllowingThermostatPerHVACZone;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // A device that supports explicit assignment of all zones skips the
                    // compatibility check and the thermostat limit.
                    return true;
                }
            }
            return false;
        }

        private bool IsDualSetPointZone => HVACZone.IsDualSetPointZone;

        private bool IsResidentialHVACSingleSetPointZone()
        {
            ThirdPartyDeviceModelView zoneController = AssignedController as ThirdPartyDeviceModelView;
            // True only for a third-party residential controller whose setpoint type is SINGLE.
            return zoneController != null &&
                   zoneController.IsResidentialHVAC &&
                   zoneController.ThirdPartyHVACPropertiesModelView.SetpointType == SetpointTypes.Single;
        }

        public bool IsCompatibleWithZoneConfiguration(ZoneControlUIModelView zoneControlUIModelView)
        {
            var compatible = true;
            // Only devices flagged IsHWQSPalladiomThermostat are constrained; every other device
            // is treated as compatible.
            if (zoneControlUIModelView.ParentControlStationDevice.IsHWQSPalladiomThermostat)
            {
                if (zoneControlUIModelView.ParentControlStationDevice.IsConfiguredForSplitZone)
                {
                    if (zoneControlUIModelView.IsConfiguredOnlyForCoolZone)
                    {
                        // On a split-zone device, the cool-only UI needs a zone that is not
                        // dual-setpoint and has a cool mode; the other UI needs the same but with
                        // a heat mode.
                        compatible = !this.IsDualSetPointZone && ValidOperatingModes.ContainsCoolOperatingMode();
                    }
                    else
                    {
                        compatible = !this.IsDualSetPointZone && ValidOperatingModes.ContainsHeatOperatingMode();
                    }
                }
                else
                {
                    // A device that is not split rejects only residential single-setpoint zones.
                    compatible = !IsResidentialHVACSingleSetPointZone();
                }
            }
            return compatible;
        }
    }
}
