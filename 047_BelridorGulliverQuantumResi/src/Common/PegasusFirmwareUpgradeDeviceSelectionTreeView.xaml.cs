/*
 * Hosts the tree that shows the chosen, upgrade-ready devices by area. It stores the UI context it
 * is given in its own resources so that IUIContextAware can read it back. The IView data context
 * maps straight onto the control's DataContext.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    using Belridor.Gulliver.UIFramework.WpfCore;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PegasusFirmwareUpgradeDeviceSelectionTreeView.xaml
    /// </summary>
    public partial class PegasusFirmwareUpgradeDeviceSelectionTreeView : UserControl, IView, IUIContextAware
    {
        public PegasusFirmwareUpgradeDeviceSelectionTreeView(UIContext uiContext)
        {
            // This is set before InitializeComponent, so the resource already exists while the
            // markup loads.
            UIContext = uiContext;

            InitializeComponent();
        }

        #region IView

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

        #region IUIContextAware implementation

        public UIContext UIContext
        {
            get
            {
                // If the resource is missing or is not a UIContext, this returns null.
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;
            }
        }
        #endregion
    }
}
