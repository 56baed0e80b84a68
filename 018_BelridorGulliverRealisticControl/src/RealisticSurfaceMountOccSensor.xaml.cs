/*
 * Draws a surface-mount occupancy sensor, indoor or outdoor. OccSensorType is a dependency
 * property whose change callback maps each kit to a DrawingBrush key and paints the Device
 * rectangle with that brush. Only the fill is touched, so switching kits never moves any element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticSurfaceMountOccSensor : RealisticControlBase
    {
        private const string ResourceDictionaryName = "OccupancySensor/OccupancySensorResources.xaml";

        // Using a DependencyProperty as the backing store for OccSensorType.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OccSensorTypeProperty =
            DependencyProperty.Register("OccSensorType", typeof(SurfaceMountOccSensorKits), typeof(RealisticSurfaceMountOccSensor),
                new UIPropertyMetadata(SurfaceMountOccSensorKits.OS_SURFACE_MNT_NAN, SensorTypeChanged));

        /// <summary>
        /// Defaults to OS_SURFACE_MNT_NAN, whose case clears the fill. That case runs only when the
        /// value changes back to it, not on a new control, which keeps its XAML fill.
        /// </summary>
        public SurfaceMountOccSensorKits OccSensorType
        {
            get => (SurfaceMountOccSensorKits)GetValue(OccSensorTypeProperty);
            set => SetValue(OccSensorTypeProperty, value);
        }

        public RealisticSurfaceMountOccSensor() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }    

        private static void SensorTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // d is the control whose property changed, and e.NewValue is the kit just set.
            var checkedSender = (RealisticSurfaceMountOccSensor)d;
            SurfaceMountOccSensorKits type = (SurfaceMountOccSensorKits)e.NewValue;
            switch (type)
            {
                case SurfaceMountOccSensorKits.SurfaceMount180_OS_CDT:                                        /// Not A Valid Occupancy Sensor
                    // This kit gets the generic unknown picture rather than no picture.
                    checkedSender.Device.Fill = checkedSender.FindResource("OccupancySensor-Unknown-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case SurfaceMountOccSensorKits.SurfaceMount180_CDT:                                           /// 180 Degree Surface-Mount Surface CDT Occupancy Sensor
                    // The 180 and 360 degree indoor kits use the HighBaySurface brushes, while the
                    // outdoor kit has its own brush.
                    checkedSender.Device.Fill = checkedSender.FindResource("HighBaySurface180OccDrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case SurfaceMountOccSensorKits.SurfaceMount360_CDT:                                           /// 360 Degree Surface-Mount Surface CDT Occupancy Sensor
                    checkedSender.Device.Fill = checkedSender.FindResource("HighBaySurface360OccDrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case SurfaceMountOccSensorKits.Outdoor_360_CDT:                                               /// 360 Degree Outdoor-Mount Surface CDT Occupancy Sensor
                    checkedSender.Device.Fill = checkedSender.FindResource("OutdoorSurface360OccDrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case SurfaceMountOccSensorKits.OS_SURFACE_MNT_NAN:                                           /// Not A Valid Occupancy Sensor
                    // A value with no case leaves the previous fill in place, because the switch
                    // has no default.
                    checkedSender.Device.Fill = null;
                    break;
            }
        }
    }
}
