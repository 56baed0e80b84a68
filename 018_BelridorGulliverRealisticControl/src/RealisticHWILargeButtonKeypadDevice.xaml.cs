/*
 * Draws a keypad whose face changes with the chosen button kit. Setting ButtonKit runs a change
 * callback that swaps the body brush and width. The same callback shows, hides, moves and sizes
 * the button colour rectangles and the engraving text boxes, giving either a two-column six-button
 * layout or a three-column nine-button layout. ButtonKitColor reaches every button rectangle
 * through the markup's Fill bindings, so recolouring needs no code. The constructor must run
 * InitializeComponent before any callback can touch the named elements.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using seeTouchWallButtonKits = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchWallButtonKits;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticHWILargeButtonKeypadDevice.xaml
    /// </summary>
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticHWILargeButtonKeypadDevice : RealisticControlBase
    {
        /// <summary>
        /// Passes the resource dictionary path to the base constructor, then InitializeComponent
        /// assigns the named fields (Device, the ButtonN rectangles and engravings) that
        /// ButtonKitChanged relies on.
        /// </summary>
        public RealisticHWILargeButtonKeypadDevice()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();  //Defined in RealisticHWILargeButtonKeypadDevice.xaml         
        }

        private const string ResourceDictionaryName = "HWILargeButtonKeypads/HWILargeButtonKeypadResources.xaml";

        /// <summary>
        /// Defaults to Unknown. WPF calls ButtonKitChanged only when the value actually changes, so
        /// a control left at the default keeps the layout declared in the markup until a kit is
        /// set.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty =
            DependencyProperty.Register("ButtonKit", typeof(seeTouchWallButtonKits), typeof(RealisticHWILargeButtonKeypadDevice), new FrameworkPropertyMetadata(seeTouchWallButtonKits.Unknown, FrameworkPropertyMetadataOptions.AffectsRender, ButtonKitChanged));

        public seeTouchWallButtonKits ButtonKit
        {
            get { return (seeTouchWallButtonKits)GetValue(ButtonKitProperty); }
            set { SetValue(ButtonKitProperty, value); }
        }

        /// <summary>
        /// Every value other than the six-button kit, Unknown included, falls into the nine-button
        /// branch. Both branches resolve their brush with FindResource, which throws if the key
        /// cannot be found from this element.
        /// </summary>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticHWILargeButtonKeypadDevice realisticDimmerControl = (RealisticHWILargeButtonKeypadDevice)d;
            // 150 is the six-button width; the nine-button branch overwrites it with 200.
            realisticDimmerControl.Device.Width = 150;

            // Six-button case: rectangles 1–3 are collapsed and 4–9 form two columns of three. For
            // example, button 4 sits at x 45, y 53 and button 9 at x 89, y 121.
            if ((seeTouchWallButtonKits)e.NewValue == seeTouchWallButtonKits.HWILargeButtonKeypad6BKit)
            {
                realisticDimmerControl.Device.Fill = realisticDimmerControl.FindResource("HWILargeButtonKeypad6BDrawingBrush") as DrawingBrush;
                realisticDimmerControl.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                realisticDimmerControl.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                realisticDimmerControl.Button3ColorRectangle.Visibility = Visibility.Collapsed;

                // The rectangles are aligned Left and Top in the grid, so the left and top margins
                // act as x and y offsets from the grid's corner. The rows are at y 53, 88 and 121.
                realisticDimmerControl.Button4ColorRectangle.Margin = new Thickness(45, 53, 0, 0);
                realisticDimmerControl.Button5ColorRectangle.Margin = new Thickness(45, 88, 0, 0);
                realisticDimmerControl.Button6ColorRectangle.Margin = new Thickness(45, 121, 0, 0);
                realisticDimmerControl.Button7ColorRectangle.Margin = new Thickness(89, 53, 0, 0);
                realisticDimmerControl.Button8ColorRectangle.Margin = new Thickness(89, 88, 0, 0);
                realisticDimmerControl.Button9ColorRectangle.Margin = new Thickness(89, 121, 0, 0);

                // Six-button patches are 22 wide by 21 high.
                realisticDimmerControl.Button4ColorRectangle.Height = 
                    realisticDimmerControl.Button5ColorRectangle.Height = 
                    realisticDimmerControl.Button6ColorRectangle.Height = 
                    realisticDimmerControl.Button7ColorRectangle.Height = 
                    realisticDimmerControl.Button8ColorRectangle.Height = 
                    realisticDimmerControl.Button9ColorRectangle.Height = 
                    21;
                realisticDimmerControl.Button4ColorRectangle.Width = 
                    realisticDimmerControl.Button5ColorRectangle.Width = 
                    realisticDimmerControl.Button6ColorRectangle.Width = 
                    realisticDimmerControl.Button7ColorRectangle.Width = 
                    realisticDimmerControl.Button8ColorRectangle.Width = 
                    realisticDimmerControl.Button9ColorRectangle.Width = 
                    22;

                // The engravings live in a Canvas, where each Margin offsets the box from the
                // canvas origin. Each box sits 9 left of its rectangle and 23 below it, e.g.
                // rectangle 4 at (45, 53) has its engraving at (36, 76).
                realisticDimmerControl.Button4FaceplateEngraving.Margin = new Thickness(36, 76, 0, 0);
                realisticDimmerControl.Button5FaceplateEngraving.Margin = new Thickness(36, 110.2, 0, 0);
                realisticDimmerControl.Button6FaceplateEngraving.Margin = new Thickness(36, 144, 0, 0);
                realisticDimmerControl.Button7FaceplateEngraving.Margin = new Thickness(80, 76, 0, 0);
                realisticDimmerControl.Button8FaceplateEngraving.Margin = new Thickness(80, 110.2, 0, 0);
                realisticDimmerControl.Button9FaceplateEngraving.Margin = new Thickness(80, 144, 0, 0);
            }
            else
            {
                // Nine-button case: a 200-wide body with three columns at x 30, 89 and 149, using
                // the same three rows as the six-button layout.
                realisticDimmerControl.Device.Width = 200;
                realisticDimmerControl.Device.Fill = realisticDimmerControl.FindResource("HWILargeButtonKeypad9BDrawingBrush") as DrawingBrush;
                realisticDimmerControl.Button1ColorRectangle.Visibility = Visibility.Visible;
                realisticDimmerControl.Button2ColorRectangle.Visibility = Visibility.Visible;
                realisticDimmerControl.Button3ColorRectangle.Visibility = Visibility.Visible;

                realisticDimmerControl.Button1ColorRectangle.Margin = new Thickness(30, 53, 0, 0);
                realisticDimmerControl.Button2ColorRectangle.Margin = new Thickness(30, 88, 0, 0);
                realisticDimmerControl.Button3ColorRectangle.Margin = new Thickness(30, 121, 0, 0);
                realisticDimmerControl.Button4ColorRectangle.Margin = new Thickness(89, 53, 0, 0);
                realisticDimmerControl.Button5ColorRectangle.Margin = new Thickness(89, 88, 0, 0);
                realisticDimmerControl.Button6ColorRectangle.Margin = new Thickness(89, 121, 0, 0);
                realisticDimmerControl.Button7ColorRectangle.Margin = new Thickness(149, 53, 0, 0);
                realisticDimmerControl.Button8ColorRectangle.Margin = new Thickness(149, 88, 0, 0);
                realisticDimmerControl.Button9ColorRectangle.Margin = new Thickness(149, 121, 0, 0);

                // Only the width changes here, to 29.
                realisticDimmerControl.Button1ColorRectangle.Width =
                    realisticDimmerControl.Button2ColorRectangle.Width =
                    realisticDimmerControl.Button3ColorRectangle.Width =
                    realisticDimmerControl.Button4ColorRectangle.Width =
                    realisticDimmerControl.Button5ColorRectangle.Width =
                    realisticDimmerControl.Button6ColorRectangle.Width =
                    realisticDimmerControl.Button7ColorRectangle.Width =
                    realisticDimmerControl.Button8ColorRectangle.Width =
                    realisticDimmerControl.Button9ColorRectangle.Width =
                    29;

                // Engraving columns are at x 24, 83 and 143, i.e. 6 left of each rectangle column.
                // They share the rows y 76, 110.2 and 144 with the six-button layout.
                realisticDimmerControl.Button1FaceplateEngraving.Margin = new Thickness(24, 76, 0, 0);
                realisticDimmerControl.Button2FaceplateEngraving.Margin = new Thickness(24, 110.2, 0, 0);
                realisticDimmerControl.Button3FaceplateEngraving.Margin = new Thickness(24, 144, 0, 0);
                realisticDimmerControl.Button4FaceplateEngraving.Margin = new Thickness(83, 76, 0, 0);
                realisticDimmerControl.Button5FaceplateEngraving.Margin = new Thickness(83, 110.2, 0, 0);
                realisticDimmerControl.Button6FaceplateEngraving.Margin = new Thickness(83, 144, 0, 0);
                realisticDimmerControl.Button7FaceplateEngraving.Margin = new Thickness(143, 76, 0, 0);
                realisticDimmerControl.Button8FaceplateEngraving.Margin = new Thickness(143, 110.2, 0, 0);
                realisticDimmerControl.Button9FaceplateEngraving.Margin = new Thickness(143, 144, 0, 0);
            }
        }

        /// <summary>
        /// The default is one opaque white SolidColorBrush created with the metadata and shared as
        /// the default by every instance.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty =
            DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticHWILargeButtonKeypadDevice), 
            new UIPropertyMetadata(new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 255))));
       
        /// <summary>
        /// Every ButtonN rectangle binds its Fill to this property by element name, so assigning a
        /// new brush recolours all nine at once, including hidden ones.
        /// </summary>
        public Brush ButtonKitColor
        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }
    }
}
