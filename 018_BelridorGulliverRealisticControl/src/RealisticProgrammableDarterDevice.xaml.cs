/*
 * Draws a programmable Darter dimmer, switch or fan control whose face brush follows
 * ModelAppearance. Any change to a value other than None also makes Button1 the selected
 * component.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls;

[TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
[TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
public partial class RealisticProgrammableDarterDevice : RealisticProgrammableDevice
{
    private const string ResourceDictionaryName = "RFDarter/RFDarterResources.xaml";

    public RealisticProgrammableDarterDevice() : base(ResourceDictionaryName)
    {
        InitializeComponent();
    }

    public Brush ButtonKitColor
    {
        get { return (Brush)GetValue(ButtonKitColorProperty); }
        set { SetValue(ButtonKitColorProperty, value); }
    }

    public static readonly DependencyProperty ButtonKitColorProperty =
        DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticProgrammableDarterDevice),
        new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

    public ModelAppearanceType.DarterDevices ModelAppearance
    {
        get { return (ModelAppearanceType.DarterDevices)GetValue(ModelAppearanceProperty); }
        set { SetValue(ModelAppearanceProperty, value); }
    }

    /// <summary>
    /// Only a callback is given, so the default is the enum's default value, and the callback fires
    /// only on a later change.
    /// </summary>
    public static readonly DependencyProperty ModelAppearanceProperty =
        DependencyProperty.Register("ModelAppearance", typeof(ModelAppearanceType.DarterDevices), typeof(RealisticProgrammableDarterDevice),
        new UIPropertyMetadata(new PropertyChangedCallback(ModelAppearanceTypeChanged)));

    /// <summary>
    /// If the sender is not this type, the null-conditional reads compare as not None and fall to
    /// default, and ChangeButtonKit is skipped, so nothing changes. The switch reads the property,
    /// which already holds the new value. The touch variants share the plain dimmer and switch
    /// faces.
    /// </summary>
    private static void ModelAppearanceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var csd = d as RealisticProgrammableDarterDevice;
        if (csd?.ModelAppearance != ModelAppearanceType.DarterDevices.None)
        {
            switch (csd?.ModelAppearance)
            {
                case ModelAppearanceType.DarterDevices.Dimmer:
                case ModelAppearanceType.DarterDevices.TouchDimmer:
                    csd.RFDarterDevice.Fill = csd.FindResource("DarterDimmer") as DrawingBrush;
                    break;
                case ModelAppearanceType.DarterDevices.Switch:
                case ModelAppearanceType.DarterDevices.TouchSwitch:
                    csd.RFDarterDevice.Fill = csd.FindResource("DarterSwitch") as DrawingBrush;
                    break;
                case ModelAppearanceType.DarterDevices.Sunnata_FanSpeedControl:
                    csd.RFDarterDevice.Fill = csd.FindResource("SunnataFanControl") as DrawingBrush;
                    break;
                // Other values that are not None keep the previous face but still move the
                // selection to Button1.
                default:
                    break;
            }
            csd?.ChangeButtonKit();
        }
    }
    /// <summary>
    /// Overwrites any earlier selection on every model change that is not None, even when the face
    /// brush stayed the same.
    /// </summary>
    private void ChangeButtonKit()
    {
        SelectedComponent = Button1;
    }
}
