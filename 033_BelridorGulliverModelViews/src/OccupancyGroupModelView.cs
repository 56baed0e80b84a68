/*
 * Wraps an OccupancyGroup domain object for the WPF designer. Timeout, level and grace-period
 * properties pass straight through to the domain object, while derived state is cached here: the
 * manual-timeout choices, the vacancy-only flag, the programming model views and the occupied and
 * unoccupied preset assignments. The cached values are recomputed by the Refresh methods, which
 * AssignAreaModelView calls after an area joins. Changing a preset assignment adjusts per-area
 * counters through UpdateAssociatedPresetCountForAssociatedAreas. Deletion of a watched assignment
 * or programming model arrives as an "IsDeleted" property change, which clears the reference and
 * resets levels. Where-programmed entries are routed to the group's first occupancy sensor, or to
 * its first area when there is no sensor.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using System.Windows.Threading;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Class representing Entity for Occupancy Groups
    /// </summary>
    public partial class OccupancyGroupModelView : AssignableObjectModelViewBase, IProgrammableItemModelView, IParentModelViewType<DomainModelView, Domain>, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>, IParentModelViewType<SensorModelView, Sensor>
    {
        /// <summary>
        /// Main programming model view; resolved lazily by ProgrammingModelView and re-resolved
        /// whenever it is null or marked deleted.
        /// </summary>
        private ProgrammingModelView programmingModelView;
        /// <summary>
        /// Warning-level programming model view, resolved lazily from
        /// OccupancyGroup.WarningLevelProgrammingModel in the same way as the main one.
        /// </summary>
        private ProgrammingModelView warningLevelProgrammingModelView;
        private OccupancyDependentOccupancyGroupModelViewCollection occupancyDependentOccupancyGroupModelViewCollection;
        /// <summary>
        /// Areas of the groups this group depends on; built lazily on the first add or remove
        /// notification and then edited incrementally.
        /// </summary>
        private List<AreaModelView> areaListToDependOn;
        /// <summary>
        /// Created on first read of AssociatedArea from the domain object's associated members;
        /// callers only ever receive copies of it.
        /// </summary>
        private AreaModelViewCollection associatedArea;
        /// <summary>
        /// Preset assignment used when the space becomes occupied; while it is set, this object
        /// listens to it for "IsDeleted".
        /// </summary>
        private PresetAssignmentModelView occupiedAssociatedPresetAssignment;

        /// <summary>
        /// Preset assignment used when the space becomes unoccupied; watched for "IsDeleted" in the
        /// same way as the occupied one.
        /// </summary>
        private PresetAssignmentModelView unoccupiedAssociatedPresetAssignment;
        /// <summary>
        /// Cached list of manual timeout choices; null until SensorManualTimeoutCollection is first
        /// read, then rebuilt by RefreshSensorManualTimeoutCollection.
        /// </summary>
        private IList<int> sensorManualTimeoutCollection;
        /// <summary>
        /// Last value computed or set for IsOccupyWithEvaluate; the setter compares against it, and
        /// the getter overwrites it on every read.
        /// </summary>
        private bool? isOccupyWithEvaluate;
        private bool? isUnoccupyWithEvaluate;
        /// <summary>
        /// Null means not yet computed; after CaluculateIsGroupContainsAreaHavingVacancySensorOnly
        /// runs it always holds true or false.
        /// </summary>
        private bool? isGroupContainsAreaHavingVacancySensorOnly = null;

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // Base initialization runs first, so DomainObject is set before ProgrammingModelView
            // is read here; reading it resolves the view lazily from the programmable item.
            base.InitializeMyself(domainObject);
            if (ProgrammingModelView is not null)
            {
                // Hooked once at initialization so that deletion of the model view resets the
                // occupied and unoccupied levels; SetProgrammingModel moves this handler whenever
                // the view is replaced.
                this.ProgrammingModelView.PropertyChanged += ProgrammingModelView_PropertyChanged;
            }

        }

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);
            // A null property name is mapped to an empty string, so it matches no case and nothing
            // beyond the base handling happens.
            switch (e.PropertyName ?? "")
            {
                case "OccupancyProgrammingType":
                {
                    // The preset containers of the programming model depend on the occupancy
                    // programming type, so they are rebuilt whenever the domain object reports a
                    // change to it.
                    AdjustPresetContainers();
                    break;
                }
                case "ProgrammingModel":
                {
                    // The domain reports "ProgrammingModel"; the view-level name is raised so that
                    // bindings on ProgrammingModelView re-read the property, which re-resolves a
                    // deleted or missing view.
                    OnPropertyChanged("ProgrammingModelView");
                    break;
                }
                case "WarningLevelProgrammingModel":
                {
                    OnPropertyChanged("WarningLevelProgrammingModelView");
                    break;
                }
            }
        }

        public bool IsAnyPresetAssignmentAssociated
        {
            get
            {
                // True when any one of the three assignment slots holds a value: the base class's
                // associated assignment, or the occupied or unoccupied level assignment.
                return AssociatedPresetAssignmentModelView is not null || OccupiedLevelAssociatedPresetAssignment is not null || UnoccupiedLevelAssociatedPresetAssignment is not null;
            }
        }

        /// <summary>
        /// Property accessing MemberVariable
        /// </summary>
        /// <returns></returns>
        internal OccupancyGroup OccupancyGroup
        {
            get
            {
                // Direct cast; every typed property of this class reads and writes through this
                // object.
                return (OccupancyGroup)this.DomainObject;
            }
        }

        /// <summary>
        /// The groups that depend on this one, built on first read over the observable dependencies.
        /// </summary>
        public OccupancyDependentOccupancyGroupModelViewCollection OccupancyDependentOccupancyGroupModelViewCollection
        {
            get
            {
                if (this.occupancyDependentOccupancyGroupModelViewCollection == null)
                {
                    this.occupancyDependentOccupancyGroupModelViewCollection = new OccupancyDependentOccupancyGroupModelViewCollection(this.OccupancyGroup.GetOccupancyDependentOccupancyGroups(), this);
                    this.occupancyDependentOccupancyGroupModelViewCollection.CollectionChanged += occupancyDependentOccupancyGroupModelViewCollection_CollectionChanged;
                }
                return this.occupancyDependentOccupancyGroupModelViewCollection;
            }
        }

        /// <summary>
        /// Pass-through to the domain object; OccupancyProgrammingType and
        /// UpdateGracePeriodOnProgrammingModelChange also write it as side effects.
        /// </summary>
        public bool GracePeriod
        {
            get
            {
                return OccupancyGroup.GracePeriod;
            }

            set
            {
                OccupancyGroup.GracePeriod = value;
            }
        }

        /// <summary>
        /// Property for determining if this is default area or newly created occupancy group
        /// </summary>
        /// <returns></returns>
        public bool IsDefaultGroup
        {
            get
            {
                return OccupancyGroup.IsDefaultGroup;
            }

            set
            {
                // The write goes through SetProperty, and only when the value really changes, so
                // an unchanged value raises no domain change.
                if (OccupancyGroup.IsDefaultGroup != value)
                {
                    OccupancyGroup.SetProperty("IsDefaultGroup", value);
                }
            }
        }

        /// <summary>
        /// Property to get AfterHoursTimeout
        /// </summary>
        /// <returns></returns>
        public int AfterHoursTimeout
        {
            get
            {
                return OccupancyGroup.AfterHoursTimeout;
            }

            set
            {
                OccupancyGroup.AfterHoursTimeout = value;
            }
        }

        /// <summary>
        /// Property to get WarningLevelTimeout
        /// </summary>
        /// <returns></returns>
        public int WarningLevelTimeout
        {
            get
            {
                return OccupancyGroup.WarningLevelTimeout;
            }

            set
            {
                OccupancyGroup.WarningLevelTimeout = value;
            }
        }

        /// <summary>
        /// Property to get or set occupancy programming type
        /// </summary>
        public OccupancyProgrammingType OccupancyProgrammingType
        {
            get
            {
                return OccupancyGroup.OccupancyProgrammingType;
            }

            set
            {
                // The grace period is recomputed only when the type really changes; assigning the
                // current value leaves a manually edited GracePeriod untouched.
                if (OccupancyGroup.OccupancyProgrammingType != value)
                {
                    OccupancyGroup.OccupancyProgrammingType = value;
                    // The grace period turns on for AudioVideo or when the configured product
                    // enables it by default, and turns off otherwise. For example, a change to any
                    // other type on a product without the default sets GracePeriod to false.
                    if (OccupancyGroup.OccupancyProgrammingType == OccupancyProgrammingType.AudioVideo || ProductTypeExtensionMethods.IsGracePeriodEnabledByDefault(GulliverConfiguration.Instance.ProductType))
                    {                        
                        GracePeriod = true;
                    }
                    else
                    {                        
                        GracePeriod = false;
                    }
                }
            }
        }

        /// <summary>
        /// Property to get or set occupied level
        /// </summary>
        public int OccupiedLevel
        {
            get
            {
                return OccupancyGroup.OccupiedLevel;
            }

            set
            {
                OccupancyGroup.OccupiedLevel = value;
            }
        }

        /// <summary>
        /// Property to get or set unoccupied level
        /// </summary>
        public int UnoccupiedLevel
        {
            get
            {
                return OccupancyGroup.UnoccupiedLevel;
            }

            set
            {
                OccupancyGroup.UnoccupiedLevel = value;
            }
        }

        /// <summary>
        /// Property to get or set warning level
        /// </summary>
        public int WarningLevel
        {
            get
            {
                return OccupancyGroup.WarningLevel;
            }

            set
            {
                OccupancyGroup.WarningLevel = value;
            }
        }

        /// <summary>
        /// Property to get or set sensor timeout
        /// </summary>
        public int SensorTimeout
        {
            get
            {
                return OccupancyGroup.SensorTimeout;
            }

            set
            {
                OccupancyGroup.SensorTimeout = value;
            }
        }

        /// <summary>
        /// Property to get or set sensor manual timeout
        /// </summary>
        public int? SensorManualTimeout
        {
            get
            {
                return OccupancyGroup.SensorManualTimeout;
            }

            set
            {
                // Null is passed through unchanged; the allowed values offered to the user come
                // from SensorManualTimeoutCollection, not from this setter.
                OccupancyGroup.SensorManualTimeout = value;
            }
        }

        /// <summary>
        /// Property to get or set precondition
        /// </summary>
        public bool PreCondition
        {
            get
            {
                return OccupancyGroup.PreCondition;
            }

            set
            {
                OccupancyGroup.PreCondition = value;
            }
        }

        /// <summary>
        /// Property to get the flag for engraving supported. Currently hard wired to false.
        /// </summary>
        public bool IsEngravingSupported
        {
            get
            {
                // Always false regardless of the group's contents.
                return false;
            }
        }

        public IList<int> SensorManualTimeoutCollection
        {
            get
            {
                // Built only on the first read; later reads return the cached list until
                // RefreshSensorManualTimeoutCollection rebuilds it.
                if (sensorManualTimeoutCollection is null)
                {
                    CalculateSensorManualTimeout();
                }
                return sensorManualTimeoutCollection;
            }
        }

        private void CalculateSensorManualTimeout()
        {
            // The flag set starts empty and is filled by scanning sensors, then used to pick which
            // domain-wide timeout list applies.
            var sensorTypesForOccupancyProgramming = SensorTypesForOccupancyProgramming.None;
            CheckForWirelessAndWiredSensorInOccupancyGroup(ref sensorTypesForOccupancyProgramming);
            CalculateSensorManualTimeoutCollection(sensorTypesForOccupancyProgramming);
        }
        public void CheckForWirelessAndWiredSensorInOccupancyGroup(ref SensorTypesForOccupancyProgramming sensorTypesForOccupancyProgramming)
        {
            // A directly associated occupancy sensor takes priority: it is classified into exactly
            // one flag, and the areas are not scanned.
            if (AssociatedOccupancySensorModelView != null)
            {
                // Wired is tested before thermostat; any sensor that is neither is treated as
                // wireless.
                if ((AssociatedOccupancySensorModelView.SensorBase as Sensor).IsWiredOccVacSensor())
                {
                    sensorTypesForOccupancyProgramming |= SensorTypesForOccupancyProgramming.Wired;
                }
                else if ((AssociatedOccupancySensorModelView.SensorBase as Sensor).IsThermostatSensor())
                {
                    sensorTypesForOccupancyProgramming |= SensorTypesForOccupancyProgramming.Thermostat;
                }
                else
                {
                    sensorTypesForOccupancyProgramming |= SensorTypesForOccupancyProgramming.Wireless;
                }
            }
            else
            {
                // Otherwise the flags are unioned over all sensors of all associated areas, and
                // each test is skipped once its flag is already set. With no areas and no sensor
                // the flags stay as the caller passed them in.
                foreach (var area in this.AssociatedArea)
                {
                    if (!sensorTypesForOccupancyProgramming.HasFlag(SensorTypesForOccupancyProgramming.Wireless))
                    {
                        if (area.SensorsAndCSDSensorsModelViewCollection.Any(sensor => ((Sensor)sensor.SensorBase).IsRFOccVacSensor()))
                        {
                            sensorTypesForOccupancyProgramming |= SensorTypesForOccupancyProgramming.Wireless;
                        }
                    }
                    if (!sensorTypesForOccupancyProgramming.HasFlag(SensorTypesForOccupancyProgramming.Wired))
                    {
                        if (area.SensorsAndCSDSensorsModelViewCollection.Any(sensor => ((Sensor)sensor.SensorBase).IsWiredOccVacSensor()))
                        {
                            sensorTypesForOccupancyProgramming |= SensorTypesForOccupancyProgramming.Wired;
                        }
                    }
                    if (!sensorTypesForOccupancyProgramming.HasFlag(SensorTypesForOccupancyProgramming.Thermostat))
                    {
                        if (area.SensorsAndCSDSensorsModelViewCollection.Any(sensor => ((Sensor)sensor.SensorBase).IsThermostatSensor()))
                        {
                            sensorTypesForOccupancyProgramming |= SensorTypesForOccupancyProgramming.Thermostat;
                        }
                    }
                    // Once all three kinds are found, scanning further areas cannot change the
                    // result, so the loop stops early.
                    if (sensorTypesForOccupancyProgramming.HasFlag(SensorTypesForOccupancyProgramming.Wired) && sensorTypesForOccupancyProgramming.HasFlag(SensorTypesForOccupancyProgramming.Wireless) && sensorTypesForOccupancyProgramming.HasFlag(SensorTypesForOccupancyProgramming.Thermostat))
                    {
                        break;
                    }
                }
            }
        }

        private void CalculateSensorManualTimeoutCollection(SensorTypesForOccupancyProgramming sensorTypesForOccupancyProgramming)
        {
            // The list is emptied in place first; when no flag applies it stays empty, while every
            // other branch replaces it with a newly built list.
            if (sensorManualTimeoutCollection is null)
            {
                sensorManualTimeoutCollection = new List<int>();
            }
            else
            {
                sensorManualTimeoutCollection.Clear();
            }
            // The branch order sets precedence. Wired plus wireless yields only the values common
            // to both domain lists; wireless alone wins over a thermostat; the thermostat list is
            // used only when neither wired nor wireless is present. For example, RF values
            // {5,15,30} and wired values {15,30,60} give {15,30}.
            if (sensorTypesForOccupancyProgramming.HasFlag(SensorTypesForOccupancyProgramming.Wired) && sensorTypesForOccupancyProgramming.HasFlag(SensorTypesForOccupancyProgramming.Wireless))
            {
                sensorManualTimeoutCollection = Domain.SensorManualTimeoutCollectionForWiredSensors.Intersect(Domain.SensorManualTimeoutCollectionForRFSensors).ToList();
            }
            else if (sensorTypesForOccupancyProgramming.HasFlag(SensorTypesForOccupancyProgramming.Wireless))
            {
                sensorManualTimeoutCollection = Domain.SensorManualTimeoutCollectionForRFSensors.ToList();
            }
            else if (sensorTypesForOccupancyProgramming.HasFlag(SensorTypesForOccupancyProgramming.Wired))
            {
                sensorManualTimeoutCollection = CalculateWiredSensorManualTimeout();
            }
            else if (sensorTypesForOccupancyProgramming.HasFlag(SensorTypesForOccupancyProgramming.Thermostat))
            {
                sensorManualTimeoutCollection = Domain.SensorManualTimeoutCollectionForThermostatSensors.ToList();
            }

        }

        private IList<int> CalculateWiredSensorManualTimeout()
        {
            IList<int> sensorManualTimeout;
            // With a single associated sensor, its model info alone chooses between the
            // ScreamingCowbird list and the general wired list.
            if (AssociatedOccupancySensorModelView != null)
            {
                if (AssociatedOccupancySensorModelView.ModelInfo.IsScreamingCowbirdSensor())
                {
                    sensorManualTimeout = Domain.SensorManualTimeoutCollectionForScreamingCowbirdSensors.ToList();
                }
                else
                {
                    sensorManualTimeout = Domain.SensorManualTimeoutCollectionForWiredSensors.ToList();
                }
            }
            else
            {
                sensorManualTimeout = CalculateAssciatedAreaSensorManualTimeout();
            }
            return sensorManualTimeout;
        }
        private IList<int> CalculateAssciatedAreaSensorManualTimeout()
        {
            IList<int> sensorManualTimeout;
            // Flattens every OccupancySensorModelView across the associated areas; the query is
            // deferred and is evaluated again by each test below.
            IEnumerable<OccupancySensorModelView> sensorsInArea = this.AssociatedArea.SelectMany(area => area.SensorsAndCSDSensorsModelViewCollection.OfType<OccupancySensorModelView>());
            // All is true for an empty sequence, so areas holding no OccupancySensorModelView take
            // the ScreamingCowbird list. A mix of ScreamingCowbird and other sensors gets only the
            // values common to both lists.
            if (sensorsInArea.All(sensor => sensor.ModelInfo.IsScreamingCowbirdSensor()))
            {
                sensorManualTimeout = Domain.SensorManualTimeoutCollectionForScreamingCowbirdSensors.ToList();
            }
            else if (sensorsInArea.Any((sensor => sensor.ModelInfo.IsScreamingCowbirdSensor())))
            {
                sensorManualTimeout = Domain.SensorManualTimeoutCollectionForWiredSensors.Intersect(Domain.SensorManualTimeoutCollectionForScreamingCowbirdSensors ).ToList();
            }
            else
            {
                sensorManualTimeout = Domain.SensorManualTimeoutCollectionForWiredSensors.ToList();
            }
            return sensorManualTimeout;
        }


        public void RefreshSensorManualTimeoutCollection()
        {
            // Recomputes synchronously, then posts the change notification at Render priority so
            // bound controls reload the list.
            CalculateSensorManualTimeout();
            RaisePropertyChangedEventAsync("SensorManualTimeoutCollection", DispatcherPriority.Render);
        }
        

        public ReadOnlyCollection<AreaModelView> AreaListToDependOn
        {
            get
            {
                // Rebuilt from the dependency collection on every read, filtering to non-templated
                // areas; the result is read-only.
                return GetAreaListToDependOn().AsReadOnly();
            }
        }


        public ReadOnlyCollection<AreaModelView> AssociatedArea
        {
            get
            {
                // The collection is created once and wraps the group's members; each read returns
                // a new read-only copy, so callers may iterate while membership changes.
                if (associatedArea is null)
                {
                    associatedArea = new AreaModelViewCollection(OccupancyGroup.AssociatedMembers(), this);
                }

                return associatedArea.ToList().AsReadOnly();
            }
        }

        public SensorModelView AssociatedOccupancySensorModelView
        {
            get
            {
                SensorModelView occupancySensor = null;
                // Only the first associated occupancy sensor is used; null when none is
                // associated. The domain list is fetched twice: once to test the count and once to
                // index it.
                if (OccupancyGroup.GetAssociatedOccupancySensors().Count > 0)
                {
                    occupancySensor = SensorModelView.GetSensorModelViewFromCache(OccupancyGroup.GetAssociatedOccupancySensors()[0]);
                }

                return occupancySensor;
            }
        }


        /// <summary>
        /// This method is used update the count and it will call the update function in DomainModelview 
        /// </summary>
        /// <param name="updateCount"></param>
        /// <param name="commandGroup"></param>
        protected override void UpdateActiveObjectCount( int updateCount, AssignmentCommandGroup commandGroup)
        {
            // Assignment counts for the base class are forwarded to the per-area counters, keyed
            // by command group.
            UpdateAssociatedPresetCountForAssociatedAreas(commandGroup, updateCount);            
        }

        /// <summary>
        /// Property to get or set preset assignment for occupied level
        /// </summary>
        public PresetAssignmentModelView OccupiedLevelAssociatedPresetAssignment
        {
            get
            {
                return occupiedAssociatedPresetAssignment;
            }

            set
            {
                // Reference comparison; assigning the same object again does nothing, including no
                // notification.
                if (occupiedAssociatedPresetAssignment != value)
                {
                    // The old assignment's listener is removed before the swap and the new one's
                    // is added after it, so only the current assignment can clear this slot when
                    // it is deleted.
                    RemovePropertyChangeListenerForOccupiedPresetAssignment();
                    // The area counters change only when the slot goes between empty and filled.
                    // Null to X gives +1, X to null gives -1, and X to Y gives 0.
                    int updateCount = 0;
                    if (occupiedAssociatedPresetAssignment is not null && value is null)
                    {
                        updateCount = -1;
                    }
                    else if (occupiedAssociatedPresetAssignment is null && value is not null)
                    {
                        updateCount = 1;
                    }

                    occupiedAssociatedPresetAssignment = value;

                    if (value != null)
                    {
                        // The new assignment's evaluate setting is pushed through the
                        // IsOccupyWithEvaluate setter, which writes the matching command type back
                        // onto this assignment.
                        IsOccupyWithEvaluate = value.IsOccupyWithEvaluate;
                    }

                    UpdateAssociatedPresetCountForAssociatedAreas(AssignmentCommandGroup.OccupiedLevel, updateCount);

                    AddPropertyChangeListenerForOccupiedPresetAssignment();
                    OnPropertyChanged("OccupiedLevelAssociatedPresetAssignment");
                }
            }
        }



        /// <summary>
        /// Property setter for IsOccupyWithEvaluate 
        /// true-> Occupy with evaluate 
        /// false-> Occupy without evaluate
        /// null- > Do not occupy
        /// </summary>
        public bool? IsOccupyWithEvaluate
        {
            get
            {
                // && binds tighter than ||, so each clause pairs a null check with a command-type
                // test. "Without evaluate" on either the occupied assignment or the associated
                // assignment wins first.
                if (OccupiedLevelAssociatedPresetAssignment is not null && OccupiedLevelAssociatedPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetOccupiedLevel || AssociatedPresetAssignmentModelView is not null && AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.SetOccupiedLevel)
                {
                    isOccupyWithEvaluate = false;
                }
                else if (OccupiedLevelAssociatedPresetAssignment != null && OccupiedLevelAssociatedPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetOccupiedLevelAndEvaluate
                    || (AssociatedPresetAssignmentModelView != null && AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.SetOccupiedLevelAndEvaluate || AssociatedPresetAssignments.Count == 0))
                {
                    // The "with evaluate" branch also matches when the group has no associated
                    // preset assignments at all, which makes "occupy with evaluate" the default.
                    isOccupyWithEvaluate = true;
                }
                else if (OccupiedLevelAssociatedPresetAssignment is not null && OccupiedLevelAssociatedPresetAssignment.AssignmentCommandType == AssignmentCommandType.Unaffected || AssociatedPresetAssignmentModelView is not null && AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.Unaffected)
                {
                    isOccupyWithEvaluate = null;
                }
                else
                {
                    // Fallback scan of the group's occupied-level assignments: the last one with a
                    // recognised command type decides. For example, [SetOccupiedLevelAndEvaluate, Unaffected] ends
                    // in null. When none matches, the earlier cached value is kept.
                    var occupiedPresetAssgnmntsAssocWithTheGroup = AssociatedPresetAssignments.Where(p => p.AssignmentCommandGroup == AssignmentCommandGroup.OccupiedLevel).ToList();
                    foreach (var activeOccupiedPresetAssgnmntAssocWithTheGroup in occupiedPresetAssgnmntsAssocWithTheGroup)
                    {
                        switch (activeOccupiedPresetAssgnmntAssocWithTheGroup.AssignmentCommandType)
                        {
                            case AssignmentCommandType.SetOccupiedLevel:
                                {
                                    isOccupyWithEvaluate = false;
                                    break;
                                }
                            case AssignmentCommandType.SetOccupiedLevelAndEvaluate:
                                {
                                    isOccupyWithEvaluate = true;
                                    break;
                                }
                            case AssignmentCommandType.Unaffected:
                                {
                                    isOccupyWithEvaluate = null;
                                    break;
                                }
                        }
                    }
                }

                return isOccupyWithEvaluate;
            }

            set
            {
                // The comparison is against the cached field, which the getter refreshes, so a
                // value equal to the last computed state raises no events.
                if (isOccupyWithEvaluate != value)
                {
                    isOccupyWithEvaluate = value;
                    // Without an occupied assignment only the cached value and its notification
                    // change. With one, the value maps back to a command type: false to
                    // SetOccupiedLevel, null to Unaffected, true to
                    // SetOccupiedLevelAndEvaluate.
                    if (OccupiedLevelAssociatedPresetAssignment is not null)
                    {
                        if (isOccupyWithEvaluate == false)
                        {
                            OccupiedLevelAssociatedPresetAssignment.PresetAssignment.AssignmentCommandType = AssignmentCommandType.SetOccupiedLevel;
                        }
                        else if (isOccupyWithEvaluate is null)
                        {
                            OccupiedLevelAssociatedPresetAssignment.PresetAssignment.AssignmentCommandType = AssignmentCommandType.Unaffected;
                        }
                        else
                        {
                            OccupiedLevelAssociatedPresetAssignment.PresetAssignment.AssignmentCommandType = AssignmentCommandType.SetOccupiedLevelAndEvaluate;
                        }

                        OnPropertyChanged("OccupiedLevelAssociatedPresetAssignment");
                    }
                    OnPropertyChanged("IsOccupyWithEvaluate");
                }
            }
        }

        /// <summary>
        /// Property setter for IsUnoccupyWithEvaluate
        /// true -> UnOccupy with evaluate 
        /// false -> UnOccupy without evaluate
        /// null -> Do not unOccupy
        /// </summary>
        public bool? IsUnoccupyWithEvaluate
        {
            get
            {
                // Mirrors IsOccupyWithEvaluate but tests the unoccupied-level command types: "without
                // evaluate" wins, then "with evaluate" or an empty assignment list, then
                // Unaffected.
                if (UnoccupiedLevelAssociatedPresetAssignment is not null && UnoccupiedLevelAssociatedPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetUnOccupiedLevel || AssociatedPresetAssignmentModelView is not null && AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.SetUnOccupiedLevel)
                {
                    isUnoccupyWithEvaluate = false;
                }
                else if (UnoccupiedLevelAssociatedPresetAssignment != null && UnoccupiedLevelAssociatedPresetAssignment.AssignmentCommandType == AssignmentCommandType.SetUnoccupiedLevelAndEvaluate
                    || AssociatedPresetAssignmentModelView != null && AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.SetUnoccupiedLevelAndEvaluate || AssociatedPresetAssignments.Count == 0)
                {
                    isUnoccupyWithEvaluate = true;
                }
                else if (UnoccupiedLevelAssociatedPresetAssignment is not null && UnoccupiedLevelAssociatedPresetAssignment.AssignmentCommandType == AssignmentCommandType.Unaffected || AssociatedPresetAssignmentModelView is not null && AssociatedPresetAssignmentModelView.AssignmentCommandType == AssignmentCommandType.Unaffected)
                {
                    isUnoccupyWithEvaluate = null;
                }
                else
                {
                    // Fallback over not-occupied assignments only; as in the occupied case, the
                    // last recognised command type decides.
                    var unoccupiedAssociatedPresetAssignments = AssociatedPresetAssignments.Where(p => p.AssignmentCommandGroup == AssignmentCommandGroup.UnoccupiedLevel).ToList();
                    foreach (var activeUnoccupiedPresetAssocWithTheGroup in unoccupiedAssociatedPresetAssignments)
                    {
                        switch (activeUnoccupiedPresetAssocWithTheGroup.AssignmentCommandType)
                        {
                            case AssignmentCommandType.SetUnOccupiedLevel:
                                {
                                    isUnoccupyWithEvaluate = false;
                                    break;
                                }
                            case AssignmentCommandType.SetUnoccupiedLevelAndEvaluate:
                                {
                                    isUnoccupyWithEvaluate = true;
                                    break;
                                }
                            case AssignmentCommandType.Unaffected:
                                {
                                    isUnoccupyWithEvaluate = null;
                                    break;
                                }
                        }
                    }
                }

                return isUnoccupyWithEvaluate;
            }

            set
            {
                if (isUnoccupyWithEvaluate != value)
                {
                    isUnoccupyWithEvaluate = value;
                    // false maps to SetUnOccupiedLevel, null to Unaffected and
                    // true to SetUnoccupiedLevelAndEvaluate, written onto the unoccupied
                    // assignment when one is present.
                    if (UnoccupiedLevelAssociatedPresetAssignment is not null)
                    {
                        if (isUnoccupyWithEvaluate == false)
                        {
                            UnoccupiedLevelAssociatedPresetAssignment.PresetAssignment.AssignmentCommandType = AssignmentCommandType.SetUnOccupiedLevel;
                        }
                        else if( isUnoccupyWithEvaluate is null)
                        {
                            UnoccupiedLevelAssociatedPresetAssignment.PresetAssignment.AssignmentCommandType = AssignmentCommandType.Unaffected;
                        }
                        else
                        {
                            UnoccupiedLevelAssociatedPresetAssignment.PresetAssignment.AssignmentCommandType = AssignmentCommandType.SetUnoccupiedLevelAndEvaluate;
                        }

                        OnPropertyChanged("UnoccupiedLevelAssociatedPresetAssignment");
                    }
                    OnPropertyChanged("IsUnoccupyWithEvaluate");
                }
            }
        }


        private void RemovePropertyChangeListenerForOccupiedPresetAssignment()
        {
            // Guarded, because the slot is often empty when its setter begins.
            if (occupiedAssociatedPresetAssignment is not null)
            {
                occupiedAssociatedPresetAssignment.PropertyChanged -= OccupiedAssociatedPresetAssignment_PropertyChanged;
            }
        }

        private void AddPropertyChangeListenerForOccupiedPresetAssignment()
        {
            if (occupiedAssociatedPresetAssignment is not null)
            {
                occupiedAssociatedPresetAssignment.PropertyChanged += OccupiedAssociatedPresetAssignment_PropertyChanged;
            }
        }

        public void PasteProgrammableItemIn(OccupancyGroupModelView targetOccupancyGroupModelView)
        {
            // Copies this group's programming onto the target group at domain level; the target's
            // model views update through their own property-change handling.
            OccupancyGroup.PasteObjectIn(targetOccupancyGroupModelView.DomainObject);
        }


        private void OccupiedAssociatedPresetAssignment_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Deletion clears the slot through its setter, which decrements the area counters and
            // detaches this handler.
            if (e.PropertyName == "IsDeleted")
            {
                OccupiedLevelAssociatedPresetAssignment = null;
            }
        }
         
        public void UpdateAssociatedPresetCountForAssociatedAreas(AssignmentCommandGroup assignmentCommandGroup, int updateCount)
        {
            // Each associated area's counter is adjusted by updateCount, which may be -1, 0 or +1.
            // Occupied and unoccupied assignments have their own counters; occupancy-state and scene-level
            // assignables go through UpdateTheActiveAssignableObjectCount. Any other command group
            // is ignored.
            switch (assignmentCommandGroup)
            {
                case AssignmentCommandGroup.OccupiedLevel:
                    {
                        foreach (var associatedArea in this.AssociatedArea)
                        {
                            associatedArea.DescendantActiveOccGroupWithOccupiedLevelAssignments += updateCount;
                        }
                        break;
                    }
                case AssignmentCommandGroup.UnoccupiedLevel:
                    {
                        foreach (var associatedArea in this.AssociatedArea)
                        {
                            associatedArea.DescendantActiveOccGroupWithUnoccupiedLevelAssignments += updateCount;
                        }
                        break;
                    }
                case AssignmentCommandGroup.OccupancyState:
                case AssignmentCommandGroup.AssignablesSceneLevel:
                    {
                        foreach (var associatedArea in this.AssociatedArea)
                        {
                            associatedArea.UpdateTheActiveAssignableObjectCount(updateCount, AssignObjectType.AssignablesForOccupancyGroup);
                        }
                        break;
                    }
            }
        }




        /// <summary>
        /// Property to get or set preset assignment for unoccupied level
        /// </summary>
        public PresetAssignmentModelView UnoccupiedLevelAssociatedPresetAssignment
        {
            get
            {
                return unoccupiedAssociatedPresetAssignment;
            }

            set
            {
                // Same +1, -1 or 0 counting as the occupied slot, applied to the unoccupied-level
                // area counter.
                if (unoccupiedAssociatedPresetAssignment != value)
                {
                    RemovePropertyChangeListenerForUnoccupiedPresetAssignment();
                    int updateCount = 0;
                    if (unoccupiedAssociatedPresetAssignment is not null && value is null)
                    {
                        updateCount = -1;
                    }
                    else if (unoccupiedAssociatedPresetAssignment is null && value is not null)
                    {
                        updateCount = 1;
                    }

                    unoccupiedAssociatedPresetAssignment = value;

                    if (value != null)
                    {
                        // Synchronises the evaluate mode from the new assignment, which also
                        // rewrites its command type through the IsUnoccupyWithEvaluate setter.
                        IsUnoccupyWithEvaluate = value.IsUnoccupyWithEvaluate;
                        
                    }

                    UpdateAssociatedPresetCountForAssociatedAreas(AssignmentCommandGroup.UnoccupiedLevel, updateCount);

                    AddPropertyChangeListenerForUnoccupiedPresetAssignment();
                    OnPropertyChanged("UnoccupiedLevelAssociatedPresetAssignment");

                }
            }
        }

        private void RemovePropertyChangeListenerForUnoccupiedPresetAssignment()
        {
            if (unoccupiedAssociatedPresetAssignment is not null)
            {
                unoccupiedAssociatedPresetAssignment.PropertyChanged -= UnoccupiedAssociatedPresetAssignment_PropertyChanged;
            }
        }

        private void AddPropertyChangeListenerForUnoccupiedPresetAssignment()
        {
            if (unoccupiedAssociatedPresetAssignment is not null)
            {
                unoccupiedAssociatedPresetAssignment.PropertyChanged += UnoccupiedAssociatedPresetAssignment_PropertyChanged;
            }
        }

        private void UnoccupiedAssociatedPresetAssignment_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDeleted")
            {
                // Deletion empties the unoccupied slot; the setter does the counter decrement and
                // the listener removal.
                UnoccupiedLevelAssociatedPresetAssignment = null;
            }
        }

        private void UpdateGracePeriodOnProgrammingModelChange()
        {
            // A grace period is only cleared here, never set: it is turned off when the model is
            // DualAction or MultiAction. It is run whenever the programming model view is resolved
            // or replaced.
            if (GracePeriod)
            {
                if (ProgrammingModelType == ProgrammingModelType.DualActionProgrammingModel || ProgrammingModelType == ProgrammingModelType.MultiAction)
                {
                    GracePeriod = false;
                }
            }
        }

        #region IProgrammableItemModelView

        /// <summary>
        /// Property accessing the underlying Programmable Item entity. This should be used sparingly.
        /// </summary>
        internal IProgrammableItem ProgrammableItem
        {
            get
            {
                // Same domain object as OccupancyGroup, viewed through its programming interface.
                return (IProgrammableItem)(this.DomainObject);
            }
        }


        /// <summary>
        /// Property to get or set the programming model type
        /// </summary>
        /// <returns></returns>
        public ProgrammingModelType ProgrammingModelType
        {
            get
            {
                // Reading ProgrammingModelView may resolve the view lazily; a group without a
                // model reports None.
                if (ProgrammingModelView is not null)
                {
                    return ProgrammingModelView.ProgrammingModelType;
                }
                else
                {
                    return ProgrammingModelType.None;
                }
            }
            set
            {
                // Only a real change recreates the model; SetProgrammingModel builds a new model
                // of the requested type through the factory.
                if (ProgrammingModelType != value)
                {
                    SetProgrammingModel(value);
                    OnPropertyChanged("ProgrammingModelType");
                }
            }
        }

        /// <summary>
        /// Property to get the Lighting Control type
        /// </summary>
        /// <returns></returns>
        public LightingControlType LightingControlType
        {
            get
            {
                // Always None for an occupancy group.
                return LightingControlType.Unknown;
            }
            set => throw new NotSupportedException();
        }

        public ProgrammingModelView ProgrammingModelView
        {
            get
            {
                // A cached view marked deleted is treated like a missing one and is re-resolved
                // from the domain object's current model, if that model is not deleted.
                if (programmingModelView is null || programmingModelView.IsDeleted == true)
                {
                    var sourceProgrammingModel = ProgrammableItem.ProgrammingModel;
                    if (sourceProgrammingModel is not null && sourceProgrammingModel.IsDeleted == false)
                    {
                        programmingModelView = GetProgrammingModelView(ProgrammableItem.ProgrammingModel);
                        // Resolving a model may expose a DualAction or MultiAction type, so the
                        // grace-period rule is applied again here.
                        UpdateGracePeriodOnProgrammingModelChange();
                    }
                }

                return programmingModelView;
            }
            protected set
            {
                
                // Replacing the view raises the property change and then re-applies the
                // grace-period rule; an assignment of the same reference is ignored.
                if(programmingModelView != value)
                {
                    programmingModelView = value;
                    OnPropertyChanged("ProgrammingModelView");
                    UpdateGracePeriodOnProgrammingModelChange();
                }
            }
        }

        /// <summary>
        /// Property to get the warning level programming model view
        /// </summary>
        public ProgrammingModelView WarningLevelProgrammingModelView
        {
            get
            {
                // Resolved lazily like the main view; it remains null while the domain object has
                // no live warning-level model.
                if (warningLevelProgrammingModelView is null || warningLevelProgrammingModelView.IsDeleted == true)
                {

                    var warningLevelSourceProgrammingModel = OccupancyGroup.WarningLevelProgrammingModel;
                    if(warningLevelSourceProgrammingModel is not null && warningLevelSourceProgrammingModel.IsDeleted == false)
                    {
                        warningLevelProgrammingModelView = GetProgrammingModelView(OccupancyGroup.WarningLevelProgrammingModel);
                    }
                }

                return warningLevelProgrammingModelView;
            }
            protected set
            {
                if (warningLevelProgrammingModelView != value)
                {
                    warningLevelProgrammingModelView = value;
                    // Unlike the main view, replacing the warning-level view leaves the grace
                    // period untouched.
                    OnPropertyChanged("WarningLevelProgrammingModelView");
                }
            }
        }





        /// <summary>
        /// Sets the programming model for this entity given the model type
        /// </summary>
        /// <param name="type"></param>
        /// <remarks></remarks>
        public void SetProgrammingModel(ProgrammingModelType type)
        {
            // The handler is detached from the old view first, so a later deletion of the old
            // model no longer resets this group's levels.
            if (this.ProgrammingModelView is not null)
            {
                this.ProgrammingModelView.PropertyChanged -= ProgrammingModelView_PropertyChanged;
            }
            // The factory creates the model for this programmable item; the cached view for it is
            // then stored through the protected setter.
            var programmingModel = ProgrammingModelFactory.CreateProgrammingModel(this.ProgrammableItem, type);
            this.ProgrammingModelView = GetProgrammingModelView(programmingModel);
            this.ProgrammingModelView.PropertyChanged += ProgrammingModelView_PropertyChanged;
        }

        public void SetWarningLevelProgrammingModel()
        {
            // Detaches from the previous warning-level view before a new single-action model is
            // created.
            if (WarningLevelProgrammingModelView is not null)
            {
                WarningLevelProgrammingModelView.PropertyChanged -= ProgrammingModelView_PropertyChanged;
            }

            // The factory's return value is not used; the view is then read from
            // OccupancyGroup.WarningLevelProgrammingModel.
            ProgrammingModelFactory.CreateProgrammingModel(this.ProgrammableItem, ProgrammingModelType.SingleActionProgrammingModel);
            WarningLevelProgrammingModelView = GetProgrammingModelView(OccupancyGroup.WarningLevelProgrammingModel);
            // The shared deletion handler recognises a warning-level sender and resets
            // WarningLevel rather than the occupied and unoccupied levels.
            WarningLevelProgrammingModelView.PropertyChanged += ProgrammingModelView_PropertyChanged;

        }
        /// <summary>
        /// Sets the programming model for this entity given the model type
        /// </summary>
        /// <param name="type"></param>
        /// <remarks></remarks>
        /// <summary>
        /// The model is rebuilt from the given view's type, as the other programmable items do.
        /// </summary>
        public void SetProgrammingModel(ProgrammingModelView programmingModelView)
        {
            SetProgrammingModel(programmingModelView.ProgrammingModelType);
        }

        /// <summary>
        /// An occupancy group's lighting control type is always None, so none can be set.
        /// </summary>
        public void SetProgrammingModel(LightingControlType type)
        {
            throw new NotSupportedException();
        }

        public void SetProgrammingModel(ProgrammingModelType type, LedLogicType ledLogic)
        {

            // The LED logic can only be set once the new model view exists, so the type is applied
            // first.
            SetProgrammingModel(type);
            this.ProgrammingModelView.LedLogic = ledLogic;
        }

       /// <summary>
        /// Creates a Simple Conditional Presets programming model and assigns a variable to it (also adds it to the programming model).
        /// </summary>
        /// <param name="associatedVariableModelView">Variable model view object.</param>
        /// <returns>A programming model view containing the newly created Simple Conditional Presets programming model.</returns>
        public ProgrammingModelView CreateSimpleConditionalProgrammingModel(VariableModelView associatedVariableModelView)
        {
            // The handler is detached before the domain call, then attached again to whichever
            // view is current afterwards.
            if (ProgrammingModelView is not null)
            {
                ProgrammingModelView.PropertyChanged -= ProgrammingModelView_PropertyChanged;
            }

            // The domain item creates the conditional model bound to the variable; the view is
            // then fetched from the cache for that model.
            var programmingModel = ProgrammableItem.CreateSimpleConditionalProgrammingModel(associatedVariableModelView.Variable);

            // A current single-action view is kept and returned as is; every other case, including
            // no view, switches to the simple conditional view of the new model.
            if (ProgrammingModelView is null || ProgrammingModelView.ObjectType != ObjectType.SingleActionProgrammingModel) {
                                              // Cast programming model into programming model view
                ProgrammingModelView = ModelViewCache.GetModelView<SimpleConditionalProgrammingModelView>(programmingModel);
            }
            if (ProgrammingModelView != null)
            {
                ProgrammingModelView.PropertyChanged += ProgrammingModelView_PropertyChanged;
            }

            return ProgrammingModelView;
        }

        /// <summary>
        /// Method to handle property changed of programming model view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks></remarks>
        private void ProgrammingModelView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only deletion is handled; all other property changes from programming model views
            // are ignored.
            if (e.PropertyName == "IsDeleted")
            {
                // A sender that is the current warning-level view is treated as the warning-level
                // model: its view is dropped and WarningLevel goes back to 100. Any other sender
                // is the main model, whose deletion restores OccupiedLevel 100 and UnoccupiedLevel
                // 0.
                if (ReferenceEquals(sender, warningLevelProgrammingModelView))
                {
                    WarningLevelProgrammingModelView = null;
                    WarningLevel = 100;
                }
                else
                {
                    this.ProgrammingModelView = null;
                    OccupiedLevel = 100;
                    UnoccupiedLevel = 0;
                }
                // The deleted view is evicted from the cache so that a later lookup of the same
                // model does not return it.
                ModelViewCache.Remove(sender as ProgrammingModelView);
                
            }
        }



        /// <summary>
        /// Property to get the first assigned Area object
        /// </summary>
        /// <returns></returns>
        public AreaModelView FirstAssignedArea
        {
            get
            {
                // The first member of the group decides; null when there are no members.
                // Where-programmed routing falls back to this area when no occupancy sensor is
                // associated.
                var areaObjects = ((OccupancyGroup)DomainObject).GetMembers();
                if (areaObjects is not null && areaObjects.Count > 0)
                {
                    return ModelViewCache.GetModelView<AreaModelView>(areaObjects[0]);
                }

                return null;
            }
        }

        /// <summary>
        /// Property to check if Area is associated with the occupancy control
        /// </summary>
        public bool IsOccupancyEnableAreaPresentInGroup
        {
            get
            {
                // True as soon as one associated area is OccupancyEnabled; a group with no areas
                // gives false.
                bool isOccupancyEnableAreaPresentInGroup = false;
                // check if it has occupancy enabled area
                foreach (var area in AssociatedArea)
                {
                    if ((area.AreaOccupancyControlType == Area.OccupancyControlType.OccupancyEnabled))
                    {
                        isOccupancyEnableAreaPresentInGroup = true;
                        break;
                    }
                }

                return isOccupancyEnableAreaPresentInGroup;
            }
        }

        /// <summary>
        /// Property to check if Programming Model is associated with the OcccupancyGroup control
        /// </summary>
        public bool IsProgrammingModelPresentInGroup
        {
            get
            {
                // Reads the backing field directly rather than the lazy ProgrammingModelView
                // getter, so it stays false until the view has been resolved or set.
                if (this.programmingModelView is null)
                {
                    return false;
                }

                return true;

            }
        }



        /// <summary>
        /// Property to check if Area is associated with the occupancy control and AfterHours enabled is true
        /// </summary>
        public bool IsAfterHoursEnabledAreaPresentInGroup
        {
            get
            {
                // True when any associated area is AfterHoursEnabled; an empty group gives false.
                bool isAfterHoursEnabledAreaPresentInGroup = false;
                // check if it has after hours enabled area
                foreach (var area in AssociatedArea)
                {
                    if ((area.AreaOccupancyControlType == Area.OccupancyControlType.AfterHoursEnabled))
                    {
                        isAfterHoursEnabledAreaPresentInGroup = true;
                        break;
                    }
                }

                return isAfterHoursEnabledAreaPresentInGroup;
            }
        }


        /// <summary>
        /// Property to check if Area is associated with None DNP without Evaluate as part of occpancy control
        /// </summary>
        public bool IsNoneAreaPresentInGroup
        {
            get
            {
                // True when any associated area has occupancy control None; an empty group gives
                // false.
                bool isNoneAreaPresentInGroup = false;
                // check if it has an area without occupancy control
                foreach (var area in AssociatedArea)
                {
                    if ((area.AreaOccupancyControlType == Area.OccupancyControlType.None))
                    {
                        isNoneAreaPresentInGroup = true;
                        break;
                    }
                }

                return isNoneAreaPresentInGroup;
            }
        }

        /// <summary>
        /// Property to check if Any Area is having a "Vacancy Sensor" connected to it which can trigger occupancy
        /// </summary>
        public bool IsGroupContainsAreaHavingVacancySensorOnly
        {
            get
            {
                // Computed on the first read and cached;
                // RefreshIsGroupContainsAreaHavingVacancySensorOnly recomputes it after membership
                // changes.
                if (isGroupContainsAreaHavingVacancySensorOnly is null)
                {
                    CaluculateIsGroupContainsAreaHavingVacancySensorOnly();
                }

                // The field is always true or false after the calculation, so the conversion only
                // unwraps it.
                return Convert.ToBoolean(isGroupContainsAreaHavingVacancySensorOnly);
            }
        }

        private void CaluculateIsGroupContainsAreaHavingVacancySensorOnly()
        {
            // check if it having a vacancy sensor only
            if (AssociatedArea.Any(associatedArea => associatedArea.AreaOccupancySettings.AreaHasOnlyVacancySensor))
            {
                isGroupContainsAreaHavingVacancySensorOnly = true;
            }
            else
            {
                isGroupContainsAreaHavingVacancySensorOnly = false;
            }
        }

        public void RefreshIsGroupContainsAreaHavingVacancySensorOnly()
        {
            CaluculateIsGroupContainsAreaHavingVacancySensorOnly();
            RaisePropertyChangedEventAsync("IsGroupContainsAreaHavingVacancySensorOnly", DispatcherPriority.Render);
            // A vacancy-only area forces the AudioVideo programming type, whose setter also turns
            // the grace period on. The type notification is posted in both branches so bound
            // controls re-check availability either way.
            if (isGroupContainsAreaHavingVacancySensorOnly ?? false)
            {
                OccupancyProgrammingType = OccupancyProgrammingType.AudioVideo;
                RaisePropertyChangedEventAsync("OccupancyProgrammingType", DispatcherPriority.Render);
            }
            else
            {
                RaisePropertyChangedEventAsync("OccupancyProgrammingType", DispatcherPriority.Render);
            }
        }

        public void RefreshSensorDependentProperties()
        {
            // this is used for AfterHours condition in OGWindowXAML where we are not showing the data but it will handle the control availability
            RaisePropertyChangedEventAsync("IsOccupancyEnableAreaPresentInGroup", DispatcherPriority.Render);
        }

        public string FullNameWithAssociatedAreaNames
        {
            get
            {
                string occupancyGroupwithAreaName;
                // A default group is shown by its first area's name alone, so it is expected to
                // have at least one area.
                if (IsDefaultGroup)
                {
                         occupancyGroupwithAreaName =AssociatedArea[0].Name;
                }
                else
                {
                      // Other groups append their area names, comma-separated, in parentheses. For
                      // example, name "Group 1" with areas Lobby and Hall gives "Group 1
                      // (Lobby,Hall)"; with no areas just the name.
                      occupancyGroupwithAreaName = this.Name;
                    if (AssociatedArea.Count > 0)
                    {
                        // concatinate the aseciated area name 
                        var list = AssociatedArea.Select(p => p.Name).ToArray();
                        var areaNames = string.Join(",", list);
                        occupancyGroupwithAreaName = string.Format("{0}{1}", occupancyGroupwithAreaName, string.Concat(" (", areaNames, ")"));
                    }
                }
                return occupancyGroupwithAreaName;
            }
        }

        /// <summary>
        /// Returns Sensor Type Occupancy or Vacancy based on first motion sensor in the Area
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public SensorTypes SensorType
        {
            get
            {
                // Only the first assigned area's first motion sensor is inspected; occupancy is
                // tested before vacancy, and anything else, or no area or sensor, gives
                // UnknownType.
                AreaModelView motionSensorArea = this.FirstAssignedArea;
                DeviceModelViewBase motionSensor;
                if (motionSensorArea is not null)
                {
                    motionSensor = motionSensorArea.FirstMotionSensor;
                    if (motionSensor is not null)
                    {
                        if (motionSensor.IsOccupancySensor)
                        {
                            return SensorTypes.Occupancy;
                        }
                        else if (motionSensor.IsVacancySensor)
                        {
                            return SensorTypes.Vacancy;
                        }
                    }
                }

                return SensorTypes.Unknown;
            }
        }

        #endregion

        /// <summary>
        /// Method to assign an area
        /// </summary>
        /// <param name="areaModelView"></param>
        /// <remarks></remarks>
        public void AssignAreaModelView(AreaModelView areaModelView)
        {
            // The domain assignment comes first, so the refreshes below see the new area among the
            // associated members.
            this.OccupancyGroup.AssignArea(areaModelView.Area);
            // The area's back-reference to this group is set before subscribing, so its occupancy
            // settings can follow this group's property changes.
            areaModelView.OccupancyGroupModelView = this;
            //subcribe to the ghost property changed so that area can listen to occ group in edit params
            areaModelView.AreaOccupancySettings.SubscribeFromOccupancyGroupPropertyChanged();
            // The vacancy-only check may switch the programming type to AudioVideo; the timeout
            // choices are then rebuilt to include the new area's sensors.
            this.RefreshIsGroupContainsAreaHavingVacancySensorOnly();
            this.RefreshSensorManualTimeoutCollection();
        }
        /// <summary>
        /// Method to unassign an area
        /// </summary>
        /// <param name="areaModelView"></param>
        /// <remarks></remarks>
        public static void UnassignAreaModelView(AreaModelView areaModelView)
        {
            //Remove subscription to the ghost property changed
            areaModelView.AreaOccupancySettings.UnsubscribeFromOccupancyGroupPropertyChanged();
            // Static because the group is reached through the area's own OccupancyGroupAssignedTo;
            // the subscription is removed before the area leaves the group.
            areaModelView.Area.OccupancyGroupAssignedTo.UnassignArea(areaModelView.Area);
        }

        #region "Private methods"




        private void AdjustPresetContainers()
        {
            // When no programming model view exists there are no preset containers to adjust.
            if (ProgrammingModelView != null)
            {
                // Invoke runs the update on the dispatcher thread and blocks until it finishes, so
                // the containers are rebuilt before the property-change handling returns.
                Dispatcher.Invoke((Action)delegate ()
                {
                    this.ProgrammingModelView.SetPresetContainersAfterOccupancyProgrammingTypeChanged();
                });
            }
        }

        private void occupancyDependentOccupancyGroupModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only the first new or old item of a notification is read; other actions, such as
            // Reset, change nothing here but still post the AreaListToDependOn notification.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    {
                        var occDependentOccupancyGroupView = e.NewItems[0] as OccupancyDependentOccupancyGroupModelView;
                        AddAreaAssociatedWithOccGroupToDependentList(occDependentOccupancyGroupView.DependentOccupancyGroupModelView);
                        break;
                    }
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    {
                        var occDependentOccupancyGroupView = e.OldItems[0] as OccupancyDependentOccupancyGroupModelView;
                        RemoveAreaAssociatedWithOccGroupFromDependentList(occDependentOccupancyGroupView.DependentOccupancyGroupModelView);
                        break;
                    }
            }
            RaisePropertyChangedEventAsync("AreaListToDependOn", DispatcherPriority.Render);
        }

        private void AddAreaAssociatedWithOccGroupToDependentList(OccupancyGroupModelView occGroup)
        {
            // The cached list is seeded from the full dependency collection the first time, then
            // updated incrementally.
            if (areaListToDependOn is null)
            {
                areaListToDependOn = GetAreaListToDependOn();
            }

            // All areas of the added group are appended, so an area reached through two
            // dependencies appears twice.
            areaListToDependOn.AddRange(occGroup.AssociatedArea);
        }

        private void RemoveAreaAssociatedWithOccGroupFromDependentList(OccupancyGroupModelView occGroup)
        {
            if (areaListToDependOn is null)
            {
                areaListToDependOn = GetAreaListToDependOn();
            }

            // Removes every area whose owning group is the removed one, including duplicates added
            // earlier.
            areaListToDependOn.RemoveAll(area => area.OccupancyGroupModelView == occGroup);
        }

        public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // Duplicate children are ignored, so repeated registration leaves a single entry and
            // no further side effects.
            if(ChildItemsForWhereProgrammed.Contains(child) == false)
            {
                ChildItemsForWhereProgrammed.Add(child);
                // With a conditional programming type the group registers itself under Occupancy;
                // otherwise it is registered under Rollback, only when the product supports
                // rollback and the group is a coverage zone.
                if (OccupancyGroup.ProgrammingTypeForConditionalProgramming is not null)
                {
                    AddToChildList();
                }
                else if(ProductTypeExtensionMethods.IsRollbackFeatureSupported(GulliverConfiguration.Instance.ProductType))
                {
                    if (OccupancyGroup.AssociatedAreasControlType == OccupancyGroup.AssociatedAreasControl.CoverageZone)
                    {
                        FirstAssignedArea.AddChildToList(this,WhereProgrammedDisplayObjectType.Rollback);
                    }
                }
            }
            
        }

        private void AddToChildList()
        {
            // Where-programmed entries attach to the associated occupancy sensor when there is
            // one; otherwise to the first assigned area.
            if (AssociatedOccupancySensorModelView != null)
            {
                AssociatedOccupancySensorModelView.AddChildToList(this,WhereProgrammedDisplayObjectType.Occupancy);
            }
            else
            {
                FirstAssignedArea.AddChildToList(this, WhereProgrammedDisplayObjectType.Occupancy);
            }
        }

        protected override bool IsSupportedInWhereProgrammedTree()
        {
            // The group never appears as its own node in the where-programmed tree; it is shown
            // through its sensor or first area.
            return false;
        }

        public override void ClearWhereProgrammedChildList()
        {
            // Clears this group's children and then the list of the sensor or area that hosts its
            // entry.
            ChildItemsForWhereProgrammed.Clear();
                ClearWhereProgChildList();
        }
        

        private void ClearWhereProgChildList()
        {
            // Same routing as AddToChildList, so that the list cleared is the one that received
            // the entry.
            if (AssociatedOccupancySensorModelView != null)
            {
                AssociatedOccupancySensorModelView.ClearWhereProgrammedChildList();
            }
            else
            {
                FirstAssignedArea.ClearWhereProgrammedChildList();
            }
        }

        public OccupancyDependentOccupancyGroupModelView AddNewOccupancyDependentOccupancyGroup(OccupancyGroupModelView dependentOccupancyGroupModelView)
        {
            // The new dependency takes the dependent group's name and links the dependent group to
            // this one at domain level; its model view then comes from this group's dependency
            // collection.
            var occupancyDependentOccupancyGroup = OccupancyGroup.AddNewOccupancyDependentOccupancyGroup(dependentOccupancyGroupModelView.OccupancyGroup.Name, dependentOccupancyGroupModelView.OccupancyGroup, OccupancyGroup);
            
            return OccupancyDependentOccupancyGroupModelViewCollection.GetModelView(occupancyDependentOccupancyGroup);
        }

        private List<AreaModelView> GetAreaListToDependOn()
        {
            var areas = new List<AreaModelView>();
            // Only non-templated areas of each dependent group are included; the list is built
            // fresh on each call.
            foreach (OccupancyDependentOccupancyGroupModelView occupancyDependentOccupancyGroupModelView in this.OccupancyDependentOccupancyGroupModelViewCollection)
            {
                areas.AddRange(occupancyDependentOccupancyGroupModelView.DependentOccupancyGroupModelView.AssociatedArea.Where(area => area.IsNonTemplatedArea));
            }

            return areas;
        }

        /// <summary>
        /// Method to get the list of display values based on assignment command group
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public IList<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AreaModelView area, AssignmentCommandGroup commandGroup)
        {
            // The assignable's general list is used for every command group except the two
            // occupancy groups, which use the given area's own occupied or unoccupied level
            // collections.
            IList<ParameterValueDisplayObject> availableParameterValues = AssignableObject.GetListOfDisplayParameterValues(commandGroup).ToList();
            switch (commandGroup)
            {
                case AssignmentCommandGroup.OccupiedLevel:
                    {
                        availableParameterValues = area.AreaOccupancySettings.OccupiedLevelCollection;
                        break;
                    }
                case AssignmentCommandGroup.UnoccupiedLevel:
                    {
                        availableParameterValues = area.AreaOccupancySettings.UnoccupiedLevelCollection;
                        break;
                    }
            }
            return availableParameterValues;
        }

        /// <summary>
        /// Method to get the associated area
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public AreaModelView GetAssociatedArea()
        {
            return ModelViewCache.GetModelView<AreaModelView>(OccupancyGroup.GetAssociatedArea());

        }

        /// <summary>
        /// Method to check if defined preset type has any programming beyond the Unaffected. Returns false if no matching preset container is found.
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool HasProgrammingOtherThanUnaffected(PresetType presetType)
        {
            // False when there is no programming model view or no container of the requested
            // preset type.
            bool hasProgrammingOtherThanUnaffected = false;

            if (ProgrammingModelView is not null)
            {
                var presetContainer = ProgrammingModelView.PresetContainerModelViewCollection.FirstOrDefault(container => container.PresetType == presetType);
                if(presetContainer is not null)
                {
                    // Across every assignment in the preset, parameters of type PreviousLevel and
                    // NoChange are ignored; any other parameter whose value is not 255 counts as
                    // programming. For example, a single level parameter of 50 gives true.
                    hasProgrammingOtherThanUnaffected = presetContainer.Preset.PresetAssignmentModelViewCollection
                                                           .SelectMany(assgn => assgn.AssignmentCommandParameters)
                                                           .Where(param => param.ParameterType != AssignmentCommandParameterType.PreviousLevel && param.ParameterType != AssignmentCommandParameterType.NoChange)
                                                           .Any(param => param.ParameterValue != 255);
                }
            }

            return hasProgrammingOtherThanUnaffected;
        }

        public bool CanClearExecute()
        {
            // A group with no programming model view can always be cleared.
            bool canClearExecute = true;
            if (canClearExecute && ProgrammingModelView is not null)
            {
                // A simple conditional model is checked condition by condition: clearing is
                // allowed when any condition's own programming model is programmed. Other models
                // answer through IsProgrammed.
                if(ProgrammingModelView is not SimpleConditionalProgrammingModelView)
                {
                    canClearExecute = ProgrammingModelView.IsProgrammed();
                }
                else 
                {  canClearExecute = (from ConditionalStateModelView condition in ((SimpleConditionalProgrammingModelView)ProgrammingModelView).ConditionalStateModelViewCollection
                                           where condition.ProgrammingModelView is not null && condition.ProgrammingModelView.IsProgrammed()
                                           select condition).Any();
                
                }
                
            }
            return canClearExecute;
        }

        #endregion

    }
}
