/*
 * Draws a ceiling-mount daylight, IR, or combined daylight-and-IR sensor by swapping the fill
 * brush of the XAML rectangle named Device whenever DaylightIRSensorType changes. Only the brush
 * changes; the rectangle keeps its fixed 725 by 725 size from the XAML. The brushes come from the
 * dictionary whose path the constructor passes to the base class.
 */
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticCeilingMountDaylightIRSensor.xaml
    /// </summary>
    public partial class RealisticCeilingMountDaylightIRSensor : RealisticControlBase
    {
        /// <summary>
        /// The default is the enum's zero value. WPF calls the callback only on a change, so
        /// assigning that same value never sets a brush.
        /// </summary>
        public static readonly DependencyProperty DaylightIRSensorTypeProperty =
                DependencyProperty.Register("DaylightIRSensorType", typeof(ModelAppearanceType.CeilingMountDaylightIRSensorKits), typeof(RealisticCeilingMountDaylightIRSensor), 
                new UIPropertyMetadata(default(ModelAppearanceType.CeilingMountDaylightIRSensorKits), new PropertyChangedCallback(DaylightIRSensorTypeChanged)));
        
        /// <summary>
        /// Every brush key used in DaylightIRSensorTypeChanged must resolve through this
        /// dictionary.
        /// </summary>
        private const string ResourceDictionaryName = "DaylightSensor/DaylightSensorResources.xaml";

        public RealisticCeilingMountDaylightIRSensor() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

        public ModelAppearanceType.CeilingMountDaylightIRSensorKits DaylightIRSensorType
        {
            set { SetValue(DaylightIRSensorTypeProperty, value); }
            get { return (ModelAppearanceType.CeilingMountDaylightIRSensorKits)GetValue(DaylightIRSensorTypeProperty); }
        }

        /// <summary>
        /// Runs on every change of DaylightIRSensorType. The cast holds because the property is
        /// registered only on this control.
        /// </summary>
        private static void DaylightIRSensorTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            RealisticCeilingMountDaylightIRSensor obj = (RealisticCeilingMountDaylightIRSensor)d;

            // Values with no case leave the current fill untouched. FindResource throws if a key
            // cannot be found.
            switch ((ModelAppearanceType.CeilingMountDaylightIRSensorKits)e.NewValue)
            {
                case ModelAppearanceType.CeilingMountDaylightIRSensorKits.DaylightSensor:
                    obj.Device.Fill = obj.FindResource("DaylightSensor-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case ModelAppearanceType.CeilingMountDaylightIRSensorKits.IRSensor:
                    obj.Device.Fill = obj.FindResource("IRSensor-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break;
                case ModelAppearanceType.CeilingMountDaylightIRSensorKits.DaylightIRSensor:
                    obj.Device.Fill = obj.FindResource("DaylightIRSensor-DrawingBrush") as System.Windows.Media.DrawingBrush;
                    break; 
            }
        }
    }
}
