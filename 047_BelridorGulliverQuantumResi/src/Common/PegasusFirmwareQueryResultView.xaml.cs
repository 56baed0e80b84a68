/*
 * Written from its callers (declared nowhere in the first commit): the firmware upgrade wizard's
 * query-result step, which the wizard composer pairs with PegasusFirmwareQueryResultViewModel and
 * the application context registers for the FirmwareUpgrade context. Like its sibling steps it
 * keeps the given UIContext in its resources under "UIContext".
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public partial class PegasusFirmwareQueryResultView : UserControl, IView, IUIContextAware
    {
        public PegasusFirmwareQueryResultView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
