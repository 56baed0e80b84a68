/*
 * Hosts the login list UI and stores the UIContext it is given in its own Resources under the key
 * "UIContext", which is where the property reads it back from.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class TelnetLoginsView : UserControl, IView, IUIContextAware
    {
        public TelnetLoginsView(UIContext uiContext)
        {
            // This is set before InitializeComponent, so the resource already exists when the
            // markup loads.
            UIContext = uiContext;

            InitializeComponent();
        }
        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;
            }
        }

    }
}
