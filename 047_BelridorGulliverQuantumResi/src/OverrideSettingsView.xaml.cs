/*
 * Hosts the override and night-time settings page. It keeps its UIContext in the control's
 * resources and forwards IView.DataContext to the WPF DataContext, so the view model set by the
 * framework becomes the binding source.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// A Class represents interaction logic for Override Settings View.xaml
    /// </summary>
    public partial class OverrideSettingsView : UserControl, IView, IUIContextAware
    {
        public OverrideSettingsView(UIContext uiContext)
        {
			
			// Set before InitializeComponent so the resource exists while the XAML is built.
			UIContext = uiContext;

            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;
            }
        }

        #region Plumbing methods
        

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
        #endregion
    }
}
