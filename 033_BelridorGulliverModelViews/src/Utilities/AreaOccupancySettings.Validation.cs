/*
 * Validates typed-in occupancy values and applies them to an area, returning an
 * OccupancySettingsValidationResult instead of throwing. Each Set method turns the value into a
 * string and runs its Validate counterpart against the leaf areas under the associated area, or
 * against the area itself when it is a leaf. It assigns the property only when no error was found,
 * and any PreValidationException raised along that path becomes an error result carrying its
 * message. Setting a control type spreads through the area tree and the occupancy groups, resets
 * timeouts when areas move to partial building control, and then recalculates the derived types of
 * parent areas. TempOccupancySettingsValues is a plain holder for pending values, and
 * OccupancySettingsValidationResult carries each outcome back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System.Globalization;
using Belridor.Gulliver.DomainObjects;
using static Belridor.Gulliver.DomainObjects.Area;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    #region Occupancy
    /// <summary>
    /// Holds AreaOccupancySettings for the associated AreaModelView.
    /// </summary>
    public partial class AreaOccupancySettings : NotifiableDependencyObjectBase
    {
        #region Properties

        #region Tmp vars to hold "new" values (to be committed/cancelled)

        /// <summary>
        /// Sets the unoccupied level.
        /// </summary>
        /// <param name="valueToSet">The unoccupied level string.</param>
        /// <returns>OccupancySettingsValidationResult</returns>
        private OccupancySettingsValidationResult SetUnoccupiedLevel(object valueToSet)
        {
            // The result starts as no error, so a null value returns success and leaves the stored
            // level untouched.
            OccupancySettingsValidationResult validationResult = new OccupancySettingsValidationResult();

            if (valueToSet != null)
            {
                try
                {
                    // The value can be any object; only its ToString text is validated and stored.
                    string unoccupiedLevel = valueToSet.ToString();

                    // The validator may strip a percent sign, but it only changes its own copy of
                    // the string, so UnoccupiedLevelString receives the text as typed, for example
                    // "35 %" rather than "35".
                    validationResult = ValidateUnoccupiedLevel(unoccupiedLevel);
                    if (!validationResult.IsError)
                    {
                        // The stored string changes only when validation reported no error; on
                        // error the previous level stays.
                        UnoccupiedLevelString = unoccupiedLevel;
                    }
                }
                catch (PreValidationException e)
                {
                    // The exception message becomes the error text, so the caller shows it just
                    // like a validation message.
                    validationResult.IsError = true;
                    validationResult.ErrorString = e.Message;
                }
            }

            return validationResult;
        }

        /// <summary>
        /// Validates the unoccupied level.
        /// </summary>
        /// <param name="unoccupiedLevel">The unoccupied level.</param>
        /// <returns>OccupancySettingsValidationResult</returns>
        private OccupancySettingsValidationResult ValidateUnoccupiedLevel(string unoccupiedLevel)
        {
            // Fresh no-error result; each branch below sets IsError only on failure.
            OccupancySettingsValidationResult validationResult = new OccupancySettingsValidationResult();

            try
            {
                // Text that exactly matches the DisplayString of an entry in
                // UnoccupiedLevelCollection is accepted without any parsing, which lets the listed
                // preset names through.
                if (UnoccupiedLevelCollection.FirstOrDefault(level => level.DisplayString == unoccupiedLevel) == null)
                {
                    int unoccupiedLevelVaue;
                    // The percent symbol comes from the current culture's number format, and Trim
                    // makes trailing whitespace irrelevant for this test only; the removal itself
                    // is done by I18NUtilities.
                    if (unoccupiedLevel.Trim().EndsWith(I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
                    {
                        unoccupiedLevel = I18NUtilities.RemovePercentSymbol(unoccupiedLevel);
                    }

                    // Example: "40%" becomes "40", parses to 40 and passes; "150" parses, but
                    // fails unless some collection entry has DisplayValue 150.
                    if (int.TryParse(unoccupiedLevel, out unoccupiedLevelVaue))
                    {
                        // A parsed number is rejected only when it lies outside 0..100 and also
                        // matches no DisplayValue in the collection, so listed values outside that
                        // range are still allowed.
                        if (UnoccupiedLevelCollection.FirstOrDefault(level => level.DisplayValue == unoccupiedLevelVaue) == null &&
                        (unoccupiedLevelVaue < 0 || unoccupiedLevelVaue > 100))
                        {
                            validationResult.IsError = true;
                            string unoccupiedLevelText = LanguageManager.GetString(I18NStringKey.UnoccupiedLevelText);
                            // The message names the field by its localized label and states the
                            // bounds 0 and 100.
                            validationResult.ErrorString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ValidationOutOfRangeMessage1, unoccupiedLevelText, 0, 100);
                        }
                    }
                    else
                    {
                        // Text that is neither a listed display string nor an integer is an error
                        // with an empty ErrorString.
                        validationResult.IsError = true;
                    }
                }
            }
            catch (PreValidationException e)
            {
                // A PreValidationException raised during the lookups is reported through the
                // result, not rethrown.
                validationResult.IsError = true;
                validationResult.ErrorString = e.Message;
            }

            return validationResult;
        }

        /// <summary>
        /// Sets the type of the occupancy.
        /// </summary>
        /// <param name="occupancyType">occupancyType</param>
        /// <returns></returns>
        private OccupancySettingsValidationResult SetOccupancyType(object occupancyType)
        {
            // A non-null value selects one type; the null branch below instead spreads the mixed
            // values already held by this object.
            if (occupancyType != null)
            {
                //DD-2970 occupancy programming & irrigation control are not owner properties, so handled seperately
                if (Enum.IsDefined(typeof(OccupancyProgrammingType), occupancyType.ToString()))
                {
                    // The value's name is tested against OccupancyProgrammingType before the
                    // control type enum, so a name defined in both is taken as a programming type.
                    // This branch only stores the value and touches no other area.
                    AreaOccupancyProgrammingType = (OccupancyProgrammingType)occupancyType;
                }
                else if (Enum.IsDefined(typeof(Area.OccupancyControlType), occupancyType.ToString()))
                {
                    // Once a control type is recognised, the path depends on the area's occupancy
                    // group. With no group or the default group, a leaf is updated alone, while a
                    // parent pushes the type down to all its leaves. With any other group, every
                    // member of that group not already on whole building control is switched.
                    Area.OccupancyControlType occupancyControlType = (Area.OccupancyControlType)occupancyType;
                    //Case 1: If selected AreaModelView's OccupancyGroup (OccupancyGroup is not directly bound to AreaModelView) is Null or "Default Control Group"
                    if (AssociatedAreaModelView.OccupancyGroupModelView == null || AssociatedAreaModelView.OccupancyGroupModelView.IsDefaultGroup)
                    {
                        //SubCase 1a : Selected AreaModelView is a leaf
                        if (AssociatedAreaModelView.IsLeaf)
                        {
                            // A lone leaf gets the type, the partial-control timeout reset if
                            // needed, and a recalculation starting from its parent.
                            UpdateOccupancyTypeForDefaultGroup(occupancyControlType, AssociatedAreaModelView);
                        }
                        //SubCase 1b : Selected AreaModelView is not a leaf
                        else
                        {
                            // Every leaf below is updated through its own group first, and the
                            // parent takes the type last. Only after that is the tree under this
                            // area recalculated, so the derived after-hours and programming types
                            // see the final leaf values.
                            UpdateAreaOccupancyControlTypeForNonLeafAreas(occupancyControlType);
                            //DD-3418 After Hour Control type will be affected if at least one after hour control type is from different group
                            RecalculateAfterHourControlTypeAndOccupancyProgrammingTypeOnTree(AssociatedAreaModelView);
                        }
                    }
                    //Case 2: If selected AreaModelView's OccupancyGroup (OccupancyGroup is not directly bound to AreaModelView) is Predefined or "User Defined Group"
                    else
                    {
                        //DD-3418
                        UpdateOccupancyTypeForUserDefinedGroup(occupancyControlType, AssociatedAreaModelView.OccupancyGroupModelView);
                    }
                }
            }
            else//occupancyType as null will be set for multiple selection.so leaf area will be get MixedOccupancyProgrammingType and AfterHour control type will be set respectively.
            {
                // The leaf list is collected once and reused by both passes below, so leaves whose
                // type changes during the first pass are still visited by the second.
                List<AreaModelView> allLeafAreas = AssociatedAreaModelView.GetAllLeafAreas(false);

                // The programming type pass runs only when MixedOccupancyProgrammingType holds a
                // value; a null mixed value leaves every leaf's programming type as it is.
                OccupancyProgrammingType? newOccupancyProgType = MixedOccupancyProgrammingType;

                if (newOccupancyProgType != null)
                {
                    // The value is read once into a local, so every leaf in the loop receives the
                    // same programming type.
                    var tempNewOccupancyProgType = MixedOccupancyProgrammingType;
                    foreach (AreaModelView areaModelView in allLeafAreas)
                    {
                        //If the leaf area tos set OccupancyProgrammingType is whole building control type then only we need to modify the ocuupancyprogrammingtype.
                        //ie leaf area with type partial buildingcontrol area already have resp occupancyprogrammingtype so no need to change it.
                        if (areaModelView.AreaOccupancyControlType == Area.OccupancyControlType.WholeBuildingControl)
                        {
                           // Only leaves on whole building control receive the mixed programming
                           // type; partial building leaves keep their own.
                           areaModelView.AreaOccupancySettings.AreaOccupancyProgrammingType = tempNewOccupancyProgType; 
                        }

                    }
                }
                //The below code will be used for mix-select after hours control type
                if (MixedAfterHourControlType != null)
                {
                    // The mixed control type is read once before the loop, so every area gets the
                    // same value even though recalculation calls run between iterations.
                    var tempNewControlType = MixedAfterHourControlType;

                    foreach (AreaModelView areaModelView in allLeafAreas)
                    {
                        // Only leaves not on whole building control act as entry points. Each
                        // pulls in every member of its occupancy group that is also not on whole
                        // building control, so a member shared by several selected leaves is
                        // visited once per such leaf.
                        if (areaModelView.AreaOccupancyControlType != Area.OccupancyControlType.WholeBuildingControl)
                        {
                            foreach (AreaModelView leafArea in areaModelView.OccupancyGroupModelView.AssociatedArea)
                            {
                                if (leafArea.AreaOccupancyControlType != Area.OccupancyControlType.WholeBuildingControl)
                                {
                                    // The previous type is kept so the timeout reset below happens
                                    // only on a change into partial building control.
                                    Area.OccupancyControlType? prev = leafArea.AreaOccupancySettings.AreaOccupancyControlType;
                                    // The control type and the after-hours type are both set to
                                    // the same value, and the after-hours flag is refreshed only
                                    // after both writes.
                                    leafArea.AreaOccupancySettings.AreaOccupancyControlType = tempNewControlType;
                                    leafArea.AreaOccupancySettings.AfterHourControlType = tempNewControlType;
                                    leafArea.AreaOccupancySettings.UpdateAreaHasAfterHourEnabled();
                                    // Re-applying partial building control to an area already on
                                    // it keeps that area's own total and warning timeouts. Only a
                                    // transition resets them to DefaultTotalTimeoutForAfterHours
                                    // and Domain.DefaultWarningLevelTimeout.
                                    if (tempNewControlType == Area.OccupancyControlType.PartialBuildingControl &&
                                        prev != Area.OccupancyControlType.PartialBuildingControl)
                                    {
                                        leafArea.AreaOccupancySettings.SetInternalTotalTimeout(DefaultTotalTimeoutForAfterHours, Domain.DefaultWarningLevelTimeout);
                                        leafArea.AreaOccupancySettings.WarningLevelTimeout = Domain.DefaultWarningLevelTimeout;
                                        // An unoccupied level equal to OffLevelValue becomes 0,
                                        // but only when HasQSGAndAfterHours reports true for that
                                        // area.
                                        if (leafArea.AreaOccupancySettings.UnoccupiedLevel == OffLevelValue && leafArea.AreaOccupancySettings.HasQSGAndAfterHours())
                                        {
                                            leafArea.AreaOccupancySettings.UnoccupiedLevel = 0;
                                        }
                                    }
                                    // The recalculation starts at the changed area's parent and
                                    // runs once for every group member that changed.
                                    RecalculateAfterHourControlTypeAndOccupancyProgrammingTypeOnTree(leafArea.ParentAreaModelView);
                                }
                            }
                        }
                    }
                }
            }
            // The control type path never reports an error; every call that gets this far returns
            // a fresh no-error result.
            return new OccupancySettingsValidationResult();
        }

        //BMS-7716 Support of same control type across OccupancyGroup

        /// <summary>
        /// Updates the type of the occupancy for default group.
        /// </summary>
        /// <param name="occupancyControlType">Type of the occupancy control.</param>
        /// <param name="areaModelView">The area model view.</param>
        private static void UpdateOccupancyTypeForDefaultGroup(Area.OccupancyControlType occupancyControlType, AreaModelView areaModelView)
        {
            // The type goes to the area and to every leaf below it before any timeout is adjusted.
            UpdateAreaOccupancyControlType(occupancyControlType, areaModelView.AreaOccupancySettings);
            //DD-2184 Change WarningLevelTimeout when control type changed to after hours
            if (occupancyControlType == Area.OccupancyControlType.PartialBuildingControl)
            {
                //DD-3390 While changing control as after hour load/keypad's SensorManualTimeout etc will changes based on the Control Type.
                areaModelView.AreaOccupancySettings.SetInternalTotalTimeout(DefaultTotalTimeoutForAfterHours, Domain.DefaultWarningLevelTimeout);
                // Choosing partial building control resets the total timeout and the warning
                // timeout here even if the area was already partial, unlike the multiple-selection
                // path, which resets only on a change.
                areaModelView.AreaOccupancySettings.WarningLevelTimeout = Domain.DefaultWarningLevelTimeout;
                // CE-1339: Set unoccupiedLevel to 0 when control type changed to after hour and the preset is in off state
                if (areaModelView.AreaOccupancySettings.UnoccupiedLevel == OffLevelValue && areaModelView.AreaOccupancySettings.HasQSGAndAfterHours())
                {
                    // Same off-level rule as elsewhere: OffLevelValue becomes 0 only when
                    // HasQSGAndAfterHours is true.
                    areaModelView.AreaOccupancySettings.UnoccupiedLevel = 0;
                }
            }
            // The parent's tree is recalculated only after all of the area's own settings have
            // changed.
            RecalculateAfterHourControlTypeAndOccupancyProgrammingTypeOnTree(areaModelView.ParentAreaModelView);
        }

        /// <summary>
        /// Updates the type of the occupancy.
        /// </summary>
        /// <param name="occupancyControlType">Type of the occupancy control.</param>
        private static void UpdateOccupancyTypeForUserDefinedGroup(Area.OccupancyControlType occupancyControlType, OccupancyGroupModelView occupancyGroupModelView)
        {
            // Each group member is handled on its own, with its own timeout reset and its own
            // recalculation from its parent.
            foreach (AreaModelView area in occupancyGroupModelView.AssociatedArea)
            {
                // Members already on whole building control are skipped, so choosing partial
                // control never reaches them, while choosing whole building control reaches every
                // other member.
                if (area.AreaOccupancySettings.AreaOccupancyControlType != Area.OccupancyControlType.WholeBuildingControl)
                {
                    // The type goes to the member and to any leaves below it.
                    UpdateAreaOccupancyControlType(occupancyControlType, area.AreaOccupancySettings);
                    //DD-2184 Change WarningLevelTimeout when control type changed to after hours
                    if (occupancyControlType == Area.OccupancyControlType.PartialBuildingControl)
                    {
                        //DD-3390 While changing control as after hour load/keypad's SensorManualTimeout etc will changes based on the Control Type.
                        area.AreaOccupancySettings.SetInternalTotalTimeout(DefaultTotalTimeoutForAfterHours, Domain.DefaultWarningLevelTimeout);
                        // The total and warning timeouts are reset on every partial selection, not
                        // only on a transition.
                        area.AreaOccupancySettings.WarningLevelTimeout = Domain.DefaultWarningLevelTimeout;
                        // CE-1339: Set unoccupiedLevel to 0 when control type changed to after hour and the preset is in off state
                        if (area.AreaOccupancySettings.HasQSGAndAfterHours())
                        {
                            // The nested checks give the same rule as the default-group path: an
                            // off level becomes 0 only when HasQSGAndAfterHours is true.
                            if (area.AreaOccupancySettings.UnoccupiedLevel == OffLevelValue)
                            {
                                area.AreaOccupancySettings.UnoccupiedLevel = 0;
                            }
                        }
                    }
                    // Recalculation runs inside the skip test, so skipped whole-building members
                    // trigger no recalculation.
                    RecalculateAfterHourControlTypeAndOccupancyProgrammingTypeOnTree(area.ParentAreaModelView);
                }
            }
        }

        /// <summary>
        /// Updates the type of the area occupancy control.
        /// </summary>
        /// <param name="occupancyControlType">Type of the occupancy control.</param>
        private void UpdateAreaOccupancyControlTypeForNonLeafAreas(Area.OccupancyControlType occupancyControlType)
        {
            // Each leaf under this area is dispatched by its own group. Default-group leaves are
            // updated alone, while other leaves update their whole group, which repeats once for
            // every selected leaf in that same group.
            foreach (AreaModelView area in AssociatedAreaModelView.GetAllLeafAreas(false))
            {
                if (area.OccupancyGroupModelView.IsDefaultGroup)
                {
                    UpdateOccupancyTypeForDefaultGroup(occupancyControlType, area);
                }
                else
                {
                    UpdateOccupancyTypeForUserDefinedGroup(occupancyControlType, area.OccupancyGroupModelView);
                }
            }
            // The parent itself gets only the type fields; its timeouts and unoccupied level are
            // not reset here.
            ChangeAreaOccupancyControlType(occupancyControlType, AssociatedAreaModelView);
        }

        /// <summary>
        /// Updates the type of the area occupancy control.
        /// </summary>
        /// <param name="occupancyControlType">Type of the occupancy control.</param>
        /// <param name="areaOccupancySettings">The area occupancy settings.</param>
        private static void UpdateAreaOccupancyControlType(Area.OccupancyControlType occupancyControlType, AreaOccupancySettings areaOccupancySettings)
        {
            // The type goes to the given area first and then to every leaf returned for it.
            ChangeAreaOccupancyControlType(occupancyControlType, areaOccupancySettings.AssociatedAreaModelView);
            foreach (AreaModelView area in areaOccupancySettings.AssociatedAreaModelView.GetAllLeafAreas(false))
            {
                ChangeAreaOccupancyControlType(occupancyControlType, area);
            }
        }

        /// <summary>
        /// Updates the type of the area occupancy control.
        /// </summary>
        /// <param name="occupancyControlType">Type of the occupancy control.</param>
        /// <param name="area">The area.</param>
        private static void ChangeAreaOccupancyControlType(Area.OccupancyControlType occupancyControlType, AreaModelView area)
        {
            // All three type fields take the same value. UpdateAreaHasAfterHourEnabled is called
            // only after these writes.
            area.AreaOccupancySettings.AfterHourControlType = occupancyControlType;
            area.AreaOccupancySettings.MixedAfterHourControlType = occupancyControlType;
            area.AreaOccupancySettings.AreaOccupancyControlType = occupancyControlType;
            //DX-1322
            area.AreaOccupancySettings.UpdateAreaHasAfterHourEnabled();
        }

        /// <summary>
        /// Sets the sensor manual timeout.
        /// </summary>
        /// <param name="valueToSet">The sensor manual timeout string.</param>
        /// <returns>OccupancySettingsValidationResult</returns>
        private OccupancySettingsValidationResult SetSensorManualTimeout(object valueToSet)
        {
            // The try covers the assignment too, so a PreValidationException from the
            // SensorManualTimeout setter also comes back as an error result.
            OccupancySettingsValidationResult validationResult = new OccupancySettingsValidationResult();
            try
            {
                if (valueToSet != null)
                {
                    string sensorManualTimeout = valueToSet.ToString();

                    validationResult = ValidateSensorManualTimeout(sensorManualTimeout);
                    if (!validationResult.IsError)
                    {
                        // Validation already proved the string parses as an int, so this
                        // conversion does not fail on format.
                        SensorManualTimeout = Convert.ToInt32(sensorManualTimeout);
                    }
                }
            }
            catch (PreValidationException e)
            {
                validationResult.IsError = true;
                validationResult.ErrorString = e.Message;
            }
            return validationResult;
        }

        /// <summary>
        /// Validates the sensor manual timeout.
        /// </summary>
        /// <param name="sensorManualTimeout">The sensor manual timeout.</param>
        /// <returns>OccupancySettingsValidationResult</returns>
        private OccupancySettingsValidationResult ValidateSensorManualTimeout(string sensorManualTimeout)
        {
            // validation and errorMessage track the loop below: any area that passes accepts the
            // value, otherwise the last message found is reported.
            OccupancySettingsValidationResult validationResult = new OccupancySettingsValidationResult();
            int manualTimeout;
            bool validation = false;
            string errorMessage = null;
            try
            {
                // A non-integer goes to the else branch, which flags an error with no message.
                if (int.TryParse(sensorManualTimeout, out manualTimeout))
                {
                    // The candidate list is the leaves below, plus the area itself when it is a
                    // leaf, so a single leaf is checked against its own total timeout.
                    List<AreaModelView> areaModelViews = AssociatedAreaModelView.GetAllLeafAreas(false);
                    if (AssociatedAreaModelView.IsLeaf)
                    {
                        areaModelViews.Add(AssociatedAreaModelView);
                    }

                    foreach (AreaModelView areaModelView in areaModelViews)
                    {
                        // Only whole-building areas constrain the sensor manual timeout; if none
                        // is present, any integer is accepted.
                        if (areaModelView.AreaOccupancyControlType == Area.OccupancyControlType.WholeBuildingControl)
                        {
                            // Example: with a total of 20, a manual timeout of 25 gives the
                            // message that it must be lower than the total, worded for a leaf or
                            // for a parent area.
                            if (manualTimeout > areaModelView.AreaOccupancySettings.TotalTimeout)
                            {
                                string sensorManualTimeoutText = LanguageManager.GetString(I18NStringKey.SensorManualTimeout);
                                string totalTimeoutText = LanguageManager.GetString(I18NStringKey.TotalTimeoutText);
                                //DE69536: Whenever total timeout, sensor manual timeout or warning level timeout is resetting because of value changes in other attributes, these timeouts were not resetting correctly. So throwing an error message in those cases.
                                if (AssociatedAreaModelView.IsLeaf)
                                {
                                    errorMessage = LanguageManager.GetString(I18NStringKey.TimeoutMustBeLesserText, sensorManualTimeoutText, totalTimeoutText);
                                }
                                else
                                {
                                    errorMessage = LanguageManager.GetString(I18NStringKey.AreaTimeoutMustBeLesserText, sensorManualTimeoutText, totalTimeoutText);
                                }
                            }
                            else if (((areaModelView.AreaOccupancySettings.TotalTimeout.Value - manualTimeout) < 0)
                                || ((areaModelView.AreaOccupancySettings.TotalTimeout.Value - manualTimeout) > 300))
                            {
                                // Total minus manual must lie in 0..300. For example, total 400
                                // with manual 60 gives 340, which is out of range.
                                string sensorManualTimeoutText = LanguageManager.GetString(I18NStringKey.SensorManualTimeout);
                                string totalTimeoutText = LanguageManager.GetString(I18NStringKey.TotalTimeoutText);
                                if (AssociatedAreaModelView.IsLeaf)
                                {
                                    errorMessage = LanguageManager.GetString(I18NStringKey.ValidationOutOfRangeMessage, sensorManualTimeoutText, totalTimeoutText, 0, 300);
                                }
                                else
                                {
                                    errorMessage = LanguageManager.GetString(I18NStringKey.ValidationOutOfRangeMessageForArea, sensorManualTimeoutText, totalTimeoutText, 0, 300);
                                }
                            }
                            else
                            {
                                // The first whole-building area that passes ends the loop. The
                                // value is then accepted even if an earlier area produced a
                                // message.
                                validation = true;
                                break;
                            }
                        }
                    }
                    // An error is reported only when no area passed and some message was built.
                    if (!validation && !string.IsNullOrEmpty(errorMessage))
                    {
                        validationResult.IsError = true;
                        validationResult.ErrorString = errorMessage;
                    }
                }
                else
                {
                    // Parse failure: an error with an empty ErrorString.
                    validationResult.IsError = true;
                }
            }
            catch (PreValidationException e)
            {
                // A PreValidationException raised while building messages becomes the error text.
                validationResult.IsError = true;
                validationResult.ErrorString = e.Message;
            }

            return validationResult;
        }

        /// <summary>
        /// Sets the warning level timeout in minutes.
        /// </summary>
        /// <param name="valueToSet">The warning level timeout in minutes string.</param>
        /// <returns>OccupancySettingsValidationResult</returns>
        private OccupancySettingsValidationResult SetWarningLevelTimeoutInMinutes(object valueToSet)
        {
            // The same pattern as the sensor setter: validate first, assign only on success, and
            // turn setter exceptions into results.
            OccupancySettingsValidationResult validationResult = new OccupancySettingsValidationResult();
            try
            {
                if (valueToSet != null)
                {
                    string warningLevelTimeout = valueToSet.ToString();

                    validationResult = ValidateWarningLevelTimeoutInMinutes(warningLevelTimeout);
                    if (!validationResult.IsError)
                    {
                        // The string is known to parse here, because validation succeeded.
                        WarningLevelTimeout = Convert.ToInt32(warningLevelTimeout);
                    }
                }
            }
            catch (PreValidationException e)
            {
                validationResult.IsError = true;
                validationResult.ErrorString = e.Message;
            }
            return validationResult;
        }

        /// <summary>
        /// Validates the warning level timeout in minutes.
        /// </summary>
        /// <param name="warningLevelTimeoutInMinutes">The warning level timeout in minutes.</param>
        /// <returns>OccupancySettingsValidationResult</returns>
        private OccupancySettingsValidationResult ValidateWarningLevelTimeoutInMinutes(string warningLevelTimeoutInMinutes)
        {
            // validation and errorMessage work as in the sensor check: one passing area accepts
            // the value.
            OccupancySettingsValidationResult validationResult = new OccupancySettingsValidationResult();
            int warningLevelTimeout;
            bool validation = false;
            string errorMessage = null;
            try
            {
                // The value must parse and lie between Domain.MinWarningLevelTimeout and
                // DefaultTotalTimeoutForOccupancy inclusive before any area is examined.
                if (int.TryParse(warningLevelTimeoutInMinutes, out warningLevelTimeout) && warningLevelTimeout >= Domain.MinWarningLevelTimeout && warningLevelTimeout <= DefaultTotalTimeoutForOccupancy)
                {
                    // Same candidate list as the other checks: the leaves below, plus the area
                    // itself when it is a leaf.
                    List<AreaModelView> areaModelViews = AssociatedAreaModelView.GetAllLeafAreas(false);
                    if (AssociatedAreaModelView.IsLeaf)
                    {
                        areaModelViews.Add(AssociatedAreaModelView);
                    }

                    foreach (AreaModelView areaModelView in areaModelViews)
                    {
                        // Only partial building areas constrain the warning timeout;
                        // whole-building areas are ignored here.
                        if (areaModelView.AreaOccupancyControlType == Area.OccupancyControlType.PartialBuildingControl)
                        {
                            // The warning must be strictly below the total. For example, total 15
                            // with warning 15 is rejected.
                            if (warningLevelTimeout >= areaModelView.AreaOccupancySettings.TotalTimeout)
                            {
                                string warningLevelTimeoutText = LanguageManager.GetString(I18NStringKey.SensorManualTimeout);
                                string totalTimeoutText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WarningLevelTimeout);
                                //DE69536: Whenever total timeout, sensor manual timeout or warning level timeout is resetting because of value changes in other attributes, these timeouts were not resetting correctly. So throwing an error message in those cases.
                                if (AssociatedAreaModelView.IsLeaf)
                                {
                                    errorMessage = LanguageManager.GetString(I18NStringKey.TimeoutMustBeLesserText1, totalTimeoutText, warningLevelTimeoutText);
                                }
                                else
                                {
                                    errorMessage = LanguageManager.GetString(I18NStringKey.AreaTimeoutMustBeLesserText1, totalTimeoutText, warningLevelTimeoutText);
                                }
                            }
                            else if (((areaModelView.AreaOccupancySettings.TotalTimeout.Value - warningLevelTimeout) < 1)
                                || ((areaModelView.AreaOccupancySettings.TotalTimeout.Value - warningLevelTimeout) > 255))
                            {
                                // Total minus warning must lie in 1..255. For example, total 300
                                // with warning 20 gives 280, which is rejected.
                                string warningLevelTimeoutText = LanguageManager.GetString(I18NStringKey.SensorManualTimeout);
                                string totalTimeoutText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WarningLevelTimeout);
                                validationResult.IsError = true;
                                if (AssociatedAreaModelView.IsLeaf)
                                {
                                    errorMessage = LanguageManager.GetString(I18NStringKey.ValidationOutOfRangeMessage, warningLevelTimeoutText, totalTimeoutText, 1, 255);
                                }
                                else
                                {
                                    errorMessage = LanguageManager.GetString(I18NStringKey.ValidationOutOfRangeMessageForArea, warningLevelTimeoutText, totalTimeoutText, 1, 255);
                                }
                            }
                            else
                            {
                                // The first partial area that passes ends the loop and accepts the
                                // value.
                                validationResult.IsError = false;
                                validation = true;
                                break;
                            }
                        }
                    }
                    // The message is attached only when no area passed.
                    if (!validation && !string.IsNullOrEmpty(errorMessage))
                    {
                        validationResult.IsError = true;
                        validationResult.ErrorString = errorMessage;
                    }
                }
                else
                {
                    validationResult.IsError = true;
                    // The bounds are formatted with the invariant culture, and the field is named
                    // by a literal rather than a localized label.
                    validationResult.ErrorString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ValidationOutOfRangeMessage1, "WarningLevelTimeout", Domain.MinWarningLevelTimeout.ToString(CultureInfo.InvariantCulture), DefaultTotalTimeoutForOccupancy.ToString(CultureInfo.InvariantCulture));
                }
            }
            catch (PreValidationException e)
            {
                // A PreValidationException becomes the error text.
                validationResult.IsError = true;
                validationResult.ErrorString = e.Message;
            }

            return validationResult;
        }

        /// <summary>
        /// Sets the total timeout.
        /// </summary>
        /// <param name="valueToSet">The total timeout string.</param>
        /// <returns>OccupancySettingsValidationResult</returns>
        private OccupancySettingsValidationResult SetTotalTimeout(object valueToSet)
        {
            // Validate, assign, then copy the total to matching members of a shared group; all of
            // it sits inside the try.
            OccupancySettingsValidationResult validationResult = new OccupancySettingsValidationResult();
            try
            {
                if (valueToSet != null)
                {
                    string totalTimeout = valueToSet.ToString();

                    validationResult = ValidateTotalTimeout(totalTimeout);
                    if (!validationResult.IsError)
                    {
                        // Assigning through the property updates the backing field totalTimeout,
                        // which the loop below reads.
                        TotalTimeout = Convert.ToInt32(totalTimeout);
                        //VSTS 31900 Fix - Need to update the OccupanyGroup's AreaModelViews too for consistency in the UI as we are no longer providing the common OccupancyGroup support across OccupancyGroups
                        if (AssociatedAreaModelView.OccupancyGroupModelView != null && !AssociatedAreaModelView.OccupancyGroupModelView.IsDefaultGroup)
                        {
                            // The copy happens only for a real, non-default group; a default or
                            // missing group leaves the other areas alone.
                            foreach (AreaModelView areaModelView in AssociatedAreaModelView.OccupancyGroupModelView.AssociatedArea)
                            {
                                // Only members with the same control type as this area take the
                                // new total; the others keep their own.
                                if (areaModelView.AreaOccupancySettings.AreaOccupancyControlType == AreaOccupancyControlType)
                                {
                                    //This has to be done because Sensor Manual Timeout and Warning Level timeout are not same for leaf areas in an occupancy group.
                                    if (AreaOccupancyControlType == Area.OccupancyControlType.WholeBuildingControl)
                                    {
                                        // For whole building control, the second argument is this
                                        // area's sensor manual timeout; for partial control, it is
                                        // the warning timeout.
                                        areaModelView.AreaOccupancySettings.SetInternalTotalTimeout(this.totalTimeout, Convert.ToInt32(SensorManualTimeout));
                                    }
                                    else
                                    {
                                        areaModelView.AreaOccupancySettings.SetInternalTotalTimeout(this.totalTimeout, Convert.ToInt32(WarningLevelTimeout));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (PreValidationException e)
            {
                // A PreValidationException from the assignment or the group copy is reported here,
                // after any members already updated.
                validationResult.IsError = true;
                validationResult.ErrorString = e.Message;
            }
            return validationResult;
        }

        /// <summary>
        /// Validates the total timeout.
        /// </summary>
        /// <param name="totalTimeout">The total timeout.</param>
        /// <returns>OccupancySettingsValidationResult</returns>
        private OccupancySettingsValidationResult ValidateTotalTimeout(string totalTimeout)
        {
            // Shared checks for the total timeout against both kinds of control type.
            OccupancySettingsValidationResult validationResult = new OccupancySettingsValidationResult();
            int totalTimeOut;
            string errorMessage = null;
            try
            {
                // Negative or non-integer totals are errors with no message.
                if (int.TryParse(totalTimeout, out totalTimeOut) && totalTimeOut >= 0)
                {
                    // The candidate list is the leaves below, plus the area itself when it is a
                    // leaf.
                    List<AreaModelView> areaModelViews = AssociatedAreaModelView.GetAllLeafAreas(false);
                    if (AssociatedAreaModelView.IsLeaf)
                    {
                        areaModelViews.Add(AssociatedAreaModelView);
                    }

                    bool validation = false;
                    foreach (AreaModelView areaModelView in areaModelViews)
                    {
                        // For whole-building areas, the total must be at least the sensor manual
                        // timeout. For example, manual 30 with total 20 fails here.
                        if (areaModelView.AreaOccupancyControlType == Area.OccupancyControlType.WholeBuildingControl)
                        {
                            if (totalTimeOut < areaModelView.AreaOccupancySettings.SensorManualTimeout)
                            {
                                string sensorManualTimeoutText = LanguageManager.GetString(I18NStringKey.SensorManualTimeout);
                                string totalTimeoutText = LanguageManager.GetString(I18NStringKey.TotalTimeoutText);
                                if (AssociatedAreaModelView.IsLeaf)
                                {
                                    errorMessage = LanguageManager.GetString(I18NStringKey.TimeoutMustBeLesserText, sensorManualTimeoutText, totalTimeoutText);
                                }
                                else
                                {
                                    errorMessage = LanguageManager.GetString(I18NStringKey.AreaTimeoutMustBeLesserText, sensorManualTimeoutText, totalTimeoutText);
                                }
                            }
                            else if (((totalTimeOut - areaModelView.AreaOccupancySettings.SensorManualTimeout.Value) < 0)
                              || ((totalTimeOut - areaModelView.AreaOccupancySettings.SensorManualTimeout.Value) > 300))
                            {
                                // Total minus manual must not exceed 300. For example, manual 10
                                // with total 320 gives 310, which fails.
                                string sensorManualTimeoutText = LanguageManager.GetString(I18NStringKey.SensorManualTimeout);
                                string totalTimeoutText = LanguageManager.GetString(I18NStringKey.TotalTimeoutText);
                                if (AssociatedAreaModelView.IsLeaf)
                                {
                                    errorMessage = LanguageManager.GetString(I18NStringKey.ValidationOutOfRangeMessage, sensorManualTimeoutText, totalTimeoutText, 0, 300);
                                }
                                else
                                {
                                    errorMessage = LanguageManager.GetString(I18NStringKey.ValidationOutOfRangeMessageForArea, sensorManualTimeoutText, totalTimeoutText, 0, 300);
                                }
                            }
                            else
                            {
                                // A passing whole-building area ends the loop and accepts the
                                // total.
                                validation = true;
                                break;
                            }
                        }
                        else if (areaModelView.AreaOccupancyControlType == Area.OccupancyControlType.PartialBuildingControl)
                        {
                            // For partial building areas, the rule depends on the product type.
                            // With rollback support, only the range 1..255 is checked, and the
                            // warning timeout is ignored.
                            if (GulliverConfiguration.Instance.ProductType.IsRollbackFeatureSupported())
                            {
                                // A value inside the range sets no flag and does not end the loop,
                                // so later areas are still checked.
                                if ((totalTimeOut) < 1 || (totalTimeOut) > 255)
                                {
                                    errorMessage = VisualIdManager.GetManager().GetString(I18NStringKey.ValidationOutOfRangeMessage1, LanguageManager.GetString(I18NStringKey.SensorManualTimeout).ToLower(), 1, 255);
                                }
                            }
                            else
                            {
                                // Without rollback support, the total must exceed the warning by
                                // 1..255. With warning 5, a total of 5 fails, 261 fails
                                // (difference 256), and 260 passes.
                                if ((totalTimeOut <= areaModelView.AreaOccupancySettings.WarningLevelTimeout))
                                {
                                    string warningLevelTimeoutText = LanguageManager.GetString(I18NStringKey.SensorManualTimeout);
                                    string totalTimeoutText = VisualIdManager.GetManager().GetString(I18NStringKey.WarningLevelTimeout);
                                    if (AssociatedAreaModelView.IsLeaf)
                                    {
                                        errorMessage = LanguageManager.GetString(I18NStringKey.TimeoutMustBeGreaterText, warningLevelTimeoutText, totalTimeoutText);
                                    }
                                    else
                                    {
                                        errorMessage = LanguageManager.GetString(I18NStringKey.AreaTimeoutMustBeGreaterText, warningLevelTimeoutText, totalTimeoutText);
                                    }
                                }
                                else if (((totalTimeOut - areaModelView.AreaOccupancySettings.WarningLevelTimeout.Value) < 1)
                            || ((totalTimeOut - areaModelView.AreaOccupancySettings.WarningLevelTimeout.Value) > 255))
                                {
                                    string warningLevelTimeoutText = LanguageManager.GetString(I18NStringKey.SensorManualTimeout);
                                    string totalTimeoutText = VisualIdManager.GetManager().GetString(I18NStringKey.WarningLevelTimeout);
                                    if (AssociatedAreaModelView.IsLeaf)
                                    {
                                        errorMessage = LanguageManager.GetString(I18NStringKey.ValidationOutOfRangeMessage, warningLevelTimeoutText, totalTimeoutText, 1, 255);
                                    }
                                    else
                                    {
                                        errorMessage = LanguageManager.GetString(I18NStringKey.ValidationOutOfRangeMessageForArea, warningLevelTimeoutText, totalTimeoutText, 1, 255);
                                    }
                                }
                                else
                                {
                                    // A passing partial area ends the loop just like a
                                    // whole-building one.
                                    validation = true;
                                    break;
                                }
                            }
                        }
                    }
                    // An error is reported only when no area passed and some message was built.
                    if (!validation && !string.IsNullOrEmpty(errorMessage))
                    {
                        validationResult.IsError = true;
                        validationResult.ErrorString = errorMessage;
                    }
                }
                else
                {
                    // Parse failure or a negative value: an error with an empty ErrorString.
                    validationResult.IsError = true;
                }
            }
            catch (PreValidationException e)
            {
                validationResult.IsError = true;
                validationResult.ErrorString = e.Message;
            }
            return validationResult;
        }

        #endregion Tmp vars to hold "new" values (to be committed/cancelled)

        #endregion Properties

        #region Private members

        /// <summary>
        /// A shared localized-string reader, fetched once for the type and used to build most of
        /// the messages above.
        /// </summary>
        protected static readonly IBelridorI18NReaderInstance LanguageManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion Private members
    }

    #endregion Occupancy

    #region TempOccupancySettingsValues
    /// <summary>
    /// Temporary Occupancy Settings Values
    /// </summary>
    public class TempOccupancySettingsValues
    {
        #region Private / internal members
        /// <summary>
        /// Temporary Occupied level
        /// </summary>
        private int tempOccupiedLevel;

        /// <summary>
        /// Temporary Unoccupied level
        /// </summary>
        private int tempUnoccupiedLevel;

        /// <summary>
        /// Temporary sensor Timeout
        /// </summary>
        private int tempSensorTimeout;

        /// <summary>
        /// Temporary after hours Timeout
        /// </summary>
        private int tempAfterHoursTimeout;

        /// <summary>
        /// Temporary warning Level Timeout In Minutes
        /// </summary>
        private int tempWarningLevelTimeoutInMinutes;

        /// <summary>
        /// Temporary Grace Period
        /// </summary>
        private bool tempGracePeriod;

        /// <summary>
        /// Temporary Pre Condition
        /// </summary>
        private bool tempPreCondition;
        #endregion Private / internal members

        #region Properties
        /// <summary>
        /// Gets or sets the temp occupied level.
        /// </summary>
        /// <value>The temp occupied level.</value>
        public int TempOccupiedLevel
        {
            // Like every property of this class, it only stores and returns its field, with no
            // validation or change notification.
            get
            {
                return tempOccupiedLevel;
            }

            set
            {
                tempOccupiedLevel = value;
            }
        }

        /// <summary>
        /// Gets or sets the temp unoccupied level.
        /// </summary>
        /// <value>The temp unoccupied level.</value>
        public int TempUnoccupiedLevel
        {
            get
            {
                return tempUnoccupiedLevel;
            }

            set
            {
                tempUnoccupiedLevel = value;
            }
        }

        /// <summary>
        /// Gets or sets the temp sensor timeout.
        /// </summary>
        /// <value>The temp sensor timeout.</value>
        public int TempSensorTimeout
        {
            get
            {
                return tempSensorTimeout;
            }

            set
            {
                tempSensorTimeout = value;
            }
        }

        /// <summary>
        /// Gets or sets the temp after hours timeout.
        /// </summary>
        /// <value>The temp after hours timeout.</value>
        public int TempAfterHoursTimeout
        {
            get
            {
                return tempAfterHoursTimeout;
            }

            set
            {
                tempAfterHoursTimeout = value;
            }
        }

        /// <summary>
        /// Gets or sets the temp warning level timeout in minutes.
        /// </summary>
        /// <value>The temp warning level timeout in minutes.</value>
        public int TempWarningLevelTimeoutInMinutes
        {
            get
            {
                return tempWarningLevelTimeoutInMinutes;
            }

            set
            {
                tempWarningLevelTimeoutInMinutes = value;
            }
        }

        /// <summary>
        /// Gets or sets the temp grace period.
        /// </summary>
        /// <value>The temp grace period.</value>
        public bool TempGracePeriod
        {
            get
            {
                return tempGracePeriod;
            }

            set
            {
                tempGracePeriod = value;
            }
        }

        /// <summary>
        /// Gets or sets the temp pre condition.
        /// </summary>
        /// <value>The temp pre condition.</value>
        public bool TempPreCondition
        {
            get
            {
                return tempPreCondition;
            }

            set
            {
                tempPreCondition = value;
            }
        }

        /// <summary>
        /// Nullable, unlike the other timeouts here, so "no value" can be held.
        /// </summary>
        private int? tempSensorManualTimeout;

        /// <summary>
        /// Gets or sets the temp sensor manual timeout.
        /// </summary>
        /// <value>The temp sensor manual timeout.</value>

        public int? TempSensorManualTimeout
        {
            get
            {
                return tempSensorManualTimeout;
            }

            set
            {
                tempSensorManualTimeout = value;
            }
        }

        /// <summary>
        /// Gets or sets the occupancy programming type.
        /// </summary>
        /// <value>The occupancy programming type.</value>
        private OccupancyProgrammingType tempOccupancyProgrammingType;
        /// <summary>
        /// Not nullable, so an unset instance holds the enum's default value.
        /// </summary>
        public OccupancyProgrammingType TempOccupancyProgrammingType
        {
            get
            {
                return tempOccupancyProgrammingType;
            }

            set
            {
                tempOccupancyProgrammingType = value;
            }
        }

        /// <summary>
        /// Gets or sets the temp area occupancy control type.
        /// </summary>
        /// <value>The temp area occupancy control type.</value>
        private Area.OccupancyControlType? tempAreaOccupancyControlType;

        /// <summary>
        /// Nullable, so no control type can be recorded.
        /// </summary>
        public Area.OccupancyControlType? TempAreaOccupancyControlType
        {
            get
            {
                return tempAreaOccupancyControlType;
            }

            set
            {
                tempAreaOccupancyControlType = value;
            }
        }
        #endregion Properties
    }
    #endregion TempOccupancySettingsValues

    #region Validation
    /// <summary>
    /// This class define an OccupancySettingsValidationResult object to store validation result of Occupancy Settings.
    /// </summary>
    public class OccupancySettingsValidationResult
    {
        /// <summary>
        /// A new result means success with an empty message; validators change it only on failure.
        /// </summary>
        public OccupancySettingsValidationResult()
        {
            IsError = false;
            ErrorString = string.Empty;
        }
       
        /// <summary>
        /// The attribute only silences a code-analysis spelling rule on the IsError name.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "IsError")]
        public bool IsError { get; internal set; }

        /// <summary>
        /// This can be empty even when IsError is true, for example after a failed parse, so
        /// callers should test IsError rather than the text.
        /// </summary>
        public String ErrorString { get; internal set; }
    }
    #endregion Validation
}
