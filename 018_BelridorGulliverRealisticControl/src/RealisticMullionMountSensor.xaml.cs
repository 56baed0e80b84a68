/*
 * Shows a mullion-mount daylight sensor picture and holds which sensor kit it stands for in the
 * SensorType dependency property, so the kit can be set or bound from the design tool. The
 * property starts at the enum's default value. The layout gives the device rectangle and a
 * selection highlight path, with Selected and NotSelected visual states.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// Interaction logic for Gemini.
    /// </summary>
    public partial class RealisticMullionMountSensor : RealisticControlBase
    {
        /// <summary>
        /// Dependency Properties            
        /// </summary>
        public static readonly DependencyProperty SensorTypeProperty =
                               DependencyProperty.Register("SensorType",
                               typeof(ModelAppearanceType.MullionMountDaylightSensorKits),
                               typeof(RealisticMullionMountSensor),
                               new UIPropertyMetadata(default(ModelAppearanceType.MullionMountDaylightSensorKits), new PropertyChangedCallback(SensorTypeChanged)));
        /// <summary>
        /// Stores the kit kind; reading or writing it goes straight through the dependency property
        /// system.
        /// </summary>
        public ModelAppearanceType.MullionMountDaylightSensorKits SensorType
        {
            get { return (ModelAppearanceType.MullionMountDaylightSensorKits)GetValue(SensorTypeProperty); }
            set { SetValue(SensorTypeProperty, value); }
        }
        private static void SensorTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Initializes a new <see cref="RealisticMullionMountSensor"/> instance of Gemini.
        /// </summary>
        public RealisticMullionMountSensor()
        {
            // This constructor uses the parameterless base constructor, so no resource file path
            // is handed to the base class.
            InitializeComponent();
        }
    }

}
