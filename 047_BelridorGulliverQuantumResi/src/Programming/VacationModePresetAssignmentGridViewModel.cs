/*
 * Specializes the preset assignment grid for vacation mode. The grid is active only for the
 * DefineVacationMode action, lets every row be deleted, and names its preset container from a
 * localized string. How clearing all assignments is confirmed depends on whether the selected
 * preset belongs to a programming model view or is a shared scene on the processor system. It also
 * listens for ZoneMoved events and rebuilds a moved zone's assignment in the vacation preset.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class VacationModePresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
    {
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnZoneMoved,
                (UICommunicationType)QuantumResiUICommunicationType.ZoneMoved, args =>
                {
                    // Only events whose data is a ZoneModelView reach OnZoneMoved.
                    return args.Data is ZoneModelView;
                }, false);
        }

        protected override bool IsValidPresetAvailable()
        {
            // A preset counts as available whenever a programming model view is selected.
            return SelectedProgrammingModelView != null;
        }

        protected override bool IsCurrentViewActive(ProgramAction selectedProgramAction)
        {
            return selectedProgramAction == ProgramAction.DefineVacationMode;
        }

        protected override bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
        {
            return true;
        }

        protected override string GetPresetContainerModelViewDefaultName()
        {
            return languageManager.GetString(Infrastructure.I18N.I18NStringKey.HelpContent_Programming_VacationModeAction, null);
        }

        protected override void ClearAllPresetAssignments(object parameter)
        {
            // Nothing happens when no preset is selected.
            if (SelectedPresetModelView != null)
            {
                DomainObjectModelViewBase deleteSceneModelView = null;
                string confirmationMessage;
                var pressPresetModelView = GetPressPresetModelView();

                // A preset owned by a programming model view normally gets the general
                // confirmation below. The exception is a double tap or press off action on a
                // shared press preset that already has assignments.
                if (SelectedPresetModelView.ParentModelView is ProgrammingModelView presetParentProgrammingMV)
                {
                    deleteSceneModelView = presetParentProgrammingMV;

                    //clear preset assignments when deleting scenes on press actions
                    if ((IsDoubleTapAction() || IsPressOffAction()) && pressPresetModelView != null && pressPresetModelView.IsShared && pressPresetModelView.PresetAssignmentModelViewCollection.Count > 0)
                    {
                        //De-shared the scene as the current scene is used on different items
                        if (ConfirmToMakePressOnUnique())
                        {
                            ClearAllPresetAssignmentforSelectedPreset();
                        }
                        // Cleared whether or not the user agreed to make the press preset unique,
                        // so the general confirmation below is skipped for this case.
                        deleteSceneModelView = null;
                    }
                }
                else if (SelectedPresetModelView.ParentModelView is ProcessorSystemModelView && SelectedPresetModelView.IsShared && IsEditingAllowedForSharedScene())
                {
                    // A shared scene on the processor system is cleared without a further prompt
                    // once editing shared scenes is allowed. deleteSceneModelView stays null, so
                    // no second prompt follows.
                    ClearAllPresetAssignmentforSelectedPreset();
                }

                // Only the ordinary programming-owned case reaches here, and clearing waits for
                // the user's confirmation.
                if (deleteSceneModelView != null)
                {
                    confirmationMessage = languageManager.GetString(Infrastructure.I18N.I18NStringKey.Confirm_Question_Clear_All_Preset_Assignments, null);
                    if (ConfirmDelete(confirmationMessage))
                    {
                        ClearAllPresetAssignmentforSelectedPreset();
                    }
                }
            }
        }

        private void OnZoneMoved(UICommunicationEventArgs args)
        {
            object data = args.Data;
            var movedZoneModelView = data as ZoneModelView;

            if (movedZoneModelView == null)
            {
                return;
            }

            if (SelectedPresetModelView == null)
            {
                // With no selection, the preset of the first container of the vacation time
                // clock's first event becomes the selected preset. If that preset is null, the
                // move is ignored.
                SelectedPresetModelView = ProjectModelView.GetInstance.DomainModelView.VacationModeTimeClock.TimeClockEventModelViewCollection[0].ProgrammingModelView.PresetContainerModelViewCollection[0].Preset;
                if (SelectedPresetModelView == null)
                {
                    return;
                }
            }
            // Zones not assigned to the selected preset are ignored.
            if (!SelectedPresetModelView.PresetAssignmentModelViewCollection.Any(p => p.AssignableObjectModelView == movedZoneModelView))
            {
                return;
            }
            // The old assignment is removed before the zone is added again, so the zone ends up
            // with one assignment created by AddNewPresetAssignment.
            SelectedPresetModelView.RemovePresetAssignment(movedZoneModelView);
            SelectedPresetModelView.AddNewPresetAssignment(movedZoneModelView);
        }
    }
}
