/*
 * Draws a wall keypad whose look is driven by two dependency properties. Setting ButtonKit runs a
 * static change callback that picks a DrawingBrush resource for the Device rectangle and sets the
 * visibility of the eleven button colour rectangles declared in the markup. The same callback
 * shows the IRWindow rectangle for only two kits. ButtonKitColor holds a brush for the button
 * colour areas and defaults to white. The callback reaches the markup's named elements through
 * fields that exist only after InitializeComponent has run in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticEuroSeeTouchDevice.xaml
    /// </summary>
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticEuroSeeTouchDevice : RealisticControlBase
    {
        /// <summary>
        /// Relative path to the device's resource dictionary, handed to the base constructor, which
        /// runs before this constructor's body.
        /// </summary>
        private const string ResourceDictionaryName = "EuroSeeTouch/EuroSeeTouchResources.xaml";

        /// <summary>
        /// The base class receives the dictionary path first; only then does the body build the
        /// markup tree.
        /// </summary>
        public RealisticEuroSeeTouchDevice()
            : base(ResourceDictionaryName)
        {
            // Assigns the named element fields such as Device, IRWindow and the colour rectangles,
            // which ButtonKitChanged uses. WPF does not call a change callback for the metadata
            // default, so the markup's initial look stays until ButtonKit is set to a different
            // value.
            InitializeComponent();
        }

        #region Button Kit Property

        /// <summary>
        /// ButtonKit DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty =
            DependencyProperty.Register("ButtonKit", typeof(EuroSeeTouchWallButtonKits), typeof(RealisticEuroSeeTouchDevice),
            new FrameworkPropertyMetadata(default(EuroSeeTouchWallButtonKits),
                                          FrameworkPropertyMetadataOptions.AffectsRender,
                                          new PropertyChangedCallback(ButtonKitChanged)));

        /// <summary>
        /// The visual representation of the device
        /// </summary>
        public EuroSeeTouchWallButtonKits ButtonKit
        {
            // The cast holds because the property is registered with this enum type, so the stored
            // value is always an EuroSeeTouchWallButtonKits.
            get { return (EuroSeeTouchWallButtonKits)GetValue(ButtonKitProperty); }
            // Goes through SetValue so the change callback and the AffectsRender invalidation both
            // fire; setting the value it already has raises no callback.
            set { this.SetValue(ButtonKitProperty, value); }
        }

        /// <summary>
        /// The property change callback for ButtonKit.
        /// ButtonKit selects the device drawing and which button color rectangles are shown.
        /// </summary>
        /// <param name="d">The dependency object property that changed (this).</param>
        /// <param name="e">The property changed event arguments.</param>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by every instance; d is the instance whose
            // ButtonKit changed, so the cast succeeds for this type and any subclass.
            var device = (RealisticEuroSeeTouchDevice)d;

            // Hidden first so that only kits which set it back to Visible show it. For example,
            // switching from EuroSeeTouch8BI to EuroSeeTouch8B hides it here, and case 8B never
            // touches it, so it stays hidden.
            device.IRWindow.Visibility = Visibility.Hidden;

            // Each case swaps the Device fill and sets all eleven colour rectangles explicitly, so
            // no visibility from the previous kit carries over, and a new case must set every
            // rectangle too. A value with no case leaves the previous drawing and rectangles as
            // they were while the IR window stays hidden.
            switch ((EuroSeeTouchWallButtonKits)e.NewValue)
            {
                // Two-button kit: only rectangles 7 and 9 are shown.
                case EuroSeeTouchWallButtonKits.EuroSeeTouch2B:
                    // FindResource searches this element and its ancestors and throws if the key
                    // is not found; the cast needs the resource to be a DrawingBrush.
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch2BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button6ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Hidden;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Hidden;
                    break;
                // Three-button kit: rectangles 6, 8 and 10 are shown and the raise/lower rectangle
                // is hidden.
                case EuroSeeTouchWallButtonKits.EuroSeeTouch3B:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch3BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Hidden;
                    break;
                // Four-button kit: rectangles 2, 4, 7 and 9 are shown.
                case EuroSeeTouchWallButtonKits.EuroSeeTouch4B:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch4BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button2ColorRectangle.Visibility = Visibility.Visible;
                    device.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button4ColorRectangle.Visibility = Visibility.Visible;
                    device.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button6ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Hidden;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Hidden;
                    break;
                // Five-button kit: rectangles 6 to 10 plus the raise/lower rectangle are shown.
                case EuroSeeTouchWallButtonKits.EuroSeeTouch5B:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch5BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    break;
                // Uses the same drawing key and rectangle set as EuroSeeTouch5B and differs only
                // in showing the IR window at the end.
                case EuroSeeTouchWallButtonKits.EuroSeeTouch6B:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch5BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    // One of only two cases that show IRWindow, overriding the hide at the top of
                    // the callback.
                    device.IRWindow.Visibility = Visibility.Visible;
                    break;
                // Rectangles 1, 3, 5, 6, 8 and 10 plus raise/lower are shown, and no IR window is
                // shown for this kit.
                case EuroSeeTouchWallButtonKits.EuroSeeTouch6BI:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch6BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Visible;
                    device.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button3ColorRectangle.Visibility = Visibility.Visible;
                    device.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button5ColorRectangle.Visibility = Visibility.Visible;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    break;
                // Seven-button layout: rectangles 2, 4 and 6 to 10 plus raise/lower are shown.
                case EuroSeeTouchWallButtonKits.EuroSeeTouch7B:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch7BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button2ColorRectangle.Visibility = Visibility.Visible;
                    device.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button4ColorRectangle.Visibility = Visibility.Visible;
                    device.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    break;
                // Rectangles 1, 3, 5 and 6 to 10 plus raise/lower are shown; EuroSeeTouch8BI below
                // uses the same drawing and rectangles and differs only in the IR window.
                case EuroSeeTouchWallButtonKits.EuroSeeTouch8B:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch8BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Visible;
                    device.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button3ColorRectangle.Visibility = Visibility.Visible;
                    device.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button5ColorRectangle.Visibility = Visibility.Visible;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    break;
                case EuroSeeTouchWallButtonKits.EuroSeeTouch8BI:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch8BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Visible;
                    device.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button3ColorRectangle.Visibility = Visibility.Visible;
                    device.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    device.Button5ColorRectangle.Visibility = Visibility.Visible;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    // Showing the IR window is the only difference from case EuroSeeTouch8B.
                    device.IRWindow.Visibility = Visibility.Visible;
                    break;

                // 10 button case
                case EuroSeeTouchWallButtonKits.EuroSeeTouch10B:

                    // Every rectangle is shown, so this is the only kit that colours all ten
                    // button areas together with raise/lower.
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch10BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Visible;
                    device.Button2ColorRectangle.Visibility = Visibility.Visible;
                    device.Button3ColorRectangle.Visibility = Visibility.Visible;
                    device.Button4ColorRectangle.Visibility = Visibility.Visible;
                    device.Button5ColorRectangle.Visibility = Visibility.Visible;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    break;
            }

        }

        #endregion


        /// <summary>
        /// Brush for the button colour areas; unlike ButtonKit it has no change callback, so
        /// setting it changes no drawing or visibility in this class.
        /// </summary>
        public Brush ButtonKitColor
        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// The default white SolidColorBrush is created once at registration, so every instance
        /// without a local value shares that one brush object. UIPropertyMetadata carries no
        /// AffectsRender flag here, unlike ButtonKit.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty =
            DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticEuroSeeTouchDevice), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

    }

}
