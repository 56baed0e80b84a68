/*
 * Code-behind for the sensor report grid view; it stores the constructor's UIContext in its
 * resource dictionary and reads it back through the UIContext property.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Interaction logic for DiagnosticsSensorRightView.xaml
    /// </summary>
    public partial class DiagnosticsSensorRightView : IView
    {
        /// <summary>
        /// DiagnosticsSensorRightView View Constructor
        /// </summary>
        public DiagnosticsSensorRightView(UIContext uiContext)
        {
            UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            // Returns null if the resource is missing or holds another type.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
