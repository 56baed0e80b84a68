/*
 * Keeps the list of levels offered for the selected load and checks preset edits in the
 * scene-programming tree. A level the user picks is range-checked and compared with the existing
 * entries. If it is new, it is appended by rebuilding the level or color-level collection from a
 * base list chosen by load type. Resetting nulls every parameter collection and rebuilds only the
 * level collection for the node now selected. Before a new assignment, the security-mode check
 * compares the object being assigned with the selected preset and with any double-tap preset on
 * the same programming. The user must confirm, and on OK assignments are cleared or shared presets
 * detached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Manage the Assingable Object Tree View
    /// </summary>
    public partial class AssignableObjectTreeViewModel : TreeViewModel
    {
        #region Level parameter collection methods
        /// <summary>
        /// If the new Level is valid, adds the new level parameters in the LevelParameterValueCollection 
        /// and then updates the level value in Level combobox, this can occur when user can select the level,
        /// </summary>
        /// <param name="newLevel"></param>
        /// <param name="assignableObjectModelView"></param>
        protected virtual void AddNewLevelInColorLevelCollectionAndUpdateSelectedColorLevel(int newLevel, AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Accepts levels from 0 up to and including MAX_DMX_COLOR_LEVEL_VALUE; a value such as
            // -1, or anything above the maximum, leaves every collection untouched.
            if (newLevel > -1 && newLevel <= MAX_DMX_COLOR_LEVEL_VALUE)
            {
                // The display text is the number's string form, so a pick of 50 becomes an entry
                // shown as "50" with value 50 and the Level command.
                ParameterValueDisplayObject newLevelParameter = new ParameterValueDisplayObject(newLevel.ToString(), newLevel, AssignmentCommandType.Level);

                // An entry counts as already present only when both its display text and its
                // command match; a match means nothing is added, so picking 50 twice leaves a
                // single "50".
                ParameterValueDisplayObject selectedCLParameterValueDisplayObject = LevelParameterValueCollection.
                                                                                                                Where(val => val.DisplayValue == newLevelParameter.DisplayValue
                                                                                                                             && val.DisplayObjectCommand == newLevelParameter.DisplayObjectCommand).FirstOrDefault();

                // For color-tuning or lighting loads on an area holding at least one
                // emergency-driver zone, the duplicate test is redone against the color level
                // collection instead of the level collection.
                if (assignableObjectModelView.AssignedLoadType == AssignLoadType.ColorTuning || assignableObjectModelView.AssignedLoadType == AssignLoadType.Lighting)
                {
                    if (assignableObjectModelView is AreaModelView)
                    {
                        if (((AreaModelView)assignableObjectModelView).AllZoneModelViewList.Any(zone => zone.LoadType == LoadType.EmergencyDriver))
                        {
                            selectedCLParameterValueDisplayObject = ColorLevelParameterValueCollection.
                                                                                                                Where(val => val.DisplayValue == newLevelParameter.DisplayValue
                                                                                                                             && val.DisplayObjectCommand == newLevelParameter.DisplayObjectCommand).FirstOrDefault();
                        }
                    }                    
                }

                // Only a level not found in the collection chosen above reaches the rebuild
                // branches below.
                if (selectedCLParameterValueDisplayObject == null)
                {
                    // Below logic sets the new level value to the selected level combobox and timecue combobox
                    // level parameter collection which is by default set with fixed value of 0 - 100 increment with 1
                    // this step is when the user selects the level from the optional combobox must be stored to 
                    // the current levelparameter collection and sets it to the combobox selection

                    if (assignableObjectModelView.AssignedLoadType == AssignLoadType.Emergency)
                    {
                        // Emergency loads start from the default dimmer level list rather than
                        // from the object's own values, so a custom level added earlier is
                        // replaced by the newest one.
                        List<ParameterValueDisplayObject> levelsList = new List<ParameterValueDisplayObject>(AssignableObjectModelViewBase.
                                                                                                                     GetDefaultListOfParameters(ControlType.Dimmed, AssignmentCommandType.GotoLevel));
                        levelsList.Add(newLevelParameter);
                        // Assigning a new ObservableCollection gives the property a new reference
                        // instead of editing the bound list in place.
                        LevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(levelsList);
                    }
                    else if (assignableObjectModelView.AssignedLoadType == AssignLoadType.ColorTuning)
                    {
                        // in case of Tunable objects in the area we put color levels into the lighting colr level collection
                        if (assignableObjectModelView is AreaModelView)
                        {
                            // For an area the color level list accumulates: the new level is
                            // appended to the current property value, and the property then
                            // receives a new List built from it, so earlier custom color levels
                            // stay.
                            List<ParameterValueDisplayObject> levelsList = ColorLevelParameterValueCollection;
                            levelsList.Add(newLevelParameter);
                            ColorLevelParameterValueCollection = new List<ParameterValueDisplayObject>(levelsList);
                        }
                        else
                        {
                            // Non-area color-tuning objects rebuild from the object's own display
                            // values plus the new level, so only the latest custom level survives:
                            // base values plus 37, then base values plus 42 after a second pick.
                            List<ParameterValueDisplayObject> levelsList = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
                            levelsList.Add(newLevelParameter);
                            LevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(levelsList);
                        }
                    }
                    else
                    {
                        // Every other load type uses the same rebuild from the object's own
                        // display values, with the same rule that only the latest custom level is
                        // kept.
                        List<ParameterValueDisplayObject> levelsList = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
                        levelsList.Add(newLevelParameter);
                        LevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(levelsList);
                    }
                }
            }
        }

        /// <summary>
        /// Reset level parameter value collection to default selected level
        /// </summary>
        protected virtual void ResetLevelParameterValueCollection()
        {
            // Every parameter collection is cleared first, and only the level collection is
            // rebuilt below. The color, HVAC, color temperature and grouped collections stay null
            // until another step fills them.
            LevelParameterValueCollection = null;
            ColorLevelParameterValueCollection = null;
            HvacOperatingModeParameterValueCollection = null;
            HvacFanSpeedParameterValueCollection = null;
            ColorTempParameterValueCollection = null;
            GroupedLevelParameterValueCollection = null;
            // The model view is looked up from SelectedNode, so the node must already reflect the
            // new selection when this runs.
            AssignableObjectModelViewBase assignableObjectModelView = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(SelectedNode);

            // An area has its load type refreshed from the selected assign-object type before the
            // handler builds the level values from that same model view.
            if (assignableObjectModelView is AreaModelView)
            {
                (assignableObjectModelView as AreaModelView).UpdateLoadTypeForAllAreas(SelectedAssignObjectType);
            }

            LevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(AssignObjectTypeHandler.GetLevelValueCollectionForNode(assignableObjectModelView));
            // Clears the auto status intensity flag so it is worked out again for the new
            // selection.
            isStatusIntensityAuto = null;
        }

        /// <summary>
        /// Passes the selected preset and the current command group along with the object, and the
        /// handler performs the removal for the leaf area.
        /// </summary>
        private void RemovePresetAssignmentForAssignableObjectInLeafArea(AssignableObjectModelViewBase assignableObjectModelViewBase)
        {
            AssignObjectTypeHandler.RemovePresetAssignmentForLeafArea(assignableObjectModelViewBase, SelectedPresetModelView, currentCmdGroupToCreateNewPresetAssignment);
        }

        private bool CheckIfCanCreateNewPresetAssignmentAndDeleteOld(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Starts as permitted; only the user cancelling the dialog below turns it to false.
            bool canAssign = true;
            bool showMessage = false;
            string messageText;
            bool isPressForSpace = false;
            IsSharedSceneBeingModified();
            
            if (SelectedProgrammingModelView != null && PresetContainerModelView != null)
            {
                // Only press, press-if-pressed, hold, ramp and release for-space containers whose
                // programming allows double tap look at the double-tap container.
                if (PresetContainerModelView.PresetType == PresetType.PressForSpace || PresetContainerModelView.PresetType == PresetType.PressForSpaceIfPressed ||
                    PresetContainerModelView.PresetType == PresetType.HoldForSpace || PresetContainerModelView.PresetType == PresetType.RampForSpace ||
                    PresetContainerModelView.PresetType == PresetType.ReleaseForSpace)
                {
                    if (SelectedProgrammingModelView.AllowDoubleTap == true)
                    {
                        foreach (PresetContainerModelView presetContainerModelView in SelectedProgrammingModelView.PresetContainerModelViewCollection)
                        {
                            if (presetContainerModelView.PresetType == PresetType.DoubleTapForSpace)
                            {
                                // When several containers are double-tap ones, the last in the
                                // collection decides; the flag is set when its preset holds any
                                // assignment or is shared. A container with no preset gives false.
                                isPressForSpace = presetContainerModelView.Preset != null && (presetContainerModelView.Preset.PresetAssignmentModelViewCollection.Count > 0 ||
                                    presetContainerModelView.Preset.IsShared);
                            }
                        }
                    }
                }
            }

            messageText = null;

            if (showMessage == true)
            {
                if (messageText != null)
                {
                    // On OK the flag picks between deleting the double-tap programming and
                    // deleting all assignments of the current preset; on cancel the assignment is
                    // refused.
                    if (MessageDialogService.ShowOkCancel(messageText, CustomDialogIcons.Warning) == CustomDialogResults.OK)
                    {                     
                        if (isPressForSpace)
                            DeleteSpectrumZoneProgrammingFromDoubleTap();
                        else
                            DeleteAllPresetAssignmentsFromCurrentPreset();
                    }
                    else
                    {
                        canAssign = false;
                        // Raising the change makes bindings re-read the selected preset so its
                        // shared or single look is restored after the refusal.
                        this.RaisePropertyChangedEvent("SelectedPresetModelView");
                    }
                }
            }
            return canAssign;
        }
        /// <summary>
        /// Reports a shared scene. For a superset preset, the press-for-space container's preset
        /// decides; otherwise the selected preset's IsShared flag decides. A missing container or
        /// preset yields false.
        /// </summary>
        private bool IsSharedSceneBeingModified()
        {
            bool isSharedScene = false;
            //If dealing with Superset preset scene in that case we need to check if the pressForSpace preset is shared or not.
            if (PresetContainerModelView != null && PresetContainerModelView.IsSupersetPreset)
            {
                PresetContainerModelView pressForSpacePresetContainer = this.GetPressPresetContainerModelView();
                if (pressForSpacePresetContainer != null && pressForSpacePresetContainer.Preset != null && pressForSpacePresetContainer.Preset.IsShared)
                    isSharedScene = true;
            }
            else if (SelectedPresetModelView != null && SelectedPresetModelView.IsShared == true)
                isSharedScene = true;

            return isSharedScene;
        }

        /// <summary>
        /// To check if a secuirty mode assignable object assignment will conflict with 
        /// new assignment.
        /// If a new assignment conflicts, then ask the user if they want to delete 
        /// the security mode assignment.
        /// </summary>
        /// <param name="assignableObjectModelView">new presetAssignment trying to create</param>
        private bool CheckNewPresetAssignmentConflictsWithSecurityModeAssignment(AssignableObjectModelViewBase assignableObjectModelView)
        {
            bool canAssign = true;
            // Only the first sequence of type SecurityModeSequence in the selected domain is
            // considered; with none, the method returns true without any prompt.
            SecurityModeSequenceModelView securitySequence =
                ProjectModelView.GetInstance.SelectedDomainModelView.SequenceModelViewCollection.FirstOrDefault(
                    seq => seq.ObjectType == ObjectType.SecurityModeSequence) as SecurityModeSequenceModelView;
            if (securitySequence != null)
            {
                bool conflictingNewAssignment = false;
                // Asks about the security sequence itself, so this says whether the selected
                // preset already has an assignment for it.
                bool containsSecurityMode = SelectedPresetModelView.ContainsAssignableObject(securitySequence);
                bool presetIsShared = IsSharedSceneBeingModified();
                // If the preset already holds the security sequence, that entry is left out by
                // requiring more than one; otherwise any entry or a shared preset counts. A preset
                // holding only the security sequence gives Count 1 and so false.
                bool currentPresetContainsAssignment = containsSecurityMode ? SelectedPresetModelView.PresetAssignmentModelViewCollection.Count > 1 :
                    SelectedPresetModelView.PresetAssignmentModelViewCollection.Count > 0 || presetIsShared;
                bool otherPresetContainsMatchingAssignment = false;
                bool otherPresetContainsAssignment = false;

                if (SelectedProgrammingModelView != null && PresetContainerModelView != null)
                {
                    // The same for-space press filter as elsewhere; the last double-tap container
                    // found on the programming sets both flags, and they stay false when double
                    // tap is off.
                    if (PresetContainerModelView.PresetType == PresetType.PressForSpace || PresetContainerModelView.PresetType == PresetType.PressForSpaceIfPressed ||
                        PresetContainerModelView.PresetType == PresetType.HoldForSpace || PresetContainerModelView.PresetType == PresetType.RampForSpace ||
                        PresetContainerModelView.PresetType == PresetType.ReleaseForSpace)
                    {
                        if (SelectedProgrammingModelView.AllowDoubleTap == true)
                        {
                            foreach (PresetContainerModelView presetContainerModelView in SelectedProgrammingModelView.PresetContainerModelViewCollection)
                            {
                                if (presetContainerModelView.PresetType == PresetType.DoubleTapForSpace)
                                {
                                    otherPresetContainsMatchingAssignment = presetContainerModelView.Preset != null &&
                                    presetContainerModelView.Preset.ContainsAssignableObject(securitySequence);
                                    otherPresetContainsAssignment = otherPresetContainsMatchingAssignment ? presetContainerModelView.Preset.PresetAssignmentModelViewCollection.Count > 1 :
                                        presetContainerModelView.Preset != null && (presetContainerModelView.Preset.PresetAssignmentModelViewCollection.Count > 0 || presetContainerModelView.Preset.IsShared);
                                }
                            }
                        }
                    }
                }

                string message = null;

                // Assigning the security sequence warns when the current preset has other content
                // (will delete) or when the double-tap preset does (may delete). Assigning
                // anything else warns when the current preset holds the security sequence, or else
                // when the double-tap preset holds it.
                if (assignableObjectModelView != null &&
                    assignableObjectModelView.ObjectType == ObjectType.SecurityModeSequence)
                {
                    if (currentPresetContainsAssignment)
                    {
                        message = languageManager.GetString(I18NStringKey.CreatingNewAssignmentWillDeleteSecurityMode);
                        conflictingNewAssignment = true;
                    }
                    else if (otherPresetContainsAssignment)
                    {
                        message = languageManager.GetString(I18NStringKey.CreatingNewAssignmentMayDeleteSecurityMode);
                        conflictingNewAssignment = true;
                    }
                }
                else if (containsSecurityMode)
                {
                    message = languageManager.GetString(I18NStringKey.CreatingNewSecurityModeAssignment);
                    conflictingNewAssignment = true;
                }
                else if (otherPresetContainsMatchingAssignment)
                {
                    message = languageManager.GetString(I18NStringKey.CreatingSecurityModeAssignmentMayDeleteCreatingNew);
                    conflictingNewAssignment = true;
                }

                if (conflictingNewAssignment)
                {
                    // Only a conflict reaches the dialog, so with no conflict canAssign stays true
                    // and nothing is deleted.
                    if (MessageDialogService.ShowOkCancel(message, CustomDialogIcons.Warning) == CustomDialogResults.OK)
                    {
                        // For security mode, we need to delete the TOS/ New Tab assignment
                        if (assignableObjectModelView != null && assignableObjectModelView.ObjectType == ObjectType.SecurityModeSequence)
                        {
                            //Deleting the Temporary Preset (Which is being Modified in the TOS, New Tab.)
                            if (PresetContainerModelView != null && PresetContainerModelView.Preset.IsShared == true)
                            {
                                // A shared preset on the current container is detached by setting
                                // the container's Preset to null.
                                PresetContainerModelView.Preset = null;
                            }
                            //If tabs are shared then we need to delete the other preset at the given tab reference like superset or complimentary
                            PresetModificationInfoType presetModificationType = GetPresetModificationInfoType(assignableObjectModelView);
                            // For superset or complimentary modifications the press-for-space
                            // container at the reference tab is checked as well, and its preset is
                            // detached when shared.
                            if (presetModificationType == PresetModificationInfoType.PresetModifiedForSuperset ||
                                presetModificationType == PresetModificationInfoType.PresetModifiedForComplimentary)
                            {
                                PresetContainerModelView presetAtReferenceTab = GetPressPresetContainerModelView();
                                if (presetAtReferenceTab != null && presetAtReferenceTab.Preset != null && presetAtReferenceTab.Preset.IsShared)
                                {
                                    presetAtReferenceTab.Preset = null;
                                }
                            }
                        }
                        // Runs for every accepted conflict, whichever object is being assigned,
                        // clearing the selected preset and any double-tap preset on the
                        // programming.
                        DeleteAllPresetAssignmentsFromCurrentPreset();
                    }
                    else
                    {
                        // Returning false tells the caller not to create the new assignment.
                        canAssign = false;
                        // This event is raised to reset the selected preset to its original value. This is done to change the visual state 
                        // of the preset if it is Shared or Single.
                        this.RaisePropertyChangedEvent("SelectedPresetModelView");
                    }
                }
            }
            return canAssign;
        }

        /// <summary>
        /// Empties the selected preset. When the container is one of the for-space press types and
        /// the programming allows double tap, every double-tap container's preset on that
        /// programming is emptied too.
        /// </summary>
        private void DeleteAllPresetAssignmentsFromCurrentPreset()
        {
            SelectedPresetModelView.DeleteAllPresetAssignments();
            if (PresetContainerModelView != null && SelectedProgrammingModelView != null)
            {
                if (PresetContainerModelView.PresetType == PresetType.PressForSpace || PresetContainerModelView.PresetType == PresetType.PressForSpaceIfPressed ||
                    PresetContainerModelView.PresetType == PresetType.HoldForSpace || PresetContainerModelView.PresetType == PresetType.RampForSpace ||
                    PresetContainerModelView.PresetType == PresetType.ReleaseForSpace)
                {
                    if (SelectedProgrammingModelView.AllowDoubleTap == true)
                    {
                        foreach (PresetContainerModelView presetContainerModelView in SelectedProgrammingModelView.PresetContainerModelViewCollection)
                        {
                            if (presetContainerModelView.PresetType == PresetType.DoubleTapForSpace)
                            {
                                if (presetContainerModelView.Preset != null)
                                {
                                    presetContainerModelView.Preset.DeleteAllPresetAssignments();
                                }
                            }
                        }
                    }
                }
            }
        }

        private void DeleteSpectrumZoneProgrammingFromDoubleTap()
        {
            if (PresetContainerModelView != null && SelectedProgrammingModelView != null)
            {
                if (PresetContainerModelView.PresetType == PresetType.PressForSpace || PresetContainerModelView.PresetType == PresetType.PressForSpaceIfPressed ||
                    PresetContainerModelView.PresetType == PresetType.HoldForSpace || PresetContainerModelView.PresetType == PresetType.RampForSpace ||
                    PresetContainerModelView.PresetType == PresetType.ReleaseForSpace)
                {
                    if (SelectedProgrammingModelView.AllowDoubleTap == true)
                    {
                        PresetContainerModelView presetContainerModelView = SelectedProgrammingModelView.PresetContainerModelViewCollection.Where(p => p.PresetType == PresetType.DoubleTapForSpace).FirstOrDefault();
                    }
                }
            }
        }
        #endregion
    }
}
