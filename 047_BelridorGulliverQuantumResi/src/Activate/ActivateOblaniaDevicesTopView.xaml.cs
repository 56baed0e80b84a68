/*
 * Hosts the activation content in a user control that keeps its UI context in its own resource
 * dictionary. When a tree view loads, all its nodes are expanded unless the project counts as
 * large.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for ActivateOblaniaDevicesTopView.xaml
    /// </summary>
    public partial class ActivateOblaniaDevicesTopView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// The context is stored before InitializeComponent so that it is already in the resources
        /// when the markup loads.
        /// </summary>
        public ActivateOblaniaDevicesTopView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                // Returns null if the entry is missing or is not a UIContext.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        private void stretchingAreaTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            TreeView tv = sender as TreeView;
            // Large projects stay collapsed, and a sender that is not a TreeView is ignored.
            if (tv != null && !ProjectModelView.GetInstance.ShouldConsiderAsLargeSystem)
            {
                //expand all tree nodes if project is not large project
                UtilityFunctions.ExpandCollapseTreeNodes(tv, true);
            }
        }

        object IView.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

    }
}
