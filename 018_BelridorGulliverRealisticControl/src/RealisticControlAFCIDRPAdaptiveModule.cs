/*
 * Shows a fixed variant of the adaptive module: it loads the shared report resource dictionary and
 * builds the XAML layout, with no code that adapts it to report data.
 */
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls
{
    public sealed partial class RealisticControlAFCIDRPAdaptiveModule : RealisticControlBase
    {
        private LoadWiringReportConfiguration ReportData => (LoadWiringReportConfiguration)DataContext;
        private const string ResourceDictionaryName = "LoadWiringConfiguration/RealisticLoadWiringReportResources.xaml";

        public RealisticControlAFCIDRPAdaptiveModule() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }
    }
}
