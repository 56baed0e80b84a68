/*
 * Code-behind for the load schedule parameters panel; its only job is to keep the UIContext it is
 * built with in the element's resources under the key UIContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public partial class LoadScheduleReportParametersView : System.Windows.Controls.UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initilize instance of LoadScheduleReportParametersView
        /// </summary>
        /// <param name="uiContext"></param>
        public LoadScheduleReportParametersView(UIContext uiContext)
        {
            // Stored before InitializeComponent so that the resource already exists while the
            // markup is being loaded.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Initilize the UIContext.
        /// </summary>
        public UIContext UIContext
        {
            get { return base.Resources[@"UIContext"] as UIContext; }
            private set { base.Resources[@"UIContext"] = value; }
        }
    }
}
