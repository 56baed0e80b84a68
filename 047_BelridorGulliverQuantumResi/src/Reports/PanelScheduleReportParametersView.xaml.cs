/*
 * Code-behind for the panel schedule parameters control. The constructor stores the UI context in
 * the control's resources under the key "UIContext" before InitializeComponent, so the entry
 * already exists while the XAML loads. The UIContext property reads and writes that same entry,
 * and the getter returns null if the entry is not a UIContext.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// PanelSchedule Report Parameters View.
    /// </summary>
    public partial class PanelScheduleReportParametersView : System.Windows.Controls.UserControl, IView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleReportParametersView"/> class.
        /// </summary>
        /// <param name="uiContext">UI Context instance.</param>
        public PanelScheduleReportParametersView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the UI context.
        /// </summary>
        /// <value>The UI context.</value>
        public UIContext UIContext
        {
            get
            {
                return this.Resources["UIContext"] as UIContext;
            }

            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
    }
}
