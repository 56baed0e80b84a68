/*
 * Code-behind for a tree view of building areas. It stores the UIContext given to its constructor
 * in its own resource dictionary under the key "UIContext", so XAML can reach it as a resource.
 * Once the associated areas tree has loaded, it passes it to
 * UtilityFunctions.ExpandCollapseTreeNodes with true. DataContext is exposed through IView for the
 * hosting framework.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Belridor.Gulliver.QuantumResi.Design
{
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;

    /// <summary>
    /// Interaction logic for AreaFunctionsAreasTreeView.xaml
    /// </summary>
    public partial class AreaFunctionsAreasTreeView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AreaFunctionsAreasTreeView"/> class.
        /// </summary>
        /// <param name="uiContext">The UI context.</param>
        public AreaFunctionsAreasTreeView(UIContext uiContext)
        {
            // Set before InitializeComponent so the resource is already in the dictionary when the
            // XAML that refers to it is loaded.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the UI context.
        /// </summary>
        /// <value>
        /// The UI context.
        /// </value>
        public UIContext UIContext
        {
            get
            {
                // Returns null if the resource is missing or holds something other than a
                // UIContext.
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Handles the Loaded event of the AssociatedAreasTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void AssociatedAreasTree_Loaded(object sender, RoutedEventArgs e)
        {
            TreeView treeView = sender as TreeView;
            // The handler is only meaningful for a TreeView sender; any other sender is ignored.
            if (treeView != null)
            {
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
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
