/*
 * Draws a wall keypad whose look depends on the ButtonKit value. The three-button kit gives a
 * six-button faceplate in two columns, and any other kit gives a nine-button faceplate in three
 * columns. Changing ButtonKit runs a callback that swaps the faceplate drawing, then places, sizes
 * and shows or hides the coloured button rectangles and engraving text boxes. It also points the
 * control station list box at the first engraving slot. In mouse-over engraving mode the callback
 * then restyles and places the selectable radio buttons too, while the engraving boxes pass focus
 * and text changes to EngravingHelper.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore;

using ModelType = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.seeTouchWallButtonKits;
    
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticHWILargeButtonKeypadProgrammableDevice.xaml
    /// </summary>
    [TemplateVisualState(GroupName = "ActivationStates", Name = "NoActivationHintsState")]
    [TemplateVisualState(GroupName = "ActivationStates", Name = "ShowActivationHintsState")]
    public partial class RealisticHWILargeButtonKeypadProgrammableDevice : RealisticProgrammableDevice
    {

        #region Private Fields
        /// <summary>
        /// Path handed to the base constructor; the drawing brushes and button styles looked up
        /// later with FindResource must be reachable from this control.
        /// </summary>
        private const string ResourceDictionaryName = "HWILargeButtonKeypads/HWILargeButtonKeypadResources.xaml";
        #endregion

        #region Dependency Properties

        #region ButtonKit

        /// <summary>
        /// Registered with AffectsRender and the ButtonKitChanged callback. WPF runs the callback
        /// only when the value actually changes, so a device left at default(ModelType) keeps the
        /// layout the XAML gives it until a different kit is assigned.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register(
            "ButtonKit", typeof(ModelType), typeof(RealisticHWILargeButtonKeypadProgrammableDevice),
            new FrameworkPropertyMetadata(default(ModelType), FrameworkPropertyMetadataOptions.AffectsRender, ButtonKitChanged));

        public ModelType ButtonKit
        {
            get { return (ModelType)GetValue(ButtonKitProperty); }
            set { SetValue(ButtonKitProperty, value); }
        }

        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The layout turns on one test below: sevenSeriesKit3Button selects the six-button
            // layout, and every other kit value falls through to the nine-button layout.
            var kp = (RealisticHWILargeButtonKeypadProgrammableDevice)d;
            var newKitValue = (ModelType)e.NewValue;
            // Walks up the visual tree to the hosting list box. This is null while the keypad is
            // not inside one, and then the engraving-slot reset in either branch is skipped.
            var realisticControlStationListBox = UIHelper.FindVisualParent<RealisticControlStationListBox>(kp);
            var controlStationDeviceModelView = kp.DataContext as ControlStationDeviceModelView;

            // Width for the six-button faceplate; the nine-button branch overwrites it with 200.
            kp.Device.Width = 150;
            if (newKitValue == ModelType.sevenSeriesKit3Button)
            {
                kp.Device.Fill = kp.FindResource("HWILargeButtonKeypad6BDrawingBrush") as DrawingBrush;
                // Buttons 1 to 3 have no place on the six-button faceplate, so their rectangles
                // and engraving boxes are only hidden. Their margins and widths are left untouched
                // here, and the nine-button branch sets them again before showing them.
                kp.Button1ColorRectangle.Visibility = Visibility.Hidden;
                kp.Button2ColorRectangle.Visibility = Visibility.Hidden;
                kp.Button3ColorRectangle.Visibility = Visibility.Hidden;
                kp.Button1FaceplateEngraving.Visibility = Visibility.Hidden;
                kp.Button2FaceplateEngraving.Visibility = Visibility.Hidden;
                kp.Button3FaceplateEngraving.Visibility = Visibility.Hidden;
                // Two columns of three at left offsets 45 and 89, tops 53, 88 and 121: Button4 to
                // Button6 form the left column and Button7 to Button9 the right one.
                kp.Button4ColorRectangle.Margin = new Thickness(45, 53, 0, 0);
                kp.Button5ColorRectangle.Margin = new Thickness(45, 88, 0, 0);
                kp.Button6ColorRectangle.Margin = new Thickness(45, 121, 0, 0);
                kp.Button7ColorRectangle.Margin = new Thickness(89, 53, 0, 0);
                kp.Button8ColorRectangle.Margin = new Thickness(89, 88, 0, 0);
                kp.Button9ColorRectangle.Margin = new Thickness(89, 121, 0, 0);

                kp.Button4ColorRectangle.Height = 21;
                kp.Button5ColorRectangle.Height = 21;
                kp.Button6ColorRectangle.Height = 21;
                kp.Button7ColorRectangle.Height = 21;
                kp.Button8ColorRectangle.Height = 21;
                kp.Button9ColorRectangle.Height = 21;

                kp.Button4ColorRectangle.Width = 22;
                kp.Button5ColorRectangle.Width = 22;
                kp.Button6ColorRectangle.Width = 22;
                kp.Button7ColorRectangle.Width = 22;
                kp.Button8ColorRectangle.Width = 22;
                kp.Button9ColorRectangle.Width = 22;

                // Each engraving box sits 9 left of its colour rectangle and about 23 below it.
                // For example, Button4's rectangle is at (45, 53) and its box at (36, 76); the
                // middle row uses a top of 110.2.
                kp.Button4FaceplateEngraving.Margin = new Thickness(36, 76, 0, 0);
                kp.Button5FaceplateEngraving.Margin = new Thickness(36, 110.2, 0, 0);
                kp.Button6FaceplateEngraving.Margin = new Thickness(36, 144, 0, 0);
                kp.Button7FaceplateEngraving.Margin = new Thickness(80, 76, 0, 0);
                kp.Button8FaceplateEngraving.Margin = new Thickness(80, 110.2, 0, 0);
                kp.Button9FaceplateEngraving.Margin = new Thickness(80, 144, 0, 0);

                // Only the device in gang position 0 resets the list box, so on a multi-gang
                // station the first device's first engraving slot becomes current. Indexing [0]
                // needs FaceplateEngravingsData to hold at least one entry.
                if (controlStationDeviceModelView != null && controlStationDeviceModelView.GangPosition == 0 && realisticControlStationListBox != null)
                {
                    // Initially set the current item to be the first textbox on the faceplate.
                    realisticControlStationListBox.IndexOfDeviceSelectedForFaceplateEngraving = 0;
                    realisticControlStationListBox.EngravingTextboxTag = controlStationDeviceModelView.FaceplateEngravingsData[0].EngravingSlotNumber;
                }
            }
            else
            {
                // Three columns at left offsets 30, 89 and 149 need the wider 200-unit faceplate.
                // All nine rectangles become 29 wide, while the height of 22 is set only for
                // rectangles 4 to 9.
                kp.Device.Width = 200;
                kp.Device.Fill = kp.FindResource("HWILargeButtonKeypad9BDrawingBrush") as DrawingBrush;
                kp.Button1ColorRectangle.Visibility = Visibility.Visible;
                kp.Button2ColorRectangle.Visibility = Visibility.Visible;
                kp.Button3ColorRectangle.Visibility = Visibility.Visible;
                kp.Button1FaceplateEngraving.Visibility = Visibility.Visible;
                kp.Button2FaceplateEngraving.Visibility = Visibility.Visible;
                kp.Button3FaceplateEngraving.Visibility = Visibility.Visible;
                kp.Button1ColorRectangle.Margin = new Thickness(30, 53, 0, 0);
                kp.Button2ColorRectangle.Margin = new Thickness(30, 88, 0, 0);
                kp.Button3ColorRectangle.Margin = new Thickness(30, 121, 0, 0);
                kp.Button4ColorRectangle.Margin = new Thickness(89, 53, 0, 0);
                kp.Button5ColorRectangle.Margin = new Thickness(89, 88, 0, 0);
                kp.Button6ColorRectangle.Margin = new Thickness(89, 121, 0, 0);
                kp.Button7ColorRectangle.Margin = new Thickness(149, 53, 0, 0);
                kp.Button8ColorRectangle.Margin = new Thickness(149, 88, 0, 0);
                kp.Button9ColorRectangle.Margin = new Thickness(149, 121, 0, 0);
                kp.Button4ColorRectangle.Height = 22;
                kp.Button5ColorRectangle.Height = 22;
                kp.Button6ColorRectangle.Height = 22;
                kp.Button7ColorRectangle.Height = 22;
                kp.Button8ColorRectangle.Height = 22;
                kp.Button9ColorRectangle.Height = 22;

                kp.Button1ColorRectangle.Width = 29;
                kp.Button2ColorRectangle.Width = 29;
                kp.Button3ColorRectangle.Width = 29;
                kp.Button4ColorRectangle.Width = 29;
                kp.Button5ColorRectangle.Width = 29;
                kp.Button6ColorRectangle.Width = 29;
                kp.Button7ColorRectangle.Width = 29;
                kp.Button8ColorRectangle.Width = 29;
                kp.Button9ColorRectangle.Width = 29;

                // Every engraving box starts 6 left of its rectangle (30 to 24, 89 to 83, 149 to
                // 143) and uses the same three tops as the six-button layout.
                kp.Button1FaceplateEngraving.Margin = new Thickness(24, 76, 0, 0);
                kp.Button2FaceplateEngraving.Margin = new Thickness(24, 110.2, 0, 0);
                kp.Button3FaceplateEngraving.Margin = new Thickness(24, 144, 0, 0);
                kp.Button4FaceplateEngraving.Margin = new Thickness(83, 76, 0, 0);
                kp.Button5FaceplateEngraving.Margin = new Thickness(83, 110.2, 0, 0);
                kp.Button6FaceplateEngraving.Margin = new Thickness(83, 144, 0, 0);
                kp.Button7FaceplateEngraving.Margin = new Thickness(143, 76, 0, 0);
                kp.Button8FaceplateEngraving.Margin = new Thickness(143, 110.2, 0, 0);
                kp.Button9FaceplateEngraving.Margin = new Thickness(143, 144, 0, 0);

                // Same slot reset as in the six-button branch, run once the nine-button layout is
                // in place.
                if (controlStationDeviceModelView != null && controlStationDeviceModelView.GangPosition == 0 && realisticControlStationListBox != null)
                {
                    // Initially set the current item to be the first textbox on the faceplate.
                    realisticControlStationListBox.IndexOfDeviceSelectedForFaceplateEngraving = 0;
                    realisticControlStationListBox.EngravingTextboxTag = controlStationDeviceModelView.FaceplateEngravingsData[0].EngravingSlotNumber;
                }
            }

            // If the device is in the EngravableOnMouseOver mode, change the button kit appearance via another method.
            if (kp.FaceplateEngravingMode == FaceplateEngravingModeType.EngravableOnMouseOver)
            {
                // Only this mode moves the radio buttons as well. In any other mode the selectable
                // buttons keep their earlier style, place and visibility while the faceplate and
                // rectangles change under them.
                kp.ChangeButtonKit(newKitValue);
            }
        }


        /// <summary>
        /// Changes the button kit appearance of the device based on the new value of the button kit property.
        /// </summary>
        /// <param name="newButtonKit">The new value of the button kit property.</param>
        private void ChangeButtonKit(ModelType newButtonKit)
        {
            // Mirrors the branch test in ButtonKitChanged for the clickable radio buttons, so they
            // sit over the colour rectangles placed there. Each branch ends by selecting the first
            // button that stays visible, so the selection never rests on a hidden button after a
            // switch.
            if (newButtonKit == ModelType.sevenSeriesKit3Button)
            {
                // Style 9B minus the first 3 buttons.
                this.Button4.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadButtonStyle") as Style;
                // Each style is looked up through Button1. All nine buttons are siblings in the
                // same Grid, so the lookup walks the same parents and yields the same style as it
                // would from the button being styled.
                this.Button5.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadButtonStyle") as Style;
                this.Button6.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadButtonStyle") as Style;
                this.Button7.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadButtonStyle") as Style;
                this.Button8.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadButtonStyle") as Style;
                this.Button9.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadButtonStyle") as Style;

                // Buttons 1 to 3 keep their nine-button style while hidden; the nine-button branch
                // restyles all nine before showing them again.
                this.Button1.Visibility = Visibility.Hidden;
                this.Button2.Visibility = Visibility.Hidden;
                this.Button3.Visibility = Visibility.Hidden;

                this.Button4.Visibility = Visibility.Visible;
                this.Button5.Visibility = Visibility.Visible;
                this.Button6.Visibility = Visibility.Visible;
                this.Button7.Visibility = Visibility.Visible;
                this.Button8.Visibility = Visibility.Visible;
                this.Button9.Visibility = Visibility.Visible;
                
                // Each button starts 6 left of its colour rectangle and is 28 wide, so its right
                // edge lines up with the rectangle's: 39 + 28 = 67 = 45 + 22, and 83 + 28 = 111 =
                // 89 + 22.
                this.Button4.Margin = new Thickness(39, 53, 0, 0);
                this.Button5.Margin = new Thickness(39, 88, 0, 0);
                this.Button6.Margin = new Thickness(39, 121, 0, 0);
                this.Button7.Margin = new Thickness(83, 53, 0, 0);
                this.Button8.Margin = new Thickness(83, 88, 0, 0);
                this.Button9.Margin = new Thickness(83, 121, 0, 0);

                this.Button4.Width = 28;
                this.Button5.Width = 28;
                this.Button6.Width = 28;
                this.Button7.Width = 28;
                this.Button8.Width = 28;
                this.Button9.Width = 28;

                // Button1 is hidden in this layout, so the first visible button is selected
                // instead.
                this.SelectedComponent = Button4;
            }
            else
            {
                // Style 9B.
                this.Button1.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadNineButtonStyle") as Style;
                this.Button2.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadNineButtonStyle") as Style;
                this.Button3.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadNineButtonStyle") as Style;
                this.Button4.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadNineButtonStyle") as Style;
                this.Button5.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadNineButtonStyle") as Style;
                this.Button6.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadNineButtonStyle") as Style;
                this.Button7.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadNineButtonStyle") as Style;
                this.Button8.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadNineButtonStyle") as Style;
                this.Button9.Style = this.Button1.FindResource("ProgrammableHWILargeKeypadNineButtonStyle") as Style;

                this.Button1.Visibility = Visibility.Visible;
                this.Button2.Visibility = Visibility.Visible;
                this.Button3.Visibility = Visibility.Visible;
                this.Button4.Visibility = Visibility.Visible;
                this.Button5.Visibility = Visibility.Visible;
                this.Button6.Visibility = Visibility.Visible;
                this.Button7.Visibility = Visibility.Visible;
                this.Button8.Visibility = Visibility.Visible;
                this.Button9.Visibility = Visibility.Visible;

                // Buttons start 9.5 left of their rectangle (30 to 20.5, 89 to 79.5, 149 to
                // 139.5). With widths of 37.5, 37.5 and 38, the columns end at 58, 117 and 177.5,
                // against rectangle right edges of 59, 118 and 178.
                this.Button1.Margin = new Thickness(20.5, 53, 0, 0);
                this.Button2.Margin = new Thickness(20.5, 88, 0, 0);
                this.Button3.Margin = new Thickness(20.5, 121, 0, 0);
                this.Button4.Margin = new Thickness(79.5, 53, 0, 0);
                this.Button5.Margin = new Thickness(79.5, 88, 0, 0);
                this.Button6.Margin = new Thickness(79.5, 121, 0, 0);
                this.Button7.Margin = new Thickness(139.5, 53, 0, 0);
                this.Button8.Margin = new Thickness(139.5, 88, 0, 0);
                this.Button9.Margin = new Thickness(139.5, 121, 0, 0);

                this.Button1.Width = 37.5;
                this.Button2.Width = 37.5;
                this.Button3.Width = 37.5;
                this.Button4.Width = 37.5;
                this.Button5.Width = 37.5;
                this.Button6.Width = 37.5;
                this.Button7.Width = 38;
                this.Button8.Width = 38;
                this.Button9.Width = 38;

                // Selects the first button of the nine-button layout, replacing any selection left
                // from the three-button kit.
                this.SelectedComponent = Button1;
            }
        }
        #endregion

        #region ButtonKitColor
        /// <summary>
        /// Every colour rectangle's Fill binds to this property through ElementName, so one brush
        /// recolours all nine buttons. The white default brush object is shared by every instance
        /// that does not set its own.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register(
            "ButtonKitColor", typeof(Brush), typeof(RealisticHWILargeButtonKeypadProgrammableDevice), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        public Brush ButtonKitColor
        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// The base receives the dictionary path before InitializeComponent builds the named
        /// elements that ButtonKitChanged and ChangeButtonKit work on.
        /// </summary>
        public RealisticHWILargeButtonKeypadProgrammableDevice() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Handles Selected event for TextBox
        /// </summary>
        /// <param name="sender">Object for TextBox in the large button keypad device</param>
        /// <param name="e">Routed event arguments</param>
        private void FaceplateEngravingTextbox_Selected(object sender, RoutedEventArgs e)
        {
            // Runs through the GotFocus EventSetter in the engraving canvas style, so it fires for
            // every engraving text box, with the focused box as sender.
            EngravingHelper.SelectFaceplateEngravingSlot(sender as TextBox, e);
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Runs through the TextChanged EventSetter, so every edit in any engraving box is checked
        /// against its engraving record.
        /// </summary>
        private void EngravingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Using the sender parameter, get current TextBox.
            var engravingTextBox = sender as TextBox;
            // Using the current textbox, get BindingExpression of the Text property.
            var bindingExpression = engravingTextBox.GetBindingExpression(TextBox.TextProperty);
            // A box whose Text has no binding has no engraving record to check against and is
            // skipped.
            if (bindingExpression != null)
            {
                // Get the DataItem from the BindingExpression which will be EngravingData. To this we can find the Text and Non-ASCII text.
                var engravingData = bindingExpression.DataItem as EngravingData;
                // Call helper method to validate the value of the character count on the faceplate.
                EngravingHelper.ValidateEngravingTextLength(engravingTextBox, engravingData);
            }            
        }
        #endregion
    }
}
