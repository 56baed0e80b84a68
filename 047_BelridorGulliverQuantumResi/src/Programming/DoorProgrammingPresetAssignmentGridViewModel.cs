/*
 * Preset grid model for door programming, in which every preset assignment row can be deleted.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DoorProgrammingPresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
    {
        #region override methods

        /// <summary>
        /// Always returns true, whatever the assignment is.
        /// </summary>
        protected override bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
        {
            return true;
        }

        #endregion override methods
    }
}
