/*
 * Code-behind for the trigger selector control, which keeps the UI context it is created with as a
 * named resource.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class AdvancedConditionalTriggerSelectorView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uiContext">UIContext</param>
        public AdvancedConditionalTriggerSelectorView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so the resource key exists when
            // the markup loads.
            UIContext = uiContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the Ui Context
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Returns null if the resource is missing or is not a UIContext.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                // Held in the control's Resources under the "UIContext" key rather than in a
                // field, so markup can refer to it as a resource.
                this.Resources["UIContext"] = value;
            }
        }
    }
}
