/*
 * A realistic control for the control assembly. It has no code-behind logic and draws from XAML
 * and the shared load wiring report resource dictionary.
 */
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for ControlAssemblyRealisticControl.xaml
    /// </summary>
    public partial class ControlAssemblyRealisticControl : RealisticControlBase
    {
        private const string ResourceDictionaryName = "LoadWiringConfiguration/RealisticLoadWiringReportResources.xaml";

        public ControlAssemblyRealisticControl() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }


    }
}
