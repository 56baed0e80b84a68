/*
 * Draws an interface device whose artwork follows the AppearanceType dependency property. The
 * constructor passes its resource dictionary path to the base class and builds the XAML tree.
 * After that, each change of AppearanceType runs the static callback, which picks a brush key and
 * paints Device with it.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.UIFramework;

    /// <summary>
    ///   Realistic RFIO object
    /// </summary>
    public partial class RealisticRFIO : RealisticControlBase
    {
        /// <summary>The _resource dictionary name.</summary>
        private const string ResourceDictionaryName = "RFIO/RFIOResources.xaml";

        #region Construction
        /// <summary>
        ///   Initializes a new instance of the <see cref="RealisticRFIO"/> class.
        /// </summary>
        public RealisticRFIO()
            : base(ResourceDictionaryName)
        {
            // Creates the named elements, among them Device, which the change callback repaints.
            this.InitializeComponent();
        }
        #endregion

        #region Attached Properties we're interested in

        /// <summary>Defines the AppearanceTypeProperty attached property.</summary>
        public static readonly DependencyProperty AppearanceTypeProperty =
            DependencyProperty.Register(
                "AppearanceType",
                typeof(ModelAppearanceType.Interfaces),
                typeof(RealisticRFIO),
                new UIPropertyMetadata(ModelAppearanceTypeChanged));
        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets AppearanceType.
        /// </summary>
        public ModelAppearanceType.Interfaces AppearanceType
        {
            get => (ModelAppearanceType.Interfaces)this.GetValue(AppearanceTypeProperty);
            set => this.SetValue(AppearanceTypeProperty, value);
        }
        #endregion

        /// <summary>The model appearance type changed.</summary>
        /// <param name="d">The Dependency Object.</param>
        /// <param name="e">The Event Arguments.</param>
        private static void ModelAppearanceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any other sender is ignored and nothing is changed.
            if (d is not RealisticRFIO realisticRFIO)
            {
                return;
            }

            // Only RFEIO selects RFEIOBrush; every other enum value, including ones not named
            // here, falls back to RFIOBrush.
            var brushKey = (ModelAppearanceType.Interfaces)e.NewValue == ModelAppearanceType.Interfaces.RFE_IO ? "RFEIOBrush" : "RFIOBrush";
            // FindResource throws when no resource in reach has the key, and the cast throws if
            // the resource found is not a DrawingBrush.
            realisticRFIO.Device.Fill = (System.Windows.Media.DrawingBrush)realisticRFIO.FindResource(brushKey);
        }
    }
}
