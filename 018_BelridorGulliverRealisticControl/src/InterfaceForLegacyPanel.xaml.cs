/*
 * Draws the interface for a legacy panel through a viewbox and rectangle in the markup. It passes
 * no resource dictionary, and it has no logic beyond building its markup.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for InterfaceForLegacyPanel.xaml
    /// </summary>
    public partial class InterfaceForLegacyPanel : RealisticControlBase
    {
        /// <summary>
        /// Relies on the base parameterless constructor, so no dictionary path is supplied here.
        /// </summary>
        public InterfaceForLegacyPanel()
        {
            this.InitializeComponent();
        }
    }
}
