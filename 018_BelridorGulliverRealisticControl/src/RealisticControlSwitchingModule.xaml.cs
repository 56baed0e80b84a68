/*
 * Switching module view with no logic of its own, passing the same resource dictionary path as the
 * load wiring report to the base constructor.
 */
namespace Belridor.Gulliver.RealisticControls
{
  public partial class RealisticControlSwitchingModule : RealisticControlBase
  {
    private const string ResourceDictionaryName = "LoadWiringConfiguration/RealisticLoadWiringReportResources.xaml";

    public RealisticControlSwitchingModule() : base(ResourceDictionaryName)
    {
      InitializeComponent();
    }
  }
}
