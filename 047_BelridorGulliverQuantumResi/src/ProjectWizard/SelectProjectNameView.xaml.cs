/*
 * Project-name page of the wizard. It keeps its UI context in its own resources and exposes its
 * data context through IView.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;


namespace Belridor.Gulliver.QuantumResi.ProjectWizard
{
    public partial class SelectProjectNameView : UserControl, IView, IUIContextAware
    {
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

        public SelectProjectNameView(UIContext uiContext)
        {
            // Set before InitializeComponent so that the UIContext resource exists while the XAML
            // loads.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the element's own DataContext.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }
    }
}
