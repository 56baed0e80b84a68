/*
 * Holds the occupancy settings of one area in an area tree and keeps them consistent across that
 * tree as a notifiable object. The control-type setters push a new value down through child areas
 * and then recompute every ancestor up to the root. An ancestor gets the value when its children
 * agree and null, the mixed state, when they differ. The evaluate flags live on the area's
 * occupancy group for leaf areas, and non-leaf areas derive them from all their leaves. A change
 * handler copies occupancy group property changes into this object. AssociatedAreaModelView must
 * be assigned before almost any member is read, because nearly every getter and setter
 * dereferences it.
 */
namespace Belridor.Gulliver.ModelViews.Utilities {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.DomainObjects;
    using static Belridor.Gulliver.DomainObjects.Area;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.UIFramework;

    public partial class AreaOccupancySettings : NotifiableDependencyObjectBase {

        #region Properties

        /// <summary>
        /// Gets the supported occupancy programming types for area
        /// </summary>
        public static IList<OccupancyProgrammingType> AllOccupancyProgrammingType {
            get {
                // Built on first read and then shared by every instance through the static field.
                // It holds every OccupancyProgrammingType value in the order of their underlying
                // values, as returned by Enum.GetValues.
                if (allOccupancyProgrammingTypes == null) {
                    allOccupancyProgrammingTypes = new List<OccupancyProgrammingType>();
                    foreach (OccupancyProgrammingType programmingType in Enum.GetValues(typeof(OccupancyProgrammingType))) {
                        allOccupancyProgrammingTypes.Add(programmingType);
                    }
                }

                return allOccupancyProgrammingTypes;
            }
        }

        /// <summary>
        /// Gets the supported occupancy programming types.
        /// </summary>
        public IList<OccupancyProgrammingType> OccupancyProgrammingTypes {
            get {
                if (this.occupancyProgrammingTypes == null) {
                    // Each instance gets its own copy of the shared list, so the handler's add and
                    // remove of OccupancyScheduleWithPreShutOffEvaluation affect only this area
                    // and never the static list.
                    this.occupancyProgrammingTypes = new List<OccupancyProgrammingType>(AllOccupancyProgrammingType);
                }

                return this.occupancyProgrammingTypes;
            }
        }

        /// <summary>
        /// Gets the supported optumized control types.
        /// </summary>
        public static IList<OccupancyControlType> OccupancyControlTypes {
            get {
                if (occupancyControlTypes == null) {
                    occupancyControlTypes = new List<OccupancyControlType>();
                    foreach (OccupancyControlType controlType in Enum.GetValues(typeof(OccupancyControlType))) {
                        // SensorAssistedAutoOn is left out of this offered list, although other
                        // members here still compare the area's control type against it.
                        if (controlType != OccupancyControlType.SensorAssistedAutoOn) {
                            occupancyControlTypes.Add(controlType);
                        }
                    }
                }

                return occupancyControlTypes;
            }
        }

        /// <summary>
        /// Gets or sets the after hours control type for area.
        /// </summary>
        public OccupancyControlType? AfterHourControlType {
            get => afterHourControlType;
            private set {
                // Unchanged and null assignments are ignored. A null (mixed) value therefore only
                // reaches an area when propagation code writes the backing field directly.
                if (afterHourControlType != value && value != null) {
                    if (AssociatedAreaModelView.IsLeaf) {
                        // Walks from the immediate parent upward and stops before the root. It
                        // relies on every parent chain ending at an area whose IsRoot is true.
                        for (AreaModelView parentArea = AssociatedAreaModelView.ParentAreaModelView; !parentArea.IsRoot; parentArea = parentArea.ParentAreaModelView) {
                            // An ancestor takes the new value when no other leaf anywhere beneath
                            // it, ignoring leaves whose control type is SensorAssistedAutoOn, has
                            // a different after-hours type. Example: A is set to X, B is already
                            // X, and C is SensorAssistedAutoOn with Y, so the parent becomes X. If
                            // B were Y instead, the parent would go to null.
                            if (!parentArea.GetAllLeafAreas().Any(childArea => childArea != AssociatedAreaModelView && childArea.AreaOccupancySettings.AreaOccupancyControlType != OccupancyControlType.SensorAssistedAutoOn && childArea.AreaOccupancySettings.AfterHourControlType != value)) {
                                if (parentArea.AreaOccupancySettings.AfterHourControlType != value) {
                                    parentArea.AreaOccupancySettings.MixedAfterHourControlType = value;
                                    // Writes the backing field rather than the property, so
                                    // updating an ancestor does not push the value back down into
                                    // its own children.
                                    parentArea.AreaOccupancySettings.afterHourControlType = value;
                                    parentArea.AreaOccupancySettings.RaisePropertyChangedEventAsync("AfterHourControlType");
                                }
                            } else if (parentArea.AreaOccupancySettings.AfterHourControlType != null) {
                                // The mixed state: both the mixed and the actual after-hours
                                // values become null, and the change is announced.
                                parentArea.AreaOccupancySettings.MixedAfterHourControlType = null;
                                parentArea.AreaOccupancySettings.afterHourControlType = null;
                                parentArea.AreaOccupancySettings.RaisePropertyChangedEventAsync("AfterHourControlType");
                            }
                        }
                    }
                    else {
                        foreach (AreaModelView childArea in AssociatedAreaModelView.AreaModelViewCollection) {
                            if (childArea.AreaOccupancySettings.AfterHourControlType != value) {
                                childArea.AreaOccupancySettings.MixedAfterHourControlType = value;
                                childArea.AreaOccupancySettings.AfterHourControlType = value;
                                childArea.AreaOccupancySettings.RaisePropertyChangedEventAsync("AfterHourControlType");
                            }
                        }
                    }

                    // This area's own fields are updated last, after its children and ancestors
                    // have been handled.
                    this.MixedAfterHourControlType = value;
                    afterHourControlType = value;
                    base.RaisePropertyChangedEventAsync("AfterHourControlType");
                }
            }
        }

        /// <summary>
        ///  Sets a value indicating whether [occupy with evaluate].
        /// </summary>
        public void SetOccupyWithEvaluate(bool value) {
            // A leaf writes to its group directly. A non-leaf recurses over every descendant leaf,
            // and each of those takes the leaf branch exactly once.
            if (AssociatedAreaModelView.IsLeaf) {
                IsOccupyWithEvaluate = value;
            }
            else {
                foreach (AreaModelView childArea in AssociatedAreaModelView.GetAllLeafAreas()) {
                    childArea.AreaOccupancySettings.SetOccupyWithEvaluate(value);
                }
            }
        }

        /// <summary>
        ///  Gets a value indicating whether [occupy with evaluate].
        /// </summary>
        public bool? OccupyWithEvaluate {
            get {
                bool? isOccupyWithEvaluate;
                if (AssociatedAreaModelView.IsLeaf) {
                    isOccupyWithEvaluate = IsOccupyWithEvaluate;
                }
                else {
                    // For a non-leaf, the value is seeded from the first leaf, and any leaf that
                    // differs collapses it to null. Example: leaves true, true, false give null,
                    // while leaves that are all true give true.
                    isOccupyWithEvaluate = AssociatedAreaModelView.GetAllLeafAreas().FirstOrDefault(area => area.IsLeaf).AreaOccupancySettings.IsOccupyWithEvaluate;
                    foreach (AreaModelView childArea in AssociatedAreaModelView.GetAllLeafAreas()) {
                        if (childArea.AreaOccupancySettings.IsOccupyWithEvaluate != isOccupyWithEvaluate) {
                            isOccupyWithEvaluate = null;
                            break;
                        }
                    }
                }
                return isOccupyWithEvaluate;
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether [occupy with evaluate].
        /// </summary>
        public bool? IsOccupyWithEvaluate {
            get {
                // An area without an occupancy group reads as true.
                return AssociatedAreaModelView.OccupancyGroupModelView == null ? true : AssociatedAreaModelView.OccupancyGroupModelView.IsOccupyWithEvaluate;
            }
            set {
                if (value == true) {
                    // true rewrites JoinWith items into Evaluate items, and false does the
                    // reverse. null leaves the collection untouched but is still written to the
                    // group.
                    UpdateOccupancyCollection(AssignmentCommandType.AccuVacJoinWithOccResult, AssignmentCommandType.AccuVacEvaluateOccResult);
                }
                else if (value == false) {
                    UpdateOccupancyCollection(AssignmentCommandType.AccuVacEvaluateOccResult, AssignmentCommandType.AccuVacJoinWithOccResult);
                }

                if (AssociatedAreaModelView.OccupancyGroupModelView != null) {
                    AssociatedAreaModelView.OccupancyGroupModelView.IsOccupyWithEvaluate = value;
                }
            }
        }

        /// <summary>
        ///  sets a value indicating whether [unoccupy with evaluate].
        /// </summary>
        public void SetUnoccupyWithEvaluate(bool value) {
            if (AssociatedAreaModelView.IsLeaf) {
                IsUnoccupyWithEvaluate = value;
            }
            else {
                foreach (AreaModelView childArea in AssociatedAreaModelView.GetAllLeafAreas()) {
                    childArea.AreaOccupancySettings.SetUnoccupyWithEvaluate(value);
                }
            }
        }

        /// <summary>
        ///  Gets a value indicating whether [unoccupy with evaluate].
        /// </summary>
        public bool? UnoccupyWithEvaluate {
            get {
                bool? IsUnoccupyWithEvaluate;
                if (AssociatedAreaModelView.IsLeaf) {
                    IsUnoccupyWithEvaluate = this.IsUnoccupyWithEvaluate;
                }
                else {
                    // Same aggregation as OccupyWithEvaluate, but over the unoccupied flag: the
                    // first leaf's value, or null when any leaf disagrees.
                    IsUnoccupyWithEvaluate = AssociatedAreaModelView.GetAllLeafAreas().FirstOrDefault(area => area.IsLeaf).AreaOccupancySettings.IsUnoccupyWithEvaluate;
                    foreach (AreaModelView childArea in AssociatedAreaModelView.GetAllLeafAreas()) {
                        if (childArea.AreaOccupancySettings.IsUnoccupyWithEvaluate != IsUnoccupyWithEvaluate) {
                            IsUnoccupyWithEvaluate = null;
                            break;
                        }
                    }
                }
                return IsUnoccupyWithEvaluate;
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether [unoccupy with evaluate].
        /// </summary>
        public bool? IsUnoccupyWithEvaluate {
            get {
                return AssociatedAreaModelView.OccupancyGroupModelView == null ? true : AssociatedAreaModelView.OccupancyGroupModelView.IsUnoccupyWithEvaluate;
            }
            set {
                if (value == true) {
                    // Mirrors the occupied case for the unoccupied level collection: true selects
                    // the Evaluate command, false selects JoinWith, and null changes no items.
                    UpdateVacancyCollection(AssignmentCommandType.AccuVacJoinWithUnOccResult, AssignmentCommandType.AccuVacEvaluateUnOccResult);
                }
                else if (value == false) {
                    UpdateVacancyCollection(AssignmentCommandType.AccuVacEvaluateUnOccResult, AssignmentCommandType.AccuVacJoinWithUnOccResult);
                }

                if (AssociatedAreaModelView.OccupancyGroupModelView != null) {
                    AssociatedAreaModelView.OccupancyGroupModelView.IsUnoccupyWithEvaluate = value;
                }
            }
        }

        /// <summary>
        /// Update occupancy collection with respect to IsOccupyWithEvaluate property
        /// </summary>
        private void UpdateOccupancyCollection(AssignmentCommandType oldAssignmentCommandType, AssignmentCommandType newAssignmentCommandType) {
            bool isOccupancyListChanged = false;
            // Matches are gathered first and swapped afterwards, so the collection is not changed
            // while the foreach is enumerating it.
            List<ParameterValueDisplayObject> removeList = new List<ParameterValueDisplayObject>();
            List<ParameterValueDisplayObject> addList = new List<ParameterValueDisplayObject>();

            foreach (var item in OccupiedLevelCollection) {
                if (item.DisplayObjectCommand == oldAssignmentCommandType) {
                    // The replacement keeps the same display string and value and changes only the
                    // command. Example: an item carrying AccuVacJoinWithOccResult becomes one
                    // carrying AccuVacEvaluateOccResult. It is appended, so replaced items move to
                    // the end of the collection.
                    ParameterValueDisplayObject newParameterValueDisplayObject =
                        new ParameterValueDisplayObject(item.DisplayString, item.DisplayValue, newAssignmentCommandType);

                    addList.Add(newParameterValueDisplayObject);
                    removeList.Add(item);
                    isOccupancyListChanged = true;
                }
            }

            foreach (var removeItem in removeList) {
                OccupiedLevelCollection.Remove(removeItem);
            }

            foreach (var addItem in addList) {
                OccupiedLevelCollection.Add(addItem);
            }

            if (isOccupancyListChanged) {
                // A notification is raised only when at least one item was actually swapped.
                OnPropertyChanged("OccupiedLevelCollection");
            }
        }

        /// <summary>
        /// Update vacancy collection with respect to IsUnoccupyWithEvaluate property
        /// </summary>
        private void UpdateVacancyCollection(AssignmentCommandType oldAssignmentCommandType, AssignmentCommandType newAssignmentCommandType) {
            bool isUnoccupancyListChanged = false;
            List<ParameterValueDisplayObject> removeList = new List<ParameterValueDisplayObject>();
            List<ParameterValueDisplayObject> addList = new List<ParameterValueDisplayObject>();

            foreach (var item in UnoccupiedLevelCollection) {
                if (item.DisplayObjectCommand == oldAssignmentCommandType) {
                    ParameterValueDisplayObject newParameterValueDisplayObject =
                        new ParameterValueDisplayObject(item.DisplayString, item.DisplayValue, newAssignmentCommandType);

                    addList.Add(newParameterValueDisplayObject);
                    removeList.Add(item);
                    isUnoccupancyListChanged = true;
                }
            }

            // Here the additions run before the removals, and each replacement is appended to the
            // end of UnoccupiedLevelCollection.
            foreach (var addItem in addList) {
                UnoccupiedLevelCollection.Add(addItem);
            }
            foreach (var removeItem in removeList) {
                UnoccupiedLevelCollection.Remove(removeItem);
            }

            if (isUnoccupancyListChanged) {
                OnPropertyChanged("UnoccupiedLevelCollection");
            }
        }

        private void OccupancyGroupModelView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // Group changes are ignored once the area has no occupancy group, and property names
            // not listed in the switch are ignored too.
            if (AssociatedAreaModelView.OccupancyGroupModelView != null) {
                switch (e.PropertyName) {
                    case "GracePeriod":
                        GracePeriod = AssociatedAreaModelView.OccupancyGroupModelView.GracePeriod;
                        break;

                    case "WarningLevelTimeout":
                        // WarningLevelTimeout is handled only when the area is not
                        // SensorAssistedAutoOn, and SensorManualTimeout below is handled only when
                        // it is. At most one of the two feeds the total timeout.
                        if (areaOccupancyControlType == OccupancyControlType.SensorAssistedAutoOn)
                            break;
                        // The total is AfterHoursTimeout plus WarningLevelTimeout, for example 15
                        // + 5 = 20. Because both are int?, a null on either side makes the total
                        // null.
                        int? WarningLevelTimeoutTotalTimeout = AssociatedAreaModelView.OccupancyGroupModelView.AfterHoursTimeout + AssociatedAreaModelView.OccupancyGroupModelView.WarningLevelTimeout;
                        SetInternalTotalTimeout(WarningLevelTimeoutTotalTimeout, AssociatedAreaModelView.OccupancyGroupModelView.WarningLevelTimeout);
                        this.WarningLevelTimeout = AssociatedAreaModelView.OccupancyGroupModelView.WarningLevelTimeout;
                        break;

                    case "WarningLevel":
                        int warningLevelValue = AssociatedAreaModelView.OccupancyGroupModelView.WarningLevel;
                        // Levels arrive from the group as ints and are stored here through their
                        // string properties.
                        WarningLevelString = warningLevelValue.ToString();
                        break;

                    case "OccupiedLevel":
                        int occupiedLevelValue = AssociatedAreaModelView.OccupancyGroupModelView.OccupiedLevel;
                        OccupiedLevelString = occupiedLevelValue.ToString();
                        break;

                    case "UnoccupiedLevel":
                        int unoccupiedLevelValue = AssociatedAreaModelView.OccupancyGroupModelView.UnoccupiedLevel;
                        UnoccupiedLevelString = unoccupiedLevelValue.ToString();
                        break;

                    case "SensorManualTimeout":
                        if (areaOccupancyControlType != OccupancyControlType.SensorAssistedAutoOn)
                            break;

                        // The total is SensorManualTimeout plus SensorTimeout. Convert.ToInt32 on
                        // a null SensorManualTimeout yields 0, while the total itself stays null
                        // in that case.
                        int? totalSensorTimeout = AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout + AssociatedAreaModelView.OccupancyGroupModelView.SensorTimeout;
                        SetInternalTotalTimeout(totalSensorTimeout, Convert.ToInt32(AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout));
                        SensorManualTimeout = AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout;
                        break;

                    case "PreCondition":
                        PreCondition = AssociatedAreaModelView.OccupancyGroupModelView.PreCondition;
                        break;

                    case "IsGroupContainsAreaHavingVacancySensorOnly":
                        // When the group contains a vacancy-only area, the pre-shut-off evaluation
                        // programming type is removed from this area's own list, and it is
                        // restored otherwise. Parents are refreshed only when the list actually
                        // changed.
                        if (AssociatedAreaModelView.OccupancyGroupModelView.IsGroupContainsAreaHavingVacancySensorOnly) {
                            if (OccupancyProgrammingTypes.Contains(OccupancyProgrammingType.OccupancyScheduleWithPreShutOffEvaluation)) {
                                OccupancyProgrammingTypes.Remove(OccupancyProgrammingType.OccupancyScheduleWithPreShutOffEvaluation);
                                UpdateParentOccupancyProgrammingTypes();
                            }
                        }
                        else {
                            if (!OccupancyProgrammingTypes.Contains(OccupancyProgrammingType.OccupancyScheduleWithPreShutOffEvaluation)) {
                                OccupancyProgrammingTypes.Add(OccupancyProgrammingType.OccupancyScheduleWithPreShutOffEvaluation);
                                UpdateParentOccupancyProgrammingTypes();
                            }
                        }
                        base.RaisePropertyChangedEventAsync("IsGroupContainsAreaHavingVacancySensorOnly");
                        break;

                    case "SensorManualTimeoutCollection":
                        base.RaisePropertyChangedEventAsync("SensorManualTimeoutCollection");
                        break;

                    case "OccupancyProgrammingType":
                        // Setting the property goes through its own logic rather than a field
                        // write.
                        AreaOccupancyProgrammingType = AssociatedAreaModelView.OccupancyGroupModelView.OccupancyProgrammingType;
                        break;
                }
            }
        }

        /// <summary>
        ///  Root Area from where we should take sensor configurations
        /// </summary>
        private IRootAreaParentModelView RootAreaParentModelView => GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()
            ? ProjectModelView.GetInstance.DomainModelView.ProcessorSystemModelViewCollection[0]
            : ProjectModelView.GetInstance.DomainModelView;

        /// <summary>
        /// Gets or sets the AreaModelView.
        /// </summary>
        public AreaModelView AssociatedAreaModelView { get; set; }

        /// <summary>
        /// Gets the IsGroupContainsAreaHavingVacancySensorOnly.
        /// </summary>
        public bool IsGroupContainsAreaHavingVacancySensorOnly {
            get {
                // This is true only when a group exists, the area's control type is
                // SensorAssistedAutoOn, and the group reports a vacancy-only area. A null (mixed)
                // control type gives false.
                bool isGroupContainsAreaHavingVacancySensorOnly = false;
                if (AssociatedAreaModelView.OccupancyGroupModelView != null) {
                    if (AreaOccupancyControlType.HasValue && AssociatedAreaModelView.OccupancyGroupModelView.IsGroupContainsAreaHavingVacancySensorOnly) {
                        if (AreaOccupancyControlType.Value == OccupancyControlType.SensorAssistedAutoOn) {
                            isGroupContainsAreaHavingVacancySensorOnly = true;
                        }
                    }
                }
                return isGroupContainsAreaHavingVacancySensorOnly;
            }
        }

        /// <summary>
        /// Gets the occupancy group name.
        /// </summary>
        public string OccupancyGroupName {
            get {
                // The backing field is reset on every read. A name is returned only for a leaf in
                // a non-default group, and every other case yields an empty string.
                occupancyGroupName = string.Empty;
                if (AssociatedAreaModelView.OccupancyGroupModelView != null && !AssociatedAreaModelView.OccupancyGroupModelView.IsDefaultGroup && AssociatedAreaModelView.IsLeaf) {
                    occupancyGroupName = AssociatedAreaModelView.OccupancyGroupModelView.Name;
                }
                return occupancyGroupName;
            }
        }

        public bool AreaHasOnlyVacancySensor {
            get {
                areaHasOnlyVacancySensor = false;
                int sensorCount = GetVacancySensorCount();
                uint occCount = AssociatedAreaModelView.OccupancySensorParticipatingInAreaOccupancyCount;

                // The result is true only when there is at least one vacancy sensor and no
                // participating occupancy sensor. Example: 2 and 0 give true, 2 and 1 give false,
                // and 0 and 0 give false.
                if (sensorCount != 0 || occCount != 0) {
                    if (sensorCount > 0 && occCount == 0) {
                        areaHasOnlyVacancySensor = true;
                    }
                }

                return areaHasOnlyVacancySensor;
            }
        }

        private int GetVacancySensorCount() {
            int VacancySensorCount = 0;

            foreach (SensorBaseModelView sensorBaseModelView in this.AssociatedAreaModelView.SensorsAndCSDSensorsModelViewCollection) {
                // Both plain and retractable vacancy sensor types count, across the combined
                // sensor and CSD sensor collection.
                if (sensorBaseModelView.SensorTypes == SensorTypes.Vacancy || sensorBaseModelView.SensorTypes == SensorTypes.VacancyRetractable) {
                    VacancySensorCount++;
                }
            }

            return VacancySensorCount;
        }

        #endregion // Properties

        #region Data Refresher
        /// <summary>
        /// Gets a value indicating whether [area has occupancy sensor].
        /// </summary>
        public bool AreaHasOccupancySensor {
            get {
                bool value = false;
                // A leaf returns its own field. A non-leaf ORs its direct children recursively, so
                // it reads true when any descendant leaf does.
                if (this.AssociatedAreaModelView.IsLeaf) {
                    value = this.areaHasOccupancySensor;
                }
                else {
                    foreach (AreaModelView childArea in this.AssociatedAreaModelView.AreaModelViewCollection) {
                        value = value || childArea.AreaOccupancySettings.AreaHasOccupancySensor;
                    }
                }

                return value;
            }

            private set {
                areaHasOccupancySensor = value;
                this.RaisePropertyChangedEventAsync("AreaHasOccupancySensor");

                // Ancestors derive this flag from their children, so each one up to the root
                // (excluded) is re-notified after the change.
                AreaModelView parentAreaModelView = this.AssociatedAreaModelView.ParentAreaModelView;

                while (!parentAreaModelView.IsRoot) {
                    parentAreaModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("AreaHasOccupancySensor");
                    parentAreaModelView = parentAreaModelView.ParentAreaModelView;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [area has afterhour sensor].
        /// </summary>
        public bool AreaHasAfterHourEnabled {
            get {
                bool value = false;
                if (this.AssociatedAreaModelView.IsLeaf) {
                    value = this.areaHasAfterHourEnabled;
                }
                else {
                    foreach (AreaModelView childArea in this.AssociatedAreaModelView.AreaModelViewCollection) {
                        value = value || childArea.AreaOccupancySettings.AreaHasAfterHourEnabled;
                    }
                }

                return value;
            }

            private set {
                this.areaHasAfterHourEnabled = value;
                this.RaisePropertyChangedEventAsync("AreaHasAfterHourEnabled");

                AreaModelView parentAreaModelView = this.AssociatedAreaModelView.ParentAreaModelView;

                while (!parentAreaModelView.IsRoot) {
                    parentAreaModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("AreaHasAfterHourEnabled");
                    // While notifying each ancestor, any ancestor whose UnoccupiedLevel equals
                    // OffLevelValue and whose HasQSGAndAfterHours returns true has its
                    // UnoccupiedLevel reset to 0.
                    if (parentAreaModelView.AreaOccupancySettings.UnoccupiedLevel == OffLevelValue && parentAreaModelView.AreaOccupancySettings.HasQSGAndAfterHours()) {
                        parentAreaModelView.AreaOccupancySettings.UnoccupiedLevel = 0;
                    }
                    parentAreaModelView = parentAreaModelView.ParentAreaModelView;
                }
            }
        }

        #endregion // Data Refresher

        #region Occupancy Controls

        /// <summary>
        /// Gets or sets the mixed occupancy programming type.
        /// </summary>
        public OccupancyProgrammingType? MixedOccupancyProgrammingType {
            get {
                return mixedOccupancyProgrammingType;
            }
            set {
                // The change is raised only when the value actually changes, and here it is raised
                // synchronously rather than through the async helper.
                if (mixedOccupancyProgrammingType != value) {
                    mixedOccupancyProgrammingType = value;
                    RaisePropertyChangedEvent("MixedOccupancyProgrammingType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the mixed optimized control type.
        /// </summary>
        public OccupancyControlType? MixedAfterHourControlType {
            get {
                return mixedAfterHourControlType;
            }
            set {
                if (mixedAfterHourControlType != value) {
                    mixedAfterHourControlType = value;
                    RaisePropertyChangedEvent("MixedAfterHourControlType");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [does area have mixed control type].
        /// </summary>
        public bool DoesAreaHaveMixedControlType {
            get {
                // A null control type arises when children disagree. It counts as mixed only if
                // CalculateDoesAnyAreaHasSensorControlType also returns true.
                return (AreaOccupancyControlType == null && CalculateDoesAnyAreaHasSensorControlType());
            }
        }

        /// <summary>
        /// Gets or sets the area occupancy control type.
        /// </summary>
        public OccupancyControlType? AreaOccupancyControlType {
            get => areaOccupancyControlType;
            private set {
                if (areaOccupancyControlType != value && value != null) {
                    if (AssociatedAreaModelView.IsLeaf) {
                        // A leaf also writes the non-null value onto its AreaModelView.
                        AssociatedAreaModelView.AreaOccupancyControlType = value.Value;
                        for (AreaModelView parentArea = AssociatedAreaModelView.ParentAreaModelView; !parentArea.IsRoot; parentArea = parentArea.ParentAreaModelView) {
                            // Unlike the after-hours rule, this compares only the direct children
                            // of each ancestor, and all of them. Example: with children A, B and
                            // C, setting A to X makes the parent X only if B and C are already X,
                            // and otherwise makes it null.
                            if (!parentArea.AreaModelViewCollection.Any(childArea => childArea != AssociatedAreaModelView && childArea.AreaOccupancySettings.AreaOccupancyControlType != value)) {
                                if (parentArea.AreaOccupancySettings.areaOccupancyControlType != value) {
                                    parentArea.AreaOccupancySettings.areaOccupancyControlType = value;
                                    parentArea.AreaOccupancySettings.RaisePropertyChangedEventAsync("AreaOccupancyControlType");
                                }
                            }
                            else if (parentArea.AreaOccupancySettings.areaOccupancyControlType != null) {
                                parentArea.AreaOccupancySettings.areaOccupancyControlType = null;
                                parentArea.AreaOccupancySettings.RaisePropertyChangedEventAsync("AreaOccupancyControlType");
                            }
                        }
                    }
                    else {
                        foreach (AreaModelView childArea in AssociatedAreaModelView.AreaModelViewCollection) {
                            if (childArea.AreaOccupancySettings.AreaOccupancyControlType != value) {
                                childArea.AreaOccupancySettings.AreaOccupancyControlType = value;
                                childArea.AreaOccupancySettings.RaisePropertyChangedEventAsync("AreaOccupancyControlType");
                            }
                        }
                    }

                    // This area's own value is stored after its children and ancestors have been
                    // updated.
                    areaOccupancyControlType = value;
                    base.RaisePropertyChangedEventAsync("AreaOccupancyControlType");
                }
            }
        }

        #endregion // Occupancy Controls
    }
}
