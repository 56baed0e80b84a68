/*
 * Code-behind for the app download view. It stores its UI context in the control's resource
 * dictionary under "UIContext" so that XAML can reach it. It also exposes the control's
 * DataContext through IView.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class DownloadActivationAppView : UserControl, IView, IUIContextAware
    {
        public DownloadActivationAppView(UIContext uiContext)
        {
            // Assigned before InitializeComponent so the resource entry already exists while the
            // XAML loads.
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
