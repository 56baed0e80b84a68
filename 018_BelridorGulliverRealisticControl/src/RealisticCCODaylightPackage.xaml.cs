/*
 * Draws a daylight-package sensor by swapping the fill brush and size of the XAML rectangle named
 * Device whenever the CCODaylightSensorType dependency property changes. The change callback is
 * the only place the picture is chosen, so the rectangle shows its XAML defaults until a value
 * different from the registered default is set. The brushes come from the resource dictionary
 * whose path the constructor hands to the base class.
 */
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticCCODaylightPackage.xaml
    /// </summary>
    public partial class RealisticCCODaylightPackage : RealisticControlBase
    {
        /// <summary>
        /// The default is Dfdim3_dfdim3p, which has no case in SensorTypeChanged, and WPF only
        /// raises the callback on a real change, so a control left at its default keeps the
        /// rectangle's XAML fill.
        /// </summary>
        public static readonly DependencyProperty CCODaylightSensorTypeProperty =
                DependencyProperty.Register("CCODaylightSensorType", typeof(ModelAppearanceType.CCODaylightPackageType), typeof(RealisticCCODaylightPackage),
                new UIPropertyMetadata(ModelAppearanceType.CCODaylightPackageType.Dfdim3_dfdim3p, new PropertyChangedCallback(SensorTypeChanged)));

        /// <summary>
        /// Resource path passed to the base constructor; the brush keys looked up in
        /// SensorTypeChanged must be reachable from it.
        /// </summary>
        private const string ResourceDictionaryName = "OccupancySensor/OccupancySensorResources.xaml";

        /// <summary>
        /// The base constructor receives the dictionary path before InitializeComponent, so the
        /// Device element exists once the property can change.
        /// </summary>
        public RealisticCCODaylightPackage() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

        public ModelAppearanceType.CCODaylightPackageType CCODaylightSensorType
        {
            set { SetValue(CCODaylightSensorTypeProperty, value); }
            get { return (ModelAppearanceType.CCODaylightPackageType)GetValue(CCODaylightSensorTypeProperty); }
        }

        /// <summary>
        /// Runs on every change of CCODaylightSensorType; d is always this control type because the
        /// property is registered on it.
        /// </summary>
        private static void SensorTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = (RealisticCCODaylightPackage)d;

            // Height and Width set the rectangle's aspect ratio inside the Fill-stretched Viewbox:
            // 300 by 650 draws a wide shape, 650 by 450 a tall one. Values with no case change
            // nothing.
            switch ((ModelAppearanceType.CCODaylightPackageType)e.NewValue)
            {
                case ModelAppearanceType.CCODaylightPackageType.Dodim3:
                    // FindResource throws when the key is missing; the as cast yields null only if
                    // the resource is not a DrawingBrush.
                    obj.Device.Fill = obj.FindResource("OutdoorCCODaylightPackageDrawingBrush") as System.Windows.Media.DrawingBrush;
                    obj.Device.Height = 300.0;
                    obj.Device.Width = 650.0;
                    break;

                case ModelAppearanceType.CCODaylightPackageType.Dcodim3:
                    obj.Device.Fill = obj.FindResource("IndoorCCODaylightPackageDrawingBrush") as System.Windows.Media.DrawingBrush;
                    obj.Device.Height = 650.0;
                    obj.Device.Width = 450.0;
                    break;

                case ModelAppearanceType.CCODaylightPackageType.Datdim3:
                    obj.Device.Fill = obj.FindResource("AtriumCCODaylightPackageDrawingBrush") as System.Windows.Media.DrawingBrush;
                    obj.Device.Height = 300.0;
                    obj.Device.Width = 650.0;
                    break;

                case ModelAppearanceType.CCODaylightPackageType.Dsdim3:
                    obj.Device.Fill = obj.FindResource("SkylightCCODaylightPackageDrawingBrush") as System.Windows.Media.DrawingBrush;
                    obj.Device.Height = 650.0;
                    obj.Device.Width = 300.0;
                    break;
                case ModelAppearanceType.CCODaylightPackageType.Dsodim3p:
                    obj.Device.Fill = obj.FindResource("CustomOutdoorCCODaylightPackageDrawingBrush") as System.Windows.Media.DrawingBrush;
                    obj.Device.Height = 300.0;
                    obj.Device.Width = 650.0;
                    break;
                case ModelAppearanceType.CCODaylightPackageType.Dcodim3p:
                    obj.Device.Fill = obj.FindResource("CustomIndoorCCODaylightPackageDrawingBrush") as System.Windows.Media.DrawingBrush;
                    obj.Device.Height = 650.0;
                    obj.Device.Width = 450.0;
                    break;
                // The largest drawing, 1040 wide and 800 high, which matches the far corner of the
                // selection-highlight arcs in the XAML.
                case ModelAppearanceType.CCODaylightPackageType.Door_Lock_Sensor:
                    obj.Device.Fill = obj.FindResource("DoorLockSensorDrawingBrush") as System.Windows.Media.DrawingBrush;
                    obj.Device.Height = 800.0;
                    obj.Device.Width = 1040.0;
                    break;
            }
        }
    }
}
