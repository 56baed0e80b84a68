/*
 * Draws a single-gang keypad whose button artwork follows the chosen color-change kit. The base
 * constructor is given the shared designer resource dictionary path, and the kit brushes are
 * fetched from resources by key. Setting DeviceType places the Device rectangle and swaps its
 * fill. Architectural styling squares the faceplate corners and hides the plate.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls;

/// <summary>
/// Interaction logic for SingleGangGrafikT.xaml
/// </summary>
[TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
[TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
public partial class SingleGangGrafikT : RealisticControlBase
{
    private const string ResourceDictionaryName = "SingleGangDesigner/SingleGangDesignerResources.xaml";

    public SingleGangGrafikT() : base(ResourceDictionaryName)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Defaults to Undefined, and WPF calls DeviceTypeChanged only when the value actually changes,
    /// so Device keeps the fill from its markup until a different kit is assigned.
    /// </summary>
    public static readonly DependencyProperty DeviceTypeProperty = DependencyProperty.Register(
        nameof(DeviceType),
        typeof(ModelAppearanceType.MaestroColorChangeKits),
        typeof(SingleGangGrafikT),
        new UIPropertyMetadata(ModelAppearanceType.MaestroColorChangeKits.Undefined, DeviceTypeChanged));

    public ModelAppearanceType.MaestroColorChangeKits DeviceType
    {
        get => (ModelAppearanceType.MaestroColorChangeKits)GetValue(DeviceTypeProperty);
        set => SetValue(DeviceTypeProperty, value);
    }

    /// <summary>
    /// Radii of zero give square faceplate corners; the cast assumes d is this control.
    /// </summary>
    protected override void SetPropertiesForArchitecturalModel(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var csd = (SingleGangGrafikT)d;

        csd.FaceplateColorRectangle.RadiusX = 0;
        csd.FaceplateColorRectangle.RadiusY = 0;
        csd.Plate.Visibility = Visibility.Collapsed;
    }

    private static void DeviceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var csd = (SingleGangGrafikT)d;
        // The margin is reapplied on every change, Undefined included, so the artwork's inset
        // never depends on the previous kit.
        csd.Device.Margin = new Thickness(66.947, 73.759, 64.602, 69.397);

        switch ((ModelAppearanceType.MaestroColorChangeKits)e.NewValue)
        {
            case ModelAppearanceType.MaestroColorChangeKits.Undefined:
                csd.Device.Fill = null;
                break;

            case ModelAppearanceType.MaestroColorChangeKits.MaestroColorChangeAuCapShortCutSeeTouch3B2BRLDimmer:
            case ModelAppearanceType.MaestroColorChangeKits.MaestroColorChangeAuCapShortCutSeeTouch3B3BDimmer:
            case ModelAppearanceType.MaestroColorChangeKits.MaestroColorChangeAuCapShortCutSeeTouch2BRL2BRLDimmer:

                // FindResource throws if the key cannot be resolved, and as yields null if the
                // resource is not a DrawingBrush; kit values without a case leave the previous
                // Fill in place.
                csd.Device.Fill = csd.FindResource("GrafikTDrawingBrush") as DrawingBrush;
                break;
        }
    }
}
