/*
 * Gathers the feature flags, configured product type, sign-in mode and project state into one
 * snapshot. From it, it derives which diagnostics tabs may be used and whether the tool may be
 * opened at all. Current reads the live application state, while the init-only properties also let
 * a snapshot be built directly, which the view model's replaceable provider allows. The derived
 * properties are computed on each read from the stored values, which cannot change after
 * construction.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

/// <summary>
/// Determines how the Network Diagnostics tool and its sub-tool screens may be accessed from the
/// four supported branch contexts.
///
/// 1. Loaded project, Quantum/RA3 hops — the tool flag.
/// 2. Loaded project, ADR hops — the tool flag and the on-prem project flag.
/// 3. No project, Server Mode start-up — an online session with the Server Mode flag.
/// 4. No project, basic start-up — nothing.
/// </summary>
public sealed class NetworkDiagnosticToolAndScreensAccess
{
    /// <summary>
    /// True when the Point of Contact Monitoring feature flag is enabled or the user is an offline
    /// Server Mode user.
    /// </summary>
    public bool IsToolFlagEnabled { init; get; }

    /// <summary>
    /// True when the configured product type supports the diagnostics.
    /// </summary>
    public bool IsProductTypeSupported { init; get; }

    /// <summary>
    /// True when the Offline Server Mode feature flag is enabled.
    /// </summary>
    public bool IsServerModeAvailable { init; get; }

    /// <summary>
    /// True when the user is an offline Server Mode user.
    /// </summary>
    public bool IsOfflineSession { init; get; }

    /// <summary>
    /// True when a project is currently open.
    /// </summary>
    public bool IsProjectOpen { init; get; }

    /// <summary>
    /// True when the open project is an on-prem (ADR) project. Always false without a project.
    /// </summary>
    public bool IsOnPremProject { init; get; }

    /// <summary>
    /// The Processor sub-tool is available only with a loaded supported-product project.
    /// </summary>
    public bool IsProcessorTabEnabled =>
        IsToolFlagEnabled && IsProjectOpen && IsProductTypeSupported;

    /// <summary>
    /// The server sub-tools run either against a loaded supported on-prem project, or, without a
    /// project, in an online Server Mode session.
    /// </summary>
    public bool AreServerTabsEnabled =>
        IsToolFlagEnabled && (IsProjectOpen
            ? IsProductTypeSupported && IsOnPremProject
            : IsServerModeAvailable && !IsOfflineSession);

    /// <summary>
    /// True when at least one sub-tool is usable, i.e. the toolbar tool should be offered at all.
    /// </summary>
    public bool CanOpenTool => IsProcessorTabEnabled || AreServerTabsEnabled;

    /// <summary>
    /// Reads the live state once; later changes are only seen through a new call.
    /// </summary>
    public static NetworkDiagnosticToolAndScreensAccess Current()
    {
        bool hasProject = !ProjectModelView.IsProjectNull;

        // Because && short-circuits, Project.Instance is read only when a project is open, so
        // without a project IsOnPremProject is false. Example: an offline Server Mode user with no
        // project gets IsToolFlagEnabled true even with the feature flag off. AreServerTabsEnabled
        // is still false because IsOfflineSession is true, and the processor tab is off for lack
        // of a project, so CanOpenTool is false.
        return new NetworkDiagnosticToolAndScreensAccess
        {
            IsToolFlagEnabled = FeatureFlagType.PointOfContactMonitoring.IsFeatureFlagEnabled()
                                || UserManager.Instance.IsOfflineServerModeUser,
            IsProductTypeSupported = GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3(),
            IsServerModeAvailable = FeatureFlagType.OfflineServerMode.IsFeatureFlagEnabled(),
            IsOfflineSession = UserManager.Instance.IsOfflineServerModeUser,
            IsProjectOpen = hasProject,
            IsOnPremProject = hasProject && Project.Instance.IsOnPremProject
        };
    }
}
