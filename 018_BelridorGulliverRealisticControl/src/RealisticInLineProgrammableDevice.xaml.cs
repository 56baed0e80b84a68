/*
 * Draws the programmable in-line device from the same resource dictionary as the plain in-line
 * device, with a RadioButton laid over the picture in the markup.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticInLineProgrammableDevice.xaml
    /// </summary>
    public partial class RealisticInLineProgrammableDevice : RealisticProgrammableDevice
    {
        /// <summary>
        /// The path must stay in step with RealisticInLineDevice's if both are to draw alike.
        /// </summary>
        private const string ResourceDictionaryName = "InLineDevice/InLineDeviceResource.xaml";

        public RealisticInLineProgrammableDevice() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Checking the RadioButton raises this handler, which makes no change of its own.
        /// </summary>
        private void DeviceButton_Selected(object sender, System.Windows.RoutedEventArgs e)
        {
        }
    }
}
