/*
 * Code-behind for the sensor tab's two-column host, whose left column sizes to its content and
 * whose right column fills the remaining width. It keeps its UIContext in its own resources under
 * the key UIContext and routes the IView DataContext straight to the control's DataContext.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsSensorContentView.xaml
    /// </summary>
    public partial class DiagnosticsSensorContentView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes an instance of the <see cref="DiagnosticsSensorContentView"/> class.
        /// </summary>
        public DiagnosticsSensorContentView(UIContext uiContext)
        {
            // Set before InitializeComponent so the UIContext resource already exists when the
            // XAML loads.
            UIContext = uiContext;

            InitializeComponent();
        }

        #region Implementation of IUIContextAware

        /// <summary>
        /// The UIContext that the composed view is a part of the composition of.
        /// </summary>
        public UIContext UIContext
        {
            // The as cast gives null if the resource is missing or holds something other than a
            // UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        #endregion

        #region Implementation of IView

        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        #endregion
    }
}
