/*
 * Shows a ballast driver drawing according to its model appearance. Setting ModelAppearance runs
 * BallastChanged, which fills the device rectangle with the brush for the one model that has a
 * drawing and clears it for every other value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticBallastControl.xaml
    /// </summary>
    public partial class RealisticBallastControl : RealisticControlBase
    {
        /// <summary>
        /// The callback does not run for the Unknown default, only when a different value is set,
        /// so an unset control keeps the rectangle as declared in XAML.
        /// </summary>
        public static readonly DependencyProperty ModelAppearanceProperty =
            DependencyProperty.Register("ModelAppearance", typeof(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastDriver), typeof(RealisticBallastControl),
                                        new UIPropertyMetadata(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastDriver.Unknown, BallastChanged));

        private const string ResourceDictionaryName = "Ballast/BallastResources.xaml";

        public RealisticBallastControl()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

        public Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastDriver ModelAppearance
        {
            get
            {
                return (Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastDriver)GetValue(ModelAppearanceProperty);
            }
            set
            {
                SetValue(ModelAppearanceProperty, value);
            }
        }

        private static void BallastChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticBallastControl ballast = (RealisticBallastControl)d;
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastDriver ballastType = (Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastDriver)e.NewValue;

            switch (ballastType)
            {
                // Only DAM0_10v has a drawing; any other value sets Fill to null, so switching
                // away from it blanks the rectangle rather than keeping the old drawing.
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.BallastDriver.DAM0_10v:
                    // FindResource throws when the key cannot be found; a resource of another type
                    // gives a null Fill through the as cast.
                    ballast.Device.Fill = ballast.FindResource("TSeriesDaliBallastDriver") as DrawingBrush;
                    break;
                default:
                    ballast.Device.Fill = null;
                    break;
            }
        }
    }
}
