/*
 * Builds the lighting interface control, giving the base class its resource dictionary path before
 * the XAML loads.
 */
#nullable disable
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
  /// <summary>
  /// Interaction logic for RealisticLUTELI.xaml
  /// </summary>
  public partial class RealisticLUTELI : RealisticControlBase
  {
    private const string ResourceDictionaryName = "LightingInterface/LightingInterfaceResources.xaml";

    public RealisticLUTELI() : base(ResourceDictionaryName) => this.InitializeComponent();
  }
}
