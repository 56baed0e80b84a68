/*
 * Draws a slim wall keypad in WPF and rearranges it whenever the ButtonKit dependency property
 * changes. The change callback resizes the Device rectangle and picks its drawing brush. It also
 * shows or hides the named button colour rectangles and engraving text boxes declared in the
 * companion XAML and moves them by margin. All layout state lives in those named elements. Each
 * run of the callback first resets the height and the canvases, then overwrites only the properties
 * its branch touches, so anything else a branch leaves alone keeps the value from the previous
 * variant. Device is declared after the colour rectangles in the XAML, so its brush paints on top
 * of them. ButtonKitColor is a separate brush property with a white default.
 */
#region Using Directives

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

#endregion

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticHWISlimButtonKeypadDevice.xaml
    /// </summary>
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticHWISlimButtonKeypadDevice : RealisticControlBase
    {
        /// <summary>
        /// AffectsRender invalidates rendering on change, and the layout itself is rebuilt by
        /// ButtonKitChanged. WPF calls the callback only when the value actually changes, so a
        /// control left at default(ArchitraveKeypads) keeps the layout written in the XAML until
        /// another kit is assigned.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register("ButtonKit", typeof(ArchitraveKeypads), typeof(RealisticHWISlimButtonKeypadDevice), new FrameworkPropertyMetadata(default(ArchitraveKeypads), FrameworkPropertyMetadataOptions.AffectsRender, ButtonKitChanged));
        /// <summary>
        /// Selects which keypad variant is drawn; assigning it is the only way the code-behind
        /// relayouts the picture.
        /// </summary>
        public ArchitraveKeypads ButtonKit
        {
            get => (ArchitraveKeypads)GetValue(ButtonKitProperty);
            set => SetValue(ButtonKitProperty, value);
        }

        /// <summary>
        /// Rebuilds the picture for the new kit held in e.NewValue. Three explicit branches handle
        /// the slim five-button variant, five buttons and ten buttons, and every other value falls
        /// to the three-column layout. Margins are written as Thickness(left, top, 0, 0), so they
        /// act as offsets from the top-left of each element's parent canvas.
        /// </summary>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for this type, so the owner is always this control.
            // The named elements it touches exist once the constructor's InitializeComponent has
            // run.
            var thisObj = (RealisticHWISlimButtonKeypadDevice)d;

            // Starts from a width of 150. The FiveButton and TenButton branches keep it, while the
            // Slim5BNoIR branch (97) and the default branch (200) replace it.
            thisObj.Device.Width = 150;

            // Height goes back to the XAML value, and the canvases to the layout every kit but
            // Slim5BNoIR uses; only that branch replaces them.
            thisObj.Device.Height = thisObj.deviceDefaultHeight;
            thisObj.InsertCanvas.Visibility = Visibility.Hidden;
            thisObj.FaceplateColorRectangle.Visibility = Visibility.Visible;
            thisObj.ButtonColorRectangle.Visibility = Visibility.Visible;
            thisObj.FaceplateEngravingControls.Visibility = Visibility.Visible;
            thisObj.Slim5IREditableFaceplateEngravingControls.Visibility = Visibility.Hidden;

            // The switch reads the new value from the event arguments rather than from ButtonKit,
            // though both hold the same value inside the callback.
            switch ((ArchitraveKeypads)e.NewValue)
            {
                // The narrow variant is the only branch that sets Height (210) and the only one
                // that switches whole canvases rather than individual buttons. It hides the
                // faceplate rectangle, the whole colour-rectangle canvas and the shared engraving
                // canvas, and shows the insert canvas instead.
                case ArchitraveKeypads.Slim5BNoIR:
                    thisObj.Device.Width = 97;
                    thisObj.Device.Height = 210;
                    // The Insert canvas holds its own colour rectangle and insert rectangle, which
                    // stand in for the per-button colour areas in this variant.
                    thisObj.InsertCanvas.Visibility = Visibility.Visible;
                    thisObj.FaceplateColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.ButtonColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.FaceplateEngravingControls.Visibility = Visibility.Hidden;
                    // The five dedicated engraving boxes are editable only in the full view. When
                    // IsThumbnailView is true they are hidden, so a thumbnail shows the drawing
                    // without text boxes.
                    thisObj.Slim5IREditableFaceplateEngravingControls.Visibility = (thisObj.IsThumbnailView ? Visibility.Hidden : Visibility.Visible);
                    // FindResource throws if the key cannot be resolved. The "as" cast leaves Fill
                    // null, so nothing is painted, if the resource exists but is not a
                    // DrawingBrush.
                    thisObj.Device.Fill = thisObj.FindResource("HWISlim5B-WithIR-DrawingBrush") as DrawingBrush;
                    break;
                // The five-button kit uses only the right column, buttons 11 to 15, plus the two
                // master buttons, in a device that stays 150 wide.
                case ArchitraveKeypads.FiveButton:
                    thisObj.Device.Fill = thisObj.FindResource("HWISlimButtonKeypad5BDrawingBrush") as DrawingBrush;
                    // Buttons 1 to 10 are hidden individually while their canvas stays as it is.
                    // Buttons 11 to 15 get no visibility setting here and keep whatever they had
                    // before.
                    thisObj.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button6ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button7ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button8ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button9ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button10ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button1FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button2FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button3FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button4FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button5FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button6FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button7FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button8FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button9FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button10FaceplateEngraving.Visibility = Visibility.Hidden;
                    // The right column sits at x = 92 with rows at y = 37, 55, 73, 90 and 108,
                    // roughly 18 units apart. The ten-button branch uses the same values for this
                    // column.
                    thisObj.Button11ColorRectangle.Margin = new Thickness(92, 37, 0, 0);
                    thisObj.Button12ColorRectangle.Margin = new Thickness(92, 55, 0, 0);
                    thisObj.Button13ColorRectangle.Margin = new Thickness(92, 73, 0, 0);
                    thisObj.Button14ColorRectangle.Margin = new Thickness(92, 90, 0, 0);
                    thisObj.Button15ColorRectangle.Margin = new Thickness(92, 108, 0, 0);
                    // Width 32 here against 30 in the three-column branch. Switching kits must
                    // rewrite widths as well as margins, because nothing else restores them.
                    thisObj.Button11ColorRectangle.Width = 32;
                    thisObj.Button12ColorRectangle.Width = 32;
                    thisObj.Button13ColorRectangle.Width = 32;
                    thisObj.Button14ColorRectangle.Width = 32;
                    thisObj.Button15ColorRectangle.Width = 32;
                    // Master buttons share one row at y = 126. In the 150-wide device they sit at
                    // x = 32 and x = 94, almost under the left and right button columns.
                    thisObj.MasterButton1ColorRectangle.Margin = new Thickness(32, 126, 0, 0);
                    thisObj.MasterButton1ColorRectangle.Width = 30;
                    thisObj.MasterButton2ColorRectangle.Margin = new Thickness(94, 126, 0, 0);
                    thisObj.MasterButton2ColorRectangle.Width = 30;
                    // Each engraving box sits 5 to the left of its colour rectangle and about 7
                    // lower. For example, rectangle 11 at (92, 37) pairs with engraving 11 at (87,
                    // 44.25).
                    thisObj.Button11FaceplateEngraving.Margin = new Thickness(87, 44.25, 0, 0);
                    thisObj.Button12FaceplateEngraving.Margin = new Thickness(87, 62, 0, 0);
                    thisObj.Button13FaceplateEngraving.Margin = new Thickness(87, 79.75, 0, 0);
                    thisObj.Button14FaceplateEngraving.Margin = new Thickness(87, 97.75, 0, 0);
                    thisObj.Button15FaceplateEngraving.Margin = new Thickness(87, 115.25, 0, 0);
                    // Engravings 16 and 17 label the master buttons. They sit at y = 150, below
                    // the master row at 126, with x aligned to the left (27) and right (87)
                    // engraving columns.
                    thisObj.Button16FaceplateEngraving.Margin = new Thickness(27, 150, 0, 0);
                    thisObj.Button17FaceplateEngraving.Margin = new Thickness(87, 150, 0, 0);
                    break;
                // The ten-button kit fills two columns: buttons 6 to 10 on the left at x = 32 and
                // buttons 11 to 15 on the right at x = 92.
                case ArchitraveKeypads.TenButton:
                    thisObj.Device.Fill = thisObj.FindResource("HWISlimButtonKeypad10BDrawingBrush") as DrawingBrush;
                    // Buttons 6 to 10 are shown again here because the five-button branch hides
                    // them. Buttons 1 to 5 stay hidden.
                    thisObj.Button6ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button7ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button8ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button9ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button10ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    thisObj.Button1FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button2FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button3FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button4FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button5FaceplateEngraving.Visibility = Visibility.Hidden;
                    thisObj.Button6FaceplateEngraving.Visibility = Visibility.Visible;
                    thisObj.Button7FaceplateEngraving.Visibility = Visibility.Visible;
                    thisObj.Button8FaceplateEngraving.Visibility = Visibility.Visible;
                    thisObj.Button9FaceplateEngraving.Visibility = Visibility.Visible;
                    thisObj.Button10FaceplateEngraving.Visibility = Visibility.Visible;
                    // Left column rows use the same y values as the right column, so the pairs
                    // line up horizontally: 6 with 11, 7 with 12, and so on.
                    thisObj.Button6ColorRectangle.Margin = new Thickness(32, 37, 0, 0);
                    thisObj.Button7ColorRectangle.Margin = new Thickness(32, 55, 0, 0);
                    thisObj.Button8ColorRectangle.Margin = new Thickness(32, 73, 0, 0);
                    thisObj.Button9ColorRectangle.Margin = new Thickness(32, 90, 0, 0);
                    thisObj.Button10ColorRectangle.Margin = new Thickness(32, 108, 0, 0);
                    thisObj.Button11ColorRectangle.Margin = new Thickness(92, 37, 0, 0);
                    thisObj.Button12ColorRectangle.Margin = new Thickness(92, 55, 0, 0);
                    thisObj.Button13ColorRectangle.Margin = new Thickness(92, 73, 0, 0);
                    thisObj.Button14ColorRectangle.Margin = new Thickness(92, 90, 0, 0);
                    thisObj.Button15ColorRectangle.Margin = new Thickness(92, 108, 0, 0);
                    thisObj.Button11ColorRectangle.Width = 32;
                    thisObj.Button12ColorRectangle.Width = 32;
                    thisObj.Button13ColorRectangle.Width = 32;
                    thisObj.Button14ColorRectangle.Width = 32;
                    thisObj.Button15ColorRectangle.Width = 32;
                    // Buttons 6 to 10 must be set to 32 here because the default branch leaves
                    // them at 30.
                    thisObj.Button6ColorRectangle.Width = 32;
                    thisObj.Button7ColorRectangle.Width = 32;
                    thisObj.Button8ColorRectangle.Width = 32;
                    thisObj.Button9ColorRectangle.Width = 32;
                    thisObj.Button10ColorRectangle.Width = 32;
                    thisObj.MasterButton1ColorRectangle.Margin = new Thickness(32, 126, 0, 0);
                    thisObj.MasterButton1ColorRectangle.Width = 30;
                    thisObj.MasterButton2ColorRectangle.Margin = new Thickness(94, 126, 0, 0);
                    thisObj.MasterButton2ColorRectangle.Width = 30;
                    // The left engravings use the same 5-left offset as the right ones: rectangle
                    // x 32 gives engraving x 27, and the rows again run from 44.25 to 115.25.
                    thisObj.Button6FaceplateEngraving.Margin = new Thickness(27, 44.25, 0, 0);
                    thisObj.Button7FaceplateEngraving.Margin = new Thickness(27, 62, 0, 0);
                    thisObj.Button8FaceplateEngraving.Margin = new Thickness(27, 79.75, 0, 0);
                    thisObj.Button9FaceplateEngraving.Margin = new Thickness(27, 97.75, 0, 0);
                    thisObj.Button10FaceplateEngraving.Margin = new Thickness(27, 115.25, 0, 0);
                    thisObj.Button11FaceplateEngraving.Margin = new Thickness(87, 44.25, 0, 0);
                    thisObj.Button12FaceplateEngraving.Margin = new Thickness(87, 62, 0, 0);
                    thisObj.Button13FaceplateEngraving.Margin = new Thickness(87, 79.75, 0, 0);
                    thisObj.Button14FaceplateEngraving.Margin = new Thickness(87, 97.75, 0, 0);
                    thisObj.Button15FaceplateEngraving.Margin = new Thickness(87, 115.25, 0, 0);
                    thisObj.Button16FaceplateEngraving.Margin = new Thickness(27, 150, 0, 0);
                    thisObj.Button17FaceplateEngraving.Margin = new Thickness(87, 150, 0, 0);
                    break;
                // Any kit value not named above, including enum values not listed, gets the
                // 15-button, 200-wide layout with three columns of five.
                default:
                    // Overrides the initial 150 so the third column fits. Its rectangles start at
                    // x = 148 and are 30 wide, ending at 178.
                    thisObj.Device.Width = 200;
                    thisObj.Device.Fill = thisObj.FindResource("HWISlimButtonKeypad15BDrawingBrush") as DrawingBrush;
                    // Every button rectangle and engraving box from 1 to 15 is made visible. This
                    // is the only branch that sets Visible on buttons 11 to 15, so it undoes any
                    // earlier hiding of them.
                    thisObj.Button1ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button2ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button3ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button4ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button5ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button6ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button7ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button8ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button9ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button10ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button11ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button12ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button13ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button14ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button15ColorRectangle.Visibility = Visibility.Visible;
                    thisObj.Button1FaceplateEngraving.Visibility = Visibility.Visible;
                    thisObj.Button2FaceplateEngraving.Visibility = Visibility.Visible;
                    thisObj.Button3FaceplateEngraving.Visibility = Visibility.Visible;
                    thisObj.Button4FaceplateEngraving.Visibility = Visibility.Visible;
                    thisObj.Button5FaceplateEngraving.Visibility = Visibility.Visible;
                    thisObj.Button6FaceplateEngraving.Visibility = Visibility.Visible;
                    thisObj.Button7FaceplateEngraving.Visibility = Visibility.Visible;
                    thisObj.Button8FaceplateEngraving.Visibility = Visibility.Visible;
                    thisObj.Button9FaceplateEngraving.Visibility = Visibility.Visible;
                    thisObj.Button10FaceplateEngraving.Visibility = Visibility.Visible;
                    // The three columns start at x = 29, 91 and 148. They all use the row
                    // positions shared with the narrower variants: y = 37, 55, 73, 90 and 108.
                    thisObj.Button1ColorRectangle.Margin = new Thickness(29, 37, 0, 0);
                    thisObj.Button2ColorRectangle.Margin = new Thickness(29, 55, 0, 0);
                    thisObj.Button3ColorRectangle.Margin = new Thickness(29, 73, 0, 0);
                    thisObj.Button4ColorRectangle.Margin = new Thickness(29, 90, 0, 0);
                    thisObj.Button5ColorRectangle.Margin = new Thickness(29, 108, 0, 0);
                    thisObj.Button6ColorRectangle.Margin = new Thickness(91, 37, 0, 0);
                    thisObj.Button7ColorRectangle.Margin = new Thickness(91, 55, 0, 0);
                    thisObj.Button8ColorRectangle.Margin = new Thickness(91, 73, 0, 0);
                    thisObj.Button9ColorRectangle.Margin = new Thickness(91, 90, 0, 0);
                    thisObj.Button10ColorRectangle.Margin = new Thickness(91, 108, 0, 0);
                    thisObj.Button11ColorRectangle.Margin = new Thickness(148, 37, 0, 0);
                    thisObj.Button12ColorRectangle.Margin = new Thickness(148, 55, 0, 0);
                    thisObj.Button13ColorRectangle.Margin = new Thickness(148, 73, 0, 0);
                    thisObj.Button14ColorRectangle.Margin = new Thickness(148, 90, 0, 0);
                    thisObj.Button15ColorRectangle.Margin = new Thickness(148, 108, 0, 0);
                    // All fifteen rectangles become 30 wide, narrower than the 32 used by the
                    // two-column branches, so the three columns fit.
                    thisObj.Button1ColorRectangle.Width = 30;
                    thisObj.Button2ColorRectangle.Width = 30;
                    thisObj.Button3ColorRectangle.Width = 30;
                    thisObj.Button4ColorRectangle.Width = 30;
                    thisObj.Button5ColorRectangle.Width = 30;
                    thisObj.Button6ColorRectangle.Width = 30;
                    thisObj.Button7ColorRectangle.Width = 30;
                    thisObj.Button8ColorRectangle.Width = 30;
                    thisObj.Button9ColorRectangle.Width = 30;
                    thisObj.Button10ColorRectangle.Width = 30;
                    thisObj.Button11ColorRectangle.Width = 30;
                    thisObj.Button12ColorRectangle.Width = 30;
                    thisObj.Button13ColorRectangle.Width = 30;
                    thisObj.Button14ColorRectangle.Width = 30;
                    thisObj.Button15ColorRectangle.Width = 30;
                    // In the wide device the master buttons move under the outer columns, at x =
                    // 28 and x = 148, while keeping the shared row y = 126.
                    thisObj.MasterButton1ColorRectangle.Margin = new Thickness(28, 126, 0, 0);
                    thisObj.MasterButton1ColorRectangle.Width = 30;
                    thisObj.MasterButton2ColorRectangle.Margin = new Thickness(148, 126, 0, 0);
                    thisObj.MasterButton2ColorRectangle.Width = 30;
                    // Engraving x values trail their rectangles by 5 or 6: column x 29 gives 24,
                    // 91 gives 85, and 148 gives 143. The row y values are the same as in the
                    // other branches.
                    thisObj.Button1FaceplateEngraving.Margin = new Thickness(24, 44.25, 0, 0);
                    thisObj.Button2FaceplateEngraving.Margin = new Thickness(24, 62, 0, 0);
                    thisObj.Button3FaceplateEngraving.Margin = new Thickness(24, 79.75, 0, 0);
                    thisObj.Button4FaceplateEngraving.Margin = new Thickness(24, 97.75, 0, 0);
                    thisObj.Button5FaceplateEngraving.Margin = new Thickness(24, 115.25, 0, 0);
                    thisObj.Button6FaceplateEngraving.Margin = new Thickness(85, 44.25, 0, 0);
                    thisObj.Button7FaceplateEngraving.Margin = new Thickness(85, 62, 0, 0);
                    thisObj.Button8FaceplateEngraving.Margin = new Thickness(85, 79.75, 0, 0);
                    thisObj.Button9FaceplateEngraving.Margin = new Thickness(85, 97.75, 0, 0);
                    thisObj.Button10FaceplateEngraving.Margin = new Thickness(85, 115.25, 0, 0);
                    thisObj.Button11FaceplateEngraving.Margin = new Thickness(143, 44.25, 0, 0);
                    thisObj.Button12FaceplateEngraving.Margin = new Thickness(143, 62, 0, 0);
                    thisObj.Button13FaceplateEngraving.Margin = new Thickness(143, 79.75, 0, 0);
                    thisObj.Button14FaceplateEngraving.Margin = new Thickness(143, 97.75, 0, 0);
                    thisObj.Button15FaceplateEngraving.Margin = new Thickness(143, 115.25, 0, 0);
                    // The master labels follow the outer columns here (24 and 143), matching the
                    // moved master rectangles.
                    thisObj.Button16FaceplateEngraving.Margin = new Thickness(24, 150, 0, 0);
                    thisObj.Button17FaceplateEngraving.Margin = new Thickness(143, 150, 0, 0);
                    break;
            }
        }

        /// <summary>
        /// Relative path of the keypad's resource dictionary, handed to the base constructor.
        /// </summary>
        private const string ResourceDictionaryName = "HWISlimButtonKeypad/HWISlimButtonKeypadResources.xaml";

        /// <summary>
        /// Device height from the XAML, recorded by the constructor.
        /// </summary>
        private double deviceDefaultHeight;

        /// <summary>
        /// Brush for the button kit colour, white by default. The default brush is created once at
        /// registration and is the shared default for every instance that never sets its own value.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty =
            DependencyProperty.Register("ButtonKitColor", typeof(Brush),
                typeof(RealisticHWISlimButtonKeypadDevice), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// Plain wrapper over ButtonKitColorProperty. Code-behind never reads it, and it changes no
        /// layout, unlike ButtonKit.
        /// </summary>
        public Brush ButtonKitColor
        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// Passes the resource dictionary path to the base constructor before the XAML is loaded.
        /// </summary>
        public RealisticHWISlimButtonKeypadDevice() : base(ResourceDictionaryName)
        {
            // Creates the named elements from the XAML. ButtonKitChanged dereferences them
            // directly, so it can only work after this call has completed.
            InitializeComponent();
            deviceDefaultHeight = Device.Height;
        }
    }
}
