/*
 * Shows the QP2 lighting hub: an empty grid layout plus a device resource dictionary.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticQP2LightingHub : RealisticControlBase
    {
        /// <summary>
        /// This path is passed to the base constructor, which always runs before
        /// InitializeComponent.
        /// </summary>
        private const string ResourceDictionaryName = "QP2LightingHub/QP2LightingHubResources.xaml";

        public RealisticQP2LightingHub()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }
    }
}
