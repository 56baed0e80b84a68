/*
 * Code-behind for the sensor tab's left pane, a vertical stack of five toggle buttons for the
 * connected, not responding, not activated, not assigned and unknown help texts. It stores its
 * UIContext in its own resources and passes the IView DataContext through to the control.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsSensorLeftView.xaml
    /// </summary>
    public partial class DiagnosticsSensorLeftView :UserControl,IView,IUIContextAware
    {
        /// <summary>
        /// Initializes an instance of the <see cref="DiagnosticsSensorLeftView"/> class.
        /// </summary>
        public DiagnosticsSensorLeftView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the resource is in place when the XAML loads.
            UIContext = uiContext;

            InitializeComponent();
        }
        #region Implementation of IUIContextAware

        /// <summary>
        /// The UIContext that the composed view is a part of the composition of.
        /// </summary>
        public UIContext UIContext
        {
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
