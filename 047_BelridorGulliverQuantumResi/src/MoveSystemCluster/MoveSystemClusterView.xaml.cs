/*
 * Code-behind for a user control that keeps its UIContext in its own resources and exposes its
 * data context through IView.
 */
namespace Belridor.Gulliver.QuantumResi.MoveSystemCluster
{
    using System.Windows.Controls;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Interaction logic for MoveSystemClusterView.xaml.
    /// </summary>
    public partial class MoveSystemClusterView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MoveSystemClusterView"/> class.
        /// </summary>
        /// <param name="uiContext">UIContext of the view</param>
        public MoveSystemClusterView(UIContext uiContext)
        {
            // Stored before InitializeComponent runs, so the entry already exists while the markup
            // loads.
            UIContext = uiContext;
            this.InitializeComponent();
        }

        #region IUIContextAware

        /// <summary>
        /// Gets the UIContext of current applicationObject.
        /// </summary>
        public UIContext UIContext
        {
            // The getter uses as, so it returns null when the entry is missing or holds another
            // type.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        #endregion
        #region IView
        object IView.DataContext
        {
            // The explicit IView implementation forwards straight to the control's own
            // DataContext.
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }
        #endregion
    }
}
