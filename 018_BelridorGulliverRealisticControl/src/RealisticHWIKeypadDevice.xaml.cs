/*
 * Draws a wall keypad by filling the Device rectangle with keypad artwork chosen by ButtonKit,
 * then sizing up to four coloured rectangles over its button areas. A change to ButtonKit from
 * code, a binding or a style runs ButtonKitChanged. That method first restores a base layout and
 * then applies each kit's artwork, heights, margins and visibility. ShowColorBars and
 * GetFamilyType use the DataContext to decide whether the ColorBars canvas is shown. The named
 * elements come from the XAML, so InitializeComponent must have run before the first change.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls;

/// <summary>
/// Represents a realistic seeTouch keypad device for Home Works X.
/// </summary>
[TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
[TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
public partial class RealisticHWIKeypadDevice : RealisticControlBase
{
    /// <summary>
    /// Relative path of the resource dictionary, passed to the base constructor. The drawing-brush
    /// keys used in ButtonKitChanged must be reachable by FindResource from this control.
    /// </summary>
    private const string ResourceDictionaryName = "HWISeeTouchKeypads/HWISeeTouchKeypadResources.xaml";

    #region ctor

    /// <summary>
    /// Creates a realistic seeTouch keypad based on Home Works X keypad.
    /// </summary>
    public RealisticHWIKeypadDevice() : base(ResourceDictionaryName)
    {
        // Creates the named rectangles and canvases that ButtonKitChanged changes. ButtonKit
        // starts as Empty, and WPF does not call the changed callback for a default value. These
        // elements therefore keep their XAML layout until ButtonKit first receives a different
        // value.
        InitializeComponent();
    }

    #endregion

    #region properties

    /// <summary>
    /// Identifies the ButtonKit dependency property to allow bindings and styles.
    /// </summary>
    public static readonly DependencyProperty ButtonKitProperty =
       DependencyProperty.Register("ButtonKit", typeof(ModelAppearanceType.seeTouchWallButtonKits),
                typeof(RealisticHWIKeypadDevice),
                typeMetadata: new FrameworkPropertyMetadata(ModelAppearanceType.seeTouchWallButtonKits.Empty,
                    FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ButtonKitChanged)));

    /// <summary>
    /// Sets or gets the buttonkits. 
    /// </summary>
    public ModelAppearanceType.seeTouchWallButtonKits ButtonKit
    {
        // Bindings and styles call SetValue directly and skip this wrapper, so any reaction to a
        // change belongs in ButtonKitChanged, not in the setter.
        get => (ModelAppearanceType.seeTouchWallButtonKits)GetValue(ButtonKitProperty);
        set => SetValue(ButtonKitProperty, value);
    }

    /// <summary>
    /// Identifies the ButtonKitColor dependency property to allow bindings and styles.
    /// </summary>
    public static readonly DependencyProperty ButtonKitColorProperty =
        DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticHWIKeypadDevice),
          new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

    /// <summary>
    /// Sets or gets the buttonkits color property. 
    /// </summary>
    public Brush ButtonKitColor
    {
        // The default white brush is a single instance in the metadata, shared by every keypad
        // whose colour has not been set.
        get => (Brush)GetValue(ButtonKitColorProperty);
        set => SetValue(ButtonKitColorProperty, value);
    }

    #endregion

    #region methods

    /// <summary>
    /// Runs on every ButtonKit change. Each kit writes heights, margins and visibility onto the
    /// same elements, so the first block puts these back to a base layout; otherwise values from
    /// the previous kit would carry over. Kits then change only what differs. Kits missing from the
    /// switch keep the base layout and the artwork already assigned.
    /// </summary>
    private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var csd = (RealisticHWIKeypadDevice)d;

        // Default Style
        csd.ButtonKitColorTopRectangle.Height = 151;
        csd.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 5.111, 0, 0);
        csd.ButtonKitColorTopRectangle.Visibility = Visibility.Visible;
        csd.ButtonKitColorBottomRectangle.Height = 24.7;
        // The bottom rectangle is bottom-aligned in the XAML, so the bottom value of its margin
        // sets its distance from the lower edge and its top margin does not move it.
        csd.ButtonKitColorBottomRectangle.Margin = new Thickness(11.522, 0, 0, 4.147);
        csd.ButtonKitColorBottomRectangle.Visibility = Visibility.Visible;

        // The middle bars are used only by the three- and four-bar layouts, which turn them back
        // on.
        csd.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Collapsed;
        csd.ButtonKitColorLowerMiddleRectangle.Visibility = Visibility.Collapsed;
        csd.ColorBars.Visibility = Visibility.Collapsed;

        // Runs after ColorBars has been collapsed, so the canvas becomes visible only when the
        // family check passes and stays collapsed otherwise.
        ShowColorBars(csd);

        switch ((ModelAppearanceType.seeTouchWallButtonKits)e.NewValue)
        {
            case ModelAppearanceType.seeTouchWallButtonKits.Empty:
                // Empty shows no coloured bars, and Device.Fill is left as it was.
                csd.ButtonKitColorTopRectangle.Visibility = Visibility.Hidden;
                csd.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                break;

            case ModelAppearanceType.seeTouchWallButtonKits._1B:
                // FindResource throws when the key cannot be found. The "as" cast gives a null
                // fill, and so no artwork, if the resource is not a DrawingBrush.
                csd.Device.Fill = csd.FindResource("HWISeeTouch1BDrawingBrush") as DrawingBrush;
                csd.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                csd.ButtonKitColorTopRectangle.Height = 22;
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(17, 82, 0, 0);
                break;
            case ModelAppearanceType.seeTouchWallButtonKits._2B:
                csd.Device.Fill = csd.FindResource("HWISeeTouch2B-WithSpaces-DrawingBrush") as DrawingBrush;
                csd.ButtonKitColorTopRectangle.Height = 22;
                // The top bar is top-aligned, so 16 + 44 = 60 units from the top. The bottom bar
                // sits 58 from the lower edge, which gives two 22-high bars.
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(17, 16 + 44, 0, 0);
                csd.ButtonKitColorBottomRectangle.Height = 22;
                csd.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 58);
                break;
            // Both kits share one drawing and three 22-high bars: two at 38 and 83 from the top,
            // and one 35 from the bottom.
            case ModelAppearanceType.seeTouchWallButtonKits._3B:
            case ModelAppearanceType.seeTouchWallButtonKits._3BRL_IR:
                csd.Device.Fill = csd.FindResource("HWISeeTouch3B-WithSpaces-DrawingBrush") as DrawingBrush;
                csd.ButtonKitColorTopRectangle.Height = 22;
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(17, 38, 0, 0);
                csd.ButtonKitColorUpperMiddleRectangle.Height = 22;
                csd.ButtonKitColorUpperMiddleRectangle.Margin = new Thickness(17, 83, 0, 0);
                csd.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Visible;
                csd.ButtonKitColorBottomRectangle.Height = 22;
                csd.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 35);
                break;
            // Four 22-high bars. Two are measured from the top (13 and 59) and two from the bottom
            // (58 and 13), because the lower middle and bottom rectangles are bottom-aligned.
            case ModelAppearanceType.seeTouchWallButtonKits._3BRL:
                csd.Device.Fill = csd.FindResource("HWISeeTouch3BRL-WithSpaces-DrawingBrush") as DrawingBrush;
                csd.ButtonKitColorTopRectangle.Height = 22;
                csd.ButtonKitColorTopRectangle.Width = 60;
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(17, 13, 0, 0);
                csd.ButtonKitColorUpperMiddleRectangle.Height = 22;
                csd.ButtonKitColorUpperMiddleRectangle.Margin = new Thickness(17, 59, 0, 0);
                csd.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Visible;
                csd.ButtonKitColorLowerMiddleRectangle.Height = 22;
                csd.ButtonKitColorLowerMiddleRectangle.Margin = new Thickness(17, 0, 0, 58);
                csd.ButtonKitColorLowerMiddleRectangle.Visibility = Visibility.Visible;
                csd.ButtonKitColorBottomRectangle.Height = 22;
                csd.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 13);
                csd.ButtonKitColorBottomRectangle.Visibility = Visibility.Visible;
                break;
            // Same four-bar layout as _3BRL, except that the top bar starts at 14 instead of 13.
            case ModelAppearanceType.seeTouchWallButtonKits._4B:
            case ModelAppearanceType.seeTouchWallButtonKits._4BRL:
                csd.Device.Fill = csd.FindResource("HWISeeTouch4B-WithSpaces-DrawingBrush") as DrawingBrush;
                csd.ButtonKitColorTopRectangle.Height = 22;
                csd.ButtonKitColorTopRectangle.Width = 60;
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(17, 14, 0, 0);
                csd.ButtonKitColorUpperMiddleRectangle.Height = 22;
                csd.ButtonKitColorUpperMiddleRectangle.Margin = new Thickness(17, 59, 0, 0);
                csd.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Visible;
                csd.ButtonKitColorLowerMiddleRectangle.Height = 22;
                csd.ButtonKitColorLowerMiddleRectangle.Margin = new Thickness(17, 0, 0, 58);
                csd.ButtonKitColorLowerMiddleRectangle.Visibility = Visibility.Visible;
                csd.ButtonKitColorBottomRectangle.Height = 22;
                csd.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 13);
                csd.ButtonKitColorBottomRectangle.Visibility = Visibility.Visible;
                break;
            // One top bar 95 high, 10 from the top, and one bottom bar 46 high, 13 from the lower
            // edge. The next two kits repeat this layout with different artwork.
            case ModelAppearanceType.seeTouchWallButtonKits._4BRL_IR:
                csd.Device.Fill = csd.FindResource("HWISeeTouch4BRL-WithIR-DrawingBrush") as DrawingBrush;
                csd.ButtonKitColorTopRectangle.Height = 95;
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(17, 10, 0, 13);
                csd.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 10, 0, 13);
                csd.ButtonKitColorBottomRectangle.Height = 46;
                break;
            case ModelAppearanceType.seeTouchWallButtonKits._4S:
            case ModelAppearanceType.seeTouchWallButtonKits._4BRL_WithIR:
                csd.Device.Fill = csd.FindResource("HWISeeTouch4SDrawingBrush") as DrawingBrush;
                csd.ButtonKitColorTopRectangle.Height = 95;
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(17, 10, 0, 13);
                csd.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 10, 0, 13);
                csd.ButtonKitColorBottomRectangle.Height = 46;
                break;
            case ModelAppearanceType.seeTouchWallButtonKits._5B:
                csd.Device.Fill = csd.FindResource("HWISeeTouch5B-WithSpaces-DrawingBrush") as DrawingBrush;
                // 21 + 94 = 115 gives a single bar that starts 36 from the top and covers all
                // buttons, so the bottom bar is collapsed.
                csd.ButtonKitColorTopRectangle.Height = 21 + 94;
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(16, 36, 0, 0);
                csd.ButtonKitColorBottomRectangle.Visibility = Visibility.Collapsed;
                break;
            case ModelAppearanceType.seeTouchWallButtonKits._5BRL:
                csd.Device.Fill = csd.FindResource("HWISeeTouch5BRLDrawingBrush") as DrawingBrush;
                // The bottom bar keeps the base height of 24.7 and sits 13 from the lower edge.
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(17, 10, 0, 0);
                csd.ButtonKitColorTopRectangle.Height = 120;
                csd.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 36, 0, 13);
                break;
            case ModelAppearanceType.seeTouchWallButtonKits._6BRL:
                csd.Device.Fill = csd.FindResource("HWISeeTouch6BRLDrawingBrush") as DrawingBrush;
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(17, 12, 0, 0);
                csd.ButtonKitColorTopRectangle.Height = 140;
                // The bottom bar again keeps the base height of 24.7, below a 140-high top bar.
                csd.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 13);
                break;
            case ModelAppearanceType.seeTouchWallButtonKits._7B:
                csd.Device.Fill = csd.FindResource("HWISeeTouch7BDrawingBrush") as DrawingBrush;
                csd.ButtonKitColorTopRectangle.Height = 145;
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(17, 10, 0, 0);
                // The bottom bar keeps the base height of 24.7 but sits 10 from the lower edge
                // instead of the base 4.147.
                csd.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 10);
                break;
            // Both FS kits set a width of 60 on both bars. Here the top bar is 91 high over a
            // 45-high bottom bar, while _5BFS uses 116 over 23.
            case ModelAppearanceType.seeTouchWallButtonKits._4BFS:
                csd.Device.Fill = csd.FindResource("HWISeeTouch4FSDrawingBrush") as DrawingBrush;
                csd.ButtonKitColorTopRectangle.Height = 91;
                csd.ButtonKitColorTopRectangle.Width = 60;
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(17, 14, 0, 0);
                csd.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 12);
                csd.ButtonKitColorBottomRectangle.Height = 45;
                csd.ButtonKitColorBottomRectangle.Width = 60;
                break;
            case ModelAppearanceType.seeTouchWallButtonKits._5BFS:
                csd.Device.Fill = csd.FindResource("HWISeeTouch5FSDrawingBrush") as DrawingBrush;
                csd.ButtonKitColorTopRectangle.Height = 116;
                csd.ButtonKitColorTopRectangle.Width = 60;
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(17, 14, 0, 0);
                csd.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 12);
                csd.ButtonKitColorBottomRectangle.Height = 23;
                csd.ButtonKitColorBottomRectangle.Width = 60;
                break;
            case ModelAppearanceType.seeTouchWallButtonKits._6B:
                csd.Device.Fill = csd.FindResource("HWISeeTouch6BDrawingBrush") as DrawingBrush;
                csd.ButtonKitColorTopRectangle.Height = 136;
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(17, 14, 0, 0);
                csd.ButtonKitColorBottomRectangle.Visibility = Visibility.Collapsed;
                break;
            case ModelAppearanceType.seeTouchWallButtonKits._2AFS:
                // Uses the 2B drawing without spaces. Its two 49-high bars start 11 from the left
                // and are 63 wide.
                csd.Device.Fill = csd.FindResource("HWISeeTouch2BDrawingBrush") as DrawingBrush;
                csd.ButtonKitColorTopRectangle.Height = 49;
                csd.ButtonKitColorTopRectangle.Margin = new Thickness(11, 43, 0, 0);
                csd.ButtonKitColorTopRectangle.Width = 63;
                csd.ButtonKitColorBottomRectangle.Height = 49;
                csd.ButtonKitColorBottomRectangle.Margin = new Thickness(11, 42, 0, 44);
                csd.ButtonKitColorBottomRectangle.Width = 63;
                break;

            case ModelAppearanceType.seeTouchWallButtonKits.CustomGraphicPyramid:
                // A null fill leaves the Device rectangle empty, so no keypad artwork is drawn,
                // and both bars are hidden.
                csd.Device.Fill = null;
                csd.ButtonKitColorTopRectangle.Visibility = Visibility.Hidden;
                csd.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                break;
        }
    }
    private static void ShowColorBars(RealisticHWIKeypadDevice csd)
    {
        // ColorBars appears only for keypads whose family is SeeTouchKeypad. A null or
        // unrecognised DataContext yields None and keeps it collapsed. The check runs only inside
        // ButtonKitChanged, so a later DataContext change does not repeat it.
        if (csd.GetFamilyType() == FamilyType.SeeTouchKeypad)
        {
            csd.ColorBars.Visibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Tries the three model-view types in a fixed order and returns the family of the first match,
    /// or None when the DataContext is none of them.
    /// </summary>
    private Belridor.Gulliver.InfoObjects.ModelInfo.FamilyType GetFamilyType()
    {
        var familyType = Belridor.Gulliver.InfoObjects.ModelInfo.FamilyType.None;

        var csdmv = DataContext as ControlStationDeviceModelView;
        var fccimv = DataContext as FamilyCategoryInfoModelView;
        var fcpmv = DataContext as FamilyCategoryPlaceholderModelView;

        if (csdmv != null)
        {
            // Only the first entry of the family list is used; any further entries are ignored.
            familyType = csdmv.ModelInfo.FamilyCategoryInfoList[0].FamilyType;
        }
        else if (fccimv != null)
        {
            familyType = fccimv.FamilyCategoryInfo.FamilyType;
        }
        else if (fcpmv != null)
        {
            familyType = fcpmv.ModelInfo.FamilyCategoryInfoList[0].FamilyType;
        }

        return familyType;
    }

    #endregion
}
