/*
 * Draws the keypad from a single dependency property. When ButtonKit changes, a static callback
 * first puts the four color strips back to a shared baseline and re-checks the color bars. It then
 * picks the faceplate drawing and strip geometry for the new kit, and finally calls
 * ChangeButtonKit. ChangeButtonKit collapses all twelve RadioButtons, restores a few shared
 * positions and styles, and shows only the buttons that kit uses. The color bars depend on the
 * family type read from DataContext, so they are only re-evaluated when ButtonKit changes. Every
 * step works on named elements created by InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticHWIKeypadProgrammableDevice.xaml
    /// </summary>
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticHWIKeypadProgrammableDevice : RealisticProgrammableDevice
    {
        #region Fields

        /// <summary>
        /// Passed unchanged as the only argument to the base constructor; being a const, it can be
        /// used in the base(...) call, where instance members are not yet reachable.
        /// </summary>
        private const string ResourceDictionaryName = @"HWISeeTouchKeypads/HWISeeTouchKeypadResources.xaml";

        private readonly double button7DefaultTop;

        #endregion

        #region Constructor

        /// <summary>
        /// The base constructor runs first with the resource path, then InitializeComponent builds
        /// the XAML tree and fills the named element fields such as Device, ColorBars and Button1;
        /// every other member here dereferences those fields.
        /// </summary>
        public RealisticHWIKeypadProgrammableDevice() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
            button7DefaultTop = (double)Button7.GetValue(Canvas.TopProperty);
        }

        #endregion

        #region Properties
        /// <summary>
        /// CLR wrapper over ButtonKitProperty; WPF bindings and styles write to the dependency
        /// property directly, so any logic added to this getter or setter would be bypassed by
        /// them.
        /// </summary>
        public ModelAppearanceType.seeTouchWallButtonKits ButtonKit
        {
            get { return (ModelAppearanceType.seeTouchWallButtonKits)GetValue(ButtonKitProperty); }
            set { SetValue(ButtonKitProperty, value); }
        }

        /// <summary>
        /// Defaults to Keypad. WPF does not invoke ButtonKitChanged for the default value, so until
        /// ButtonKit is first set to a different kit, the faceplate, strips and buttons are exactly
        /// as the XAML declares them; assigning the current value again raises no change either.
        /// AffectsRender requests a re-render on each change.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register("ButtonKit", typeof(ModelAppearanceType.seeTouchWallButtonKits), typeof(RealisticHWIKeypadProgrammableDevice), new FrameworkPropertyMetadata(ModelAppearanceType.seeTouchWallButtonKits.Keypad, FrameworkPropertyMetadataOptions.AffectsRender, ButtonKitChanged));

        /// <summary>
        /// Static because WPF property callbacks are static; d is the instance whose ButtonKit
        /// changed and e.NewValue is the new boxed enum value. The new modifier hides an inherited
        /// member of the same name. The order is fixed: reset strips, re-check color bars, apply
        /// per-kit faceplate and strips, then rebuild the buttons.
        /// </summary>
        private static new void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The direct cast holds because the property is registered with this class as owner,
            // so only this class or a subclass can raise it.
            RealisticHWIKeypadProgrammableDevice that = (RealisticHWIKeypadProgrammableDevice)d;
            ModelAppearanceType.seeTouchWallButtonKits newButtonKit = (ModelAppearanceType.seeTouchWallButtonKits)e.NewValue;

            // Baseline for every kit: a tall top strip and a short bottom strip at the left, both
            // visible, with the two middle strips collapsed. Each case below overrides only what
            // differs, so anything a case leaves alone takes this baseline rather than the
            // previous kit's value.
            that.ButtonKitColorTopRectangle.Height = 151;
            that.ButtonKitColorTopRectangle.Width = 60;
            // Thickness order is left, top, right, bottom. Top and upper-middle rectangles are
            // top-aligned in the XAML, so their top margin is the offset from the top edge;
            // lower-middle and bottom rectangles are bottom-aligned, so their bottom margin is the
            // offset from the bottom edge.
            that.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 5.111, 0, 0);
            that.ButtonKitColorTopRectangle.Visibility = Visibility.Visible;
            that.ButtonKitColorBottomRectangle.Height = 24.7;
            that.ButtonKitColorBottomRectangle.Width = 60;
            that.ButtonKitColorBottomRectangle.Margin = new Thickness(11.522, 0, 0, 4.147);
            that.ButtonKitColorBottomRectangle.Visibility = Visibility.Visible;
            that.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Collapsed;
            that.ButtonKitColorLowerMiddleRectangle.Visibility = Visibility.Collapsed;

            // Collapsed first so that a DataContext that no longer reports the OKeypad family
            // loses the bars; ShowColorBars only ever turns them on.
            that.ColorBars.Visibility = Visibility.Collapsed;
            that.ShowColorBars();

            // Kits with no case here, such as _2brl, _3bns, _5b, _4b or _5brl_custom, keep the
            // baseline strips and also whatever Device.Fill an earlier kit set, because Fill is
            // not part of the reset above.
            switch (newButtonKit)
            {
                case ModelAppearanceType.seeTouchWallButtonKits.Keypad:
                    // Hidden keeps the strips in layout but draws nothing, so plain Keypad shows
                    // no kit color.
                    that.ButtonKitColorTopRectangle.Visibility = Visibility.Hidden;
                    that.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits.seeTouch1B:
                    // FindResource searches this element, its ancestors and the application
                    // resources, and throws ResourceReferenceKeyNotFoundException when the key is
                    // absent; the as cast gives a null Fill if the key holds something other than
                    // a DrawingBrush. The same holds for every faceplate lookup below.
                    that.Device.Fill = that.FindResource("HWISeeTouch1BDrawingBrush") as DrawingBrush;
                    that.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    // Single strip: the bottom one is hidden and the top one shrinks from 151 to
                    // 22, starting 82 from the top so it spans 82 to 104.
                    that.ButtonKitColorTopRectangle.Height = 22;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(17, 82, 0, 0);
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits._2B:
                    // Two 22-high strips: the top one spans 60 to 82 from the top edge, and the
                    // bottom one ends 58 above the bottom edge.
                    that.Device.Fill = that.FindResource("HWISeeTouch2B-WithSpaces-DrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Height = 22;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(17, 60, 0, 0);
                    that.ButtonKitColorBottomRectangle.Height = 22;
                    that.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 58);
                    break;

                // _3b and _3b_custom share faceplate and strips. This is the first case that shows
                // the upper-middle strip again after the baseline collapsed it: top 38 to 60,
                // upper middle 83 to 105, bottom ending 35 above the bottom edge.
                case ModelAppearanceType.seeTouchWallButtonKits._3b:
                case ModelAppearanceType.seeTouchWallButtonKits._3b_custom:
                    that.Device.Fill = that.FindResource("HWISeeTouch3B-WithSpaces-DrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Height = 22;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(17, 38, 0, 0);
                    that.ButtonKitColorUpperMiddleRectangle.Height = 22;
                    that.ButtonKitColorUpperMiddleRectangle.Margin = new Thickness(17, 83, 0, 0);
                    that.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Visible;
                    that.ButtonKitColorBottomRectangle.Height = 22;
                    that.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 35);
                    break;

                // Four strips. Top and upper middle count from the top edge (13 and 59); lower
                // middle and bottom count from the bottom edge (58 and 13).
                case ModelAppearanceType.seeTouchWallButtonKits._3b2brl:
                    that.Device.Fill = that.FindResource("HWISeeTouch3BRL-WithSpaces-DrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Height = 22;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(17, 13, 0, 0);
                    that.ButtonKitColorUpperMiddleRectangle.Height = 22;
                    that.ButtonKitColorUpperMiddleRectangle.Margin = new Thickness(17, 59, 0, 0);
                    that.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Visible;
                    that.ButtonKitColorLowerMiddleRectangle.Height = 22;
                    that.ButtonKitColorLowerMiddleRectangle.Margin = new Thickness(17, 0, 0, 58);
                    that.ButtonKitColorLowerMiddleRectangle.Visibility = Visibility.Visible;
                    that.ButtonKitColorBottomRectangle.Height = 22;
                    that.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 13);
                    that.ButtonKitColorBottomRectangle.Visibility = Visibility.Visible;
                    break;

                // _3b3b and _2brl2brl share a faceplate, with the same four-strip geometry as
                // _3b2brl except that the top strip starts at 14 instead of 13.
                case ModelAppearanceType.seeTouchWallButtonKits._3b3b:
                case ModelAppearanceType.seeTouchWallButtonKits._2brl2brl:
                    that.Device.Fill = that.FindResource("HWISeeTouch4B-WithSpaces-DrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Height = 22;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(17, 14, 0, 0);
                    that.ButtonKitColorUpperMiddleRectangle.Height = 22;
                    that.ButtonKitColorUpperMiddleRectangle.Margin = new Thickness(17, 59, 0, 0);
                    that.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Visible;
                    that.ButtonKitColorLowerMiddleRectangle.Height = 22;
                    that.ButtonKitColorLowerMiddleRectangle.Margin = new Thickness(17, 0, 0, 58);
                    that.ButtonKitColorLowerMiddleRectangle.Visibility = Visibility.Visible;
                    that.ButtonKitColorBottomRectangle.Height = 22;
                    that.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 13);
                    that.ButtonKitColorBottomRectangle.Visibility = Visibility.Visible;
                    break;

                // On these top-aligned strips the bottom margin of 13 only matters when the grid
                // is too short for the explicit height. The bottom strip keeps its bottom
                // alignment, so its top margin of 10 likewise only limits space; its final height
                // is 46.
                case ModelAppearanceType.seeTouchWallButtonKits._4b2rl:
                case ModelAppearanceType.seeTouchWallButtonKits._4s:
                    that.Device.Fill = that.FindResource("HWISeeTouch4SDrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Height = 95;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(17, 10, 0, 13);
                    that.ButtonKitColorBottomRectangle.Height = 50.2;
                    that.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 10, 0, 13);
                    that.ButtonKitColorBottomRectangle.Height = 46;
                    break;

                // One tall strip from 14 to 150 measured from the top; the bottom strip is
                // collapsed rather than hidden.
                case ModelAppearanceType.seeTouchWallButtonKits._6b:
                    that.Device.Fill = that.FindResource("HWISeeTouch6BDrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Height = 136;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(17, 14, 0, 0);
                    that.ButtonKitColorBottomRectangle.Visibility = Visibility.Collapsed;
                    break;

                // Left offset is 16 here versus 17 in most kits; the single strip spans 36 to 151
                // from the top.
                case ModelAppearanceType.seeTouchWallButtonKits._4s413ns:
                    that.Device.Fill = that.FindResource("HWISeeTouch5B-WithSpaces-DrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Height = 115;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(16, 36, 0, 0);
                    that.ButtonKitColorBottomRectangle.Visibility = Visibility.Collapsed;
                    break;

                // Only the margins and the top height change; the bottom strip keeps the baseline
                // 24.7 by 60 and ends 13 above the bottom edge.
                case ModelAppearanceType.seeTouchWallButtonKits._5brl:
                    that.Device.Fill = that.FindResource("HWISeeTouch5BRLDrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(17, 10, 0, 0);
                    that.ButtonKitColorTopRectangle.Height = 120;
                    that.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 36, 0, 13);
                    break;

                // Top strip spans 12 to 152 from the top; the bottom strip keeps the baseline
                // height 24.7 and ends 13 above the bottom edge.
                case ModelAppearanceType.seeTouchWallButtonKits._6brl:
                    that.Device.Fill = that.FindResource("HWISeeTouch6BRLDrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(17, 12, 0, 0);
                    that.ButtonKitColorTopRectangle.Height = 140;
                    that.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 13);
                    break;

                // Top strip spans 10 to 155; the bottom strip keeps the baseline height 24.7 and
                // ends 10 above the bottom edge.
                case ModelAppearanceType.seeTouchWallButtonKits._7b:
                    that.Device.Fill = that.FindResource("HWISeeTouch7BDrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Height = 145;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(17, 10, 0, 0);
                    that.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 10);
                    break;

                // Widths restate the baseline 60. The top strip spans 14 to 105 from the top; the
                // bottom strip is 45 high and ends 12 above the bottom edge.
                case ModelAppearanceType.seeTouchWallButtonKits._4c2rl:
                    that.Device.Fill = that.FindResource("HWISeeTouch4FSDrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Height = 91;
                    that.ButtonKitColorTopRectangle.Width = 60;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(17, 14, 0, 0);
                    that.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 12);
                    that.ButtonKitColorBottomRectangle.Height = 45;
                    that.ButtonKitColorBottomRectangle.Width = 60;
                    break;

                // Top strip spans 14 to 130; the bottom strip is 23 high and ends 12 above the
                // bottom edge.
                case ModelAppearanceType.seeTouchWallButtonKits._5s:
                    that.Device.Fill = that.FindResource("HWISeeTouch5FSDrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Height = 116;
                    that.ButtonKitColorTopRectangle.Width = 60;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(17, 14, 0, 0);
                    that.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 0, 0, 12);
                    that.ButtonKitColorBottomRectangle.Height = 23;
                    that.ButtonKitColorBottomRectangle.Width = 60;
                    break;

                // A null Fill draws no faceplate at all and both strips are hidden.
                // ChangeButtonKit has no Custom case, so every button stays collapsed too.
                case ModelAppearanceType.seeTouchWallButtonKits.Custom:
                    that.Device.Fill = null;
                    that.ButtonKitColorTopRectangle.Visibility = Visibility.Hidden;
                    that.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits.Round_Mate_Lace_4b_IR:
                    // Same strip geometry as _4b2rl and _4s, with its own IR faceplate drawing;
                    // the bottom strip gets height 46 in a single assignment.
                    that.Device.Fill = that.FindResource("HWISeeTouch4BRL-WithIR-DrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Height = 95;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(17, 10, 0, 13);
                    that.ButtonKitColorBottomRectangle.Margin = new Thickness(17, 10, 0, 13);
                    that.ButtonKitColorBottomRectangle.Height = 46;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits.CompactWall_2B:
                    // Strips are 63 wide at left offset 11 instead of 60 and 17. The top strip
                    // spans 43 to 92 from the top; the bottom strip is 49 high and ends 44 above
                    // the bottom edge.
                    that.Device.Fill = that.FindResource("HWISeeTouch2BDrawingBrush") as DrawingBrush;
                    that.ButtonKitColorTopRectangle.Height = 49;
                    that.ButtonKitColorTopRectangle.Margin = new Thickness(11, 43, 0, 0);
                    that.ButtonKitColorTopRectangle.Width = 63;
                    that.ButtonKitColorBottomRectangle.Height = 49;
                    that.ButtonKitColorBottomRectangle.Margin = new Thickness(11, 42, 0, 44);
                    that.ButtonKitColorBottomRectangle.Width = 63;
                    break;
            }

            // Runs last with the same enum value, so button visibility and selection are rebuilt
            // after the artwork and strips are in place.
            that.ChangeButtonKit(newButtonKit);
        }

        /// <summary>
        /// Every call starts with all buttons collapsed, so each case only has to list the buttons
        /// it shows. Kits with no case here, including Keypad and Custom, end with every button
        /// collapsed and SelectedComponent left unchanged.
        /// </summary>
        private void ChangeButtonKit(ModelAppearanceType.seeTouchWallButtonKits newButtonKit)
        {
            Button1.Visibility = Visibility.Collapsed;
            Button2.Visibility = Visibility.Collapsed;
            Button3.Visibility = Visibility.Collapsed;
            Button3Raise.Visibility = Visibility.Collapsed;
            Button3Lower.Visibility = Visibility.Collapsed;
            Button4.Visibility = Visibility.Collapsed;
            Button5.Visibility = Visibility.Collapsed;
            Button6.Visibility = Visibility.Collapsed;
            Button6IR.Visibility = Visibility.Collapsed;
            Button7.Visibility = Visibility.Collapsed;
            Button7Raise.Visibility = Visibility.Collapsed;
            Button7Lower.Visibility = Visibility.Collapsed;

            // Restores the shared stack that earlier kits may have moved. Button3 sits at 46 and
            // is 23 high, so it reaches 69, where Button4 starts; Button4 reaches 92, where
            // Button5 starts. Canvas.Top is a double, so the literals carry .0, because SetValue
            // rejects a boxed int.
            Button3.Height = 23;
            Button4.Height = 23;
            Button3.SetValue(Canvas.TopProperty, 46.0);
            Button4.SetValue(Canvas.TopProperty, 69.0);
            // Button3 and Button4 get their style, margin and height restored here, Button6 and
            // Button7 their style, and Button7 its top. Other tops, sizes and styles that the cases
            // below set carry over into later kit changes.
            Button3.Style = FindResource("ProgrammableHWIKeypadButtonStyle") as Style;
            Button4.Style = FindResource("ProgrammableHWIKeypadButtonStyle") as Style;
            Button6.Style = FindResource("ProgrammableHWIKeypadButtonStyle") as Style;
            Button7.Style = FindResource("ProgrammableHWIKeypadButtonStyle") as Style;
            Button7.SetValue(Canvas.TopProperty, button7DefaultTop);
            Button3.Margin = new Thickness(0);
            Button4.Margin = new Thickness(0);
            Button5.SetValue(Canvas.TopProperty, 92.0);

            switch (newButtonKit)
            {
                // Only one button is shown, moved up one unit from the shared 69 to 68.
                case ModelAppearanceType.seeTouchWallButtonKits.seeTouch1B:
                    Button4.Visibility = Visibility.Visible;
                    Button4.SetValue(Canvas.TopProperty, 68.0);
                    SelectedComponent = Button4;
                    break;

                // Raise and Lower are pinned at Canvas.Top 0 and placed by top margin instead:
                // Raise spans 30 to 80 and Lower spans 80 to 130, so the two 50-high halves meet.
                case ModelAppearanceType.seeTouchWallButtonKits.CompactWall_2B:
                    Button3Raise.Visibility = Visibility.Visible;
                    Button3Raise.Height = 50;
                    Button3Raise.Margin = new Thickness(0, 30, 0, 0);
                    Button3Raise.SetValue(Canvas.TopProperty, 0.0);
                    Button3Lower.Visibility = Visibility.Visible;
                    Button3Lower.Height = 50;
                    Button3Lower.Margin = new Thickness(0, 80, 0, 0);
                    Button3Lower.SetValue(Canvas.TopProperty, 0.0);
                    SelectedComponent = Button3Raise;
                    break;

                // Two single buttons from the shared stack plus the raise/lower pair; Button3 is
                // selected because it is the topmost one shown.
                case ModelAppearanceType.seeTouchWallButtonKits._2brl:
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    SelectedComponent = Button3;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits._3bns:
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    SelectedComponent = Button2;
                    break;

                // Both variants show the full five-button stack, Button1 to Button5, with no
                // raise/lower pair.
                case ModelAppearanceType.seeTouchWallButtonKits._5b:
                case ModelAppearanceType.seeTouchWallButtonKits._5b_custom:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    SelectedComponent = Button1;
                    break;

                // Same five buttons as _5b, plus the raise/lower pair.
                case ModelAppearanceType.seeTouchWallButtonKits._5brl:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits._7b:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits._3brl:
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    SelectedComponent = Button2;
                    break;

                // Unlike _5brl, this variant shows Button6 in place of Button4.
                case ModelAppearanceType.seeTouchWallButtonKits._5brl_custom:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    SelectedComponent = Button1;
                    break;

                // Unlike _6b, which shows Button1 to Button6, this variant skips Button4 and adds
                // Button7.
                case ModelAppearanceType.seeTouchWallButtonKits._6b_custom:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits._6brl:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits._4b:
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    SelectedComponent = Button2;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits._4b2rl:
                case ModelAppearanceType.seeTouchWallButtonKits._4s:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    SelectedComponent = Button1;
                    break;

                // Button6 and Button7 switch to the style without an LED. The top of this method
                // restores their usual style on a later kit change.
                case ModelAppearanceType.seeTouchWallButtonKits._4c2rl:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    Button6.Style = FindResource("ProgrammableHWISeeTouchButtonWithoutLed") as Style;
                    Button7.Style = FindResource("ProgrammableHWISeeTouchButtonWithoutLed") as Style;
                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits._5s:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    SelectedComponent = Button1;
                    break;

                // Button5's final Canvas.Top is 91, one unit above the shared 92, because the
                // second assignment replaces the first.
                case ModelAppearanceType.seeTouchWallButtonKits._2B:
                    Button3.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button5.SetValue(Canvas.TopProperty, 45.0);
                    Button5.SetValue(Canvas.TopProperty, 91.0);
                    SelectedComponent = Button3;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits._3b:
                case ModelAppearanceType.seeTouchWallButtonKits._3b_custom:
                    Button2.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    SelectedComponent = Button2;
                    break;

                // Button7 moves to Canvas.Top 136; the reset block restores its original position.
                case ModelAppearanceType.seeTouchWallButtonKits._3b3b:
                case ModelAppearanceType.seeTouchWallButtonKits._2brl2brl:
                    Button1.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    Button7.SetValue(Canvas.TopProperty, 136.0);
                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits._3b2brl:
                    Button1.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits._4s413ns:
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    SelectedComponent = Button2;
                    break;

                case ModelAppearanceType.seeTouchWallButtonKits._6b:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    SelectedComponent = Button1;
                    break;

                // Both halves of the raise/lower pair get Canvas.Top 104 + 34 = 138, and Button6IR
                // is shown instead of Button6.
                case ModelAppearanceType.seeTouchWallButtonKits.Round_Mate_Lace_4b_IR:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button6IR.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    Button7Lower.SetValue(Canvas.TopProperty, 104.0 + 34);
                    Button7Raise.SetValue(Canvas.TopProperty, 104.0 + 34);
                    SelectedComponent = Button1;
                    break;
            }
        }

        /// <summary>
        /// CLR wrapper over ButtonKitColorProperty for the kit color brush.
        /// </summary>
        public Brush ButtonKitColor
        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// The white SolidColorBrush default is created once when the property is registered and is
        /// shared by every instance that leaves ButtonKitColor unset; no change callback is
        /// attached.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticHWIKeypadProgrammableDevice), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        #endregion

        #region Private Methods
        /// <summary>
        /// Only switches the bars on. Because the callback collapses them just before this call,
        /// the bars end up visible exactly when GetFamilyType reports OKeypad.
        /// </summary>
        private void ShowColorBars()
        {
            if (GetFamilyType() == FamilyType.OKeypad)
            {
                this.ColorBars.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Reads the family from whichever view model type DataContext holds, checked in a fixed
        /// order; a null or unrecognized DataContext yields Unknown. The two branches that read
        /// FamilyCategoryInfoList[0] use only the first entry, so they need ModelInfo set and the
        /// list to be non-empty.
        /// </summary>
        private FamilyType GetFamilyType()
        {
            FamilyType ft = FamilyType.Unknown;
            object viewModel = this.DataContext;
            if (viewModel is ModelViews.ControlStationDeviceModelView)
            {
                var deviceModelView = viewModel as ModelViews.ControlStationDeviceModelView;
                ft = deviceModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyType;
            }
            else if (viewModel is ModelViews.FamilyCategoryInfoModelView)
            {
                ModelViews.FamilyCategoryInfoModelView familyCategoryInfoModelView = viewModel as ModelViews.FamilyCategoryInfoModelView;
                ft = familyCategoryInfoModelView.FamilyCategoryInfo.FamilyType;
            }
            else if (viewModel is ModelViews.FamilyCategoryPlaceholderModelView)
            {
                ModelViews.FamilyCategoryPlaceholderModelView familyCategoryInfoModelView = viewModel as ModelViews.FamilyCategoryPlaceholderModelView;
                ft = familyCategoryInfoModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyType;
            }

            return ft;
        }

        /// <summary>
        /// When the family is OKeypad, gives Button1 to Button7 the IR button style; the raise,
        /// lower and IR buttons keep their current styles.
        /// </summary>
        private void HideEngravingPositions()
        {
            if (GetFamilyType() == FamilyType.OKeypad)
            {
                Button1.Style = FindResource("ProgrammableHWIKeypadIRButtonStyle") as Style;
                Button2.Style = FindResource("ProgrammableHWIKeypadIRButtonStyle") as Style;
                Button3.Style = FindResource("ProgrammableHWIKeypadIRButtonStyle") as Style;
                Button4.Style = FindResource("ProgrammableHWIKeypadIRButtonStyle") as Style;
                Button5.Style = FindResource("ProgrammableHWIKeypadIRButtonStyle") as Style;
                Button6.Style = FindResource("ProgrammableHWIKeypadIRButtonStyle") as Style;
                Button7.Style = FindResource("ProgrammableHWIKeypadIRButtonStyle") as Style;
            }
        }
        #endregion
    }
}
