/*
 * Draws a hybrid single-gang keypad whose button artwork, highlight path and engraving rule lines
 * follow the selected button kit. Each DeviceType change first collapses all seven rule lines. It
 * then sets the Device brush, sizes and places path, and positions and shows only the lines that
 * kit needs. Architectural styling squares the faceplate corners and hides the plate.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls;

/// <summary>
/// Interaction logic for SingleGangGrafikTHybrid.xaml
/// </summary>
[TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
[TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
public partial class SingleGangGrafikTHybrid : RealisticControlBase
{
    private const string ResourceDictionaryName = "SingleGangDesigner/SingleGangDesignerResources.xaml";

    public SingleGangGrafikTHybrid() : base(ResourceDictionaryName)
    {
        InitializeComponent();
    }

    /// <summary>
    /// Defaults to Undefined, and the callback fires only when the value actually changes, so path
    /// and the rule lines keep their markup state until a kit is assigned.
    /// </summary>
    public static readonly DependencyProperty DeviceTypeProperty = DependencyProperty.Register(
        nameof(DeviceType),
        typeof(ModelAppearanceType.seeTouchWallButtonKits),
        typeof(SingleGangGrafikTHybrid),
        new UIPropertyMetadata(ModelAppearanceType.seeTouchWallButtonKits.Undefined, DeviceTypeChanged));

    public ModelAppearanceType.seeTouchWallButtonKits DeviceType
    {
        get => (ModelAppearanceType.seeTouchWallButtonKits)GetValue(DeviceTypeProperty);
        set => SetValue(DeviceTypeProperty, value);
    }

    /// <summary>
    /// Zero radii square the faceplate corners; the cast assumes d is this control.
    /// </summary>
    protected override void SetPropertiesForArchitecturalModel(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var csd = (SingleGangGrafikTHybrid)d;

        csd.FaceplateColorRectangle.RadiusX = 0;
        csd.FaceplateColorRectangle.RadiusY = 0;
        csd.Plate.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Resets every rule line so each kit starts from a blank set before it shows its own lines.
    /// </summary>
    private static void CollapseAllEngravingLocations(SingleGangGrafikTHybrid csd)
    {
        csd.RuleLine1.Visibility = Visibility.Collapsed;
        csd.RuleLine2.Visibility = Visibility.Collapsed;
        csd.RuleLine3.Visibility = Visibility.Collapsed;
        csd.RuleLine4.Visibility = Visibility.Collapsed;
        csd.RuleLine5.Visibility = Visibility.Collapsed;
        csd.RuleLine6.Visibility = Visibility.Collapsed;
        csd.RuleLine7.Visibility = Visibility.Collapsed;
    }

    private static void DeviceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var csd = (SingleGangGrafikTHybrid)d;
        // Without this reset, switching from GrafikTHybrid6B2B (seven lines) to GrafikTHybrid2B
        // (three lines) would leave RuleLine4 to RuleLine7 visible.
        CollapseAllEngravingLocations(csd);

        csd.Device.Margin = new Thickness(66.947, 73.759, 64.602, 69.397);

        // Enum values without a case keep the previous brush, path and margins, but their rule
        // lines stay collapsed by the reset above.
        switch ((ModelAppearanceType.seeTouchWallButtonKits)e.NewValue)
        {
            // Undefined clears the artwork and leaves all rule lines collapsed, but path keeps the
            // height and margin of the last kit.
            case ModelAppearanceType.seeTouchWallButtonKits.Undefined:
                csd.Device.Fill = null;
                break;

            case ModelAppearanceType.seeTouchWallButtonKits.GrafikTHybrid2B:

                csd.Device.Fill = csd.FindResource("GrafikTHybrid2BDrawingBrush") as DrawingBrush;

                // The path gets shorter as the kit gets more buttons, while its top offset grows:
                // 110 high at top 97 here, 62 at 142 for 4B2B, 54 at 151 for 5B2B and 48 at 161
                // for 6B2B.
                csd.path.Height = 110;
                csd.path.Margin = new Thickness(2, 97, 0, 0);

                // Every line sits at left 123, spanning from top 75 to about 257; here three lines
                // split that span into two bands 91 apart.
                csd.RuleLine1.Margin = new Thickness(123, 75, 0, 0);
                csd.RuleLine2.Margin = new Thickness(123, 166, 0, 0);
                csd.RuleLine3.Margin = new Thickness(123, 257, 0, 0);

                csd.RuleLine1.Visibility = Visibility.Visible;
                csd.RuleLine2.Visibility = Visibility.Visible;
                csd.RuleLine3.Visibility = Visibility.Visible;

                break;

            case ModelAppearanceType.seeTouchWallButtonKits.GrafikTHybrid4B2B:
                csd.Device.Fill = csd.FindResource("GrafikTHybrid4BDrawingBrush") as DrawingBrush;

                csd.path.Height = 62;
                csd.path.Margin = new Thickness(2, 142, 0, 0);

                // Five lines split the same 75 to 257 span at steps of 45 or 46.
                csd.RuleLine1.Margin = new Thickness(123, 75, 0, 0);
                csd.RuleLine2.Margin = new Thickness(123, 120, 0, 0);
                csd.RuleLine3.Margin = new Thickness(123, 166, 0, 0);
                csd.RuleLine4.Margin = new Thickness(123, 212, 0, 0);
                csd.RuleLine5.Margin = new Thickness(123, 257, 0, 0);

                csd.RuleLine1.Visibility = Visibility.Visible;
                csd.RuleLine2.Visibility = Visibility.Visible;
                csd.RuleLine3.Visibility = Visibility.Visible;
                csd.RuleLine4.Visibility = Visibility.Visible;
                csd.RuleLine5.Visibility = Visibility.Visible;
                break;

            case ModelAppearanceType.seeTouchWallButtonKits.GrafikTHybrid5B2B:
                csd.Device.Fill = csd.FindResource("GrafikTHybrid5BDrawingBrush") as DrawingBrush;

                csd.path.Height = 54;
                csd.path.Margin = new Thickness(2, 151, 0, 0);

                // Six lines at steps of 35 to 38, ending at 258 rather than 257.
                csd.RuleLine1.Margin = new Thickness(123, 75, 0, 0);
                csd.RuleLine2.Margin = new Thickness(123, 110, 0, 0);
                csd.RuleLine3.Margin = new Thickness(123, 148, 0, 0);
                csd.RuleLine4.Margin = new Thickness(123, 185, 0, 0);
                csd.RuleLine5.Margin = new Thickness(123, 223, 0, 0);
                csd.RuleLine6.Margin = new Thickness(123, 258, 0, 0);

                csd.RuleLine1.Visibility = Visibility.Visible;
                csd.RuleLine2.Visibility = Visibility.Visible;
                csd.RuleLine3.Visibility = Visibility.Visible;
                csd.RuleLine4.Visibility = Visibility.Visible;
                csd.RuleLine5.Visibility = Visibility.Visible;
                csd.RuleLine6.Visibility = Visibility.Visible;
                break;

            case ModelAppearanceType.seeTouchWallButtonKits.GrafikTHybrid6B2B:
                csd.Device.Fill = csd.FindResource("GrafikTHybrid6BDrawingBrush") as DrawingBrush;

                csd.path.Height = 48;
                csd.path.Margin = new Thickness(2, 161, 0, 0);

                // Seven lines at steps of about 28 to 32; this is the only kit that shows
                // RuleLine7.
                csd.RuleLine1.Margin = new Thickness(123, 75, 0, 0);
                csd.RuleLine2.Margin = new Thickness(123, 106, 0, 0);
                csd.RuleLine3.Margin = new Thickness(123, 137, 0, 0);
                csd.RuleLine4.Margin = new Thickness(123, 168, 0, 0);
                csd.RuleLine5.Margin = new Thickness(123, 200, 0, 0);
                csd.RuleLine6.Margin = new Thickness(123, 230, 0, 0);
                csd.RuleLine7.Margin = new Thickness(123, 258, 0, 0);

                csd.RuleLine1.Visibility = Visibility.Visible;
                csd.RuleLine2.Visibility = Visibility.Visible;
                csd.RuleLine3.Visibility = Visibility.Visible;
                csd.RuleLine4.Visibility = Visibility.Visible;
                csd.RuleLine5.Visibility = Visibility.Visible;
                csd.RuleLine6.Visibility = Visibility.Visible;
                csd.RuleLine7.Visibility = Visibility.Visible;
                break;
        }
    }
}
