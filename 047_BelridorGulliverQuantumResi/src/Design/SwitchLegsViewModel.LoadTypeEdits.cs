/*
 * Handles the editing actions of the switch-leg grid: assigning fixtures, changing a load's type,
 * resetting emergency and night-light levels, unassigning legs from zones, deleting fixture
 * assignments and reacting to cut, copy, paste and clipboard events. Most edits first ask the user
 * through the dialog service and stop on Cancel or No, then write to the model views.
 * Business-rule failures arrive as PreValidationException and are handled by error code, sometimes
 * by unassigning, retyping and reassigning. The selected load and selected switch leg are shared
 * state read by EditLoadType, ChangeLoadType and the exception handlers, and command availability
 * is refreshed with RaiseCanExecuteChanged after zone or clipboard changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class SwitchLegsViewModel : LoadsViewModelBase, IDataErrorInfo
    {

        #region Protected Methods

        /// <summary>
        /// Assigns fixtureModelView (null clears the assignment) and returns a switch leg from the
        /// affected list. Both confirmations must pass before anything is assigned. If either is
        /// cancelled, the original leg is still returned.
        /// </summary>
        protected virtual SwitchLegModelView AssignFixture(FixtureAssignmentModelView fixtureAssignmentModelView, FixtureModelView fixtureModelView)
        {
            bool proceed = true;
            List<SwitchLegModelView> switchLegs = new List<SwitchLegModelView>();
            SwitchLegModelView switchLegModelView = fixtureAssignmentModelView.SwitchLegModelView;
            // The ten-volt module prompt is shown only when a real fixture is being assigned to a
            // leg whose enclosure supports that module.
            if(fixtureModelView != null && switchLegModelView.IsAssignedToTenVoltModuleSupportedEnclosure)
            {
                if(DevicePropertiesChangeHandler.ShowMessageForExtraTenVoltModule(switchLegModelView, fixtureModelView) == CustomDialogResults.Cancel)
                {
                    proceed = false;
                }
            }
            if(proceed)
            {
                // The null-conditional passes a null fixture to the daylighting check when the
                // assignment is being cleared.
                if(DevicePropertiesChangeHandler.ShowConfirmationForDaylightingProgramming(fixtureAssignmentModelView.FixtureAssignment, fixtureModelView?.Fixture) == CustomDialogResults.Cancel)
                {
                    proceed = false;
                }
            }
            // The previous fixture is captured before any reassignment. It is used both to find
            // sibling legs sharing it and to decide below whether level defaults apply.
            FixtureModelView oldFixture = fixtureAssignmentModelView.AssignedFixtureModelView;
            if(proceed)
            {
                // Single-fixture legs in a zone move together. Every single-fixture leg in the
                // zone that currently has the old fixture is updated through the zone in one call.
                // For example, with three such legs on fixture A, assigning B to one of them moves
                // all three assignments to B.
                if(switchLegModelView.AssociatedZone != null && switchLegModelView.CanAllowSingleFixtureOnly)
                {
                    ZoneModelView zone = switchLegModelView.AssociatedZone;

                    switchLegs.AddRange(zone.GetAssignedSwitchLegModelViews().Where(swlModelView => swlModelView.CanAllowSingleFixtureOnly && swlModelView.FixtureAssignmentModelView.AssignedFixtureModelView == oldFixture));
                    zone.UpdateAssignedFixture(switchLegs.SelectMany(swlMV => swlMV.AssociatedFixtureAssignmentModelViewCollection).ToList(), fixtureModelView);
                }
                else
                {
                    // Without a zone, or for multi-fixture legs, only this assignment changes.
                    fixtureAssignmentModelView.AssignedFixtureModelView = fixtureModelView;
                    switchLegs.Add(switchLegModelView);
                }
            }
            else
            {
                switchLegs.Add(switchLegModelView);
            }

            // Defaults are written only when moving from no fixture, or from a typed fixture, to a
            // fixture whose ObjectType is Undefined.
            if(oldFixture == null || oldFixture.ObjectType != ObjectType.Undefined)
            {
                if(fixtureModelView != null && fixtureModelView.ObjectType == ObjectType.Undefined)
                {
                    // Preferences come from the original leg's load type and are applied to every
                    // leg in the list.
                    LoadTypePreferences preferences = fixtureAssignmentModelView.SwitchLegModelView.LoadType.GetPreferences();

                    switchLegs.ForEach(swlModelView =>
                    {
                        // Legs deleted during the zone update are skipped.
                        if(!swlModelView.IsDeleted)
                        {
                            // HighEnd is set to 99 only when the project has no preference for the
                            // high end.
                            if(PreferenceManagerModelView.GetInstance.GetProjectPreference(preferences.HighEndPreference) == null)
                            {
                                swlModelView.HighEnd = 99;
                            }
                            // LowEnd is set to 28 only for load types other than Monochrome1Ch and
                            // ContactClosure, and only when no low-end project preference exists.
                            if(swlModelView.LoadType != Infrastructure.DomainObjectFramework.LoadType.Monochrome1Ch &&
                                swlModelView.LoadType != Infrastructure.DomainObjectFramework.LoadType.ContactClosure &&
                                PreferenceManagerModelView.GetInstance.GetProjectPreference(preferences.LowEndPreference) == null)
                            {
                                swlModelView.LowEnd = 28;
                            }
                        }
                    });
                }
            }
            // In the single-leg paths this is the original leg. In the zone path it is the first
            // matching leg returned by the zone.
            return switchLegs.First();
        }

        /// <summary>
        /// Returns true unless the new fixture is a stairwell fixture, the quantity is not 1 (for
        /// example 3), and the user answers No. The quantity itself is not changed here.
        /// </summary>
        protected bool ValidateBeforeChangingFromMultiFixtureQty(FixtureAssignmentModelView fixtureAssignmentModelView, FixtureModelView fixtureModelView)
        {
            var result = true;

            if (fixtureModelView.IsStairwellFixture && fixtureAssignmentModelView.NumberOfFixtures != 1)
            {
                result = MessageDialogService.ShowYesNo(
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ChangeQuantityTo1ForStairWellFixture),
                    CustomDialogIcons.Question) == CustomDialogResults.Yes;
            }

            return result;
        }

        /// <summary>
        /// Expects the assignment to already have a fixture. The warning appears only when moving
        /// away from a stairwell fixture to none or to a non-stairwell fixture, and OK returns
        /// true.
        /// </summary>
        protected bool VerifyChangingFromStairwellFixture(FixtureAssignmentModelView fixtureAssignmentModelView, FixtureModelView fixtureModelView)
        {

            var result = true;

            if (fixtureAssignmentModelView.AssignedFixtureModelView.IsStairwellFixture)
                if (fixtureModelView == null || !fixtureModelView.IsStairwellFixture)
                    result = MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WarningChangingFromStairwellFixture),
                        CustomDialogIcons.Question) == CustomDialogResults.OK;

            return result;
        }

        /// <summary>
        /// On Yes, the fixture is set on the leg's zone rather than on the single assignment, so
        /// the leg must have an associated zone. No returns false and changes nothing.
        /// </summary>
        protected bool ChangeToStairwellFixtureForMultipleLoadZone(SwitchLegModelView switchLegModelView, FixtureModelView fixtureModelView)
        {
            if (MessageDialogService.ShowYesNo(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ChangingToStairwellFixtureOnMultipleLoadZone),
                CustomDialogIcons.Question) == CustomDialogResults.Yes)
            {
                switchLegModelView.AssociatedZone.AssignedFixtureModelView = fixtureModelView;

                return true;
            }
            return false;
        }

        /// <summary>
        /// newValue must be a KeyValuePair of display text and LoadType, or the cast throws.
        /// Returns false when the type is unchanged, when the TVM prompt is cancelled, or when an
        /// exception is caught. Otherwise returns true once the change path has run.
        /// </summary>
        protected virtual bool EditLoadType(object newValue)
        {
            bool result = false;

            var newloadTypeItem = (KeyValuePair<string, Infrastructure.DomainObjectFramework.LoadType>)newValue;
            Infrastructure.DomainObjectFramework.LoadType newSelectedLoadType = newloadTypeItem.Value;
            Infrastructure.DomainObjectFramework.LoadType originalAssignedLoadType = this.SelectedLoadViewModel.AssignedFixtureModelView.LoadType;

            // Choosing the type already on the fixture does nothing.
            if (newSelectedLoadType != originalAssignedLoadType)
            {
                FixtureAssignmentModelView fixtureAssignmentModelView = this.SelectedLoadViewModel.LoadModelView as FixtureAssignmentModelView;
                // originalSwitchLeg is null when the selected load is not a fixture assignment.
                SwitchLegModelView originalSwitchLeg = fixtureAssignmentModelView == null ? null : fixtureAssignmentModelView.SwitchLegModelView;

                try
                {
                    // The default ballast for the new type is computed before any change. It is
                    // used to judge whether the new type forces a single-fixture quantity.
                    ModelInterfaceInfoPair defaultBallast = BallastCalculator.GetDefaultBallastForLoadType(newSelectedLoadType);

                    if (fixtureAssignmentModelView != null)
                    {
                        if(!AskForUserConfirmationWhenChangingLoadToTVMCompatibleLoad(originalSwitchLeg, newSelectedLoadType))
                        {
                            return result;
                        }
                        // When the new type allows only one fixture but the quantity is higher,
                        // the user must agree. StairwellFixture changes the zone type through the
                        // fixture; other types go through ChangeLoadType, which can show its own
                        // prompts.
                        if (IsLoadTypeChangingToSingleFixtureLoadWithMultipleFixtureQty(fixtureAssignmentModelView, newSelectedLoadType, defaultBallast))
                        {
                            if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ChangingLoadTypeOnSwitchLegToSingleFixtureType), CustomDialogIcons.Question) == CustomDialogResults.Yes)
                            {
                                if (newSelectedLoadType == Infrastructure.DomainObjectFramework.LoadType.StairwellFixture)
                                {
                                    fixtureAssignmentModelView.AssignedFixtureModelView.ChangeZoneType(newSelectedLoadType);
                                }
                                else
                                {
                                    ChangeLoadType(fixtureAssignmentModelView, newSelectedLoadType);
                                }
                            }
                        }
                        else
                        {
                            // Types that support switch legs set LoadType on the fixture. Other
                            // types change the zone type only when the lamp type may be changed.
                            if (newSelectedLoadType.SupportsSwitchLeg())
                            {
                                ChangeLoadType(SelectedLoadViewModel.LoadModelView, newSelectedLoadType);
                            }
                            else
                            {
                                if (QuantumResiUtilities.CanChangeLampType(fixtureAssignmentModelView))
                                    SelectedLoadViewModel.AssignedFixtureModelView.ChangeZoneType(newSelectedLoadType);
                            }
                        }
                    }

                    // Runs after the type is written and compares the original type with the new
                    // one to decide whether levels are reset.
                    if (originalSwitchLeg != null)
                    {
                        UpdateEmergencyAndNightlight(originalSwitchLeg, originalAssignedLoadType, newSelectedLoadType);
                    }

                    result = true;

                }
                catch (PreValidationException ex)
                {
                    // For a grouped zonable blocked by its switch-leg allocation, each associated
                    // leg is removed from the zone, retyped and given emergency level 100. The
                    // zone is then deleted if nothing remains in it.
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotAssignSelectedLoadTypeToGroupedZonableDueToAllocationInSwitchLeg)
                    {
                        ZoneModelView zoneModelView = this.SelectedSwitchLegModelView.AssociatedZone;   //set here becasue we set switchlegs to null on unassign
                        // A null list means the recovery cannot run, so the original error is
                        // shown instead.
                        IEnumerable<SwitchLegModelView> switchLegMVList = GetFixtureAssignmentAssociatedSwitchLegs();
                        if (switchLegMVList != null)
                        {
                            foreach (SwitchLegModelView switchleg in switchLegMVList)
                            {
                                zoneModelView.UnassignSwitchLeg(switchleg);
                                this.ChangeLoadType(switchleg.FixtureAssignmentModelView, newSelectedLoadType);
                                switchleg.EmergencyLevel = 100;
                            }
                            // DeleteZone removes the zone only when it has no zonables left.
                            SwitchLegsViewModel.DeleteZone(zoneModelView);
                        }
                        else
                        {
                            MessageDialogService.ShowError(ex.Message);
                        }
                    }
                    else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.OneModuleSupportedForEachEnclosurePosition
                        || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SinglePhaseSwitchingRemoteDeviceAssignedToMultiPhaseModel)
                    {

                        // For enclosure-position or phase conflicts, the remote dimmers or
                        // switches for this error code are taken off their first zone control and
                        // given a new model number. The fixture type is then written, and the
                        // devices are reassigned to the same zone. The type is written only while
                        // the devices are unassigned and after their model numbers have changed.
                        List<ControlStationDeviceModelView> remoteDimmerOrSwitchList = this.SelectedSwitchLegModelView.AssociatedZone.GetRemoteDimmerOrSwitches(ex.BusinessRulesErrorCodeEnum);
                        if (remoteDimmerOrSwitchList.Count > 0)
                        {
                            foreach (ControlStationDeviceModelView remoteDevice in remoteDimmerOrSwitchList)
                            {
                                remoteDevice.ZoneControlUIModelViewCollection[0].UnassignZone(false);
                                remoteDevice.ChangeRemoteMaestroModelNumber(ex.BusinessRulesErrorCodeEnum);
                            }
                            this.SelectedLoadViewModel.AssignedFixtureModelView.LoadType = newSelectedLoadType;
                            foreach (ControlStationDeviceModelView remoteDevice in remoteDimmerOrSwitchList)
                            {
                                // Each device's parent is cast to ControlStationModelView to
                                // rebuild its zone-control placeholders after reassignment.
                                remoteDevice.ZoneControlUIModelViewCollection[0].AssignZone(this.SelectedSwitchLegModelView.AssociatedZone);
                                (remoteDevice.ParentModelView as ControlStationModelView).UpdateAllDevicesZoneControlUIPlaceHolderCollection();
                            }
                            // Levels are reset here because the normal path above threw before
                            // reaching it.
                            UpdateEmergencyAndNightlight(this.SelectedSwitchLegModelView, originalAssignedLoadType, newSelectedLoadType);
                        }
                        else
                        {
                            MessageDialogService.ShowError(ex.Message);
                        }
                    }
                    else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotAssignSelectedEmergencyLoadTypeToNonEmergencyFixture)
                    {
                        // A localized message is shown instead of the exception text.
                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.CannotAssignEmergencyLoadTypeToNonEmergencyFixtures));
                    }
                    else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.NotAllLoadsOfZoneAreOfSameLoadType)
                    {
                        // The confirmation is built from the enum description of the new type. Yes
                        // retypes every load in the leg's zone.
                        string userConfirmationMessage = ModelInfoController.GetController().GetEnumValueDescription(newSelectedLoadType);
                        if (CustomDialogResults.Yes == MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ConfirmChangingLoadTypeFormatWithLoadTypeName, userConfirmationMessage), CustomDialogIcons.Question))
                        {
                            UpdateLoadTypeForAllLoadsOfZone(originalSwitchLeg, newSelectedLoadType);
                        }
                    }

                    else
                    {
                        MessageDialogService.ShowError(ex.Message);
                    }
                }
                catch (InvalidLoadTypePropertyException ex)
                {
                    // Load-type property errors are shown as they are, and result stays false.
                    MessageDialogService.ShowError(ex.Message);
                }
            }

            return result;
        }

        /// <summary>
        /// Static so the exception handler can call it. A null zone, or a zone that still holds
        /// zonables, is left as it is.
        /// </summary>
        protected static void DeleteZone(ZoneModelView zoneModelView)
        {
            if (zoneModelView != null && zoneModelView.AssociatedZonableModelViewCollection.Count == 0)
            {
                zoneModelView.Delete();
            }
        }

        /// <summary>
        /// Updates all the loads of the zone to have the same load type as that of the given switch legs load type
        /// </summary>
        /// <param name="switchLegModelView"> switch leg</param>
        /// <param name="newLoadType"> Load type to be updated for each load</param>
        private void UpdateLoadTypeForAllLoadsOfZone(SwitchLegModelView switchLegModelView, Infrastructure.DomainObjectFramework.LoadType newLoadType)
        {
            // Requires the leg to have a zone. Types without switch-leg support change the zone's
            // lamp type; other types set the zone's LoadType and then reset levels. A rule failure
            // is shown, not rethrown.
            try
            {
                if (!newLoadType.SupportsSwitchLeg())
                {
                    switchLegModelView.AssociatedZone.ChangeLampType(newLoadType);
                }
                else
                {
                    // Read before the zone is retyped so the level check compares against the old
                    // type.
                    Infrastructure.DomainObjectFramework.LoadType originalAssignedLoadType = switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.LoadType;
                    switchLegModelView.AssociatedZone.LoadType = newLoadType;
                    UpdateEmergencyAndNightlight(switchLegModelView, originalAssignedLoadType, newLoadType);
                }
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Used to set Emergency level and Nightlight based load type
        /// </summary>
        protected void UpdateEmergencyAndNightlight(SwitchLegModelView switchLegModelView, Infrastructure.DomainObjectFramework.LoadType assignedFixtureLoadType, Infrastructure.DomainObjectFramework.LoadType selectedLoadType)
        {
            // For any target other than SwitchedSpaceyCh, defaults are reset only when the change
            // crosses between dimmable and switched. For example, dimmable to switched resets
            // them, and dimmable to dimmable does not. A leg without a zone resets only itself;
            // otherwise every leg in its zone is reset.
            if (selectedLoadType != Infrastructure.DomainObjectFramework.LoadType.SwitchedSpaceyCh)
            {
                // When user changing the switch leg load type from Non-Dimable to Dimable Or Dimable to Non-Dimable then updating the emergency level and Nightlight levels with default values 
                if ((assignedFixtureLoadType.IsLoadTypeDimmable() && selectedLoadType.IsLoadTypeSwitched()) || (assignedFixtureLoadType.IsLoadTypeSwitched() && selectedLoadType.IsLoadTypeDimmable()))
                {
                    if (switchLegModelView.AssociatedZone == null)
                    {
                        switchLegModelView.UpdateEmergencyAndNightlightWithDefaultValuesOnLoadTypeSwitch();
                    }
                    else
                    {
                        foreach (SwitchLegModelView switchLegItem in switchLegModelView.AssociatedZone.GetAssignedSwitchLegModelViews())
                            switchLegItem.UpdateEmergencyAndNightlightWithDefaultValuesOnLoadTypeSwitch();
                    }
                }

            }
            // A SwitchedSpaceyCh target always sets emergency level 100, on the given leg only,
            // with no dimmable or switched check.
            if (selectedLoadType == Infrastructure.DomainObjectFramework.LoadType.SwitchedSpaceyCh) //QSNRE - 6914: UI Does not display default :100% emergency level if switch leg type is changed to S/C
            {
                switchLegModelView.EmergencyLevel = 100;
            }
            //QSNRE-38382: S/C NL or Chime section slider is shown on UI for S/C switch-leg with multiple loads with emergency preset assignment 
            //updating emergency dependent properties incase switch-leg type is S/C or R or B
            if (selectedLoadType.SupportsEmergencyMode() || selectedLoadType.SupportsEmergencyOnlyWithEmergencyController())
            {
                // Raises a change notification so bindings re-read the emergency preset assignment
                // for types that support emergency operation.
                switchLegModelView.OnPropertyChanged(nameof(SwitchLegModelView.EmergencyModePresetAssignment));
            }
        }

        /// <summary>
        /// Returns false only when the user cancels. The prompt appears only if the leg's
        /// controller is an enclosure device at Position 7, its enclosure contains a TVM kit
        /// device, and the controller's compatible TVM interface can control the requested load
        /// type.
        /// </summary>
        protected bool AskForUserConfirmationWhenChangingLoadToTVMCompatibleLoad(SwitchLegModelView switchLegModelView, Infrastructure.DomainObjectFramework.LoadType loadType)
        {
            bool result = true;

            if(switchLegModelView.SwitchLegControllerAssignedTo != null)
            {
                //To see if the radio group is a TVM kit with multiple SLs
                EnclosureDeviceModelView enclosureDeviceModelView = switchLegModelView.SwitchLegControllerAssignedTo.DeviceModelView as EnclosureDeviceModelView;
                // Every device in the enclosure is cast to EnclosureDeviceModelView to check
                // IsTVMKit. The compatible interface is fetched twice: once for null, once for its
                // load list.
                if(enclosureDeviceModelView != null && enclosureDeviceModelView.Position == 7 &&
                   ((EnclosureModelView)enclosureDeviceModelView.ParentModelView).DeviceModelViewCollection.Any(enclosureDevice => ((EnclosureDeviceModelView)enclosureDevice).IsTVMKit) &&
                   switchLegModelView.SwitchLegControllerAssignedTo.SwitchLegControllerInfo.GetCompatibleTVMInterface() != null &&
                   switchLegModelView.SwitchLegControllerAssignedTo.SwitchLegControllerInfo.GetCompatibleTVMInterface().LoadInterfaceInfo.ControllableLoadTypeList.Contains(loadType))
                {
                    // The message comes from the VisualIdManager's I18N manager, while the hint
                    // comes from languageManager.
                    if(MessageDialogService.ShowOkCancel(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.TVMCompatibleLoadTypeSelectedMessage),
                            CustomDialogIcons.Information, languageManager.GetString(I18NStringKey.TVMCompatibleLoadTypeSelectedMessageHint)) == CustomDialogResults.Cancel)
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A null model view is ignored. For a fixture assignment, both the ten-volt prompt and the
        /// daylighting confirmation must pass, or the type stays unchanged without any message.
        /// </summary>
        private void ChangeLoadType(DomainObjectModelViewBase loadModelView, Infrastructure.DomainObjectFramework.LoadType changedLoadType)
        {
            if(loadModelView != null)
            {
                // The fixture is taken from the selected load, not from loadModelView. It is used
                // only for the non-assignment branch.
                FixtureModelView fixtureModelView = SelectedLoadViewModel.AssignedFixtureModelView;

                if (loadModelView.ObjectType == ObjectType.FixtureAssignment)
                {
                    var fixtureAssignment = (FixtureAssignmentModelView)loadModelView;
                    var switchLeg = fixtureAssignment.SwitchLegModelView;

                    //QSNRE-19380 - To show message for user to update connectivity info for the TVM in modules
                    if (DevicePropertiesChangeHandler.ShowMessageForExtraTenVoltModule(switchLeg, changedLoadType) != CustomDialogResults.Cancel)
                    {
                        //Show confirmation message for daylighting continuity or program after continuity being missing
                        if (DevicePropertiesChangeHandler.ConfirmUpdateLoadTypeForDaylight(switchLeg, changedLoadType))
                        {
                            fixtureAssignment.AssignedFixtureModelView.LoadType = changedLoadType;
                        }
                    }
                }
                else
                {
                    // Any other model view type changes the selected load's fixture.
                    fixtureModelView.LoadType = changedLoadType;
                }
            }
        }

        /// <summary>
        /// Shows an information message when the interface change increases the PHPM count. No
        /// model value is changed.
        /// </summary>
        private void OnAssignedInterfaceChanged(AssignedInterfaceChangedEventArgs e)
        {
            if (QuantumResiUtilities.IsPHPMCountIncreased(e))
            {
                string message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HPPlusMismatch);
                MessageDialogService.ShowInformation(message);
            }
        }

        #endregion

        #region Command Callbacks

        /// <summary>
        /// A zone with more than one zonable simply loses this leg. For the last load, the user is
        /// asked first: Yes deletes the zone, and No leaves leg and zone as they are. The zone name
        /// fills both slots of the message format.
        /// </summary>
        private void UnassignFromZone(object parameter)
        {
            SwitchLegModelView switchLegModelView = parameter as SwitchLegModelView;

            if (switchLegModelView != null)
            {
                ZoneModelView zone = switchLegModelView.AssociatedZone;
                if (zone != null)
                {
                    if (zone.AssociatedZonableModelViewCollection.Count > 1)
                    {
                        zone.UnassignSwitchLeg(switchLegModelView);
                    }
                    else
                    {
                        string message = languageManager.GetString(
                            I18NStringKey.ConfirmUnassignSwitchLegWhichIsTheLastLoadInTheZone,
                            zone.Name,
                            zone.Name);

                        if (MessageDialogService.ShowYesNo(
                            message,
                            CustomDialogIcons.Question) == CustomDialogResults.Yes)
                        {
                            // Zones created for stairwell fixtures have no associated load modelviews. 
                            // Assert: there are no other zonables owned by this zone.
                            if (zone.IsStairwellLoadZone)
                                zone.DeleteZoneAndAssociatedZonables();
                            else
                                zone.Delete();
                        }
                    }

                    // Commands are refreshed whichever branch ran, including when the user
                    // answered No.
                    if(UnassignSwitchLegFromZoneCommand != null)
                    {
                        UnassignSwitchLegFromZoneCommand.RaiseCanExecuteChanged();
                    }

                    this.RaiseCanExecuteChanged(this.OpenWhereProgrammedWindowCommand);
                }
            }
        }
        /// <summary>
        /// Availability depends on the selected switch leg, not on the sender.
        /// </summary>
        private bool CanExecuteUnassignFromZone(object sender)
        {
            // The selected load has to be associated to a zone
            if (SelectedSwitchLegModelView != null && SelectedSwitchLegModelView.AssociatedZone != null)
                return true;

            return false;
        }

        /// <summary>
        /// When the clipboard is cleared, both paste commands re-query their availability. Each is
        /// checked for null first because it may not exist yet.
        /// </summary>
        protected void OnClipboardClear(object parameter)
        {
            if(this.PasteCommand != null)
            {
                this.PasteCommand.RaiseCanExecuteChanged();
            }
            if(this.PasteZoneCommand != null)
            {
                this.PasteZoneCommand.RaiseCanExecuteChanged();
            }
        }

        #region QSNRE-38454: Show/hide functionality for all load on right side of grid
        /// <summary>
        /// Publishes a ToggleLoadViews UI communication event carrying true to show or hide the
        /// load columns.
        /// </summary>
        public void ToggleLoadViews(object parameter)
        {
            UICommunicationEventArgs arguments = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ToggleLoadViews, true);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(arguments);
        }
        #endregion

        /// <summary>
        /// Determines whether the DeleteFixtureAssignmentCommand can execute based on the selected item.
        /// </summary>
        /// <param name="sender"></param>
        /// <returns>True if the command can execute; false otherwise.</returns>
        private bool CanExecuteDeleteFixtureAssignment(object sender)
        {
            // Enabled either for a fixture assignment passed as sender or when the selected load
            // is one.
            return sender is FixtureAssignmentModelView || ((SelectedLoadViewModel != null) && SelectedLoadViewModel.LoadModelView is FixtureAssignmentModelView);
        }

        /// <summary>
        /// Removes the selected Fixture Assignment
        /// </summary>
        protected void DeleteSelectedFixtureAssignment(object parameter)
        {
            // If passing in a modelview into the argument, then that implies it that an item has been selected in the data grid
            DomainObjectModelViewBase modelView = parameter as DomainObjectModelViewBase;
            // When the parameter is not a model view, the selected load is used, so
            // SelectedLoadViewModel must then be set.
            if (modelView == null)
            {
                modelView = this.SelectedLoadViewModel.LoadModelView;
            }

            // Cancel is the prominent button, and the message names the parent model view. Only
            // Delete goes ahead, and rule failures are shown.
            if (MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.ConfirmDeletingSwitchLeg, modelView.ParentModelView.Name), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete)
            {
                try
                {
                    modelView.Delete();
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
            }
        }

        // Making BelridorNumericBox two way valued. Actually, we need to change the data source of BelridorNumericBox.
        // But BelridorNumericBox is the part of the common wpf control library and to avoid multiple references its using that way for now.
        protected void EditEmergencyLevel(object parameter)
        {
            // Only legs holding mixed emergency fixtures accept this. The value is written as text
            // into the EmergencyLevel property.
            if (SelectedSwitchLegModelView != null && SelectedSwitchLegModelView.ContainsMixedEmergencyFixtures)
            {
                EmergencyLevel = parameter.ToString();
            }
        }

        #region Interface Assignment

        /// <summary>
        /// Invoked when one of the devices interface is updated.
        /// </summary>
        /// <param name="parameters"></param>
        private void InterfaceUpdated(object parameters)
        {
            // Expects a two-item list: the new interface value at index 0 and the switch leg at
            // index 1. Any other shape is ignored.
            if (parameters is List<object>)
            {
                var list = (parameters as List<object>);
                if (list.Count == 2)
                {
                    // The change is replayed as an edit of the Interface column through the same
                    // path as a grid cell edit.
                    DataGridCellArgs args = default(DataGridCellArgs);
                    args.ColumnIdentifier = "Interface";
                    args.DataContext = list[1] as SwitchLegModelView;
                    args.NewValue = list[0];
                    LoadPropertyModified(args);
                }
            }
        }

        /// <summary>
        /// Invoked when user performs a cut action to create a copy of the selected switchleg control.
        /// </summary>
        /// <param name="eventArgs"> contains the switchleg data associated with the item.</param>
        protected virtual void OnCutSwitchLeg(UICommunicationEventArgs eventArgs)
        {
            // Cut passes true and copy passes false to the same clipboard setter. Data that is not
            // a switch leg is ignored.
            if (eventArgs.Data is SwitchLegModelView)
            {
                this.SetSwitchLegAsClipboardData(eventArgs.Data as SwitchLegModelView, true);
            }
        }

        /// <summary>
        /// Invoked when user performs a copy action to create a copy of the selected switchleg control.
        /// </summary>
        /// <param name="eventArgs"> contains the switchleg data associated with the item.</param>
        protected virtual void OnCopySwitchLeg(UICommunicationEventArgs eventArgs)
        {
            if (eventArgs.Data is SwitchLegModelView)
            {
                this.SetSwitchLegAsClipboardData(eventArgs.Data as SwitchLegModelView, false);
            }
        }

        /// <summary>
        /// Invoked when user performs a paste action to create a copy of the selected switchleg control.
        /// </summary>
        /// <param name="eventArgs"> contains the switchleg data associated with the item.</param>
        protected virtual void OnPasteSwitchLeg(UICommunicationEventArgs eventArgs)
        {
            // Unlike cut and copy, the event data goes to Paste without a type check.
            this.Paste(eventArgs.Data);
        }

        #endregion

        #endregion
    }
}
