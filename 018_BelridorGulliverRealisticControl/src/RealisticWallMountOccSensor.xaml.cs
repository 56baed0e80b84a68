/*
 * Draws a wall-mount occupancy sensor whose picture and size follow OccSensorType. Setting that
 * property makes WPF call SensorTypeChanged, which sizes the inner grid and fills Device with a
 * drawing brush looked up by key; the Viewbox then scales that fixed-size grid to the space the
 * control gets. The constructor passes the resource dictionary path to the base class before
 * InitializeComponent builds the named elements.
 */
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticWallMountOccSensor.xaml
    /// </summary>
    public partial class RealisticWallMountOccSensor : RealisticControlBase
    {
        #region Fields

        private const string ResourceDictionaryName = "OccupancySensor/OccupancySensorResources.xaml";

        #endregion Fields

        #region Static Fields

        /// <summary>
        /// The callback runs only when the effective value changes, so a control set to the enum's
        /// default value keeps the fill from its markup.
        /// </summary>
        public static readonly DependencyProperty OccSensorTypeProperty = DependencyProperty.Register("OccSensorType", typeof(WallMountOccSensorKits),
            typeof(Belridor.Gulliver.RealisticControls.RealisticWallMountOccSensor), new UIPropertyMetadata(default(WallMountOccSensorKits), SensorTypeChanged));

        #endregion Static Fields

        #region Constructors

        public RealisticWallMountOccSensor()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        public WallMountOccSensorKits OccSensorType
        {
            get
            {
                return (WallMountOccSensorKits)GetValue(OccSensorTypeProperty);
            }

            set
            {
                SetValue(OccSensorTypeProperty, value);
            }
        }

        #endregion Properties

        #region Methods

        private static void SensorTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the callback is registered only in this type's metadata.
            RealisticWallMountOccSensor watch = ((RealisticWallMountOccSensor)d);

            switch ((WallMountOccSensorKits)e.NewValue)
            {
                // The grid size fixes the aspect the Viewbox keeps: 167.289 by 449.73 is about
                // 0.37 wide per unit of height, so a 100-tall slot draws it about 37 wide, while
                // the other kits share about 0.72.
                case WallMountOccSensorKits.WallMountOccSensorBaseKit:
                    watch.Wall_Mount_Occ_Sensor.Width = 167.289;
                    watch.Wall_Mount_Occ_Sensor.Height = 449.73;
                    // A missing key makes FindResource throw.
                    watch.Device.Fill = watch.FindResource("WirelessWallMountOccSensor-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case WallMountOccSensorKits.WallMountOccSensorWdtKit:
                    watch.Wall_Mount_Occ_Sensor.Width = 226.146;
                    watch.Wall_Mount_Occ_Sensor.Height = 313.186;
                    watch.Device.Fill = watch.FindResource("LOS-WDT-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case WallMountOccSensorKits.WallMountOccSensorWirelessKit:
                    watch.Wall_Mount_Occ_Sensor.Width = 226.146;
                    watch.Wall_Mount_Occ_Sensor.Height = 313.186;
                    watch.Device.Fill = watch.FindResource("LOS-WIR-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                // Unlisted kits keep the size and brush of the kit set before.
                default:
                    break;
            }
        }

        #endregion Methods
    }
}
