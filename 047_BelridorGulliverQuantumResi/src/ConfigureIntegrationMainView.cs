/*
 * Code-behind for the integration popup. It keeps the constructor's UIContext in the control's
 * resources under "UIContext", set before InitializeComponent so the markup can use it, and routes
 * IView.DataContext to the control's own DataContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Controls;
using System.Windows.Controls;
using Belridor.Gulliver.QuantumResi;

namespace Belridor.Gulliver.QuantumResi
{
    public sealed partial class ConfigureIntegrationMainView : UserControl, IView, IUIContextAware
    {
        public ConfigureIntegrationMainView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the UIContext for this view
        /// </summary>
        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        object IView.DataContext
        {
            get { return this.DataContext; }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
