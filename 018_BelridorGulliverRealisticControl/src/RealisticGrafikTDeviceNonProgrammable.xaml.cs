/*
 * Shows a non-programmable keypad picture whose faceplate follows the DeviceType dependency
 * property, a MaestroColorChangeKits value that starts as Undefined. Each change runs
 * DeviceTypeChanged, which only replaces the Fill of the Device rectangle and moves nothing else.
 */
namespace Belridor.Gulliver.RealisticControls

{
    using System.Windows;
    using Belridor.Gulliver.InfoObjects;
    using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
    using System.Windows.Media;
    using Belridor.Gulliver.UIFramework;
    using static Belridor.Gulliver.ModelViews.ModelInfoConstants;
    /// <summary>
    /// Interaction logic for RealisticGrafikTDeviceNonProgrammable.xaml
    /// </summary>
    public partial class RealisticGrafikTDeviceNonProgrammable
    {
        /// <summary>
        /// WPF runs DeviceTypeChanged only on a real change, so a control left at Undefined keeps
        /// whatever Fill the XAML gives Device.
        /// </summary>
        public static readonly DependencyProperty DeviceTypeProperty =
              DependencyProperty.Register("DeviceType", typeof(MaestroColorChangeKits), typeof(RealisticGrafikTDeviceNonProgrammable),new UIPropertyMetadata(MaestroColorChangeKits.Undefined, DeviceTypeChanged));

        public MaestroColorChangeKits DeviceType
        {
            get { return (MaestroColorChangeKits)GetValue(DeviceTypeProperty); }
            set { SetValue(DeviceTypeProperty, value); }

        }

        public RealisticGrafikTDeviceNonProgrammable()
        {
            InitializeComponent();
          
        }

        private static void DeviceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = (RealisticGrafikTDeviceNonProgrammable)d;
            var deviceChanged = (MaestroColorChangeKits)e.NewValue;

            // Undefined clears the picture, and all four basic kits share the single
            // GrafikTDrawingBrush, so they look the same here. Other kit values leave the Fill
            // unchanged. FindResource throws if the key is not found, and the as cast gives null
            // if the resource is not a DrawingBrush.
            switch (deviceChanged)
            {
                case MaestroColorChangeKits.Undefined:
                    {
                        ctl.Device.Fill = null;
                        break;

                    }
                case MaestroColorChangeKits._3ButtonBasic:
                case MaestroColorChangeKits._5ButtonBasic:
                case MaestroColorChangeKits._7ButtonBasic:
                case MaestroColorChangeKits._10ButtonBasic:
                    {
                        ctl.Device.Fill =  ctl.FindResource("GrafikTDrawingBrush") as DrawingBrush;
                        break;
                    }



            }
        }
    }
}
