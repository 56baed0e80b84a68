/*
 * Specialises the base assignment grid for shared scenes. It is active only under the
 * DefineSharedScene action and allows every assignment to be deleted. It asks for confirmation
 * before removing one assignment or clearing all assignments of the selected scene.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SharedScenePresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
    {
        protected override bool IsCurrentViewActive(ProgramAction programAction)
        {
            return programAction == ProgramAction.DefineSharedScene;
        }
        protected override bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
        {
            return true;
        }
        protected override void ClearAllPresetAssignments(object parameter)
        {
            // With no selected scene nothing happens; otherwise all assignments are cleared only
            // after the user confirms.
            if (this.SelectedPresetModelView != null)
            {
                var warningString = SharedScenePresetAssignmentGridViewModel.languageManager.GetString(I18NStringKey.LS_MASTER_CONFIRM_CLEAR_ALL_PRESET);

                if (ConfirmDelete(warningString))
                {
                    ClearAllPresetAssignmentforSelectedPreset();
                }
            }
        }

        protected override
            bool CheckAndConfirmIfPresetAssignmentCanBeDeleted(PresetAssignmentModelView presetAssignmentModelView)
        {
            // The base builds the message for this assignment, and the user's answer to the
            // confirm dialog decides the deletion.
            var confirmMessage = PresetAssignmentGridViewModelBase.GetConfirmMessage(presetAssignmentModelView);
            return ConfirmDelete(confirmMessage);
        }
    }
}
