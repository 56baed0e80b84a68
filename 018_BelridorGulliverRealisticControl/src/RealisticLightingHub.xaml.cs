/*
 * Builds the lighting hub control by passing the hub resource dictionary path to the base
 * constructor and then loading its XAML.
 */
#nullable disable
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticLightingHub.xaml
    /// </summary>
    public partial class RealisticLightingHub : RealisticControlBase
    {
        private const string ResourceDictionaryName = "LightingHub/LightingHubResources.xaml";

        public RealisticLightingHub() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
    }
}
