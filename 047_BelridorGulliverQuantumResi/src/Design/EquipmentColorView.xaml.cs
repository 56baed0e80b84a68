/*
 * Hosts the equipment colour picker for one UI context, stored as the "UIContext" resource before
 * InitializeComponent so the markup can find it.
 */
using System.Runtime.CompilerServices;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentColorView : IView, IUIContextAware
    {
        public EquipmentColorView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return (UIContext) this.Resources["UIContext"]; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
