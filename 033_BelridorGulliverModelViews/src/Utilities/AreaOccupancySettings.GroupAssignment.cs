/*
 * Handles edits to one area's occupancy settings: SetOccupancySettingsProperty picks a setter by
 * property name, and each setter turns a PreValidationException into an error result rather than
 * letting it escape. Moving an area to another occupancy group runs in a fixed order. First the
 * current group's values are saved into a TempOccupancySettingsValues, then the area is unassigned
 * and its old group's levels are repaired for the areas that remain, and finally the area joins
 * the named group, a newly created named group, or a fresh default group when the name is blank.
 * On joining, timeouts and levels flow either from the group to the area or from the saved values
 * to the group, depending on the area's occupancy control type and on which kinds of areas the
 * group already held. Typed occupied and warning levels are accepted as listed display strings or
 * as whole numbers from 0 to 100, with an optional trailing percent sign.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    public partial class AreaOccupancySettings : NotifiableDependencyObjectBase
    {
        #region Public members

        /// <summary>
        /// Sets an area's unoccupied level from a raw number by writing the backing fields
        /// directly, then raises the UnoccupiedLevelString notice by hand at background priority. A
        /// value found in the area's UnoccupiedLevelCollection takes that entry's display string.
        /// An unlisted value that is among the group default values is replaced by 65280 through a
        /// recursive call. Any other unlisted value is stored as its invariant-culture digits.
        /// </summary>
        private static void UpdateUnoccupiedLevelOnAreaSceneUpdation(AreaModelView area, int unoccupiedLevelValue)
        {
            var valueDisplayObject = area.AreaOccupancySettings.UnoccupiedLevelCollection.FirstOrDefault(level => level.DisplayValue == unoccupiedLevelValue);

            if (valueDisplayObject != null)
            {
                area.AreaOccupancySettings.unoccupiedLevelString = valueDisplayObject.DisplayString;
                area.AreaOccupancySettings.unoccupiedLevel = valueDisplayObject.DisplayValue;
                // Writing the fields does not notify bindings, so the notice is raised here after
                // both fields hold the new value.
                area.AreaOccupancySettings.RaisePropertyChangedEventAsync("UnoccupiedLevelString", System.Windows.Threading.DispatcherPriority.Background);
            }
            else
            {
                if (IsValueContainedInDefaultValuesOfOccupancyGroup(unoccupiedLevelValue.ToString(CultureInfo.InvariantCulture)))
                {
                    // For example, an unlisted default value comes back through here as 65280,
                    // which then takes the display string of its list entry if the list has one.
                    UpdateUnoccupiedLevelOnAreaSceneUpdation(area, 65280);
                }
                else
                {
                    area.AreaOccupancySettings.unoccupiedLevelString = unoccupiedLevelValue.ToString(CultureInfo.InvariantCulture);
                    area.AreaOccupancySettings.unoccupiedLevel = unoccupiedLevelValue;
                    area.AreaOccupancySettings.RaisePropertyChangedEventAsync("UnoccupiedLevelString", System.Windows.Threading.DispatcherPriority.Background);
                }
            }
        }

        /// <summary>
        /// Picks the setter by property name. A name not listed here returns the freshly
        /// constructed result unchanged and alters nothing.
        /// </summary>
        public OccupancySettingsValidationResult SetOccupancySettingsProperty(string propertyName, object value)
        {
            var result = new OccupancySettingsValidationResult();
            try
            {
                switch (propertyName)
                {
                    case "OccupiedLevel":
                        result = SetOccupiedLevel(value);
                        break;
                    case "WarningLevel":
                        result = SetWarningLevel(value);
                        break;
                    case "UnoccupiedLevel":
                        result = SetUnoccupiedLevel(value);
                        break;
                    case "OccupancyType":
                        result = SetOccupancyType(value);
                        break;
                    case "SensorManualTimeout":
                        result = SetSensorManualTimeout(value);
                        break;
                    case "WarningLevelTimeout":
                        result = SetWarningLevelTimeoutInMinutes(value);
                        break;
                    case "TotalTimeout":
                        result = SetTotalTimeout(value);
                        break;
                    case "OccupancyGroupName":
                        result = SetOccupancyGroup(value);
                        break;
                    default:
                        break;
                }
            }
            catch (PreValidationException pe)
            {
                // Any PreValidationException that reaches this point becomes an error result
                // carrying the exception message, so callers always get a result object instead of
                // an exception.
                result = new OccupancySettingsValidationResult { IsError = true, ErrorString = pe.Message };
            }
            return result;
        }
        #endregion

        /// <summary>
        /// A null value leaves the group unchanged and returns an untouched result. Otherwise the
        /// value's string form is taken as the group name, and an empty string selects a new
        /// default group.
        /// </summary>
        private OccupancySettingsValidationResult SetOccupancyGroup(object valueToSet)
        {
            OccupancySettingsValidationResult result = new OccupancySettingsValidationResult();
            try
            {
                if (valueToSet != null)
                {
                    var newGroup = valueToSet.ToString();
                    result = UpdateOccupancyGroup(newGroup);
                }
            }
            catch (PreValidationException pe)
            {
                result.IsError = true;
                result.ErrorString = pe.Message;
            }
            return result;
        }
        
        /// <summary>
        /// Does nothing when the new name equals the current group's name, ignoring case. The
        /// target group is looked up or created before the area leaves its current group, so a
        /// PreValidationException from the lookup returns an error with the area still in its old
        /// group. This comparison does not trim, but the lookup does, so a name differing only by
        /// surrounding spaces gets past it and then resolves to the same group.
        /// </summary>
        private OccupancySettingsValidationResult UpdateOccupancyGroup(string newOccupancyGroupName)
        {
            OccupancySettingsValidationResult result = new OccupancySettingsValidationResult();
            if (!CompareOccupancyGroupName(newOccupancyGroupName))
            {
                OccupancyGroupModelView newOccupancyGroup = null;
                if (newOccupancyGroupName.Length > 0)
                {
                    try
                    {
                        newOccupancyGroup = GetOccupancyGroup(newOccupancyGroupName);
                    }
                    catch (PreValidationException pe)
                    {
                        result.IsError = true;
                        result.ErrorString = pe.Message;
                        return result;
                    }
                }

                // The temp values must be filled before the area is unassigned, because
                // RetainOccupancySettingsInTempVariables reads them from the area's current group.
                TempOccupancySettingsValues tempOccupancySettingsValues = new TempOccupancySettingsValues();
                RemoveAreaFromGroup(tempOccupancySettingsValues);
                if (newOccupancyGroupName.Length == 0)
                {
                    AssignDefaultOccupancyGroupToArea(tempOccupancySettingsValues); //If occGroup is blank, use default Occ Group.
                }
                else
                {
                    AddAreaToGroup(newOccupancyGroup, tempOccupancySettingsValues);
                }
                // Only one notice is raised for the group name; the level and timeout setters used
                // along the way handle their own properties.
                RaisePropertyChangedEventAsync("OccupancyGroupName", System.Windows.Threading.DispatcherPriority.Background);
            }
            return result;
        }

        /// <summary>
        /// Creates an unnamed group through the root parent and assigns the area to it. It then
        /// pushes the saved settings into that group, so the area keeps its previous timeouts and
        /// levels.
        /// </summary>
        private void AssignDefaultOccupancyGroupToArea(TempOccupancySettingsValues tempOccupancySettingsValues)
        {
            OccupancyGroupModelView newOccupancyGroup = RootAreaParentModelView.AddNewOccupancyGroup();
            newOccupancyGroup.AssignAreaModelView(AssociatedAreaModelView);
            UpdateOccupancyGroupSettings(newOccupancyGroup, tempOccupancySettingsValues);
        }

        /// <summary>
        /// The three flags are read before AssignAreaModelView, so they describe only the areas
        /// already in the group, not the area being added.
        /// </summary>
        private void AddAreaToGroup(OccupancyGroupModelView occupancyGroup, TempOccupancySettingsValues tempOccupancySettingsValues)
        {
            bool isAreaContainedNoneOccupancyControlType = occupancyGroup.IsNoneAreaPresentInGroup;
            bool isAreaContainedInAfterHoursEnabled = occupancyGroup.IsAfterHoursEnabledAreaPresentInGroup;
            bool isAreaContainedInOccupancyEnable = occupancyGroup.IsOccupancyEnableAreaPresentInGroup;
            occupancyGroup.AssignAreaModelView(AssociatedAreaModelView);

            // A sensor-only area joining a group that already has an occupancy-enabled area adopts
            // the group's timeouts, grace period, precondition and programming type. Otherwise the
            // group takes on this area's saved values.
            if (AssociatedAreaModelView.AreaOccupancyControlType == Area.OccupancyControlType.SENSORONLY)
            {
                if (isAreaContainedInOccupancyEnable)
                {
                    // The group's manual timeout is used only if its SensorManualTimeoutCollection
                    // offers it; otherwise the first entry is used for both the total and the
                    // manual timeout. For example, sensor timeout 15 with a listed manual timeout
                    // 5 gives a total of 20.
                    if (occupancyGroup.SensorManualTimeoutCollection.Contains(Convert.ToInt32(occupancyGroup.SensorManualTimeout)))
                    {
                        SetInternalTotalTimeout(occupancyGroup.SensorTimeout + occupancyGroup.SensorManualTimeout, Convert.ToInt32(occupancyGroup.SensorManualTimeout));
                        SensorManualTimeout = occupancyGroup.SensorManualTimeout;
                    }
                    else
                    {
                        SetInternalTotalTimeout(occupancyGroup.SensorTimeout + occupancyGroup.SensorManualTimeoutCollection[0], occupancyGroup.SensorManualTimeoutCollection[0]);
                        SetInternalSensorManualTimeout(occupancyGroup.SensorManualTimeoutCollection[0]);
                    }
                    GracePeriod = occupancyGroup.GracePeriod;
                    PreCondition = occupancyGroup.PreCondition;
                    // The programming type is copied only when it differs, and the mixed
                    // programming type is then set to the same value.
                    if (AreaOccupancyProgrammingType != occupancyGroup.OccupancyProgrammingType)
                    {
                        AreaOccupancyProgrammingType = occupancyGroup.OccupancyProgrammingType;
                        MixedOccupancyProgrammingType = occupancyGroup.OccupancyProgrammingType;
                    }
                }
                else
                {
                    SetInternalTotalTimeout(tempOccupancySettingsValues.TempSensorTimeout + tempOccupancySettingsValues.TempSensorManualTimeout, Convert.ToInt32(tempOccupancySettingsValues.TempSensorManualTimeout));
                    SensorManualTimeout = tempOccupancySettingsValues.TempSensorManualTimeout;
                    occupancyGroup.SensorTimeout = tempOccupancySettingsValues.TempSensorTimeout;
                    occupancyGroup.SensorManualTimeout = tempOccupancySettingsValues.TempSensorManualTimeout;
                    // Saved levels go into the group only when it holds neither
                    // after-hours-enabled areas nor none-type areas.
                    if (!isAreaContainedInAfterHoursEnabled && !isAreaContainedNoneOccupancyControlType)
                    {
                        SetUnoccupiedLevelValue(tempOccupancySettingsValues.TempUnoccupiedLevel, UnoccupiedLevelCollection, occupancyGroup);
                        SetOccupiedLevelValue(tempOccupancySettingsValues.TempOccupiedLevel, OccupiedLevelCollection, occupancyGroup);
                    }
                    GracePeriod = tempOccupancySettingsValues.TempGracePeriod;
                    occupancyGroup.GracePeriod = tempOccupancySettingsValues.TempGracePeriod;
                    PreCondition = tempOccupancySettingsValues.TempPreCondition;
                    occupancyGroup.PreCondition = tempOccupancySettingsValues.TempPreCondition;
                }
            }
            else
            {
                // An occupancy-sensor area joining a group that has none-type areas and no
                // after-hours-enabled ones becomes none-type. A none-type area joining a group
                // that has after-hours-enabled areas and no none-type ones becomes
                // occupancy-sensor. Either change is followed by a recalculation over the parent's
                // tree.
                if (AssociatedAreaModelView.AreaOccupancyControlType == Area.OccupancyControlType.OCCUPANCYSENSOR)
                {
                    if (!isAreaContainedInAfterHoursEnabled)
                    {
                        if (isAreaContainedNoneOccupancyControlType)
                        {
                            UpdateAreaOccupancyControlType(Area.OccupancyControlType.None, this);
                            RecalculateAfterHourControlTypeAndOccupancyProgrammingTypeOnTree(AssociatedAreaModelView.ParentAreaModelView);
                        }
                    }
                }
                else if (AssociatedAreaModelView.AreaOccupancyControlType == Area.OccupancyControlType.None)
                {
                    if (!isAreaContainedNoneOccupancyControlType)
                    {
                        if (isAreaContainedInAfterHoursEnabled)
                        {
                            UpdateAreaOccupancyControlType(Area.OccupancyControlType.OCCUPANCYSENSOR, this);
                            RecalculateAfterHourControlTypeAndOccupancyProgrammingTypeOnTree(AssociatedAreaModelView.ParentAreaModelView);
                        }
                    }
                }

                // With after-hours-enabled areas present, the area takes the group's warning and
                // after-hours timeouts, and the total is their sum; for example 5 + 30 gives 35.
                if (isAreaContainedInAfterHoursEnabled)
                {
                    SetInternalTotalTimeout(occupancyGroup.WarningLevelTimeout + occupancyGroup.AfterHoursTimeout, occupancyGroup.WarningLevelTimeout);
                    WarningLevelTimeout = occupancyGroup.WarningLevelTimeout;
                }
                else
                {
                    // This reads the control type again, after any change made above, so only an
                    // area that is occupancy-sensor at this point pushes its saved timeouts into
                    // the group.
                    if (AssociatedAreaModelView.AreaOccupancyControlType == Area.OccupancyControlType.OCCUPANCYSENSOR)
                    {
                        SetInternalTotalTimeout(tempOccupancySettingsValues.TempWarningLevelTimeoutInMinutes + tempOccupancySettingsValues.TempAfterHoursTimeout, tempOccupancySettingsValues.TempWarningLevelTimeoutInMinutes);
                        WarningLevelTimeout = tempOccupancySettingsValues.TempWarningLevelTimeoutInMinutes;
                        occupancyGroup.AfterHoursTimeout = tempOccupancySettingsValues.TempAfterHoursTimeout;
                        occupancyGroup.WarningLevelTimeout = tempOccupancySettingsValues.TempWarningLevelTimeoutInMinutes;
                    }
                    
                    // Saved levels are pushed into the group only when it holds no none-type areas
                    // and no occupancy-enabled areas.
                    if (!isAreaContainedNoneOccupancyControlType && !isAreaContainedInOccupancyEnable)
                    {
                        SetUnoccupiedLevelValue(tempOccupancySettingsValues.TempUnoccupiedLevel, UnoccupiedLevelCollection, occupancyGroup);
                        SetOccupiedLevelValue(tempOccupancySettingsValues.TempOccupiedLevel, OccupiedLevelCollection, occupancyGroup);                     
                    }
                }
            }
            // Whichever branch ran, the area's level strings end up showing the group's levels as
            // invariant-culture digits.
            UnoccupiedLevelString = occupancyGroup.UnoccupiedLevel.ToString(CultureInfo.InvariantCulture);
            OccupiedLevelString = occupancyGroup.OccupiedLevel.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes a saved unoccupied level into the group. A value the area's list offers is kept.
        /// An unlisted value that is a group default becomes 65280 only when the group has exactly
        /// one area, which after assignment is the area being added. Any other value is kept as it
        /// is.
        /// </summary>
        private static void SetUnoccupiedLevelValue(int unoccupiedlevelValue, IList<ParameterValueDisplayObject> levelParameterList, OccupancyGroupModelView occupancyGroup)
        {
            if (!IsContained(unoccupiedlevelValue, levelParameterList))
            {
                if (IsValueContainedInDefaultValuesOfOccupancyGroup(unoccupiedlevelValue.ToString(CultureInfo.InvariantCulture)) && occupancyGroup.AssociatedArea.Count == 1)
                {
                    occupancyGroup.UnoccupiedLevel = 65280;
                }
                else
                {
                    occupancyGroup.UnoccupiedLevel = unoccupiedlevelValue;
                }
            }
            else
            {
                occupancyGroup.UnoccupiedLevel = unoccupiedlevelValue;
            }
        }
       
        /// <summary>
        /// Same rule as SetUnoccupiedLevelValue, applied to the occupied level: keep listed values,
        /// map an unlisted default to 65280 for a single-area group, and keep everything else.
        /// </summary>
        private static void SetOccupiedLevelValue(int occupiedlevelValue, IList<ParameterValueDisplayObject> levelParameterList, OccupancyGroupModelView occupancyGroup)
        {
            if (!IsContained(occupiedlevelValue, levelParameterList))
            {
                if (IsValueContainedInDefaultValuesOfOccupancyGroup(occupiedlevelValue.ToString(CultureInfo.InvariantCulture)) && occupancyGroup.AssociatedArea.Count == 1)
                {
                    occupancyGroup.OccupiedLevel = 65280;
                }
                else
                {
                    occupancyGroup.OccupiedLevel = occupiedlevelValue;
                }
            }
            else
            {
                occupancyGroup.OccupiedLevel = occupiedlevelValue;
            }
        }

        /// <summary>
        /// Copies a group's settings into this area without changing the group. Sensor-only areas
        /// take the manual timeout; all other areas take the warning and after-hours timeouts.
        /// Every area then takes the levels, grace period and precondition.
        /// </summary>
        private void CopyOccupancyGroupSettings(OccupancyGroupModelView occupancyGroup)
        {
            if (AssociatedAreaModelView.AreaOccupancyControlType == Area.OccupancyControlType.SENSORONLY)
            {
                // If the group's SensorManualTimeout is not in SensorManualTimeoutCollection, SensorManualTimeout will be set to SensorManualTimeoutCollection[0]
                // instead of occupancyGroup.SensorManualTimeout
                if (occupancyGroup.SensorManualTimeoutCollection.Contains(Convert.ToInt32(occupancyGroup.SensorManualTimeout)))
                {
                    SetInternalTotalTimeout(occupancyGroup.SensorTimeout + occupancyGroup.SensorManualTimeout, Convert.ToInt32(occupancyGroup.SensorManualTimeout));
                    SensorManualTimeout = occupancyGroup.SensorManualTimeout;
                }
                else
                {
                    SetInternalTotalTimeout(occupancyGroup.SensorTimeout + occupancyGroup.SensorManualTimeoutCollection[0], occupancyGroup.SensorManualTimeoutCollection[0]);
                    SetInternalSensorManualTimeout(occupancyGroup.SensorManualTimeoutCollection[0]);
                }
            }
            else
            {
                // The total is warning timeout plus after-hours timeout, and the warning timeout
                // is also passed as the second argument.
                SetInternalTotalTimeout(occupancyGroup.WarningLevelTimeout + occupancyGroup.AfterHoursTimeout, occupancyGroup.WarningLevelTimeout);
                WarningLevelTimeout = occupancyGroup.WarningLevelTimeout;
            }

            // Levels here are formatted with the current culture, while the group-move path
            // formats them with the invariant culture.
            OccupiedLevelString = occupancyGroup.OccupiedLevel.ToString();
            UnoccupiedLevelString = occupancyGroup.UnoccupiedLevel.ToString();
            GracePeriod = occupancyGroup.GracePeriod;
            PreCondition = occupancyGroup.PreCondition;
        }

        /// <summary>
        /// Pushes saved values into a group, such as a freshly created default group, and mirrors
        /// the timeouts, levels, grace period and precondition on the area. Only the timeouts that
        /// belong to the area's control type are written, so a none-type area writes no timeouts.
        /// The programming type goes to the group only.
        /// </summary>
        private void UpdateOccupancyGroupSettings(OccupancyGroupModelView occupancyGroup, TempOccupancySettingsValues tempOccupancySettingsValues)
        {
            occupancyGroup.OccupancyProgrammingType = tempOccupancySettingsValues.TempOccupancyProgrammingType;

            if (AssociatedAreaModelView.AreaOccupancyControlType == Area.OccupancyControlType.SENSORONLY)
            {
                SetInternalTotalTimeout(tempOccupancySettingsValues.TempSensorTimeout + tempOccupancySettingsValues.TempSensorManualTimeout, Convert.ToInt32(tempOccupancySettingsValues.TempSensorManualTimeout));
                SensorManualTimeout = tempOccupancySettingsValues.TempSensorManualTimeout;
                occupancyGroup.SensorTimeout = tempOccupancySettingsValues.TempSensorTimeout;
                occupancyGroup.SensorManualTimeout = tempOccupancySettingsValues.TempSensorManualTimeout;
            }
            else if (AssociatedAreaModelView.AreaOccupancyControlType == Area.OccupancyControlType.OCCUPANCYSENSOR)
            {
                SetInternalTotalTimeout(tempOccupancySettingsValues.TempWarningLevelTimeoutInMinutes + tempOccupancySettingsValues.TempAfterHoursTimeout, tempOccupancySettingsValues.TempWarningLevelTimeoutInMinutes);
                WarningLevelTimeout = tempOccupancySettingsValues.TempWarningLevelTimeoutInMinutes;
                occupancyGroup.AfterHoursTimeout = tempOccupancySettingsValues.TempAfterHoursTimeout;
                occupancyGroup.WarningLevelTimeout = tempOccupancySettingsValues.TempWarningLevelTimeoutInMinutes;
            }

            // A saved level that this area's list does not offer but that is a group default is
            // replaced by 65280 on both the area and the group. Any other saved level is copied
            // unchanged.
            if (DoesLevelValueExistInDefaultOccupiedOrUnoccupiedCollection(tempOccupancySettingsValues.TempOccupiedLevel, OccupiedLevelCollection))
            {
                OccupiedLevelString = ((ushort)65280).ToString(I18NManager.InvariantCulture);
                occupancyGroup.OccupiedLevel = 65280;
            }
            else
            {
                OccupiedLevelString = tempOccupancySettingsValues.TempOccupiedLevel.ToString();
                occupancyGroup.OccupiedLevel = tempOccupancySettingsValues.TempOccupiedLevel;
            }

            if (DoesLevelValueExistInDefaultOccupiedOrUnoccupiedCollection(tempOccupancySettingsValues.TempUnoccupiedLevel, UnoccupiedLevelCollection))
            {
                UnoccupiedLevelString = ((ushort)65280).ToString(I18NManager.InvariantCulture);
                occupancyGroup.UnoccupiedLevel = 65280;
            }
            else
            {
                UnoccupiedLevelString = tempOccupancySettingsValues.TempUnoccupiedLevel.ToString();
                occupancyGroup.UnoccupiedLevel = tempOccupancySettingsValues.TempUnoccupiedLevel;
            }
            
            GracePeriod = tempOccupancySettingsValues.TempGracePeriod;
            occupancyGroup.GracePeriod = tempOccupancySettingsValues.TempGracePeriod;
            PreCondition = tempOccupancySettingsValues.TempPreCondition;
            occupancyGroup.PreCondition = tempOccupancySettingsValues.TempPreCondition;
        }

        /// <summary>
        /// True only when the level is absent from the given list and present in the group's
        /// default values. The number is formatted with the current culture, and the default check
        /// then parses it back.
        /// </summary>
        private static bool DoesLevelValueExistInDefaultOccupiedOrUnoccupiedCollection(int levelValue, IList<ParameterValueDisplayObject> parameterList)
        {
            var doesLevelValueExistInDefaultOccupiedOrUnoccupiedCollection = false;
            if (!IsContained(levelValue, parameterList) && IsValueContainedInDefaultValuesOfOccupancyGroup(levelValue.ToString(I18NManager.CurrentCulture)))
            {
                doesLevelValueExistInDefaultOccupiedOrUnoccupiedCollection = true;
            }
            return doesLevelValueExistInDefaultOccupiedOrUnoccupiedCollection;
        }

        /// <summary>
        /// Matches on DisplayValue only; an empty list gives false.
        /// </summary>
        private static bool IsContained(int levelValue, IList<ParameterValueDisplayObject> parameterList)
        {
            bool isContained = false;
            if (parameterList.FirstOrDefault(level => level.DisplayValue == levelValue) != null)
            {
                isContained = true;
            }
            return isContained;
        }

        /// <summary>
        /// Takes a string and parses it, so text that is not a whole number gives false rather than
        /// throwing. The default list is fetched from
        /// OccupancyGroup.GetListOfValuesForOccupiedUnoccupiedLevel on every call.
        /// </summary>
        private static bool IsValueContainedInDefaultValuesOfOccupancyGroup(string valueToBeSet)
        {
            var isContained = false;

            if (int.TryParse(valueToBeSet, out int valueToBeSetInteger))
            {
                if (OccupancyGroup.GetListOfValuesForOccupiedUnoccupiedLevel().Contains(valueToBeSetInteger))
                {
                    isContained = true;
                }
            }

            return isContained;
        }

        /// <summary>
        /// Case-insensitive, invariant-culture comparison with no trimming. The area must already
        /// belong to a group, because that group's Name is read directly.
        /// </summary>
        private bool CompareOccupancyGroupName(string newOccupancyGroupName)
        {
            return string.Compare(AssociatedAreaModelView.OccupancyGroupModelView.Name, newOccupancyGroupName, true, CultureInfo.InvariantCulture) == 0;
        }

        /// <summary>
        /// Saves the area's settings first and captures the current group before unassigning, so
        /// the old group can still be refreshed and repaired afterwards.
        /// </summary>
        private void RemoveAreaFromGroup(TempOccupancySettingsValues tempOccupancySettingsValues)
        {
            RetainOccupancySettingsInTempVariables(tempOccupancySettingsValues);
            var currentOccupancyGroup = AssociatedAreaModelView.OccupancyGroupModelView;
            OccupancyGroupModelView.UnassignAreaModelView(AssociatedAreaModelView);
			// The vacancy-only refresh runs only for named groups and only when this area has only
			// a vacancy sensor. The manual timeout collection is refreshed for every group.
			if (!currentOccupancyGroup.IsDefaultGroup && AreaHasOnlyVacancySensor)
			{
				currentOccupancyGroup.RefreshIsGroupContainsAreaHavingVacancySensorOnly();
			}
			currentOccupancyGroup.RefreshSensorManualTimeoutCollection();
            
            // When areas remain, the group's levels are checked against the level lists of those
            // areas. A level that no remaining area offers but that is a group default is reset to
            // 65280. A level that is neither offered nor a default is left as it is, and an
            // emptied group keeps its levels.
            if (currentOccupancyGroup.AssociatedArea.Count > 0)
            {
                var isOccupiedLevelInCollectionOfPresentSetting = false;
                var isUnoccupiedLevelInCollectionOfPresentSetting = false;

                IsOccupiedLevelContainsByOccupiedLevelCollection(ref isOccupiedLevelInCollectionOfPresentSetting, ref isUnoccupiedLevelInCollectionOfPresentSetting, currentOccupancyGroup);

                if (!isOccupiedLevelInCollectionOfPresentSetting)
                {
                    if (IsValueContainedInDefaultValuesOfOccupancyGroup(currentOccupancyGroup.OccupiedLevel.ToString(CultureInfo.InvariantCulture)))
                    {
                        currentOccupancyGroup.OccupiedLevel = 65280;
                    }
                }

                if (!isUnoccupiedLevelInCollectionOfPresentSetting)
                {
                    if (IsValueContainedInDefaultValuesOfOccupancyGroup(currentOccupancyGroup.UnoccupiedLevel.ToString(CultureInfo.InvariantCulture)))
                    {
                        currentOccupancyGroup.UnoccupiedLevel = 65280;
                    }
                }
            }
        }

        /// <summary>
        /// Scans each remaining area's occupied and unoccupied level lists for the group's current
        /// levels, setting each flag once its level is found and stopping early when both are
        /// found. The flags come in by ref and must start false for a full scan; a flag that is
        /// already true skips that search.
        /// </summary>
        private static void IsOccupiedLevelContainsByOccupiedLevelCollection(ref bool isOccupiedLevelFound, ref bool isUnoccupiedLevelFound, OccupancyGroupModelView occupancyGroup)
        {
            foreach (var associatedArea in occupancyGroup.AssociatedArea)
            {
                if (!isOccupiedLevelFound)
                {
                    foreach (var occupiedLevelValueDisplayObject in associatedArea.AreaOccupancySettings.OccupiedLevelCollection)
                    {
                        if (occupiedLevelValueDisplayObject.DisplayValue == occupancyGroup.OccupiedLevel)
                        {
                            isOccupiedLevelFound = true;
                            break;
                        }
                    }
                }

                if (!isUnoccupiedLevelFound)
                {
                    foreach (var unoccupiedLevelValueDisplayObject in associatedArea.AreaOccupancySettings.UnoccupiedLevelCollection)
                    {
                        if (unoccupiedLevelValueDisplayObject.DisplayValue == occupancyGroup.UnoccupiedLevel)
                        {
                            isUnoccupiedLevelFound = true;
                            break;
                        }
                    }
                }

                if (isOccupiedLevelFound && isUnoccupiedLevelFound)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Most values come from the current group, but the sensor timeout is derived from this
        /// area's own totals as TotalTimeout minus SensorManualTimeout; for example 20 - 5 gives
        /// 15. The control type is taken from the area.
        /// </summary>
        private void RetainOccupancySettingsInTempVariables(TempOccupancySettingsValues tempOccupancySettingsValues)
        {
            tempOccupancySettingsValues.TempOccupiedLevel = AssociatedAreaModelView.OccupancyGroupModelView.OccupiedLevel;
            tempOccupancySettingsValues.TempUnoccupiedLevel = AssociatedAreaModelView.OccupancyGroupModelView.UnoccupiedLevel;
            tempOccupancySettingsValues.TempSensorTimeout = Convert.ToInt32(TotalTimeout - SensorManualTimeout);
            tempOccupancySettingsValues.TempAfterHoursTimeout = AssociatedAreaModelView.OccupancyGroupModelView.AfterHoursTimeout;
            tempOccupancySettingsValues.TempWarningLevelTimeoutInMinutes = AssociatedAreaModelView.OccupancyGroupModelView.WarningLevelTimeout;
            tempOccupancySettingsValues.TempGracePeriod = AssociatedAreaModelView.OccupancyGroupModelView.GracePeriod;
            tempOccupancySettingsValues.TempPreCondition = AssociatedAreaModelView.OccupancyGroupModelView.PreCondition;
            tempOccupancySettingsValues.TempSensorManualTimeout = AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout;
            tempOccupancySettingsValues.TempOccupancyProgrammingType = AssociatedAreaModelView.OccupancyGroupModelView.OccupancyProgrammingType;
            tempOccupancySettingsValues.TempAreaOccupancyControlType = AssociatedAreaModelView.AreaOccupancyControlType;
        }

        /// <summary>
        /// Reuses a group whose trimmed name matches, ignoring case, or creates one with the given
        /// name. Either way the group is marked as not default.
        /// </summary>
        private OccupancyGroupModelView GetOccupancyGroup(string groupName)
        {
            var occupancyGroup = GetGroupFromSelectedSubSystemListIfExist(groupName) ?? CreateNewOccupancyGroup(groupName);
            occupancyGroup.IsDefaultGroup = false;
            return occupancyGroup;
        }

        private OccupancyGroupModelView CreateNewOccupancyGroup(string groupName)
        {
            return RootAreaParentModelView.AddNewOccupancyGroup(groupName);
        }

        /// <summary>
        /// Returns null when there is no root parent or no group matches. Names are trimmed on both
        /// sides before a case-insensitive invariant comparison, so "Lobby " matches "lobby".
        /// </summary>
        public OccupancyGroupModelView GetGroupFromSelectedSubSystemListIfExist(string groupName)
        {
            OccupancyGroupModelView occupancyGroup = null;
            if (RootAreaParentModelView != null)
            {
                foreach (OccupancyGroupModelView selectedOccupancyGroup in RootAreaParentModelView.OccupancyGroupModelViewCollection)
                {
                    if (string.Compare(selectedOccupancyGroup.Name.Trim(), groupName.Trim(), true, CultureInfo.InvariantCulture) == 0)
                    {
                        occupancyGroup = selectedOccupancyGroup;
                        break;
                    }
                }
            }
            return occupancyGroup;
        }

        /// <summary>
        /// Stores the typed text, not a parsed number, into OccupiedLevelString, and only after
        /// ValidateOccupiedLevel passes. The error message is labelled with the localized
        /// occupied-level name.
        /// </summary>
        private OccupancySettingsValidationResult SetOccupiedLevel(object valueToSet)
        {
            OccupancySettingsValidationResult result = new OccupancySettingsValidationResult();
            if (valueToSet != null)
            {
                try
                {
                    string occupiedLevel = valueToSet.ToString();
                    result = ValidateOccupiedLevel(occupiedLevel, LanguageManager.GetString(I18NStringKey.OccupiedLevelKey));

                    if (!result.IsError)
                    {
                        OccupiedLevelString = occupiedLevel;
                    }
                }
                catch (PreValidationException pe)
                {
                    result.IsError = true;
                    result.ErrorString = pe.Message;
                }
            }
            return result;
        }

        /// <summary>
        /// The warning level goes through the same validation against OccupiedLevelCollection,
        /// labelled with the localized warning name.
        /// </summary>
        private OccupancySettingsValidationResult SetWarningLevel(object valueToSet)
        {
            OccupancySettingsValidationResult result = new OccupancySettingsValidationResult();

            if (valueToSet != null)
            {
                try
                {
                    string warningLevel = valueToSet.ToString();
                    result = ValidateOccupiedLevel(warningLevel, BelridorI18NReader.GetReader().GetInstance().GetString (I18NStringKey.Warning));
                    
                    if (!result.IsError)
                    {
                        WarningLevelString = warningLevel;
                    }
                }
                catch (PreValidationException pe)
                {
                    result.IsError = true;
                    result.ErrorString = pe.Message;
                }
            }
            return result;
        }

        /// <summary>
        /// Text equal to a display string in OccupiedLevelCollection passes at once. Otherwise a
        /// trailing current-culture percent symbol is removed and the rest is parsed as an integer,
        /// which is accepted if the list has that DisplayValue or it lies from 0 to 100. For
        /// example, "75%" becomes 75 and passes, "150" fails with a range message, and "abc" fails.
        /// </summary>
        private OccupancySettingsValidationResult ValidateOccupiedLevel(string occupiedLevel, string propertyName)
        {
            OccupancySettingsValidationResult result = new OccupancySettingsValidationResult();
            try
            {

                if (OccupiedLevelCollection.FirstOrDefault(level => level.DisplayString == occupiedLevel) == null)
                {
                    int occupiedLevelVaue;
                    // The end check trims the text, but the text passed on keeps its spaces, and
                    // int.TryParse allows leading and trailing white space by default.
                    if (occupiedLevel.Trim().EndsWith(I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
                    {
                        occupiedLevel = I18NUtilities.RemovePercentSymbol(occupiedLevel);
                    }

                    if (int.TryParse(occupiedLevel, out occupiedLevelVaue))
                    {
                        if (OccupiedLevelCollection.FirstOrDefault(level => level.DisplayValue == occupiedLevelVaue) == null &&
                            (occupiedLevelVaue < 0 ||
                            occupiedLevelVaue > 100))
                        {
                            result.IsError = true;
                            result.ErrorString = BelridorI18NReader.GetReader().GetInstance().GetString
                                                    (I18NStringKey.ValueNotInValidRange_INTInt32Int32, propertyName, 
                                                    0, 
                                                    100);
                        }
                    }
                    else
                    {
                        // Unparsable text sets IsError but leaves ErrorString unset.
                        result.IsError = true;
                    }
                }
            }
            catch (PreValidationException pe)
            {
                result.IsError = true;
                result.ErrorString = pe.Message;
            }
            return result;
        }
    }
}
