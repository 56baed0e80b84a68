/*
 * Hosts the third-party control selector screen and keeps its UI context in the control's own
 * resources under the key "UIContext", where the XAML can look it up. A focus handler drops
 * keyboard focus when the integration command set link is not visible.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class ThirdPartyControlSelectorView : UserControl, IView
    {
        public ThirdPartyControlSelectorView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent so that resource lookups in the
            // markup find it while it loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }

            set
            {
                Resources["UIContext"] = value;
            }
        }

        private void IntegrationCommandSetHyperlink_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // A TextBlock that is not visible can still receive focus through keyboard navigation,
            // so its focus is cleared.
            if (!((TextBlock)sender).IsVisible)
            {
                Keyboard.ClearFocus();
            }
        }
    }
}
