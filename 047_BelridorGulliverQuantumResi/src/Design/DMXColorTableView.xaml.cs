/*
 * Shows a DMX colour table grid above a colour palette and keeps its UI context in the control's
 * resources.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class DMXColorTableView : UserControl, IView, IUIContextAware
    {
        public DMXColorTableView(UIContext uiContext)
        {
            // Set before InitializeComponent so the context is already in the resources when the
            // XAML loads.
            this.UIContext = uiContext;

            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                return base.Resources["UIContext"] as UIContext;
            }
            private set
            {
                base.Resources["UIContext"] = value;
            }
        }
    }
}
