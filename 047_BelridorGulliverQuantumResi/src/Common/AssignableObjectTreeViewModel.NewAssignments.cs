/*
 * Creates and removes preset assignments for items chosen in the assignable-object tree, and
 * formats level values for display. A toggle request starts in
 * AddRemovePresetAssignmentForAssignableObject: if the item already has an assignment for the
 * current command group, that assignment is removed and the active count goes down by one.
 * Otherwise GetNewPresetAssignmentForAssignableObject picks a command type, command group,
 * optional grid position and default-or-new level for the item's object type, then falls back to a
 * chain of control-type rules. The shared fields currentCmdGroupToCreateNewPresetAssignment and
 * the handler's DefaultAssignmentCommandGroup carry the chosen group between calls. The display
 * helpers turn an integer level into kelvin, percent, parameter-list or plain text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Defines the <see cref="AssignableObjectTreeViewModel" />
    /// </summary>
    public partial class AssignableObjectTreeViewModel : TreeViewModel
    {
        #region Private Methods
        /// <summary>
        /// Gets new preset assignment for assignable object.
        /// </summary>
        /// <param name="assignableObjectModelView">The assignableObjectModelView<see cref="AssignableObjectModelViewBase"/></param>
        /// <returns> The preset assignment for assignable object model view that needs to be added.</returns>
        private PresetAssignmentModelView? GetNewPresetAssignmentForAssignableObject(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Stays null when either guard below fails, so callers must expect a null result.
            PresetAssignmentModelView? presetAssignmentModelView = null;

            // Both guards must return true before anything is added. Because of &&, the
            // security-mode conflict check runs only after the first check has passed. If either
            // fails, no assignment is created and the method returns null.
            if (CheckIfCanCreateNewPresetAssignmentAndDeleteOld(assignableObjectModelView) && CheckNewPresetAssignmentConflictsWithSecurityModeAssignment(assignableObjectModelView))
            {
                // The flag decides whether the follow-up work at the end runs: property fix-ups,
                // incrementing the active count and the IsSharedSceneSupported notification. It
                // starts true only when the item has no associated assignment yet. Several cases
                // below recompute it for the specific command group they create.
                bool updateCmdGroup = true;
                if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null)
                {
                    updateCmdGroup = false;
                }

                // A case that leaves the result null, such as a non-venetian shade group or an
                // unmatched occupancy group, is handled by the fallback chain after the switch.
                switch (assignableObjectModelView.ObjectType)
                {
                    #region ShadeGroup
                    case ObjectType.ShadeGroup:

                     // A tilt assignment is created only for a venetian shade programmed in
                     // single-scene or shade-toggle mode, and only when the item has no associated
                     // assignment. Every other shade group leaves the result null and gets the
                     // generic assignment further down.
                     if (CheckIfVenetianShadeIsProgrammedForSingleSceneOrShadeToggle(assignableObjectModelView) && updateCmdGroup)
                     {
                     if (SelectedProgrammingModelView.ProgrammingModelType == ProgrammingModelType.ShadeToggle)
                     {
                     presetAssignmentModelView = SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.GoToShadeLevelWithTilt);
                     }
                     else
                     {
                     presetAssignmentModelView = SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.GoToShadeLevelWithTilt);
                     }
                     // The affected property is set to tilt level, and Level is then set to that
                     // enum's integer value, so the two always agree on a newly created tilt
                     // assignment.
                     presetAssignmentModelView.VenetianBlindAffectedValue = VenetianBlindAffectedProperties.AffectsTiltLevel;
                     presetAssignmentModelView.Level = (int)presetAssignmentModelView.VenetianBlindAffectedValue;
                     }
                     break;

                    #endregion

                    #region TimeClockEventGroup

                    case ObjectType.TimeClockEventGroup:

                        // Time-clock events always get an Event command.
                        // UpdatePropertiesForNewPresetAssignment later forces their Level to 1
                        // when the flag is set.
                        presetAssignmentModelView = SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.Event);

                        break;

                    #endregion

                    #region SwitchedOutlet

                    case ObjectType.SwitchedOutlet:

                        // When the default-values rule applies, a switched outlet gets the
                        // default-off assignment. Otherwise it gets a GotoSwitchedLevel command.
                        if (this.ShouldPresetAssignmentHaveDefaultValues())
                        {
                            presetAssignmentModelView = SelectedPresetModelView.AddDefaultOffPresetAssignment(assignableObjectModelView);
                        }
                        else
                        {
                            presetAssignmentModelView = SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.GotoSwitchedLevel);
                        }

                        break;

                    #endregion

                    #region OccupancyGroup

                    case ObjectType.OccupancyGroup:

                        OccupancyGroupModelView occupancyGroupModelView = assignableObjectModelView as OccupancyGroupModelView;

                        // The group comes from the current command group unless that is Unknown, in
                        // which case the handler's stored default is used. A non-Unknown group is
                        // written back as the default, so a later add made while the current group
                        // is Unknown reuses it. Example: pick OccupancyState once, and the next add
                        // with Unknown also uses OccupancyState.
                        AssignmentCommandGroup cmdGroupToAssign = this.currentCmdGroupToCreateNewPresetAssignment;

                        if (this.currentCmdGroupToCreateNewPresetAssignment == AssignmentCommandGroup.Unknown)
                        {
                            cmdGroupToAssign = this.AssignObjectTypeHandler.DefaultAssignmentCommandGroup;
                        }
                        else
                        {
                            this.AssignObjectTypeHandler.DefaultAssignmentCommandGroup = cmdGroupToAssign;
                        }

                        if (ShouldPresetAssignmentHaveDefaultValues())
                        {
                            // On the default-values path, the flag follows whether an
                            // unoccupied-level assignment already exists, whichever group was
                            // chosen above.
                            updateCmdGroup = occupancyGroupModelView.UnoccupiedLevelAssociatedPresetAssignment == null;
                            presetAssignmentModelView = this.SelectedPresetModelView.AddDefaultOffPresetAssignment(assignableObjectModelView, cmdGroupToAssign);
                        }
                        else
                        {
                            // The switch maps each occupancy group to the setter 036's table offers
                            // for it, with evaluate as the group's IsOccupyWithEvaluate defaults to.
                            // Any other group leaves the result null, and the item then falls to
                            // the fallback chain.
                            switch (cmdGroupToAssign)
                            {
                                case AssignmentCommandGroup.OccupiedLevel:
                                    updateCmdGroup = occupancyGroupModelView.OccupiedLevelAssociatedPresetAssignment == null;
                                    presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.SetOccupiedLevelAndEvaluate, AssignmentCommandGroup.OccupiedLevel);
                                    break;
                                case AssignmentCommandGroup.OccupancyState:
                                    updateCmdGroup = occupancyGroupModelView.OccupiedLevelAssociatedPresetAssignment == null;
                                    presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.SetAfterHoursState, AssignmentCommandGroup.OccupancyState);
                                    break;
                                case AssignmentCommandGroup.UnoccupiedLevel:
                                    updateCmdGroup = occupancyGroupModelView.UnoccupiedLevelAssociatedPresetAssignment == null;
                                    presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.SetUnoccupiedLevelAndEvaluate, AssignmentCommandGroup.UnoccupiedLevel);
                                    break;
                                default:
                                    break;
                            }
                        }

                        break;

                    #endregion

                    #region LightingZone

                    case ObjectType.LightingZone:

                        // A lighting zone in zone-state mode takes its command group the same way
                        // the occupancy case does: current group first, then the stored default,
                        // with a non-Unknown current group saved back as the default.
                        if (this.SelectedAssignObjectType == AssignObjectType.LightingZoneState)
                        {
                            AssignmentCommandGroup assignCmdGrp = this.currentCmdGroupToCreateNewPresetAssignment;

                            if (this.currentCmdGroupToCreateNewPresetAssignment == AssignmentCommandGroup.Unknown)
                            {
                                assignCmdGrp = this.AssignObjectTypeHandler.DefaultAssignmentCommandGroup;
                            }
                            else
                            {
                                this.AssignObjectTypeHandler.DefaultAssignmentCommandGroup = assignCmdGrp;
                            }

                            // The count and property fix-ups happen only when the zone has no
                            // assignment in this particular group yet. A second group on the same
                            // zone is treated as new for that group.
                            updateCmdGroup = !AssignObjectTypeHandler.IsPresetAssignmentAssociatedWithAssignableObject(assignableObjectModelView, assignCmdGrp);
                            if (ShouldPresetAssignmentHaveDefaultValues())
                            {
                                presetAssignmentModelView = this.SelectedPresetModelView.AddDefaultOffPresetAssignment(assignableObjectModelView, assignCmdGrp);
                            }
                            else
                            {
                                // The SwitchedLevel group gets a GotoSwitchedLevel command. Every
                                // other group, including the stored default, gets a GotoLevel
                                // command.
                                presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(
                                                                                                   assignableObjectModelView,
                                                                                                   assignCmdGrp == AssignmentCommandGroup.SwitchedLevel ? AssignmentCommandType.GotoSwitchedLevel : AssignmentCommandType.GotoLevel,
                                                                                                   assignCmdGrp);
                            }
                        }
                        // Code below uses for "switch outlet" case
                        else if (this.ShouldPresetAssignmentHaveDefaultValues())
                        {
                            // Outside zone-state mode a lighting zone is always placed in the
                            // ReceptacleSwitch group. It is either default-off or, without default
                            // values, a GotoSwitchedLevel command (036's table for ReceptacleSwitch).
                            presetAssignmentModelView = this.SelectedPresetModelView.AddDefaultOffPresetAssignment(assignableObjectModelView, AssignmentCommandGroup.ReceptacleSwitch);
                        }
                        else
                        {
                            presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.GotoSwitchedLevel, AssignmentCommandGroup.ReceptacleSwitch);
                        }

                        break;

                    #endregion

                    #region LightingMasterControlStationDevice

                    case ObjectType.LightingMasterControlStationDevice:

                        // Only control-station-state programming of master or active/inactive
                        // control station devices is handled here. Any other combination leaves
                        // the result null for the fallback chain.
                        if (this.SelectedAssignObjectType == AssignObjectType.ControlStationState && (assignableObjectModelView.ControlType == ControlType.LightingMasterControlStationDevice || assignableObjectModelView.ControlType == ControlType.LightingActiveInactiveControlStationDevice))
                        {
                            updateCmdGroup = !AssignObjectTypeHandler.IsPresetAssignmentAssociatedWithAssignableObject(assignableObjectModelView, this.currentCmdGroupToCreateNewPresetAssignment);
                            // KeyPadLockState with SceneAsLevel is used for every current group except
                            // StatusIntensity and BacklightIntensity, including Unknown.
                            AssignmentCommandType commandType = AssignmentCommandType.SceneAsLevel;
                            AssignmentCommandGroup assignGroup = AssignmentCommandGroup.KeyPadLockState;
                            if (this.currentCmdGroupToCreateNewPresetAssignment == AssignmentCommandGroup.StatusIntensity)
                            {
                                commandType = AssignmentCommandType.SetStatusIntensity;
                                assignGroup = this.currentCmdGroupToCreateNewPresetAssignment;
                            }
                            else if (this.currentCmdGroupToCreateNewPresetAssignment == AssignmentCommandGroup.BacklightIntensity)
                            {
                                commandType = AssignmentCommandType.SetBacklightIntensity;
                                assignGroup = this.currentCmdGroupToCreateNewPresetAssignment;
                            }

                            // A non-negative value is a grid position that keeps a device's
                            // dimmed, active and inactive rows together. -1 means the assignment
                            // is added through the overloads that take no position.
                            int sortOrder = this.GetIndexOfPresetAssignmentToAdd(assignableObjectModelView, assignGroup);

                            if (ShouldPresetAssignmentHaveDefaultValues())
                            {
                                if (sortOrder >= 0)
                                {
                                    presetAssignmentModelView = this.SelectedPresetModelView.AddDefaultOffPresetAssignment(sortOrder, assignableObjectModelView, assignGroup);
                                }
                                else
                                {
                                    presetAssignmentModelView = this.SelectedPresetModelView.AddDefaultOffPresetAssignment(assignableObjectModelView, assignGroup);
                                }
                            }
                            else
                            {
                                if (sortOrder >= 0)
                                {
                                    presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(sortOrder, assignableObjectModelView, commandType, assignGroup);
                                }
                                else
                                {
                                    presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, commandType, assignGroup);
                                }
                            }
                        }
                        break;
                    #endregion LightingMasterControlStationDevice

                    #region FanController
                    case ObjectType.FanController:

                        presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.GotoSpeed);
                        break;
                    #endregion FanController
                    default:
                        break;
                }

                // The fallback chain is tried in order and the first matching rule wins. For
                // example, a lockable device in control-station state never reaches the
                // default-values rule.
                if (presetAssignmentModelView == null)
                {
                    // This is non-null only when this instance is the security-mode subclass,
                    // which enables the locking-assignment branches below.
                    SecurityModeAssignableObjectTreeViewModel? securityModeAssignableObjectTreeViewModel = this as SecurityModeAssignableObjectTreeViewModel;

                    if (assignableObjectModelView.ControlType == ControlType.LockableDevice && this.selectedAssignObjectType == AssignObjectType.ControlStationState)
                    {
                        // Quantum Resi and RadioRa3 products use GotoLevelWithOptions for lockable
                        // devices, as 036's table offers them. Other products use GoToLockState; both use the
                        // KeyPadLockState group.
                        if (this.CurrentProductType.IsQuantumResiOrRadioRa3())
                        {
                            presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.GotoLevelWithOptions, AssignmentCommandGroup.KeyPadLockState);
                        }
                        else
                        {
                            presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.GoToLockState, AssignmentCommandGroup.KeyPadLockState);
                        }
                    }
                    else if (this.ShouldPresetAssignmentHaveDefaultValues())
                    {
                        if (securityModeAssignableObjectTreeViewModel != null && IsAssignableObjectSupportedForLockingOption(assignableObjectModelView))
                        {
                            // An existing assignment for a lockable zone is reused rather than
                            // adding a second one. A new GotoLevelWithOptions (lock options) assignment is created only when
                            // none is found.
                            presetAssignmentModelView = this.SelectedPresetModelView.GetPresetAssignment(assignableObjectModelView);

                            if (presetAssignmentModelView == null)
                            {
                                presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.GotoLevelWithOptions);
                            }
                        }
                        else
                        {
                            presetAssignmentModelView = this.SelectedPresetModelView.AddDefaultOffPresetAssignment(assignableObjectModelView);
                        }
                    }
                    else if (assignableObjectModelView.ControlType == ControlType.Color)
                    {
                        // Color and white-tuning controls start as unaffected assignments in their
                        // own scene group, so no level is set on them yet.
                        presetAssignmentModelView = this.SelectedPresetModelView.AddNewUnaffectedPresetAssignment(assignableObjectModelView, AssignmentCommandGroup.LoadState);
                    }
                    else if (assignableObjectModelView.ControlType == ControlType.WhiteTuning)
                    {
                        presetAssignmentModelView = this.SelectedPresetModelView.AddNewUnaffectedPresetAssignment(assignableObjectModelView, AssignmentCommandGroup.CCTOnly);
                    }
                    else if (securityModeAssignableObjectTreeViewModel != null && IsAssignableObjectSupportedForLockingOption(assignableObjectModelView))
                    {
                        presetAssignmentModelView = this.SelectedPresetModelView.GetPresetAssignment(assignableObjectModelView);

                        if (presetAssignmentModelView == null)
                        {
                            presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.GotoLevelWithOptions);
                        }
                    }
                    else if (SupportedProgramAction == ProgramAction.DefineLoadShed
                          && assignableObjectModelView.ControlType.DoesSupportLoadShed())
                    {
                        presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.LoadShed, AssignmentCommandGroup.GreenTrimGroup);
                    }
                    else if (this.AllowSecurityProgrammingOnSecurityInput  && IsAssignableObjectSupportedForLockingOption(assignableObjectModelView))
                    {
                        presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView, AssignmentCommandType.GotoLevelWithOptions);
                    }
                    else
                    {
                        // Any item not matched above gets the generic assignment, so this chain
                        // always assigns the result.
                        presetAssignmentModelView = this.SelectedPresetModelView.AddNewPresetAssignment(assignableObjectModelView);
                    }
                }
                // This runs for every assignment created here, whether or not the count and
                // property updates below run.
                this.UpdateLevelIfGroupProgrammingIsEnabled(presetAssignmentModelView, assignableObjectModelView);

                if (updateCmdGroup)
                {
                    this.UpdatePropertiesForNewPresetAssignment(presetAssignmentModelView);

                    if (this.SelectedAssignObjectType != AssignObjectType.Group)
                    {
                        // This increment of 1 is balanced by the -1 in
                        // AddRemovePresetAssignmentForAssignableObject when the assignment is
                        // removed. Group assign types skip the count in both directions only here,
                        // so the two paths must stay consistent.
                        this.AssignObjectTypeHandler.UpdateTheActiveAssignableObjectCount(this.SelectedPresetModelView, assignableObjectModelView, presetAssignmentModelView.AssignmentCommandGroup, 1);
                    }

                    // The shared-scene support flag may change once an assignment is added, so
                    // bound views are told to re-read it.
                    RaisePropertyChangedEvent("IsSharedSceneSupported");
                }
            }

            return presetAssignmentModelView;
        }

        /// <summary>
        /// The GetIndexOfPresetAssignmentToAdd
        /// </summary>
        /// <param name="assignableObjectModelView"> assignableObjectModelView.</param>
        /// <param name="assignmentCommandGroup"> assignmentCommandGroup.</param>
        /// <returns>The <see cref="int"/> sort order</returns>
        private int GetIndexOfPresetAssignmentToAdd(AssignableObjectModelViewBase assignableObjectModelView, AssignmentCommandGroup assignmentCommandGroup)
        {
            // The method returns -1 unless a position is found, and the caller then appends the
            // assignment without a position.
            PresetAssignmentModelView? presetAssignmentToAddInGrid = null;
            int sortOrderOfPresetAssignmentToAddInGrid = -1;

            // Only control station devices that support active/inactive intensity get an ordered
            // position. All other items return -1.
            if ((assignableObjectModelView is ControlStationDeviceModelView controlStationDeviceModelView) && controlStationDeviceModelView.SupportsActiveInactiveIntensity)
            {
                switch (assignmentCommandGroup)
                {
                    case AssignmentCommandGroup.StatusIntensity:
                        // StatusIntensity goes at the position of the device's first row in collection
                        // order. If that row is the dimmed scene, it goes one past it instead.
                        // Example: a dimmed row with SortOrder 4 gives 5; an inactive first row
                        // with SortOrder 4 gives 4, placing the active row ahead of it.
                        presetAssignmentToAddInGrid = this.SelectedPresetModelView.PresetAssignmentModelViewCollection.FirstOrDefault(pa => pa.AssignableObjectModelView == assignableObjectModelView);
                        if (presetAssignmentToAddInGrid != null)
                        {
                            sortOrderOfPresetAssignmentToAddInGrid = presetAssignmentToAddInGrid.SortOrder;
                            if (presetAssignmentToAddInGrid.AssignmentCommandGroup == AssignmentCommandGroup.KeyPadLockState)
                            {
                                sortOrderOfPresetAssignmentToAddInGrid = presetAssignmentToAddInGrid.SortOrder + 1;
                            }
                        }

                        break;

                    case AssignmentCommandGroup.BacklightIntensity:
                        // BacklightIntensity always goes right after the device's last row. Example:
                        // rows at 4 and 5 give 6. With no existing row it returns -1.
                        presetAssignmentToAddInGrid = this.SelectedPresetModelView.PresetAssignmentModelViewCollection.LastOrDefault(pa => pa.AssignableObjectModelView == assignableObjectModelView);
                        if (presetAssignmentToAddInGrid != null)
                        {
                            sortOrderOfPresetAssignmentToAddInGrid = presetAssignmentToAddInGrid.SortOrder + 1;
                        }

                        break;

                    case AssignmentCommandGroup.KeyPadLockState:
                        // KeyPadLockState takes the position of the device's first row, so it lands
                        // ahead of any active or inactive rows already present.
                        presetAssignmentToAddInGrid = this.SelectedPresetModelView.PresetAssignmentModelViewCollection.FirstOrDefault(pa => pa.AssignableObjectModelView == assignableObjectModelView);
                        if (presetAssignmentToAddInGrid != null)
                        {
                            sortOrderOfPresetAssignmentToAddInGrid = presetAssignmentToAddInGrid.SortOrder;
                        }

                        break;

                    default:
                        break;
                }
            }

            return sortOrderOfPresetAssignmentToAddInGrid;
        }

        internal static bool IsAssignableObjectSupportedForLockingOption(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // True only for a zone whose load is not DMX and whose control type supports locking
            // options. Any non-zone item, such as an area or group, returns false.
            return assignableObjectModelView is ZoneModelView zoneModelView &&
                   !zoneModelView.LoadType.IsDMXLoad() &&
                   zoneModelView.ControlType.DoesSupportLockingOptions();
        }

        /// <summary>
        /// Indicates whether venetian shade tilt level is added or not.
        /// </summary>
        /// <param name="assignableObjectModelView">The assignableObjectModelView<see cref="AssignableObjectModelViewBase"/></param>
        /// <returns>True if venetian shade tilt level is added, else false.</returns>
        private bool CheckIfVenetianShadeIsProgrammedForSingleSceneOrShadeToggle(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // The shade-group cast is reached only when the programming-model test passes, because
            // && short-circuits. It throws for items that are not ShadeGroupModelView, so callers
            // pass only shade groups, as the ShadeGroup case does.
            return ((this.IsSingleSceneProgrammingModelTypeSelected || (this.SelectedProgrammingModelView != null && this.SelectedProgrammingModelView.LightingControlType == LightingControlType.ShadeButton))
                    && ((ShadeGroupModelView)assignableObjectModelView).ShadeType == ShadeType.VenetianShade);
        }

        private void UpdateInCompatibleLevelValuesForOccupancy(PresetAssignmentModelView newPresetAssignmentModelView)
        {
            // If the current Level matches no DisplayValue in the assignment's level parameters,
            // it is replaced: 3 becomes 1 and any other unmatched value becomes 3. The replacement
            // is not re-checked against the list.
            if (!newPresetAssignmentModelView.LevelParameterCollection.Any(parameter => parameter.DisplayValue == newPresetAssignmentModelView.Level))
            {
                if (newPresetAssignmentModelView.Level == 3)
                {
                    newPresetAssignmentModelView.Level = 1;
                }
                else
                {
                    newPresetAssignmentModelView.Level = 3;
                }
            }
        }

        /// <summary>
        /// Updates the properties for new preset assignment.
        /// </summary>
        /// <param name="newPresetAssignmentModelView"> The new preset assignment model view.</param>
        protected virtual void UpdatePropertiesForNewPresetAssignment(PresetAssignmentModelView newPresetAssignmentModelView)
        {
            // Virtual so derived tree view models can adjust new assignments. It is called only
            // when the new-assignment flag in GetNewPresetAssignmentForAssignableObject is true.
            if (newPresetAssignmentModelView.AssignableObjectModelView.ObjectType == ObjectType.OccupancyGroup)
            {
                UpdateInCompatibleLevelValuesForOccupancy(newPresetAssignmentModelView);
            }
            else if (newPresetAssignmentModelView.AssignableObjectModelView.ObjectType is ObjectType.TimeClockEventGroup)
            {
                // Time-clock event assignments always start at level 1, whatever value they were
                // created with.
                newPresetAssignmentModelView.Level = 1;
            }
        }

        /// <summary>
        /// Adds the removePresetAssignment for assignableObjectModelView.
        /// </summary>
        /// <param name="assignableObjectModelView"> The assignable Object ModelView.</param>
        private void AddRemovePresetAssignmentForAssignableObject(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // The UI event is published before any decision is made, so listeners hear of every
            // toggle, whether it ends in an add or a remove.
            var uiCommunicationEventArgs = new UICommunicationEventArgs(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.AddPresetAssignmentForAssignableObject);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);

            // When the item already holds an assignment in the current command group, the call
            // acts as a remove. The count is decremented before the assignment is removed, and the
            // early return skips group programming.
            if (this.AssignObjectTypeHandler.IsPresetAssignmentAssociatedWithAssignableObject(assignableObjectModelView, this.currentCmdGroupToCreateNewPresetAssignment))
            {
                this.AssignObjectTypeHandler.UpdateTheActiveAssignableObjectCount(this.SelectedPresetModelView, assignableObjectModelView, currentCmdGroupToCreateNewPresetAssignment, -1);
                this.AssignObjectTypeHandler.RemovePresetAssignment(assignableObjectModelView, this.SelectedPresetModelView, this.currentCmdGroupToCreateNewPresetAssignment);
                this.RemovePresetAssignmentForGroupProgrammingIfRequired(assignableObjectModelView);
                return;
            }
            // if not associated with preset and assign object type is Zone State preset.
            else if (this.SelectedAssignObjectType == AssignObjectType.ZoneState && assignableObjectModelView is ZoneModelView zoneModelView)
            {
                try
                {
                    // Zone-state zones are created inside a try block so that a missing
                    // zone-to-load assignment can be reported for the zone's area path instead of
                    // failing the whole toggle.
                    PresetAssignmentModelView newPresetAssignmentModelView = this.GetNewPresetAssignmentForAssignableObject(assignableObjectModelView);
                    this.AssignObjectTypeHandler.AssociatePresetAssignmentWithAssignableObject(assignableObjectModelView, newPresetAssignmentModelView);
                }
                catch (PreValidationException ex)
                {
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MissingZonePPSToLoadAssignment)
                    {
                        this.HandleIfAssignableObjectCouldNotBeProgrammed(assignableObjectModelView, assignableObjectModelView.ParentModelView.FullPathWithoutRootArea);
                    }
                    else
                    {
                        // Any other pre-validation error is rethrown with its original stack
                        // trace.
                        throw;
                    }
                }
            }
            else
            {
                // For all other items, the result of GetNewPresetAssignmentForAssignableObject is
                // linked to the item through the handler.
                PresetAssignmentModelView newPresetAssignmentModelView = this.GetNewPresetAssignmentForAssignableObject(assignableObjectModelView);

                // if not associated with preset
                this.AssignObjectTypeHandler.AssociatePresetAssignmentWithAssignableObject(assignableObjectModelView, newPresetAssignmentModelView);
            }

            // Runs after every add path, including one where the missing-assignment error was
            // handled, but never after a remove.
            this.PerformGroupProgrammingIfRequired(assignableObjectModelView);
        }

        /// <summary>
        /// Indicates whether preset assignment can be added for respective assignable object or not.
        /// </summary>
        /// <param name="assignableObjectModelView">The AssignableObjectModelViewBase<see cref="AssignableObjectModelViewBase"/></param>
        /// <returns> The <see cref="bool"/></returns>
        private bool CanAddPresetAssignment(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // The method starts from true, and only the checks below can set it to false.
            bool canAddPresetAssignment = true;

            // Load-shed definition skips the zone capacity checks. The emergency-override rule
            // further down still applies.
            if (this.SelectedProgramAction != ProgramAction.DefineLoadShed)
            {
                IList<ControlType> lightingZoneControlTypes = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[AssignObjectType.ZoneState];

                if (assignableObjectModelView is AreaModelView areaModelView)
                {
                    if (this.SelectedAssignObjectType == AssignObjectType.ZoneState)
                    {
                        // For an area in zone-state mode, only the first zone with a zone-state
                        // control type is tested. An area with no such zone is allowed.
                        var firstZoneModelView = areaModelView.ZoneModelViewCollection.FirstOrDefault(z => lightingZoneControlTypes.Contains(z.ControlType));
                        canAddPresetAssignment = firstZoneModelView == null || this.SelectedPresetModelView.CanAddPresetAssignment(firstZoneModelView);
                    }
                    else if (this.SelectedAssignObjectType == AssignObjectType.Group)
                    {
                        // In group mode the area itself is tested, not its zones.
                        canAddPresetAssignment = this.SelectedPresetModelView.CanAddPresetAssignment(assignableObjectModelView);
                    }
                }
                else if (assignableObjectModelView is ZoneModelView zoneModelView)
                {
                    // A zone is tested only when its control type is one of the zone-state control
                    // types. Other zones stay allowed.
                    if (lightingZoneControlTypes.Contains(zoneModelView.ControlType))
                    {
                        canAddPresetAssignment = this.SelectedPresetModelView.CanAddPresetAssignment(assignableObjectModelView);
                    }
                }
            }

            // This rule runs after, and can override, the results above. A leaf area with no
            // assigned NLO is refused in emergency-override mode, while non-leaf areas and
            // non-area items keep their earlier result.
            if (this.SelectedAssignObjectType == AssignObjectType.EmergencyOverride)
            {
                var areaModelView = assignableObjectModelView as AreaModelView;

                if (areaModelView != null)
                {
                    if (areaModelView.IsLeaf && !areaModelView.HasAssignedNLO)
                    {
                        canAddPresetAssignment = false;
                    }
                }
            }

            return canAddPresetAssignment;
        }

        /// <summary>
        /// Gets the color level value for Area Node.
        /// </summary>
        /// <returns>The Level value for color.</returns>
        private string GetColorLevelValueForAreaNode()
        {
            // The method returns an empty string outside zone-state mode or when no color level is
            // selected.
            string colorLevelValue = string.Empty;
            if (this.SelectedAssignObjectType == AssignObjectType.ZoneState)
            {
                if (this.SelectedColorLevelValue != null)
                {
                    colorLevelValue = this.SelectedColorLevelValue.DisplayString;
                }
            }

            return colorLevelValue;
        }

        /// <summary>
        /// Gets the color temp level value for Area Node.
        /// </summary>
        /// <returns>The Level value for color temp.</returns>
        private string GetColorTempLevelValueForAreaNode()
        {
            // The method returns an empty string outside zone-state mode or when no color
            // temperature is selected.
            string colorTempLevelValue = string.Empty;
            if (this.SelectedAssignObjectType == AssignObjectType.ZoneState)
            {
                if (this.SelectedColorTempValue != null)
                {
                    colorTempLevelValue = this.SelectedColorTempValue.DisplayString;
                }
            }

            return colorTempLevelValue;
        }


        /// <summary>
        /// Gets the text for parameter value display object.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="assignmentCommandType">Type of the assignment command.</param>
        /// <returns>
        /// The <see cref="ParameterValueDisplayObject"/>.
        /// </returns>
        protected ParameterValueDisplayObject GetParameterValueDisplayObjectForAssignmentCommandType(int level, AssignmentCommandType assignmentCommandType, ControlType controlType)
        {
            var displayString = string.Empty;
            // Level and LoadShed commands format the raw level directly. Every other command type
            // looks up its text by control type, command and level.
            if (assignmentCommandType == AssignmentCommandType.Level || assignmentCommandType == AssignmentCommandType.LoadShed) 
            {
                if (controlType == ControlType.TunableWhite)
                {
                    // Tunable-white levels are shown in kelvin. Example: 2700 becomes the kelvin
                    // string for 2700. The ushort cast wraps values outside 0 to 65535 in the
                    // default unchecked context.
                    displayString = I18NUtilities.ConvertToKelvinString((ushort)level);
                }
                else
                {
                    // Other controls show the level as a percent string, for example 50 as the
                    // percent text for 50.
                    displayString = I18NUtilities.ConvertToPercentString(level, false);
                }
            }
            else
            {
                displayString = ControlTypeCommandTypeParameterTypeReference.Instance.GetDisplayParameterStringByDisplayValue(controlType, assignmentCommandType, level);
            }

            // The returned object keeps the raw level and command type alongside the text, so it
            // can be matched back by DisplayValue.
            var parameterValueDisplayObject = new ParameterValueDisplayObject(displayString, level, assignmentCommandType);

            return parameterValueDisplayObject;
        }

        /// <summary>
        /// Gets Text for parameter value or DisplayString for parameter value.
        /// </summary>
        /// <param name="displayValue">The level.</param>
        /// <param name="assignmentCommandType">Type of the assignment command.</param>
        /// <returns>
        /// The <see cref="ParameterValueDisplayObject"/>.
        /// </returns>
        public ParameterValueDisplayObject GetDisplayParameterStringByDisplayValueForDMX(int displayValue, AssignmentCommandType assignmentCommandType, ControlType controlType)
        {
            string displayString = string.Empty;

            // Color levels on an area node use the color list, which can be null. Every other case
            // copies the current level parameter list with ToList.
            List<ParameterValueDisplayObject>? parameterValueDisplayObjectCollection = SelectedNode is AreaModelView && controlType == ControlType.Color 
                ? ColorLevelParameterValueCollection 
                : this.LevelParameterValueCollection.ToList();

            if (parameterValueDisplayObjectCollection != null)
            {
                // The first entry whose DisplayValue equals the value supplies the text. A new
                // object is returned carrying the caller's command type, not the entry's.
                foreach (ParameterValueDisplayObject parameterValueDisplayObject in parameterValueDisplayObjectCollection)
                {
                    if (displayValue == parameterValueDisplayObject.DisplayValue)
                    {
                        return new ParameterValueDisplayObject(parameterValueDisplayObject.DisplayString, displayValue, assignmentCommandType);
                    }
                }
            }

            // With no list match, SwitchOnTimer values are formatted by the shared utility, and
            // any other value falls back to its plain number. Example: 75 unmatched under Level
            // gives "75".
            if (assignmentCommandType == AssignmentCommandType.SwitchOnTimer)
            {
                displayString = ControlTypeCommandTypeParameterTypeReference.Instance.GetDisplayParameterStringByDisplayValue(controlType, assignmentCommandType, displayValue);
                return new ParameterValueDisplayObject(displayString, displayValue, assignmentCommandType);
            }
            else
            return new ParameterValueDisplayObject(displayValue.ToString(), displayValue, assignmentCommandType);
        }

        #endregion
    }
}
