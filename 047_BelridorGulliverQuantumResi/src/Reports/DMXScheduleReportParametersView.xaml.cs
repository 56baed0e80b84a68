/*
 * Code-behind for the DMX schedule parameter view. It keeps the UIContext in the control's own
 * resources under the key "UIContext" and passes IView.DataContext straight through to the WPF
 * DataContext.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for DMXScheduleReportParametersView.xaml
    /// </summary>
    public partial class DMXScheduleReportParametersView : UserControl, IView, IUIContextAware
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the<see cref= "DMXScheduleReportParametersView" />class.
        /// </summary>
        public DMXScheduleReportParametersView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent so the UIContext resource already
            // exists when the markup loads.
            this.UIContext = uiContext;
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the DataContext of this View.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Gets to set the <see cref="DMXScheduleReportParametersView"/>'s UIContext.
        /// </summary>
        /// <value>
        /// The uIContext.
        /// </value>
        public UIContext UIContext
        {
            get
            {
                // The as cast gives null if the resource is missing or holds another type.
                return this.Resources["UIContext"] as UIContext;
            }

            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
        #endregion
    }
}
