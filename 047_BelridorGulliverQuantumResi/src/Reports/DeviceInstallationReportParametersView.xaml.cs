/*
 * Code-behind for the report parameters view; it keeps its UI context in the control's resources
 * so that the markup can reach it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// The view for the device installation report parameters
/// </summary>
/// <seealso cref="System.Windows.Controls.UserControl" />
/// <seealso cref="Belridor.Gulliver.UIFramework.WpfCore.IView" />
public partial class DeviceInstallationReportParametersView : System.Windows.Controls.UserControl, IView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceInstallationReportParametersView" /> class.
    /// </summary>
    /// <param name="uiContext">The UI context.</param>
    public DeviceInstallationReportParametersView(UIContext uiContext)
    {
        // The context is stored before InitializeComponent, so the resource exists by the time the
        // markup loads.
        UIContext = uiContext;
        InitializeComponent();
    }

    /// <summary>
    /// Gets the UI context.
    /// </summary>
    /// <value>The UI context.</value>
    public UIContext UIContext
    {
        // Returns null if the resource is missing or is not a UIContext.
        get => this.Resources["UIContext"] as UIContext;
        private set => this.Resources["UIContext"] = value;
    }
}
