/*
 * Realistic eco-system keypad picture whose artwork depends on the button kit. Setting ButtonKit
 * looks up a drawing brush for that kit, paints the Device rectangle with it and moves the
 * selection path and activation Hand to fit the layout. ButtonKitColor fills the colour rectangle
 * behind the device through a XAML binding, while KeypadButtonEngravings is only stored.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls;

/// <summary>
/// Interaction logic for RealisticEcoSystemKeypadDevice.xaml
/// </summary>
[TemplateVisualState(GroupName = "ActivationStates", Name = "NoActivationHintsState")]
[TemplateVisualState(GroupName = "ActivationStates", Name = "ShowActivationHintsState")]
public partial class RealisticEcoSystemKeypadDevice : RealisticControlBase
{
    /// <summary>
    /// ButtonKitChanged only runs when the value changes, so a control left at the default kit gets
    /// no brush until ButtonKit is set to another value.
    /// </summary>
    public static readonly DependencyProperty ButtonKitProperty =
        DependencyProperty.Register("ButtonKit", typeof(EcoSystemButtonKits), typeof(RealisticEcoSystemKeypadDevice),
                                     new FrameworkPropertyMetadata(default(EcoSystemButtonKits), FrameworkPropertyMetadataOptions.AffectsRender, ButtonKitChanged));

    /// <summary>
    /// White by default; the one default brush instance is shared by every control, and the XAML
    /// binds ButtonKitColorRectangle.Fill to this property.
    /// </summary>
    public static readonly DependencyProperty ButtonKitColorProperty =
        DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticEcoSystemKeypadDevice),
                                    new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

    public static readonly DependencyProperty KeypadButtonEngravingsProperty =
        DependencyProperty.Register("KeypadButtonEngravings", typeof(Dictionary<int, string>), typeof(RealisticEcoSystemKeypadDevice),
                                    new UIPropertyMetadata(null));

    public EcoSystemButtonKits ButtonKit
    {
        get { return (EcoSystemButtonKits)GetValue(ButtonKitProperty); }
        set { SetValue(ButtonKitProperty, value); }
    }

    [SuppressMessage("csharpsquid", "S2583", Justification = "Previously implemented code")]
    private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        RealisticEcoSystemKeypadDevice c = (RealisticEcoSystemKeypadDevice)d;
        // Only BRLIR4 and BRLIR1 are handled; any other kit leaves the brush and positions as they
        // were.
        switch ((EcoSystemButtonKits)e.NewValue)
        {
            case EcoSystemButtonKits.BRLIR4:
                // FindResource throws if the key is missing, and the as cast gives null if the
                // resource is not a DrawingBrush.
                c.Device.Fill = c.FindResource("CC-4BRLIR-DrawingBrush") as DrawingBrush;
                c.path.Margin = new Thickness(9.348, 39.257, 12.884, 0);
                // Only this layout sets the path height; BRLIR1 clears it again.
                c.path.Height = 25.887;
                c.Hand.Margin = new Thickness(0, 49.185, 0, 0);
                break;
            case EcoSystemButtonKits.BRLIR1:
                c.Device.Fill = c.FindResource("CC-1BRLIR-DrawingBrush") as DrawingBrush;
                c.path.Margin = new Thickness(9.348, 4.147, 12.884, 7.262);
                c.path.ClearValue(FrameworkElement.HeightProperty);
                // Negative right and bottom margins let Hand extend past the device's edge.
                c.Hand.Margin = new Thickness(0, 0, -6.733, -15.285);
                break;
        }
    }

    public Brush ButtonKitColor
    {
        get { return (Brush)GetValue(ButtonKitColorProperty); }
        set { SetValue(ButtonKitColorProperty, value); }
    }

    public Dictionary<int, string> KeypadButtonEngravings
    {
        get { return (Dictionary<int, string>)GetValue(KeypadButtonEngravingsProperty); }
        set { SetValue(KeypadButtonEngravingsProperty, value); }
    }

    public RealisticEcoSystemKeypadDevice()
    {
        this.InitializeComponent();
    }
}
