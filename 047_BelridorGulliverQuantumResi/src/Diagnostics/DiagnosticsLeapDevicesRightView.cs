/*
 * Shows a vertical column of troubleshooting, export, refresh and cancel buttons, and keeps the
 * UIContext it is given in its own Resources under the key "UIContext".
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Interaction logic for Diagnostics DiagnosticsLeapDevicesRightView.xaml
    /// </summary>
    public partial class DiagnosticsLeapDevicesRightView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Public constructor for DiagnosticsLeapDevicesRightView
        /// </summary>
        public DiagnosticsLeapDevicesRightView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the context is already in Resources when the
            // markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets/sets the UIContext defined in the XAML resources
        /// </summary>
        public UIContext UIContext
        {
            // Returns null if the entry is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }   
    }
}
