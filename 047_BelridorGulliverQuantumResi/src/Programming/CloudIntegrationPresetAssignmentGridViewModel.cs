/*
 * Specializes the shared preset-assignment grid for cloud integration. The grid counts as active
 * only while ProgramCloudIntegration is the selected program action, and every preset assignment
 * it shows may be deleted.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;


  public class CloudIntegrationPresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
  {
    protected override bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
    {
      return true;
    }

    protected override bool IsCurrentViewActive(ProgramAction selectedProgramAction)
    {
      return selectedProgramAction == ProgramAction.ProgramCloudIntegration;
    }
  }
}
