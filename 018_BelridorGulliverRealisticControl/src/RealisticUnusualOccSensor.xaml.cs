/*
 * Draws an occupancy sensor that fits none of the mount-style controls, such as the WLCU, RMJS and
 * URMJS transmitters. Changing OccSensorType runs SensorTypeChanged, which picks the DrawingBrush
 * for the Device rectangle by kit key. The other elements are never altered.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticUnusualOccSensor : RealisticControlBase
    {
        private const string ResourceDictionaryName = "OccupancySensor/OccupancySensorResources.xaml";

        // Using a DependencyProperty as the backing store for OccSensorType.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OccSensorTypeProperty =
            DependencyProperty.Register("OccSensorType", typeof(UnusualOccSensorKits), typeof(RealisticUnusualOccSensor),
                new UIPropertyMetadata(UnusualOccSensorKits.OS_UNSUAL_NAV, SensorTypeChanged));

        /// <summary>
        /// Defaults to OS_UNSUAL_NAV. Since WPF skips the callback until the value changes, a new
        /// control shows its XAML fill.
        /// </summary>
        public UnusualOccSensorKits OccSensorType
        {
            get => (UnusualOccSensorKits)GetValue(OccSensorTypeProperty);
            set => SetValue(OccSensorTypeProperty, value);
        }

        public RealisticUnusualOccSensor() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }    

        private static void SensorTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for this class, so the cast to this control holds.
            var checkedSender = (RealisticUnusualOccSensor)d;
            UnusualOccSensorKits type = (UnusualOccSensorKits)e.NewValue;
            switch (type)
            {
                case UnusualOccSensorKits.OS_WLCU:                                                             /// Not A Valid Occupancy Sensor
                    // OS_WLCU gets the generic unknown picture, so the control still shows
                    // something.
                    checkedSender.Device.Fill = checkedSender.FindResource("OccupancySensor-Unknown-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case UnusualOccSensorKits.WLCU:                                                                /// WLCU Wireless Transmitter Occupancy Sensor 
                    // Each transmitter kit has its own brush key. FindResource throws if the key
                    // is absent from the resources in scope.
                    checkedSender.Device.Fill = checkedSender.FindResource("WLCUWirelessTransmitterOccDrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case UnusualOccSensorKits.RMJS:                                                                /// RMJS Occupancy Transmitter Occupancy Sensor
                    checkedSender.Device.Fill = checkedSender.FindResource("RMJSOccupancyTransmitterOccDrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case UnusualOccSensorKits.URMJS:                                                                /// URMJS Occupancy Transmitter Occupancy Sensor
                    checkedSender.Device.Fill = checkedSender.FindResource("URMJSOccupancyTransmitterOccDrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case UnusualOccSensorKits.OS_UNSUAL_NAV:
                    // Clears the device drawing. Values without a case keep whatever fill was
                    // already there.
                    checkedSender.Device.Fill = null;                                                          /// Not A Valid Occupancy Sensor
                    break;
            }
        }
    }
}
