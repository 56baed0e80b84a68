/*
 * Startup sequence for the headless run: every hook overridden here has an empty body, so no
 * permission check, module, service registration or initialization step runs, and CreateShell
 * returns null so no main window is created.
 */
using System.Windows;
using Belridor.Gulliver.QuantumResi;

namespace Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;

internal class DesignerAsBackgroundServiceBootstrapper : Bootstrapper
{
    public override void PreInit()
    {
    }

    public override void Init()
    {
    }

    /// <summary>
    /// Check for Additional permissions based on the User Role.
    /// As this is designer as background service, skip the check and return.
    /// </summary>
    protected override void CheckForPermissions()
    {

    }

    protected override DependencyObject CreateShell()
    {
        // As this is designer as background, skip the Main window creation and return.
        return null;
    }

    /// <summary>
    /// Overriding Initialize module method to skip all the UI related module instance.
    /// </summary>
    protected override void InitializeModules()
    {
    }

    protected override void RegisterAndInitializeServices()
    {
        
    }
}
