/*
 * Holds the occupancy settings of one area node and keeps them consistent across the area tree.
 * Leaf areas take their scene lists and timeouts from the occupancy group assigned to them, and
 * push accepted level changes into that group. Non-leaf areas build their lists from the union of
 * their children's lists. RecalculateAfterHourControlTypeAndOccupancyProgrammingTypeOnTree walks
 * from a node toward the root. At each ancestor it compares the direct children through
 * CheckForPresenceOfMixedValues, then writes the shared value, or null for mixed, straight into
 * that ancestor's backing fields. While occupancySettingsInitialized is false, the level setters
 * queue their parent updates on the dispatcher instead of running them at once.
 */
#pragma warning restore 1570
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Belridor.Gulliver.ModelViews.Utilities;
using static Belridor.Gulliver.DomainObjects.Area;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;


namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// Model Class for storing the Area Occupancy Settings
    /// </summary>
    public partial class AreaOccupancySettings : NotifiableDependencyObjectBase
    {
        #region UI properties

        /// <summary>
        /// Gets or sets the Occupied level.
        /// </summary>
        /// <value>The occupied level.</value>
        public Nullable<int> OccupiedLevel
        {
            // Returns the backing field, which the tree recalculation also writes directly, so it
            // can be null on a parent whose children hold different levels.
            get { return occupiedLevel; }
            private set
            {
                // A null assignment is ignored, and so is a value equal to the current one, so
                // neither the occupancy group nor the parents are touched in those cases.
                if (occupiedLevel != value && value != null)
                {
                    // A value is accepted if it is a plain percentage from 0 to 100, or if it
                    // equals the DisplayValue of an entry in the occupied collection. A rejected
                    // value leaves occupiedLevel unchanged and resets OccupiedLevelString to the
                    // display string of the stored level, or to null if none is stored.
                    if (IsPercentageValue(value.Value) || OccupiedLevelCollection.Any(level => level.DisplayValue == value))
                    {
                        //Update the Occupied Level of Scene Mapped to Occupancy Group.
                        if (AssociatedAreaModelView.IsLeaf)
                        {
                            // Only a leaf writes to its occupancy group. The code assumes a leaf
                            // reaching this point has an OccupancyGroupModelView, and does not
                            // check it for null.
                            AssociatedAreaModelView.OccupancyGroupModelView.OccupiedLevel = value.Value;
                            //while building tree, directly sets to the properties to save the save project time on load. In this case, we just need to update the value. 
                            //there is no need to recalculate the parent
                            if (!occupancySettingsInitialized)
                            {
                                // Before occupancySettingsInitialized is set, the parent update is
                                // queued at dispatcherPriority. It therefore runs after this
                                // setter returns, by which time occupiedLevel already holds the
                                // new value.
                                base.Dispatcher.BeginInvoke(new Action(() =>
                                                        {
                                                            this.UpdateParentOccupiedLevelForLeaf(value);
                                                        }), dispatcherPriority);
                            }
                            else
                            {
                                // Once initialized, the parent update runs synchronously, before
                                // occupiedLevel is assigned below. Code reached from it still
                                // reads the old level of this instance.
                                this.UpdateParentOccupiedLevelForLeaf(value);
                            }
                        }
                        else
                        {
                            if (!occupancySettingsInitialized)
                            {
                                base.Dispatcher.BeginInvoke(new Action(() =>
                                                        {
                                                            this.UpdateParentOccupiedLevelForNonLeaf(value);

                                                        }), dispatcherPriority);
                            }
                            else
                                this.UpdateParentOccupiedLevelForNonLeaf(value);
                        }
                        // The new value is stored only on the accepted path and only after the
                        // parent update has been queued or run.
                        occupiedLevel = value;
                    }
                    else
                        OccupiedLevelString = occupiedLevel != null ? GetParameterDisplayStringForValue(OccupiedLevelCollection, occupiedLevel.Value) : null;
                }
            }
        }

        /// <summary>
        /// Maps text typed or chosen in the UI onto a numeric unoccupied level. It tries an exact
        /// display string first, then a number matching a collection value. Next it tries a number
        /// that equals an occupancy group default, and finally it falls back to a custom
        /// percentage.
        /// </summary>
        public string UnoccupiedLevelString
        {
            get { return unoccupiedLevelString; }
            private set
            {
                // Setting the same text again does nothing and raises no notification.
                if (unoccupiedLevelString != value)
                {
                    // Copies the value into a local so the lambdas below capture a plain local
                    // instead of the setter parameter.
                    string valueToBeSet = value;
                    // Entries whose command is Unaffected are excluded, so choosing such an entry
                    // by its text never matches here.
                    ParameterValueDisplayObject parameterValue = UnoccupiedLevelCollectionWithoutUnaffectedParameter.FirstOrDefault(
                                            level => level.DisplayString == valueToBeSet);
                    if (parameterValue != null)
                    {
                        // The stored string is taken from the matched entry and not from the input
                        // text. The numeric level then goes through the UnoccupiedLevel setter
                        // with its own acceptance checks.
                        unoccupiedLevelString = parameterValue.DisplayString;
                        UnoccupiedLevel = parameterValue.DisplayValue;
                    }
                    else
                    {
                        // Reached when the text matches no display string, for example a bare
                        // number such as "40" typed by the user.
                        int unoccupiedLevelVaue;
                        if (Int32.TryParse(valueToBeSet, out unoccupiedLevelVaue))
                        {
                            // A number that equals the DisplayValue of a collection entry is shown
                            // with that entry's display string instead of the raw digits.
                            parameterValue = UnoccupiedLevelCollectionWithoutUnaffectedParameter.FirstOrDefault(
                                                                level => level.DisplayValue == unoccupiedLevelVaue);
                            if (parameterValue != null)
                            {
                                unoccupiedLevelString = parameterValue.DisplayString;
                                UnoccupiedLevel = parameterValue.DisplayValue;
                            }
                            else if (IsValueContainedInDefaultValuesOfOccupancyGroup(valueToBeSet) && AssociatedAreaModelView.OccupancyGroupModelView != null &&
                                        AssociatedAreaModelView.OccupancyGroupModelView.UnoccupiedLevel == Convert.ToInt32(valueToBeSet, System.Globalization.CultureInfo.InvariantCulture))
                            {
                                // Taken only when the number is one of the occupancy group
                                // defaults and also equals the group's current unoccupied level.
                                // The area scene update is then called with the fixed value 65280
                                // rather than the parsed number, and the parent's subtree is
                                // recomputed.
                                UpdateUnoccupiedLevelOnAreaSceneUpdation(AssociatedAreaModelView, 65280);
                                // Starts from the parent area so that the parent and every
                                // ancestor above it pick up the new value of this area.
                                RecalculateAfterHourControlTypeAndOccupancyProgrammingTypeOnTree(AssociatedAreaModelView.ParentAreaModelView);
                            }
                            else
                            {
                                // Worked case: "37" matches no entry and no default, so the string
                                // becomes the custom display form of 37. UnoccupiedLevel is then
                                // set to 37, which the setter accepts because 37 lies within 0 to
                                // 100.
                                unoccupiedLevelString = GetCustomLevelDisplayString(valueToBeSet);
                                UnoccupiedLevel = unoccupiedLevelVaue;
                            }
                        }
                        else if (valueToBeSet == null)
                        {
                            // A null string clears only the text. The numeric unoccupiedLevel
                            // keeps its previous value.
                            unoccupiedLevelString = valueToBeSet;
                        }
                    }
                    // Raised even when non-numeric, unknown text left the field unchanged. Bound
                    // controls then re-read the stored string, which replaces the rejected input.
                    base.RaisePropertyChangedEventAsync("UnoccupiedLevelString");
                }
            }
        }

        /// <summary>
        /// Gets or sets the unoccupied level.
        /// </summary>
        /// <value>The unoccupied level.</value>
        public Nullable<int> UnoccupiedLevel
        {
            // Like the occupied level, this field is written directly by the tree recalculation,
            // and a null on a parent means its children differ.
            get { return unoccupiedLevel; }
            private set
            {
                // Null and unchanged values are ignored, as in OccupiedLevel.
                if (unoccupiedLevel != value && value != null)
                {
                    // The rule is the same as for OccupiedLevel, but it checks the full
                    // UnoccupiedLevelCollection, which still includes Unaffected entries. A
                    // rejected value restores the display string of the stored level, or null,
                    // through UnoccupiedLevelString.
                    if (IsPercentageValue(value.Value) || UnoccupiedLevelCollection.Any(level => level.DisplayValue == value))
                    {
                        //Update the Unoccupied Level of Scene Mapped to Occupancy Group.
                        if (AssociatedAreaModelView.IsLeaf)
                        {
                            // Pushes the accepted level into the leaf's occupancy group before any
                            // parent is updated.
                            AssociatedAreaModelView.OccupancyGroupModelView.UnoccupiedLevel = value.Value;
                            //while building tree, directly sets to the properties to save the save project time on load. In this case, we just need to update the value. 
                            //there is no need to recalculate the parent
                            if (!occupancySettingsInitialized)
                            {
                                // This is deferred during initialization, so the parent update
                                // sees unoccupiedLevel already set by the time it runs.
                                base.Dispatcher.BeginInvoke(new Action(() =>
                                                        {
                                                            this.UpdateParentUnoccupiedLevelForLeaf(value);
                                                        }), dispatcherPriority);
                            }
                            else
                            {
                                // Runs before unoccupiedLevel is assigned below, so during this
                                // call the field still holds the previous level.
                                this.UpdateParentUnoccupiedLevelForLeaf(value);
                            }
                        }
                        else
                        {
                            if (!occupancySettingsInitialized)
                            {
                                base.Dispatcher.BeginInvoke(new Action(() =>
                                                        {
                                                            this.UpdateParentUnoccupiedLevelForNonLeaf(value);

                                                        }), dispatcherPriority);
                            }
                            else
                                this.UpdateParentUnoccupiedLevelForNonLeaf(value);
                        }
                        // Stored last, and only on the accepted path.
                        unoccupiedLevel = value;
                    }
                    else
                        UnoccupiedLevelString = unoccupiedLevel != null ? GetParameterDisplayStringForValue(UnoccupiedLevelCollection, unoccupiedLevel.Value) : null;
                }

            }
        }

        /// <summary>
        /// Returns the Occupied level collection with all unaffeceted parameters being removed, if any such parameter is found. <br/> <br/>
        /// For more details on the Unaffected Parameter, refer to the DomainObject.Device and Control Processing Service.cs file as well as the ParameterValueDisplayObject.cs file
        /// </summary>
        /// <value>The occupied level collection.</value>
        public IList<ParameterValueDisplayObject> OccupiedLevelCollectionWithoutUnaffectedParameter
        {
            // Builds a new filtered list on each read. Changes to the returned list never reach
            // the cached collection.
            get { return OccupiedLevelCollection.Where(parameter => parameter.DisplayObjectCommand != AssignmentCommandType.Unaffected).ToList(); }
        }

        /// <summary>
        /// Gets the occupied level collection.
        /// </summary>
        /// <value>The occupied level collection.</value>
        public IList<ParameterValueDisplayObject> OccupiedLevelCollection
        {
            get
            {
                // Computed once and then cached. A later change in the children or in the
                // occupancy group does not show here until occupiedLevelCollection is reset.
                if (occupiedLevelCollection == null)
                    occupiedLevelCollection = CalculateOccupiedLevelCollection();
                // For a leaf with no occupancy group this is an empty list, not null.
                return occupiedLevelCollection;
            }
        }

        /// <summary>
        /// Gets the unoccupied level collection.
        /// </summary>
        /// <value>The unoccupied level collection.</value>
        public IList<ParameterValueDisplayObject> UnoccupiedLevelCollection
        {
            get
            {
                // The cache is filled on first read, but unlike the occupied collection it may be
                // rebuilt or trimmed on later reads.
                if (unoccupiedLevelCollection == null)
                {
                    unoccupiedLevelCollection = CalculateUnoccupiedLevelCollection();
                }

                // When HasQSGAndAfterHours holds, scenes are removed from the cached list in
                // place, so later reads and the filtered property see the trimmed list.
                if (HasQSGAndAfterHours())
                {
                    // The as-cast assumes the cache is a List, as
                    // CalculateUnoccupiedLevelCollection is expected to return.
                    RemoveAllScenes(unoccupiedLevelCollection as List<ParameterValueDisplayObject>);
                }
                else if (unoccupiedLevelCollection.Count <= 8)
                {
                    // Otherwise a cached list of eight entries or fewer is recalculated on every
                    // read, which also restores entries that an earlier trim removed.
                    unoccupiedLevelCollection = CalculateUnoccupiedLevelCollection();
                }                
                return unoccupiedLevelCollection;
            }
        }


        /// <summary>
        /// Returns the Unoccupied level collection with all unaffeceted parameters being removed, if any such parameter is found. <br/> <br/>
        /// For more details on the Unaffected Parameter, refer to the DomainObject.Device and Control Processing Service.cs file as well as the ParameterValueDisplayObject.cs file
        /// </summary>
        /// <value>The unoccupied level collection.</value>
        public IList<ParameterValueDisplayObject> UnoccupiedLevelCollectionWithoutUnaffectedParameter
        {
            // Derived from UnoccupiedLevelCollection, so reading it also runs that getter's trim
            // or rebuild logic.
            get { return UnoccupiedLevelCollection.Where(parameter => parameter.DisplayObjectCommand != AssignmentCommandType.Unaffected).ToList(); }
        }

        /// <summary>
        /// Gets the warning level time collection.
        /// </summary>
        /// <value>The warning level time collection.</value>
        public IList<int> WarningLevelTimeoutCollection
        {
            get
            {
                // Built once per instance, and in this order: 5, 10, then
                // DefaultTotalTimeoutForOccupancy.
                if (warningLevelTimeCollection == null)
                {
                    warningLevelTimeCollection = new List<int>();
                    warningLevelTimeCollection.Add(5);
                    warningLevelTimeCollection.Add(10);
                    warningLevelTimeCollection.Add(DefaultTotalTimeoutForOccupancy);
                }
                return warningLevelTimeCollection;
            }
        }

        /// <summary>
        /// Gets the sensor manual timeout collection.
        /// </summary>
        /// <value>The sensor manual timeout collection.</value>
        public IList<int> SensorManualTimeoutCollection
        {
            get
            {
                // A non-leaf always rebuilds from its children on each read, recursing down to the
                // leaves through the children's own getters.
                if (!AssociatedAreaModelView.IsLeaf)
                {
                    // Clear assumes the field already holds a list. On a non-leaf it is replaced
                    // below by a fresh sorted list, so the clear never touches a list owned by a
                    // child.
                    sensorManualTimeoutCollection.Clear();
                    foreach (AreaModelView childArea in AssociatedAreaModelView.AreaModelViewCollection)
                    {
                        // Union drops duplicates. For example, children offering {1, 5} and {5,
                        // 15} give {1, 5, 15}.
                        sensorManualTimeoutCollection = sensorManualTimeoutCollection.Union(childArea.AreaOccupancySettings.SensorManualTimeoutCollection).ToList();
                    }
                    // Union keeps insertion order, so the merged values are copied and sorted
                    // ascending before being stored.
                    List<int> SensorManualToSort = sensorManualTimeoutCollection.ToList();
                    SensorManualToSort.Sort();
                    sensorManualTimeoutCollection = SensorManualToSort;
                }
                else
                {
                    // A leaf shares its occupancy group's list by reference. A leaf with no group
                    // keeps whatever the field held before.
                    if (AssociatedAreaModelView.OccupancyGroupModelView != null)
                        sensorManualTimeoutCollection = AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeoutCollection;
                }
                return sensorManualTimeoutCollection;
            }
        }

        /// <summary>
        /// Lists the of total Time out to be shown
        /// under total timeout on Occupancy or after hours
        /// For user to select from the list
        /// </summary>
        /// <returns>Time out in minutes</returns>

        public static IList<int> TotalTimeoutCollection
        {
            get
            {
                // Static, so a single list is built on first use and shared by every instance. Its
                // order is DefaultTotalTimeoutForOccupancy, 30, DefaultTotalTimeoutForAfterHours,
                // 90, then 120.
                if (totalTimeoutCollection == null)
                {
                    totalTimeoutCollection = new List<int>();
                    totalTimeoutCollection.Add(DefaultTotalTimeoutForOccupancy);
                    totalTimeoutCollection.Add(30);
                    totalTimeoutCollection.Add(DefaultTotalTimeoutForAfterHours);
                    totalTimeoutCollection.Add(90);
                    totalTimeoutCollection.Add(120);
                }
                return totalTimeoutCollection;
            }
        }

        /// <summary>
        /// Reads the control type from the associated area model view. Writes go through
        /// SetOccupancySettingsProperty, so the getter reflects a change only once that write has
        /// reached the area.
        /// </summary>
        public bool IsRollbackFeatureEnabled
        {
            get
            {
                // Only Sensor counts as enabled. Timed, AfterHoursOnly and null (mixed) all read
                // as false.
                return this.AssociatedAreaModelView.AreaOccupancyControlType == OccupancyControlType.Sensor;
            }
            set
            {
                // Disabling always writes Timed, whatever control type the area had before.
                if (value)
                {
                    SetOccupancySettingsProperty("OccupancyType", OccupancyControlType.Sensor);
                }
                else
                {
                    SetOccupancySettingsProperty("OccupancyType", OccupancyControlType.Timed);
                }
                // Raised synchronously, unlike most notifications in this class, which are raised
                // asynchronously.
                base.RaisePropertyChangedEvent("IsRollbackFeatureEnabled");
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Determines whether [is occupancy level scene already applied] [the specified occupied level].
        /// </summary>
        /// <param name="occupiedLevel">The occupied level.</param>
        /// <returns>
        /// 	<c>true</c> if [is occupancy level scene already applied] [the specified occupied level]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsOccupancyLevelSceneAlreadyApplied(string occupiedLevel)
        {
            // Starts as true, so a non-leaf area with no leaf areas reports the scene as already
            // applied.
            bool result = true;

            //if no node has occupancy scene with respect to the given string level, then just return false,
            // dont even need to check for subchild nodes
            if (AssociatedAreaModelView.IsLeaf)
            {
                // On a leaf, text equal to the current OccupiedLevelString counts as applied and
                // needs no further checks.
                if (this.OccupiedLevelString != occupiedLevel)
                {
                    // Text that names a scene in the collection, but not the current one, means
                    // the scene is not yet applied.
                    if (!OccupiedLevelCollection.Any(level => level.DisplayString == occupiedLevel))
                    {
                        //this is also rare case: when the node has custom scene with value equal to given string level
                        int occupiedLevelValue;
                        // Worked cases: "40" is a percentage and gives false, "150" is not a
                        // percentage and gives true. Text that is neither a known scene nor a
                        // number leaves result true.
                        if (Int32.TryParse(occupiedLevel, out occupiedLevelValue))
                        {
                            // A percentage can still be applied as a custom level, so it counts as
                            // not yet applied. Any other number cannot be a level here and counts
                            // as applied.
                            result = !IsPercentageValue(occupiedLevelValue);
                        }
                    }
                    else
                        result = false;
                }
            }
            else
            {
                // The check runs on every leaf under this area, not only on the direct children.
                // The scene is applied only if every leaf reports it applied.
                foreach (AreaModelView childAreModelView in AssociatedAreaModelView.GetAllLeafAreas(false))
                {
                    // Because of the short-circuit &&, leaves after the first false result are not
                    // evaluated.
                    result = result && childAreModelView.AreaOccupancySettings.IsOccupancyLevelSceneAlreadyApplied(occupiedLevel);
                }
            }

            return result;
        }

        /// <summary>
        /// Determines whether [is unoccupancy level scene already applied] [the specified unoccupied level].
        /// </summary>
        /// <param name="unoccupiedLevel">The unoccupied level.</param>
        /// <returns>
        /// 	<c>true</c> if [is unoccupancy level scene already applied] [the specified unoccupied level]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsUnoccupancyLevelSceneAlreadyApplied(string unoccupiedLevel)
        {
            // Mirrors the occupied check. With no leaf areas underneath, the result stays true.
            bool result = true;

            //if no node has occupancy scene with respect to the given string level, then just return false,
            // dont even need to check for subchild nodes
            if (AssociatedAreaModelView.IsLeaf)
            {
                // Text equal to the current unoccupied string counts as applied.
                if (this.UnoccupiedLevelString != unoccupiedLevel)
                {
                    // The search uses the full UnoccupiedLevelCollection, so the getter's trim or
                    // rebuild runs as a side effect.
                    if (!UnoccupiedLevelCollection.Any(level => level.DisplayString == unoccupiedLevel))
                    {
                        //this is also rare case: when the node has custom scene with value equal to given string level
                        int unoccupiedLevelValue;
                        // Worked cases: "0" and "100" are percentages and give false, "-1" gives
                        // true.
                        if (Int32.TryParse(unoccupiedLevel, out unoccupiedLevelValue))
                        {
                            // The result is true only for numbers outside 0 to 100.
                            result = !IsPercentageValue(unoccupiedLevelValue);
                        }
                    }
                    else
                        result = false;
                }
            }
            else
            {
                // The result combines every leaf area under this node, and the first false stops
                // evaluation of the rest.
                foreach (AreaModelView childAreModelView in AssociatedAreaModelView.GetAllLeafAreas(false))
                {
                    // Each leaf evaluates against its own string and its own unoccupied
                    // collection.
                    result = result && childAreModelView.AreaOccupancySettings.IsUnoccupancyLevelSceneAlreadyApplied(unoccupiedLevel);
                }
            }

            return result;
        }

        #endregion
        #region Utitlity Methods For Handling Occupancy Settings on Subtree Changes
        /// <summary>
        /// To handles the occupancy settings recalculation when an Area is deleted or detached from parent
        /// </summary>
        internal void UpdateOccupancySettingsOnAreaDeletion()
        {
            // We need to always update the complete Tree when an Area is deleted
            RecalculateAfterHourControlTypeAndOccupancyProgrammingTypeOnTree(AssociatedAreaModelView);
            //As the Mixed Stuff is boolean Property with value on Parent Area when some Child area is Disbaled
            RaiseDoesAreaHaveMixedControlTypePropertyChangeOnParentAreas(AssociatedAreaModelView);
        }

        /// <summary>
        /// To handles the occupancy settings recalculation on tree when an area is introduced in some parent or a subtree changes
        /// </summary>
        /// <param name="area">The area.</param>
        private static void RecalculateAfterHourControlTypeAndOccupancyProgrammingTypeOnTree(AreaModelView area)
        {
            // An area without children changes nothing. The walk starts only at an area that has
            // children, and covers that area and its ancestors.
            if (area.AreaModelViewCollection.Count > 0)
            {
                // These two flags are declared outside the loop and never reset. Once set at a
                // lower level, they stay set for every ancestor the walk visits.
                bool isAreaHaveSensor = false;
                bool isRollbackControlType = false;
                // The walk stops before the root area, so the root's settings are never recomputed
                // here.
                AreaModelView currentModelView = area;
                // Each pass recomputes currentModelView from its direct children only. Those
                // children are either leaves or lower nodes that were themselves recomputed
                // earlier.
                while (!currentModelView.IsRoot)
                {
                    // Each calculated value starts as null and its valueFound flag as false. The
                    // pair then tracks "no value yet", "one shared value" or "mixed" as the
                    // children are visited.
                    Nullable<OccupancyControlType> calculatedAfterHourControlType = null;
                    Nullable<OccupancyProgrammingType> calculatedOccupancyProgrammingType = null;
                    Nullable<int> calculatedUnoccupiedLevel = null;
                    Nullable<int> calculatedOccupiedLevel = null;
                    Nullable<int> calculatedTotalTimeout = null;
                    Nullable<int> calculatedSensorManualTimeout = null;
                    Nullable<int> calculatedWarningLevelTimeout = null;
                    Nullable<bool> calculatedGracePeriod = null;
                    Nullable<bool> calculatedPreCondition = null;
                    bool valueFoundAfterHourControlType = false;
                    bool valueFoundOccupancyProgrammingType = false;
                    bool valueFoundUnoccupiedLevel = false;
                    bool valueFoundOccupiedLevel = false;
                    bool valueFoundTotalTimeout = false;
                    bool valueFoundSensorManualTimeOut = false;
                    bool valueFoundWarningLevelTimeout = false;
                    bool valueFoundGracePeriod = false;
                    bool valueFoundPreCondition = false;
                    // The checks on each child choose which settings it may contribute, based on
                    // its control type. For example, a Timed child does not take part in the total
                    // timeout.
                    foreach (AreaModelView childAreaModelView in currentModelView.AreaModelViewCollection)
                    {
                        // Calculation of AreaOccupancyControlType
                        if (childAreaModelView.AreaOccupancySettings.AreaOccupancyControlType != OccupancyControlType.AfterHoursOnly)
                        {
                            // A child that is neither AfterHoursOnly nor mixed contributes its own
                            // control type, such as Sensor or Timed, and marks the rollback side
                            // as present.
                            if (childAreaModelView.AreaOccupancySettings.AreaOccupancyControlType != null)
                            {
                                isRollbackControlType = true;
                                CheckForPresenceOfMixedValues(ref valueFoundAfterHourControlType, ref calculatedAfterHourControlType,
                                    childAreaModelView.AreaOccupancySettings.AreaOccupancyControlType, childAreaModelView);
                            }
                        }

                        // An AfterHoursOnly child marks the sensor side and contributes its
                        // programming type.
                        if (childAreaModelView.AreaOccupancySettings.AreaOccupancyControlType == OccupancyControlType.AfterHoursOnly)
                        {
                            isAreaHaveSensor = true;
                            // Calculation for AreaOccupancyProgrammingType
                            CheckForPresenceOfMixedValues(ref valueFoundOccupancyProgrammingType, ref calculatedOccupancyProgrammingType,
                                childAreaModelView.AreaOccupancySettings.AreaOccupancyProgrammingType, childAreaModelView);
                        }

                        // Calculation for Mixed After hour and OccupancyProgramming
                        if (childAreaModelView.AreaOccupancySettings.AreaOccupancyControlType == null)
                        {
                            // A mixed child (null control type) contributes its after-hour control
                            // type instead. It also marks the rollback side as present.
                            isRollbackControlType = true;
                            CheckForPresenceOfMixedValues(ref valueFoundAfterHourControlType, ref calculatedAfterHourControlType,
                                    childAreaModelView.AreaOccupancySettings.AfterHourControlType, childAreaModelView);

                            // Calculation for Mixed After hour and OccupancyProgramming
                            if (childAreaModelView.AreaOccupancySettings.DoesAreaHaveMixedControlType)
                            {
                                // A mixed child that reports mixed control types also marks the
                                // sensor side, and contributes its programming type.
                                isAreaHaveSensor = true;
                                CheckForPresenceOfMixedValues(ref valueFoundOccupancyProgrammingType, ref calculatedOccupancyProgrammingType,
                                    childAreaModelView.AreaOccupancySettings.AreaOccupancyProgrammingType, childAreaModelView);
                            }
                        }

                        // Calculation for Level Values
                        CheckForPresenceOfMixedValues(ref valueFoundUnoccupiedLevel, ref calculatedUnoccupiedLevel,
                            childAreaModelView.AreaOccupancySettings.UnoccupiedLevel, childAreaModelView);

                        // Levels are compared for every child, whatever its control type. A
                        // non-leaf child whose level is null makes the parent's level mixed.
                        CheckForPresenceOfMixedValues(ref valueFoundOccupiedLevel, ref calculatedOccupiedLevel,
                            childAreaModelView.AreaOccupancySettings.OccupiedLevel, childAreaModelView);

                        //Apply rule to only areas having sensor controltype or auto in their region.or current Area having Auto Mode
                        if (childAreaModelView.AreaOccupancySettings.AreaOccupancyControlType == OccupancyControlType.AfterHoursOnly
                        || (childAreaModelView.AreaOccupancySettings.AreaOccupancyControlType == OccupancyControlType.Sensor ||
                            childAreaModelView.AreaOccupancySettings.AreaOccupancyControlType == null))
                        {
                            // Total timeout is compared only for AfterHoursOnly, Sensor and mixed
                            // children. Children of any other control type are skipped.
                            CheckForPresenceOfMixedValues(ref valueFoundTotalTimeout, ref calculatedTotalTimeout,
                                childAreaModelView.AreaOccupancySettings.TotalTimeout, childAreaModelView);
                        }

                        // Calculation for Mixed Control Station Values
                        if (childAreaModelView.AreaOccupancySettings.AreaOccupancyControlType == OccupancyControlType.AfterHoursOnly
                        || childAreaModelView.AreaOccupancySettings.DoesAreaHaveMixedControlType)
                        {
                            // Sensor manual timeout is compared only for AfterHoursOnly children
                            // and children with mixed control types.
                            CheckForPresenceOfMixedValues<int?>(ref valueFoundSensorManualTimeOut,
                                ref calculatedSensorManualTimeout, childAreaModelView.AreaOccupancySettings.SensorManualTimeout, childAreaModelView);
                        }

                        if (childAreaModelView.AreaOccupancySettings.AreaOccupancyControlType == OccupancyControlType.Sensor
                        || childAreaModelView.AreaOccupancySettings.AreaHasAfterHourEnabled)
                        {
                            // Warning timeout is compared for Sensor children and for children
                            // that report after hours enabled.
                            CheckForPresenceOfMixedValues(ref valueFoundWarningLevelTimeout, ref calculatedWarningLevelTimeout,
                               childAreaModelView.AreaOccupancySettings.WarningLevelTimeout, childAreaModelView);
                        }

                        if (childAreaModelView.AreaOccupancySettings.AreaOccupancyControlType == OccupancyControlType.AfterHoursOnly
                        || childAreaModelView.AreaOccupancySettings.DoesAreaHaveMixedControlType)
                        {
                            // Grace period uses the same child selection as sensor manual timeout.
                            CheckForPresenceOfMixedValues(ref valueFoundGracePeriod, ref calculatedGracePeriod,
                               childAreaModelView.AreaOccupancySettings.GracePeriod, childAreaModelView);
                        }

                        // Precondition counts only from children that have an occupancy sensor and
                        // are either AfterHoursOnly or mixed.
                        if ((childAreaModelView.AreaOccupancySettings.AreaOccupancyControlType == OccupancyControlType.AfterHoursOnly
                                && childAreaModelView.AreaOccupancySettings.AreaHasOccupancySensor) ||
                            (childAreaModelView.AreaOccupancySettings.AreaOccupancyControlType == null
                                && childAreaModelView.AreaOccupancySettings.AreaHasOccupancySensor))
                        {
                            CheckForPresenceOfMixedValues(ref valueFoundPreCondition, ref calculatedPreCondition,
                            childAreaModelView.AreaOccupancySettings.PreCondition, childAreaModelView);
                        }

                    }
                    // The computed values are written straight to the backing fields, so the
                    // property setters and their parent updates are bypassed. The notifications
                    // raised afterwards refresh the bindings.
                    currentModelView.AreaOccupancySettings.MixedAfterHourControlType = calculatedAfterHourControlType;
                    currentModelView.AreaOccupancySettings.afterHourControlType = calculatedAfterHourControlType;
                    currentModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("AfterHourControlType");

                    currentModelView.AreaOccupancySettings.MixedOccupancyProgrammingType = calculatedOccupancyProgrammingType;
                    currentModelView.AreaOccupancySettings.areaOccupancyProgrammingType = calculatedOccupancyProgrammingType;
                    currentModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("AreaOccupancyProgrammingType");

                    // Worked case: children of Sensor and AfterHoursOnly set both flags, so the
                    // parent's control type becomes null (mixed). Children that are all
                    // AfterHoursOnly give AfterHoursOnly.
                    if (isAreaHaveSensor && !isRollbackControlType)
                    {
                        currentModelView.AreaOccupancySettings.areaOccupancyControlType = OccupancyControlType.AfterHoursOnly;
                    }
                    else if (!isAreaHaveSensor && isRollbackControlType)
                    {
                        // With only the rollback side present, the parent takes the shared control
                        // type. That is null if the children differed.
                        currentModelView.AreaOccupancySettings.areaOccupancyControlType = calculatedAfterHourControlType;
                    }
                    else
                    {
                        // Reached when both flags are set, or when neither is, such as when no
                        // child has any control type.
                        currentModelView.AreaOccupancySettings.areaOccupancyControlType = null;
                    }
                    currentModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("AreaOccupancyControlType");

                    //These values may not be assigned if some attribute is missing like during Version upgrade
                    //Hence we verify that the calculatedValue is Not Null before updating the Parent Area Occupancy Settings
                    //Suppose that we found no mixed Values Arwea is fromVersion upgrade then we should set value to Null
                    if (!valueFoundUnoccupiedLevel && calculatedUnoccupiedLevel != null)
                    {
                        // Only a single shared, non-null level is applied through the area scene
                        // update. Mixed or missing values clear both the number and the display
                        // string.
                        int calculatedValue = Convert.ToInt32(calculatedUnoccupiedLevel, I18NManager.CurrentCulture);
                        UpdateUnoccupiedLevelOnAreaSceneUpdation(currentModelView, calculatedValue);
                    }
                    else
                    {
                        currentModelView.AreaOccupancySettings.unoccupiedLevel = null;
                        currentModelView.AreaOccupancySettings.unoccupiedLevelString = null;
                    }

                    // Worked case: children with occupied levels 50, 50 and 70 make
                    // valueFoundOccupiedLevel true, so the parent's occupiedLevel and
                    // occupiedLevelString become null.
                    if (!valueFoundOccupiedLevel && calculatedOccupiedLevel != null)
                    {
                        int calculatedValue = Convert.ToInt32(calculatedOccupiedLevel, I18NManager.CurrentCulture);
                        UpdateOccupiedLevelOnAreaSceneUpdation(currentModelView, calculatedValue);
                    }
                    else
                    {
                        currentModelView.AreaOccupancySettings.occupiedLevel = null;
                        currentModelView.AreaOccupancySettings.occupiedLevelString = null;
                    }

                    // Each timeout and flag is set to the shared child value, or cleared to null
                    // when the children differ or provided none.
                    AreaOccupancySettings.SetPropertyWithCalculatedValues(valueFoundSensorManualTimeOut, calculatedSensorManualTimeout,
                        ref currentModelView.AreaOccupancySettings.sensorManualTimeout);

                    AreaOccupancySettings.SetPropertyWithCalculatedValues(valueFoundTotalTimeout, calculatedTotalTimeout,
                        ref currentModelView.AreaOccupancySettings.totalTimeout);

                    AreaOccupancySettings.SetPropertyWithCalculatedValues(valueFoundWarningLevelTimeout, calculatedWarningLevelTimeout,
                        ref currentModelView.AreaOccupancySettings.warningLevelTimeoutInMinutes);

                    AreaOccupancySettings.SetPropertyWithCalculatedValues(valueFoundGracePeriod, calculatedGracePeriod,
                        ref currentModelView.AreaOccupancySettings.gracePeriod);

                    AreaOccupancySettings.SetPropertyWithCalculatedValues(valueFoundPreCondition, calculatedPreCondition,
                        ref currentModelView.AreaOccupancySettings.preCondition);

                    // Notifications are raised after every field of this level has been written,
                    // so bindings read a consistent set of values.
                    currentModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("UnoccupiedLevelString");
                    currentModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("OccupiedLevelString");
                    currentModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("SensorManualTimeout");
                    currentModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("TotalTimeout");
                    currentModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("WarningLevelTimeout");
                    currentModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("GracePeriod");
                    currentModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("PreCondition");
                    currentModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("AreaHasAfterHourEnabled");

                    // Moves one level up. The loop's IsRoot check ends the walk before the root is
                    // reached.
                    currentModelView = currentModelView.ParentAreaModelView;
                }
            }
        }

        #region Helper methods

        /// <summary>
        /// Sets the property with calculated values.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="valueFound">if set to <c>true</c> [value found].</param>
        /// <param name="calculatedValue">The calculated value.</param>
        /// <param name="originalParentValue">The original parent value.</param>
        private static void SetPropertyWithCalculatedValues<T>(bool valueFound, T calculatedValue, ref T originalParentValue)
        {
            // For the nullable types used here, default(T) is null. A mixed value and an absent
            // value therefore both leave the parent field null.
            if (valueFound || calculatedValue == null)
            {
                originalParentValue = default(T);
            }
            else
            {
                originalParentValue = calculatedValue;
            }
        }

        /// <summary>
        /// Checks for presence of mixed values.
        /// </summary>
        /// <typeparam name="T">The type for which mixed values are checked</typeparam>
        /// <param name="valueFound">if set to <c>true</c> [value found].</param>
        /// <param name="objectvalue">The objectvalue.</param>
        /// <param name="currentValue">The current value.</param>
        /// <param name="childAreaModelView">The child area model view.</param>
        private static void CheckForPresenceOfMixedValues<T>(ref bool valueFound, ref T objectvalue, T currentValue,
                                                              AreaModelView childAreaModelView)
        {
            // valueFound is sticky. Once a mismatch has been seen, later children cannot change
            // the outcome.
            if (!valueFound)
            {
                // Worked case: 50 has been accumulated and the child has 70, so the pair becomes
                // mixed and the accumulated value is cleared.
                if (objectvalue != null && !objectvalue.Equals(currentValue))
                {
                    valueFound = true;
                    // The accumulated value is cleared to default (null) so the parent shows
                    // nothing for a mixed setting.
                    objectvalue = default(T);
                }
                else if (objectvalue == null)
                {
                    //SCRUM 122 files changed. The below condition is added for updation of OccupancySettingsModels on Xml File saving or Area Node disabling.
                    //As it is inside if(objectvalue==null) loop, the value of ParentArea selected looses the value
                    //of Unoccupied and Occupied level value as these remains null.
                    if (!childAreaModelView.IsLeaf && currentValue == null)
                    {
                        // A null value from a non-leaf child means its own children differ, so the
                        // mix carries upward and the parent becomes mixed too.
                        objectvalue = currentValue;
                        valueFound = true;
                    }
                    else
                    {
                        // The first non-null value is adopted. A null from a leaf child is taken
                        // over without marking a mix, so a later child's value can still become
                        // the shared one.
                        objectvalue = currentValue;
                    }
                }
            }
        }

        private bool CalculateDoesAnyAreaHasSensorControlType()
        {
            // Starts false, so a non-leaf area without children reports false.
            bool doesAnyAreaHasSensorControlType = false;
            if (AssociatedAreaModelView.IsLeaf)
            {
                // On a leaf, only AfterHoursOnly counts. Sensor and Timed do not.
                if (this.AreaOccupancyControlType == OccupancyControlType.AfterHoursOnly)
                {
                    doesAnyAreaHasSensorControlType = true;
                }
            }
            else
            {
                foreach (AreaModelView childAreaModelView in this.AssociatedAreaModelView.AreaModelViewCollection)
                {
                    // The search recurses depth first and stops at the first subtree that reports
                    // true.
                    doesAnyAreaHasSensorControlType = childAreaModelView.AreaOccupancySettings.CalculateDoesAnyAreaHasSensorControlType();
                    if (doesAnyAreaHasSensorControlType)
                    {
                        break;
                    }
                }
            }
            return doesAnyAreaHasSensorControlType;
        }

        private static bool IsPercentageValue(int value)
        {
            // Both bounds are inclusive: 0 and 100 count as percentages, while -1 and 101 do not.
            return value >= 0 && value <= 100;
        }

        /// <summary>
        /// This method lists the set of scene possible for occupied mode for a node having children
        /// </summary>
        /// <remarks>
        /// Important Algo Fact. 1st find all scenes from all the children.
        /// 2nd remove all PCOnly scenes.
        /// 3rd Find similar scene from remaining scene list in order to acheive MIX.
        /// 4th These similar scene are replaced by Area Sceene it self.
        /// 5th For non leaf AreaScene is sent from Backend.
        /// </remarks>
        /// <returns></returns>
        private List<ParameterValueDisplayObject> CalculateOccupiedLevelCollection()
        {
            // Starts empty, so a leaf with no assigned occupancy group returns an empty list.
            List<ParameterValueDisplayObject> listOfOccupiedLevelCollection = new List<ParameterValueDisplayObject>();

            Area associatedAreaDomainObject = AssociatedAreaModelView.Area;
            // The leaf test here reads the domain Area object, unlike the rest of this class,
            // which reads AssociatedAreaModelView.IsLeaf.
            if (!AssociatedAreaModelView.Area.IsLeaf)
            {
                //Get the All Scenes.
                foreach (AreaModelView childAreaModelView in AssociatedAreaModelView.AreaModelViewCollection)
                {
                    // Each child's contribution is merged with Union, which drops entries that
                    // compare equal. The list is rebuilt on every pass.
                    listOfOccupiedLevelCollection = listOfOccupiedLevelCollection.Union(NewOccLevelCollectionBeAdded(childAreaModelView)).ToList();
                }

                //Call before other Other Methods
                ReplaceAreaSceneWithOccupancySceneName(listOfOccupiedLevelCollection);
            }
            else
            {
                if (associatedAreaDomainObject.OccupancyGroupAssignedTo != null)
                {
                    // A leaf takes the occupancy scene level parameters of its assigned occupancy
                    // group.
                    listOfOccupiedLevelCollection = associatedAreaDomainObject.OccupancyGroupAssignedTo.GetListOfDisplayParameterValues(Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandGroup.OccupiedLevel).ToList();
                    //Call this method after other methods.
                    ReplaceOccupancyScenesNameWithAreaScenes(listOfOccupiedLevelCollection);
                }
            }
            // Raised asynchronously, so listeners are told after the list has been returned and
            // cached by the getter.
            RaisePropertyChangedEventAsync("OccupiedLevelCollection");
            this.RaisePropertyChangedEventAsync("OccupiedLevelCollectionWithoutUnaffectedParameter");
            // The caller, OccupiedLevelCollection, caches this list, so this method runs again
            // only if that cache is cleared.
            return listOfOccupiedLevelCollection;
        }
        #endregion

        #endregion
    }
}
