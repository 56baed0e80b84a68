/*
 * Draws a hybrid keypad by picking its artwork from the model and showing only the button
 * engraving slots that match its button count. A single change callback on ModelAppearance runs
 * three steps in a fixed order: hide all twelve slots, set the brush and slot heights, then make
 * the model's slots visible. Each slot exists twice, once in the engraving panel and once in the
 * engraving-image panel. Every step sets both copies together so the two panels line up.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls;

/// <summary>
/// Interaction logic for RealisticDarterHybridKeypad.xaml
/// </summary>
[TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
[TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
public partial class RealisticDarterHybridKeypad : RealisticControlBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RealisticDarterHybridKeypad"/> class.
    /// </summary>
    public RealisticDarterHybridKeypad()
        : base(ResourceDictionaryName)
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Gets or sets the button kit color.
    /// </summary>
    /// <value>The button kit color.</value>
    public Brush ButtonKitColor
    {
        // The default white brush is created once when the property is registered, so every
        // instance shares that same brush object until it is given its own.
        get => (Brush)this.GetValue(ButtonKitColorProperty);
        set => this.SetValue(ButtonKitColorProperty, value);
    }

    /// <summary>
    /// Gets or sets the model appearance. 
    /// </summary>
    /// <value>The Device Type model appearance.</value>
    public DarterDevices ModelAppearance
    {
        // The metadata default is None, and WPF does not run the callback for a default, so no
        // artwork or slots appear until another model is set. AffectsRender also asks for a
        // re-render on each change.
        get => (DarterDevices)this.GetValue(ModelAppearanceProperty);
        set => this.SetValue(ModelAppearanceProperty, value);
    }

    /// <summary>
    /// The button kit color property.
    /// </summary>
    public static readonly DependencyProperty ButtonKitColorProperty =
        DependencyProperty.Register(
            nameof(ButtonKitColor),
            typeof(Brush),
            typeof(RealisticDarterHybridKeypad),
            new UIPropertyMetadata((Brush)new SolidColorBrush(Colors.White)));

    /// <summary>
    /// The model appearance property.
    /// </summary>
    public static readonly DependencyProperty ModelAppearanceProperty = DependencyProperty.Register(
        nameof(ModelAppearance),
        typeof(DarterDevices),
        typeof(RealisticDarterHybridKeypad),
        new FrameworkPropertyMetadata(DarterDevices.None, FrameworkPropertyMetadataOptions.AffectsRender, ModelAppearanceTypeChanged));

    private const string ResourceDictionaryName = "RFDarter/RFDarterResources.xaml";

    #region Private Methods

    /// <summary>
    /// The hard cast assumes the callback is registered only for this class. The new value is read
    /// from the event args, which hold the value the property has just taken.
    /// </summary>
    private static void ModelAppearanceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var csd = (RealisticDarterHybridKeypad)d;
        var newButtonKit = (DarterDevices)e.NewValue;

        // This must come first, because the later steps only ever set slots to Visible. For
        // example, switching from Hybrid4B to Hybrid2B hides Button4_4bEngraving, which nothing
        // else would do.
        CollapseAllEngravingLocations(csd);
        SetupDrawingBrushes(newButtonKit, csd);
        SetupEngravingLocations(newButtonKit, csd);
    }

    private static void SetupDrawingBrushes(DarterDevices newButtonKit, RealisticDarterHybridKeypad csd)
    {
        // For None or any value not listed, the brush and heights from the previous model remain,
        // while every slot stays collapsed.
        switch (newButtonKit)
        {
            case DarterDevices.Hybrid2B:
                csd.RFDarterKeypad.Fill = csd.FindResource("DarterHybridKeypad2B") as DrawingBrush;
                // Two slots at 110 span the same 220 units as the four 55-high slots of Hybrid4B.
                csd.Button1_2bEngraving.Height = 110;
                csd.Button2_2bEngraving.Height = 110;
                csd.Button1_2bEngraving_Image.Height = 110;
                csd.Button2_2bEngraving_Image.Height = 110;
                break;

            case DarterDevices.Hybrid3BRL:
                csd.RFDarterKeypad.Fill = csd.FindResource("DarterHybridKeypad3BRL") as DrawingBrush;
                // Three visible slots at 55 give 165. The fourth slot also gets a height, but it
                // takes no space while it is collapsed.
                SetHeightForAll(csd, 55.0);
                break;

            case DarterDevices.Hybrid4B:
                csd.RFDarterKeypad.Fill = csd.FindResource("DarterHybridKeypad4B") as DrawingBrush;
                SetHeightForAll(csd, 55.0);
                break;
        }
    }

    /// <summary>
    /// Sizes only the 3b/4b slot family, in both panels. The 2b slots keep their last height, which
    /// never shows because they stay collapsed for the models that call this.
    /// </summary>
    private static void SetHeightForAll(RealisticDarterHybridKeypad csd, double height)
    {
        csd.Button1_3bEngraving.Height = height;
        csd.Button2_4bEngraving.Height = height;
        csd.Button3_4bEngraving.Height = height;
        csd.Button4_4bEngraving.Height = height;
        csd.Button1_3bEngraving_Image.Height = height;
        csd.Button2_4bEngraving_Image.Height = height;
        csd.Button3_4bEngraving_Image.Height = height;
        csd.Button4_4bEngraving_Image.Height = height;
    }

    /// <summary>
    /// Collapsed rather than Hidden, so hidden slots give up their space in the stack panels and
    /// the visible ones close up in order.
    /// </summary>
    private static void CollapseAllEngravingLocations(RealisticDarterHybridKeypad csd)
    {
        csd.Button1_3bEngraving.Visibility = Visibility.Collapsed;
        csd.Button1_2bEngraving.Visibility = Visibility.Collapsed;
        csd.Button2_4bEngraving.Visibility = Visibility.Collapsed;
        csd.Button3_4bEngraving.Visibility = Visibility.Collapsed;
        csd.Button2_2bEngraving.Visibility = Visibility.Collapsed;
        csd.Button4_4bEngraving.Visibility = Visibility.Collapsed;
        csd.Button1_3bEngraving_Image.Visibility = Visibility.Collapsed;
        csd.Button1_2bEngraving_Image.Visibility = Visibility.Collapsed;
        csd.Button2_4bEngraving_Image.Visibility = Visibility.Collapsed;
        csd.Button3_4bEngraving_Image.Visibility = Visibility.Collapsed;
        csd.Button2_2bEngraving_Image.Visibility = Visibility.Collapsed;
        csd.Button4_4bEngraving_Image.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Depends on the earlier collapse step, because it only switches slots on. Hybrid3BRL and
    /// Hybrid4B share the first three 3b/4b slots, and Hybrid4B adds the fourth. Hybrid2B uses its
    /// own pair of 2b slots.
    /// </summary>
    private static void SetupEngravingLocations(DarterDevices newButtonKit, RealisticDarterHybridKeypad csd)
    {
        switch (newButtonKit)
        {
            case DarterDevices.Hybrid2B:
                csd.Button1_2bEngraving.Visibility = Visibility.Visible;
                csd.Button2_2bEngraving.Visibility = Visibility.Visible;
                csd.Button1_2bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button2_2bEngraving_Image.Visibility = Visibility.Visible;
                break;
            case DarterDevices.Hybrid3BRL:
                csd.Button1_3bEngraving.Visibility = Visibility.Visible;
                csd.Button2_4bEngraving.Visibility = Visibility.Visible;
                csd.Button3_4bEngraving.Visibility = Visibility.Visible;
                csd.Button1_3bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button2_4bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button3_4bEngraving_Image.Visibility = Visibility.Visible;
                break;
            case DarterDevices.Hybrid4B:
                csd.Button1_3bEngraving.Visibility = Visibility.Visible;
                csd.Button2_4bEngraving.Visibility = Visibility.Visible;
                csd.Button3_4bEngraving.Visibility = Visibility.Visible;
                csd.Button4_4bEngraving.Visibility = Visibility.Visible;
                csd.Button1_3bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button2_4bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button3_4bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button4_4bEngraving_Image.Visibility = Visibility.Visible;
                break;
        }
    }
    #endregion Private Methods
}
