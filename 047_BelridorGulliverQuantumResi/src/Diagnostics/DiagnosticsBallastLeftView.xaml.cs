/*
 * Code-behind for a view that keeps its UIContext in its own resource dictionary under the key
 * "UIContext", exposes the WPF DataContext through IView, and expands every node of a tree once
 * that tree has loaded.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsBallastLeftView.xaml
    /// </summary>
    public partial class DiagnosticsBallastLeftView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsBallastLeftView"/> class.
        /// </summary>
        /// <param name="uiContext">The ui context.</param>
        public DiagnosticsBallastLeftView(UIContext uiContext)
        {
            // Binding the UI context to the DiagnosticsBallastLeftView(For eg. this View) to Resources enables specific DiagnosticsBallastLeftView to bind its options with its static resources dictionary.
            this.UIContext = uiContext;

            // Storing the context first means the "UIContext" resource entry already exists while
            // InitializeComponent loads the markup.
            InitializeComponent();
        }

        /// <summary>
        /// Gets the UI context stored in the view's resources.
        /// </summary>
        public UIContext UIContext
        {
            // The as cast yields null instead of throwing when the entry is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        /// <summary>
        /// Gets or sets the data context of the view.
        /// </summary>
        object IView.DataContext
        {
            // The explicit interface member forwards to FrameworkElement.DataContext, so code
            // holding only an IView sets the same binding source.
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }

        /// <summary>
        /// Expands all nodes of the area tree once it is loaded.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Argument</param>
        private void stretchingAreaTreeView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            TreeView treeView = sender as TreeView;
            // If the handler is wired to an element that is not a TreeView, it does nothing.
            if (treeView != null)
            {
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }
        }
    }
}
