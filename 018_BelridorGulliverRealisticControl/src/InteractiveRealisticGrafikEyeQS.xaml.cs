/*
 * Drives a scalable WPF picture of a keypad from dependency properties. Each property-changed
 * callback turns a finish, zone count, shade-group count, hint flag or lid flag into visibility,
 * margin or visual-state changes on elements named in the XAML. Colour and kit-checkbox properties
 * need no code, because the XAML binds rectangle fills and checkbox visibility to them by
 * ElementName. The faceplate finish works differently: the control listens to the inherited
 * PropertyChanged event for Finish and puts resources into two content presenters. WPF never
 * raises a callback for a property's default value, so the XAML's initial element states have to
 * agree with each default.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls;

[TemplateVisualState(Name = "StripeGloss", GroupName = "StripeFinishes")]
[TemplateVisualState(Name = "StripeSatin", GroupName = "StripeFinishes")]
[TemplateVisualState(Name = "StripeStone", GroupName = "StripeFinishes")]
[TemplateVisualState(Name = "StripeBrightMetal", GroupName = "StripeFinishes")]
[TemplateVisualState(Name = "StripeSatinMetal", GroupName = "StripeFinishes")]
[TemplateVisualState(Name = "StripeAntiqueMetal", GroupName = "StripeFinishes")]
[TemplateVisualState(Name = "StripeAnodized", GroupName = "StripeFinishes")]
[TemplateVisualState(Name = "ThreeZones", GroupName = "Zones")]
[TemplateVisualState(Name = "FourZones", GroupName = "Zones")]
[TemplateVisualState(Name = "SixZones", GroupName = "Zones")]
[TemplateVisualState(Name = "OneShadeGroup", GroupName = "ShadeGroups")]
[TemplateVisualState(Name = "TwoShadeGroups", GroupName = "ShadeGroups")]
[TemplateVisualState(Name = "ThreeShadeGroups", GroupName = "ShadeGroups")]
[TemplateVisualState(Name = "NoShadeGroups", GroupName = "ShadeGroups")]
public partial class InteractiveRealisticGrafikEyeQS : RealisticProgrammableDevice
{
    /// <summary>
    /// The relative resource-dictionary path that is the only argument handed to the base
    /// constructor.
    /// </summary>
    private const string ResourceDictionaryName = "GrafikEye/GrafikEyeResources.xaml";

    /// <summary>
    /// The default is Matte, and no callback runs for a default, so the StripeFinishes group keeps
    /// its starting state until the value first changes.
    /// </summary>
    public static readonly DependencyProperty StripeFinishProperty =
        DependencyProperty.Register(
            "StripeFinish",
            typeof(ColorFinish),
            typeof(InteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(ColorFinish.Matte, StripeFinishChanged));

    public ColorFinish StripeFinish
    {
        get => (ColorFinish)GetValue(StripeFinishProperty);
        set => SetValue(StripeFinishProperty, value);
    }

    /// <summary>
    /// Maps the new ColorFinish to a state name in the StripeFinishes group by putting Stripe in
    /// front of the enum name, so SatinMetal becomes StripeSatinMetal. A value with no case leaves
    /// the previous stripe state in place.
    /// </summary>
    private static void StripeFinishChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var realistic = (InteractiveRealisticGrafikEyeQS)d;

        realistic.CollapseStripeFinishVisibility();

        switch ((ColorFinish)e.NewValue)
        {
            case ColorFinish.Matte:
                realistic.GoToState("StripeMatte");
                break;
            case ColorFinish.Gloss:
                realistic.GoToState("StripeGloss");
                break;
            case ColorFinish.Stone:
                realistic.GoToState("StripeStone");
                break;
            case ColorFinish.BrightMetal:
                realistic.GoToState("StripeBrightMetal");
                break;
            case ColorFinish.SatinMetal:
                realistic.GoToState("StripeSatinMetal");
                break;
            case ColorFinish.AntiqueMetal:
                realistic.GoToState("StripeAntiqueMetal");
                break;
            case ColorFinish.Anodized:
                realistic.GoToState("StripeAnodized");
                break;
        }
    }

    private void CollapseStripeFinishVisibility()
    {
    }

    /// <summary>
    /// All four button-kit CheckBoxes in the XAML bind their Visibility to this value, so one
    /// setting shows or hides them together.
    /// </summary>
    public Visibility ButtonKitCheckBoxVisibility
    {
        get => (Visibility)GetValue(ButtonKitCheckBoxVisibilityProperty);
        set => SetValue(ButtonKitCheckBoxVisibilityProperty, value);
    }

    public ObservableCollection<EngravingButtonKitHelper> AllEngravableButtonKitCollection
    {
        get => (ObservableCollection<EngravingButtonKitHelper>)GetValue(AllEngravableButtonKitCollectionProperty);
        set => SetValue(AllEngravableButtonKitCollectionProperty, value);
    }

    public static readonly DependencyProperty ButtonKitCheckBoxVisibilityProperty =
        DependencyProperty.Register(
            "ButtonKitCheckBoxVisibility",
            typeof(Visibility),
            typeof(InteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(Visibility.Collapsed));

    /// <summary>
    /// Registered without metadata, so the value is null until a caller assigns a collection.
    /// </summary>
    public static readonly DependencyProperty AllEngravableButtonKitCollectionProperty =
        DependencyProperty.Register(
            "AllEngravableButtonKitCollection",
            typeof(ObservableCollection<EngravingButtonKitHelper>),
            typeof(InteractiveRealisticGrafikEyeQS));

    public int NumberOfZones
    {
        get => (int)GetValue(NumberOfZonesProperty);
        set => SetValue(NumberOfZonesProperty, value);
    }

    /// <summary>
    /// The default of 6 agrees with the XAML, where ZoneHider starts with the same 345 left margin
    /// as case 6 and the 16-zone parts start Hidden. This matters because the callback does not run
    /// for the default.
    /// </summary>
    public static readonly DependencyProperty NumberOfZonesProperty =
        DependencyProperty.Register(
            "NumberOfZones",
            typeof(int),
            typeof(InteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(6, NumberOfZonesChanged));

    /// <summary>
    /// Hides the 16-zone-only parts before the switch, so moving away from 16 hides them again. The
    /// switch then sets only ZoneHider's left margin; its top and right margins stay fixed.
    /// </summary>
    private static void NumberOfZonesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var realistic = (InteractiveRealisticGrafikEyeQS)d;

        // By default, the 16 zone upper keypad graphics are not used.
        realistic.TopSectionFor16zone.Visibility = Visibility.Hidden;
        realistic.ScrollButtonSectionFor16Zone.Visibility = Visibility.Hidden;
        // This runs on every zone change, so it also re-shows ScrollButtonSection after a
        // ToplidVisibility of false has collapsed it.
        realistic.ScrollButtonSection.Visibility = Visibility.Visible;

        // A count with no case, such as 5, keeps the previous ZoneHider margin but still gets the
        // reset above. ZoneHider is top-aligned in a Grid with no width, so it stretches sideways
        // and a larger left margin narrows it from the left: 3 gives 209.841, 4 gives 251.887, 6
        // gives 345, and 8 and 16 give 510.
        switch ((int)e.NewValue)
        {
            case 3:
                realistic.ZoneHider.Margin = new Thickness(209.841, 59.982, 210.113, 0);
                break;
            case 4:
                realistic.ZoneHider.Margin = new Thickness(251.887, 59.982, 210.113, 0);
                break;
            case 6:
                realistic.ZoneHider.Margin = new Thickness(345, 59.982, 210.113, 0);
                break;
            case 8:
                realistic.ZoneHider.Margin = new Thickness(510, 59.982, 210.113, 0);
                break;
            // 16 uses the same margin as 8. It differs only in swapping the standard scroll
            // section for the 16-zone top and scroll graphics.
            case 16:
                realistic.ZoneHider.Margin = new Thickness(510, 59.982, 210.113, 0);
                realistic.TopSectionFor16zone.Visibility = Visibility.Visible;
                realistic.ScrollButtonSectionFor16Zone.Visibility = Visibility.Visible;
                realistic.ScrollButtonSection.Visibility = Visibility.Hidden;
                break;
        }

        // Points SelectedComponent at Button1 in the main keypad column, which this callback never
        // hides.
        realistic.SelectedComponent = realistic.Button1;
    }

    public int NumberOfShadeGroups
    {
        get => (int)GetValue(NumberOfShadeGroupsProperty);
        set => SetValue(NumberOfShadeGroupsProperty, value);
    }

    /// <summary>
    /// With the default of 0 the callback never runs, so the three shade columns keep their XAML
    /// visibility until the value first changes.
    /// </summary>
    public static readonly DependencyProperty NumberOfShadeGroupsProperty =
        DependencyProperty.Register(
            "NumberOfShadeGroups",
            typeof(int),
            typeof(InteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(0, NumberOfShadeGroupsChanged));

    /// <summary>
    /// Collapses every column first, then each case makes the first n columns visible, so 0 or any
    /// value above 3 leaves all three collapsed. Each column is three elements kept in step: the
    /// canvas holding its RadioButtons, the button graphic and the button colour rectangle.
    /// </summary>
    private static void NumberOfShadeGroupsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var realistic = (InteractiveRealisticGrafikEyeQS)d;

        // A chained assignment is evaluated right to left, so all three elements receive the same
        // Visibility value.
        realistic.FirstShadeColumn.Visibility = realistic.FirstShadeColumnButtons.Visibility = realistic.FirstShadeColumnButtonColor.Visibility = Visibility.Collapsed;
        realistic.SecondShadeColumn.Visibility = realistic.SecondShadeColumnButtons.Visibility = realistic.SecondShadeColumnButtonColor.Visibility = Visibility.Collapsed;
        realistic.ThirdShadeColumn.Visibility = realistic.ThirdShadeColumnButtons.Visibility = realistic.ThirdShadeColumnButtonColor.Visibility = Visibility.Collapsed;

        switch ((int)e.NewValue)
        {
            case 1:
                realistic.FirstShadeColumn.Visibility = realistic.FirstShadeColumnButtons.Visibility = realistic.FirstShadeColumnButtonColor.Visibility = Visibility.Visible;
                realistic.SecondShadeColumn.Visibility = realistic.SecondShadeColumnButtons.Visibility = realistic.SecondShadeColumnButtonColor.Visibility = Visibility.Collapsed;
                realistic.ThirdShadeColumn.Visibility = realistic.ThirdShadeColumnButtons.Visibility = realistic.ThirdShadeColumnButtonColor.Visibility = Visibility.Collapsed;
                break;
            case 2:
                realistic.FirstShadeColumn.Visibility = realistic.FirstShadeColumnButtons.Visibility = realistic.FirstShadeColumnButtonColor.Visibility = Visibility.Visible;
                realistic.SecondShadeColumn.Visibility = realistic.SecondShadeColumnButtons.Visibility = realistic.SecondShadeColumnButtonColor.Visibility = Visibility.Visible;
                realistic.ThirdShadeColumn.Visibility = realistic.ThirdShadeColumnButtons.Visibility = realistic.ThirdShadeColumnButtonColor.Visibility = Visibility.Collapsed;
                break;
            case 3:
                realistic.FirstShadeColumn.Visibility = realistic.FirstShadeColumnButtons.Visibility = realistic.FirstShadeColumnButtonColor.Visibility = Visibility.Visible;
                realistic.SecondShadeColumn.Visibility = realistic.SecondShadeColumnButtons.Visibility = realistic.SecondShadeColumnButtonColor.Visibility = Visibility.Visible;
                realistic.ThirdShadeColumn.Visibility = realistic.ThirdShadeColumnButtons.Visibility = realistic.ThirdShadeColumnButtonColor.Visibility = Visibility.Visible;
                break;
        }

        // The same reset as after a zone change. Button1 sits in MainKeypadButtonColumn, which no
        // shade-group case touches.
        realistic.SelectedComponent = realistic.Button1;
    }

    public Brush StripeColor
    {
        get => (Brush)GetValue(StripeColorProperty);
        set => SetValue(StripeColorProperty, value);
    }

    public Brush LidColor
    {
        get => (Brush)GetValue(LidColorProperty);
        set => SetValue(LidColorProperty, value);
    }

    public Brush ButtonColor
    {
        get => (Brush)GetValue(ButtonColorProperty);
        set => SetValue(ButtonColorProperty, value);
    }

    /// <summary>
    /// StripeColor fills StripeColorRectangle, LidColor fills FaceplateColorRectangle and
    /// ButtonColor fills the four button colour rectangles, all through ElementName bindings in the
    /// XAML, so none of them needs a callback. Each default is a single white brush object held in
    /// the metadata and shared by every instance that has not set its own value.
    /// </summary>
    public static readonly DependencyProperty StripeColorProperty =
        DependencyProperty.Register(
            "StripeColor",
            typeof(Brush),
            typeof(InteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

    public static readonly DependencyProperty LidColorProperty =
        DependencyProperty.Register(
            "LidColor",
            typeof(Brush),
            typeof(InteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

    public static readonly DependencyProperty ButtonColorProperty =
        DependencyProperty.Register(
            "ButtonColor",
            typeof(Brush),
            typeof(InteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

    public bool ShowActivationHints
    {
        get => (bool)GetValue(ShowActivationHintsProperty);
        set => SetValue(ShowActivationHintsProperty, value);
    }

    public static readonly DependencyProperty ShowActivationHintsProperty =
        DependencyProperty.Register(
            "ShowActivationHints",
            typeof(bool),
            typeof(InteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(false, ShowActivationHintsChanged));

    /// <summary>
    /// Switches between the two states of the ActivationStates group that the XAML declares. No
    /// callback runs for the default of false.
    /// </summary>
    private static void ShowActivationHintsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var interactiveRealisticGrafikEye = (InteractiveRealisticGrafikEyeQS)d;

        if ((bool)e.NewValue)
        {
            interactiveRealisticGrafikEye.GoToState("ShowActivationHintsState");
        }
        else
        {
            interactiveRealisticGrafikEye.GoToState("NoActivationHintsState");
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="InteractiveRealisticGrafikEyeQS"/> class.
    /// </summary>
    public InteractiveRealisticGrafikEyeQS()
        : base(ResourceDictionaryName)
    {
        // Must run before the subscription below, because the handler writes to
        // FaceplateFinishImage and ClosedFaceplateFinishImage, which exist only after the XAML has
        // been loaded.
        InitializeComponent();

        // Changes to Finish reach the control through this event instead of through a
        // dependency-property metadata callback.
        PropertyChanged += InteractiveRealisticGrafikEyeQS_PropertyChanged;
    }

    private void ResetFinish()
    {
    }

    /// <summary>
    /// Acts only on changes to Finish. The open faceplate and the closed lid cover look up the same
    /// resource key, so both always show one finish. FindResource throws if a key is missing, and
    /// each cast throws if the resource is not the expected Grid or Image. A finish with no case
    /// leaves both presenters as they were.
    /// </summary>
    private void InteractiveRealisticGrafikEyeQS_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Finish))
        {
            ResetFinish();

            switch (Finish)
            {
                case ColorFinish.Matte:
                    FaceplateFinishImage.Content = (Image)FindResource("GrafikEyeQSFaceplateMatteFinishImage");
                    ClosedFaceplateFinishImage.Content = (Image)FindResource("GrafikEyeQSFaceplateMatteFinishImage");
                    break;
                case ColorFinish.Gloss:
                    FaceplateFinishImage.Content = (Image)FindResource("GrafikEyeQSFaceplateGlossFinishImage");
                    ClosedFaceplateFinishImage.Content = (Image)FindResource("GrafikEyeQSFaceplateGlossFinishImage");
                    break;
                case ColorFinish.Stone:
                    // The Stone, AntiqueMetal, Anodized and PolishedBrushedChrome resources are
                    // cast to Grid, while the other finishes are cast to Image.
                    FaceplateFinishImage.Content = (Grid)FindResource("GrafikEyeQSFaceplateStoneFinishImage");
                    ClosedFaceplateFinishImage.Content = (Grid)FindResource("GrafikEyeQSFaceplateStoneFinishImage");
                    break;
                case ColorFinish.BrightMetal:
                    FaceplateFinishImage.Content = (Image)FindResource("GrafikEyeQSFaceplateBrightMetalFinishImage");
                    ClosedFaceplateFinishImage.Content = (Image)FindResource("GrafikEyeQSFaceplateBrightMetalFinishImage");
                    break;
                case ColorFinish.SatinMetal:
                    FaceplateFinishImage.Content = (Image)FindResource("GrafikEyeQSFaceplateSatinMetalFinishImage");
                    ClosedFaceplateFinishImage.Content = (Image)FindResource("GrafikEyeQSFaceplateSatinMetalFinishImage");
                    break;
                case ColorFinish.AntiqueMetal:
                    FaceplateFinishImage.Content = (Grid)FindResource("GrafikEyeQSFaceplateAntiqueMetalFinishImage");
                    ClosedFaceplateFinishImage.Content = (Grid)FindResource("GrafikEyeQSFaceplateAntiqueMetalFinishImage");
                    break;
                case ColorFinish.Anodized:
                    FaceplateFinishImage.Content = (Grid)FindResource("GrafikEyeQSFaceplateAnodizedAluminumFinishImage");
                    ClosedFaceplateFinishImage.Content = (Grid)FindResource("GrafikEyeQSFaceplateAnodizedAluminumFinishImage");
                    break;
                // PolishedBrushedChrome reuses the anodized aluminium resource key, so the two
                // finishes look identical.
                case ColorFinish.PolishedBrushedChrome:
                    FaceplateFinishImage.Content = (Grid)FindResource("GrafikEyeQSFaceplateAnodizedAluminumFinishImage");
                    ClosedFaceplateFinishImage.Content = (Grid)FindResource("GrafikEyeQSFaceplateAnodizedAluminumFinishImage");
                    break;
            }
        }
    }

    public bool ToplidVisibility
    {
        get => (bool)GetValue(ToplidVisibilityProperty);
        set => SetValue(ToplidVisibilityProperty, value);
    }

    /// <summary>
    /// The default is true, so the callback does not run at startup and TopLidCover stays
    /// Collapsed, as the XAML sets it.
    /// </summary>
    public static readonly DependencyProperty ToplidVisibilityProperty =
        DependencyProperty.Register(
            "ToplidVisibility",
            typeof(bool),
            typeof(InteractiveRealisticGrafikEyeQS),
            new UIPropertyMetadata(true, ToplidVisibilityChanged));

    /// <summary>
    /// Acts only when the value becomes false: it shows TopLidCover with its closed faceplate
    /// content and collapses ZoneHider, ScrollButtonSection and TopSection. LidColorCanvas is set
    /// to Hidden rather than Collapsed, so it keeps its layout space. A change to true makes no
    /// changes here.
    /// </summary>
    private static void ToplidVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var realistic = (InteractiveRealisticGrafikEyeQS)d;
        if ((bool)e.NewValue == false)
        {
            realistic.TopLidCover.Visibility = Visibility.Visible;
            realistic.ZoneHider.Visibility = Visibility.Collapsed;
            realistic.ScrollButtonSection.Visibility = Visibility.Collapsed;
            realistic.TopSection.Visibility = Visibility.Collapsed;
            realistic.LidColorCanvas.Visibility = Visibility.Hidden;
        }
    }
}
