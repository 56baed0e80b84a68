/*
 * Hosts the device installation report's content area; the markup holds a single named content
 * control for the displayed device content.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// The content of the device installation report.
/// </summary>
public partial class DeviceInstallationReportContent : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceInstallationReportContent" /> class.
    /// </summary>
    public DeviceInstallationReportContent()
    {
        InitializeComponent();
    }
}
