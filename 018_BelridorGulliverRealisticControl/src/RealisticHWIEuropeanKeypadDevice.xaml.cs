/*
 * Draws a European wall keypad whose faceplate and button layout follow the ButtonKit property.
 * Each time ButtonKit changes, a static callback first puts every button colour area, engraving
 * margin and the colour bars back to a common layout. It then picks a faceplate drawing brush by
 * resource key and applies the changes for that kit. Colour bars appear only when the DataContext
 * resolves to the HomeWorksQSEuropeanKeypad family, so the DataContext must already be set when
 * ButtonKit changes.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls
{
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticHWIEuropeanKeypadDevice : RealisticControlBase
    {
        /// <summary>
        /// WPF calls ButtonKitChanged only when the value really changes, so a control left at the
        /// default kit never runs the layout code and keeps the layout from its XAML.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register(
            "ButtonKit", typeof (EuroSeeTouchWallButtonKits), typeof (RealisticHWIEuropeanKeypadDevice),
            new FrameworkPropertyMetadata(default(EuroSeeTouchWallButtonKits), FrameworkPropertyMetadataOptions.AffectsRender,
                                          ButtonKitChanged));

        /// <summary>
        /// Has no change callback, so setting it never reruns the layout logic in ButtonKitChanged.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register(
            "ButtonKitColor", typeof (Brush), typeof (RealisticHWIEuropeanKeypadDevice),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White))
            );

        private const string ResourceDictionaryName = "HWIEuropeanKeypads/HWIEuropeanKeypadResources.xaml";

        public RealisticHWIEuropeanKeypadDevice() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

        public EuroSeeTouchWallButtonKits ButtonKit
        {
            get { return (EuroSeeTouchWallButtonKits) GetValue(ButtonKitProperty); }
            set { SetValue(ButtonKitProperty, value); }
        }

        public Brush ButtonKitColor
        {
            get { return (Brush) GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// The reset comes before the switch, so changing kits leaves nothing behind from the last
        /// one: going from Base4 to Base4WithRaiseLower puts buttons 3 and 4 back at tops 61 and 78
        /// and shows the hidden colour areas again.
        /// </summary>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var csd = (RealisticHWIEuropeanKeypadDevice) d;

            csd.ShowHideButtons(Visibility.Collapsed);

            csd.ColorBars.Visibility = Visibility.Collapsed;
            // Default rows for buttons 2, 3 and 4 sit at tops 43, 61 and 78. Each engraving sits 2
            // units to the right of its colour area (87 against 85).
            csd.Button3ColorRectangle.Margin = new Thickness(85, 61, 0, 0);
            csd.Button4ColorRectangle.Margin = new Thickness(85, 78, 0, 0);

            csd.Button2Engraving.Margin = new Thickness(87, 43, 0, 0);
            csd.Button3Engraving.Margin = new Thickness(87, 61, 0, 0);
            csd.Button4Engraving.Margin = new Thickness(87, 78, 0, 0);

            csd.Button1ColorRectangle.Visibility = Visibility.Visible;
            csd.Button2ColorRectangle.Visibility = Visibility.Visible;
            csd.OffButtonColorRectangle.Visibility = Visibility.Visible;
            csd.LowerButtonColorRectangle.Visibility = Visibility.Visible;
            csd.RaiseButtonColorRectangle.Visibility = Visibility.Visible;

            // The bars were collapsed above and are shown again only for the matching family, so a
            // non-matching DataContext always leaves them hidden.
            ShowColorBars(csd);

            // A kit with no case here keeps the reset layout and the Device.Fill from before. The
            // "as" cast gives a null fill if the resource is not a DrawingBrush.
            switch ((EuroSeeTouchWallButtonKits) e.NewValue)
            {
                case EuroSeeTouchWallButtonKits.Base4:
                    csd.Device.Fill = csd.FindResource("HWIEuropeanKeypad2BDrawingBrush") as DrawingBrush;

                    // Base4 moves buttons 3 and 4 down by 22 units (61 to 83, 78 to 100). It hides
                    // the colour areas for buttons 1 and 2, off, lower and raise, so only 3 and 4
                    // keep colour.
                    csd.Button3ColorRectangle.Margin = new Thickness(85, 83, 0, 0);
                    csd.Button4ColorRectangle.Margin = new Thickness(85, 100, 0, 0);
                    csd.Button3Engraving.Margin = new Thickness(87, 83, 0, 0);
                    csd.Button4Engraving.Margin = new Thickness(87, 100, 0, 0);

                    csd.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                    csd.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    csd.OffButtonColorRectangle.Visibility = Visibility.Collapsed;
                    csd.LowerButtonColorRectangle.Visibility = Visibility.Collapsed;
                    csd.RaiseButtonColorRectangle.Visibility = Visibility.Collapsed ;
                    break;
                case EuroSeeTouchWallButtonKits.Base4WithRaiseLower:
                    csd.Device.Fill = csd.FindResource("HWIEuropeanKeypad4BRLDrawingBrush") as DrawingBrush;
                    break;
                case EuroSeeTouchWallButtonKits.Base4WithRaiseLowerAndIRSupport:
                    csd.Device.Fill = csd.FindResource("HWIEuropeanKeypad4BRLIRDrawingBrush") as DrawingBrush;
                    break;
                case EuroSeeTouchWallButtonKits.Base8WithRaiseLower:
                    csd.Device.Fill = csd.FindResource("HWIEuropeanKeypad8BRLDrawingBrush") as DrawingBrush;
                    // Only the eight-button kits show colour areas 5 to 8. The reset at the top
                    // hides them for every other kit.
                    csd.ShowHideButtons(Visibility.Visible);
                    break;
                case EuroSeeTouchWallButtonKits.Base8WithRaiseLowerAndIRSupport:
                    csd.Device.Fill = csd.FindResource("HWIEuropeanKeypad8BRLIRDrawingBrush") as DrawingBrush;
                    csd.ShowHideButtons(Visibility.Visible);
                    break;
            }
        }

        private static void ShowColorBars(RealisticHWIEuropeanKeypadDevice csd)
        {
            if (csd.GetFamilyType() == FamilyType.HomeWorksQSEuropeanKeypad)
                csd.ColorBars.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Starts from enum value 0, which it returns for a null or unrecognised DataContext. For
        /// the two model views that hold a ModelInfo, it uses only the first FamilyCategoryInfoList
        /// entry.
        /// </summary>
        private FamilyType GetFamilyType()
        {
            FamilyType familyType = 0;

            if (DataContext is ControlStationDeviceModelView)
            {
                familyType =
                    ((ControlStationDeviceModelView) DataContext).ModelInfo.FamilyCategoryInfoList[0].FamilyType;
            }
            else if (DataContext is FamilyCategoryInfoModelView)
            {
                familyType = ((FamilyCategoryInfoModelView) DataContext).FamilyCategoryInfo.FamilyType;
            }
            else if (DataContext is FamilyCategoryPlaceholderModelView)
            {
                familyType = ((FamilyCategoryPlaceholderModelView) DataContext).ModelInfo.FamilyCategoryInfoList[0].
                                                                                FamilyType;
            }

            return familyType;
        }

        /// <summary>
        /// Changes only colour areas 5 to 8. The Button5–8 engravings are never shown or hidden
        /// here.
        /// </summary>
        private void ShowHideButtons(Visibility visibility)
        {
            Button5ColorRectangle.Visibility = visibility;
            Button6ColorRectangle.Visibility = visibility;
            Button7ColorRectangle.Visibility = visibility;
            Button8ColorRectangle.Visibility = visibility;
        }
    }
}
