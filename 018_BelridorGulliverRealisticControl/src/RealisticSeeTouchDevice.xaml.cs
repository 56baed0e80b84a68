/*
 * Draws a wall-keypad picture whose faceplate artwork and coloured button areas follow the
 * ButtonKit property. Each time ButtonKit changes, a static callback first resets four overlay
 * rectangles to a default layout. A switch then picks a DrawingBrush by resource key for the
 * Device rectangle, and moves, resizes, shows or hides the rectangles to cover that kit's button
 * areas. Some kits also show the air-gap switch canvas. The rectangles take their fill from
 * ButtonKitColor through XAML bindings, so a colour change needs no code here. The callback works
 * on the named XAML elements, so it relies on InitializeComponent having run in the constructor.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticSeeTouchDevice.xaml
    /// </summary>
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticSeeTouchDevice : RealisticControlBase
    {
        /// <summary>
        /// Path handed to the base constructor. Every key that ButtonKitChanged passes to
        /// FindResource must resolve through this control's resource lookup, or FindResource throws
        /// ResourceReferenceKeyNotFoundException. A resource of another type under that key gives a
        /// null Fill because of the as cast.
        /// </summary>
        private const string ResourceDictionaryName = "SeeTouchKeypad/SeeTouchKeypadResources.xaml";

        // Dependency Properties
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register("ButtonKit", typeof(ModelAppearanceType.seeTouchWallButtonKits), typeof(RealisticSeeTouchDevice),
            new FrameworkPropertyMetadata(ModelAppearanceType.seeTouchWallButtonKits.OLDOnlyRpsOpenCloseRDrawingBrush, FrameworkPropertyMetadataOptions.AffectsRender, ButtonKitChanged));
        /// <summary>
        /// Kit selector, registered with OLDOnlyRpsOpenCloseRDrawingBrush as its default and with
        /// AffectsRender. WPF runs ButtonKitChanged only when the effective value changes. A
        /// control left at the default therefore never runs the callback and keeps the rectangle
        /// sizes from XAML, and explicitly assigning that same default value does nothing either.
        /// The first assignment of any other kit, and every later change, triggers the full layout
        /// pass.
        /// </summary>
        public ModelAppearanceType.seeTouchWallButtonKits ButtonKit
        {
            get { return (ModelAppearanceType.seeTouchWallButtonKits)GetValue(ButtonKitProperty); }
            set { SetValue(ButtonKitProperty, value); }
        }
        /// <summary>
        /// Runs in two stages: unconditional defaults, then per-kit overrides in the switch. Each
        /// case states only what differs from the defaults, so the order matters; moving the
        /// defaults below the switch would wipe out every kit's layout. Kits that share artwork and
        /// geometry are grouped as stacked case labels. Setting Height and Margin in any order
        /// within a case is fine, because layout is computed later.
        /// </summary>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on this type, so d is the instance whose ButtonKit
            // changed, or an instance of a subclass.
            RealisticSeeTouchDevice _updatedRealDevice = (RealisticSeeTouchDevice)d;
            // Defaults: the top rectangle starts 5.111 from the top and is 151 high, so its lower
            // edge sits at 156.111. In XAML the top and upper-middle rectangles are top-aligned,
            // so their margins count from the top edge. The lower-middle and bottom rectangles are
            // bottom-aligned and count from the bottom. A left margin of 11.522 keeps the coloured
            // areas in one column.
            _updatedRealDevice.ButtonKitColorTopRectangle.Height = 151;
            _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 5.111, 0, 0);
            _updatedRealDevice.ButtonKitColorTopRectangle.Visibility = Visibility.Visible;

            // The bottom rectangle is 24.7 high and sits 4.147 above the bottom edge. Cases that
            // change only its Height keep this margin, so a taller bottom area grows upward. For
            // example, 50.2 high reaches from 4.147 to 54.347 above the bottom.
            _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 24.7;
            _updatedRealDevice.ButtonKitColorBottomRectangle.Margin = new Thickness(11.522, 0, 0, 4.147);
            _updatedRealDevice.ButtonKitColorBottomRectangle.Visibility = Visibility.Visible;

            // The middle rectangles are collapsed by default, so they show only in the cases below
            // that set them Visible again.
            _updatedRealDevice.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Collapsed;
            _updatedRealDevice.ButtonKitColorLowerMiddleRectangle.Visibility = Visibility.Collapsed;
            // The air-gap switch canvas is collapsed too, and only the cases that need it show it.
            _updatedRealDevice.AirGapSwitchCanvas.Visibility = Visibility.Collapsed;

            // A kit with no case here keeps the defaults above, and Device.Fill keeps the brush it
            // already had. Across the cases the top height steps by about 25.1 per stacked area:
            // 25.5, 50.5, 75, 100.4, 125.5, 150.6.
            switch ((ModelAppearanceType.seeTouchWallButtonKits)e.NewValue)
            {
                // Hides both default rectangles. Unlike the other kits, it leaves Device.Fill
                // untouched, so the picture stays as it was before this change.
                case ModelAppearanceType.seeTouchWallButtonKits.OLDOnlyRpsOpenCloseRDrawingBrush:
                    _updatedRealDevice.ButtonKitColorTopRectangle.Visibility = Visibility.Hidden;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    break;
                // A single short area. Margin 80.25 plus height 25.5 puts the lower edge at
                // 105.75, the same edge as the 2B layouts below (55.25 + 50.5 = 105.75). Short and
                // double-height areas therefore end on a common line.
                case ModelAppearanceType.seeTouchWallButtonKits.NEW_1B_ILDDrawingBrush:
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerialILD_1B:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch1BDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 25.5;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 80.25, 0, 0);
                    break;
                // A double-height top area ending at 105.75, with the bottom strip hidden.
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_2B:
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerial_2B_ILD:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch2BDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 50.5;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 55.25, 0, 0);                    
                    break;
                // The same top area as the case above, but the bottom rectangle stays visible at
                // its 24.7 default. This colours a strip near the bottom edge as well.
                case ModelAppearanceType.seeTouchWallButtonKits.NEW_2BRDrawingBrush:
                case ModelAppearanceType.seeTouchWallButtonKits.Old_2BR_IL:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch2BRLDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 50.5;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 55.25, 0, 0);                    
                    break;
                // The top area is as in the 2B cases. The bottom area is doubled to 50.2 and keeps
                // the default 4.147 bottom margin.
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_2BRlIR:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch2BRLIRDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 50.5;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 55.25, 0, 0);    
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 50.2;                    
                    break;
                // The top area spans 32.25 to 104.25 (32.25 + 72), with the bottom hidden.
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_3BA:
                case ModelAppearanceType.seeTouchWallButtonKits.Old_3B_IL:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch3BDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 32.25, 0, 0);
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 72;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    break;
                // Starts at 30.111 and is 75 high, ending at 105.111. The bottom rectangle keeps
                // its defaults.
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_3BRL:
                case ModelAppearanceType.seeTouchWallButtonKits.Old_3BR_IL:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch3BRLDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 75;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 30.111, 0, 0);
                    break;
                // Same top area as the case above. The bottom area is doubled to 50.2.
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_3BRlIR:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch3BRLIRDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 75;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 30.111, 0, 0);
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 50.2;
                    break;
                // 4 × 25.1 = 100.4, so the top area runs from 30.111 to 130.511. The bottom
                // rectangle is collapsed.
                case ModelAppearanceType.seeTouchWallButtonKits.SeeTouch4B_NoSpaces_ApsTest:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch4B-NoSpaces-DrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 100.4;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 30.111, 0, 0);                    
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Visibility = Visibility.Collapsed;                     
                    break;
                // The margin stays at the default 5.111, so the 100.4-high area ends at 105.511.
                // The bottom area is doubled to 50.2.
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_4S:
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerialILD_4S:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch4SDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 100.4;                    
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 50.2;                    
                    break;
                // The same heights as the case above, but the top area starts at 30.111 and so
                // ends at 130.511.
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_4FS:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch4FSDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 100.4;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 30.111, 0, 0);                    
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 50.2;                         
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_4SIR:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch4SIRDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 100.4;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 30.111, 0, 0);
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 50.2;
                    break;
                // Two separated areas, each 25.1 high. The top one covers 55.142 to 80.242 from
                // the top. The bottom one sits 54.655 above the bottom edge. The face between them
                // stays uncoloured.
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_2B_WithSpaces:
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerialILDIR_2B_WithSpaces:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch2B-WithSpaces-DrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height =  25.1;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 55.142, 0, 0);
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 25.1;     
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Margin = new Thickness(11.522, 0, 0, 54.655);
                    break;
                // Three separated areas, each 25.1 high. The top starts at 30.142 and the upper
                // middle at 80.501, a 50.359 step that leaves a 25.259 uncoloured gap. The bottom
                // sits 29.155 above the bottom edge. Only the upper-middle rectangle is shown
                // again; the lower-middle one stays collapsed from the defaults.
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_3B_WithSpaces:
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerialILDIR_3B_WithSpaces:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch3B-WithSpaces-DrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 25.1;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 30.142, 0, 0);
                    _updatedRealDevice.ButtonKitColorUpperMiddleRectangle.Height = 25.1;
                    _updatedRealDevice.ButtonKitColorUpperMiddleRectangle.Margin = new Thickness(11.522, 80.501, 0, 0);
                    _updatedRealDevice.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Visible;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 25.1;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Margin = new Thickness(11.522, 0, 0, 29.155);
                    break;
                // Four separated areas, each about 25.1 high. The top runs from 5.111 to 30.142
                // and the upper middle starts at 54.711. The lower middle sits 55.089 above the
                // bottom, and the bottom area keeps the default 4.147 bottom margin.
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerial_4B_IL_WithSpaces:
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_4B_A_WithSpaces:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch4B-WithSpaces-DrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 25.031;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 5.111, 0, 0);
                    _updatedRealDevice.ButtonKitColorUpperMiddleRectangle.Height = 25.1;
                    _updatedRealDevice.ButtonKitColorUpperMiddleRectangle.Margin = new Thickness(11.522, 54.711, 0, 0);
                    _updatedRealDevice.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Visible;
                    _updatedRealDevice.ButtonKitColorLowerMiddleRectangle.Height = 25.1; 
                    _updatedRealDevice.ButtonKitColorLowerMiddleRectangle.Margin = new Thickness(11.522, 0, 0, 55.089);
                    _updatedRealDevice.ButtonKitColorLowerMiddleRectangle.Visibility = Visibility.Visible;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 25.1;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Visibility = Visibility.Visible;
                    break;
                // The same four-area geometry as the case above, drawn with different artwork.
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_3BRL_WithSpaces:
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerialILDIR_3BRL_WithSpaces:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch3BRL-WithSpaces-DrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 25.031;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.525, 5.111, 0, 0);
                    _updatedRealDevice.ButtonKitColorUpperMiddleRectangle.Height = 25.1;
                    _updatedRealDevice.ButtonKitColorUpperMiddleRectangle.Margin = new Thickness(11.522, 54.711, 0, 0);
                    _updatedRealDevice.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Visible;
                    _updatedRealDevice.ButtonKitColorLowerMiddleRectangle.Height = 25.1;
                    _updatedRealDevice.ButtonKitColorLowerMiddleRectangle.Margin = new Thickness(11.522, 0, 0, 55.089);
                    _updatedRealDevice.ButtonKitColorLowerMiddleRectangle.Visibility = Visibility.Visible;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 25.1;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Visibility = Visibility.Visible;
                    break;
                // The same brush and rectangles as the case above. In addition, the air-gap switch
                // canvas, which starts collapsed in XAML, is made visible.
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerialILDIR_3BRL_WithSpaces_A:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch3BRL-WithSpaces-DrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 25.031;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.525, 5.111, 0, 0);
                    _updatedRealDevice.ButtonKitColorUpperMiddleRectangle.Height = 25.1;
                    _updatedRealDevice.ButtonKitColorUpperMiddleRectangle.Margin = new Thickness(11.522, 54.711, 0, 0);
                    _updatedRealDevice.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Visible;
                    _updatedRealDevice.ButtonKitColorLowerMiddleRectangle.Height = 25.1;
                    _updatedRealDevice.ButtonKitColorLowerMiddleRectangle.Margin = new Thickness(11.522, 0, 0, 55.089);
                    _updatedRealDevice.ButtonKitColorLowerMiddleRectangle.Visibility = Visibility.Visible;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 25.1;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Visibility = Visibility.Visible;
                    _updatedRealDevice.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;
                // One tall top area, 125.611 high from 30.142 and ending at 155.753. There is no
                // bottom area.
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_5B_WithSpaces:
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerialILDIR_5B_WithSpaces:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch5B-WithSpaces-DrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 125.611;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 30.142, 0, 0);
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Visibility = Visibility.Collapsed;
                    break;
                   
                // The top area is 125.5 high from 30.111. A 25.1-high bottom area stays 4.147
                // above the bottom edge.
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_5FS:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch5FSDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 125.5;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Margin = new Thickness(11.522, 30.111, 0, 0);
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 25.1;                    
                    break;
                // 6 × 25.1 = 150.6. With no margin set, this area starts at the default 5.111 and
                // ends at 155.711, just inside the default edge of 156.111.
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_6B:
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_6B:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch6BDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 150.6;                    
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Visibility = Visibility.Collapsed;                    
                    break;
                // The top area is 125.5 high at the default 5.111 margin, ending at 130.611. The
                // bottom is hidden.
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_5B:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch5BDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 125.5;
                    break;
                // Same top area as the case above, but the bottom strip stays at its 24.7 default.
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_5BRL:
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_5BRL:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch5BRLDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 125.5;
                    break;
                // The same brush and rectangles as the 5BRL case above, plus the visible air-gap
                // switch canvas.
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_5BRLA:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch5BRLDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 125.5;
                    _updatedRealDevice.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;                
                // The bottom area is slightly taller than the default, 25.2 instead of 24.7.
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_5BRlIR:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch5BRLIRDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 125.5;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 25.2;
                    break;
                // Only the artwork changes. Both rectangles keep the default 151-high top and
                // 24.7-high bottom areas.
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_6BRl:
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_6BRL:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch6BRLDrawingBrush") as DrawingBrush;
                    break;
                // The same as the case above, plus the visible air-gap switch canvas.
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_6BRLA:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch6BRLDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;                
                // The default rectangles with the 7B artwork.
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_7B:
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerialILD_7B:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch7BDrawingBrush") as DrawingBrush;
                    break;
                // Same artwork as the 7B case. It also sets the base-class KeypadButtonEngravings
                // to null, which no other case touches.
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_7BIR:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch7BDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.KeypadButtonEngravings = null;
                    break;
                // Two 75-high areas. The top one runs from 5.111 to 80.111 from the top. The
                // bottom one runs from 4.147 to 79.147 above the bottom edge.
                case ModelAppearanceType.seeTouchWallButtonKits.OLD_3BR_3BR:
                case ModelAppearanceType.seeTouchWallButtonKits.NEW_3B3B_IR:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch3B3BDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 75;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 75;
                    break;
                // The same two 75-high areas as the case above; only the artwork key differs.
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerialILD_2BR_2BRSpace:
                case ModelAppearanceType.seeTouchWallButtonKits.NEWSerial_2BRL2BRL_IR:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch2BRL2BRLDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 75;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 75;
                    break;
                // Again two 75-high areas at the default margins, with the 3B2BRL artwork.
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerialILD_3B_2BR_3Space:
                case ModelAppearanceType.seeTouchWallButtonKits.NEWSerial_3B_2BR_IR:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch3B2BRLDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 75;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 75;
                    break;                
                // The top area is 75.3 high from the default 5.111. The bottom area is doubled to
                // 50.2.
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_3S:
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerialILD_3S:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch3SDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 75.3;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 50.2;
                    break;
                // Clears the picture and hides the two default rectangles. The middle ones are
                // already collapsed, so no coloured area remains.
                case ModelAppearanceType.seeTouchWallButtonKits.Empty:
                    _updatedRealDevice.Device.Fill = null;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Visibility = Visibility.Hidden;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    break;
                // The 4S artwork and rectangles, top margin left at 5.111, plus the visible
                // air-gap switch canvas.
                case ModelAppearanceType.seeTouchWallButtonKits.SerialDrawingBrush_4SA:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch4SDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 100.4;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 50.2;
                    _updatedRealDevice.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;
                // The 3B2BRL geometry with two 75-high areas, plus the visible air-gap switch
                // canvas.
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerialILD_3BR_2BRA_3Space:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch3B2BRLDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 75;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 75;
                    _updatedRealDevice.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;                    
                // The 2BRL2BRL geometry with two 75-high areas, plus the visible air-gap switch
                // canvas.
                case ModelAppearanceType.seeTouchWallButtonKits.OldSerialILD_2BR_2BRA_3Space:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch2BRL2BRLDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 75;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 75;
                    _updatedRealDevice.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;
                // The 3S geometry (75.3 top, 50.2 bottom), plus the visible air-gap switch canvas.
                case ModelAppearanceType.seeTouchWallButtonKits.NEWOnly_3SA:
                    _updatedRealDevice.Device.Fill = _updatedRealDevice.FindResource("SeeTouch3SDrawingBrush") as DrawingBrush;
                    _updatedRealDevice.ButtonKitColorTopRectangle.Height = 75.3;
                    _updatedRealDevice.ButtonKitColorBottomRectangle.Height = 50.2;
                    _updatedRealDevice.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;
            }            
        }

        /// <summary>
        /// The brush bound in XAML to the Fill of all four colour rectangles, so assigning a new
        /// brush repaints them without code here. The default white SolidColorBrush is created once
        /// in the metadata and serves as the default for every instance.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticSeeTouchDevice),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));
        /// <summary>
        /// Bindings and styles set the dependency property directly, so logic added to this wrapper
        /// would not run for them.
        /// </summary>
        public Brush ButtonKitColor
        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// Passes the resource path to the base, then builds the XAML tree.
        /// </summary>
        public RealisticSeeTouchDevice()
            : base(ResourceDictionaryName)
        {
            // Assigns the named fields that ButtonKitChanged dereferences, such as Device,
            // AirGapSwitchCanvas and the four colour rectangles. ButtonKit therefore has to be set
            // only after construction.
            InitializeComponent();
        }
         
    }    
}
