/*
 * Code-behind for the ballast link schedule options panel; it keeps its UI context in its own
 * resources and exposes its DataContext through the IView interface.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for BallastLinkScheduleReportParameterView.xaml
    /// </summary>
    public partial class BallastLinkScheduleReportParameterView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BallastLinkScheduleReportParameterView"/> class.
        /// </summary>
        /// <param name="uiContext">The UI Context of the module.</param>
        public BallastLinkScheduleReportParameterView(UIContext uiContext)
        {
            // The context goes into the resources before InitializeComponent, so it is already
            // there while the XAML loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the UI context of module.
        /// </summary>
        /// <value>The UI context.</value>
        public UIContext UIContext
        {
            get
            {
                // Returns null when the resource is missing or holds another type.
                return this.Resources["UIContext"] as UIContext;                
            }

            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the data context of the view.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }

            set
            {
                // Forwards to the control's own DataContext, so a view model set through IView
                // becomes the binding source of the XAML.
                this.DataContext = value;
            }
        }
    }
}
