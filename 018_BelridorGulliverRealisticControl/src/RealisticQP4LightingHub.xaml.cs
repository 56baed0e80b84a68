/*
 * Shows the QP4 lighting hub: an empty grid layout plus a device resource dictionary.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticQP4LightingHub : RealisticControlBase
    {
        private const string ResourceDictionaryName = "QP4LightingHub/QP4LightingHubResources.xaml";
        /// <summary>
        /// The base constructor gets the path first, and InitializeComponent runs only after it
        /// returns.
        /// </summary>
        public RealisticQP4LightingHub()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }
    }
}
