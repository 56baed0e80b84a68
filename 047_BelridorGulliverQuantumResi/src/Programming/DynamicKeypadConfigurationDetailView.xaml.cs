/*
 * Written for the build: DesignToolApplicationContext registers this view for the keypad configuration detail
 * region, and the first commit lacks it. It keeps its UI context in its resources, as the left-nav view beside it.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class DynamicKeypadConfigurationDetailView : UserControl, IView, IUIContextAware
    {
        public DynamicKeypadConfigurationDetailView(UIContext uiContext)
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
