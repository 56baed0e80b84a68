/*
 * The names the global-preference conversion steps share: the namespace under which their
 * UpgradeTo_x_y_z script folders are embedded (without the trailing dot).
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.GlobalPreference;

internal static class SQLServerGlobalPreferenceEntityDefinitions
{
    internal const string resourcePathPrefix = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.GlobalPreference";
}
