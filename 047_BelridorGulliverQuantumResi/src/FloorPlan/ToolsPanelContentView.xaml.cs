/*
 * Code-behind for the tools panel. It only stores the given UIContext in the control's resources
 * so the XAML can resolve it.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class ToolsPanelContentView : UserControl, IView, IUIContextAware
    {
        public ToolsPanelContentView(UIContext uiContext)
        {
            this.InitializeComponent();

            this.UIContext = uiContext;
        }

        /// <summary>
        /// Stored under the "UIContext" resource key, and read back with "as", so a missing entry
        /// gives null.
        /// </summary>
        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
    }
}
