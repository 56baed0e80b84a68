/*
 * Code-behind for an empty view that keeps its constructor's UIContext in its own resource
 * dictionary and reads it back through the UIContext property.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsSensorReadingView.xaml
    /// </summary>
    public partial class DiagnosticsSensorReadingView : IView
    {

        /// <summary>
        /// DiagnosticsSensorReading View Constructor
        /// </summary>
        public DiagnosticsSensorReadingView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the resource exists while the markup loads.
            UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
