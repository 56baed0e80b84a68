/*
 * Shows a power-module panel or kit whose drawing is picked by the RPMType dependency property.
 * The constructor passes its resource dictionary path to the base class and builds the XAML, where
 * Device sits inside DeviceGrid beside a selection highlight. Each change of RPMType runs the
 * static callback, which maps the kit value to a drawing brush key and assigns it to Device.Fill.
 * The KIT value also resizes both DeviceGrid and Device.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.UIFramework;

    /// <summary>
    /// Realistic RPM object
    /// </summary>
    public partial class RealisticRPMDevice : RealisticControlBase
    {
        /// <summary>The _resource dictionary name.</summary>
        private const string ResourceDictionaryName = "RPMDevices/RPMDevicesResources.xaml";

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="RealisticRPMDevice" /> class.
        /// </summary>
        public RealisticRPMDevice()
            : base(ResourceDictionaryName)
        {
            // Creates Device and DeviceGrid, which the change callback writes to.
            this.InitializeComponent();
        }
        #endregion

        #region Attached Properties we're interested in
        /// <summary>Defines the RPMTypeProperty attached property.</summary>
        public static readonly DependencyProperty RPMTypeProperty =
            DependencyProperty.Register(
                "RPMType",
                typeof(ModelAppearanceType.RPMKits),
                typeof(RealisticRPMDevice),
                new UIPropertyMetadata(ModelAppearanceType.RPMKits._4A, RPMTypeChanged));
        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets RPMType.
        /// </summary>
        public ModelAppearanceType.RPMKits RPMType
        {
            get => (ModelAppearanceType.RPMKits)this.GetValue(RPMTypeProperty);
            set => this.SetValue(RPMTypeProperty, value);
        }
        #endregion

        /// <summary>The r p m type changed.</summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The event arguments.</param>
        private static void RPMTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var realisticRPMDevice = (RealisticRPMDevice)d;

            // Values without a case leave Fill as it was. WPF calls this handler only when the
            // value changes, so an instance left at its _4A default has not run this switch.
            switch ((ModelAppearanceType.RPMKits)e.NewValue)
            {
                // Clearing the brush leaves the rectangle in layout but draws nothing.
                case ModelAppearanceType.RPMKits.Unknown:
                    // Make Invisible, no device drawing.
                    realisticRPMDevice.Device.Fill = null;
                    break;
                case ModelAppearanceType.RPMKits._4A:
                    // Because of as, a resource of another type gives a null Fill, while a missing
                    // key still makes FindResource throw.
                    realisticRPMDevice.Device.Fill = realisticRPMDevice.FindResource("HW-RMP-4A-120-DrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.RPMKits._4F:
                    realisticRPMDevice.Device.Fill = realisticRPMDevice.FindResource("HW-RPM-4FSQ-120-DrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.RPMKits._4M:
                    realisticRPMDevice.Device.Fill = realisticRPMDevice.FindResource("HW-RPM-4M-120-DrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.RPMKits._4R:
                    realisticRPMDevice.Device.Fill = realisticRPMDevice.FindResource("HW-RPM-4R-DrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.RPMKits._4U:
                    realisticRPMDevice.Device.Fill = realisticRPMDevice.FindResource("HW-RPM-4U-120-DrawingBrush") as DrawingBrush;
                    break;
                case ModelAppearanceType.RPMKits.KIT:
                    // KIT is the only case that sets sizes, to 600 by 480 on both DeviceGrid and
                    // Device. A later switch to another kit keeps these sizes, because no case
                    // resets them.
                    realisticRPMDevice.DeviceGrid.Width = 600;
                    realisticRPMDevice.DeviceGrid.Height = 480;
                    realisticRPMDevice.Device.Width = 600;
                    realisticRPMDevice.Device.Height = 480;
                    realisticRPMDevice.Device.Fill = realisticRPMDevice.FindResource("HW-TVMKIT-120-DrawingBrush") as DrawingBrush;
                    break;
            }
        }
    } // End of RealisticRPMDevice
}
