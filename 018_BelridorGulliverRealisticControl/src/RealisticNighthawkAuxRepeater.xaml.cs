/*
 * Shows the repeater picture with Selected and NotSelected visual states and a selection
 * highlight. It uses the same resource file path as the activation variant, so both share artwork.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Realistic Control for Nighthawk Aux Repeater.
    /// </summary>
    public partial class RealisticNighthawkAuxRepeater : RealisticControlBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RealisticNighthawkAuxRepeater"/> class.
        /// </summary>
        public RealisticNighthawkAuxRepeater() : base("NighthawkAuxRepeater/NighthawkAuxRepeaterResources.xaml")
        {
            this.InitializeComponent();
        }
    }
}
