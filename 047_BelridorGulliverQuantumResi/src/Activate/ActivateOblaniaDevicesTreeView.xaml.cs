/*
 * Gives the device tree control its context and its view data. On load it expands every tree node
 * unless the project is a large system. Its UIContext lives in the control's own resources under
 * the "UIContext" key. IView reads and writes the control's ordinary DataContext.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for ActivateOblaniaDevicesTreeView.xaml
    /// </summary>
    public partial class ActivateOblaniaDevicesTreeView : UserControl, IView, IUIContextAware
    {
        private void stretchingAreaTreeView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The "as" cast yields null for any sender that isn't a TreeView, and such a sender is
            // then ignored.
            TreeView treeView = sender as TreeView;
            if (treeView != null && ProjectModelView.GetInstance.ShouldConsiderAsLargeSystem == false)
            {
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }
        }

        public ActivateOblaniaDevicesTreeView(UIContext uiContext)
        {
            // This is set before InitializeComponent so the "UIContext" resource already exists
            // while the markup loads.
            this.UIContext = uiContext;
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
        #region IView Members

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
