/*
 * Code-behind for the network settings view that stores the supplied UIContext in the control's
 * resource dictionary under the key "UIContext", so the markup can reach it as a resource.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for BACnetNetworkSettingsView.xaml
    /// </summary>
    public partial class BACnetNetworkSettingsView : UserControl, IView
    {
        /// <summary>
        /// Initializes a new instance of the BACnetNetworkSettingsView class.
        /// </summary>
        public BACnetNetworkSettingsView(UIContext uiContext)
        {
            // Set before InitializeComponent so that references to the resource made while the
            // markup loads can find it.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets the UI context
        /// </summary>
        public UIContext UIContext
        {
            // Yields null if the entry holds anything other than a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
