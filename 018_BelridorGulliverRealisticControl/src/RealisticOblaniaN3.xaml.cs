/*
 * Shows the N3 device as a static Device rectangle with a selection highlight, built from
 * Oblania/OblaniaResources.xaml and its XAML.
 */
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticOblaniaN3.xaml
    /// </summary>
    public partial class RealisticOblaniaN3 : RealisticControlBase
    {
        private const string ResourceDictionaryName = "Oblania/OblaniaResources.xaml";

        public RealisticOblaniaN3() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
    }
}
