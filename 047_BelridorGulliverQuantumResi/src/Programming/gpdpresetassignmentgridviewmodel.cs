/*
 * Adapts the shared preset assignment grid to door-sensor programming. It is active only for the
 * ProgramGPD action and lets every assignment be deleted. It clears all assignments of the
 * selected preset after the user confirms.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Text;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class GPDPresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
    {
        /// <summary>
        /// The grid reacts only while the ProgramGPD action is selected.
        /// </summary>
        protected override bool IsCurrentViewActive(ProgramAction programAction)
        {
            return programAction == ProgramAction.ProgramGPD;
        }
        protected override bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
        {
            return true;
        }

        protected override void ClearAllPresetAssignments(object parameter)
        {
            // Without a selected preset nothing happens and no confirmation is shown.
            if (this.SelectedPresetModelView != null)
            {
                string message = languageManager.GetString(I18NStringKey.AreaProperties_GPD_ClearAllAssignmentConfirmation);
                bool result = this.ConfirmDelete(message);

                if (result)
                {
                    this.ClearAllPresetAssignmentforSelectedPreset();                    
                }
            }
        }   
    }
}
