/*
 * Combines the cloud-integration assignable-object tree and the preset-assignment grid into one
 * view through the shared base composer. It then gives the two child composers the view names
 * CloudIntegrationAssignableObjectsTreeView and CloudIntegrationPresetAssignmentGridView.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
using System.Windows;

using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Common;

  public class CloudIntegrationTreeAndGridViewComposer : PresetAssignmentTreeAndGridViewComposer<CloudIntegrationPresetAssignmentGridViewModel, CloudIntegrationPresetAssignmentGridView>
  {
    public CloudIntegrationTreeAndGridViewComposer(PresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel,
      CloudIntegrationAssignableObjectTreeViewComposer assignableObjectTreeViewComposer, ViewComposer<CloudIntegrationPresetAssignmentGridViewModel, CloudIntegrationPresetAssignmentGridView> presetAssignmentGridViewComposer)
      : base(presetAssignmentTreeAndGridViewModel, assignableObjectTreeViewComposer, presetAssignmentGridViewComposer)
    {
      assignableObjectTreeViewComposer.ViewName = "CloudIntegrationAssignableObjectsTreeView";
      presetAssignmentGridViewComposer.ViewName = "CloudIntegrationPresetAssignmentGridView";
    }
  }
}
