/*
 * Extension methods map a nullable or plain bool comparison result onto NetworkSettingsStatus, and
 * only the nullable overload can yield Unknown.
 */
namespace Belridor.Gulliver.ModelViews;

public static class NetworkSettingsStatusExtensions
{
    public static NetworkSettingsStatus ToNetworkSettingsStatus(this bool? settingsMatched)
    {
        // HasValue must be checked first, because reading Value on null throws
        // InvalidOperationException.
        if (settingsMatched.HasValue)
        {
            if (settingsMatched.Value)
            {
                return NetworkSettingsStatus.Match;
            }
            return NetworkSettingsStatus.MisMatch;
        }
        return NetworkSettingsStatus.Unknown;
    }

    public static NetworkSettingsStatus ToNetworkSettingsStatus(this bool settingsMatched)
    {
        if (settingsMatched)
        {
            return NetworkSettingsStatus.Match;
        }
        return NetworkSettingsStatus.MisMatch;
    }
}
