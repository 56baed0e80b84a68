/*
 * Shows the Q96 integrator: an empty grid layout plus a device resource dictionary whose path goes
 * to the base class.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticQ96Integrator.xaml
    /// </summary>
    public partial class RealisticQ96Integrator : RealisticControlBase
    {
        private const string ResourceDictionaryName = "Q96Integrator/Q96IntegratorResources.xaml";

        /// <summary>
        /// The path reaches the base constructor before the XAML loads.
        /// </summary>
        public RealisticQ96Integrator() : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }
    }
}
