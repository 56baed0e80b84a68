/*
 * A user control that keeps its UIContext in its own resource dictionary under the key
 * "UIContext", so XAML inside the view can reach it as a resource.
 */
namespace Belridor.Gulliver.QuantumResi.IntegrationCommandSets
{
    using System.Windows.Controls;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Interaction logic for IntegrationCommandSetsMainView.xaml.
    /// </summary>
    public partial class IntegrationCommandSetsMainView : UserControl, IView, IUIContextAware
    {
        public IntegrationCommandSetsMainView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent so that it is already in place when
            // the XAML is built.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the UIContext of the view.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                return this.Resources["UIContext"] as UIContext;
            }

            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
    }
}
