/*
 * Devices report parameter panel that keeps its UI context in its own resources, where resource
 * lookups from its markup can reach it.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;
#nullable enable
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for DevicesReportParameterView.xaml
    /// </summary>
    public partial class DevicesReportParametersView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// The context is stored before InitializeComponent, so it is already in Resources when the
        /// markup loads.
        /// </summary>
        public DevicesReportParametersView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        #region Public Properties
        /// <summary>
        /// Gets the UIContext
        /// </summary>
        public UIContext? UIContext
        {
            // Read from the Resources entry rather than a field; the getter returns null if the
            // entry is missing or of another type.
            get { return Resources["UIContext"] as UIContext; }
            private set
            {
                Resources["UIContext"] = value;
            }
        }
        #endregion

        /// <summary>
        /// Explicit IView member that forwards to the control's own DataContext.
        /// </summary>
        object? IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
