/*
 * Draws a European-style keypad whose look follows the ButtonKit dependency property. Each time
 * the kit changes, the static callback swaps the drawing brush on the Device rectangle and shows
 * or hides each of the eleven button colour rectangles. It shows the IRWindow only for the two IR
 * kits and picks the radio button that becomes SelectedComponent. The elements it touches are
 * created from the XAML by InitializeComponent in the constructor, so the callback depends on that
 * having run. ButtonKitColor only registers a brush property with a white default.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

    /// <summary>
    /// interaction logic for RealisticEuroSeeTouchProgrammableDevice.xaml
    /// </summary>
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticEuroSeeTouchProgrammableDevice : RealisticProgrammableDevice
    {
        #region private instance fields

        /// <summary>
        /// Relative path of the resource dictionary handed to the base constructor; it is a
        /// constant so the constructor initializer can use it before the instance exists.
        /// </summary>
        private const string ResourceDictionaryName = @"EuroSeeTouch/EuroSeeTouchResources.xaml";

        #endregion

        #region public, static fields

        /// <summary>
        /// <see cref="DependencyProperty"/> for the <see cref="EuroSeeTouchWallButtonKits"/>.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register(
                "ButtonKit", typeof(EuroSeeTouchWallButtonKits), typeof(RealisticEuroSeeTouchProgrammableDevice),
                new FrameworkPropertyMetadata(
                default(EuroSeeTouchWallButtonKits),
                FrameworkPropertyMetadataOptions.AffectsRender,
                new PropertyChangedCallback(ButtonKitChanged)));

        /// <summary>
        /// <see cref="DependencyProperty"/> for the button kit brush.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register(
                "ButtonKitColor", typeof(Brush), typeof(RealisticEuroSeeTouchProgrammableDevice),
                new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets button kits displayed next to the keypad device.
        /// </summary>
        /// <value>The button kit.</value>
        public EuroSeeTouchWallButtonKits ButtonKit
        {
            get
            {
                // Reads the effective value. The metadata default is
                // default(EuroSeeTouchWallButtonKits), so the change callback does not run until a
                // different value is assigned. Until then, a new control keeps the layout declared
                // in XAML.
                return (EuroSeeTouchWallButtonKits)this.GetValue(ButtonKitProperty);
            }
            set
            {
                // SetValue goes through the property system, so ButtonKitChanged runs only when
                // the new value differs from the current effective one; assigning the same kit
                // again does not reset the selected button. AffectsRender in the metadata also
                // asks for a new render pass.
                this.SetValue(ButtonKitProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets color of the button kit
        /// </summary>
        /// <value>The button kit color.</value>
        public Brush ButtonKitColor
        {
            get
            {
                // Returns the effective brush: a white SolidColorBrush from the metadata unless a
                // local value, style or binding supplies another.
                return (Brush)this.GetValue(ButtonKitColorProperty);
            }

            set
            {
                // No change callback is registered for this property, so setting it never runs
                // ButtonKitChanged or alters the layout.
                this.SetValue(ButtonKitColorProperty, value);
            }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RealisticEuroSeeTouchProgrammableDevice"/> class.
        /// </summary>
        public RealisticEuroSeeTouchProgrammableDevice()
        : base(ResourceDictionaryName)
        {
            // Creates the named elements that ButtonKitChanged dereferences: Device, IRWindow, the
            // colour rectangles and the radio buttons. A ButtonKit value assigned after
            // construction always finds them in place.
            this.InitializeComponent();
        }

        #endregion

        #region private static methods

        /// <summary>
        /// Change callback for ButtonKit. It rebuilds the whole appearance from the new value alone
        /// and never reads e.OldValue. Every case must therefore set the drawing brush, all eleven
        /// rectangles and the selection, or a rectangle would keep the state left by the previous
        /// kit.
        /// </summary>
        private static void ButtonKitChanged(
        DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the callback is registered only in this type's metadata, so d
            // is always this control or a subclass.
            var device = (RealisticEuroSeeTouchProgrammableDevice)d;
            // Hides the infrared window first so that only the two IR cases need to turn it on.
            // Switching from Euro5BIR to Euro5B, for example, leaves the window collapsed, and a
            // value matching no case also ends with it hidden.
            device.IRWindow.Visibility = Visibility.Collapsed;

            // There is no default branch. An unlisted value leaves the faceplate brush, the
            // rectangles and SelectedComponent as they were, with only the IR window hidden.
            switch ((EuroSeeTouchWallButtonKits)e.NewValue)
            {
                // Euro2B shows only rectangles 7 and 9, hides raise/lower, and starts with
                // Column2Button2 selected.
                case EuroSeeTouchWallButtonKits.Euro2B:
                    // FindResource searches this element's resources and then upward, and throws
                    // if the key is missing. The cast throws if the resource found is not a
                    // DrawingBrush. Either failure escapes from the ButtonKit setter.
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch2BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button6ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Collapsed;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    // Assigning SelectedComponent here replaces whatever button the user had
                    // chosen before the kit changed.
                    device.SelectedComponent = device.Column2Button2;
                    break;
                // Euro3B shows rectangles 6, 8 and 10, hides raise/lower, and selects
                // Column2Button1.
                case EuroSeeTouchWallButtonKits.Euro3B:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch3BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    device.SelectedComponent = device.Column2Button1;
                    break;
                // Euro4B shows rectangles 2, 4, 7 and 9, hides raise/lower, and selects
                // Column1Button2.
                case EuroSeeTouchWallButtonKits.Euro4B:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch4BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button2ColorRectangle.Visibility = Visibility.Visible;
                    device.Button3ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button4ColorRectangle.Visibility = Visibility.Visible;
                    device.Button5ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button6ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Collapsed;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    device.SelectedComponent = device.Column1Button2;
                    break;
                // Euro5B shows rectangles 6 to 10 plus raise/lower and selects Column2Button1.
                case EuroSeeTouchWallButtonKits.Euro5B:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch5BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    device.SelectedComponent = device.Column2Button1;
                    break;
                // Euro5BIR uses the same 5B drawing, rectangles and selection as Euro5B; the only
                // difference is the visible IR window.
                case EuroSeeTouchWallButtonKits.Euro5BIR:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch5BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    // Only the IR cases set IRWindow visible, undoing the collapse made before the
                    // switch.
                    device.IRWindow.Visibility = Visibility.Visible;
                    device.SelectedComponent = device.Column2Button1;
                    break;
                // Euro6B8cust shows rectangles 1, 3, 5, 6, 8 and 10 plus raise/lower, and selects
                // Column1Button1.
                case EuroSeeTouchWallButtonKits.Euro6B8cust:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch6BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Visible;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Visible;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Visible;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    device.SelectedComponent = device.Column1Button1;
                    break;
                // Euro7B8cust shows rectangles 2, 4 and 6 to 10 plus raise/lower, and selects
                // Column1Button2.
                case EuroSeeTouchWallButtonKits.Euro7B8cust:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch7BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button2ColorRectangle.Visibility = Visibility.Visible;
                    device.Button3ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button4ColorRectangle.Visibility = Visibility.Visible;
                    device.Button5ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    device.SelectedComponent = device.Column1Button2;
                    break;
                // Euro8B shows every rectangle except 2 and 4, including raise/lower, and selects
                // Column1Button1.
                case EuroSeeTouchWallButtonKits.Euro8B:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch8BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Visible;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Visible;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Visible;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    device.SelectedComponent = device.Column1Button1;
                    break;
                // Euro8BIR matches Euro8B in drawing, rectangles and selection and also shows the
                // IR window.
                case EuroSeeTouchWallButtonKits.Euro8BIR:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch8BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Visible;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Visible;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Visible;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    // Without this line Euro8BIR would look exactly like Euro8B, because IRWindow
                    // was collapsed before the switch.
                    device.IRWindow.Visibility = Visibility.Visible;
                    device.SelectedComponent = device.Column1Button1;
                    break;
                // Euro10B is the only kit that shows all eleven rectangles; it selects
                // Column1Button1.
                case EuroSeeTouchWallButtonKits.Euro10B:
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
                    // Column1Button1 is the starting selection shared by Euro6B8cust, Euro8B,
                    // Euro8BIR and Euro10B.
                    device.SelectedComponent = device.Column1Button1;
                    break;
            }
        }

        #endregion
    }
}
