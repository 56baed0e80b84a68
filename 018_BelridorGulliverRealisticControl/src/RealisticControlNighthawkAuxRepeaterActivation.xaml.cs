/*
 * Shows the repeater picture with activation-hint visual states and a Hand canvas in its layout.
 * It hands the base class the same resource file path as RealisticNighthawkAuxRepeater, so both
 * draw on one set of artwork.
 */
namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Realistic Control for Nighthawk Aux Repeater.
    /// </summary>
    public partial class RealisticControlNighthawkAuxRepeaterActivation : RealisticControlBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RealisticControlNighthawkAuxRepeaterActivation"/> class.
        /// </summary>
        public RealisticControlNighthawkAuxRepeaterActivation() : base("NighthawkAuxRepeater/NighthawkAuxRepeaterResources.xaml")
        {
            this.InitializeComponent();
        }
    }
}
