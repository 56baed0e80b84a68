/*
 * Code-behind that only builds the view's markup-defined content through InitializeComponent,
 * adding no state or event handlers of its own.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for a ApplyBACnetNetworkSettingsView view.
    /// </summary>
    public partial class ApplyBACnetNetworkSettingsView : UserControl
    {
        /// <summary>
        /// Creates an instance of the ApplyBACnetNetworkSettingsView UI control.
        /// </summary>
        public ApplyBACnetNetworkSettingsView()
        {
            InitializeComponent();
        }
    }
}
