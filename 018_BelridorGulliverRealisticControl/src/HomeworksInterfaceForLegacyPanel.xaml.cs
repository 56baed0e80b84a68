/*
 * Draws the legacy-panel interface with a viewbox and rectangle in the markup. It names no
 * resource dictionary, so any brush must come from elsewhere.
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
    /// Interaction logic for HomeworksInterfaceForLegacyPanel.xaml
    /// </summary>
    public partial class HomeworksInterfaceForLegacyPanel : RealisticControlBase
    {
        /// <summary>
        /// Uses the base class's parameterless constructor, unlike the controls that pass a
        /// dictionary path.
        /// </summary>
        public HomeworksInterfaceForLegacyPanel()
        {
            this.InitializeComponent();
        }
    }
}
