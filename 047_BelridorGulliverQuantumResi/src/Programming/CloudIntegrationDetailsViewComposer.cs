/*
 * Builds the cloud-integration details pane from three child composers, each placed into a region
 * declared in CloudIntegrationDetailsView's markup, with the details view model as its own model.
 * The class is marked valid for the Quantum product type (labelled Athena).
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
  using Belridor.Gulliver.Infrastructure;
  using Belridor.Gulliver.Infrastructure.Configuration;
  using Belridor.Gulliver.Infrastructure.Utilities;
  using Belridor.Gulliver.UIFramework.WpfCore;

  [ValidProductTypesAttribute(ProductTypes = new ProductType[] { ProductType.Quantum })]
  public class CloudIntegrationDetailsViewComposer : CompositeViewComposer<CloudIntegrationDetailsView>
  {
    public CloudIntegrationDetailsViewComposer(CloudIntegrationDetailsViewModel detailviewModel,
      CloudIntegrationTreeAndGridViewComposer presetAssignmentTreeAndGridViewComposer, PresetSelectionViewComposer presetSelectionViewComposer, ButtonPropertiesViewComposer propertiesViewComposer)
      : base(detailviewModel)
    {
      // These region names match the RegionName values in CloudIntegrationDetailsView.xaml, so
      // renaming one side alone breaks the pairing.
      this.AddViewComposerToRegion("ButtonPropertiesRegion", propertiesViewComposer);
      this.AddViewComposerToRegion("PresetAssignmentTreeAndGridRegion", presetAssignmentTreeAndGridViewComposer);
      this.AddViewComposerToRegion("PresetSelectionRegion", presetSelectionViewComposer);
      presetAssignmentTreeAndGridViewComposer.ViewName = "CloudIntegrationPresetAssignmentTreeAndGridView";
      presetSelectionViewComposer.ViewName = "CloudIntegrationPresetAssignmentTreeAndGridView";
      propertiesViewComposer.ViewName = "CloudIntegrationPresetAssignmentTreeAndGridView";
    }
  }
}
