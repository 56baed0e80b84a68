/*
 * Code-behind for the BACnet configuration popup. It stores the UIContext from its constructor as
 * the resource "UIContext" before InitializeComponent, so the resource is present while the markup
 * loads, and it forwards IView.DataContext to the control's own DataContext so a view model can be
 * attached through IView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Controls;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    public sealed partial class ConfigureBACnetIntegrationMainView : UserControl, IView, IUIContextAware
    {
        public ConfigureBACnetIntegrationMainView(UIContext uiContext)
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
