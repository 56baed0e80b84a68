/*
 * Shows an ESN Adaptive device, passing its resource dictionary path to the base class.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;

    public partial class RealisticESNAdaptiveProgrammable
    {
        private const string ResourceDictionaryName = "ESNAdaptive/ESNAdaptiveResources.xaml";

        public RealisticESNAdaptiveProgrammable()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
            // ESNButton1 exists only after InitializeComponent, so it is selected afterwards.
            this.SelectedComponent = this.ESNButton1;
        }
    }
}
