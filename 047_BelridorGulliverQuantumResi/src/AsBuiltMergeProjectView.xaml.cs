/*
 * Code-behind for a merge-project view that keeps its UIContext in its own resources, where markup
 * can look it up by the key UIContext, and exposes its DataContext through the IView interface.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// View for As-Built Wizard.
    /// </summary>
    public partial class AsBuiltMergeProjectView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes an instance of AsBuiltMergeProjectView.
        /// </summary>
        public AsBuiltMergeProjectView(UIContext uiContext)
        {
            InitializeComponent();

            // Make sure that uiContext can be accessed in the view's xaml file.
            UIContext = uiContext;
        }


        #region IView Implementation

        /// <summary>
        /// Represents UIContext object for this view.
        /// </summary>
        public UIContext UIContext
        {
            // The as cast yields null instead of throwing if the resource is missing or holds
            // another type.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        /// <summary>
        /// Represents setter/getter(property) for the view's data context.
        /// </summary>
        object IView.DataContext
        {
            // The explicit implementation forwards to the element's own DataContext, so setting it
            // through IView affects bindings exactly as setting it directly.
            get { return this.DataContext; }
            set { DataContext = value; }
        }

        #endregion
    }
}
