/*
 * Draws one of several wall accessories, chosen by ModelAppearance, by filling the accessory
 * rectangle with a drawing brush from the control's resources. Changing the property makes WPF
 * call ModelAppearanceChanged, which maps each enum value to a brush key. Only that rectangle's
 * fill changes, while its size and the other rectangles stay as the markup sets them. The
 * constructor gives the base class its resource dictionary path before InitializeComponent creates
 * the rectangle.
 */
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticPalladiomAccessories.xaml
    /// </summary>
    public partial class RealisticPalladiomAccessories : RealisticControlBase
    {
        #region Fields

        private const string ResourceDictionaryName = "Palladiom Accessories/RealisticPalladiomAccessoriesResources.xaml";

        #endregion Fields

        #region Static Fields

        /// <summary>
        /// The default is the enum's zero value, and the callback fires only when the effective
        /// value changes, so a new control keeps its markup fill until it is set to some other
        /// member.
        /// </summary>
        public static readonly DependencyProperty ModelAppearanceProperty = DependencyProperty.Register("ModelAppearance", typeof(PalladiomAccessories), typeof(RealisticPalladiomAccessories), new UIPropertyMetadata(default(PalladiomAccessories), ModelAppearanceChanged));

        #endregion Static Fields

        #region Constructors

        public RealisticPalladiomAccessories()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        public PalladiomAccessories ModelAppearance
        {
            get
            {
                return (PalladiomAccessories)GetValue(ModelAppearanceProperty);
            }

            set
            {
                SetValue(ModelAppearanceProperty, value);
            }
        }

        #endregion Properties

        #region Methods

        private static void ModelAppearanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the callback belongs only to this type's metadata.
            RealisticPalladiomAccessories modelAppearanceControl = (RealisticPalladiomAccessories)d;
            switch ((PalladiomAccessories)e.NewValue)
            {
                // Each direct cast throws InvalidCastException when a key holds something other
                // than a DrawingBrush, and FindResource throws when a key is missing, so a bad key
                // fails at the moment the property is set.
                case PalladiomAccessories.Palladiom15A:
                    modelAppearanceControl.RealisticPalladiomAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)modelAppearanceControl.FindResource("Palladiom15A-DrawingBrush");
                    break;
                case PalladiomAccessories.Palladiom20A:
                    modelAppearanceControl.RealisticPalladiomAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)modelAppearanceControl.FindResource("Palladiom20A-DrawingBrush");
                    break;
                case PalladiomAccessories.Palladiom15A_USB:
                    modelAppearanceControl.RealisticPalladiomAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)modelAppearanceControl.FindResource("Palladiom15A_USB-DrawingBrush");
                    break;
                case PalladiomAccessories.Palladiom15A_USBAC:
                    modelAppearanceControl.RealisticPalladiomAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)modelAppearanceControl.FindResource("Palladiom15A_USBAC-DrawingBrush");
                    break;
                case PalladiomAccessories.Palladiom15A_USBCC:
                    modelAppearanceControl.RealisticPalladiomAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)modelAppearanceControl.FindResource("Palladiom15A_USBCC-DrawingBrush");
                    break;
                // Unlisted values keep the previous fill.
                default:
                    break;
            }
        }

        #endregion Methods
    }
}
