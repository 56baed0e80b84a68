/*
 * Specializes the shared preset-assignment grid for room scenes. It counts as active only when
 * DefineAreaScenes is the selected program action. It also always refuses both clearing all
 * assignments and opening the where-programmed window, so those actions stay disabled here.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

  public class ScenesPresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
  {
    protected override bool IsCurrentViewActive(ProgramAction selectedProgramAction)
    {
      return selectedProgramAction == ProgramAction.DefineAreaScenes;
    }

    protected override bool CanExecuteClearAllPresetAssignments(object parameter)
    {
      return false;
    }

    protected override bool CanOpenWhereProgrammedWindow(object parameter)
    {
      return false;
    }
  }
}
