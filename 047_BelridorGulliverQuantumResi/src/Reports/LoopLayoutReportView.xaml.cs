/*
 * Code-behind for the loop layout report preview, whose XAML holds only an empty root canvas. The
 * UIContext given to the constructor is kept as the "UIContext" entry of the control's Resources,
 * so markup can reach it as a resource.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Code behind for LoopLayoutReportViews
    /// </summary>
    public partial class LoopLayoutReportView : UserControl, IView, IUIContextAware
    {
        #region Constructors

        /// <summary>
        /// New instance of <see cref="LoopLayoutReportView"/>
        /// </summary>
        /// <param name="uiContext"></param>
        public LoopLayoutReportView(UIContext uiContext)
        {
            // The context is stored after InitializeComponent, so the entry goes into the
            // resources the XAML has loaded.
            InitializeComponent();
            UIContext = uiContext;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the UI context
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Returns null if the entry is missing or is not a UIContext.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        #endregion
    }
}
