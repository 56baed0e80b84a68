/*
 * Draws a wall keypad whose face drawing, visible buttons and color strips follow the ButtonKit
 * value. Setting ButtonKit runs a static change callback that first resets the color rectangles,
 * the color bar canvas and buttons 5 to 8 to a base layout. It then applies the kit's drawing
 * brush, positions and hidden parts, and finally calls ChangeButtonKit to do the same for the
 * selectable radio buttons and choose a default SelectedComponent. The family type, read from
 * whichever of three view-model types is the DataContext, decides whether BringOut button styles
 * and color bars are used. The color rectangles and radio buttons use matching margins, so both
 * passes must change together.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls;

/// <summary>
/// Interaction logic for RealisticHWIEuropeanKeypadProgrammableDevice.xaml
/// </summary>
[TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
[TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
public partial class RealisticHWIEuropeanKeypadProgrammableDevice : RealisticProgrammableDevice
{
    /// <summary>
    /// Relative resource dictionary path handed to the base constructor, which runs before
    /// InitializeComponent.
    /// </summary>
    private const string ResourceDictionaryName = @"HWIEuropeanKeypads/HWIEuropeanKeypadResources.xaml";

    #region DependencyProperties

    /// <summary>
    /// Identifies the <see cref="ButtonKitProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ButtonKitProperty =
        DependencyProperty.Register("ButtonKit", typeof(ModelAppearanceType.EuroSeeTouchWallButtonKits),
            typeof(RealisticHWIEuropeanKeypadProgrammableDevice),
            new FrameworkPropertyMetadata(default(ModelAppearanceType.EuroSeeTouchWallButtonKits),
                FrameworkPropertyMetadataOptions.AffectsRender, ButtonKitChanged));

    /// <summary>
    /// Identifies the <see cref="ButtonKitColorProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ButtonKitColorProperty =
        DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticHWIEuropeanKeypadProgrammableDevice),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));
    #endregion

    #region Constructor

    /// <summary>
    /// Create an instance of this class.
    /// </summary>
    public RealisticHWIEuropeanKeypadProgrammableDevice() 
        : base(ResourceDictionaryName)
    {
        // Creates the named elements (Device, Button1, ColorBars and so on) that the change
        // callback and helpers reach through fields, so nothing here can run before this call.
        InitializeComponent();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the button kit.
    /// </summary>
    /// <value>The button kit.</value>
    public ModelAppearanceType.EuroSeeTouchWallButtonKits ButtonKit
    {
        get => (ModelAppearanceType.EuroSeeTouchWallButtonKits)GetValue(ButtonKitProperty);
        set => SetValue(ButtonKitProperty, value);
    }

    /// <summary>
    /// Gets or sets the color of the button kit.
    /// </summary>
    /// <value>The button kit color.</value>
    public Brush ButtonKitColor
    {
        get => (Brush)GetValue(ButtonKitColorProperty);
        set => SetValue(ButtonKitColorProperty, value);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Called when the <see cref="ButtonKitProperty"/> is changed
    /// </summary>
    /// <param name="d">The d.</param>
    /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
    private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The cast always succeeds because the property is registered with this class as its
        // owner.
        var source = (RealisticHWIEuropeanKeypadProgrammableDevice)d;

        // Resets everything a previous kit may have changed. Example: after EuroButtonKit2 moved
        // Button3ColorRectangle to top 83, switching to EuroButtonKit7 puts it back to 61, the
        // XAML value, because the kit 7 case sets no margins.
        source.ShowHideButtons(Visibility.Collapsed);
        source.ColorBars.Visibility = Visibility.Collapsed;
        source.Button3ColorRectangle.Margin = new Thickness(85, 61, 0, 0);
        source.Button4ColorRectangle.Margin = new Thickness(85, 78, 0, 0);
        source.Button1ColorRectangle.Visibility = Visibility.Visible;
        source.Button2ColorRectangle.Visibility = Visibility.Visible;
        source.OffButtonColorRectangle.Visibility = Visibility.Visible;
        source.LowerButtonColorRectangle.Visibility = Visibility.Visible;
        source.RaiseButtonColorRectangle.Visibility = Visibility.Visible;
        // Runs after the ColorBars collapse above, so the bars end up visible only when
        // GetFamilyType returns BringOut.
        source.ShowColorBars();

        // A kit not listed here keeps the reset layout and whatever Device.Fill held before.
        switch ((ModelAppearanceType.EuroSeeTouchWallButtonKits)e.NewValue)
        {
            case ModelAppearanceType.EuroSeeTouchWallButtonKits.EuroButtonKit2:

                // Only Button3 and Button4 remain, both shifted down by 22 (61 to 83, 78 to 100),
                // matching the radio button margins set in ChangeButtonKit. FindResource throws if
                // the key is missing, and the as cast yields null if the resource is not a
                // DrawingBrush.
                source.Device.Fill = source.FindResource("HWIEuropeanKeypad2BDrawingBrush") as DrawingBrush;
                source.Button3ColorRectangle.Margin = new Thickness(85, 83, 0, 0);
                source.Button4ColorRectangle.Margin = new Thickness(85, 100, 0, 0);
                source.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                source.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                source.OffButtonColorRectangle.Visibility = Visibility.Collapsed;
                source.LowerButtonColorRectangle.Visibility = Visibility.Collapsed;
                source.RaiseButtonColorRectangle.Visibility = Visibility.Collapsed;

                break;
            case ModelAppearanceType.EuroSeeTouchWallButtonKits.EuroButtonKit7:

                // Kits 7 and 9 keep the full four-button layout with off, raise and lower; they
                // differ only in drawing here and in the off button swap in ChangeButtonKit.
                source.Device.Fill = source.FindResource("HWIEuropeanKeypad4BRLDrawingBrush") as DrawingBrush;

                break;
            case ModelAppearanceType.EuroSeeTouchWallButtonKits.EuroButtonKit9:

                source.Device.Fill = source.FindResource("HWIEuropeanKeypad4BRLIRDrawingBrush") as DrawingBrush;

                break;
            case ModelAppearanceType.EuroSeeTouchWallButtonKits.EuroButtonKit15:

                source.Device.Fill = source.FindResource("HWIEuropeanKeypad8BRLDrawingBrush") as DrawingBrush;
                // Only kits 15 and 17 show buttons 5 to 8; every other kit leaves them collapsed
                // from the reset.
                source.ShowHideButtons(Visibility.Visible);

                break;
            case ModelAppearanceType.EuroSeeTouchWallButtonKits.EuroButtonKit17:

                source.Device.Fill = source.FindResource("HWIEuropeanKeypad8BRLIRDrawingBrush") as DrawingBrush;
                source.ShowHideButtons(Visibility.Visible);

                break;
        }

        // Set the button kit to change the visibility of the selectable buttons in code behind.
        source.ChangeButtonKit((ModelAppearanceType.EuroSeeTouchWallButtonKits)e.NewValue);
    }

    /// <summary>
    /// Changes the button kit by hiding the buttons not supported by the button kit.
    /// </summary>
    /// <param name="newButtonKit">The new button kit.</param>
    private void ChangeButtonKit(ModelAppearanceType.EuroSeeTouchWallButtonKits newButtonKit)
    {
        // Mirrors the reset in ButtonKitChanged for the radio buttons, using the XAML default
        // margins. Button4 visibility is never changed, so it is shown for every kit.
        Button2.Margin = new Thickness(85, 43, 0, 0);
        Button3.Margin = new Thickness(85, 61, 0, 0);
        Button4.Margin = new Thickness(85, 78, 0, 0);
        Button1.Visibility = Visibility.Visible;
        Button2.Visibility = Visibility.Visible;
        Button3.Visibility = Visibility.Visible;
        OffButton.Visibility = Visibility.Visible;
        // OffButtonIR is collapsed by default; only kits 9 and 17 swap it in place of OffButton.
        OffButtonIR.Visibility = Visibility.Collapsed;
        LowerButton.Visibility = Visibility.Visible;
        RaiseButton.Visibility = Visibility.Visible;

        // Runs on every kit change. For the BringOut family it replaces the styles of Button1 to
        // Button4; otherwise it leaves styles as they are.
        HideEngravingPositions();

        switch (newButtonKit)
        {
            case ModelAppearanceType.EuroSeeTouchWallButtonKits.EuroButtonKit2:

                Button3.Margin = new Thickness(85, 83, 0, 0);
                Button4.Margin = new Thickness(85, 100, 0, 0);
                Button1.Visibility = Visibility.Collapsed;
                Button2.Visibility = Visibility.Collapsed;
                OffButton.Visibility = Visibility.Collapsed;
                LowerButton.Visibility = Visibility.Collapsed;
                RaiseButton.Visibility = Visibility.Collapsed;
                // The default selection is the first remaining button: Button3 for kit 2, Button1
                // for the other listed kits. An unlisted kit leaves SelectedComponent unchanged.
                SelectedComponent = Button3;

                break;
            case ModelAppearanceType.EuroSeeTouchWallButtonKits.EuroButtonKit7:

                SelectedComponent = Button1;

                break;
            case ModelAppearanceType.EuroSeeTouchWallButtonKits.EuroButtonKit9:

                SelectedComponent = Button1;
                OffButton.Visibility = Visibility.Collapsed;
                OffButtonIR.Visibility = Visibility.Visible;

                break;
            case ModelAppearanceType.EuroSeeTouchWallButtonKits.EuroButtonKit15:

                SelectedComponent = Button1;

                break;
            case ModelAppearanceType.EuroSeeTouchWallButtonKits.EuroButtonKit17:

                SelectedComponent = Button1;
                OffButton.Visibility = Visibility.Collapsed;
                OffButtonIR.Visibility = Visibility.Visible;

                break;
        }
    }

    /// <summary>
    /// Changes the style of the engraving position buttons so they are hidden on a 
    /// Bring out button kit.
    /// </summary>
    private void HideEngravingPositions()
    {
        // Hide the engraving for a BO keypad since it doesn't have a place for engraving.
        if(GetFamilyType() == FamilyType.BringOut)
        {
            // Only the four column buttons get this style; buttons 5 to 8 and the off, raise and
            // lower buttons keep theirs.
            Button1.Style = FindResource("ProgrammableHWIEuropeanBOKeypadButtonStyle") as Style;
            Button2.Style = FindResource("ProgrammableHWIEuropeanBOKeypadButtonStyle") as Style;
            Button3.Style = FindResource("ProgrammableHWIEuropeanBOKeypadButtonStyle") as Style;
            Button4.Style = FindResource("ProgrammableHWIEuropeanBOKeypadButtonStyle") as Style;
        }
    }

    /// <summary>
    /// Shows/Hides 8B buttons not supported by the 4B button kit.
    /// </summary>
    /// <param name="visibility">Visibility of hide/show buttons.</param>
    private void ShowHideButtons(Visibility visibility)
    {
        // Called with Collapsed at the start of every kit change and with Visible only for kits 15
        // and 17. It covers both the color rectangles and the radio buttons, so ChangeButtonKit
        // never touches buttons 5 to 8.
        Button5ColorRectangle.Visibility = visibility;
        Button6ColorRectangle.Visibility = visibility;
        Button7ColorRectangle.Visibility = visibility;
        Button8ColorRectangle.Visibility = visibility;

        Button5.Visibility = visibility;
        Button6.Visibility = visibility;
        Button7.Visibility = visibility;
        Button8.Visibility = visibility;
    }

    /// <summary>
    /// Shows the color bars if the device is a BO device.
    /// </summary>
    private void ShowColorBars()
    {
        // Show the color bars for different color keypads.
        if (GetFamilyType() == FamilyType.BringOut)
        {
            // Only ever makes the bars visible; hiding them is left to the caller.
            ColorBars.Visibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Get the family type from data context using pattern matching.
    /// </summary>
    /// <returns>Family type</returns>
    private FamilyType GetFamilyType()
    {
        // Returned unchanged when DataContext is null or of another type; callers only compare the
        // result with BringOut.
        var familyType = default(FamilyType);
        // DataContext is read once, so all three type tests see the same object.
        object dataContext = DataContext;

        // ControlStationDeviceModelView
        if (dataContext is ControlStationDeviceModelView controlStationModelView)
        {
            // Uses only the first family category, and throws if FamilyCategoryInfoList is empty.
            familyType = controlStationModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyType;
        }
        // FamilyCategoryInfoModelView
        else if (dataContext is FamilyCategoryInfoModelView familyCategoryModelView)
        {
            familyType = familyCategoryModelView.FamilyCategoryInfo.FamilyType;
        }
        // FamilyCategoryPlaceholderModelView  
        else if (dataContext is FamilyCategoryPlaceholderModelView placeholderModelView)
        {
            // Like the ControlStationDeviceModelView case, this reads the first entry of the
            // model's family category list.
            familyType = placeholderModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyType;
        }

        return familyType;
    }

    #endregion
}
