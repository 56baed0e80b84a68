/*
 * Draws a likeness of a temperature sensor whose face is chosen by TempSensorType. The change
 * callback fills the Device rectangle with a drawing brush for the NewTempSensor kit and clears
 * the fill for any other kit.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticTempSensor : RealisticControlBase
    {
        private const string ResourceDictionaryName = "TemperatureSensor/TemperatureSensorResources.xaml";

        /// <summary>
        /// The default NewTempSensor never triggers the callback, so Device keeps whatever fill it
        /// started with until the type changes.
        /// </summary>
        public static readonly DependencyProperty TempSensorTypeProperty =
            DependencyProperty.Register(
                "TempSensorType",
                typeof(ModelAppearanceType.TempSensorKits),
                typeof(RealisticTempSensor),
                new UIPropertyMetadata(ModelAppearanceType.TempSensorKits.NewTempSensor, SensorTypeChanged));

        public RealisticTempSensor()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

        public ModelAppearanceType.TempSensorKits TempSensorType
        {
            get
            {
                return (ModelAppearanceType.TempSensorKits)GetValue(TempSensorTypeProperty);
            }

            set
            {
                SetValue(TempSensorTypeProperty, value);
            }
        }

        private static void SensorTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticTempSensor realisticTempSensor = (RealisticTempSensor)d;

            if ((ModelAppearanceType.TempSensorKits)e.NewValue == ModelAppearanceType.TempSensorKits.NewTempSensor)
            {
                // FindResource searches this element, its ancestors and the application resources,
                // and throws if the key is missing. A resource that is not a DrawingBrush becomes
                // null through as.
                realisticTempSensor.Device.Fill = realisticTempSensor.FindResource("NewTemperatureSensorDrawingBrush") as DrawingBrush;
            }
            else
            {
                // A null fill draws nothing, so only the elements behind Device show through.
                realisticTempSensor.Device.Fill = null;
            }
        }
    }
}
