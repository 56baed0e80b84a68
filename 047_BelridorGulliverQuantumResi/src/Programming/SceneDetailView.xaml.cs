/*
 * Scene detail view that stores its UIContext in resources before loading its markup and exposes
 * its DataContext through IView for the composer.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class SceneDetailView : UserControl, IView, IUIContextAware
    {
        public SceneDetailView(UIContext uiContext)
        {
            // Set before InitializeComponent, so the "UIContext" resource exists while the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                // Returns null if the entry is missing or not a UIContext.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Passes through to the element's DataContext, which drives its bindings.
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
