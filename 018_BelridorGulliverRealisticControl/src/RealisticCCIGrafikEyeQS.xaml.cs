/*
 * Passes a relative path to the shared keypad resource dictionary to the base constructor, then
 * builds its own XAML tree.
 */
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Realistic control for Grafik Eye's quick scene (QS) button.
    /// </summary>
    public partial class RealisticCCIGrafikEyeQS : RealisticControlBase
    {
        //$ CONSTANTS -------------------------------------------------------

        private const string ResourceDictionaryName = "GrafikEye/GrafikEyeResources.xaml";

        //$ CONSTRUCTOR -----------------------------------------------------

        public RealisticCCIGrafikEyeQS()
            : base(ResourceDictionaryName)
        {
            // Runs after the base constructor, so the Grid and the empty Viewbox named QS are
            // created once base setup is done.
            this.InitializeComponent();
        }
    }
}
