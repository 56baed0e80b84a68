/*
 * Shows a smart lamp and takes the lamp's model data through the SmartLampInfo dependency
 * property, which XAML or bindings can set. Unlike its sibling controls, it calls the base
 * constructor with no resource dictionary path.
 */
#nullable disable
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
  public partial class RealisticSmartLampControl : RealisticControlBase
  {
    /// <summary>
    /// The property is registered without metadata, so its value defaults to null and this class
    /// runs no callback when it changes.
    /// </summary>
    public static readonly DependencyProperty SmartLampInfoProperty = DependencyProperty.Register(
      nameof (SmartLampInfo),
      typeof (SmartLampInfo),
      typeof (RealisticSmartLampControl));

    public SmartLampInfo SmartLampInfo
    {
      get => (SmartLampInfo) this.GetValue(RealisticSmartLampControl.SmartLampInfoProperty);
      set => this.SetValue(RealisticSmartLampControl.SmartLampInfoProperty, (object) value);
    }

    public RealisticSmartLampControl() => this.InitializeComponent();
  }
}
