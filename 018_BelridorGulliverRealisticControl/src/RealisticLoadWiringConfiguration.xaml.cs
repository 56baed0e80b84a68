/*
 * Hosts the realistic load wiring report, passing its resource dictionary path to the base
 * constructor, which runs before InitializeComponent.
 */
namespace Belridor.Gulliver.RealisticControls
{
  public sealed partial class RealisticLoadWiringConfiguration : RealisticControlBase
  {
    private const string ResourceDictionaryName = "LoadWiringConfiguration/RealisticLoadWiringReportResources.xaml";

    public RealisticLoadWiringConfiguration() : base(ResourceDictionaryName)
    {
      InitializeComponent();
    }
  }
}
