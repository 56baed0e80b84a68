/*
 * Scene configuration view that keeps the UIContext it was built with in its resources and exposes
 * its DataContext through IView so a composer can attach a view model.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class SceneConfigurationView : UserControl, IView, IUIContextAware
    {
        public SceneConfigurationView(UIContext uiContext)
        {
            // The context is placed in Resources under the "UIContext" key before
            // InitializeComponent runs, so the entry already exists while the markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                // The as-cast yields null if the entry is missing or is not a UIContext.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Forwards to FrameworkElement.DataContext, so a model set through IView drives this
        /// control's bindings.
        /// </summary>
        object IView.DataContext 
        { 
            get 
            { 
                return DataContext; 
            } 
            
            set 
            {
                DataContext = value; 
            } 
        } 
    }
}
