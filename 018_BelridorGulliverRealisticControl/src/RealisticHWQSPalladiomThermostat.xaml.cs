/*
 * Shows a thermostat picture in a Viewbox and exposes SensorButtonColor as a brush property; its
 * constructor passes no resource dictionary path to the base class.
 */
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticHwQsPalladiomThermostat.xaml
    /// </summary>
    public partial class RealisticHWQSPalladiomThermostat : RealisticControlBase
    {
        /// <summary>
        /// One white brush, made with the metadata, is the default for every instance that sets
        /// none.
        /// </summary>
        public static readonly DependencyProperty SensorButtonColorProperty = DependencyProperty.Register("SensorButtonColor", typeof(Brush), typeof(RealisticHWQSPalladiomThermostat), new UIPropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.White)));

        public RealisticHWQSPalladiomThermostat()
        {
            InitializeComponent();
        }

        public Brush SensorButtonColor
        {
            get
            {
                return (Brush)GetValue(SensorButtonColorProperty);
            }

            set
            {
                SetValue(SensorButtonColorProperty, value);
            }
        }
    }
}
