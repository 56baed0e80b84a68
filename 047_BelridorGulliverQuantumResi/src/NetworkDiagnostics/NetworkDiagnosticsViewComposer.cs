/*
 * Builds the diagnostics window by registering one tabbed region per screen value. It switches
 * tabs on selection events published in the NetworkDiagnostics UI context, such as those the view
 * model raises when SelectedTabIndex changes. The base composer decides when the subscribe and
 * unsubscribe overrides run.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

/// <summary>
/// Hosts the three tabbed Network Diagnostics sub-tools (Processor, Designer-to-Server, Server
/// Diagnostics) inside the tool's popup window, and selects the matching tab when a
/// <see cref="NetworkDiagnosticsScreens"/> selection event is raised.
/// </summary>
public class NetworkDiagnosticsViewComposer : TabSelectCompositeViewComposer<NetworkDiagnosticsView, NetworkDiagnosticsScreens>
{
    public NetworkDiagnosticsViewComposer(NetworkDiagnosticsViewModel viewModel) : base(viewModel)
    {
        RegisterTab<ProcessorNetworkDiagnosticViewModel, ProcessorNetworkDiagnosticView>(NetworkDiagnosticsScreens.Processor);
        RegisterTab<DesignerToServerNetworkDiagnosticViewModel, DesignerToServerNetworkDiagnosticView>(NetworkDiagnosticsScreens.DesignerToServer);
        RegisterTab<ServerDiagnosticsViewModel, ServerDiagnosticsView>(NetworkDiagnosticsScreens.ServerDiagnostics);
    }

    protected override void RegisterTabSelectEvents()
    {
        // The filter drops events from other UI contexts and events whose Data is not a screen
        // value, so the handler only sees tab selections for this window.
        EventMessenger.SubscribeToEvent<BeforeObjectSelectionEvent, UIEventArgs>(this,
            OnTabSelected,
            args => args.UIContext == QuantumResiUIContext.NetworkDiagnostics
                    && args.Data is NetworkDiagnosticsScreens);
    }

    protected override void UnregisterTabSelectEvents()
    {
        EventMessenger.UnsubscribeToEvent<BeforeObjectSelectionEvent, UIEventArgs>(this);
    }

    /// <summary>
    /// Registers the region named by the screen's own Region and adds the view model and view pair
    /// to it, keyed by that screen value.
    /// </summary>
    private void RegisterTab<TViewModel, TView>(NetworkDiagnosticsScreens tab)
        where TViewModel : IViewModel where TView : IView =>
        RegisterTabbedRegion(tab.Region, region => region.RegisterTab<TViewModel, TView>(tab));

    private void OnTabSelected(UIEventArgs args)
    {
        // The type check repeats the filter's so that the typed screen can be handed to the base
        // overload that performs the selection.
        if (args.Data is NetworkDiagnosticsScreens screen)
        {
            OnTabSelected(screen);
        }
    }
}
