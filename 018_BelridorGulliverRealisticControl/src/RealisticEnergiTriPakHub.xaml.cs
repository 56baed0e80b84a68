// ReSharper disable once CheckNamespace
namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticEnergiTriPakHub
    {
        /// <summary>
        /// Builds the hub's XAML tree, a Viewbox scaling one rectangle.
        /// </summary>
        public RealisticEnergiTriPakHub() => this.InitializeComponent();
    }
}
