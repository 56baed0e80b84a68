/*
 * Draws a wall keypad whose face artwork and engraving spots follow ModelAppearance. Each change
 * runs one callback in three steps. It collapses all seven text spots and their seven image twins,
 * then sets the face brush and sizes the spots the new model uses, then makes only those spots
 * visible. Collapsing must come first so spots from the previous model don't stay on screen.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.RealisticControls;

[TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
[TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
public partial class RealisticDarterKeypad : RealisticControlBase
{
    /// <summary>
    /// Same path the programmable Darter device passes, so both controls look up the same brush
    /// keys; it is handed to the base constructor.
    /// </summary>
    private const string ResourceDictionaryName = "RFDarter/RFDarterResources.xaml";

    public RealisticDarterKeypad() : base(ResourceDictionaryName)
    {
        InitializeComponent();
    }

    /// <summary>
    /// White by default; nothing in this class reads it, but as a dependency property it can be set
    /// by binding or style.
    /// </summary>
    public Brush ButtonKitColor
    {
        get { return (Brush)GetValue(ButtonKitColorProperty); }
        set { SetValue(ButtonKitColorProperty, value); }
    }

    public static readonly DependencyProperty ButtonKitColorProperty =
        DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticDarterKeypad),
        new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

    public ModelAppearanceType.DarterDevices ModelAppearance
    {
        get { return (ModelAppearanceType.DarterDevices)GetValue(ModelAppearanceProperty); }
        set { SetValue(ModelAppearanceProperty, value); }
    }

    /// <summary>
    /// The callback fires only when the value changes, so a new keypad with the default None never
    /// runs it, and the spots keep the markup's visibility and height until a model is set.
    /// </summary>
    public static readonly DependencyProperty ModelAppearanceProperty =
        DependencyProperty.Register("ModelAppearance", typeof(ModelAppearanceType.DarterDevices), typeof(RealisticDarterKeypad),
        new FrameworkPropertyMetadata
        {
            DefaultValue = ModelAppearanceType.DarterDevices.None,
            AffectsRender = true,
            PropertyChangedCallback = new PropertyChangedCallback(ModelAppearanceTypeChanged)
        });

    /// <summary>
    /// Example: switching from FourB to TwoBrl first hides the four FourB spots, then shows only
    /// the two 2-button spots at height 110. Setting None collapses every spot and leaves the face
    /// brush as it was, since both switches ignore None.
    /// </summary>
    private static void ModelAppearanceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var csd = (RealisticDarterKeypad)d;
        var newButtonKit = (ModelAppearanceType.DarterDevices)e.NewValue;
        CollapseAllEngravingLocations(csd);
        SetupDrawingBrushes(newButtonKit, csd);
        SetupEngravingLocations(newButtonKit, csd);
    }

    /// <summary>
    /// Each case sizes exactly the spots SetupEngravingLocations shows for that model, using 110
    /// for two, 73 for ThreeB and 55 for ThreeBRl and FourB. Heights left from an earlier model are
    /// never reset, but a visible spot always carries the current model's height. Text and image
    /// twins get equal heights so they line up.
    /// </summary>
    private static void SetupDrawingBrushes(ModelAppearanceType.DarterDevices newButtonKit, RealisticDarterKeypad csd)
    {
        switch (newButtonKit)
        {
            case ModelAppearanceType.DarterDevices.TwoBrl:
                // FindResource throws if the key can't be resolved from this control; the as cast
                // leaves Fill null if the resource is another type.
                csd.RFDarterKeypad.Fill = csd.FindResource("DarterKeypad2B") as DrawingBrush;
                csd.Button1_2bEngraving.Height = 110;
                csd.Button2_2bEngraving.Height = 110;
                csd.Button1_2bEngraving_Image.Height = 110;
                csd.Button2_2bEngraving_Image.Height = 110;
                break;
            case ModelAppearanceType.DarterDevices.ThreeB:
                csd.RFDarterKeypad.Fill = csd.FindResource("DarterKeypad3B") as DrawingBrush;
                csd.Button1_3bEngraving.Height = 73;
                csd.Button2_3bEngraving.Height = 73;
                csd.Button3_4bEngraving.Height = 73;
                csd.Button1_3bEngraving_Image.Height = 73;
                csd.Button2_3bEngraving_Image.Height = 73;
                csd.Button3_4bEngraving_Image.Height = 73;
                break;
            case ModelAppearanceType.DarterDevices.ThreeBRl:
                csd.RFDarterKeypad.Fill = csd.FindResource("DarterKeypad3BRL") as DrawingBrush;
                // ThreeBRl uses Button2_4bEngraving instead of Button2_3bEngraving and height 55,
                // so its three spots match the first three FourB spots at the same size.
                csd.Button1_3bEngraving.Height = 55;
                csd.Button2_4bEngraving.Height = 55;
                csd.Button3_4bEngraving.Height = 55;
                csd.Button1_3bEngraving_Image.Height = 55;
                csd.Button2_4bEngraving_Image.Height = 55;
                csd.Button3_4bEngraving_Image.Height = 55;
                break;
            case ModelAppearanceType.DarterDevices.FourB:
                csd.RFDarterKeypad.Fill = csd.FindResource("DarterKeypad4B") as DrawingBrush;
                csd.Button1_3bEngraving.Height = 55;
                csd.Button2_4bEngraving.Height = 55;
                csd.Button3_4bEngraving.Height = 55;
                csd.Button4_4bEngraving.Height = 55;
                csd.Button1_3bEngraving_Image.Height = 55;
                csd.Button2_4bEngraving_Image.Height = 55;
                csd.Button3_4bEngraving_Image.Height = 55;
                csd.Button4_4bEngraving_Image.Height = 55;
                break;
            // None and values such as Dimmer or Switch leave the face brush and all heights
            // untouched.
            default:
                break;
        }
    }

    /// <summary>
    /// Runs on every change whatever the new value, so the showing step starts with no spot
    /// visible.
    /// </summary>
    private static void CollapseAllEngravingLocations(RealisticDarterKeypad csd)
    {
        //Engraving Texts
        csd.Button1_3bEngraving.Visibility = Visibility.Collapsed;
        csd.Button1_2bEngraving.Visibility = Visibility.Collapsed;
        csd.Button2_4bEngraving.Visibility = Visibility.Collapsed;
        csd.Button2_3bEngraving.Visibility = Visibility.Collapsed;
        csd.Button3_4bEngraving.Visibility = Visibility.Collapsed;
        csd.Button2_2bEngraving.Visibility = Visibility.Collapsed;
        csd.Button4_4bEngraving.Visibility = Visibility.Collapsed;
        //Engraving Images
        csd.Button1_3bEngraving_Image.Visibility = Visibility.Collapsed;
        csd.Button1_2bEngraving_Image.Visibility = Visibility.Collapsed;
        csd.Button2_4bEngraving_Image.Visibility = Visibility.Collapsed;
        csd.Button2_3bEngraving_Image.Visibility = Visibility.Collapsed;
        csd.Button3_4bEngraving_Image.Visibility = Visibility.Collapsed;
        csd.Button2_2bEngraving_Image.Visibility = Visibility.Collapsed;
        csd.Button4_4bEngraving_Image.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Relies on CollapseAllEngravingLocations having run first, so only the spots listed for the
    /// new model end up visible.
    /// </summary>
    private static void SetupEngravingLocations(ModelAppearanceType.DarterDevices newButtonKit, RealisticDarterKeypad csd)
    {
        switch (newButtonKit)
        {
            case ModelAppearanceType.DarterDevices.TwoBrl:
                //Engraving Texts
                csd.Button1_2bEngraving.Visibility = Visibility.Visible;
                csd.Button2_2bEngraving.Visibility = Visibility.Visible;
                //Engraving Images
                csd.Button1_2bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button2_2bEngraving_Image.Visibility = Visibility.Visible;
                break;
            case ModelAppearanceType.DarterDevices.ThreeB:
                //Engraving Texts
                csd.Button1_3bEngraving.Visibility = Visibility.Visible;
                csd.Button2_3bEngraving.Visibility = Visibility.Visible;
                csd.Button3_4bEngraving.Visibility = Visibility.Visible;
                //Engraving Images
                csd.Button1_3bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button2_3bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button3_4bEngraving_Image.Visibility = Visibility.Visible;
                break;
            case ModelAppearanceType.DarterDevices.ThreeBRl:
                //Engraving Texts
                csd.Button1_3bEngraving.Visibility = Visibility.Visible;
                csd.Button2_4bEngraving.Visibility = Visibility.Visible;
                csd.Button3_4bEngraving.Visibility = Visibility.Visible;
                //Engraving Images
                csd.Button1_3bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button2_4bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button3_4bEngraving_Image.Visibility = Visibility.Visible;
                break;
            case ModelAppearanceType.DarterDevices.FourB:
                csd.Button1_3bEngraving.Visibility = Visibility.Visible;
                csd.Button2_4bEngraving.Visibility = Visibility.Visible;
                csd.Button3_4bEngraving.Visibility = Visibility.Visible;
                csd.Button4_4bEngraving.Visibility = Visibility.Visible;
                //Engraving Images
                csd.Button1_3bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button2_4bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button3_4bEngraving_Image.Visibility = Visibility.Visible;
                csd.Button4_4bEngraving_Image.Visibility = Visibility.Visible;
                break;
            // Here every spot stays collapsed.
            default:
                break;
        }
    }
}
