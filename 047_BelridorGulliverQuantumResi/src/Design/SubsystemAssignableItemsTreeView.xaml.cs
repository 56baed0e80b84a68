/*
 * Code-behind for the assignment tree view. It exposes DataContext through IView and keeps the
 * UIContext in the control's resources under the "UIContext" key, storing it before
 * InitializeComponent so the entry exists when the markup loads.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class SubsystemAssignableItemsTreeView : UserControl, IView, IUIContextAware
    {
        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }

            set
            {
                this.DataContext = value;
            }
        }

        public SubsystemAssignableItemsTreeView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                // Reading back through Resources yields null if the entry is missing or is not a
                // UIContext.
                return this.Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;
            }
        }
    }
}
