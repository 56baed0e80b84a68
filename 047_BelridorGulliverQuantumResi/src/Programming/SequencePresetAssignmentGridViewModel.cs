/*
 * Drives preset assignment editing for sequence steps, and guards deletions that would touch a
 * shared scene. GetSharedPresetContainerModelView picks the container whose preset is checked, and
 * GetSharedPresetModelView reads that container's preset. When that preset is shared, the delete
 * and clear-all overrides call IsEditingAllowedForSharedSceneForDeletePresetAssignment before
 * going on. That check shows a tri-state dialog, which can replace the selected assignment or
 * publish events that switch to the shared scene view. The inherited isAlertMessageOpen and
 * supressException fields carry state between these calls.
 */
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SequencePresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
    {
        /// <summary>
        /// The grid counts as active only for the DefineSequences program action; every other
        /// action is treated as inactive.
        /// </summary>
        protected override bool IsCurrentViewActive(ProgramAction programAction)
        {
            return programAction == ProgramAction.DefineSequences;
        }

        /// <summary>
        /// Deletion is never blocked up front here; the shared-scene check happens later in
        /// CheckAndConfirmIfPresetAssignmentCanBeDeleted.
        /// </summary>
        protected override bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
        {
            return true;
        }

        /// <summary>
        /// Returns the preset of whichever container GetSharedPresetContainerModelView chooses, so
        /// callers test IsShared on that preset and not necessarily on the selected one.
        /// </summary>
        protected PresetModelView GetSharedPresetModelView()
        {
            return GetSharedPresetContainerModelView().Preset;
        }

        private PresetContainerModelView GetSharedPresetContainerModelView()
        {
            PresetContainerModelView sharedPresetContainer = null;          
            // The condition reduces to IsShared or a false product-type check, and either case
            // uses the selected container unchanged. The enclosing sequence is searched only for a
            // non-shared preset where IsQuantumOrMyRoomProduct is true.
            if (!(!SelectedPresetModelView.IsShared && GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()))
            {
                sharedPresetContainer = PresetContainerModelView;
            }
            else
            {
                // The selected preset's ancestor sequence is searched for a shared preset
                // elsewhere in it, so one shared step makes an edit anywhere in that sequence
                // count as touching a shared scene.
                SequenceModelView sequenceModelView = this.SelectedPresetModelView.GetAncestorObject(ObjectType.Sequence) as SequenceModelView;
                // FirstOrDefault takes the first step in collection order whose preset is shared;
                // later shared steps are not looked at.
                SequenceStepModelView seqStepModelView = sequenceModelView.SequenceStepModelViewCollection.FirstOrDefault(step => step.StepPreset.IsShared);
                if (seqStepModelView != null)
                {
                    sharedPresetContainer = seqStepModelView.StepPresetContainer;
                }
                else if (sequenceModelView.SequenceType == SequenceType.AutomaticSequence && sequenceModelView.TerminatePreset.IsShared)
                {
                    sharedPresetContainer = sequenceModelView.TerminatePresetContainer;
                }
                else
                {
                    //Check for shared scene
                    sharedPresetContainer = PresetContainerModelView;
                }
            }            
            return sharedPresetContainer;
        }
      
        protected bool IsEditingAllowedForSharedSceneForDeletePresetAssignment()
        {
            // Starts as true, so a null container or a non-shared preset lets the edit go ahead
            // without any dialog.
            bool returnValue = true;            
            // Cleared on every call and set again only by the Yes and navigate paths below.
            supressException = false;
            PresetContainerModelView presetContainer = GetSharedPresetContainerModelView();
           

            if (null != presetContainer)
            {
                // While a dialog from an earlier call is still open, this call returns false
                // instead of opening a second one.
                if (!isAlertMessageOpen)
                {
                    // Take the alert window guard off only if the parent window has been closed
                    //The guard is needed so that alert window does not get thrown multiple times when accessing controller tree multiple times. 
                    
                    isAlertMessageOpen = true;
                    if (GetSharedPresetModelView().IsShared)
                    {
                        // Yes redirects the edit to a new scene assignment, the gray button
                        // navigates to the shared scene, and No refuses; only No sets the result
                        // to false.
                        TriStateDialogResult result = MessageDialogService.ShowTriStateMessageBoxWithGrayButton(VisualIdManager.GetManager().GetString(StringResources.ERROR_CANNOT_CREATE_SCENE_ASSIGNMENT_ON_SHARED_SCENE),
                            VisualIdManager.GetManager().GetString(StringResources.PRESET_ASSIGNMENT_YES_BUTTON),
                            VisualIdManager.GetManager().GetString(StringResources.PRESET_ASSIGNMENT_CREATE_NEW_SCENE),
                            VisualIdManager.GetManager().GetString(StringResources.PRESET_ASSIGNMENT__NAVIGATE_TO_SCENE),
                            VisualIdManager.GetManager().GetString(StringResources.CANCEL_BUTTON),
                            CustomDialogIcons.Warning,
                            null, null, GrayButtonPosition.Second);
                        if (result == TriStateDialogResult.Button1)
                        {
                            // Yes: Change the assignment to Scene assignment.
                            AssignableObjectModelViewBase assignableObjectModelView = this.SelectedPresetAssignmentModelView.AssignableObjectModelView;
                            AssignmentCommandGroup assignmentCommandGroup = this.SelectedPresetAssignmentModelView.AssignmentCommandGroup;
                            //Delete the old preset assignment
                            presetContainer.Preset = null;

                            //Create a new Scene modelview and assign it to this assignment.
                            this.SelectedPresetAssignmentModelView = presetContainer.Preset.GetPresetAssignment(assignableObjectModelView, assignmentCommandGroup);

                            supressException = true;
                        }
                        if (result == TriStateDialogResult.Button2)
                        {
                            //Navigate to Defince Scene.
                            UIEventArgs<ProgramAction> actionSelectorChangedEventArgs = new UIEventArgs<ProgramAction>(UIContext, ProgramAction.DefineSharedScene);
                            // Two events are published in order: the first switches the action
                            // selector to DefineSharedScene, and the second asks the shared scene
                            // context to select SelectedPresetModelView.
                            EventMessenger.PublishEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(actionSelectorChangedEventArgs);

                            //Set the PresetModelView as the selection in Define Scenes                
                            UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.SharedScene, (UICommunicationType)QuantumResiUICommunicationType.SelectSharedScene, this.SelectedPresetModelView);
                            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
                            supressException = true;
                            returnValue = true;
                        }
                        if (result == TriStateDialogResult.Button3)
                        {
                            //Do Nothing
                            returnValue = false;
                        }
                    }
                    else
                    {
                        returnValue = true;
                    }
                    // The guard is released once the dialog has returned, whatever button was
                    // pressed.
                    isAlertMessageOpen = false;
                }
                else
                {
                    returnValue = false; // Just Ignore the second alert window.
                }
            }

            return returnValue;             
        }

        /// <summary>
        /// For a shared preset the tri-state dialog is the only confirmation; otherwise the
        /// standard delete confirmation, built from the assignment's message, decides.
        /// </summary>
        protected override bool CheckAndConfirmIfPresetAssignmentCanBeDeleted(PresetAssignmentModelView presetAssignmentModelView)
        {
            bool confirm = true;
            bool isFinalChecking = false;
            
            if (GetSharedPresetModelView().IsShared)
            {
                confirm = IsEditingAllowedForSharedSceneForDeletePresetAssignment();
                isFinalChecking = true;
            }

            if (!isFinalChecking)
            {
                confirm = ConfirmDelete(GetConfirmMessage(presetAssignmentModelView));
            }

            return confirm;
        }

        protected override void ClearAllPresetAssignments(object parameter)
        {
            if (this.SelectedPresetModelView != null)
            {
                // Short-circuit evaluation means the shared-scene dialog appears only when the
                // preset is shared; a non-shared preset goes straight to the normal confirmation.
                if (!GetSharedPresetModelView().IsShared || IsEditingAllowedForSharedSceneForDeletePresetAssignment())
                {
                    DomainObjectModelViewBase dmv = SelectedPresetModelView.ParentModelView;
                    // The confirmation text names the selected preset's parent model view.
                    string confirmMessage = languageManager.GetString(StringResources.CONFIRM_REMOVE_ALL_ASSIGNMENTS_PRESET, dmv.Name);
                    bool canClear = true;
                    // For a shared preset the dialog above already served as confirmation, so
                    // canClear stays true. For example, a shared preset plus Yes clears at once,
                    // while a non-shared preset plus a declined confirmation clears nothing.
                    if (!GetSharedPresetModelView().IsShared)
                    {
                        canClear = ConfirmDelete(confirmMessage);
                    }                 
                    if (canClear)
                    {
                        ClearAllPresetAssignmentforSelectedPreset();
                    }
                }
            }
        }
    }
}
