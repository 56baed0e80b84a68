/*
 * Shows the N4 hub as a static Device rectangle with a selection highlight, built from
 * Oblania/OblaniaResources.xaml and its XAML.
 */
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticOblaniaN4Hub.xaml
    /// </summary>
    public partial class RealisticOblaniaN4Hub : RealisticControlBase
    {
        private const string ResourceDictionaryName = "Oblania/OblaniaResources.xaml";

        public RealisticOblaniaN4Hub() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
    }
}
