/*
 * Holds the occupancy settings for one node of the area tree and keeps the whole tree consistent
 * whenever one of them changes. Each setter first drops null, unchanged or out-of-range values. On
 * a leaf, it then writes the value to the leaf's occupancy group and walks the ancestors up to the
 * root, setting each one to the shared value, or to null when its children disagree. On a group,
 * it pushes the value down through every child's own setter and keeps it only when every child
 * took it. Timeouts are checked against each other, and level text is accepted either as a known
 * display string or as a number.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    #region AreaOccupancySettings (Object of this POCO is common in Area and Area Group)
    /// <summary>
    /// POCO class for AreaSettings and GroupSettings, grouping similar properties in context of Occupancy.
    /// </summary>
    public partial class AreaOccupancySettings : NotifiableDependencyObjectBase
    {
        #region Properties

        #region AreaOccupancyProgrammingType
        /// <summary>
        /// Applies a programming type to this node. For a leaf, the value goes to the occupancy
        /// group and is summed up on every ancestor. For a group, it is pushed down to every child.
        /// Null, unchanged values and values missing from OccupancyProgrammingTypes are ignored.
        /// </summary>
        public OccupancyProgrammingType? AreaOccupancyProgrammingType
        {
            get { return this.areaOccupancyProgrammingType; }
            private set
            {
                if (this.areaOccupancyProgrammingType != value && value != null && this.OccupancyProgrammingTypes.Contains(value.Value))
                {
                    // Cleared when a child refuses the value. This node then keeps its old type,
                    // and its summary still reflects the children.
                    bool canUpdateAllOnNextLevel = true;
                    if (this.AssociatedAreaModelView.IsLeaf)
                    {
                        if (this.AssociatedAreaModelView.IsLeaf && (this.AssociatedAreaModelView.OccupancyGroupModelView != null))
                        {
                            this.AssociatedAreaModelView.OccupancyGroupModelView.OccupancyProgrammingType = value.Value;
                        }

                        // Walks upward and stops before the root, so the root's settings are never
                        // touched by this loop.
                        var parentAreaModelView = this.AssociatedAreaModelView.ParentAreaModelView;
                        while (!parentAreaModelView.IsRoot)
                        {
                            // Compares against every leaf below the ancestor, not only its direct
                            // children, and counts only Sensor-controlled leaves. For example, if
                            // another Sensor leaf below the ancestor is UntilVacant while this
                            // leaf becomes NoProgram, the ancestor shows blank (null).
                            if (parentAreaModelView.GetAllLeafAreas(false).Any(childArea => !ReferenceEquals(childArea, this.AssociatedAreaModelView) && childArea.AreaOccupancySettings.AreaOccupancyControlType == Area.OccupancyControlType.Sensor && childArea.AreaOccupancySettings.AreaOccupancyProgrammingType != value))
                            {
                                // Writes the backing fields directly rather than the property.
                                // Using the setter would run its group branch and push the value
                                // back down onto every child.
                                parentAreaModelView.AreaOccupancySettings.areaOccupancyProgrammingType = null;
                                parentAreaModelView.AreaOccupancySettings.mixedOccupancyProgrammingType = null;
                                parentAreaModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("AreaOccupancyProgrammingType", DispatcherPriority.Render);
                                parentAreaModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("MixedOccupancyProgrammingType", DispatcherPriority.Render);
                            }
                            else
                            {
                                if (parentAreaModelView.AreaOccupancySettings.areaOccupancyProgrammingType != value)
                                {
                                    parentAreaModelView.AreaOccupancySettings.areaOccupancyProgrammingType = value;
                                    parentAreaModelView.AreaOccupancySettings.mixedOccupancyProgrammingType = value;
                                    parentAreaModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("AreaOccupancyProgrammingType", DispatcherPriority.Render);
                                    parentAreaModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("MixedOccupancyProgrammingType", DispatcherPriority.Render);
                                }
                            }

                            parentAreaModelView = parentAreaModelView.ParentAreaModelView;
                        }
                    }
                    else
                    {
                        // Assigning through each child's property recurses. A child group cascades
                        // further down, and a child leaf walks its own ancestors, so this group
                        // may be recomputed during the loop and is then overwritten below.
                        foreach (var childArea in this.AssociatedAreaModelView.AreaModelViewCollection)
                        {
                            if (childArea.AreaOccupancySettings.AreaOccupancyProgrammingType != value)
                            {
                                // NoProgram is not pushed into a child that contains an area with
                                // only a vacancy sensor. That child keeps its type, and this
                                // group's own value stays unchanged.
                                if (value == OccupancyProgrammingType.NoProgram && childArea.AreaOccupancySettings.IsGroupContainsAreaHavingVacancySensorOnly)
                                {
                                    canUpdateAllOnNextLevel = false;
                                    continue;
                                }

                                childArea.AreaOccupancySettings.AreaOccupancyProgrammingType = value;
                                // Copies what the child actually holds after its setter ran. If
                                // the child refused the value, its mixed value matches its
                                // unchanged type.
                                childArea.AreaOccupancySettings.mixedOccupancyProgrammingType = childArea.AreaOccupancySettings.AreaOccupancyProgrammingType;
                                childArea.AreaOccupancySettings.RaisePropertyChangedEventAsync("AreaOccupancyProgrammingType", DispatcherPriority.Render);
                                childArea.AreaOccupancySettings.RaisePropertyChangedEventAsync("MixedOccupancyProgrammingType", DispatcherPriority.Render);
                            }
                        }
                    }

                    if (canUpdateAllOnNextLevel)
                    {
                        this.areaOccupancyProgrammingType = value;
                        this.mixedOccupancyProgrammingType = value;
                        this.RaisePropertyChangedEventAsync("AreaOccupancyProgrammingType", DispatcherPriority.Render);
                        this.RaisePropertyChangedEventAsync("MixedOccupancyProgrammingType", DispatcherPriority.Render);
                    }
                }
            }
        }

        #endregion

        #region GracePeriod

        /// <summary>
        /// Public entry point for the grace period. A leaf writes it to its occupancy group. Either
        /// kind of node then updates its parents, and null or unchanged values do nothing.
        /// </summary>
        public bool? GracePeriod
        {
            get
            {
                return gracePeriod;
            }
            set
            {
                if (gracePeriod != value && value != null)
                {
                    if (AssociatedAreaModelView.IsLeaf)
                    {
                        AssociatedAreaModelView.OccupancyGroupModelView.GracePeriod = value.Value;
                        // Before the settings are initialized, the parent update is queued on the
                        // Dispatcher at dispatcherPriority instead of running now. The walk then
                        // happens after the current call chain returns.
                        if (occupancySettingsInitialized == false)
                        {
                            Dispatcher.BeginInvoke(new Action(() => UpdateParentGracePeriodForLeaf(value)), dispatcherPriority);
                        }
                        else
                        {
                            UpdateParentGracePeriodForLeaf(value);
                        }
                    }
                    else
                    {
                        if (occupancySettingsInitialized == false)
                        {
                            Dispatcher.BeginInvoke(new Action(() => UpdateParentGracePeriodForNonLeaf(value)), dispatcherPriority);
                        }
                        else
                        {
                            UpdateParentGracePeriodForNonLeaf(value);
                        }
                    }

                    // The own field is written only after the parent update has been started. A
                    // direct call therefore runs while this node still holds the old value,
                    // whereas a queued call sees the new one.
                    gracePeriod = value;
                    this.RaisePropertyChangedEventAsync("GracePeriod", DispatcherPriority.Render);
                }
            }
        }

        #endregion

        #region PreCondition

        /// <summary>
        /// Mirrors GracePeriod for the precondition flag: a leaf writes through to its occupancy
        /// group, parents are updated directly or via the Dispatcher depending on
        /// occupancySettingsInitialized, and then the field is stored.
        /// </summary>
        public bool? PreCondition
        {
            get
            {
                return preCondition;
            }
            set
            {
                if (preCondition != value && value != null)
                {
                    if (AssociatedAreaModelView.IsLeaf)
                    {
                        AssociatedAreaModelView.OccupancyGroupModelView.PreCondition = value.Value;
                        if (occupancySettingsInitialized == false)
                        {
                            Dispatcher.BeginInvoke(new Action(() => UpdateParentPreConditionForLeaf(value)), dispatcherPriority);
                        }
                        else
                        {
                            UpdateParentPreConditionForLeaf(value);
                        }
                    }
                    else
                    {
                        if (occupancySettingsInitialized == false)
                        {
                            Dispatcher.BeginInvoke(new Action(() => UpdateParentPreConditionForNonLeaf(value)), dispatcherPriority);
                        }
                        else
                        {
                            UpdateParentPreConditionForNonLeaf(value);
                        }
                    }

                    preCondition = value;
                    this.RaisePropertyChangedEventAsync("PreCondition", DispatcherPriority.Render);
                }
            }
        }

        #endregion

        #region TotalTimeout
        /// <summary>
        /// Total timeout in the same unit as its partner timeouts, since they are compared
        /// directly. Set from ValidateAndSetTotalTimeout through the business rule path, and by
        /// parent groups pushing a value down.
        /// </summary>
        public int? TotalTimeout
        {
            get { return this.totalTimeout; }
            private set
            {
                if (this.totalTimeout != value && value != null)
                {
                    // A Sensor area needs a total of at least its sensor manual timeout. Other
                    // control types need a total strictly above the warning timeout. For example,
                    // with both partner timeouts at 15, a total of 15 passes for Sensor but fails
                    // otherwise. A null partner timeout skips its check.
                    bool isValidForSensorManualTimeout = (SensorManualTimeout != null && value.Value >= SensorManualTimeout.Value) || SensorManualTimeout == null;
                    bool isValidForWarningLevelTimeout = (WarningLevelTimeout != null && value.Value > WarningLevelTimeout.Value) || WarningLevelTimeout == null;
                    // A null control type skips both checks, so a node with no single control type
                    // accepts any total and lets its children decide.
                    if (this.AreaOccupancyControlType == null || (this.AreaOccupancyControlType == Area.OccupancyControlType.Sensor && isValidForSensorManualTimeout) || (this.AreaOccupancyControlType != Area.OccupancyControlType.Sensor && isValidForWarningLevelTimeout))
                    {
                        if (this.AssociatedAreaModelView.IsLeaf)
                        {
                            if (this.AreaOccupancyControlType == Area.OccupancyControlType.Sensor)
                            {
                                this.SetInternalTotalTimeout(value, this.SensorManualTimeout.GetValueOrDefault());
                            }
                            else
                            {
                                this.SetInternalTotalTimeout(value, this.WarningLevelTimeout.GetValueOrDefault());
                            }
                        }
                        else
                        {
                            // A group passes 0 because only the leaf branch of
                            // SetInternalTotalTimeout uses the second argument.
                            this.SetInternalTotalTimeout(value, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses user text for the total timeout. An integer equal to the current value is a
        /// no-op. Any other integer goes through SetOccupancySettingsProperty so business rules
        /// run. For example, "abc" throws PreValidationException, and "20" with a current value of
        /// 20 returns silently.
        /// </summary>
        public void ValidateAndSetTotalTimeout(string value)
        {
            int result;
            // Validate if user entered an integer input!
            bool isValidTimeoutValue = int.TryParse(value, out result);
            if (isValidTimeoutValue)
            {
                // If integer is valid then go via business rule validation framework (to trigger possible BR checks).
                if (this.TotalTimeout != result)
                {
                    OccupancySettingsValidationResult validationResult = this.SetOccupancySettingsProperty("TotalTimeout", value);
                    // A rule failure that carries its own message surfaces as
                    // InvalidOperationException with that text. Otherwise it falls back to the
                    // localized INVALID_VACATION_TIMEOUT key.
                    if (validationResult.IsError)
                    {
                        if (!string.IsNullOrEmpty(validationResult.ErrorString))
                        {
                            throw new InvalidOperationException(validationResult.ErrorString);
                        }
                        throw new PreValidationException(I18NStringKey.INVALID_VACATION_TIMEOUT);
                    }
                }
            }
            else
            {
                throw new PreValidationException(I18NStringKey.INVALID_VACATION_TIMEOUT);
            }
        }

        /// <summary>
        /// Same parse, compare and business-rule flow as ValidateAndSetTotalTimeout, applied to
        /// WarningLevelTimeout. It reports INVALID_TOTAL_TIMEOUT_VALUE when the text is not an
        /// integer or a rule fails without a message.
        /// </summary>
        public void ValidateAndSetWarningLevelTimeoutInMinutes(string value)
        {
            int result;
            // Validate if user entered an integer input!
            bool isValidTimeoutValue = int.TryParse(value, out result);
            if (isValidTimeoutValue)
            {
                // If integer is valid then go via business rule validation framework (to trigger possible BR checks).
                if (this.WarningLevelTimeout != result)
                {
                    OccupancySettingsValidationResult validationResult = this.SetOccupancySettingsProperty("WarningLevelTimeout", value);
                    if (validationResult.IsError)
                    {
                        if (!string.IsNullOrEmpty(validationResult.ErrorString))
                        {
                            throw new InvalidOperationException(validationResult.ErrorString);
                        }
                        throw new PreValidationException(I18NStringKey.INVALID_TOTAL_TIMEOUT_VALUE);
                    }
                }
            }
            else
            {
                throw new PreValidationException(I18NStringKey.INVALID_TOTAL_TIMEOUT_VALUE);
            }
        }

        /// <summary>
        /// Stores an already validated total timeout. A leaf recalculates its derived timeouts and
        /// sums up its ancestors. A group pushes the value to its children and to the areas sharing
        /// their occupancy groups.
        /// </summary>
        private void SetInternalTotalTimeout(int? value, int sensorManualTimeOutOrWarningLevelTimeOut)
        {
            bool canUpdateAllOnNextLevel = true;
            if (this.AssociatedAreaModelView.IsLeaf)
            {
                // The second argument is the sensor manual timeout for Sensor areas and the
                // warning timeout for the rest, matching the helper chosen here.
                if (this.AreaOccupancyControlType == Area.OccupancyControlType.Sensor)
                {
                    if (this.SensorManualTimeout != null)
                    {
                        CalculateSensorTimeOut(value.Value, sensorManualTimeOutOrWarningLevelTimeOut);
                    }
                }
                else
                {
                    if (this.WarningLevelTimeout != null)
                    {
                        CalculateAfterHourTimeOut(value.Value, sensorManualTimeOutOrWarningLevelTimeOut);
                    }
                }

                // Notify to parent till root
                var parentAreaModelView = this.AssociatedAreaModelView.ParentAreaModelView;
                while (!parentAreaModelView.IsRoot)
                {
                    // Only direct children are compared, and children with control type None are
                    // ignored. Lower ancestors are rewritten first, so by the time a higher
                    // ancestor compares its child group, that group already holds its new summary.
                    if (parentAreaModelView.AreaModelViewCollection.Any(childArea => !ReferenceEquals(childArea, this.AssociatedAreaModelView) && childArea.AreaOccupancySettings.TotalTimeout != value && childArea.AreaOccupancySettings.AreaOccupancyControlType != Area.OccupancyControlType.None))
                    {
                        parentAreaModelView.AreaOccupancySettings.totalTimeout = null;
                        parentAreaModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("TotalTimeout", DispatcherPriority.Render);
                    }
                    else
                    {
                        parentAreaModelView.AreaOccupancySettings.totalTimeout = value;
                        parentAreaModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("TotalTimeout", DispatcherPriority.Render);
                    }

                    parentAreaModelView = parentAreaModelView.ParentAreaModelView;
                }
            }
            else
            {
                foreach (var childAreaOrGroup in this.AssociatedAreaModelView.AreaModelViewCollection)
                {
                    if (childAreaOrGroup.AreaOccupancySettings.TotalTimeout != value)
                    {
                        // Goes through the child's setter so its validation runs. Reading the
                        // value back shows whether the child accepted it.
                        childAreaOrGroup.AreaOccupancySettings.TotalTimeout = value;
                        if (childAreaOrGroup.AreaOccupancySettings.TotalTimeout != value)
                        {
                            // For example, a Sensor leaf whose sensor manual timeout is 30 rejects
                            // a total of 20. This group then keeps its old total instead of
                            // claiming 20 for all children.
                            canUpdateAllOnNextLevel = false;
                        }

                        if (childAreaOrGroup.IsLeaf)
                        {
                            // Every area listed in the leaf's occupancy group also gets the value,
                            // so areas sharing one group stay equal. These results do not affect
                            // canUpdateAllOnNextLevel.
                            foreach (var gangedArea in childAreaOrGroup.OccupancyGroupModelView.AssociatedArea)
                            {
                                if (gangedArea.AreaOccupancySettings.TotalTimeout != value)
                                {
                                    gangedArea.AreaOccupancySettings.TotalTimeout = value;
                                }
                            }
                        }
                    }
                }
            }

            if (canUpdateAllOnNextLevel)
            {
                this.totalTimeout = value;
                this.RaisePropertyChangedEventAsync("TotalTimeout", DispatcherPriority.Render);
            }
        }
        #endregion

        #region SensorManualTimeout
        /// <summary>
        /// Sensor manual timeout, accepted only if it is in SensorManualTimeoutCollection and not
        /// above the total timeout. A null total is treated as no limit. For example, with a total
        /// of 20, a value of 25 is ignored even if listed.
        /// </summary>
        public int? SensorManualTimeout
        {
            get { return this.sensorManualTimeout; }
            private set
            {
                if (this.sensorManualTimeout != value && value != null && (this.TotalTimeout == null || (value.Value <= this.TotalTimeout.Value)) && this.SensorManualTimeoutCollection.Contains(value.Value))
                {
                    this.SetInternalSensorManualTimeout(value);
                }
            }
        }

        /// <summary>
        /// Stores an accepted sensor manual timeout, following the same leaf-up, group-down pattern
        /// used for the total timeout.
        /// </summary>
        private void SetInternalSensorManualTimeout(int? value)
        {
            bool canUpdateAllOnNextLevel = true;
            if (this.AssociatedAreaModelView.IsLeaf)
            {
                // Derived timeouts are recalculated only when the total is known. The occupancy
                // group still receives the new value either way.
                if (this.TotalTimeout != null)
                {
                    this.CalculateSensorTimeOut(this.TotalTimeout.Value, value.Value);
                }

                this.AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout = value.Value;

                // Notify to parent till root
                var parentAreaModelView = this.AssociatedAreaModelView.ParentAreaModelView;
                while (!parentAreaModelView.IsRoot)
                {
                    // Children count as differing only if they are Sensor-controlled or have a
                    // mixed control type. Auto-only children never blank out the ancestor's sensor
                    // timeout.
                    if (parentAreaModelView.AreaModelViewCollection.Any(childArea => !ReferenceEquals(childArea, this.AssociatedAreaModelView) && childArea.AreaOccupancySettings.SensorManualTimeout != value && (childArea.AreaOccupancySettings.AreaOccupancyControlType == Area.OccupancyControlType.Sensor || childArea.AreaOccupancySettings.DoesAreaHaveMixedControlType)))
                    {
                        parentAreaModelView.AreaOccupancySettings.sensorManualTimeout = null;
                        parentAreaModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("SensorManualTimeout", DispatcherPriority.Render);
                    }
                    else
                    {
                        parentAreaModelView.AreaOccupancySettings.sensorManualTimeout = value;
                        parentAreaModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("SensorManualTimeout", DispatcherPriority.Render);
                    }

                    parentAreaModelView = parentAreaModelView.ParentAreaModelView;
                }
            }
            else
            {
                foreach (var childAreaOrGroup in this.AssociatedAreaModelView.AreaModelViewCollection)
                {
                    if (childAreaOrGroup.AreaOccupancySettings.SensorManualTimeout != value)
                    {
                        // Children with a known control type other than Sensor are skipped and do
                        // not block this group's update. Children with a null control type still
                        // receive the value.
                        if (childAreaOrGroup.AreaOccupancySettings.AreaOccupancyControlType != null &&
                            childAreaOrGroup.AreaOccupancySettings.AreaOccupancyControlType != Area.OccupancyControlType.Sensor)
                        {
                            continue;
                        }

                        childAreaOrGroup.AreaOccupancySettings.SensorManualTimeout = value;

                        if (childAreaOrGroup.AreaOccupancySettings.SensorManualTimeout != value)
                        {
                            canUpdateAllOnNextLevel = false;
                        }
                    }
                }
            }

            if (canUpdateAllOnNextLevel)
            {
                this.sensorManualTimeout = value;
                this.RaisePropertyChangedEventAsync("SensorManualTimeout", DispatcherPriority.Render);
            }
        }
        #endregion

        #region WarningLevelTimeoutInMinutes
        /// <summary>
        /// Warning timeout, which must stay strictly below the total timeout when one is set. For
        /// example, with a total of 20, a value of 19 is accepted and 20 is ignored.
        /// </summary>
        public int? WarningLevelTimeout
        {
            get { return this.warningLevelTimeoutInMinutes; }
            private set
            {
                if (this.warningLevelTimeoutInMinutes != value && value != null && ((this.TotalTimeout != null && value.Value < this.TotalTimeout.Value) || this.TotalTimeout == null))
                {
                    bool canUpdateAllOnNextLevel = true;
                    if (this.AssociatedAreaModelView.IsLeaf)
                    {
                        if (this.TotalTimeout != null)
                        {
                            this.CalculateAfterHourTimeOut(this.TotalTimeout.Value, value.Value);
                        }

                        this.AssociatedAreaModelView.OccupancyGroupModelView.WarningLevelTimeout = value.Value;

                        // Notify to parent till root
                        UpdateWarningLevelTimoutOnTree(value, AssociatedAreaModelView);
                    }
                    else
                    {
                        foreach (var childAreaOrGroup in this.AssociatedAreaModelView.AreaModelViewCollection)
                        {
                            if (childAreaOrGroup.AreaOccupancySettings.WarningLevelTimeout != value)
                            {
                                // Sensor-controlled children are skipped. Children of any other
                                // known type, or with a null type, receive the value through their
                                // own setter.
                                if (childAreaOrGroup.AreaOccupancySettings.AreaOccupancyControlType != null && childAreaOrGroup.AreaOccupancySettings.AreaOccupancyControlType == Area.OccupancyControlType.Sensor)
                                {
                                    continue;
                                }

                                childAreaOrGroup.AreaOccupancySettings.WarningLevelTimeout = value;

                                if (childAreaOrGroup.AreaOccupancySettings.WarningLevelTimeout != value)
                                {
                                    canUpdateAllOnNextLevel = false;
                                }
                            }
                        }
                    }

                    if (canUpdateAllOnNextLevel)
                    {
                        this.warningLevelTimeoutInMinutes = value;
                        this.RaisePropertyChangedEventAsync("WarningLevelTimeout", DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Static so it depends only on the tree. It sets each ancestor below the root to the
        /// value, or to null when a direct child of type Auto or null disagrees.
        /// </summary>
        private static void UpdateWarningLevelTimoutOnTree(int? value, AreaModelView associatedAreaModelView)
        {
            AreaModelView parentAreaModelView = associatedAreaModelView.ParentAreaModelView;
            while (!parentAreaModelView.IsRoot)
            {
                if (parentAreaModelView.AreaModelViewCollection.Any(childArea => !ReferenceEquals(childArea, associatedAreaModelView) && childArea.AreaOccupancySettings.WarningLevelTimeout != value && (childArea.AreaOccupancySettings.AreaOccupancyControlType == Area.OccupancyControlType.Auto || childArea.AreaOccupancySettings.AreaOccupancyControlType == null)))
                {
                    parentAreaModelView.AreaOccupancySettings.warningLevelTimeoutInMinutes = null;
                    parentAreaModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("WarningLevelTimeout", DispatcherPriority.Render);
                }
                else
                {
                    parentAreaModelView.AreaOccupancySettings.warningLevelTimeoutInMinutes = value;
                    parentAreaModelView.AreaOccupancySettings.RaisePropertyChangedEventAsync("WarningLevelTimeout", DispatcherPriority.Render);
                }

                parentAreaModelView = parentAreaModelView.ParentAreaModelView;
            }
        }

        #endregion

        #region OccupiedLevelString

        /// <summary>
        /// Text shown for the occupied level. Writing it also resolves and stores the numeric
        /// OccupiedLevel.
        /// </summary>
        public string OccupiedLevelString
        {
            get
            {
                return this.occupiedLevelString;
            }

            private set
            {
                if (this.occupiedLevelString != value)
                {
                    string valueToBeSet = value;
                    // Matching on the display string comes first. A numeric match on DisplayValue
                    // is tried only when the text is not a known display string.
                    ParameterValueDisplayObject occupiedLevelObject = this.OccupiedLevelCollectionWithoutUnaffectedParameter.FirstOrDefault(level => level.DisplayString == valueToBeSet);
                    if (occupiedLevelObject != null)
                    {
                        this.UpdateOccupiedLevelString(occupiedLevelObject.DisplayString, occupiedLevelObject.DisplayValue);
                    }
                    else
                    {
                        int occupiedLevelVaue;
                        if (int.TryParse(valueToBeSet, out occupiedLevelVaue))
                        {
                            occupiedLevelObject = this.OccupiedLevelCollectionWithoutUnaffectedParameter.FirstOrDefault(
                                level => level.DisplayValue == occupiedLevelVaue);

                            if (occupiedLevelObject != null)
                            {
                                this.UpdateOccupiedLevelString(occupiedLevelObject.DisplayString, occupiedLevelObject.DisplayValue);
                            }
                            else if (IsValueContainedInDefaultValuesOfOccupancyGroup(valueToBeSet) && this.AssociatedAreaModelView.OccupancyGroupModelView != null && this.AssociatedAreaModelView.OccupancyGroupModelView.OccupiedLevel == Convert.ToInt32(valueToBeSet, CultureInfo.InvariantCulture))
                            {
                                UpdateOccupiedLevelOnAreaSceneUpdation(AssociatedAreaModelView, ProgrammingHelper.UNAFFECTED_LEVEL_VALUE);
                                RecalculateAfterHourControlTypeAndOccupancyProgrammingTypeOnTree(AssociatedAreaModelView.ParentAreaModelView);
                            }
                            else
                            {
                                // A number with no predefined level becomes a custom level. Its
                                // label comes from PercentageLevelString, and the parsed number is
                                // kept as the level.
                                string customLevelDisplayString = GetCustomLevelDisplayString(valueToBeSet);
                                this.UpdateOccupiedLevelString(customLevelDisplayString, occupiedLevelVaue);
                            }
                        }
                        else if (valueToBeSet == null)
                        {
                            // Null clears only the text, and OccupiedLevel keeps its last value.
                            // Non-numeric text that matches nothing changes neither field.
                            this.occupiedLevelString = valueToBeSet;
                        }
                    }

                    // Raised even when nothing was stored, so a bound view rereads the field and
                    // drops rejected text.
                    this.RaisePropertyChangedEventAsync("OccupiedLevelString", DispatcherPriority.Render);
                }
            }
        }

        #endregion

        #region WarningLevelString
        //Warning Level
        public string WarningLevelString
        {
            get { return this.warningLevelString; }
            // Resolves text the same way as OccupiedLevelString: display string first, then
            // number, then a custom percentage label. It matches against the same level list,
            // without the default-value reset case.
            private set
            {
                if (this.warningLevelString != value)
                {
                    string valueToBeSet = value;
                    ParameterValueDisplayObject warningLevelObject = this.OccupiedLevelCollectionWithoutUnaffectedParameter.FirstOrDefault(level => level.DisplayString == valueToBeSet);
                    if (warningLevelObject != null)
                    {
                        this.UpdateWarningLevelString(warningLevelObject.DisplayString, warningLevelObject.DisplayValue);
                    }
                    else
                    {
                        int warningLevelValue;
                        if (int.TryParse(valueToBeSet, out warningLevelValue))
                        {
                            warningLevelObject = this.OccupiedLevelCollectionWithoutUnaffectedParameter.FirstOrDefault(
                                level => level.DisplayValue == warningLevelValue);

                            if (warningLevelObject != null)
                            {
                                UpdateWarningLevelString(warningLevelObject.DisplayString, warningLevelObject.DisplayValue);
                            }
                            else
                            {
                                string customLevelDisplayString = GetCustomLevelDisplayString(valueToBeSet);
                                this.UpdateWarningLevelString(customLevelDisplayString, warningLevelValue);
                            }
                        }
                        else if (valueToBeSet == null)
                        {
                            this.warningLevelString = valueToBeSet;
                        }
                    }

                    this.RaisePropertyChangedEventAsync("WarningLevelString", DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Numeric warning level, accepted when it is a percentage value or appears in
        /// OccupiedLevelCollection. Leaves write it to their occupancy group, and parents are
        /// updated directly or via the Dispatcher, as for GracePeriod.
        /// </summary>
        public int? WarningLevel
        {
            get { return this.warningLevel; }
            private set
            {
                if (this.warningLevel != value && value != null)
                {
                    if (IsPercentageValue(value.Value) || OccupiedLevelCollection.Any(level => level.DisplayValue == value))
                    {
                        if (this.AssociatedAreaModelView.IsLeaf)
                        {
                            this.AssociatedAreaModelView.OccupancyGroupModelView.WarningLevel = value.Value;
                            if (occupancySettingsInitialized == false)
                            {
                                Dispatcher.BeginInvoke(new Action(() => UpdateParentWarningLevelForLeaf(value)), dispatcherPriority);
                            }
                            else
                            {
                                UpdateParentWarningLevelForLeaf(value);
                            }
                        }
                        else
                        {
                            if (occupancySettingsInitialized == false)
                            {
                                Dispatcher.BeginInvoke(new Action(() => UpdateParentWarningLevelForNonLeaf(value)), dispatcherPriority);
                            }
                            else
                            {
                                UpdateParentWarningLevelForNonLeaf(value);
                            }
                        }

                        // As with GracePeriod, the field is written after the parent update has
                        // been started or queued.
                        this.warningLevel = value;
                    }
                    else
                    {
                        // A rejected value puts WarningLevelString back to the label of the stored
                        // level, or to null if none was ever stored. Rejected text is therefore
                        // not left on display.
                        this.WarningLevelString = this.warningLevel == null ? null : GetParameterDisplayStringForValue(this.OccupiedLevelCollection, this.warningLevel.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the single placeholder of PercentageLevelString with the raw user text.
        /// </summary>
        private static string GetCustomLevelDisplayString(string customValue)
        {
            return string.Format(PercentageLevelString, customValue);
        }
        private void UpdateOccupiedLevelString(string valueToBeSet, int occupiedLevelVaue)
        {
            // While the occupancy group is UntilVacant, only the unaffected level is stored, and
            // other levels are silently dropped. An area without an occupancy group always stores
            // the value.
            if (this.AssociatedAreaModelView.OccupancyGroupModelView == null || this.AssociatedAreaModelView.OccupancyGroupModelView.OccupancyProgrammingType != OccupancyProgrammingType.UntilVacant || occupiedLevelVaue == ProgrammingHelper.UNAFFECTED_LEVEL_VALUE)
            {
                this.occupiedLevelString = valueToBeSet;
                this.OccupiedLevel = occupiedLevelVaue;
            }
        }

        /// <summary>
        /// Uses the same UntilVacant rule as UpdateOccupiedLevelString, but applies it to the
        /// warning level text and value.
        /// </summary>
        private void UpdateWarningLevelString(string valueToBeSet, int warningLevelValue)
        {
            if (this.AssociatedAreaModelView.OccupancyGroupModelView == null || this.AssociatedAreaModelView.OccupancyGroupModelView.OccupancyProgrammingType != OccupancyProgrammingType.UntilVacant || warningLevelValue == ProgrammingHelper.UNAFFECTED_LEVEL_VALUE)
            {
                this.warningLevelString = valueToBeSet;
                this.WarningLevel = warningLevelValue;
            }
        }

        #endregion

        #endregion
    }

    #endregion
}
