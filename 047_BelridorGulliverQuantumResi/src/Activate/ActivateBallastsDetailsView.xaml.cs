/*
 * Hosts the ballast activation details UI and keeps the given UIContext in the control's resources
 * under "UIContext" so the markup can reach it. The constructor stores the context before
 * InitializeComponent, so it is already present when the markup loads.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for ActivateBallastsDetailsView.xaml
    /// </summary>
    public partial class ActivateBallastsDetailsView : UserControl, IView, IUIContextAware         
    {
        public ActivateBallastsDetailsView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets UIContext for this view
        /// </summary>
        public UIContext UIContext
        {
            // Returns null if the resource is missing or is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        /// <summary>
        /// Gets or sets DataContext of this view
        /// </summary>
        object IView.DataContext
        {
            // The explicit IView member forwards to the control's own DataContext.
            get { return DataContext; }
            set { DataContext = value; }
        }
    }
}
