/*
 * Draws a ceiling-mounted occupancy sensor whose look follows the OccSensorType dependency
 * property. Each change runs SensorTypeChanged, which paints the Device rectangle with a
 * DrawingBrush from the occupancy-sensor resources and, for some kits, shifts the Hand and path
 * elements or hides the colour overlay. Each case sets only what it lists, so margins and overlay
 * opacity set for one kit stay in place when a later kit's case leaves them alone.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticCeilingMountOccSensor : RealisticControlBase
    {
        /// <summary>
        /// All four sensor controls pass this same relative path to the base constructor.
        /// </summary>
        private const string ResourceDictionaryName = "OccupancySensor/OccupancySensorResources.xaml";

        // Using a DependencyProperty as the backing store for OccSensorType.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OccSensorTypeProperty =
            DependencyProperty.Register("OccSensorType", typeof(CeilingMountOccSensorKits), typeof(RealisticCeilingMountOccSensor),
                new UIPropertyMetadata(CeilingMountOccSensorKits.OS_NAV, SensorTypeChanged));

        /// <summary>
        /// Defaults to OS_NAV. WPF calls SensorTypeChanged only when the effective value changes,
        /// so a new control left at the default never runs it, and Device keeps the fill from its
        /// XAML.
        /// </summary>
        public CeilingMountOccSensorKits OccSensorType
        {
            get => (CeilingMountOccSensorKits)GetValue(OccSensorTypeProperty);
            set => SetValue(OccSensorTypeProperty, value);
        }

        /// <summary>
        /// The base constructor takes the resource path. It runs before InitializeComponent creates
        /// the named elements that the callback uses.
        /// </summary>
        public RealisticCeilingMountOccSensor() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }    

        private static void SensorTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the callback is registered only in this class's metadata, so
            // d is this control.
            var checkedSender = (RealisticCeilingMountOccSensor)d;
            CeilingMountOccSensorKits type = (CeilingMountOccSensorKits)e.NewValue;
            switch (type)
            {
                case CeilingMountOccSensorKits.OS_C_CDT:                                                        /// Ceiling CDT Occupancy Sensor
                    // FindResource searches this element, its ancestors and the application
                    // resources, and throws if the key is missing. The as cast gives null when the
                    // resource is not a DrawingBrush. This kit gets the generic unknown picture.
                    checkedSender.Device.Fill = checkedSender.FindResource("OccupancySensor-Unknown-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case CeilingMountOccSensorKits.SC_C_CDT:                                                       /// Ceiling CDT Screaming Cowbird Occupancy Sensor
                    checkedSender.Device.Fill = checkedSender.FindResource("WirelessCeilingMountedOccSensorDrawingBrush") as System.Windows.Media.DrawingBrush;
                    // This drawing needs the Hand canvas and the path ellipse moved to fit it. The
                    // two LOS wireless kits below reuse exactly these margins.
                    checkedSender.Hand.Margin = new Thickness(111.092, 0, 119.58, -11.298);
                    checkedSender.path.Margin = new Thickness(104.123, 0, 0, 23.517);
                    break;
                case CeilingMountOccSensorKits.SC_C_CDT_WLN:                                                    /// Ceiling CDT Screaming Cowbird Powersaver Occupancy Sensor
                    checkedSender.Device.Fill = checkedSender.FindResource("RadioPowrSavrNewVersionDrawingBrush") as System.Windows.Media.DrawingBrush;
                    // Zero opacity hides the colour overlay. This kit's margins sit higher than
                    // the other wireless kits, e.g. a path bottom margin of 57.868 rather than
                    // 23.517.
                    checkedSender.SensorColorOverlay.Opacity = 0;
                    checkedSender.Hand.Margin = new Thickness(111.092, 0, 119.58, 25.161);
                    checkedSender.path.Margin = new Thickness(104.457, 0, 0, 57.868);
                    break;
                case CeilingMountOccSensorKits.C_LOS_CDT:                                                       /// Ceiling CDT LOS Occupancy Sensor
                    // The three LOS kits hide the overlay but keep whatever Hand and path margins
                    // were last set.
                    checkedSender.SensorColorOverlay.Opacity = 0;
                    checkedSender.Device.Fill = checkedSender.FindResource("LOS-CDT-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case CeilingMountOccSensorKits.C_LOS_CIR:                                                       /// Ceiling CIR Occupancy Sensor
                    checkedSender.SensorColorOverlay.Opacity = 0;
                    checkedSender.Device.Fill = checkedSender.FindResource("LOS-CIR-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case CeilingMountOccSensorKits.C_LOS_CUS:                                                       /// Ceiling CUS Occupancy Sensor
                    checkedSender.SensorColorOverlay.Opacity = 0;
                    checkedSender.Device.Fill = checkedSender.FindResource("LOS-CUS-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case CeilingMountOccSensorKits.C_LOS_CIR_Wls:                                                   /// Ceiling CIR Screaming Cowbird Occupancy Sensor
                    checkedSender.Device.Fill = checkedSender.FindResource("ScreamingCowbirdCeilingMountedCIROccSensorDrawingBrush") as System.Windows.Media.DrawingBrush;
                    checkedSender.Hand.Margin = new Thickness(111.092, 0, 119.58, -11.298);
                    checkedSender.path.Margin = new Thickness(104.123, 0, 0, 23.517);
                    break;
                case CeilingMountOccSensorKits.C_LOS_CDT_WLS:                                                   /// Ceiling CDT LOS Screaming Cowbird Occupancy Sensor
                    checkedSender.Device.Fill = checkedSender.FindResource("ScreamingCowbirdCeilingMountedCDTOccSensorDrawingBrush") as System.Windows.Media.DrawingBrush;
                    checkedSender.Hand.Margin = new Thickness(111.092, 0, 119.58, -11.298);
                    checkedSender.path.Margin = new Thickness(104.123, 0, 0, 23.517);
                    break;
                case CeilingMountOccSensorKits.OS_NAV:                                                           /// Not A Valid Occupancy Sensor
                    checkedSender.Device.Fill = null;
                    break;
                case CeilingMountOccSensorKits.SC_NAV:                                                          /// Not A Valid Screaming Cowbird Occupancy Sensor
                    // Nothing changes here, so the previous kit's drawing stays. The same holds
                    // for any value without a case, since the switch has no default.
                    break;
            }
        }
    }
}
