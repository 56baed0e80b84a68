/*
 * Handles edits made in a room's load grid. A typed zone number or name is first checked against
 * emergency zones, then parsed, and the load either joins an existing zone, gets its current zone
 * renumbered, or gets a new zone. Assignment failures arrive as PreValidationException rule codes,
 * and each known code becomes a yes/no prompt that undoes the blocking link and retries. A load
 * created from the grid's empty row is removed again when its name or zone number is rejected.
 * Most methods read SelectedLoadViewModel, SelectedSwitchLegModelView and SelectedAreaModelView,
 * so these must be set before the methods run, and OnDispose releases them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Defines the <see cref="SwitchLegsViewModel" />
    /// </summary>
    public partial class SwitchLegsViewModel : LoadsViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Defines the isLeaf
        /// </summary>
        private bool isLeaf = true;

        /// <summary>
        /// Defines the loadsCount
        /// </summary>
        private ushort? loadsCount = 1;

        /// <summary>
        /// The CheckMaxAllowedZonablesInZone
        /// </summary>
        /// <param name="zonableModelView">The zonableModelView<see cref="IZonableModelView"/></param>
        /// <param name="propertyPath">The propertyPath<see cref="string"/></param>
        /// <param name="newValue">The newValue<see cref="object"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected bool CheckMaxAllowedZonablesInZone(IZonableModelView zonableModelView, string propertyPath, object newValue)
        {
            // Starts true, so any property path other than the zone number or zone name column,
            // and any input that matches no zone, passes this check.
            bool isZoneEditable = true;
            ZoneModelView targetZoneModelView = null;
            switch (propertyPath)
            {
                case "Zone#":
                    // A value that is not an unsigned integer leaves the target null, so the check
                    // passes it through unchanged.
                    if (uint.TryParse(newValue.ToString(), out uint inputZoneNumber))
                    {
                        targetZoneModelView = this.SelectedAreaModelView.GetZoneByZoneNumber(inputZoneNumber);
                    }
                    break;
                case ZoneNameColumnIdentifier:
                    // Uses exact, case-sensitive string equality; if two zones share a name, the
                    // first one in the collection is used.
                    targetZoneModelView = this.SelectedAreaModelView.ZoneModelViewCollection.FirstOrDefault(z => z.Name == newValue.ToString());
                    break;
            }

            // Any zone whose ControlType is EMERGENCY is refused, however many loads it holds. The
            // message is chosen by the edited column, so it cites the zone number or the zone
            // name.
            if (targetZoneModelView != null && targetZoneModelView.ControlType == ControlType.EMERGENCY)
            {
                if (propertyPath.Equals("Zone#"))
                {
                    this.MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KEY_MAXAMOUNT_EMERGENCY_ZONABLES, targetZoneModelView.ZoneNumber));
                }
                else if (propertyPath.Equals(ZoneNameColumnIdentifier))
                {
                    this.MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KEY_MAXAMOUNT_EMERGENCY_ZONABLES_ZONE_NAME, targetZoneModelView.Name));
                }

                isZoneEditable = false;
            }

            return isZoneEditable;
        }

        /// <summary>
        /// The AddNewSwitchLegWithGivenLoadType
        /// </summary>
        /// <param name="loadtype">The loadtype<see cref="LoadType"/></param>
        /// <returns>The <see cref="SwitchLegModelView"/></returns>
        protected SwitchLegModelView AddNewSwitchLegWithGivenLoadType(LoadType loadtype)
        {
            // Uses the backing field rather than SelectedAreaModelView; the area creates the
            // switch leg and returns it to the caller.
            return this.selectedAreaModelView.AddNewSwitchLegModelView(loadtype);
        }

        /// <summary>
        /// The EditSwitchLegName
        /// </summary>
        /// <param name="switchLegModelView">The switchLegModelView<see cref="SwitchLegModelView"/></param>
        /// <param name="newValue">The newValue<see cref="object"/></param>
        protected virtual void EditSwitchLegName(SwitchLegModelView switchLegModelView, object newValue)
        {
            // A null or non-string value becomes null here, and null or empty text leaves the name
            // unchanged without showing any message.
            string switchLegName = newValue as string;
            try
            {
                if (!string.IsNullOrEmpty(switchLegName))
                {
                    switchLegModelView.Name = switchLegName;
                }
            }
            catch (Exception e)
            {
                // When the row was added from the grid's empty row, a rejected name deletes the
                // new switch leg, so no unnamed load stays in the area. An existing load just
                // keeps its old name.
                if (this.isLoadCreatedThroughEmptyRow)
                {
                    switchLegModelView.Delete();
                }
                // The exception's message is shown in every case, after any deletion.
                this.MessageDialogService.ShowError(e.Message, false);
            }
        }

        /// <summary>
        /// The DeleteSwitchLegWithoutConfirmation
        /// </summary>
        /// <param name="switchLegModelView">The switchLegModelView<see cref="SwitchLegModelView"/></param>
        protected void DeleteSwitchLegWithoutConfirmation(SwitchLegModelView switchLegModelView)
        {
            // A switch leg with no zone, or one that shares its zone with other zonables, is
            // removed alone. When it is its zone's only member, the zone is deleted first and then
            // the switch leg, so no empty zone is left behind.
            if (switchLegModelView.AssociatedZone == null || switchLegModelView.AssociatedZone.AssociatedZonableModelViewCollection.Count > 1)
            {
                switchLegModelView.Delete();
            }
            else
            {
                switchLegModelView.AssociatedZone.Delete();
                switchLegModelView.Delete();
            }
        }

        /// <summary>
        /// The DeleteLoadWithoutConfirmation
        /// </summary>
        /// <param name="loadModelView">The loadModelView<see cref="DomainObjectModelViewBase"/></param>
        protected void DeleteLoadWithoutConfirmation(DomainObjectModelViewBase loadModelView)
        {
            // A load of the emitter type is removed by deleting its parent model view instead of
            // itself; every other load deletes itself.
            if (loadModelView.ObjectType == ObjectType.Emitter)
            {
                loadModelView.ParentModelView.Delete();
                return;
            }
            loadModelView.Delete();
        }

        /// <summary>
        /// The CalculateNumberOfSwitchlegsChanged
        /// </summary>
        /// <param name="totalFixtureQuantity">The totalFixtureQuantity<see cref="uint"/></param>
        /// <returns>The <see cref="uint"/></returns>
        protected virtual uint CalculateNumberOfSwitchlegsChanged(uint totalFixtureQuantity)
        {
            // Returns how many more switch legs the selected switch leg's zone needs to reach
            // totalFixtureQuantity legs of the selected fixture kind. The result is never
            // negative.
            uint numberOfSwitchlegsChanged = 0;
            uint currentZoneFixtureCount = 0;

            // For a catalog fixture, a leg counts when its fixture is also not user-defined and
            // has the same LoadType. For a user-defined fixture, only legs that point at the very
            // same fixture model view count.
            if (!SelectedLoadViewModel.AssignedFixtureModelView.IsUserDefined)
            {
                currentZoneFixtureCount = (uint)SelectedSwitchLegModelView.AssociatedZone.GetAssignedSwitchLegModelViews().
                    Count(switchLeg => !switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.IsUserDefined &&
                    SelectedLoadViewModel.AssignedFixtureModelView.LoadType.Equals(switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.LoadType));
            }
            else
            {
                currentZoneFixtureCount = (uint)SelectedSwitchLegModelView.AssociatedZone.GetAssignedSwitchLegModelViews().
                    Count(switchLeg => switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView == SelectedLoadViewModel.AssignedFixtureModelView);
            }

            // Guards the unsigned subtraction. With totalFixtureQuantity 5 and three matching legs
            // the result is 2, while 2 against three legs returns 0 instead of wrapping around.
            if (totalFixtureQuantity > currentZoneFixtureCount)
            {
                numberOfSwitchlegsChanged = totalFixtureQuantity - currentZoneFixtureCount;
            }
            return numberOfSwitchlegsChanged;
        }

        /// <summary>
        /// The HandleNonExistingZoneNumber
        /// </summary>
        /// <param name="zoneNumber">The zoneNumber<see cref="uint"/></param>
        protected void HandleNonExistingZoneNumber(uint zoneNumber)
        {
            // If the selected load already has a zone, that zone takes the new number, which
            // renumbers it for every load it holds. Only a load without a zone gets a newly
            // created zone.
            ZoneModelView zoneModelView = GetZoneModelView(this.SelectedLoadViewModel);
            if (zoneModelView != null)
            {
                zoneModelView.ZoneNumber = zoneNumber;
            }
            else
            {
                this.AddNewZoneModelView(zoneNumber);
            }
        }

        /// <summary>
        /// The AddNewZoneModelView
        /// </summary>
        /// <param name="zoneNumber">The zoneNumber<see cref="uint"/></param>
        protected void AddNewZoneModelView(uint zoneNumber)
        {
            // Declared outside the try, so the catch and finally blocks can reach a zone that was
            // created before AssignZonable failed.
            ZoneModelView newZoneModelView = null;
            try
            {
                newZoneModelView = this.SelectedAreaModelView.AddNewZoneModelView();
                // The zone is created first, the load is assigned next, and the number is set
                // last. A failed assignment therefore leaves an empty zone for the finally block
                // to remove.
                IZonableModelView zonableModelView = this.SelectedLoadViewModel.ZonableModelView;
                newZoneModelView.AssignZonable(zonableModelView);
                newZoneModelView.ZoneNumber = zoneNumber;
            }
            catch (PreValidationException preValidationException)
            {
                // When the zone cannot take more zonables and the user accepts the swap, the
                // selected switch leg is unlinked and put into the zone. The zone is created here
                // if the first creation call was the one that threw.
                if (preValidationException.BusinessRulesErrorCodeEnum.Equals(BusinessRulesErrorCodeEnum.KEY_MAX_ZONABLES_ASSIGNED))
                {
                    if (this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.KEY_SWAP_LOAD_ZONE), CustomDialogIcons.Question) == CustomDialogResults.Yes)
                    {
                        this.SelectedSwitchLegModelView.UnassignFromLink();
                        if (newZoneModelView == null)
                        {
                            newZoneModelView = this.SelectedAreaModelView.AddNewZoneModelView();
                        }
                        newZoneModelView.AssignSwitchLeg(this.SelectedSwitchLegModelView);
                        newZoneModelView.ZoneNumber = zoneNumber;
                    }
                }
                else if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.KEY_INVALID_INPUT)
                {
                    // Invalid input is shown as an error; the new zone, still empty, is then
                    // deleted by the finally block.
                    this.MessageDialogService.ShowError(preValidationException.Message, false);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // we should delete the zone model view if created and the associations are not done properly
                if (newZoneModelView != null && newZoneModelView.AssociatedZonableModelViewCollection.Count == 0)
                {
                    // Runs on every exit, so an exception of any other type still removes the
                    // empty zone before it propagates.
                    newZoneModelView.Delete();
                }
            }
        }

        /// <summary>
        /// The ErrorMessegeForExceedingLoadLimitOnEquipment
        /// </summary>
        /// <param name="errorStringKey">The errorStringKey<see cref="I18NStringKey"/></param>
        /// <param name="switchLegPropertyModifiedArgs">The switchLegPropertyModifiedArgs<see cref="DataGridCellArgs"/></param>
        /// <param name="fixtureAssignmentModelView">The fixtureAssignmentModelView<see cref="FixtureAssignmentModelView"/></param>
        private void ErrorMessegeForExceedingLoadLimitOnEquipment(I18NStringKey errorStringKey, DataGridCellArgs switchLegPropertyModifiedArgs, FixtureAssignmentModelView fixtureAssignmentModelView)
        {
            if (CustomDialogResults.Yes == this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(errorStringKey), CustomDialogIcons.Question))
            {
                // The cell's new value is parsed as a zone number here, and only after the user
                // answers Yes.
                uint zoneNumber = uint.Parse(switchLegPropertyModifiedArgs.NewValue.ToString());
                ZoneModelView ZoneModelView = this.selectedAreaModelView.GetZoneByZoneNumber(zoneNumber);
                // The zone is detached from its link and from its first zone control, and then the
                // edited property is applied again through AssignModifiedLoadProperty.
                ZoneModelView.UnassignZoneToLink();
                if (ZoneModelView.AssociatedZoneControlUIModelViewCollection.Count > 0)
                {
                    ZoneModelView.AssociatedZoneControlUIModelViewCollection[0].UnassignZone(false);
                }

                AssignModifiedLoadProperty(switchLegPropertyModifiedArgs.ColumnIdentifier, switchLegPropertyModifiedArgs.NewValue, fixtureAssignmentModelView);
            }
        }

        /// <summary>
        /// The HandleExistingZoneNumber
        /// </summary>
        /// <param name="targetZone">The targetZone<see cref="ZoneModelView"/></param>
        protected void HandleExistingZoneNumber(ZoneModelView targetZone)
        {
            // Gives three outcomes. If the target is the current zone, nothing happens. A load
            // without a zone is assigned straight to the target. A load moving between zones
            // either prompts to move every switch leg of its current zone, or, when
            // CanUpdateZoneNumber refuses, moves just this load.
            IZonableModelView zonableModelView = this.SelectedLoadViewModel.ZonableModelView;
            ZoneModelView currentZone = zonableModelView.AssociatedZone;

            if (currentZone != null)
            {
                if (currentZone != targetZone)
                {
                    if (this.CanUpdateZoneNumber(targetZone))
                    {
                        // On No, nothing changes and the load stays in its current zone.
                        if (CustomDialogResults.Yes == this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.KEY_TRANSFER_LOADS, currentZone.Name, targetZone.Name), CustomDialogIcons.Question))
                        {
                            AreaModelView.ReassignSwitchLegs(currentZone, targetZone);
                        }
                    }
                    else
                    {
                        // Reached when the target zone's last switch leg is HVAC; only the
                        // selected load moves, and no prompt is shown.
                        this.AssignZonableOnZone(zonableModelView, targetZone);
                    }
                }
            }
            else
            {
                this.AssignZonableOnZone(zonableModelView, targetZone);
            }
        }

        /// <summary>
        /// The AssignZonableOnZone
        /// </summary>
        /// <param name="zonableModelView">The zonableModelView<see cref="IZonableModelView"/></param>
        /// <param name="targetZoneModelView">The newZoneModelView<see cref="ZoneModelView"/></param>
        /// <returns>The Success <see cref="bool"/></returns>
        protected bool AssignZonableOnZone(IZonableModelView zonableModelView, ZoneModelView targetZoneModelView)
        {
            // success is set inside the lambda, so the first attempt and a retry after the user's
            // Yes both report true through the same action.
            bool success = false;
            Action AssociationAction = () =>
            {
                targetZoneModelView.AssignZonable(zonableModelView);
                success = true;
            };
            try
            {
                AssociationAction();
            }
            catch (PreValidationException preValidationException)
            {
                // Each known rule code asks the user whether to break the blocking link. A No
                // leaves the load where it was, and the method returns false.
                if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.KEY_EXCEED_LOAD_LIST_ON_EQUIPMENT)
                {
                    if (CustomDialogResults.Yes == this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.KEY_EXCEED_LOADS_ONLY), CustomDialogIcons.Question))
                    {
                        // The load-list limit and the per-control-loop limit use the same steps:
                        // unlink the zone, detach its first zone control, then retry the
                        // assignment.
                        targetZoneModelView.UnassignZoneToLink();
                        if (targetZoneModelView.AssociatedZoneControlUIModelViewCollection.Count > 0)
                        {
                            targetZoneModelView.AssociatedZoneControlUIModelViewCollection[0].UnassignZone(false);
                        }
                        AssociationAction();
                    }
                }
                else if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.KEY_EXCEED_LOAD_PER_CONTROL_LOOP)
                {
                    //Display error message for exceeded switchleg
                    if (CustomDialogResults.Yes == this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.KEY_EXCEEDED_NUMBER_SWITCHLEG_INZONE), CustomDialogIcons.Question))
                    {
                        //Unassign the entire zone to side link and clear the assigned of zone if any
                        //Unassign from zone to link and then from zone
                        targetZoneModelView.UnassignZoneToLink();
                        if (targetZoneModelView.AssociatedZoneControlUIModelViewCollection.Count > 0)
                        {
                            targetZoneModelView.AssociatedZoneControlUIModelViewCollection[0].UnassignZone(false);
                        }
                        AssociationAction();
                    }
                }
                else if (preValidationException.BusinessRulesErrorCodeEnum.Equals(BusinessRulesErrorCodeEnum.KEY_MAX_ZONABLES_ASSIGNED))
                {
                    if (CustomDialogResults.Yes == this.MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.KEY_SWAP_LOAD_ZONE), CustomDialogIcons.Question))
                    {
                        // This branch assigns directly rather than through AssociationAction, so
                        // it does not set success.
                        SwitchLegModelView switchLegModelView = (SwitchLegModelView)zonableModelView;
                        switchLegModelView.UnassignFromLink();
                        targetZoneModelView.AssignZonable(switchLegModelView);
                    }
                }
                else
                {
                    // Any other rule code is rethrown to the caller with its original stack trace.
                    throw;
                }
            }

            return success;
        }

        /// <summary>
        /// The FindIfInputNumberStringCorrect
        /// </summary>
        /// <param name="editingZoneNumber">The editingZoneNumber<see cref="string"/></param>
        /// <returns>The <see cref="uint"/></returns>
        private uint FindIfInputNumberStringCorrect(string editingZoneNumber)
        {
            uint parsedZoneNumber;
            // Returns the parsed number, or uint.MaxValue after reporting an invalid zone, so
            // callers must treat MaxValue as a failed parse. For example, "12" gives 12, while
            // "abc" or "-3" gives MaxValue. A row created from the empty row is deleted before the
            // error is shown.
            if (!uint.TryParse(editingZoneNumber, out parsedZoneNumber))
            {
                if (this.isLoadCreatedThroughEmptyRow)
                {
                    this.DeleteLoadWithoutConfirmation(this.SelectedLoadViewModel.LoadModelView);
                }
                this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.KEY_INVALID_ZONE), false);
                parsedZoneNumber = uint.MaxValue;
            }
            return parsedZoneNumber;
        }

        /// <summary>
        /// The IsFixtureValueChanged
        /// </summary>
        /// <param name="fixtureModelView">The fixtureModelView<see cref="FixtureModelView"/></param>
        /// <param name="newValue">The newFixtureValue<see cref="object"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected static bool IsFixtureValueChanged(FixtureModelView fixtureModelView, object newValue)
        {
            bool fixtureChanged = false;
            // A string is a typed fixture name, and it counts as a change only when the current
            // fixture is user-defined. A FixtureModelView counts as a change by reference
            // inequality.
            if (newValue is string)
            {
                fixtureChanged = fixtureModelView.IsUserDefined;
            }
            else if (newValue is FixtureModelView)
            {
                FixtureModelView newfixtureValue = newValue as FixtureModelView;
                fixtureChanged = (fixtureModelView != newfixtureValue);
            }
            else if (newValue is FixtureGroupModelView)
            {
                // A group counts as a change when it does not contain the current fixture. Any
                // other value type, including null, reports no change.
                fixtureChanged = !((FixtureGroupModelView)newValue).AssociatedFixtureModelViewCollection.Contains(fixtureModelView);
            }

            return fixtureChanged;
        }

        /// <summary>
        /// The IsLoadTypeChangingToSingleFixtureLoadWithMultipleFixtureQty
        /// </summary>
        /// <param name="fixtureAssignmentModelView">The fixtureAssignmentModelView<see cref="FixtureAssignmentModelView"/></param>
        /// <param name="newLoadType">The newLoadType<see cref="LoadType"/></param>
        /// <param name="modelInterfaceInfoPair">The modelInterfaceInfoPair<see cref="ModelInterfaceInfoPair"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool IsLoadTypeChangingToSingleFixtureLoadWithMultipleFixtureQty(FixtureAssignmentModelView fixtureAssignmentModelView,
                                                                                 LoadType newLoadType, ModelInterfaceInfoPair modelInterfaceInfoPair)
        {
            // True only when all three conditions hold: the current fixture is not limited to a
            // single fixture, the new load type with the interface model (null when the pair is
            // null) does not allow multiple fixtures, and the quantity is not 1. For example,
            // quantity 3 gives true and quantity 1 gives false.
            bool resetFixtureQuantityToOne = false;

            bool notSingleFixtureOnlyLoadType = !(fixtureAssignmentModelView.AssignedFixtureModelView.CanHaveSingleFixtureOnly);
            bool newLoadTypeNotAllowMultiFixture = !(FixtureModelView.CanAllowMultipleFixtures(newLoadType, modelInterfaceInfoPair?.InterfaceModelInfo));

            if (notSingleFixtureOnlyLoadType &&
                newLoadTypeNotAllowMultiFixture &&
                (fixtureAssignmentModelView.NumberOfFixtures != 1))
            {
                resetFixtureQuantityToOne = true;
            }

            return resetFixtureQuantityToOne;
        }

        /// <summary>
        /// The OnLoadBoostPercentageUpdated
        /// </summary>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        private void OnLoadBoostPercentageUpdated(object parameter)
        {
            // The parameter is ignored. Every switch leg in the area raises a TotalWattage change,
            // so bound views read the wattage again after the boost percentage changes.
            foreach (SwitchLegModelView switchLeg in this.SelectedAreaModelView.SwitchLegModelViewCollection)
            {
                switchLeg.FixtureAssignmentModelView.OnPropertyChanged(nameof(FixtureAssignmentModelView.TotalWattage));
            }
        }

        /// <summary>
        /// Gets the NightlightDimmedValues
        /// </summary>
        public Dictionary<int, string> NightlightDimmedValues
        {
            get
            {
                // Built on first read and cached, so the localized strings are fetched only once.
                // Key -1 is paired with the various string, and only this dimmed list offers the
                // 25 step.
                if (nightlightDimmedValues == null)
                {
                    nightlightDimmedValues = new Dictionary<int, string>
                    {
                        { 100, ViewModelBase.languageManager.GetString(I18NStringKey.KEY_FULL_ON) },
                        { 25, ViewModelBase.languageManager.GetString(I18NStringKey.KEY_TWENTY_FIVE_PERCENT) },
                        { -1, ViewModelBase.languageManager.GetString(I18NStringKey.KEY_VARIOUS) }
                    };
                }
                return nightlightDimmedValues;
            }
        }

        /// <summary>
        /// Gets the NightlightSwitchedValues
        /// </summary>
        public Dictionary<int, string> NightlightSwitchedValues
        {
            get
            {
                // The switched nightlight list offers only the on entry (100) and the various
                // entry.
                if (nightlightSwitchedValues == null)
                {
                    nightlightSwitchedValues = new Dictionary<int, string>
                    {
                        { 100, ViewModelBase.languageManager.GetString(I18NStringKey.KEY_ON) },
                        { -1, ViewModelBase.languageManager.GetString(I18NStringKey.KEY_VARIOUS) }
                    };
                }
                return nightlightSwitchedValues;
            }
        }

        /// <summary>
        /// Gets the EmergencySwitchedValues
        /// </summary>
        public Dictionary<int, string> EmergencySwitchedValues
        {
            get
            {
                // Unlike the nightlight lists, the emergency list adds an off entry keyed 0.
                if (emergencySwitchedValues == null)
                {
                    emergencySwitchedValues = new Dictionary<int, string>
                    {
                        { 100, ViewModelBase.languageManager.GetString(I18NStringKey.KEY_ON) },
                        { 0, ViewModelBase.languageManager.GetString(I18NStringKey.KEY_OFF) },
                        { -1, ViewModelBase.languageManager.GetString(I18NStringKey.KEY_VARIOUS) }
                    };
                }
                return emergencySwitchedValues;
            }
        }

        /// <summary>
        /// The CanUpdateZoneNumber
        /// </summary>
        /// <param name="zoneModelView">The zoneModelView<see cref="ZoneModelView"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool CanUpdateZoneNumber(ZoneModelView zoneModelView)
        {
            // A null zone is allowed. Only the last leg returned by GetAssignedSwitchLegModelViews
            // is checked; if its LoadType is HVAC, the whole-zone transfer is refused, whatever
            // the earlier legs are.
            bool isUpdateZoneNumberAllowed = true;
            if (zoneModelView != null)
            {
                SwitchLegModelView lastSwitchLegInZone = zoneModelView.GetAssignedSwitchLegModelViews().LastOrDefault();
                if (lastSwitchLegInZone != null && lastSwitchLegInZone.LoadType.IsHvac())
                {
                    isUpdateZoneNumberAllowed = false;
                }
            }
            return isUpdateZoneNumberAllowed;
        }

        /// <summary>
        /// The NavigateToCenterOfExcellence
        /// </summary>
        private void NavigateToCenterOfExcellence()
        {
            // Passes LedCenterOfExcellenceAddress to QuantumResiUtilities.StartProcessWithURL,
            // with null as the second argument.
            QuantumResiUtilities.StartProcessWithURL(this.LedCenterOfExcellenceAddress, null);
        }

        /// <summary>
        /// The OnDispose
        /// </summary>
        protected override void OnDispose()
        {
            // Base cleanup runs first. Then the loads collection is cleared and the area field
            // dropped. Property-changed handlers are detached from the selected load before its
            // field is nulled, so this instance stops reacting to model view changes.
            base.OnDispose();
            if (this.selectedAreaModelView != null)
            {
                this.ClearLoadsCollection();
                this.selectedAreaModelView = null;
            }

            if (this.selectedloadViewModel != null)
            {
                this.UnhookSwitchLegModelViewPropertyChanged(this.selectedloadViewModel);
                this.selectedloadViewModel = null;
            }
        }
    }
}
