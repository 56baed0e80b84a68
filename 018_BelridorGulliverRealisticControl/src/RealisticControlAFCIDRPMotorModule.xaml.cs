/*
 * Shows a motor module wiring diagram laid out entirely in XAML. The class only loads the shared
 * motor module resources and builds the component.
 */
using Belridor.Gulliver.ModelViews;
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticControlAFCIDRPMotorModule.xaml
    /// </summary>
    public sealed partial class RealisticControlAFCIDRPMotorModule : RealisticControlBase
    {
        LoadWiringReportConfiguration ReportData => (LoadWiringReportConfiguration)DataContext;
        private const string ResourceDictionaryName = "LoadWiringConfiguration/MotorModule/MotorModuleResourceDictionary.xaml";
        /// <summary>
        /// The resource dictionary path is passed to the base constructor, which runs before
        /// InitializeComponent.
        /// </summary>
        public RealisticControlAFCIDRPMotorModule() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

    }
}
