/*
 * Shows the drawing for a ballast interface module according to its model appearance. Setting
 * BallastInterfaceType runs BallastInterfaceTypeChanged, which first sets the device rectangle
 * back to the standard width. It then fills the rectangle with the drawing brush for that model,
 * found with FindResource, and widens it for the two five-channel models.
 */
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticBallastInterfaceControl.xaml
    /// </summary>

    public partial class RealisticBallastInterfaceControl : RealisticControlBase
    {
        /// <summary>
        /// The callback runs only when the value changes, so a control left at Unknown never runs
        /// it and keeps the rectangle as declared in XAML.
        /// </summary>
        public static readonly DependencyProperty BallastInterfaceTypeProperty =
            DependencyProperty.Register("BallastInterfaceType", typeof(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface), typeof(RealisticBallastInterfaceControl),
                                        new UIPropertyMetadata(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.Unknown, BallastInterfaceTypeChanged));

        /// <summary>
        /// Name passed to the base constructor; the brush keys used in BallastInterfaceTypeChanged
        /// are looked up with FindResource on this control.
        /// </summary>
        private const string ResourceDictionaryName = "BallastInterface/BallastInterfaceResources.xaml";

        private Brush declaredFill;

        public RealisticBallastInterfaceControl()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
            declaredFill = Device.Fill;
        }

        public Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface BallastInterfaceType
        {
            get
            {
                return (Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface)GetValue(BallastInterfaceTypeProperty);
            }
            set
            {
                SetValue(BallastInterfaceTypeProperty, value);
            }
        }

        private static void BallastInterfaceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticBallastInterfaceControl ballastInterface = (RealisticBallastInterfaceControl)d;
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface ballastInterfaceType = (Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface)e.NewValue;

            // Set on every change, so switching from a five-channel model to a standard one does
            // not keep the 1050 width.
            ballastInterface.Device.Width = 522.443;

            switch (ballastInterfaceType)
            {
                // Unknown, Custom and any unlisted value restore the Fill declared in XAML.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.Unknown:
                    ballastInterface.Device.Fill = ballastInterface.declaredFill;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.Custom:
                    ballastInterface.Device.Fill = ballastInterface.declaredFill;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.Fluorescent:
                    // FindResource throws if the key cannot be found in the control's resource
                    // scope; if the resource found is not a DrawingBrush, the as cast makes Fill
                    // null.
                    ballastInterface.Device.Fill = ballastInterface.FindResource("BMF-DrawingBrush") as DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.HiLumen:
                    ballastInterface.Device.Fill = ballastInterface.FindResource("BMJ-DrawingBrush") as DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.HighPressureSodium:
                    ballastInterface.Device.Fill = ballastInterface.FindResource("XPJ-DrawingBrush") as DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.Sylvania:
                    ballastInterface.Device.Fill = ballastInterface.FindResource("HiLume_0Point1Percent-DrawingBrush") as DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.GeneralElectricEcoFlex:
                    ballastInterface.Device.Fill = ballastInterface.FindResource("LED_1Percent") as DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.QSeriesFiveChannel:
                    // This is a wider device
                    ballastInterface.Device.Width = 1050;
                    ballastInterface.Device.Fill = ballastInterface.FindResource("BMJ_WBX-DrawingBrush") as DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.MetronomePLede:
                    ballastInterface.Device.Fill = ballastInterface.FindResource("LMF-DrawingBrush") as DrawingBrush;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastInterface.MPFFiveChannel:
                    // This is a wider device
                    ballastInterface.Device.Width = 1050;
                    ballastInterface.Device.Fill = ballastInterface.FindResource("BMJ_TVI-DrawingBrush") as DrawingBrush;
                    break;
                default:
                    ballastInterface.Device.Fill = ballastInterface.declaredFill;
                    break;
            }
        }
    }
}
