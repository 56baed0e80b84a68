/*
 * Composes the diagnostics device screen. The content view gets the device tree composer in its
 * left navigation region and the details composer in its details region, and the content view
 * model goes to the base composer.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics;

/// <summary>
/// ViewComposer class diagnostic device content.
/// </summary>
public class DiagnosticDeviceContentViewComposer : CompositeViewComposer<DiagnosticDeviceContentView>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DiagnosticDeviceContentViewComposer"/> class.
    /// </summary>
    /// <param name="viewModel">DiagnosticDeviceContentViewModel.</param>
    /// <param name="quantumDiagnosticsDetailsViewComposer">QuantumDeviceDiagnosticsDetailsViewComposer.</param>
    /// <param name="quantumDiagnosticsTreeViewComposer">QuantumDeviceDiagnosticsTreeViewComposer.</param>
    public DiagnosticDeviceContentViewComposer(DiagnosticDeviceContentViewModel viewModel, ViewComposer<QuantumDeviceDiagnosticsDetailsViewModel, QuantumDeviceDiagnosticsDetailsView> quantumDiagnosticsDetailsViewComposer, ViewComposer<QuantumDeviceDiagnosticsTreeViewModel, QuantumDeviceDiagnosticsTreeView> quantumDiagnosticsTreeViewComposer)
        : base(viewModel)
    {
        // Each child composer is registered under a region name string.
        AddViewComposerToRegion("DiagnosticsLeftNavigationRegion", quantumDiagnosticsTreeViewComposer);
        AddViewComposerToRegion("DiagnosticsDetailsRegion", quantumDiagnosticsDetailsViewComposer);

        // The view names come from nameof, so they always match the view type names, even after a
        // rename.
        quantumDiagnosticsTreeViewComposer.ViewName = nameof(QuantumDeviceDiagnosticsTreeView);
        quantumDiagnosticsDetailsViewComposer.ViewName = nameof(QuantumDeviceDiagnosticsDetailsView);
    }
}
