/*
 * Builds the plain large architrave device by giving the base class the shared architrave keypad
 * resource dictionary path before the XAML loads.
 */
#nullable disable
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticLargeArchitraveDevice.xaml
    /// </summary>
    public partial class RealisticLargeArchitraveDevice : RealisticControlBase
    {
        private const string ResourceDictionaryName = "LargeArchitraveKeypad/LargeArchitraveKeypadResources.xaml";

        /// <summary>
        /// The programmable variant names the same path, so both controls share one dictionary.
        /// </summary>
        public RealisticLargeArchitraveDevice() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
    }
}
