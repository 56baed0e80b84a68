/*
 * Code-behind for a programmable wall-device replica whose DeviceType dependency property chooses
 * the face drawing of the Device rectangle. The change callback clears the fill for the base
 * color-change-kit value and loads the GrafikTDrawingBrush resource for the gray, white, ivory and
 * black kits. WPF runs the callback only when the value changes, so with the base kit as the
 * default the rectangle starts unfilled until a colored kit is set.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    ///  Interaction logic for RealisticGrafikTDeviceProgrammable.xaml
    /// </summary>
    /// 
    public partial class RealisticGrafikTDeviceProgrammable : RealisticProgrammableDevice
	{
        public RealisticGrafikTDeviceProgrammable()
        {
            // This creates Device and the other named parts; DeviceTypeChanged dereferences
            // Device, so DeviceType should change only after this has run.
            InitializeComponent();
        }

        #region DeviceType property

        /// <summary>
        /// Identifies the DeviceType dependency property.
        /// </summary>
        public static readonly DependencyProperty DeviceTypeProperty = DependencyProperty.Register("DeviceType",
            typeof(MaestroColorChangeKits),
            typeof(RealisticGrafikTDeviceProgrammable),
            new UIPropertyMetadata(MaestroColorChangeKits.maestroColorChangeKit, new PropertyChangedCallback(DeviceTypeChanged)));

        /// <summary>
        /// Gets or sets the DeviceType property.
        /// </summary>
        public MaestroColorChangeKits DeviceType
        {
            get => (MaestroColorChangeKits)GetValue(DeviceTypeProperty);
            set => SetValue(DeviceTypeProperty, value);
        }

        /// <summary>
        /// Device type changed.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void DeviceTypeChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            RealisticGrafikTDeviceProgrammable grafikTDevice4ButtonProg = (RealisticGrafikTDeviceProgrammable)d;
            MaestroColorChangeKits maestroColorChangeKits = (MaestroColorChangeKits)e.NewValue;
            // Any value other than the five listed leaves the current fill untouched.
            if (maestroColorChangeKits == MaestroColorChangeKits.maestroColorChangeKit)
            {
                grafikTDevice4ButtonProg.Device.Fill = null;
            }
            else if (maestroColorChangeKits == MaestroColorChangeKits.grayMCCK || maestroColorChangeKits == MaestroColorChangeKits.whiteMCCK || maestroColorChangeKits == MaestroColorChangeKits.ivoryMCCK || maestroColorChangeKits == MaestroColorChangeKits.blackMCCK)
            {
                // FindResource searches this control and then up the element tree, and it throws
                // if the key is absent; the as cast gives null if the resource is not a
                // DrawingBrush.
                grafikTDevice4ButtonProg.Device.Fill = grafikTDevice4ButtonProg.FindResource("GrafikTDrawingBrush") as DrawingBrush;
            }
        }
        #endregion
    }
}
