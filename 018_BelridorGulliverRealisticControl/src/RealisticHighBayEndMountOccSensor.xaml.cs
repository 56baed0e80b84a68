/*
 * Draws a high-bay end-mount occupancy sensor. Setting OccSensorType runs SensorTypeChanged, which
 * swaps the DrawingBrush that paints the Device rectangle to match the chosen kit. Only the fill
 * changes, so no layout state carries over between kits.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticHighBayEndMountOccSensor : RealisticControlBase
    {
        private const string ResourceDictionaryName = "OccupancySensor/OccupancySensorResources.xaml";

        // Using a DependencyProperty as the backing store for OccSensorType.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OccSensorTypeProperty =
            DependencyProperty.Register("OccSensorType", typeof(HighBayEndMountOccSensorKits), typeof(RealisticHighBayEndMountOccSensor),
                new UIPropertyMetadata(HighBayEndMountOccSensorKits.OS_NAV, SensorTypeChanged));

        /// <summary>
        /// Defaults to OS_NAV. A new control left at that value never triggers the callback,
        /// because WPF fires it only when the value changes.
        /// </summary>
        public HighBayEndMountOccSensorKits OccSensorType
        {
            get => (HighBayEndMountOccSensorKits)GetValue(OccSensorTypeProperty);
            set => SetValue(OccSensorTypeProperty, value);
        }

        public RealisticHighBayEndMountOccSensor() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }    

        private static void SensorTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for this class, so d is this control.
            var checkedSender = (RealisticHighBayEndMountOccSensor)d;
            HighBayEndMountOccSensorKits type = (HighBayEndMountOccSensorKits)e.NewValue;
            switch (type)
            {
                case HighBayEndMountOccSensorKits.OS_HB_EM180_CDT:                                              /// Not A Valid Occupancy Sensor
                    // This kit shows the generic unknown picture from the resources.
                    checkedSender.Device.Fill = checkedSender.FindResource("OccupancySensor-Unknown-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case HighBayEndMountOccSensorKits.HB_EM180_CDT:                                                 /// 180 Degree Ceiling CDT Occupancy Sensor
                    // The 180 and 360 degree kits each have their own drawing key. A missing key
                    // makes FindResource throw.
                    checkedSender.Device.Fill = checkedSender.FindResource("HighBayEndMount180OccSensorDrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case HighBayEndMountOccSensorKits.HB_EM360_CDT:                                                 /// 360 Degree Ceiling CDT Occupancy Sensor
                    checkedSender.Device.Fill = checkedSender.FindResource("HighBayEndMount360OccSensorDrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case HighBayEndMountOccSensorKits.OS_NAV:                                                       /// Not A Valid Occupancy Sensor
                    // Null removes the device drawing. A kit value with no case leaves the
                    // previous fill, as the switch has no default.
                    checkedSender.Device.Fill = null;
                    break;
            }
        }
    }
}
