/*
 * Drives the diagnostics window's tab strip. It turns the access rules into per-tab enablement and
 * tooltips, and keeps the selection on a usable tab. Every selection change is published as an
 * event that the view composer turns into a tab switch. RefreshTabAccess is the single place where
 * enablement is recomputed; it runs on each project load and may be called from outside. Assigning
 * SelectedTabIndex, whether through the bound TabControl or from RefreshTabAccess, is what
 * triggers the publish.
 */
using System;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

/// <summary>
/// View model for the tabbed Network Diagnostics tool's popup window. Owns the tab selection, tab
/// enablement rules, and the shared Close command. Selecting a tab raises a
/// <see cref="BeforeObjectSelectionEvent"/> carrying the <see cref="NetworkDiagnosticsScreens"/>
/// value; the view composer reacts by selecting the matching tab.
/// </summary>
public class NetworkDiagnosticsViewModel : ViewModelBase
{
    /// <summary>
    /// The Processor Connection tab requires a loaded Designer project.
    /// </summary>
    public bool IsProcessorTabEnabled
    {
        get;
        private set
        {
            // The tooltip depends only on this flag, so its change notice is raised only when the
            // flag actually changes.
            if (SetProperty(ref field, value))
            {
                OnPropertyChanged(nameof(ProcessorTabToolTip));
            }
        }
    }

    /// <summary>
    /// Tooltip explaining why the Processor Connection tab is disabled, or null when it can be used.
    /// </summary>
    public string? ProcessorTabToolTip =>
        IsProcessorTabEnabled ? null : NetworkDiagnosticsStrings.Get("networkDiagnostics.tabs.processor.projectOnlyToolTip");

    /// <summary>
    /// The server tabs require either a loaded supported on-prem project or, without a project, an
    /// online Server Mode session.
    /// </summary>
    public bool AreServerTabsEnabled
    {
        get;
        private set
        {
            if (SetProperty(ref field, value))
            {
                OnPropertyChanged(nameof(ServerTabsToolTip));
            }
        }
    }

    /// <summary>
    /// Tooltip explaining why the Designer-to-Server and Server Diagnostics tabs are disabled, or
    /// null when they can be used.
    /// </summary>
    public string? ServerTabsToolTip =>
        AreServerTabsEnabled ? null : NetworkDiagnosticsStrings.Get("networkDiagnostics.tabs.serverModeOnlyToolTip");

    /// <summary>
    /// The active tab, bound two-way by the view's TabControl. Assignment publishes the matching
    /// screen as a <see cref="NetworkDiagnosticsScreens"/> selection event (see
    /// <see cref="NetworkDiagnosticsScreens.FromIndex"/> for index mapping).
    /// </summary>
    public int SelectedTabIndex
    {
        get;
        set
        {
            // Assigning the same index again publishes nothing; FromIndex maps the new index to
            // the screen value carried by the event.
            if (SetProperty(ref field, value))
            {
                EventMessenger.PublishEvent<BeforeObjectSelectionEvent, UIEventArgs>(new UIEventArgs(QuantumResiUIContext.NetworkDiagnostics, NetworkDiagnosticsScreens.FromIndex(value)));
            }
        }
    }

    /// <summary>
    /// Closes the tool's popup window.
    /// </summary>
    public ICommand CloseCommand { get; private set; } = null!;

    /// <summary>
    /// Recomputes tab enablement from the active branch context and moves the selection off any
    /// tab that became disabled.
    /// </summary>
    public void RefreshTabAccess()
    {
        // The provider is called on every refresh, so flags, project and sign-in state are read as
        // they are at that moment.
        NetworkDiagnosticToolAndScreensAccess access = NetworkDiagnosticToolAndScreensAccessProvider();

        IsProcessorTabEnabled = access.IsProcessorTabEnabled;
        AreServerTabsEnabled = access.AreServerTabsEnabled;

        int processorTab = NetworkDiagnosticsScreens.Processor.Index;

        // Every tab other than Processor is a server tab, so one flag covers the rest. Example:
        // the selection is on Processor and the project closes, turning that tab off while Server
        // Mode keeps the server tabs on; the selection then moves to DesignerToServer and a
        // selection event is published.
        bool selectionIsUsable = SelectedTabIndex == processorTab
            ? IsProcessorTabEnabled
            : AreServerTabsEnabled;

        if (!selectionIsUsable)
        {
            // Processor is preferred as the fallback. When neither group is enabled, the selection
            // still lands on DesignerToServer.
            SelectedTabIndex = IsProcessorTabEnabled
                ? processorTab
                : NetworkDiagnosticsScreens.DesignerToServer.Index;
        }
    }

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();

        // The command ignores its parameter and closes the popup registered as
        // NetworkDiagnosticsView.
        CloseCommand = new DelegateCommand<object?>(_ => ClosePopupView("NetworkDiagnosticsView"));
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();

        // A project load changes project-only tab enablement.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(_ =>
        {
            // Only ProjectLoaded communications reach this handler, and their payload is ignored.
            RefreshTabAccess();
        }, UICommunicationType.ProjectLoaded);
    }

    /// <summary>
    /// Supplies the branch context. Defaults to the current app state.
    /// </summary>
    internal Func<NetworkDiagnosticToolAndScreensAccess> NetworkDiagnosticToolAndScreensAccessProvider { get; set; }
        = NetworkDiagnosticToolAndScreensAccess.Current;
}
