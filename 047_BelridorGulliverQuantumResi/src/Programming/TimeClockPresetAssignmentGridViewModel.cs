/*
 * Adapts the shared preset assignment grid to time clocks. Presets count as available whenever a
 * programming model view is selected, and the view is active only for the ProgramTimeclocks
 * action. Every assignment may be deleted, and the default container name is the localized time
 * clock name.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TimeClockPresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
    {
        protected override bool IsValidPresetAvailable()
        {
            return (this.SelectedProgrammingModelView != null);
        }

        protected override bool IsCurrentViewActive(ProgramAction programAction)
        {
            return programAction == ProgramAction.ProgramTimeclocks;
        }

        protected override bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
        {
            return true;
        }

        protected override string GetPresetContainerModelViewDefaultName()
        {
            return languageManager.GetString(I18NStringKey.TimeclockName);
        }
    }
}
