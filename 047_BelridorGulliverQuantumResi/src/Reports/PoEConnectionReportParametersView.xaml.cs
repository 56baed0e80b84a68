/*
 * Code-behind for the PoE connection report parameters control. It keeps the UIContext it is given
 * as a resource entry named "UIContext".
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for PoEConnectionReportParametersView.xaml
    /// </summary>
    public partial class PoEConnectionReportParametersView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PoEConnectionReportParametersView"/> class.
        /// </summary>
        public PoEConnectionReportParametersView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so the resource already exists
            // while the XAML loads.
            UIContext = uiContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// UI Context
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // The getter uses an as-cast, so a missing or non-UIContext entry returns null.
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                Resources["UIContext"] = value;
            }
        }
    }
}
