/*
 * Code-behind for the place sync view. The constructor stores the supplied UI context before
 * InitializeComponent, so the context is already in the control's resources when the markup loads.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.PlaceIntegration
{
    /// <summary>
    /// Interaction logic for PlaceIntegrationSyncView.xaml
    /// </summary>
    public partial class PlaceIntegrationSyncView : UserControl, IView, IUIContextAware
    {
        public PlaceIntegrationSyncView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// The context lives in the resource dictionary under the key UIContext, and the getter
        /// returns null if that entry is not a UIContext.
        /// </summary>
        public UIContext UIContext { get
            {
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        object IView.DataContext { get => DataContext; set => DataContext = value; }
    }
}
