/*
 * Code-behind for the left-navigation where-programmed tree. It keeps its UI context in the
 * control's resource dictionary under the key "UIContext" so that the XAML can reach it. It also
 * focuses a tree item and scrolls it into view when the wired event fires.
 */
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;
using Belridor.Gulliver.QuantumResi.Common.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for LeftNavWhereProgrammedView.xaml
    /// </summary>
    public sealed partial class LeftNavWhereProgrammedView : UserControl, IView, IUIContextAware
    {
        #region Constructor
        /// <summary>
        /// Creates an instance of LeftNavWhereProgrammedView
        /// </summary>
        /// <param name="uiContext"></param>
        public LeftNavWhereProgrammedView(UIContext uiContext)
        {
            // The UI context is stored before InitializeComponent so that references to the
            // "UIContext" resource can resolve while the markup loads.
            this.UIContext = uiContext;
            InitializeComponent();
        }
        #endregion

        #region IView implementations
        /// <summary>
        /// The UIContext
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Returns null if the resource is missing or is not a UIContext.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Focuses the event source that will be TreeViewItem
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event arg</param>
        private void FocusTreeViewItem(object sender, RoutedEventArgs e)
        {
            // Uses the routed event's Source rather than sender, so the item that raised the event
            // gets focus even when the handler is attached on a container; sources that are not
            // tree items are ignored.
            TreeViewItem treeViewItem = e.Source as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                // Scrolls the focused item into view inside any enclosing scroll viewer.
                treeViewItem.BringIntoView();
            }
        }

        #endregion
    }
}
