/*
 * Shows a thermostat picture scaled by a Viewbox and exposes SensorButtonColor, a brush property
 * defaulting to white; it passes no resource dictionary path to its base class.
 */
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticPalladiomThermostat.xaml
    /// </summary>
    public partial class RealisticPalladiomThermostat : RealisticControlBase
    {
        /// <summary>
        /// One white brush, made with the metadata, is shared as the default by all instances.
        /// </summary>
        public static readonly DependencyProperty SensorButtonColorProperty = DependencyProperty.Register("SensorButtonColor", typeof(Brush), typeof(RealisticPalladiomThermostat), new UIPropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.White)));

        public RealisticPalladiomThermostat()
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
