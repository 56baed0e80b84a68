/*
 * Builds a ballast detail panel whose UI context lives in its resources, so its layout's bindings
 * can reach it.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;


namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsBallastRightView.xaml
    /// </summary>
    public partial class DiagnosticsBallastRightView : UserControl, IView, IUIContextAware
    {
        public DiagnosticsBallastRightView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent so the resource already exists
            // while the layout loads.
            this.UIContext = uiContext;
            InitializeComponent();
        }
        public UIContext UIContext
        {
            // Reads back the resource; the "as" cast yields null if it holds something other than
            // a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
