/*
 * Draws a daylight sensor kit by filling the Device rectangle with a drawing brush from the
 * daylight sensor resource dictionary and sizing it to suit the kit. The constructor passes the
 * dictionary path to RealisticControlBase. Setting DaylightSensorType then runs SensorTypeChanged,
 * which swaps the brush and the size together. Kit types other than Sensor and SensorPack leave
 * the rectangle exactly as it was.
 */
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticUnusualDaylightSensor.xaml
    /// </summary>
    public partial class RealisticUnusualDaylightSensor : RealisticControlBase
    {
        #region Variables
        /// <summary>
        /// Relative path handed to the RealisticControlBase constructor; the brush keys looked up
        /// in SensorTypeChanged are expected to resolve from it.
        /// </summary>
        private const string ResourceDictionaryName = "DaylightSensor/DaylightSensorResources.xaml";
        #endregion Variables

        #region Constructor
        public RealisticUnusualDaylightSensor()
            : base(RealisticUnusualDaylightSensor.ResourceDictionaryName)
        {
            InitializeComponent();
        }
        #endregion Constructor

        /// <summary>
        /// The default is _Blank, which matches no case in SensorTypeChanged, so a new control
        /// shows an unfilled Device until a kit type is set.
        /// </summary>
        public static readonly DependencyProperty DaylightSensorTypeProperty = DependencyProperty.Register("DaylightSensorType", 
                                                                                                typeof(ModelAppearanceType.UnusualDaylightSensorKits), 
                                                                                                typeof(RealisticUnusualDaylightSensor),
                                                                                                new UIPropertyMetadata(ModelAppearanceType.UnusualDaylightSensorKits._Blank,
                                                                                                new PropertyChangedCallback(SensorTypeChanged)));

        public ModelAppearanceType.UnusualDaylightSensorKits DaylightSensorType
        {
            get { return (ModelAppearanceType.UnusualDaylightSensorKits)GetValue(DaylightSensorTypeProperty); }
            set { SetValue(DaylightSensorTypeProperty, value); }
        }


        /// <summary>
        /// Runs only when the value actually changes. Sensor gives a square 340 x 340 device, and
        /// SensorPack gives one 580 wide by 300 high. Going back to _Blank or to any other value
        /// keeps the previous brush and size. FindResource throws if a key cannot be found, and the
        /// "as" cast yields a null Fill if the resource is not a DrawingBrush.
        /// </summary>
        static void SensorTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticUnusualDaylightSensor sensor = (RealisticUnusualDaylightSensor)d;
            switch (e.NewValue)
            { 
                case  ModelAppearanceType.UnusualDaylightSensorKits.Sensor:             
                    sensor.Device.Fill = sensor.FindResource("RMJSDaylightTransmitterDrawingBrush") as System.Windows.Media.DrawingBrush;
                    sensor.Device.Height = 340.0;
                    sensor.Device.Width = 340.0; 
                    break;
                case  ModelAppearanceType.UnusualDaylightSensorKits.SensorPack:
                    sensor.Device.Fill = sensor.FindResource("RMJSDaylightTransmitterPackageDrawingBrush") as System.Windows.Media.DrawingBrush;
                    sensor.Device.Height = 300.0;
                    sensor.Device.Width = 580.0; 
                    break;
                default:
                    break;
            }
        }
    }

  
}
