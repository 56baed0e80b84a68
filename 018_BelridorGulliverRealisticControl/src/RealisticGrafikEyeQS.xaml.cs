/*
 * Renders the keypad drawing by switching which layered canvases are visible and by passing named
 * visual states to GoToState. Each dependency property with a change callback turns one setting
 * into a visibility pattern: the stripe finish shows one of seven stripe overlays, the zone count
 * shows the first three, four or six zone canvases, the shade-group count shows the first zero to
 * three button columns, and the hint flag picks one of two activation states. The faceplate finish
 * comes from a Finish property on the base class instead, read through its PropertyChanged event.
 * The three colour brushes need no code, because the XAML binds canvas backgrounds to them by
 * element name.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls;

[TemplateVisualState(GroupName = "StripeFinishes", Name = "StripeGloss")]
[TemplateVisualState(GroupName = "StripeFinishes", Name = "StripeSatin")]
[TemplateVisualState(GroupName = "StripeFinishes", Name = "StripeStone")]
[TemplateVisualState(GroupName = "StripeFinishes", Name = "StripeBrightMetal")]
[TemplateVisualState(GroupName = "StripeFinishes", Name = "StripeSatinMetal")]
[TemplateVisualState(GroupName = "StripeFinishes", Name = "StripeAntiqueMetal")]
[TemplateVisualState(GroupName = "StripeFinishes", Name = "StripeAnodized")]
[TemplateVisualState(GroupName = "Zones", Name = "ThreeZones")]
[TemplateVisualState(GroupName = "Zones", Name = "FourZones")]
[TemplateVisualState(GroupName = "Zones", Name = "SixZones")]
[TemplateVisualState(GroupName = "ShadeGroups", Name = "OneShadeGroup")]
[TemplateVisualState(GroupName = "ShadeGroups", Name = "TwoShadeGroups")]
[TemplateVisualState(GroupName = "ShadeGroups", Name = "ThreeShadeGroups")]
[TemplateVisualState(GroupName = "ShadeGroups", Name = "NoShadeGroups")]
public partial class RealisticGrafikEyeQS : RealisticControlBase
{
    /// <summary>
    /// Relative path handed to the base constructor; it is kept apart from this control's own XAML.
    /// </summary>
    private const string ResourceDictionaryName = "GrafikEye/GrafikEyeResources.xaml";

    /// <summary>
    /// Defaults to Matte. WPF calls the change callback only when the effective value changes, so
    /// setting Matte while it is still the default runs no callback. In that case the stripe
    /// canvases keep the visibility the XAML gives them.
    /// </summary>
    public static readonly DependencyProperty StripeFinishProperty = DependencyProperty.Register(
        nameof(StripeFinish),
        typeof(ColorFinish),
        typeof(RealisticGrafikEyeQS),
        new UIPropertyMetadata(ColorFinish.Matte, StripeFinishChanged));

    public ColorFinish StripeFinish
    {
        get => (ColorFinish)GetValue(StripeFinishProperty);
        set { SetValue(StripeFinishProperty, value); }
    }

    /// <summary>
    /// Collapses every stripe overlay first and then shows only the one for the new finish, so
    /// exactly one overlay stays visible after a known value. An enum value not listed in the
    /// switch leaves all seven collapsed and moves to no state. The state names match the
    /// StripeFinishes group declared in the XAML.
    /// </summary>
    private static void StripeFinishChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var sender = (RealisticGrafikEyeQS)d;
        // This must run before the switch, or the overlay for the old finish would stay visible
        // under the new one.
        sender.CollapseStripeFinishVisibility();

        var finish = (ColorFinish)e.NewValue;
        switch (finish)
        {
            case ColorFinish.Matte:
                sender.Stripe___Matte.Visibility = Visibility.Visible;
                sender.GoToState("StripeMatte");
                break;
            case ColorFinish.Gloss:
                sender.Stripe___Gloss.Visibility = Visibility.Visible;
                sender.GoToState("StripeGloss");
                break;
            case ColorFinish.Stone:
                sender.Stripe___Stone.Visibility = Visibility.Visible;
                sender.GoToState("StripeStone");
                break;
            case ColorFinish.BrightMetal:
                sender.Stripe___Bright_Metal.Visibility = Visibility.Visible;
                sender.GoToState("StripeBrightMetal");
                break;
            case ColorFinish.SatinMetal:
                sender.Stripe___Satin_Metal.Visibility = Visibility.Visible;
                sender.GoToState("StripeSatinMetal");
                break;
            case ColorFinish.AntiqueMetal:
                sender.Stripe___Antique_Metal.Visibility = Visibility.Visible;
                sender.GoToState("StripeAntiqueMetal");
                break;
            case ColorFinish.Anodized:
                sender.Stripe___Anodized_Aluminum.Visibility = Visibility.Visible;
                sender.GoToState("StripeAnodized");
                break;
        }
    }

    /// <summary>
    /// Lists the same seven stripe canvases that the switch makes visible. A new finish overlay
    /// must be added both here and there.
    /// </summary>
    private void CollapseStripeFinishVisibility()
    {
        Stripe___Matte.Visibility = Visibility.Collapsed;
        Stripe___Gloss.Visibility = Visibility.Collapsed;
        Stripe___Stone.Visibility = Visibility.Collapsed;
        Stripe___Bright_Metal.Visibility = Visibility.Collapsed;
        Stripe___Satin_Metal.Visibility = Visibility.Collapsed;
        Stripe___Antique_Metal.Visibility = Visibility.Collapsed;
        Stripe___Anodized_Aluminum.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Defaults to 6, which matches the XAML, where all six zone canvases start visible.
    /// </summary>
    public static readonly DependencyProperty NumberOfZonesProperty = DependencyProperty.Register(
        nameof(NumberOfZones),
        typeof(int),
        typeof(RealisticGrafikEyeQS),
        new UIPropertyMetadata(6, NumberOfZonesChanged));

    public int NumberOfZones
    {
        get => (int)GetValue(NumberOfZonesProperty);
        set { SetValue(NumberOfZonesProperty, value); }
    }

    /// <summary>
    /// Shows zone canvases 1 to n and collapses the rest, then moves to the matching Zones state.
    /// Each case sets all six canvases, so the result does not depend on the previous count. For
    /// example, going from 6 to 3 collapses Zone4Canvas to Zone6Canvas and shows Zone1Canvas to
    /// Zone3Canvas.
    /// </summary>
    private static void NumberOfZonesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var sender = (RealisticGrafikEyeQS)d;
        var numZonesValue = (int)e.NewValue;
        // Only 3, 4 and 6 are handled. Any other value, such as 5 or 0, changes no visibility and
        // no state, so the previous layout stays on screen while the property holds the new
        // number.
        switch (numZonesValue)
        {
            case 3:
                sender.Zone1Canvas.Visibility = Visibility.Visible;
                sender.Zone2Canvas.Visibility = Visibility.Visible;
                sender.Zone3Canvas.Visibility = Visibility.Visible;
                sender.Zone4Canvas.Visibility = Visibility.Collapsed;
                sender.Zone5Canvas.Visibility = Visibility.Collapsed;
                sender.Zone6Canvas.Visibility = Visibility.Collapsed;
                sender.GoToState("ThreeZones");
                break;
            case 4:
                sender.Zone1Canvas.Visibility = Visibility.Visible;
                sender.Zone2Canvas.Visibility = Visibility.Visible;
                sender.Zone3Canvas.Visibility = Visibility.Visible;
                sender.Zone4Canvas.Visibility = Visibility.Visible;
                sender.Zone5Canvas.Visibility = Visibility.Collapsed;
                sender.Zone6Canvas.Visibility = Visibility.Collapsed;
                sender.GoToState("FourZones");
                break;
            case 6:
                sender.Zone1Canvas.Visibility = Visibility.Visible;
                sender.Zone2Canvas.Visibility = Visibility.Visible;
                sender.Zone3Canvas.Visibility = Visibility.Visible;
                sender.Zone4Canvas.Visibility = Visibility.Visible;
                sender.Zone5Canvas.Visibility = Visibility.Visible;
                sender.Zone6Canvas.Visibility = Visibility.Visible;
                sender.GoToState("SixZones");
                break;
        }
    }

    /// <summary>
    /// Defaults to 3, which matches the XAML, where all three shade columns start visible.
    /// </summary>
    public static readonly DependencyProperty NumberOfShadeGroupsProperty = DependencyProperty.Register(
        nameof(NumberOfShadeGroups),
        typeof(int),
        typeof(RealisticGrafikEyeQS),
        new UIPropertyMetadata(3, NumberOfShadeGroupsChanged));

    public int NumberOfShadeGroups
    {
        get => (int)GetValue(NumberOfShadeGroupsProperty);
        set { SetValue(NumberOfShadeGroupsProperty, value); }
    }

    /// <summary>
    /// Each shade column is drawn as two canvases, a colour layer and a shading layer, and the two
    /// are always shown or hidden together. A count of n shows columns 1 to n. For example, 2 shows
    /// the first and second pairs and collapses the third.
    /// </summary>
    private static void NumberOfShadeGroupsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var sender = (RealisticGrafikEyeQS)d;
        var numShadeGroups = (int)e.NewValue;
        // Values outside 0 to 3 match no case, so the column visibility and visual state stay as
        // they were.
        switch (numShadeGroups)
        {
            // Zero hides all six canvases, leaving the zone area without shade buttons.
            case 0:
                sender.FirstColumnColorCanvas.Visibility = Visibility.Collapsed;
                sender.FirstShadeColumnCanvas.Visibility = Visibility.Collapsed;
                sender.SecondColumnColorCanvas.Visibility = Visibility.Collapsed;
                sender.SecondShadeColumnCanvas.Visibility = Visibility.Collapsed;
                sender.ThirdColumnColorCanvas.Visibility = Visibility.Collapsed;
                sender.ThirdShadeColumnCanvas.Visibility = Visibility.Collapsed;
                sender.GoToState("NoShadeGroups");
                break;
            case 1:
                sender.FirstColumnColorCanvas.Visibility = Visibility.Visible;
                sender.FirstShadeColumnCanvas.Visibility = Visibility.Visible;
                sender.SecondColumnColorCanvas.Visibility = Visibility.Collapsed;
                sender.SecondShadeColumnCanvas.Visibility = Visibility.Collapsed;
                sender.ThirdColumnColorCanvas.Visibility = Visibility.Collapsed;
                sender.ThirdShadeColumnCanvas.Visibility = Visibility.Collapsed;
                sender.GoToState("OneShadeGroup");
                break;
            case 2:
                sender.FirstColumnColorCanvas.Visibility = Visibility.Visible;
                sender.FirstShadeColumnCanvas.Visibility = Visibility.Visible;
                sender.SecondColumnColorCanvas.Visibility = Visibility.Visible;
                sender.SecondShadeColumnCanvas.Visibility = Visibility.Visible;
                sender.ThirdColumnColorCanvas.Visibility = Visibility.Collapsed;
                sender.ThirdShadeColumnCanvas.Visibility = Visibility.Collapsed;
                sender.GoToState("TwoShadeGroups");
                break;
            case 3:
                sender.FirstColumnColorCanvas.Visibility = Visibility.Visible;
                sender.FirstShadeColumnCanvas.Visibility = Visibility.Visible;
                sender.SecondColumnColorCanvas.Visibility = Visibility.Visible;
                sender.SecondShadeColumnCanvas.Visibility = Visibility.Visible;
                sender.ThirdColumnColorCanvas.Visibility = Visibility.Visible;
                sender.ThirdShadeColumnCanvas.Visibility = Visibility.Visible;
                sender.GoToState("ThreeShadeGroups");
                break;
        }
    }


    /// <summary>
    /// The same SolidColorBrush instance is the default for every instance of the control. The
    /// Stripe_COLOR canvas background is bound to this property in the XAML.
    /// </summary>
    public static readonly DependencyProperty StripeColorProperty = DependencyProperty.Register(
        nameof(StripeColor),
        typeof(Brush),
        typeof(RealisticGrafikEyeQS),
        new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

    public Brush StripeColor
    {
        get => (Brush)GetValue(StripeColorProperty);
        set { SetValue(StripeColorProperty, value); }
    }

    /// <summary>
    /// The XAML binds the Lid_COLOR canvas background to this brush by element name. It defaults to
    /// white, like the stripe and button colours.
    /// </summary>
    public static readonly DependencyProperty LidColorProperty = DependencyProperty.Register(
        nameof(LidColor),
        typeof(Brush),
        typeof(RealisticGrafikEyeQS),
        new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

    public Brush LidColor
    {
        get => (Brush)GetValue(LidColorProperty);
        set { SetValue(LidColorProperty, value); }
    }

    /// <summary>
    /// The XAML binds the Button___COLOR canvas background to this brush by element name.
    /// </summary>
    public static readonly DependencyProperty ButtonColorProperty = DependencyProperty.Register(
        nameof(ButtonColor),
        typeof(Brush),
        typeof(RealisticGrafikEyeQS),
        new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

    public Brush ButtonColor
    {
        get => (Brush)GetValue(ButtonColorProperty);
        set { SetValue(ButtonColorProperty, value); }
    }

    /// <summary>
    /// Maps integer keys to engraving text. It has no change callback, and its default is null, so
    /// code that reads it must allow for a missing dictionary.
    /// </summary>
    public static readonly DependencyProperty KeypadButtonEngravingsProperty = DependencyProperty.Register(
        nameof(KeypadButtonEngravings),
        typeof(Dictionary<int, string>),
        typeof(RealisticGrafikEyeQS),
        new UIPropertyMetadata(null));

    public Dictionary<int, string> KeypadButtonEngravings
    {
        get => (Dictionary<int, string>)GetValue(KeypadButtonEngravingsProperty);
        set { SetValue(KeypadButtonEngravingsProperty, value); }
    }

    /// <summary>
    /// Defaults to false. Because the change callback does not run for the default value, the
    /// control moves to no activation state until the flag actually changes.
    /// </summary>
    public static readonly DependencyProperty ShowActivationHintsProperty = DependencyProperty.Register(
        nameof(ShowActivationHints),
        typeof(bool),
        typeof(RealisticGrafikEyeQS),
        new UIPropertyMetadata(false, ShowActivationHintsChanged));

    public bool ShowActivationHints
    {
        get => (bool)GetValue(ShowActivationHintsProperty);
        set { SetValue(ShowActivationHintsProperty, value); }
    }

    /// <summary>
    /// Chooses between the two states of the ActivationStates group in the XAML. true selects the
    /// hint state and false selects the no-hint state.
    /// </summary>
    private static void ShowActivationHintsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var sender = (RealisticGrafikEyeQS)d;

        if ((bool)e.NewValue)
        {
            sender.GoToState("ShowActivationHintsState");
            return;
        }

        sender.GoToState("NoActivationHintsState");
    }



    /// <summary>
    /// The base constructor receives the resource path before InitializeComponent runs.
    /// </summary>
    public RealisticGrafikEyeQS() : base(ResourceDictionaryName)
    {
        InitializeComponent();
        // The handler is subscribed after InitializeComponent, so the faceplate canvas fields it
        // sets are already assigned when the first notification arrives.
        PropertyChanged += RealisticGrafikEyeQS_PropertyChanged;
    }


    /// <summary>
    /// Reacts only to the base class's "Finish" notification and ignores every other property name.
    /// It collapses all faceplate overlays and then shows the one that matches the current Finish
    /// value.
    /// </summary>
    void RealisticGrafikEyeQS_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // The name is compared as a literal string, so it must match exactly the name the base
        // class raises.
        if (e.PropertyName == "Finish")
        {
            ResetFinish();
            switch (Finish)
            {
                case ColorFinish.Matte:
                    Faceplate___Matte.Visibility = Visibility.Visible;
                    break;
                case ColorFinish.Gloss:
                    Faceplate___Gloss.Visibility = Visibility.Visible;
                    break;
                case ColorFinish.Stone:
                    Faceplate___Stone.Visibility = Visibility.Visible;
                    break;
                case ColorFinish.BrightMetal:
                    Faceplate___Bright_Metal.Visibility = Visibility.Visible;
                    break;
                case ColorFinish.SatinMetal:
                    Faceplate___Satin_Metal.Visibility = Visibility.Visible;
                    break;
                case ColorFinish.AntiqueMetal:
                    Faceplate___Antique_Metal.Visibility = Visibility.Visible;
                    break;
                case ColorFinish.Anodized:
                    Faceplate___Anodized_Aluminum.Visibility = Visibility.Visible;
                    break;
                case ColorFinish.Anodized + 1:
                    Faceplate___Anodized_Aluminum.Visibility = Visibility.Visible;
                    break;
            }
        }
    }

    /// <summary>
    /// Collapses the seven faceplate finish overlays so that the switch in the handler can leave
    /// exactly one visible. Faceplate___Shading is not one of them and keeps its own visibility.
    /// </summary>
    private void ResetFinish()
    {
        Faceplate___Anodized_Aluminum.Visibility = Visibility.Collapsed;
        Faceplate___Antique_Metal.Visibility = Visibility.Collapsed;
        Faceplate___Bright_Metal.Visibility = Visibility.Collapsed;
        Faceplate___Gloss.Visibility = Visibility.Collapsed;
        Faceplate___Matte.Visibility = Visibility.Collapsed;
        Faceplate___Satin_Metal.Visibility = Visibility.Collapsed;
        Faceplate___Stone.Visibility = Visibility.Collapsed;
    }
}
