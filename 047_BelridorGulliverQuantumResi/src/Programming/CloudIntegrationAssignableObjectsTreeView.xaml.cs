/*
 * Code-behind for the cloud-integration assignable-object tree; it keeps the view's UIContext in
 * the control's resources under the "UIContext" key.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class CloudIntegrationAssignableObjectsTreeView : UserControl, IView
    {
        public CloudIntegrationAssignableObjectsTreeView(UIContext uiContext)
        {
            // The resource is written before InitializeComponent, so it already exists while the
            // markup loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }
        
        public UIContext UIContext
        {
            // The as cast gives null if the resource is missing or holds another type.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

    }
}
