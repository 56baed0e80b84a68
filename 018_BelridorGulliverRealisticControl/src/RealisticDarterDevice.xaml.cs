/*
 * Shows a wireless dimmer, switch or fan control by filling one named rectangle with a drawing
 * brush that is looked up by key. The constructor passes the shared RFDarter resource path to the
 * base class before InitializeComponent runs. The change callback on the ModelAppearance
 * dependency property is the only place the artwork is swapped, so the picture follows whatever
 * model value is later set or bound.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Belridor.Gulliver.RealisticControls;

/// <summary>
/// Interaction logic for RealisticDarterDevice.xaml
/// </summary>
[TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
[TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
public partial class RealisticDarterDevice : RealisticControlBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RealisticDarterDevice"/> class.
    /// </summary>
    public RealisticDarterDevice()
        : base(ResourceDictionaryName)
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Gets or sets the model appearance. 
    /// </summary>
    public InfoObjects.ModelInfo.ModelAppearanceType.DarterDevices ModelAppearance
    {
        get => (InfoObjects.ModelInfo.ModelAppearanceType.DarterDevices)this.GetValue(ModelAppearanceProperty);
        set => this.SetValue(ModelAppearanceProperty, value);
    }

    /// <summary>
    /// The dependency property that controls the appearance of the rfDevice.
    /// </summary>
    public static readonly DependencyProperty ModelAppearanceProperty =
        DependencyProperty.Register(
            nameof(ModelAppearance),
            typeof(InfoObjects.ModelInfo.ModelAppearanceType.DarterDevices),
            typeof(RealisticDarterDevice),
            new UIPropertyMetadata(ModelAppearanceTypeChanged));

    /// <summary>
    /// Relative path handed to the base constructor; the hybrid keypad control passes the same
    /// value.
    /// </summary>
    private const string ResourceDictionaryName = "RFDarter/RFDarterResources.xaml";

    private static void ModelAppearanceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // WPF calls this only when the value really changes, so it never runs for the property's
        // initial default, and the rectangle keeps the Fill declared in the markup until a
        // different model is set.
        if (d is RealisticDarterDevice csd)
        {
            // Phantom variants reuse their base model's brush. Any value not listed, None
            // included, falls through without touching Fill, so the previous artwork stays in
            // place.
            switch (csd.ModelAppearance)
            {
                case InfoObjects.ModelInfo.ModelAppearanceType.DarterDevices.Dimmer:
                case InfoObjects.ModelInfo.ModelAppearanceType.DarterDevices.DimmerPhantom:
                    // FindResource throws if the key cannot be found. The as-cast yields null for
                    // a resource that is not a DrawingBrush, which leaves the rectangle unpainted.
                    csd.RFDarterDevice.Fill = csd.FindResource("DarterDimmer") as System.Windows.Media.DrawingBrush;
                    break;

                case InfoObjects.ModelInfo.ModelAppearanceType.DarterDevices.Switch:
                case InfoObjects.ModelInfo.ModelAppearanceType.DarterDevices.SwitchPhantom:
                    csd.RFDarterDevice.Fill = csd.FindResource("DarterSwitch") as System.Windows.Media.DrawingBrush;
                    break;
                case InfoObjects.ModelInfo.ModelAppearanceType.DarterDevices.Fan:
                    csd.RFDarterDevice.Fill = csd.FindResource("SunnataFanControl") as System.Windows.Media.DrawingBrush;
                    break;
            }
        }
    }
}
